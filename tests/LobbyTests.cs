/*
 * Drives the lobby the way a player would, through host taps on UI paths, then checks the player's
 * record in MainFrame._userData, the saved PlayerPrefs text and what host.Show renders. Every fact
 * first calls Fresh.Run, so its body runs in a fresh copy of the game with its own data folder,
 * and each ends with Fresh.AssertNoErrors. The cloud save test hands over to a static method
 * through Fresh.Restart, which starts the game again on the same folder to check what the save
 * left behind. A new player starts with 10000 gold and 3000 gems, as the sums in the asserts show
 * (11000 after +1000, 3200 after +200).
 */
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby's jobs as a player taps them: title page, shop, settings, popups, quit, unlock notices.
/// </summary>
public class LobbyTests
{
    /// <summary>
    /// Three taps into a battle: open battle prepare, go to stage select, start. It assumes the
    /// title page is showing, which is also the case after a battle has been given up.
    /// </summary>
    static void PlayBattle(Host host)
    {
        host.Click("UI/Lobby/Title/Bn_PrepareBattle");
        host.Click("UI/Lobby/BattlePrepare/Bn_PlayBattle");
        host.Click("UI/Lobby/StageSelect/Bn_StartBattle");
    }

    [Fact]
    public void FreeGoldIsPaidOnceEveryTwoHours()
    {
        // In the outer run this returns true after the body below has run in a fresh copy, so only
        // that copy goes on.
        if (Fresh.Run(this)) return;
        Host host = Fresh.StartGame();

        // The first tap pays at once and starts a two-hour countdown shown on the button.
        Assert.True(host.Click("UI/Lobby/Title/Bn_Free_GetGold"));
        Assert.Contains("Time \"2:00:00\"", host.Show("UI/Lobby/Title/Bn_Free_GetGold"));
        MainFrame._commonUi.RefreshMoney();    // another refresh while it counts up, as a pickup makes
        host.Wait(1f);
        // 10000 + 1000 = 11000, checked in the record, in the saved GameData text, in the gold
        // label and in the pickup message.
        Assert.Equal(11000, MainFrame._userData.GetCurGold());
        Assert.Contains("\"gold\":11000", PlayerPrefs.GetString("GameData", ""));
        Assert.Contains("Label \"11000\"", host.Show("UI/Common/Gold"));
        Assert.Contains("You got 1000 gold!", host.Show("UI/Common/DisappearCenterMsg"));

        Assert.False(host.Click("UI/Lobby/Title/Bn_Free_GetGold"));
        // Together with the earlier 1 s wait this is 3.1 s after the payment. During the countdown
        // the button took no tap, so the gold is still 11000.
        host.Wait(2.1f);
        Assert.Equal(11000, MainFrame._userData.GetCurGold());
        Assert.False(host.Resolve("UI/Common/DisappearCenterMsg", false).gameObject.activeSelf);    // after its 3 s
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void AdGemsArePaidAfterTheVideoOnceEverySixHours()
    {
        if (Fresh.Run(this)) return;
        Host host = Fresh.StartGame();
        // With real time on, the payment is checked only after a 1.1 s wait.
        host.RealTime = true;

        Assert.True(host.Click("UI/Lobby/Title/Bn_SeeAds_GetDiamond"));
        host.Wait(1.1f);
        // 3000 + 200 = 3200. The six-hour countdown has already run about a second, hence the
        // "5:59:5" prefix.
        Assert.Equal(3200, MainFrame._userData.GetCurGem());
        Assert.Contains("Label \"3200\"", host.Show("UI/Common/Dia"));
        Assert.Contains("You got 200 gems!", host.Show("UI/Common/DisappearCenterMsg"));
        Assert.Contains("Time \"5:59:5", host.Show("UI/Lobby/Title/Bn_SeeAds_GetDiamond"));

        Assert.False(host.Click("UI/Lobby/Title/Bn_SeeAds_GetDiamond"));
        host.Wait(0.1f);
        Assert.Equal(3200, MainFrame._userData.GetCurGem());
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        if (Fresh.Run(this)) return;
        Host host = Fresh.StartGame();

        host.Click("UI/Lobby/Title/Bn_Rate");
        Assert.StartsWith("market://details?id=", Application.lastOpenedURL);
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void LeaderboardOpensWhenSignedInElseSignInStarts()
    {
        if (Fresh.Run(this)) return;
        Host host = Fresh.StartGame();

        // Before the platform is activated, the tap reaches the leaderboard call, as the console
        // output shows.
        Assert.Contains("[PlayGames] Leaderboard", ServiceTests.Logged(() => host.Click("UI/Lobby/Title/Bn_Leaderboards")));

        // Once the platform is activated, the same tap does not open the leaderboard. Instead the
        // local user ends up authenticated and a notice asks to sign in first.
        PlayGamesPlatform.InitializeInstance(default);
        PlayGamesPlatform.Activate();
        Assert.DoesNotContain("[PlayGames] Leaderboard", ServiceTests.Logged(() => host.Click("UI/Lobby/Title/Bn_Leaderboards")));
        Assert.True(Social.localUser.authenticated);
        Assert.Contains("Please sign in first.", host.Show("UI/Common/NotifyBox"));
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void AchievementsOpenFromTheTitleAndTakeItsTapsUntilClosed()
    {
        if (Fresh.Run(this)) return;
        Host host = Fresh.StartGame();

        // While the achievements panel is open, a tap on a title button does nothing: no store URL
        // gets opened.
        Assert.True(host.Click("UI/Lobby/Title/Bn_Achievement"));
        Assert.True(host.Resolve("UI/Lobby/Title/Achievement", false).gameObject.activeInHierarchy);
        host.Click("UI/Lobby/Title/Bn_Rate");
        Assert.Null(Application.lastOpenedURL);

        // After closing, the same Rate tap opens the store, so it was the open panel that blocked
        // the tap.
        Assert.True(host.Click("UI/Lobby/Title/Achievement/Bn_CloseAchievement"));
        Assert.False(host.Resolve("UI/Lobby/Title/Achievement", false).gameObject.activeInHierarchy);
        host.Click("UI/Lobby/Title/Bn_Rate");
        Assert.NotNull(Application.lastOpenedURL);
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void ShopSellsGoldForGemsWhileTheGemsLast()
    {
        if (Fresh.Run(this)) return;
        Host host = Fresh.StartGame();
        host.RealTime = true;
        host.Wait(1.1f);
        MainFrame._userData.AddEqItemSlot();
        MainFrame._userData.AddEqItemSlot();

        Assert.True(host.Click("UI/Lobby/Title/Bn_Shop"));
        Assert.Contains("Desc \"5000 gold\"", host.Show("UI/Lobby/Shop/ItemList/Gold5000"));
        // There are four taps, but the result is 10000 + 3 × 5000 = 25000 gold with 0 gems left.
        // The 3000 gems cover three packs, and the fourth tap registers without paying.
        for (int i = 0; i < 4; i++)
            Assert.True(host.Click("UI/Lobby/Shop/ItemList/Gold5000/Bn_Buy"));
        Assert.Equal(0, MainFrame._userData.GetCurGem());
        Assert.Equal(25000, MainFrame._userData.GetCurGold());
        Assert.Contains("You got 5000 gold!", host.Show("UI/Common/DisappearCenterMsg"));

        Assert.True(host.Click("UI/Lobby/Shop/Bn_CloseShop"));
        // Closing the shop returns to the title page.
        Assert.True(MainFrame._lobby._titlePage._isActive);
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void CloudSaveThenCloudLoadRestoresTheSaveAndQuits()
    {
        if (Fresh.Run(this)) return;
        Host host = Fresh.StartGame();
        // The free gold is taken before the save, so the save holds 11000 gold and 3000 gems.
        host.Click("UI/Lobby/Title/Bn_Free_GetGold");
        host.Click("UI/Lobby/Title/Bn_Setting");

        host.Click("UI/Lobby/Setting/Bn_SaveGameData");
        // Cancel must leave no waiting screen and no saved notice.
        host.Click("UI/Common/ConfirmBox/Bn_ConfirmBox_Cancel");
        host.Wait(0.5f);
        Assert.Contains("Waiting (inactive)", host.Show("UI/Common/Waiting"));
        Assert.DoesNotContain("Saved", host.Show("UI/Common/NotifyBox"));

        host.Click("UI/Lobby/Setting/Bn_SaveGameData");
        host.Click("UI/Common/ConfirmBox/Bn_ConfirmBox_Confirm");
        // The waiting screen with the cloud save icon is up right after confirming, and it is gone
        // 0.5 s later.
        Assert.True(host.Resolve("UI/Common/Waiting/Icons/CloudSave", false).gameObject.activeInHierarchy);
        host.Wait(0.5f);
        Assert.False(MainFrame._commonUi.IsWaiting());
        Assert.Contains("Saved to the cloud.", host.Show("UI/Common/NotifyBox"));
        host.Click("UI/Common/NotifyBox/Bn_NotifyBox_Ok");

        // These 200 gems are added after the save. The load must drop them, which the next start
        // checks as 3000 gems.
        MainFrame._userData.AddGem(200);
        host.Click("UI/Lobby/Setting/Bn_LoadGameData");
        host.Click("UI/Common/ConfirmBox/Bn_ConfirmBox_Confirm");
        host.Wait(0.5f);
        // Loading ends by quitting, so the restored save can only be seen on the next start.
        Assert.True(host.IsQuit);
        Fresh.AssertNoErrors();
        // Runs StartsWithTheCloudSave in a new copy that uses the same data folder.
        Fresh.Restart(typeof(LobbyTests), nameof(StartsWithTheCloudSave));
    }

    /// <summary>
    /// Runs only through Fresh.Restart, as the next start after the cloud load. It has no Fact
    /// attribute and no Fresh.Run call.
    /// </summary>
    static void StartsWithTheCloudSave()
    {
        Fresh.StartGame();
        Assert.Equal(11000, MainFrame._userData.GetCurGold());
        Assert.Equal(3000, MainFrame._userData.GetCurGem());
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void PopupsShowQueuedMessagesAndReportTheChosenButton()
    {
        if (Fresh.Run(this)) return;
        Host host = Fresh.StartGame();
        NotifyBox notifyBox = MainFrame._commonUi._notifyBox;
        // Two messages are queued before either is shown. They come up one at a time, in the order
        // they were added.
        notifyBox.AddMsgNotify("first");
        notifyBox.AddMsgNotify("second");

        host.Click("UI/Lobby/Title/Bn_Rate");
        Assert.Contains("Msg \"first\"", host.Show("UI/Common/NotifyBox"));
        host.Click("UI/Common/NotifyBox/Bn_NotifyBox_Ok");
        Assert.Contains("Msg \"second\"", host.Show("UI/Common/NotifyBox"));
        host.Click("UI/Common/NotifyBox/Bn_NotifyBox_Ok");
        Assert.False(notifyBox.IsActive());

        var results = new System.Collections.Generic.List<CommonUi.ConfirmBoxResult>();
        // Each confirm box reports the chosen button to its callback, and the list collects both
        // results in order.
        MainFrame._commonUi.ShowConfirmBox("sure?", results.Add);
        host.Click("UI/Common/ConfirmBox/Bn_ConfirmBox_Confirm");
        MainFrame._commonUi.ShowConfirmBox("sure?", results.Add);
        host.Click("UI/Common/ConfirmBox/Bn_ConfirmBox_Cancel");
        Assert.Equal(new[] { CommonUi.ConfirmBoxResult.Confirm, CommonUi.ConfirmBoxResult.Cancel }, results);
        Assert.Contains("ConfirmBox (inactive)", host.Show("UI/Common/ConfirmBox"));
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void BackOnTheTitlePageAsksToQuit()
    {
        if (Fresh.Run(this)) return;
        Host host = Fresh.StartGame();

        host.Click("UI/Lobby/Title/Bn_PrepareBattle");
        // Escape on the battle prepare page opens no quit box, even after 0.1 s.
        host.Key(KeyCode.Escape);
        host.Wait(0.1f);
        Assert.Contains("ConfirmBox (inactive)", host.Show("UI/Common/ConfirmBox"));

        host.Click("UI/Lobby/BattlePrepare/Bn_CloseBattlePrepare");
        // Back on the title page, Escape asks to quit, and confirming quits the game.
        host.Key(KeyCode.Escape);
        Assert.Contains("Msg \"Quit the game?\"", host.Show("UI/Common/ConfirmBox"));
        host.Click("UI/Common/ConfirmBox/Bn_ConfirmBox_Confirm");
        Assert.True(host.IsQuit);
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void BackInTheLobbyOneCardShowsPerUnlock()
    {
        if (Fresh.Run(this)) return;
        Host host = Fresh.StartGame();
        // For a new record this clears stage 0, so stage 1 is the one being tried.
        Fresh.ClearStagesBelow(1);

        PlayBattle(host);
        host.Click("UI/Battle/Main/Bn_Pause");
        host.Click("UI/Battle/Pause/Bn_Giveup");
        // A battle that was given up shows no unlock card back in the lobby.
        host.Wait(1f);
        Assert.False(MainFrame._commonUi._notifyBox.IsActive());

        PlayBattle(host);
        // The second battle plays for 40 s before the result page's back button is tapped.
        host.Wait(40f);
        host.Click("UI/Battle/Result/Bn_BackToLobby");
        host.Wait(1f);
        // There is one card per unlock. This run unlocks one upgrade, so after its Ok no card is
        // left.
        Assert.Contains("Name \"[Upgrade] Attack speed\"", host.Show("UI/Common/NotifyBox"));
        host.Click("UI/Common/NotifyBox/Bn_NotifyBox_Ok");
        Assert.False(MainFrame._commonUi._notifyBox.IsActive());
        Fresh.AssertNoErrors();
    }
}
