// Stands in for the Google Mobile Ads (AdMob) plugin's BannerView: loading always succeeds and, as
// the real banner does once loaded, it is shown at once; here that is a line in the log.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class BannerView
	{
		readonly string _adUnitId;
		readonly AdPosition _adPosition;

		public BannerView(string adUnitId, AdSize adSize, AdPosition adPosition)
		{
			_adUnitId = adUnitId;
			_adPosition = adPosition;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log(string.Format("[AdMob] Banner shown at {0} ({1})", _adPosition, _adUnitId));
		}

		public void Destroy()
		{
			Debug.Log(string.Format("[AdMob] Banner removed ({0})", _adUnitId));
		}
	}
}
