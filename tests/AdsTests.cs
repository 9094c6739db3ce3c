/*
 * Each test starts as a new player through Play and ends levels by fixing the score and making one
 * link. It then checks what the player or device ends up with: the banner files and config.dat
 * under the data folder's AdsBanner, the NextAdIndex pref, the store URLs opened, and whether the
 * AdMob banner or an interstitial showed. The served config has three entries, and entry 1 points
 * at com.example.tileracer.
 */
using System.IO;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

// The ad SDK against the ad service stand-in, and the AdMob banner.
public class AdsTests
{
	static GameObject Ads
	{
		get { return Play.Find("AdsContainer"); }
	}

	/// <summary>
	/// Sets the score to 998 and links two neighbouring dots recoloured blue so they surely match;
	/// the 2.5 second wait lets the level-end screen and any ad come up before the test looks.
	/// </summary>
	static void EndLevel(Play play)
	{
		play.Game.currentScore.text = "998";
		play.Link(Play.Colour(5, 0, CircleColor.Blue), Play.Colour(5, 1, CircleColor.Blue));
		play.host.Wait(2.5f);
	}

	/// <summary>
	/// Ad views sit under the ads container's own camera, so world positions are projected through
	/// that camera rather than Camera.main before tapping.
	/// </summary>
	static void Tap(Play play, Vector3 world)
	{
		Vector2 at = Host.ScreenPoint(world, Ads.GetComponent<Camera>());
		play.host.Tap(at.x, at.y);
	}

	[Fact]
	public void TheFirstStartFetchesTheConfigAndBannersAndTheNextFetchesNothingNew()
	{
		using (Play play = new Play())
		{
			play.host.Wait(1);
			string banners = Path.Combine(play.data, "AdsBanner");
			Assert.True(File.Exists(Path.Combine(banners, "config.dat")));
			Assert.Equal(File.ReadAllBytes("AdService/banners/WordPuzzle.png"), File.ReadAllBytes(Path.Combine(banners, "WordPuzzle.png")));
			Assert.True(File.Exists(Path.Combine(banners, "TileRacer.png")));
			// Deleted so the restart below shows whether an unchanged config downloads banners
			// again.
			File.Delete(Path.Combine(banners, "TileRacer.png"));

			// Start keeps the same data folder, so this is a second launch by the same player.
			play.Start();
			Assert.Equal(3, SDKAPiManager.manager.appConfig.banners.Count);
			Assert.Equal("com.example.tileracer", SDKAPiManager.manager.appConfig.banners[1].UrlSchema);
			play.host.Wait(1);
			Assert.False(File.Exists(Path.Combine(banners, "TileRacer.png")));
			Assert.Empty(Play.Exceptions);
		}
	}

	[Fact]
	public void AFailedConfigCheckLetsTheNextCheckFetchTheConfig()
	{
		using (Play play = new Play())
		{
			SDKAPiManager ads = Play.Find("SDKAPiManager").GetComponent<SDKAPiManager>();
			// The ad service does not answer this path, so the check fails and nothing is saved.
			ads.checkForUpdateUrl = "/Missing";
			play.host.Wait(0.2f);
			Assert.False(File.Exists(Path.Combine(play.data, "AdsBanner", "config.dat")));

			ads.checkForUpdateUrl = "/CheckForUpdateFormPost";
			// Reloading the splash scene runs the check again, and the earlier failure must not
			// block it.
			play.host.Scene("Splash");
			play.host.Wait(0.2f);
			Assert.True(File.Exists(Path.Combine(play.data, "AdsBanner", "TileRacer.png")));
		}
	}

	[Fact]
	public void ANativeBannerShowsAfterLevelElevenAndClosesOrOpensItsStorePage()
	{
		using (Play play = new Play())
		{
			play.OpenLevel(11);
			Assert.True(AdmobAd.Instance().bannerShown);
			EndLevel(play);
			Assert.True(Ads.activeSelf);
			Assert.False(AdmobAd.Instance().bannerShown);
			Assert.Equal(1, Play.Pref("NextAdIndex"));
			Tap(play, Play.Find("CloseIcon").transform.position);
			Assert.False(Ads.activeSelf);
			Assert.Empty(Engine.openedUrls);

			play.host.Click("Replay");
			EndLevel(play);
			Assert.True(Ads.activeSelf);
			Tap(play, Play.Find("AdsView").transform.position);
			Assert.False(Ads.activeSelf);
			Assert.Equal(new[] { "market://details?id=com.example.tileracer" }, Engine.openedUrls);
			// This ad was entry 1, whose store page opened, and the index moved on to 2.
			Assert.Equal(2, Play.Pref("NextAdIndex"));
			play.host.Click("Back");
			play.host.Wait(0.5f);
			Assert.False(AdmobAd.Instance().bannerShown);
			Assert.Empty(Play.Exceptions);
		}
	}

	[Fact]
	public void InstalledAppsAreSkippedAnAdMobEntryShowsTheInterstitialAndTheIndexWrapsRound()
	{
		using (Play play = new Play())
		{
			// Marks entry 0's app as installed, so its banner is passed over.
			play.host.Execute("installed com.example.wordpuzzle");
			play.OpenLevel(12);
			EndLevel(play);
			Assert.Equal(2, Play.Pref("NextAdIndex"));
			Assert.True(Ads.activeSelf);
			Tap(play, Play.Find("AdsView").transform.position);
			Assert.Equal("market://details?id=com.example.tileracer", Engine.openedUrls[0]);

			play.host.Click("Replay");
			EndLevel(play);
			// Entry 2 is an AdMob entry, so the interstitial shows instead of a native banner.
			Assert.False(Ads.activeSelf);
			Assert.True(AdmobAd.Instance().interstitialsShown > 0);
			Assert.Equal(3, Play.Pref("NextAdIndex"));

			play.host.Click("Replay");
			// Index 3 wraps to 0 in the three-entry list, entry 0 is skipped again, entry 1 shows,
			// and the index is back at 2.
			EndLevel(play);
			Assert.True(Ads.activeSelf);
			Assert.Equal(2, Play.Pref("NextAdIndex"));
		}
	}

	[Fact]
	public void AMissingBannerOrAnEmptyConfigShowsTheInterstitialAndLevelTenShowsNoAd()
	{
		using (Play play = new Play())
		{
			play.OpenLevel(10);
			EndLevel(play);
			Assert.False(Ads.activeSelf);
			Assert.Equal(0, AdmobAd.Instance().interstitialsShown);

			// With entry 0's image gone, the next level falls back to the interstitial, yet the
			// index still moves on to 1.
			File.Delete(Path.Combine(play.data, "AdsBanner", "WordPuzzle.png"));
			play.host.Click("Next");
			EndLevel(play);
			Assert.False(Ads.activeSelf);
			Assert.Equal(1, AdmobAd.Instance().interstitialsShown);
			Assert.Equal(1, Play.Pref("NextAdIndex"));

			// An empty config has nothing to show, so the interstitial shows again and the AdMob
			// banner returns.
			SDKAPiManager.manager.appConfig = new ApplicationsConfig();
			play.host.Click("Replay");
			EndLevel(play);
			Assert.False(Ads.activeSelf);
			Assert.True(AdmobAd.Instance().interstitialsShown > 1);
			Assert.True(AdmobAd.Instance().bannerShown);
		}
	}
}
