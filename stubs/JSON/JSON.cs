// Stand-in for the JSON helper that the ad SDK uses: hands the work to Newtonsoft.Json. Decoding
// gives Hashtable, ArrayList, string, double or bool, and null for text that is not JSON.
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class JSON
{
	public static string JsonEncode(object json)
	{
		return JsonConvert.SerializeObject(json);
	}

	public static object JsonDecode(string json)
	{
		try
		{
			return Decode(JToken.Parse(json));
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Decode(JToken token)
	{
		if (token is JObject)
		{
			Hashtable table = new Hashtable();
			foreach (JProperty property in ((JObject)token).Properties())
				table[property.Name] = Decode(property.Value);
			return table;
		}
		if (token is JArray)
		{
			ArrayList list = new ArrayList();
			foreach (JToken item in token)
				list.Add(Decode(item));
			return list;
		}
		if (token.Type == JTokenType.Integer || token.Type == JTokenType.Float)
			return token.Value<double>();
		return ((JValue)token).Value;
	}
}
