// Stand-in for the Google Play Games plugin, a sign-in service that can't be had here. It keeps
// the player's state (signed in, achievements, scores, the room of a quick game or an invite,
// cloud slots, saved games), logs each call, and raises its events on a later frame, never inside
// the call. signInRefused makes sign-in fail, as on a device without a Google account.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GoogleLeaderboardTimeSpan
{
	Daily,
	Weekly,
	AllTimes
}

public enum GoogleLeaderboardCollection
{
	Public,
	Social
}

public class GoogleParticipant
{
	public string participantId;
}

public class GoogleRoom
{
	public string roomId;
	public List<GoogleParticipant> participants = new List<GoogleParticipant>();
}

public class GoogleAchievementInfo
{
	public string achievementId;
	public bool isUnlocked;
	public int currentSteps;
}

public static class GoogleGPGSAgent
{
	public static event Action OnUserLoggedIn;
	public static event Action<List<GoogleAchievementInfo>> OnAchievementsLoaded;
	public static event Action<string> OnUserFailedToLogIn;

	internal static void Reset()
	{
		OnUserLoggedIn = null;
		OnAchievementsLoaded = null;
		OnUserFailedToLogIn = null;
	}

	internal static void UserLoggedIn()
	{
		if (OnUserLoggedIn != null)
			OnUserLoggedIn();
	}

	internal static void AchievementsLoaded(List<GoogleAchievementInfo> achievements)
	{
		if (OnAchievementsLoaded != null)
			OnAchievementsLoaded(achievements);
	}

	internal static void UserFailedToLogIn(string error)
	{
		if (OnUserFailedToLogIn != null)
			OnUserFailedToLogIn(error);
	}
}

public class GoogleGPGS
{
	public static bool signInRefused;
	static GoogleGPGS instance;

	bool loggedIn;
	GoogleRoom room;
	int roomCount;
	readonly Dictionary<string, GoogleAchievementInfo> achievements = new Dictionary<string, GoogleAchievementInfo>();
	readonly Dictionary<string, long> scores = new Dictionary<string, long>();
	readonly Dictionary<int, byte[]> cloud = new Dictionary<int, byte[]>();
	readonly List<string> savedGames = new List<string>();

	public static GoogleGPGS Instance()
	{
		if (instance == null)
			instance = new GoogleGPGS();
		return instance;
	}

	public static void Reset()
	{
		instance = null;
		signInRefused = false;
		GoogleGPGSAgent.Reset();
	}

	// Logs the call; true when the player is signed in, as every call but Login needs.
	bool Call(string call)
	{
		Debug.Log("GoogleGPGS: " + call + (loggedIn ? "" : " (not signed in)"));
		return loggedIn;
	}

	public void Login()
	{
		Debug.Log("GoogleGPGS: Login");
		Engine.Later(delegate
		{
			if (signInRefused)
			{
				GoogleGPGSAgent.UserFailedToLogIn("Sign-in failed: no Google account");
				return;
			}
			loggedIn = true;
			GoogleGPGSAgent.UserLoggedIn();
		});
	}

	public void Logout()
	{
		Call("Logout");
		loggedIn = false;
		room = null;
	}

	public bool IsUserLoggedIn()
	{
		return loggedIn;
	}

	public void LoadLeaderboardMetadata(string leaderboardId)
	{
		Call("LoadLeaderboardMetadata " + leaderboardId);
	}

	public void LoadLeaderboardScores(string leaderboardId, GoogleLeaderboardTimeSpan timeSpan, int maxResults, GoogleLeaderboardCollection collection, bool forceReload)
	{
		if (Call("LoadLeaderboardScores " + leaderboardId + " " + timeSpan + " " + collection))
			Debug.Log("GoogleGPGS: " + (scores.ContainsKey(leaderboardId) ? "1 score: " + scores[leaderboardId] : "no scores"));
	}

	public void LoadCurrentPlayerLeaderboardScore(string leaderboardId, GoogleLeaderboardTimeSpan timeSpan, GoogleLeaderboardCollection collection)
	{
		if (Call("LoadCurrentPlayerLeaderboardScore " + leaderboardId))
			Debug.Log("GoogleGPGS: player score " + (scores.ContainsKey(leaderboardId) ? scores[leaderboardId].ToString() : "none"));
	}

	public void LoadAchievements()
	{
		LoadAchievements(false);
	}

	public void LoadAchievements(bool forceReload)
	{
		if (Call("LoadAchievements"))
			Engine.Later(delegate { GoogleGPGSAgent.AchievementsLoaded(new List<GoogleAchievementInfo>(achievements.Values)); });
	}

