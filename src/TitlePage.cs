/*
 * Runs the lobby title screen: navigation buttons, a free-gold button with a cooldown, and a gem
 * reward that either plays a rewarded video or, with the no-ads purchase, pays directly.
 * RefreshButtons recomputes both cooldowns from Unix timestamps in user data; it is called on
 * Activate, on every HandleSecPass, and after a free-gold claim. A nested AchievementPage gets
 * Update and takes every click while it is active. Activate hides the shared hero info panel and
 * Deactivate shows it again.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class TitlePage
{
    public bool _isActive = false;
    public Transform _tr;

    /// <summary>
    /// Achievement overlay created in Init; its _isActive flag decides whether it or this page
    /// handles clicks.
    /// </summary>
    public AchievementPage _achievementPage;

    Transform _freeGoldButtonTr;
    Transform _seeAdsButtonTr;

    public void
    Init()
    {
        _tr = MainFrame._lobby._tr.Find("Title");
        _tr.gameObject.SetActive(false);

        // In test mode, leaderboards are disabled and the achievement and daily quest buttons are
        // hidden.
        if (MainFrame._userData._isTest == true)
        {
            Util.SetUIButtonEnabled(_tr.Find("Bn_Leaderboards"), false);

            _tr.Find("Bn_Achievement").gameObject.SetActive(false);

            _tr.Find("Bn_DailyQuest").gameObject.SetActive(false);
        }

        _tr.Find("Version").GetComponent<UILabel>().text = string.Format("v{0}({1})", "0.902", 23);

        // Both title images are hidden, then the one for the user's language code is shown, so
        // that code must name an existing Title_ child.
        _tr.Find("Title_en").gameObject.SetActive(false);
        _tr.Find("Title_kr").gameObject.SetActive(false);
        _tr.Find("Title_" + MainFrame._userData._languageCode).gameObject.SetActive(true);

        _achievementPage = new AchievementPage();
        _achievementPage.Init();

        // Free
        _freeGoldButtonTr = _tr.Find("Bn_Free_GetGold");
        // The label shows the free-gold amount paid by Bn_Free_GetGold.
        _freeGoldButtonTr.Find("LabelGold").GetComponent<UILabel>().text = Balancing.kFreeGoldMax.ToString();

        // See Ads
        {
            _seeAdsButtonTr = _tr.Find("Bn_SeeAds_GetDiamond");
            _seeAdsButtonTr.gameObject.SetActive(true);

            var diaLabelTr = _seeAdsButtonTr.Find("Diamond/LabelDiamond");
            // The label shows the gem amount paid when the ad reward is claimed.
            diaLabelTr.GetComponent<UILabel>().text = Balancing.kSeeAds_RewardGem.ToString();
        }
    }

    public void
    Activate()
    {
        _isActive = true;
        _tr.gameObject.SetActive(true);

        // Hero info is hidden while the title shows; Deactivate restores it.
        MainFrame._commonUi._heroInfoTr.gameObject.SetActive(false);
        RefreshButtons();
    }
    public void
    Deactivate()
    {
        _isActive = false;
        _tr.gameObject.SetActive(false);

        MainFrame._commonUi._heroInfoTr.gameObject.SetActive(true);
    }

    public void
    Update()
    {
        if (_achievementPage._isActive == true)
        {
            _achievementPage.Update();
        }
    }

    public void 
    HandleSecPass()
    {
        RefreshButtons();
    }

    void
    RefreshButtons()
    {
        // Gold
        {
            // Seconds since the last free-gold claim. At or past the interval, the button is
            // enabled with its label; otherwise it shows the time left, so an interval of 3600
            // with 600 passed shows 3000 seconds.
            var passedSecAfterFreeGoldGet = Util.GetUnixTime_UtcNow() - MainFrame._userData._freeGoldGetUnixTime;
            if (passedSecAfterFreeGoldGet >= Balancing.kFreeGold_IntervalSec)
            {
                _freeGoldButtonTr.Find("Label").gameObject.SetActive(true);
                _freeGoldButtonTr.Find("Time").gameObject.SetActive(false);
                Util.SetUIButtonEnabled(_freeGoldButtonTr, true);
            }
            else
            {
                var remainedSecToNextFreeGold = Balancing.kFreeGold_IntervalSec - passedSecAfterFreeGoldGet;
                _freeGoldButtonTr.Find("Label").gameObject.SetActive(false);
                _freeGoldButtonTr.Find("Time").gameObject.SetActive(true);
                _freeGoldButtonTr.Find("Time").GetComponent<UILabel>().text = Util.MakeHourMinSecStr(remainedSecToNextFreeGold);
                Util.SetUIButtonEnabled(_freeGoldButtonTr, false);
            }
        }

        // See Ads
        {
            // All three states are hidden first, then exactly one is shown.
            _seeAdsButtonTr.Find("SeeAdsIcon").gameObject.SetActive(false);
            _seeAdsButtonTr.Find("FreeLabel").gameObject.SetActive(false);
            _seeAdsButtonTr.Find("Time").gameObject.SetActive(false);

            var passedSecAfterSeeAdsGemGet = Util.GetUnixTime_UtcNow() - MainFrame._userData._seeAdsGemGetUnixTime;
            if (passedSecAfterSeeAdsGemGet >= Balancing.kSeeAds_RewardGem_IntervalSec)
            {
                // When the cooldown is over, no-ads owners see a free label and everyone else sees
                // the ad icon.
                if (UnityIAP.HasReceipt(ProductID.NoAds) == true)
                {
                    _seeAdsButtonTr.Find("FreeLabel").gameObject.SetActive(true);
                }
                else
                {
                    _seeAdsButtonTr.Find("SeeAdsIcon").gameObject.SetActive(true);
                }
            }
            else
            {
                _seeAdsButtonTr.Find("Time").gameObject.SetActive(true);

                var remainedSecToNextSeeAdsGem = Balancing.kSeeAds_RewardGem_IntervalSec - passedSecAfterSeeAdsGemGet;
                _seeAdsButtonTr.Find("Time").GetComponent<UILabel>().text = Util.MakeHourMinSecStr(remainedSecToNextSeeAdsGem);
            }

            // Enabled only after the cooldown, and only if the reward can be paid, either through
            // the no-ads receipt or through a loaded rewarded video.
            if (passedSecAfterSeeAdsGemGet >= Balancing.kSeeAds_RewardGem_IntervalSec && (UnityIAP.HasReceipt(ProductID.NoAds) == true || AdsReward.IsReadyRewardVideo() == true))
            {
                Util.SetUIButtonEnabled(_seeAdsButtonTr, true);
            }
            else
            {
                Util.SetUIButtonEnabled(_seeAdsButtonTr, false);
            }
        }

        // Shop
        var shopButtonTr = _tr.Find("Bn_Shop");
        // The shop is usable only once the purchase system has initialised.
        Util.SetUIButtonEnabled(shopButtonTr, UnityIAP.IsInitialized());
    }

    public void 
    OnClick(Transform uiButtonTr)
    {
        // While the achievement overlay is open, it takes every click.
        if (_achievementPage._isActive == true)
        {
            _achievementPage.OnClick(uiButtonTr);
            return;
        }

        switch (uiButtonTr.gameObject.name)
        {
            case "Bn_Achievement":
                _achievementPage.Activate();
                break;
            case "Bn_Rate":
                Application.OpenURL("market://details?id=com.DrasaFen.TitanHunter");
                break;
            case "Bn_Free_GetGold":
                {
                    // The cooldown is checked again at click time rather than relying on the
                    // button state.
                    var passedSecAfterFreeGoldGet = Util.GetUnixTime_UtcNow() - MainFrame._userData._freeGoldGetUnixTime;
                    if (passedSecAfterFreeGoldGet >= Balancing.kFreeGold_IntervalSec)
                    {
                        MainFrame._userData.AddGold(Balancing.kFreeGoldMax);

                        // The timestamp is reset right after paying, which starts the next
                        // cooldown.
                        MainFrame._userData._freeGoldGetUnixTime = Util.GetUnixTime_UtcNow();

                        MainFrame._commonUi.RefreshMoney();
                        RefreshButtons();

                        // The localised format string receives the gold amount as {0}.
                        var formatStr = Db.GetStr(Table.Name.str, "bepaid_gold", "str_" + MainFrame._userData._languageCode);
                        var msgStr = string.Format(formatStr, Balancing.kFreeGoldMax);
                        MainFrame._commonUi.ShowDisappearCenterMsg(msgStr, 50, 3f);
                    }
                }
                break;
            case "Bn_SeeAds_GetDiamond":
                {
                    var passedSecAfterSeeAdsGemGet = Util.GetUnixTime_UtcNow() - MainFrame._userData._seeAdsGemGetUnixTime;
                    if (passedSecAfterSeeAdsGemGet >= Balancing.kSeeAds_RewardGem_IntervalSec)
                    {
                        // Disabled at once to block a second tap while the reward is pending.
                        Util.SetUIButtonEnabled(_seeAdsButtonTr, false);

                        if (UnityIAP.HasReceipt(ProductID.NoAds) == true)
                        {
                            // No-ads owners have the reward handler called directly; otherwise the
                            // handler is passed as the rewarded video's callback.
                            MainFrame._common.Handle_SeeAds_GetDiamond_Finished();
                        }
                        else
                        {
                            if (AdsReward.IsReadyRewardVideo() == true)
                            {
                                AdsReward.ShowRewardVideo(MainFrame._common.Handle_SeeAds_GetDiamond_Finished, AdsReward.Type.Dia, Balancing.kSeeAds_RewardGem);
                            }
                            else
                            {
                                Util.Assert(false);
                            }
                        }
                    }
                }
                break;
            case "Bn_PrepareBattle":
                MainFrame._lobby.SetPage(Lobby.Page.BattlePrepare);
                break;
            case "Bn_Shop":
                {
                    // Checked again here, because the button state could be out of date until the
                    // next refresh.
                    if (UnityIAP.IsInitialized() == true)
                    {
                        MainFrame._lobby.SetPage(Lobby.Page.Shop);
                    }
                }
                break;
            case "Bn_Setting":
                MainFrame._lobby.SetPage(Lobby.Page.Setting);
                break;
            case "Bn_Leaderboards":
                // Needs the Play Games manager. If the user is not logged in, the click starts a
                // login and shows a notice instead of the leaderboard.
                if(MainFrame._gpgsMgr != null)
                {
                    if (MainFrame._gpgsMgr.IsLogedin() == true)
                    {
                        MainFrame._gpgsMgr.ShowLeaderboardUI();
                    }
                    else
                    {
                        MainFrame._gpgsMgr.Login();
                        MainFrame._commonUi._notifyBox.AddMsgNotify(Db.GetStr(Table.Name.str, "gpgs_fail_not_login", "str_" + MainFrame._userData._languageCode), 54);
                    }
                }
                break;

        }
    }
}
