/*
 * Checks the like-for-bombs reward: a Play started in Russian goes through VK, the default through
 * Facebook. GoneToPage is 1 once the page opens and 3 once the check ends, and a granted like sets
 * FacebookLiked to 1 and lifts BombCount from 15 to 45. Neither path grants twice.
 */
using System.Linq;
using com.playGenesis.VkUnityPlugin;
using UnityEngine;
using Xunit;

// Likes for bombs, through the VK and Facebook stand-ins.
public class SocialTests
{
	/// <summary>
	/// Starts with the Russian language argument on level 2; the caller disposes it.
	/// </summary>
	static Play Russian()
	{
		Play play = new Play("--language", "Russian");
		play.OpenLevel(2);
		return play;
	}

	[Fact]
	public void ARussianPlayerGetsThirtyBombsOnceForJoiningTheGroup()
	{
		using (Play play = Russian())
		{
			Assert.True(Play.Shown("VkontakteLike"));
			Assert.False(Play.Shown("RateButton"));
			Assert.True(play.host.Click("SocialButton"));
			play.host.Wait(0.1f);
			Assert.Equal(1, Play.Pref("GoneToPage"));
			Assert.Equal("http://vk.com/examplegroup", Engine.openedUrls.Last());

			// A like on the group, then returning focus, runs the check that grants 30 bombs.
			play.host.Like("YOUR_VK_GROUP_ID");
			play.host.Focus();
			play.host.Wait(0.1f);
			Assert.Equal(1, Play.Pref("FacebookLiked"));
			Assert.Equal(3, Play.Pref("GoneToPage"));
			Assert.Equal(45, Play.Pref("BombCount"));
			Assert.True(Play.Shown("RateButton"));
			Assert.False(Play.Shown("SocialButton"));
			play.host.Wait(10);
			Assert.Equal("45", Play.Label("BombCount"));

			// A second like and check must leave the count at 45.
			play.Game.socialMedia.LikeUs();
			play.Game.socialMedia.CheckIsLiked();
			play.host.Wait(1);
			Assert.Equal(45, Play.Pref("BombCount"));
			Assert.Empty(Play.Exceptions);
		}
	}

	[Fact]
	public void ASecondCheckWithoutTheGroupGivesUpWithoutOpeningThePage()
	{
		using (Play play = Russian())
		{
			play.host.Click("SocialButton");
			play.host.Wait(0.1f);
			Engine.openedUrls.Clear();
			// Returning without a like ends the check at 3, reopens nothing and grants nothing.
			play.host.Focus();
			play.host.Wait(0.1f);
			Assert.Equal(3, Play.Pref("GoneToPage"));
			Assert.Empty(Engine.openedUrls);
			Assert.Equal(15, Play.Pref("BombCount"));
		}
	}

	[Fact]
	public void WithoutAVkUserNothingIsGranted()
	{
		using (Play play = Russian())
		{
			// With an empty VK user id neither the like nor the button opens a page or changes any
			// pref.
			VkApi.currentToken.user_id = "";
			play.host.Like("YOUR_VK_GROUP_ID");
			play.host.Click("SocialButton");
			play.host.Wait(0.1f);
			Assert.Equal(0, Play.Pref("GoneToPage"));
			Assert.Equal(-99, Play.Pref("FacebookLiked"));
			Assert.Empty(Engine.openedUrls);
			Assert.Equal(15, Play.Pref("BombCount"));
		}
	}

	[Fact]
	public void InEnglishTheSocialButtonsHideAndFacebookAnswersTheLike()
	{
		using (Play play = new Play())
		{
			play.OpenLevel(2);
			Assert.False(Play.Shown("SocialButton"));
			Assert.True(Play.Shown("RateButton"));
			play.host.Click("DailyBonusButton");
			Assert.False(Play.Shown("DailyBonusSocialButton"));
			play.host.Click("CloseDailyBonus");

			play.Game.socialMedia.LikeUs();
			Assert.Equal(1, Play.Pref("GoneToPage"));
			Assert.Equal("https://www.facebook.com/pages/ExamplePage/YOUR_FACEBOOK_PAGE_ID", Engine.openedUrls.Last());
			play.host.Like("YOUR_FACEBOOK_PAGE_ID");
			// Here the grant is checked right after focus, with no wait.
			play.host.Focus();
			Assert.Equal(1, Play.Pref("FacebookLiked"));
			Assert.Equal(3, Play.Pref("GoneToPage"));
			Assert.Equal(45, Play.Pref("BombCount"));

			Engine.openedUrls.Clear();
			play.Game.socialMedia.LikeUs();
			Assert.Empty(Engine.openedUrls);
			Assert.Equal(45, Play.Pref("BombCount"));
		}
	}
}
