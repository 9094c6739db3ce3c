/*
 * Plays levels through Play: each test opens a level, drives it with presses, moves, releases,
 * taps, clicks and waits on play.host, then reads the outcome from labels, player prefs, the
 * playing audio clip and the dots left on the 6 by 6 board. Dots are picked by row and column
 * through Play.Dot or Play.Colour, and a removed dot compares equal to null under Unity's
 * overloaded equality. Each Play sits in a using block, so it is disposed when the test ends.
 */
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

// Playing a level, its end, the result buttons and the bomb.
public class PlayTests
{
	/// <summary>
	/// Returns a Play already on the given level; the caller owns it and must dispose it.
	/// </summary>
	static Play Level(int level)
	{
		Play play = new Play();
		play.OpenLevel(level);
		return play;
	}

	/// <summary>
	/// A settled board has 36 dots, each within 1.5 units of x = 119 + 96.4 * column and y = 930 -
	/// 96.6 * row, so rows run downward; row 2, column 3 must sit near x 408.2, y 736.8.
	/// </summary>
	static void AssertBoardSettled()
	{
		Assert.Equal(36, Play.Dots().Count);
		for (int row = 0; row < 6; row++)
			for (int column = 0; column < 6; column++)
			{
				CircleScript dot = Play.Dot(row, column);
				Vector2 at = Play.At(dot);
				Assert.InRange(at.x - 119 - 96.4f * column, -1.5f, 1.5f);
				Assert.InRange(at.y - 930 + 96.6f * row, -1.5f, 1.5f);
			}
	}

	[Fact]
	public void ADragThroughDotsOfOneColourLinksThemAndOnReleaseTheyGoAndTheBoardRefills()
	{
		using (Play play = Level(3))
		{
			// An L of three greens in the bottom-left corner; two of them leave column 0, so the
			// dot at row 3 should fall two rows to row 5.
			CircleScript[] chain = { Play.Colour(4, 0, CircleColor.Green), Play.Colour(5, 0, CircleColor.Green), Play.Colour(5, 1, CircleColor.Green) };
			CircleScript above = Play.Dot(3, 0);
			play.host.Press(Play.At(chain[0]).x, Play.At(chain[0]).y);
			play.host.Move(Play.At(chain[1]).x, Play.At(chain[1]).y);
			// The clip name follows the link count, and each link leaves one line under
			// lineContainer.
			Assert.Equal("connection1", MusicManager.instance.audio.clip.name);
			play.host.Move(Play.At(chain[2]).x, Play.At(chain[2]).y);
			Assert.Equal("connection2", MusicManager.instance.audio.clip.name);
			Assert.Equal(2, play.Game.lineContainer.transform.Cast<Transform>().Count());
			play.host.Release();
			// One point per removed dot, and the release spends one of the level's 20 moves.
			Assert.Equal("3", Play.Label("ScoreLabel"));
			Assert.Equal("19", Play.Label("MovesLabel"));
			play.host.Wait(1);
			Assert.True(chain.All(dot => dot == null));
			Assert.Same(above, Play.Dot(5, 0));
			Assert.Empty(play.Game.lineContainer.transform.Cast<Transform>());
			AssertBoardSettled();
			Assert.Empty(Play.Exceptions);
		}
	}

	[Fact]
	public void EachDotColourIsWithinUnitysRange()
	{
		// Index 0's blue part must be 244 divided by 255, not the raw 244.
		for (int index = 0; index <= 5; index++)
		{
			Color colour = Circle.GetColor(index);
			Assert.All(new[] { colour.r, colour.g, colour.b, colour.a }, part => Assert.InRange(part, 0f, 1f));
		}
		Assert.Equal(244 / 255f, Circle.GetColor(0).b);
	}

