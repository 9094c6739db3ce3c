/*
 * Opens the daily bonus dialog on a game level and checks which day buttons can be claimed and the
 * bombs each claim adds. It also checks how the stored day follows the time since the last
 * opening, which the tests shift by rewriting LastDayOpened.
 */
using System;
using UnityEngine;
using Xunit;

// The daily bonus.
public class DailyBonusTests
{
	/// <summary>
	/// LastDayOpened holds UtcNow ticks as a string; 1.5 writes a time 36 hours back.
	/// </summary>
	static void MoveLastDayOpened(double days)
	{
		PlayerPrefs.SetString("LastDayOpened", (DateTime.UtcNow.Ticks - (long)(days * TimeSpan.TicksPerDay)).ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Only an active day takes clicks, only an expired day shows its Expired label and mark, and
	/// only an upcoming day is grey; the rest are white.
	/// </summary>
	static void AssertDay(int day, string state)
	{
		GameObject button = Play.Find("Day" + day);
		Assert.Equal(state == "active", button.collider.enabled);
		Assert.Equal(state == "expired", Play.Shown("Expired" + day));
		Assert.Equal(state == "expired", Play.Find("ExpiredMark" + day).GetComponent<UITexture>().enabled);
		Assert.Equal(state == "upcoming" ? Color.grey : new Color(1, 1, 1), button.GetComponent<UITexture>().color);
	}

	[Fact]
	public void DayOneIsClaimedAndTheNextDayOffersDayTwo()
	{
		using (Play play = new Play())
		{
			play.OpenLevel(3);
			Assert.True(Play.Shown("InfoIcon"));
			Assert.True(play.host.Click("DailyBonusButton"));
			AssertDay(1, "active");
			AssertDay(2, "upcoming");
			// While the dialog is open, Back does not respond and a day not yet due cannot be
			// claimed.
			Assert.False(play.host.Click("Back"));
			Assert.False(play.host.Click("Day2"));
			Assert.True(play.host.Click("Day1"));
			AssertDay(1, "expired");
			AssertDay(2, "upcoming");
			Assert.False(Play.Shown("InfoIcon"));
			// Day one adds one bomb to a new player's 15.
			Assert.Equal(16, Play.Pref("BombCount"));
			Assert.Equal("16", Play.Label("BombCount"));
			Assert.True(play.host.Click("CloseDailyBonus"));
			Assert.False(Play.Shown("DailyBonusView"));
			Assert.True(play.host.Click("Back"));

			MoveLastDayOpened(1);
			play.Start();
			play.OpenLevel(3);
			Assert.True(Play.Shown("InfoIcon"));
			play.host.Click("DailyBonusButton");
			AssertDay(1, "expired");
			AssertDay(2, "active");
			AssertDay(3, "upcoming");
			play.host.Click("Day2");
			// Day two adds two, 16 to 18, and the label counts up, showing 17 first and 18 after
			// 0.3 seconds.
			Assert.Equal(18, Play.Pref("BombCount"));
			Assert.Equal("17", Play.Label("BombCount"));
			play.host.Wait(0.3f);
			Assert.Equal("18", Play.Label("BombCount"));
			Assert.Empty(Play.Exceptions);
		}
	}

	/// <summary>
	/// Rows give days since the last opening, stored day and expired count, then the expected pair:
	/// 1.5 days from day 0, count 0 moves to day 1; 2.5 days from day 3 resets to 0 and -1.
	/// </summary>
	[Theory]
	[InlineData(0.5, 0, 0, 0, 0)]
	[InlineData(1.5, 0, 0, 1, 0)]
	[InlineData(1.5, 0, -1, 0, -1)]
	[InlineData(1.5, 5, 5, 5, 4)]
	[InlineData(2.5, 3, 3, 0, -1)]
	public void TheBonusDayFollowsTheTimeSinceTheLastOpening(double daysAgo, int day, int expired, int newDay, int newExpired)
	{
		using (Play play = new Play())
		{
			play.OpenLevel(3);
			PlayerPrefs.SetInt("DailyBonusDay", day);
			PlayerPrefs.SetInt("ExpiredDayCount", expired);
			MoveLastDayOpened(daysAgo);
			Assert.Equal(newDay, play.Game.dailyBonusView.UpdateLastOpenedDate());
			Assert.Equal(newDay, Play.Pref("DailyBonusDay"));
			Assert.Equal(newExpired, Play.Pref("ExpiredDayCount"));
			// The stored time is rewritten only once a day or more has passed.
			Assert.Equal(daysAgo >= 1, DateTime.UtcNow.Ticks - long.Parse(PlayerPrefs.GetString("LastDayOpened")) < TimeSpan.TicksPerMinute);
		}
	}

	[Fact]
	public void TheBonusLabelSitsHigherInRussian()
	{
		using (Play play = new Play())
		{
			play.OpenLevel(3);
			play.host.Click("DailyBonusButton");
			float english = Play.Find("DailyBonusLabel").transform.position.y;
			play.Start("--language", "Russian");
			play.OpenLevel(3);
			play.host.Click("DailyBonusButton");
			// In Russian the label sits 0.01 world units higher, and the VK like offer shows.
			Assert.Equal(english + 0.01f, Play.Find("DailyBonusLabel").transform.position.y, 4);
			Assert.True(Play.Shown("DailyBonusVkontakteLike"));
		}
	}
}
