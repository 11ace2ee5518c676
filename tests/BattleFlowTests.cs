/*
 * Drives the game through its UI, clicking scene paths and waiting game time, to check the way
 * from stage select into a battle and back: which stages open, the battle's first state, boosts
 * bought before it, skipping beaten phases, pausing, giving up and returning to the lobby. Most
 * tests enter through StartStage, which records earlier clears and clicks into a stage. A test
 * body runs only when Fresh.Run returns false. Several tests end by handing a static check to
 * Fresh.Restart; that check calls Fresh.StartGame again and asserts on what the earlier run left.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BattleFlowTests
{
    const string Select = "UI/Lobby/StageSelect/";
    const string Main = "UI/Battle/Main/";
    const string Boost = "UI/Battle/PreUpgItem/";
    const string Pause = "UI/Battle/Pause/";

    /// <summary>
    /// Starts a game whose record shows the stages below tryingStageNo cleared and, when
    /// clearPhaseNo is above zero, that many phases of the tried stage beaten, then clicks title,
    /// battle prepare and stage select into stageNo. The two numbers may differ: StartStage(2, 1)
    /// replays stage 1 while stage 2 is the one tried. It returns after 3 s of game time.
    /// </summary>
    static Host StartStage(int tryingStageNo, int stageNo, int clearPhaseNo = 0)
    {
        Host host = Fresh.StartGame();
        Fresh.ClearStagesBelow(tryingStageNo);
        if (clearPhaseNo > 0)
            MainFrame._userData.SetNewClearPhaseNo(tryingStageNo, clearPhaseNo);
        host.Click("UI/Lobby/Title/Bn_PrepareBattle");
        host.Click("UI/Lobby/BattlePrepare/Bn_PlayBattle");
        host.Click(Select + "ItemList/Stage[" + stageNo + "]");
        host.Click(Select + "Bn_StartBattle");
        host.Wait(3f);    // calm 1 s, show 1 s, then phase 1
        return host;
    }

    [Fact]
    public void StageSelectCentresTheTriedStageAndStartsOnlyAnOpenOne()
    {
        if (Fresh.Run(this)) return;
        Host host = Fresh.StartGame();
        Fresh.ClearStagesBelow(3);
        host.Click("UI/Lobby/Title/Bn_PrepareBattle");
        host.Click("UI/Lobby/BattlePrepare/Bn_PlayBattle");
        host.Wait(1f);

        // With stages below 3 cleared, the list is scrolled so the card of stage 3 sits in the
        // middle, which the test expects at x = -330.
        Assert.Equal(-330f, host.Resolve(Select + "ItemList", false).localPosition.x);    // stage 3 centred
        // The dump of the list must show the play guide card with a clear icon, stage 3 open with
        // an Unlock label, and stage 4 locked with a Gold label of 900.
        string cards = host.Show(Select + "ItemList");
        Assert.Contains("Name \"PLAY GUIDE\"\n    ClearIcon", cards);
        Assert.Contains("Drone1\n        Cnt \"\"\n        UpgLv \"\"\n      Label \"Unlock\"\n    Name \"3\"", cards);
        Assert.Contains("Gold\n        Label \"900\"\n    Lock\n    Name \"4\"", cards);

        // Choosing the locked stage 4 and pressing start leaves the game in the lobby, and closing
        // the list goes back to the battle prepare page.
        host.Click(Select + "ItemList/Stage[4]");
        host.Click(Select + "Bn_StartBattle");    // locked: nothing
        Assert.Equal(MainFrame.State.Lobby, MainFrame._state);
        host.Click(Select + "Bn_CloseStageSelect");
        Assert.Equal(Lobby.Page.BattlePrepare, MainFrame._lobby._curPage);

        // Stage 2 lies below the tried stage, so it is open and starting it switches to the battle
        // with _stageNo 2.
        host.Click("UI/Lobby/BattlePrepare/Bn_PlayBattle");
        host.Click(Select + "ItemList/Stage[2]");
        host.Click(Select + "Bn_StartBattle");
        Assert.Equal(MainFrame.State.Battle, MainFrame._state);
        Assert.Equal(2, MainFrame._battle._stageNo);
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void BattleStartsWithMapHeroProgressAndFirstWave()
    {
        if (Fresh.Run(this)) return;
        // Stage 2 is tried and stage 1 replayed; the extra second lets phase 1's wave appear, so
        // its boss is in the monster list.
        Host host = StartStage(2, 1);
        host.Wait(1f);

        Assert.NotNull(MainFrame._battleObjMgr._map);
        Assert.True(MainFrame._battleObjMgr._hero.IsAlive());
        Assert.Contains(MainFrame._battleObjMgr._monsterTeamEntityList, m => m.IsBossMonster());
        Assert.Contains("Label \"STAGE 1 FINAL\"", host.Show(Main + "StageProgress"));
        Assert.False(MainFrame._battle._preUpgItemPage._isActive);    // boost not unlocked yet
        Assert.False(MainFrame._battle.IsPause());
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void BoostBoughtWithGemsOrAnAdGivesFiveLevels()
    {
        if (Fresh.Run(this)) return;
        // Trying stage 12 shows the boost page, and the battle stays paused while it is up.
        Host host = StartStage(12, 1);
        Assert.True(MainFrame._battle.IsPause());

        // A fresh game holds 3000 gems, so paying 200 for CharCrit leaves 2800.
        host.Click(Boost + "Bn_BuyUpgItem_Pay");    // CharCrit, 200 gems
        Assert.Equal(2800, MainFrame._userData.GetCurGem());
        host.Click(Boost + "ItemList/ItemIcon_1");    // CharAtkSpeed
        // CharAtkSpeed is bought through an ad, so the gem count stays at 2800.
        host.Click(Boost + "Bn_BuyUpgItem_SeeAds");
        host.Wait(1f);
        host.Click(Boost + "ItemList/ItemIcon_2");    // Drone1
        // 2800 - 2700 leaves 100 gems, too few for Drone1, so that purchase fails and the list
        // keeps only the two boosts bought.
        MainFrame._userData.ConsumeGem(2700, UserData.ConsumeGemType.BuySpItem);
        host.Click(Boost + "Bn_BuyUpgItem_Pay");    // 100 gems: nothing
        Assert.Equal(100, MainFrame._userData.GetCurGem());
        Assert.Equal(2, MainFrame._userData.GetPreUpgItemIdList().Count);

        host.Click(Boost + "Bn_StartBattle");    // the last bought is applied
        // Of the two boosts, CharAtkSpeed, bought last, reaches level 5 on the hero, and closing
        // the page ends the pause.
        Assert.Equal(5, MainFrame._battleObjMgr._hero._upgradeMgr.GetUpgradeLv(UpgItemId.CharAtkSpeed));
        Assert.False(MainFrame._battle.IsPause());
        Fresh.AssertNoErrors();
        // The run ends by restarting into BoostLastsTwoHours, which checks what the CharCrit
        // purchase left behind.
        Fresh.Restart(typeof(BattleFlowTests), nameof(BoostLastsTwoHours));
    }

    /// <summary>
    /// Starts the game again and expects CharCrit's remaining time between 7190 and 7200 s: two
    /// hours, minus up to ten seconds gone since the purchase.
    /// </summary>
    static void BoostLastsTwoHours()
    {
        Fresh.StartGame();
        Assert.InRange(MainFrame._userData.GetPreUpgItemRemainedSec(UpgItemId.CharCrit), 7190, 7200);
    }

    [Fact]
    public void NextPhaseComesAtOnceForABeatenPhase()
    {
        if (Fresh.Run(this)) return;
        // Phase 1 of stage 6 is recorded as beaten, so the next-phase button works at once.
        Host host = StartStage(6, 6, 1);
        BattlePlayMgr playMgr = MainFrame._battle.GetPlayMgrAsBattlePlayMgr();

        // One click moves from phase 1 to 2, which the progress label shows as 2 of 6.
        Assert.True(host.Click(Main + "Bn_NextPhase"));
        Assert.Equal(2, playMgr._curPhaseNo);
        Assert.Contains("\"STAGE 6 (2/6)\"", host.Show(Main + "StageProgress"));
        Assert.False(host.Click(Main + "Bn_NextPhase"));    // phase 2 not beaten yet
        // After 1.7 s a boss tagged with spawn phase 2 must be among the monsters.
        host.Wait(1.7f);
        Assert.Contains(MainFrame._battleObjMgr._monsterTeamEntityList, m => m.IsBossMonster() && m._monsterSpawnPhaseNo == 2);
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void NextPhaseButtonStaysHiddenBeforeItsUnlock()
    {
        if (Fresh.Run(this)) return;
        // Stage 1 with stage 2 tried: the next-phase button is hidden at start and stays hidden
        // after a pause, a resume and 2 s, while the pause button is shown.
        Host host = StartStage(2, 1);
        GameObject button = host.Resolve(Main + "Bn_NextPhase", false).gameObject;
        Assert.False(button.activeSelf);

        host.Click(Main + "Bn_Pause");
        host.Click(Pause + "Bn_Resume");
        host.Wait(2f);
        Assert.False(button.activeSelf);
        Assert.True(host.Resolve(Main + "Bn_Pause", false).gameObject.activeSelf);
    }

    [Fact]
    public void PauseStopsTimeAndResumesAfterACountDown()
    {
        if (Fresh.Run(this)) return;
        Host host = StartStage(2, 1);

        // Pausing opens the pause page and freezes Time.time, so a second of waiting leaves it
        // unchanged.
        host.Click(Main + "Bn_Pause");
        Assert.True(MainFrame._battle._pausePage._isActive);
        float time = Time.time;
        host.Wait(1f);
        Assert.Equal(time, Time.time);

        // Resume starts a count-down; half a second in, it shows 2 and timeScale is still 0, and a
        // second later timeScale is back at 1.
        host.Click(Pause + "Bn_Resume");
        host.Wait(0.5f);
        Assert.Contains("Count \"2\"", host.Show("UI/Common/CountDown"));
        Assert.Equal(0f, Time.timeScale);
        host.Wait(1f);
        Assert.Equal(1f, Time.timeScale);

        Walker hero = MainFrame._battleObjMgr._hero;
        // Deals 1 damage every 0.1 s whenever the hero is not immune; the loop has no bound and
        // ends only when the hero dies.
        while (hero.IsAlive())
        {
            if (!hero.IsImmune())
                hero.SetDamage(null, 1);
            host.Wait(0.1f);
        }
        host.Click(Main + "Bn_Pause");    // refused with the hero dead
        Assert.False(MainFrame._battle._pausePage._isActive);
        Assert.Equal(1f, Time.timeScale);
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void GivingUpKeepsWhatWasPickedUp()
    {
        if (Fresh.Run(this)) return;
        Host host = StartStage(2, 1);
        // The give-up button is not reachable from the battle screen, so this click returns false.
        Assert.False(host.Click(Pause + "Bn_Giveup"));    // only from the pause page
        Vector3 at = MainFrame._battleObjMgr._hero.GetBodyCenterLocalPos();
        // Drops 40 gold and 3 gems at the hero's body centre; after a second of waiting the
        // takings must be at least those amounts.
        MainFrame._battleObjMgr.CreateMiscDropItem(MiscDropItem.MiscDropItemType.Gold, "40", at);
        MainFrame._battleObjMgr.CreateMiscDropItem(MiscDropItem.MiscDropItemType.Gem, "3", at);
        host.Wait(1f);
        BattlePlayMgr playMgr = MainFrame._battle.GetPlayMgrAsBattlePlayMgr();
        Assert.True(playMgr._acqGold >= 40 && playMgr._acqGem >= 3);
        // A fresh game holds 10000 gold and 3000 gems, so giving up must add exactly the takings
        // to each.
        int gold = 10000 + playMgr._acqGold, gem = 3000 + playMgr._acqGem;

        host.Click(Main + "Bn_Pause");
        host.Click(Pause + "Bn_Giveup");
        Assert.Equal(Lobby.Page.BattlePrepare, MainFrame._lobby._curPage);
        Assert.Equal(gold, MainFrame._userData.GetCurGold());
        Assert.Equal(gem, MainFrame._userData.GetCurGem());
        Fresh.AssertNoErrors();
        // Restarts into EarningsAreKept, which reads the totals again.
        Fresh.Restart(typeof(BattleFlowTests), nameof(EarningsAreKept));
    }

    /// <summary>
    /// After a new StartGame the totals must still include the 40 gold and 3 gems picked up: at
    /// least 10040 and 3003.
    /// </summary>
    static void EarningsAreKept()
    {
        Fresh.StartGame();
        Assert.True(MainFrame._userData.GetCurGold() >= 10040 && MainFrame._userData.GetCurGem() >= 3003);
    }

    [Fact]
    public void BackToLobbyBanksEarningsAndShowsUnlocksAndLaterAnAd()
    {
        if (Fresh.Run(this)) return;
        // Stage 1 is tried and played; 40 gold are dropped on the hero, then the test waits up to
        // 60 s for the result page.
        Host host = StartStage(1, 1);
        MainFrame._battleObjMgr.CreateMiscDropItem(MiscDropItem.MiscDropItemType.Gold, "40", MainFrame._battleObjMgr._hero.GetBodyCenterLocalPos());
        for (int i = 0; i < 60 && !MainFrame._battle._resultPage._isActive; i++)
            host.Wait(1f);
        // The takings are added to the saved gold on the way back to the lobby, so the expected
        // total is taken before the click.
        int gold = MainFrame._userData.GetCurGold() + MainFrame._battle.GetPlayMgrAsBattlePlayMgr()._acqGold;

        // Console output is captured so the ad message can be searched for, and it is restored
        // before the last assertions.
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        host.Click("UI/Battle/Result/Bn_BackToLobby");
        Assert.DoesNotContain("Interstitial shown", log.ToString());    // under 180 s of play
        Assert.Equal(gold, MainFrame._userData.GetCurGold());
        // Going back to the lobby shows a notice naming the attack speed upgrade.
        Assert.Contains("[Upgrade] Attack speed", host.Show("UI/Common/NotifyBox"));

        host.Click("UI/Lobby/BattlePrepare/Bn_PlayBattle");
        host.Click(Select + "ItemList/Stage[1]");
        host.Click(Select + "Bn_StartBattle");
        // 170 s of a second stage 1 battle alone stay under 180 s; the ad is expected because this
        // battle's time adds to the first one's.
        host.Wait(170f);
        host.Click("UI/Battle/Result/Bn_BackToLobby");
        Console.SetOut(stdout);
        Assert.Contains("[AdMob] Interstitial shown", log.ToString());
        Fresh.AssertNoErrors();
    }
}
