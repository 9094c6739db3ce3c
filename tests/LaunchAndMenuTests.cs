/*
 * Drives the start-up scenes and the level menu through the host: the scene changes after the
 * splash, the prefs a first launch writes, paging the menu by drags of chosen length and speed,
 * opening levels and their tutorials, and the Back and Menu buttons. A page is judged by the page
 * index, the six dots, the arrow buttons and the ScrollRect position.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start, the level menu and the way back.
public class LaunchAndMenuTests
{
	[Fact]
	public void TheFirstStartSeedsThePrefsAndASecondStartKeepsThem()
	{
		using (Play play = new Play())
		{
			play.host.Wait(0.4f);
			Assert.Equal("Splash", Engine.sceneName);
			play.host.Wait(0.2f);
			Assert.Equal("MainMenu", Engine.sceneName);
			// A new player gets 15 bombs, day 0, -1 expired days and no failed passes.
			Assert.Equal(new[] { 15, 0, -1, 0 }, new[] { Play.Pref("BombCount"), Play.Pref("DailyBonusDay"), Play.Pref("ExpiredDayCount"), Play.Pref("FailedPassCount") });
			long opened = long.Parse(PlayerPrefs.GetString("LastDayOpened"));
			Assert.InRange(DateTime.UtcNow.Ticks - opened, 0, TimeSpan.TicksPerMinute);
			Assert.Equal("English", Localization.language);
			PlayerPrefs.SetInt("BombCount", 4);
			PlayerPrefs.Save();

			// Same data folder, so the seeded values and the first-open time must survive a second
			// launch while the language follows the new argument.
			play.Start("--language", "Russian");
			play.host.Wait(1);
			Assert.Equal(4, Play.Pref("BombCount"));
			Assert.Equal(opened.ToString(), PlayerPrefs.GetString("LastDayOpened"));
			Assert.Equal("Russian", Localization.language);
			Assert.Empty(Play.Exceptions);
		}
	}

	static ScrollViewScript Menu(Play play)
	{
		// Waits past the splash and main menu, then loads the level menu directly.
		play.host.Wait(0.6f);
		play.host.Scene("LevelMenu");
		return (ScrollViewScript)UnityEngine.Object.FindObjectOfType(typeof(ScrollViewScript));
	}

	/// <summary>
	/// Drags at height 640 leftward from x 600, one point per frame, so a positive distance turns
	/// forward: Swipe(500, 12) steps 600, 558.3, down to 100, while Swipe(100, 3) steps 600, 566.7,
	/// 533.3, 500, a quick flick. The one second wait lets the snap finish.
	/// </summary>
	static void Swipe(Play play, float distance, int frames)
	{
		Vector2[] points = new Vector2[frames + 1];
		for (int i = 0; i <= frames; i++)
			points[i] = new Vector2(600 - distance * i / frames, 640);
		play.host.Drag(points);
		play.host.Wait(1);
	}

	/// <summary>
	/// Six pages: the previous arrow hides on page 0, the next arrow on page 5, and the normalized
	/// position is page / 5, so page 2 sits at 0.4.
	/// </summary>
	static void AssertPage(ScrollViewScript scroll, int page)
	{
		Assert.Equal(page, scroll.currentPageIndex);
		for (int i = 0; i < 6; i++)
			Assert.Equal(i == page ? "whitecircle" : "graycircle", Play.Find("PageDot" + (i + 1)).GetComponent<Image>().sprite.name);
		Assert.Equal(page > 0, scroll.previousButton.activeSelf);
		Assert.Equal(page < 5, scroll.nextButton.activeSelf);
		Assert.Equal(page * 0.2f, scroll.GetComponent<ScrollRect>().horizontalNormalizedPosition, 3);
	}

	[Fact]
	public void ASlowDragOfMostOfAPageTurnsItAndASmallOneSnapsBack()
	{
		using (Play play = new Play())
		{
			ScrollViewScript scroll = Menu(play);
			// A slow 500 drag turns a page; a 60 drag snaps back.
			Swipe(play, 500, 12);
			AssertPage(scroll, 1);
			Swipe(play, 60, 12);
			AssertPage(scroll, 1);
			Swipe(play, -500, 12);
			AssertPage(scroll, 0);
			Assert.Empty(Play.Exceptions);
		}
	}

	[Fact]
	public void AQuickShortFlickTurnsThePageUpToTheLast()
	{
		using (Play play = new Play())
		{
			ScrollViewScript scroll = Menu(play);
			// Each short fast flick turns one page; past page 5 it stays, and a flick back returns
			// to 4.
			for (int page = 1; page <= 5; page++)
			{
				Swipe(play, 100, 3);
				AssertPage(scroll, page);
			}
			Swipe(play, 100, 3);
			AssertPage(scroll, 5);
			Swipe(play, -100, 3);
			AssertPage(scroll, 4);
		}
	}

	[Fact]
	public void AVerticalScrollSnapsVerticallyAndOneScreenKeepsItsOnePoint()
	{
		using (Play play = new Play())
		{
			ScrollViewScript scroll = Menu(play);
			ScrollRect rect = scroll.GetComponent<ScrollRect>();
			// With only vertical scrolling, paging moves the vertical position and leaves the
			// horizontal one at 0; the long wait lets it settle.
			rect.horizontal = false;
			rect.vertical = true;
			scroll.ScrollToPage(2);
			play.host.Wait(15);
			Assert.Equal(0.4f, rect.verticalNormalizedPosition, 3);
			Assert.Equal(0f, rect.horizontalNormalizedPosition);

			rect.horizontal = true;
			rect.vertical = false;
			// With one screen there is no other page, so drags and drag ends leave the position
			// and the index at 0.
			scroll.screens = 1;
			scroll.InitializeScroll();
			for (int frame = 0; frame < 12; frame++)
				scroll.OnDrag();
			scroll.DragEnd();
			play.host.Wait(1);
			Assert.Equal(0f, rect.horizontalNormalizedPosition);
			scroll.OnDrag();
			scroll.DragEnd();
			Assert.Equal(0, scroll.currentPageIndex);
		}
	}

	[Fact]
	public void ALevelClickOpensTheGameOnThatLevelAndHidesTheBanner()
	{
		using (Play play = new Play())
		{
			play.host.Wait(0.6f);
			play.host.Scene("LevelMenu");
			// Set by hand so the test can see the level click hide it.
			AdmobAd.Instance().bannerShown = true;
			Assert.True(play.host.Click("Level3"));
			Assert.False(AdmobAd.Instance().bannerShown);
			play.host.Wait(0.2f);
			Assert.Equal("Game", Engine.sceneName);
			Assert.Equal(new[] { "Level 3", "20", "55", "0", "15" }, new[] { Play.Label("LevelLabel"), Play.Label("MovesLabel"), Play.Label("TargetLabel"), Play.Label("ScoreLabel"), Play.Label("BombCount") });
			Assert.Equal(0, Play.Pref("TutorialOn"));
			Assert.Equal(36, Play.Dots().Count);
		}
	}

	/// <summary>
	/// The tutorial starts for level 1, and for level 5 only when the player has bombs; level 2
	/// never starts one.
	/// </summary>
	[Theory]
	[InlineData(1, 15, 1)]
	[InlineData(5, 15, 5)]
	[InlineData(5, 0, 0)]
	[InlineData(2, 15, 0)]
	public void OnlyTheFirstLevelAndTheFifthWithBombsStartATutorial(int level, int bombs, int tutorial)
	{
		using (Play play = new Play())
		{
			play.host.Wait(0.6f);
			PlayerPrefs.SetInt("BombCount", bombs);
			play.OpenLevel(level);
			Assert.Equal(tutorial, Play.Pref("TutorialOn"));
			Assert.Equal(tutorial != 0, Play.Shown("TutorialView"));
		}
	}

	[Fact]
	public void ASecondClickWhileLoadingAndADisabledButtonDoNothing()
	{
		using (Play play = new Play())
		{
			play.host.Wait(0.6f);
			play.host.Scene("LevelMenu");
			// A disabled button ignores the click and the scene stays.
			Play.Find("Level7").GetComponent<ButtonScript>().disabled = true;
			play.host.Click("Level7");
			play.host.Wait(0.5f);
			Assert.Equal("LevelMenu", Engine.sceneName);
			// The Level4 click comes while level 3 is loading and is ignored.
			play.host.Click("Level3");
			play.host.Click("Level4");
			play.host.Wait(0.5f);
			Assert.Equal("Level 3", Play.Label("LevelLabel"));
		}
	}

	[Fact]
	public void BackAndMenuReachTheMainMenuAndALevelOpensAgainAfter()
	{
		using (Play play = new Play())
		{
			play.OpenLevel(3);
			play.host.Click("Back");
			play.host.Wait(0.5f);
			Assert.Equal("MainMenu", Engine.sceneName);
			Assert.False(AdmobAd.Instance().bannerShown);

			play.host.Scene("LevelMenu");
			play.host.Click("Level4");
			play.host.Wait(1);
			Assert.Equal("Level 4", Play.Label("LevelLabel"));
			// One move left, so the link below uses it up and the Menu button becomes clickable.
			play.Game.movesCount.text = "1";
			play.Link(Play.Colour(5, 0, AssemblyCSharp.CircleColor.Blue), Play.Colour(5, 1, AssemblyCSharp.CircleColor.Blue));
			play.host.Wait(1);
			Assert.True(play.host.Click("Menu"));
			play.host.Wait(0.5f);
			Assert.Equal("MainMenu", Engine.sceneName);

			play.host.Scene("LevelMenu");
			play.host.Click("Back");
			play.host.Wait(0.5f);
			Assert.Equal("MainMenu", Engine.sceneName);
			Assert.Empty(Play.Exceptions);
		}
	}
}
