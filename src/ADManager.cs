/*
 * Shows a reward ad and then refills the player's hearts to the maximum. `show` picks a Unity ad
 * or an AdMob interstitial depending on `isShowUnityAD`. When the Unity ad is not ready, it sets
 * `isUnityLoading` and starts a loading animation, and `Update` retries every frame until the ad
 * opens. `initialize` must run before `show` takes the AdMob branch, because that branch uses the
 * interstitial it creates.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;

public class ADManager : MonoBehaviour
{
	/// <summary>
	/// Set by `show` when the Unity ad is not ready. `Update` keeps retrying while it is true and
	/// clears it once the ad opens.
	/// </summary>
	public static bool isUnityLoading = false;
	public static bool isShowUnityAD = true;
	public static string unityZoneId = "rewardedVideoZone";
	private static InterstitialAd admobInterstitial;

	public static void initialize()
	{
		prepare_admob();
		Advertisement.allowPrecache = true;
		Advertisement.Initialize("UNITY_ADS_GAME_ID", false);
	}

	void Update()
	{
		if (isUnityLoading)
		{
			if (showUnityAds())
			{
				isUnityLoading = false;
				Manager.stopAnimationLoading();
			}
		}
	}

	public static void show()
	{
		if (isShowUnityAD)
		{
			if (!showUnityAds())
			{
				isUnityLoading = true;
				Manager.startAnimationLoading();
			}
		}
		else
		{
			if (admobInterstitial.IsLoaded())
			{
				FiveRocksUnity.FiveRocks.TrackEvent("Lobby", "ShowAD_admob");
				admobInterstitial.Show();
				// A new interstitial is requested right after showing, so the next call already
				// has one loading.
				prepare_admob();
				// On this branch the reward is granted when the interstitial is shown, not when it
				// is closed.
				giveReward();
			}
			else
			{
				MessageBox.show(MultiLanguage.get("msg_waitForAd"),	MessageBox.Type.OK);
			}
		}
	}

	public static bool showUnityAds()
	{
		if (Advertisement.isReady(unityZoneId))
		{
			FiveRocksUnity.FiveRocks.TrackEvent("Lobby", "ShowAD_unity");
			ShowOptions options = new ShowOptions();
			options.pause = true;
			// The result is not inspected, so every outcome of the Unity ad grants the reward.
			options.resultCallback = result => {
				giveReward();
			};
			Advertisement.Show(unityZoneId, options);
			return true;
		}
		return false;
	}

	static void prepare_admob()
	{
		admobInterstitial = new InterstitialAd("ADMOB_INTERSTITIAL_UNIT_ID");
		AdRequest request = new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator).AddTestDevice("TEST_DEVICE_ID").Build();
		admobInterstitial.LoadAd(request);
	}

	public static void giveReward()
	{
		FiveRocksUnity.FiveRocks.TrackEvent("Lobby", "ADManager_giveReward");
		// Hearts are set to `MaxHeart`, not increased by one.
		SecurePlayerPrefs.SetInt(GameConfig.PrefTag_Heart, GameConfig.MaxHeart);
		SecurePlayerPrefs.Save();
		GameLobby.updateUI(false);
	}
}