	[Fact]
	public void DragsOverOtherColoursDiagonallyOrOnOneDotScoreNothing()
	{
		using (Play play = Level(3))
		{
			// A mixed-colour pair, a diagonal pair and a single dot must not score, spend a move
			// or remove a dot.
			play.Link(Play.Colour(5, 0, CircleColor.Green), Play.Colour(5, 1, CircleColor.Blue));
			play.Link(Play.Colour(3, 3, CircleColor.Green), Play.Colour(4, 4, CircleColor.Green));
			play.Link(Play.Dot(2, 2));
			play.host.Wait(1);
			Assert.Equal("0", Play.Label("ScoreLabel"));
			Assert.Equal("20", Play.Label("MovesLabel"));
			Assert.Equal(36, Play.Dots().Count);
		}
	}

	[Fact]
	public void DraggingBackUndoesTheLastLink()
	{
		using (Play play = Level(3))
		{
			CircleScript a = Play.Colour(5, 0, CircleColor.Yellow), b = Play.Colour(5, 1, CircleColor.Yellow), c = Play.Colour(5, 2, CircleColor.Yellow);
			Play.Colour(5, 3, CircleColor.Blue);
			Play.Colour(4, 1, CircleColor.Blue);
			Play.Colour(4, 2, CircleColor.Blue);
			// Going a, b, c and back onto b drops the link to c, so only a and b score and c
			// stays.
			play.Link(a, b, c, b);
			Assert.Equal("2", Play.Label("ScoreLabel"));
			play.host.Wait(0.2f);
			Assert.True(a == null && b == null);
			Assert.False(c == null);
		}
	}

	[Fact]
	public void ComingBackToALinkedDotTakesTheChainAtOnce()
	{
		using (Play play = Level(3))
		{
			CircleScript[] square = { Play.Colour(4, 0, CircleColor.Purple), Play.Colour(4, 1, CircleColor.Purple), Play.Colour(5, 1, CircleColor.Purple), Play.Colour(5, 0, CircleColor.Purple) };
			play.host.Press(Play.At(square[0]).x, Play.At(square[0]).y);
			// Returning to the first dot closes the square, which scores and removes the chain
			// before any release.
			foreach (CircleScript dot in square.Skip(1).Concat(new[] { square[0] }))
				play.host.Move(Play.At(dot).x, Play.At(dot).y);
			play.host.Wait(0.1f);
			Assert.Equal("4", Play.Label("ScoreLabel"));
			Assert.True(square.All(dot => dot == null));
			play.host.Release();
			// The later release adds no score, and only one move has gone.
			Assert.Equal("4", Play.Label("ScoreLabel"));
			Assert.Equal("19", Play.Label("MovesLabel"));
		}
	}

	/// <summary>
	/// Overwrites the score label, then links two orange dots for 2 more, so the score ends at
	/// scoreBefore + 2; on level 4, 63 becomes 65, its target. The wait lets removal and refill
	/// finish.
	/// </summary>
	static void Score(Play play, string scoreBefore)
	{
		play.Game.currentScore.text = scoreBefore;
		play.Link(Play.Colour(5, 0, CircleColor.Orange), Play.Colour(5, 1, CircleColor.Orange));
		play.host.Wait(1);
	}

	[Fact]
	public void ReachingTheTargetShowsTheCompleteViewAndNextOpensTheNextLevelAfresh()
	{
		using (Play play = Level(3))
		{
			// Completing level 3 raises the stored index from 1 to 3 and level 4 raises it to 4,
			// but a stored 9 stays 9, so it only moves up.
			PlayerPrefs.SetInt("LevelCompleteIndex", 1);
			Score(play, "53");
			Assert.True(Play.Shown("LevelCompleteView"));
			Assert.Equal("Level 3", Play.Label("LevelCompleteViewLevel"));
			Assert.Equal(3, Play.Pref("LevelCompleteIndex"));
			// Back does not respond while the complete view shows; Next opens level 4 fresh.
			Assert.False(play.host.Click("Back"));
			Assert.True(play.host.Click("Next"));
			Assert.False(Play.Shown("LevelCompleteView"));
			Assert.Equal(new[] { "Level 4", "25", "65", "0" }, new[] { Play.Label("LevelLabel"), Play.Label("MovesLabel"), Play.Label("TargetLabel"), Play.Label("ScoreLabel") });
			play.host.Wait(1);
			AssertBoardSettled();
			Score(play, "63");
			Assert.Equal(4, Play.Pref("LevelCompleteIndex"));
			play.host.Click("Replay");
			Score(play, "0");
			Assert.Equal("2", Play.Label("ScoreLabel"));
			PlayerPrefs.SetInt("LevelCompleteIndex", 9);
			Score(play, "63");
			Assert.Equal(9, Play.Pref("LevelCompleteIndex"));
			Assert.Empty(Play.Exceptions);
		}
	}

