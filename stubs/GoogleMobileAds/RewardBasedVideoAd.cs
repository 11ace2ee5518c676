// Stands in for the Google Mobile Ads (AdMob) plugin's RewardBasedVideoAd (the 3.x singleton) and
// its Reward: loading always succeeds; showing plays as if the player watched to the end, so
// OnAdRewarded is raised at once, and the shown video is used up until the next load.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class RewardBasedVideoAd
	{
		static readonly RewardBasedVideoAd _instance = new RewardBasedVideoAd();

		string _adUnitId;
		bool _isLoaded;

		public event EventHandler<Reward> OnAdRewarded;

		public static RewardBasedVideoAd Instance
		{
			get { return _instance; }
		}

		RewardBasedVideoAd()
		{
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			_adUnitId = adUnitId;
			_isLoaded = true;
		}

		public bool IsLoaded()
		{
			return _isLoaded;
		}

		public void Show()
		{
			_isLoaded = false;
			Debug.Log(string.Format("[AdMob] Rewarded video shown and watched to the end ({0})", _adUnitId));
			if (OnAdRewarded != null)
				OnAdRewarded(this, new Reward());
		}
	}

	public class Reward : EventArgs
	{
	}
}
