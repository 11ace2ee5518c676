/*
 * Plays a rewarded video through AdMob if it has an ad loaded, otherwise through Unity Ads. It
 * then hands the reward to a caller-supplied callback on the game loop. ShowRewardVideo stores the
 * callback and the reward type and value in static fields. An ad-side completion handler only
 * raises the static _rewardVideoFinished flag. Update, called every frame, sees the flag, invokes
 * the stored callback once and clears the flag. The reward itself is never granted here; the
 * callback reads _rewardType and _rewardValue itself.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class AdsReward {
    /// <summary>
    /// Signature of the callback that Update invokes once for each completed rewarded video.
    /// </summary>
    public delegate void HandleRewardVideoFinishied ();                                        // Delegate

    public enum Type
    {
        Invalid,
        Gold,
        Dia,
        EqItem,
        UpgItem,
    }

    // Static Data
    public static HandleRewardVideoFinishied _rewardVideoFinishedCb = null;                    // Callback
    /// <summary>
    /// Written by ShowRewardVideo for the callback to read. Nothing here resets it after delivery,
    /// so it keeps the last requested value.
    /// </summary>
    public static AdsReward.Type             _rewardType;                                    // Reward type
    public static int                        _rewardValue;                                    // Reward value
    /// <summary>
    /// Set by the ad callbacks and consumed and cleared by Update, so the reward reaches the
    /// callback at most once per completion.
    /// </summary>
    private static bool                      _rewardVideoFinished;                            // Flag indicating reward video finished (should be processed in Update function)

    /// <summary>
    /// AdMob is checked before Unity Ads, the same priority that ShowRewardVideo uses. Desktop
    /// devices always report false.
    /// </summary>
    public static bool IsReadyRewardVideo ()
    {
        // Normally one of Unityads and Admob is ready.

        if (SystemInfo.deviceType == DeviceType.Desktop) return false;

        // Admob
        if (GoogleAdMob._admobRewardBasedVideoAd != null && GoogleAdMob._admobRewardBasedVideoAd.IsLoaded()) return true;

        // UnityAds
        if (Advertisement.IsReady("rewardedVideo")) return true;

        return false;
    }

    /// <summary>
    /// Returns true only if one of the two networks was asked to show an ad. The callback and
    /// reward info are stored even when false is returned.
    /// </summary>
    public static bool ShowRewardVideo (HandleRewardVideoFinishied finishedCb, AdsReward.Type rewardType, int rewardValue)
    {
        bool ret = false;

        // A finished video whose callback has not yet run in Update is still pending. A new
        // request would overwrite the stored callback and reward, so it is refused.
        if (_rewardVideoFinished) {
            Util.Assert (false);
            return false;
        }

        Util.Assert (finishedCb != null);
        Util.Assert (rewardType != AdsReward.Type.Invalid);

        // Store Callback
        _rewardVideoFinishedCb = finishedCb;

        // Store reward info
        _rewardType = rewardType;
        _rewardValue = rewardValue;

        // AdMob completion reaches HandleAdMobRewardBasedVideoRewarded rather than a per-show
        // callback. Unity Ads instead takes the per-show resultCallback set below.
        if (GoogleAdMob._admobRewardBasedVideoAd != null && GoogleAdMob._admobRewardBasedVideoAd.IsLoaded()) {
            // Admob
            GoogleAdMob._admobRewardBasedVideoAd.Show();
            ret = true;
        } else if (Advertisement.IsReady("rewardedVideo")) {
            // UnityAds
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleUnityAdsRewardedVideoShowResult;

            Advertisement.Show("rewardedVideo", options);
            ret = true;
        }

        return ret;
    }

    public static void HandleAdMobRewardBasedVideoRewarded (object sender, GoogleMobileAds.Api.Reward args)
    {
        // Admob
        _rewardVideoFinished = true;
    }

    /// <summary>
    /// Only ShowResult.Finished raises the flag. Skipped and Failed leave it false, so the stored
    /// callback never runs for those.
    /// </summary>
    public static void HandleUnityAdsRewardedVideoShowResult (ShowResult result)
    {
        // UnityAds
        switch (result)
        {
            case ShowResult.Finished:
                _rewardVideoFinished = true;
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }

    /// <summary>
    /// Must be called every frame. Until it runs, a finished video is held only as the flag, and
    /// ShowRewardVideo rejects new requests.
    /// </summary>
    public static void Update ()
    {
        // Reward Video Finished (Called once)
        if (_rewardVideoFinished) {
            if (_rewardVideoFinishedCb != null) {
                _rewardVideoFinishedCb ();
            } else {
                Util.Assert (false);
            }

            // Clear flag
            _rewardVideoFinished = false;
        }
    }
}