	[Fact]
	public void RunningOutOfMovesShowsTheFailedViewAndReplayStartsTheLevelAfresh()
	{
		using (Play play = Level(3))
		{
			// One move left means this link spends the last move while 2 is below the target, so
			// the view shows without Next.
			play.Game.movesCount.text = "1";
			Score(play, "0");
			Assert.True(Play.Shown("LevelCompleteView"));
			Assert.False(Play.Shown("Next"));
			Assert.Equal(-99, Play.Pref("LevelCompleteIndex"));
			Assert.True(play.host.Click("Replay"));
			Assert.Equal(new[] { "Level 3", "20", "0" }, new[] { Play.Label("LevelLabel"), Play.Label("MovesLabel"), Play.Label("ScoreLabel") });
			Assert.True(play.host.Click("Back"));
		}
	}

	[Fact]
	public void LevelThirtyGivesFiveBombsOnlyOnce()
	{
		using (Play play = Level(30))
		{
			// 998 + 2 completes level 30 and lifts the bomb count from 15 to 20; winning again
			// after Replay adds nothing.
			Score(play, "998");
			Assert.Equal(20, Play.Pref("BombCount"));
			Assert.Equal("20", Play.Label("BombCount"));
			Assert.Equal("GREAT! YOU WIN 5 BOMBS!", Play.Label("TutorialMessage"));
			play.host.Click("Replay");
			Score(play, "998");
			Assert.Equal(20, Play.Pref("BombCount"));
		}
	}

	[Fact]
	public void TheLastLevelShowsTheFinishView()
	{
		using (Play play = Level(150))
		{
			Score(play, "3333");
			Assert.True(Play.Shown("LevelFinishView"));
			Assert.False(Play.Shown("LevelCompleteView"));
			Assert.Equal("Level 150", Play.Label("LevelFinishViewLevel"));
		}
	}

	[Fact]
	public void ABombTakesOneDotAndCostsOne()
	{
		using (Play play = Level(3))
		{
			// One bomb takes the count from 15 to 14 without spending a move, the dot above drops
			// into row 3, and bombActivated is cleared.
			CircleScript target = Play.Dot(3, 2), above = Play.Dot(2, 2);
			Assert.True(play.host.Click("BombButton"));
			Assert.True(play.Game.bombButton.GetComponent<AudioSource>().isPlaying);
			play.host.Tap(Play.At(target).x, Play.At(target).y);
			Assert.True(target == null);
			Assert.Equal("14", Play.Label("BombCount"));
			Assert.Equal(14, Play.Pref("BombCount"));
			Assert.Equal("20", Play.Label("MovesLabel"));
			play.host.Wait(1);
			Assert.Same(above, Play.Dot(3, 2));
			AssertBoardSettled();
			Assert.False(GameController.bombActivated);
		}
	}

	[Fact]
	public void WithNoBombsTheBombButtonDoesNothing()
	{
		using (Play play = new Play())
		{
			play.host.Wait(0.6f);
			// The count is zeroed before the level opens, so the button must not arm and the tap
			// must leave the dot.
			PlayerPrefs.SetInt("BombCount", 0);
			play.OpenLevel(3);
			play.host.Click("BombButton");
			Assert.False(GameController.bombActivated);
			CircleScript dot = Play.Dot(3, 2);
			play.host.Tap(Play.At(dot).x, Play.At(dot).y);
			Assert.False(dot == null);
			Assert.Equal(0, Play.Pref("BombCount"));
		}
	}

	[Fact]
	public void RateOpensTheStorePage()
	{
		using (Play play = Level(3))
		{
			play.host.Click("RateButton");
			Assert.Equal("market://details?id=com.calrorio.bestdots", Engine.openedUrls.Last());
		}
	}
}
