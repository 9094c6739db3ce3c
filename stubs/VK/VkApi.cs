// Stand-in for the VK plugin (com.playGenesis.VkUnityPlugin), a sign-in service that can't be had
// here. The player is signed in from the start, as the plugin restores a saved token, so
// VkAuthStateChanged is raised only if that changes. groups.isMember answers from the groups that
// the player joined (joinedGroups, which the host fills), or with an error body without a user.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.playGenesis.VkUnityPlugin
{
	public enum VkApiMethods
	{
		groups_isMember
	}

	public class VkToken
	{
		public string user_id;
	}

	public class VKAuthStateArgs : EventArgs
	{
	}

	public class VkResponseArgs : EventArgs
	{
		public VkApiMethods method;
		public string response;
	}

	public class VkError
	{
		public string error_code;
		public string error_msg;
	}

	public class ErrorContainer
	{
		public VkError error;
	}

	public class VkApi : MonoBehaviour
	{
		public static VkToken currentToken;
		public static readonly List<string> joinedGroups = new List<string>();

		public event EventHandler<VKAuthStateArgs> VkAuthStateChanged;
		public event EventHandler<VkResponseArgs> VkResponseRecieved;

		static VkApi()
		{
			Reset();
		}

		public static void Reset()
		{
			currentToken = new VkToken();
			currentToken.user_id = "1000001";
			joinedGroups.Clear();
		}

		// The answer comes on a later frame, as the network's would.
		public IEnumerator Call(string url, VkApiMethods method)
		{
			yield return null;
			Dictionary<string, string> query = new Dictionary<string, string>();
			foreach (string pair in url.Substring(url.IndexOf('?') + 1).Split('&'))
				query[pair.Split('=')[0]] = Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1));
			VkResponseArgs args = new VkResponseArgs();
			args.method = method;
			if (string.IsNullOrEmpty(query["user_id"]))
				args.response = "{\"error\":{\"error_code\":5,\"error_msg\":\"User authorization failed: no user_id\"}}";
			else
				args.response = "{\"response\":" + (joinedGroups.Contains(query["group_id"]) ? 1 : 0) + "}";
			if (VkResponseRecieved != null)
				VkResponseRecieved(this, args);
		}
	}
}
