// Stand-in for the Facebook SDK for Unity, a sign-in service that can't be had here: Login signs
// the player in, and /me/likes/PAGE answers {"data":[...]} from the pages that the player likes
// (FB.likedPages, which the host fills when the player likes a page outside the game).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public class FBResult
{
	public string Error;
	public string Text;
}

public static class FB
{
	public static readonly List<string> likedPages = new List<string>();
	static bool loggedIn;

	public static bool IsLoggedIn
	{
		get { return loggedIn; }
	}

	public static void Reset()
	{
		likedPages.Clear();
		loggedIn = false;
	}

	public static void Init(Action onInitComplete, Action<bool> onHideUnity)
	{
		onInitComplete();
	}

	public static void Login(string scope, Action<FBResult> callback)
	{
		loggedIn = true;
		FBResult result = new FBResult();
		result.Text = "{\"granted_scopes\":\"" + scope + "\"}";
		callback(result);
	}

	public static void API(string query, Facebook.HttpMethod method, Action<FBResult> callback)
	{
		FBResult result = new FBResult();
		string[] parts = query.Trim('/').Split('/');
		if (parts.Length == 3 && parts[0] == "me" && parts[1] == "likes")
		{
			JArray data = new JArray();
			if (likedPages.Contains(parts[2]))
				data.Add(new JObject(new JProperty("id", parts[2])));
			result.Text = new JObject(new JProperty("data", data)).ToString();
		}
		else
			result.Error = "Unsupported request " + method + " " + query;
		callback(result);
	}
}

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}
}

namespace Facebook.MiniJSON
{
	// Objects as Dictionary<string, object>, arrays as List<object>.
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return Convert(JToken.Parse(json));
		}

		static object Convert(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> members = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)token).Properties())
						members[property.Name] = Convert(property.Value);
					return members;
				case JTokenType.Array:
					return ((JArray)token).Select<JToken, object>(Convert).ToList();
				default:
					return ((JValue)token).Value;
			}
		}
	}
}