	public void ShowAllLeaderboards()
	{
		if (Call("ShowAllLeaderboards"))
			Debug.Log("GoogleGPGS: showing " + scores.Count + " leaderboards");
	}

	public void ShowAchievements()
	{
		if (Call("ShowAchievements"))
			foreach (GoogleAchievementInfo achievement in achievements.Values)
				Debug.Log("GoogleGPGS: achievement " + achievement.achievementId + (achievement.isUnlocked ? " unlocked" : " steps " + achievement.currentSteps));
	}

	public void SubmitScore(string leaderboardId, long score)
	{
		if (Call("SubmitScore " + leaderboardId + " " + score) && (!scores.ContainsKey(leaderboardId) || scores[leaderboardId] < score))
			scores[leaderboardId] = score;
	}

	public void UnlockAchievement(string achievementId)
	{
		if (Call("UnlockAchievement " + achievementId))
			Achievement(achievementId).isUnlocked = true;
	}

	public void IncrementAchievement(string achievementId, int numSteps)
	{
		if (Call("IncrementAchievement " + achievementId + " " + numSteps))
			Achievement(achievementId).currentSteps += numSteps;
	}

	GoogleAchievementInfo Achievement(string achievementId)
	{
		if (!achievements.ContainsKey(achievementId))
		{
			achievements[achievementId] = new GoogleAchievementInfo();
			achievements[achievementId].achievementId = achievementId;
		}
		return achievements[achievementId];
	}

	public void ShowInvitationInbox()
	{
		if (Call("ShowInvitationInbox"))
			Debug.Log("GoogleGPGS: no invitations");
	}

	public void StartQuickGame(int minOpponents, int maxOpponents, int variant)
	{
		if (Call("StartQuickGame"))
			JoinRoom(minOpponents);
	}

	public void InvitePlayersToRoom(int minOpponents, int maxOpponents)
	{
		if (Call("InvitePlayersToRoom"))
			JoinRoom(minOpponents);
	}

	// The player with the opponents the match-maker finds.
	void JoinRoom(int opponents)
	{
		room = new GoogleRoom();
		room.roomId = "room" + ++roomCount;
		for (int i = 0; i <= opponents; i++)
		{
			GoogleParticipant participant = new GoogleParticipant();
			participant.participantId = "p" + i;
			room.participants.Add(participant);
		}
		Debug.Log("GoogleGPGS: joined " + room.roomId + " with " + opponents + " opponents");
	}

	public GoogleRoom GetCurrentRoom()
	{
		return room;
	}

	public string GetSelfParticipantId()
	{
		return room == null ? null : room.participants[0].participantId;
	}

	public void LeaveRoom(string roomId)
	{
		if (Call("LeaveRoom " + roomId) && room != null && room.roomId == roomId)
			room = null;
	}

	public void BroadcastReliableMessage(string roomId, byte[] data)
	{
		Send("BroadcastReliableMessage", roomId, null, data);
	}

	public void SendReliableMessage(string roomId, string participantId, byte[] data)
	{
		Send("SendReliableMessage", roomId, participantId, data);
	}

	public void BroadcastUnreliableMessage(string roomId, byte[] data)
	{
		Send("BroadcastUnreliableMessage", roomId, null, data);
	}

	public void SendUnreliableMessage(string roomId, string participantId, byte[] data)
	{
		Send("SendUnreliableMessage", roomId, participantId, data);
	}

	void Send(string call, string roomId, string participantId, byte[] data)
	{
		if (!Call(call + " " + roomId))
			return;
		if (room == null || room.roomId != roomId || (participantId != null && !room.participants.Exists(p => p.participantId == participantId)))
			Debug.Log("GoogleGPGS: no such room or participant");
		else
			Debug.Log("GoogleGPGS: sent " + data.Length + " bytes to " + (participantId ?? (room.participants.Count - 1) + " participants"));
	}

	public void SaveDataToCloud(int slot, byte[] data, bool immediate)
	{
		if (Call("SaveDataToCloud " + slot))
			cloud[slot] = data;
	}

	public void LoadDataFromCloud(int slot)
	{
		if (Call("LoadDataFromCloud " + slot))
			Debug.Log("GoogleGPGS: slot " + slot + (cloud.ContainsKey(slot) ? " holds " + BitConverter.ToString(cloud[slot]) : " is empty"));
	}

	public void ShowSavedGames()
	{
		if (Call("ShowSavedGames"))
			Debug.Log("GoogleGPGS: saved games: " + string.Join(", ", savedGames));
	}

	public void SaveGame(byte[] data, Texture2D coverImage, string description)
	{
		if (Call("SaveGame " + description))
			savedGames.Add(description + " (" + data.Length + " bytes)");
	}
}
