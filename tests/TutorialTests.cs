/*
 * Walks the level 1 and level 5 tutorials step by step, reading the TutorialOn pref and the
 * message after each step. While a tutorial runs, the colliders of the Back, GameCenter,
 * DailyBonus and Rate buttons are disabled, and only the prescribed move advances it. The bomb
 * used in the level 5 tutorial leaves the count at 15.
 */
using System.Linq;
using AssemblyCSharp;
using Xunit;

// The level 1 and level 5 tutorials.
public class TutorialTests
{
	/// <summary>
	/// Turns a flat list of row, column pairs into dots: Cells(5, 0, 5, 1) gives the dots at (5,0)
	/// and (5,1); an odd last value is dropped by the integer division.
	/// </summary>
	static CircleScript[] Cells(params int[] cells)
	{
		return Enumerable.Range(0, cells.Length / 2).Select(i => Play.Dot(cells[2 * i], cells[2 * i + 1])).ToArray();
	}

	static void AssertBlocked(Play play, bool blocked)
	{
		// Blocked means every listed button's collider is disabled.
		foreach (string button in new[] { "Back", "GameCenterButton", "DailyBonusButton", "RateButton" })
			Assert.Equal(!blocked, Play.Find(button).GetComponent<UnityEngine.Collider>().enabled);
	}

	[Fact]
	public void LevelOneTeachesAVerticalThenAHorizontalLink()
	{
		using (Play play = new Play())
		{
			play.OpenLevel(1);
			Assert.Equal("CONNECT SAME DOTS VERTICALLY!", Play.Label("TutorialMessage"));
			UnityEngine.Vector3 hand = Play.Find("Hand").transform.position;
			play.host.Wait(0.2f);
			Assert.NotEqual(hand, Play.Find("Hand").transform.position);
			AssertBlocked(play, true);
			Assert.False(play.host.Click("Back"));

			// A horizontal pair and a short vertical pair both score nothing; only the four-dot
			// vertical chain in column 2 moves the tutorial to stage 2.
			play.Link(Cells(5, 0, 5, 1));
			play.Link(Cells(0, 2, 1, 2));
			Assert.Equal("0", Play.Label("ScoreLabel"));

			play.Link(Cells(1, 2, 2, 2, 3, 2, 4, 2));
			Assert.Equal("4", Play.Label("ScoreLabel"));
			Assert.Equal(2, Play.Pref("TutorialOn"));
			Assert.Equal("CONNECT SAME DOTS HORIZONTALLY!", Play.Label("TutorialMessage"));
			play.host.Wait(1);

			// The four-dot bottom row ends the tutorial; 2.5 seconds later its view is gone and
			// the buttons respond again.
			play.Link(Cells(5, 0, 5, 1, 5, 2, 5, 3));
			Assert.Equal("8", Play.Label("ScoreLabel"));
			Assert.Equal(0, Play.Pref("TutorialOn"));
			Assert.Equal("KEEP GOING! REACH THE TARGET!", Play.Label("TutorialMessage"));
			play.host.Wait(2.5f);
			Assert.False(Play.Shown("TutorialView"));
			AssertBlocked(play, false);
			play.Link(Play.Colour(3, 4, CircleColor.Blue), Play.Colour(3, 5, CircleColor.Blue));
			Assert.Equal("10", Play.Label("ScoreLabel"));
			Assert.Empty(Play.Exceptions);
		}
	}

	[Fact]
	public void LevelFiveTeachesTheBombWithoutSpendingOneThenALongChain()
	{
		using (Play play = new Play())
		{
			play.OpenLevel(5);
			Assert.Equal("USE THE BOMB TO REMOVE ONE DOT!", Play.Label("TutorialMessage"));
			AssertBlocked(play, true);
			CircleScript target = Play.Dot(3, 3);
			// A tap before arming removes nothing, and after arming a tap on row 3, column 2 is
			// ignored; only the dot at row 3, column 3 may be bombed.
			play.host.Tap(Play.At(target).x, Play.At(target).y);
			Assert.False(target == null);

			Assert.True(play.host.Click("BombButton"));
			Assert.Equal(6, Play.Pref("TutorialOn"));
			play.host.Tap(Play.At(Play.Dot(3, 2)).x, Play.At(Play.Dot(3, 2)).y);
			Assert.Equal(36, Play.Dots().Count);
			play.host.Tap(Play.At(target).x, Play.At(target).y);
			Assert.True(target == null);
			Assert.Equal(15, Play.Pref("BombCount"));
			Assert.Equal("15", Play.Label("BombCount"));
			play.host.Wait(1);

			Assert.Equal(7, Play.Pref("TutorialOn"));
			Assert.Equal("CONNECT MORE DOTS TO SCORE MORE POINTS!", Play.Label("TutorialMessage"));
			// Nine dots in one chain score 9 and end the tutorial.
			play.Link(Cells(1, 0, 1, 1, 2, 1, 3, 1, 3, 2, 3, 3, 3, 4, 2, 4, 1, 4));
			Assert.Equal("9", Play.Label("ScoreLabel"));
			Assert.Equal(0, Play.Pref("TutorialOn"));
			Assert.False(Play.Shown("TutorialView"));
			AssertBlocked(play, false);
			Assert.Empty(Play.Exceptions);
		}
	}

	[Theory]
	[InlineData(1)]
	[InlineData(5)]
	public void SkipEndsATutorialAndFreesTheButtons(int level)
	{
		using (Play play = new Play())
		{
			play.OpenLevel(level);
			// On level 5 the bomb is armed first, so Skip must also disarm it.
			if (level == 5)
				play.host.Click("BombButton");
			Assert.True(play.host.Click("Skip"));
			Assert.Equal(0, Play.Pref("TutorialOn"));
			Assert.False(Play.Shown("TutorialView"));
			Assert.False(GameController.bombActivated);
			AssertBlocked(play, false);
			play.Link(Play.Colour(0, 0, CircleColor.Blue), Play.Colour(0, 1, CircleColor.Blue));
			Assert.Equal("2", Play.Label("ScoreLabel"));
		}
	}
}
