/*
 * Checks the shop, the no-ads purchase and the interstitial ad through the game's UI and its
 * console output. Logged captures what is printed while an action runs, and the lobby tests use it
 * too. A purchase completes only through UnityPurchasing.ApproveForTest; taps alone leave the gems
 * and receipts as they were.
 */
using System;
using System.IO;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The phone services as the game uses them: the unpaid store, an approved purchase (a test's own
/// call), and the interstitial after a battle.
/// </summary>
public class ServiceTests
{
    /// <summary>
    /// What the game and the stand-ins print while the action runs.
    /// </summary>
    public static string Logged(Action action)
    {
        // Console.Out is swapped for a StringWriter and put back in finally, so an action that
        // throws still leaves the console as it was.
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(stdout);
        }
        return log.ToString();
    }

    static Host OpenShop()
    {
        Host host = Fresh.StartGame();
        // Real time is on, and the shop opens after a 1.1 s wait, as in the lobby's shop test.
        host.RealTime = true;
        host.Wait(1.1f);
        Assert.True(host.Click("UI/Lobby/Title/Bn_Shop"));
        return host;
    }

    [Fact]
    public void TheUnpaidStoreRefusesGemPacksAndNoAds()
    {
        if (Fresh.Run(this)) return;
        Host host = OpenShop();
        Assert.Contains("Desc \"20000 gems\\n+1000 bonus gems\"", host.Show("UI/Lobby/Shop/ItemList/Gem20000"));

        host.Click("UI/Lobby/Shop/ItemList/Gem20000/Bn_Buy");
        host.Click("UI/Lobby/Shop/ItemList/NoAds/Bn_Buy");
        host.Click("UI/Common/ConfirmBox/Bn_ConfirmBox_Confirm");
        host.Wait(0.5f);
        // Without an approval the tapped packs pay nothing: gems stay at 3000, no NoAds receipt
        // exists, and the NoAds button still takes taps.
        Assert.Equal(3000, MainFrame._userData.GetCurGem());
        Assert.False(UnityIAP.HasReceipt(ProductID.NoAds));
        Assert.False(MainFrame._commonUi._notifyBox.IsActive());
        Assert.True(host.Click("UI/Lobby/Shop/ItemList/NoAds/Bn_Buy"));
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void AnApprovedPurchaseGrantsGemsOrRemovesAds()
    {
        if (Fresh.Run(this)) return;
        Host host = OpenShop();

        UnityPurchasing.ApproveForTest(ProductID.Gem20000);
        // 3000 + 20000 + 1000 bonus = 24000 gems, announced as 21000.
        Assert.Equal(24000, MainFrame._userData.GetCurGem());
        Assert.Contains("You got 21000 gems!", host.Show("UI/Common/NotifyBox"));

        Assert.Contains("Banner removed", Logged(() => UnityPurchasing.ApproveForTest(ProductID.NoAds)));
        // Once NoAds is owned, its buy button takes no tap.
        Assert.False(host.Click("UI/Lobby/Shop/ItemList/NoAds/Bn_Buy"));

        // With NoAds the title's gems come without a video, and the message tells the amount.
        host.Click("UI/Lobby/Shop/Bn_CloseShop");
        Assert.DoesNotContain("video", Logged(() => host.Click("UI/Lobby/Title/Bn_SeeAds_GetDiamond")));
        // 24000 + 200 = 24200, paid with no video step in the output.
        Assert.Equal(24200, MainFrame._userData.GetCurGem());
        Assert.Contains("You got 200 gems!", host.Show("UI/Common/DisappearCenterMsg"));
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void ABattleEndShowsAnInterstitialAfterThreeMinutesOfPlay()
    {
        if (Fresh.Run(this)) return;
        Host host = Fresh.StartGame();

        Func<float, string> playAndGiveUp = seconds => Logged(() =>
        {
            host.Click("UI/Lobby/Title/Bn_PrepareBattle");
            host.Click("UI/Lobby/BattlePrepare/Bn_PlayBattle");
            host.Click("UI/Lobby/StageSelect/Bn_StartBattle");
            host.Wait(seconds);
            host.Click("UI/Battle/Main/Bn_Pause");
            host.Click("UI/Battle/Pause/Bn_Giveup");
        });
        // 170 s of play falls short of three minutes. The next 15 s bring the total to 185 s, so
        // only the second give-up shows the ad.
        Assert.DoesNotContain("Interstitial shown", playAndGiveUp(170f));
        Assert.Contains("Interstitial shown", playAndGiveUp(15f));
        Fresh.AssertNoErrors();
    }
}
