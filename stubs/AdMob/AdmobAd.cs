// Stand-in for the AdMob plugin, an ad service that can't be had here: no ad is fetched; it keeps
// and logs the banner and interstitial state, which the host shows.
using UnityEngine;

public class AdmobAd
{
	public enum BannerAdType
	{
		BANNER
	}

	public enum AdLayout
	{
		TOP,
		BOTTOM
	}

	static AdmobAd instance;
	public bool bannerLoaded;
	public bool bannerShown;
	public int interstitialsShown;

	public static AdmobAd Instance()
	{
		if (instance == null)
			instance = new AdmobAd();
		return instance;
	}

	public static void Reset()
	{
		instance = null;
	}

	public void LoadBannerAd(BannerAdType type, AdLayout layout)
	{
		bannerLoaded = true;
		Debug.Log("AdMob: " + type + " loaded at the " + layout);
	}

	public void ShowBannerAd()
	{
		bannerShown = bannerLoaded;
		Debug.Log("AdMob: banner " + (bannerShown ? "shown" : "not loaded"));
	}

	public void HideBannerAd()
	{
		bannerShown = false;
		Debug.Log("AdMob: banner hidden");
	}

	// The interstitial shows as soon as it is loaded.
	public void LoadInterstitialAd()
	{
		interstitialsShown++;
		Debug.Log("AdMob: interstitial shown");
	}
}
