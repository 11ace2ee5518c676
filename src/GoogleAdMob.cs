using UnityEngine;
using GoogleMobileAds.Api; 

/// <summary>
/// Static AdMob wrapper for banner, interstitial and rewarded video; every request also registers
/// the simulator and one test device.
/// </summary>
public class GoogleAdMob
{
	const string appId = "YOUR_ADMOB_APP_ID";

	// Run SimpleBannerAd.
	const string bannerAdsUnitId = "YOUR_ADMOB_BANNER_UNIT_ID";

	// Run SimpleInterstitialAd.
	const string interstitialAdsUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";

	// Run UserControlledVideoAd.
	const string rewardedVideoAdsUnitId = "YOUR_ADMOB_REWARDED_VIDEO_UNIT_ID";

	// Unity Console에 문의하면 얻어지는 완료메시지에 보여진다.
	const string _testDeviceId = "YOUR_TEST_DEVICE_ID";

	private static BannerView _bannerView;

	private static InterstitialAd _admobInterstitialAd;

	public static RewardBasedVideoAd _admobRewardBasedVideoAd;

	static bool _useAdMobVideo = true;

	public static void Init()
	{
		// Update your AndroidManifest.xml, replacing the GMA_APP_ID with the string value of your application's AdMob app ID
		// https://developers.google.com/admob/android/quick-start#update_your_androidmanifest
		// Because we used the plugin we do not need the xml steps.
		MobileAds.Initialize(appId);
	}

	public static void RequestBanner()
	{
		// Only one banner may exist; DestroyBanner does not reset the field, so a second request
		// trips this assert.
		Util.Assert(_bannerView == null);

		// Create a 320x50 banner at the top of the screen.
		// Another possible value for banner size is SmartBanner.
		_bannerView = new BannerView(bannerAdsUnitId, AdSize.Banner, AdPosition.Top);

		// 광고가 잘 구성되었는지 확인하는 테스트가 있다.
		// developers.google.com/admob/unity/test-ads.
		AdRequest request = new AdRequest.Builder()
			.AddTestDevice(AdRequest.TestDeviceSimulator)            // Simulator
			.AddTestDevice(_testDeviceId)    // My test device.
			.Build();


		// Load the banner with the request.
		_bannerView.LoadAd(request);
	}

	public static void DestroyBanner()
	{
		if (_bannerView != null)
		{
			_bannerView.Destroy();
		}
	}

	public static void RequestInterstitial()
	{
		if (_useAdMobVideo == false)
			return;

		// An interstitial that is already loaded is kept, so repeated requests do not throw away a
		// ready ad.
		if (_admobInterstitialAd != null && _admobInterstitialAd.IsLoaded())
			return;

		// Clean up interstitial before using it
		if (_admobInterstitialAd != null)
			_admobInterstitialAd.Destroy();

		_admobInterstitialAd = new InterstitialAd(interstitialAdsUnitId);

		// 광고가 잘 구성되었는지 확인하는 테스트가 있다.
		// developers.google.com/admob/unity/test-ads.
		AdRequest request = new AdRequest.Builder()
			.AddTestDevice(AdRequest.TestDeviceSimulator)            // Simulator
			.AddTestDevice(_testDeviceId)    // My test device.
			.Build();

		// Load the interstitial with the request.
		_admobInterstitialAd.LoadAd(request);
	}

	public static bool ShowInterstitial()
	{
		// Returns false when nothing is loaded, letting the caller go on without an ad.
		if (_admobInterstitialAd != null && _admobInterstitialAd.IsLoaded())
		{
			_admobInterstitialAd.Show();
			return true;
		}

		return false;
	}

	public static void RequestRewardBasedVideo()
	{
		if (_useAdMobVideo == false)
			return;

		if (_admobRewardBasedVideoAd != null && _admobRewardBasedVideoAd.IsLoaded())
			return;

		// AdMob Plugin.
		if (_admobRewardBasedVideoAd == null)
		{
			// The rewarded ad is a plugin singleton, so the reward handler is attached just once,
			// guarded by the null check.
			_admobRewardBasedVideoAd = RewardBasedVideoAd.Instance;
			_admobRewardBasedVideoAd.OnAdRewarded += AdsReward.HandleAdMobRewardBasedVideoRewarded;
		}

		// 광고가 잘 구성되었는지 확인하는 테스트가 있다.
		// developers.google.com/admob/unity/test-ads.
		AdRequest request = new AdRequest.Builder()
			.AddTestDevice(AdRequest.TestDeviceSimulator)            // Simulator
			.AddTestDevice(_testDeviceId)    // My test device.
			.Build();

		// Load the rewarded video ad with the request.
		_admobRewardBasedVideoAd.LoadAd(request, rewardedVideoAdsUnitId);
	}
}
