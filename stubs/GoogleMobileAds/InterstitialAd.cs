// Stands in for the Google Mobile Ads (AdMob) plugin's InterstitialAd: loading always succeeds,
// showing prints that the ad is shown and uses the loaded ad up, so a new one must be loaded.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		readonly string _adUnitId;
		bool _isLoaded;

		public InterstitialAd(string adUnitId)
		{
			_adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			_isLoaded = true;
		}

		public bool IsLoaded()
		{
			return _isLoaded;
		}

		public void Show()
		{
			_isLoaded = false;
			Debug.Log(string.Format("[AdMob] Interstitial shown ({0})", _adUnitId));
		}

		public void Destroy()
		{
			_isLoaded = false;
		}
	}
}
