/*
 * Checks the Google Play Games plugin through the game: the achievements button signs in or
 * records a failure in FailedGameCenter, finishing a level unlocks its achievement only under the
 * rules below, and every button of the GPGSTest scene reaches the plugin, judged by the lines it
 * writes to the engine log.
 */
using System.Collections.Generic;
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

// Achievements, and the Play Games test screen.
public class PlayGamesTests
{
	/// <summary>
	/// Matches a whole log line exactly.
	/// </summary>
	static bool Logged(string line)
	{
		return Engine.log.Contains(line);
	}

	[Fact]
	public void TheAchievementsButtonSignsInAndShowsTheAchievements()
	{
		using (Play play = new Play())
		{
			play.OpenLevel(3);
			Assert.True(play.host.Click("GameCenterButton"));
			play.host.Wait(0.2f);
			Assert.True(GoogleGPGS.Instance().IsUserLoggedIn());
			Assert.True(Logged("GoogleGPGS: ShowAchievements"));
			Assert.Equal(0, Play.Pref("FailedGameCenter"));
		}
	}

	[Fact]
	public void AFailedSignInIsRecorded()
	{
		using (Play play = new Play())
		{
			play.OpenLevel(3);
			// Makes the plugin refuse the next sign-in.
			GoogleGPGS.signInRefused = true;
			play.host.Click("GameCenterButton");
			play.host.Wait(0.2f);
			Assert.False(GoogleGPGS.Instance().IsUserLoggedIn());
			Assert.False(Logged("GoogleGPGS: ShowAchievements"));
			Assert.Equal(1, Play.Pref("FailedGameCenter"));
		}
	}

	/// <summary>
	/// Level 20 unlocks only when signed in with FailedGameCenter at 0; level 21 never does.
	/// </summary>
	[Theory]
	[InlineData(20, true, 0, true)]
	[InlineData(21, true, 0, false)]
	[InlineData(20, false, 0, false)]
	[InlineData(20, true, 1, false)]
	public void AMilestoneLevelUnlocksItsAchievementOnlyWhenSignedIn(int level, bool signedIn, int failedGameCenter, bool unlocked)
	{
		using (Play play = new Play())
		{
			play.OpenLevel(level);
			if (signedIn)
				play.host.Click("GameCenterButton");
			play.host.Wait(0.2f);
			PlayerPrefs.SetInt("FailedGameCenter", failedGameCenter);
			play.Game.currentScore.text = "999";
			play.Link(Play.Colour(5, 0, CircleColor.Blue), Play.Colour(5, 1, CircleColor.Blue));
			play.host.Wait(1);
			Assert.Equal(unlocked, Logged("GoogleGPGS: UnlockAchievement ACHIEVEMENT_ID_LEVEL_" + level));
		}
	}

	static void TapGui(Play play, string text)
	{
		// Finds the IMGUI button by its label, reading line breaks as spaces; Single fails on none
		// or several. GUI rects count y from the top and taps from the bottom, so on a 720 high
		// screen a button at y 100, height 40 is tapped at 720 - 100 - 20 = 600.
		KeyValuePair<Rect, string> button = Engine.guiButtons.Single(b => b.Value.Replace("\n", " ") == text);
		play.host.Tap(button.Key.x + button.Key.width / 2, Screen.height - button.Key.y - button.Key.height / 2);
	}

	[Fact]
	public void EachTestScreenButtonReachesThePlugin()
	{
		using (Play play = new Play())
		{
			play.host.Scene("GPGSTest");
			Assert.Equal(24, Engine.guiButtons.Count);
			TapGui(play, "IsUserLoggedIn");
			Assert.Equal("IsUserLoggedIn: False", Engine.log.Last());
			TapGui(play, "Login");
			TapGui(play, "IsUserLoggedIn");
			Assert.Equal("IsUserLoggedIn: True", Engine.log.Last());

			TapGui(play, "Send Reliable Message");
			// Without a room the reliable message is not sent.
			Assert.DoesNotContain(Engine.log, line => line.Contains("SendReliableMessage"));
			TapGui(play, "Start QuickGame");
			TapGui(play, "Send Reliable Message");
			// The quick game gives one participant, p1.
			Assert.Equal("GoogleGPGS: sent 8 bytes to p1", Engine.log.Last());
			TapGui(play, "Broadcast Unreliable Message");
			Assert.Equal("GoogleGPGS: sent 8 bytes to 1 participants", Engine.log.Last());
			TapGui(play, "Leave Room");
			Assert.Null(GoogleGPGS.Instance().GetCurrentRoom());

			TapGui(play, "Save Data to the Cloud");
			TapGui(play, "Load Data from the Cloud");
			Assert.Equal("GoogleGPGS: slot 0 holds 01-02-03-04-05-06-07-08", Engine.log.Last());
			TapGui(play, "Submit Score");
			TapGui(play, "Load Current Player's Score Data");
			Assert.Equal("GoogleGPGS: player score 100", Engine.log.Last());
			TapGui(play, "Unlock Achievement");
			TapGui(play, "Load Achievements");
			play.host.Wait(0.1f);
			TapGui(play, "Show Achievements");
			Assert.Equal("GoogleGPGS: achievement achievement_id_to_be_unlocked unlocked", Engine.log.Last());

			// Escape on this screen quits the application.
			Assert.False(Engine.quit);
			play.host.Execute("key Escape");
			Assert.True(Engine.quit);
			Assert.Empty(Play.Exceptions);
		}
	}
}
