// Stand-in for JsonFx: JsonReader hands the parse to Newtonsoft.Json, which also reads a number
// into a string field as its text, as JsonFx does.
using System;
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		public T Read<T>(string value)
		{
			try
			{
				return JsonConvert.DeserializeObject<T>(value);
			}
			catch (JsonException e)
			{
				throw new JsonFx.Serialization.DeserializationException(e.Message, e);
			}
		}
	}
}

namespace JsonFx.Serialization
{
	public class DeserializationException : Exception
	{
		public DeserializationException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
