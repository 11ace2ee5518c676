/*
 * Plays battles through the hero's on-screen controls and game time, then checks movement, jumps,
 * skills, drones, drops, waves, damage, death, stage clears, the play guide stage and the infinite
 * stage against game state and the scene. StartBattle sets the record and equipped items and Play
 * clicks into a stage; WalkTo, WaitUntil, FirstShown and DamageShown steer the hero, wait for
 * conditions and read the scene. WaitUntil never fails by itself, so each wait is followed by an
 * assertion. A body runs only when Fresh.Run returns false, and the last test chains a second
 * check through Fresh.Restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    const string Ctrl = "UI/Battle/Main/HeroCtrl/";

    /// <summary>
    /// Read anew on each use, so it gives the hero of the battle now running.
    /// </summary>
    static Walker Hero => MainFrame._battleObjMgr._hero;

    static BattlePlayMgr PlayMgr => MainFrame._battle.GetPlayMgrAsBattlePlayMgr();

    /// <summary>
    /// The player's record set and items put in slots, then the stage being tried started.
    /// </summary>
    static Host StartBattle(int tryingStageNo, params EqItemId[] items)
    {
        Host host = Fresh.StartGame();
        Fresh.ClearStagesBelow(tryingStageNo);
        // Each item gets a new slot and goes into the last one, index count - 1, so two items fill
        // two fresh slots in order.
        foreach (EqItemId item in items)
        {
            MainFrame._userData.AddEqItemSlot();
            MainFrame._userData.SetEqItemSlotItemId(MainFrame._userData.GetEqItemSlotCnt() - 1, item);
        }
        // The tried stage is also the one played.
        Play(host, tryingStageNo);
        return host;
    }

    /// <summary>From the title page or the lobby after a battle.</summary>
    static void Play(Host host, int stageNo)
    {
        // The last click presses start on the boost page, which is shown when stage 12 is tried
        // but not when stage 2 is.
        host.Click("UI/Lobby/Title/Bn_PrepareBattle");
        host.Click("UI/Lobby/BattlePrepare/Bn_PlayBattle");
        host.Click("UI/Lobby/StageSelect/ItemList/Stage[" + stageNo + "]");
        host.Click("UI/Lobby/StageSelect/Bn_StartBattle");
        host.Click("UI/Battle/PreUpgItem/Bn_StartBattle");
    }

    /// <summary>
    /// Touches left or right for |dx| / 600 s, capped at 0.5 s, until the hero is within 30 units
    /// of x or 30 touches have passed. For dx = 900 a touch lasts 0.5 s, for dx = 120 it lasts 0.2
    /// s, so steps shrink near the goal and overshoot stays small.
    /// </summary>
    static void WalkTo(Host host, float x)
    {
        float dx;
        for (int i = 0; i < 30 && Mathf.Abs(dx = x - Hero._tr.localPosition.x) > 30f; i++)
            host.Touch(Ctrl + (dx < 0f ? "Bn_Left" : "Bn_Right"), Mathf.Min(Mathf.Abs(dx) / 600f, 0.5f));
    }

    /// <summary>
    /// Steps one frame at a time until done holds or seconds * FramesPerSecond frames pass, and
    /// returns either way.
    /// </summary>
    static void WaitUntil(Host host, System.Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * Host.FramesPerSecond && !done(); i++)
            host.Wait(1f / Host.FramesPerSecond);
    }

    /// <summary>The active drops of a kind on the map, as the scene shows them.</summary>
    static Transform FirstShown(Host host, string pool)
    {
        // Drops of a kind are children of one pool under Battle/ that are switched off when gone,
        // so the first active child is the first drop on show; null when none is.
        Transform tr = host.Resolve("Battle/" + pool, false);
        for (int i = 0; i < tr.childCount; i++)
        {
            if (tr.GetChild(i).gameObject.activeSelf)
                return tr.GetChild(i);
        }
        return null;
    }

    static bool DamageShown(Host host, int damage)
    {
        // A number counts only if its holder is active and the holder's first child carries a
        // DamageText with that _damage, so faded texts are skipped.
        Transform texts = host.Resolve("Battle/DamageTexts", false);
        DamageText text;
        for (int i = 0; i < texts.childCount; i++)
        {
            if (texts.GetChild(i).gameObject.activeSelf && texts.GetChild(i).GetChild(0).TryGetComponent(out text) && text._damage == damage)
                return true;
        }
        return false;
    }

    /// <summary>
    /// The beaten-phase count saved in the player's record for the tried stage, not the running
    /// battle's own count.
    /// </summary>
    static int BeatenPhases()
    {
        int stageNo, clearPhaseNo;
        MainFrame._userData.GetTryingStageData(out stageNo, out clearPhaseNo);
        return clearPhaseNo;
    }

    [Fact]
    public void HeroRunsTurnsJumpsOnceMoreWithALeafAndFiresSkillsThatCoolDown()
    {
        if (Fresh.Run(this)) return;
        // Stage 14 tried opens skills A, B and C; the Leaf gives one extra jump in the air.
        Host host = StartBattle(14, EqItemId.Leaf);    // skills A, B, C open
        float x = Hero._tr.localPosition.x;
        host.Touch(Ctrl + "Bn_Left", 0.5f);
        // Half a second of left moves the hero over 250 units and turns it to face -1.
        Assert.True(Hero._tr.localPosition.x < x - 250f && Hero._charDir == -1f);
        host.Touch(Ctrl + "Bn_Right", 0.6f);    // jumping is open after the first second
        Assert.Equal(1f, Hero._charDir);

        // A jump, then the Leaf's air jump 0.3 s later; a third 0.3 s on is refused, so 0.1 s
        // after it the hero is lower and still midair, and it then lands back at y 1950.
        host.Touch(Ctrl + "Bn_J");
        host.Wait(0.3f);
        host.Touch(Ctrl + "Bn_J");    // the Leaf charge
        host.Wait(0.3f);
        float y = Hero._tr.localPosition.y;
        host.Touch(Ctrl + "Bn_J");    // no charge left: refused
        host.Wait(0.1f);
        Assert.True(Hero._tr.localPosition.y < y && Hero._isMidair);
        WaitUntil(host, () => !Hero._isMidair, 2f);
        Assert.Equal(1950f, Hero._tr.localPosition.y);

        // Waits up to 10 s until some monster's x is under the hero's plus 750, so the power shot
        // has a target.
        WaitUntil(host, () => MainFrame._battleObjMgr._monsterTeamEntityList.Exists(m => m._tr.localPosition.x < Hero._tr.localPosition.x + 750f), 10f);
        host.Touch(Ctrl + "Bn_A");    // power shot, 300 %
        Assert.IsType<HorProjAtk>(Hero._curSkill);
        host.Wait(0.5f);
        Assert.Null(Hero._curSkill);
        // 300 % of the hero's 100 per shot gives the 300 looked for, and the button then shows 6 s
        // of cooldown.
        Assert.True(DamageShown(host, 300));
        Assert.Contains("Label \"6\"", host.Show(Ctrl));    // its cooldown on the button

        x = Hero._tr.localPosition.x;
        host.Touch(Ctrl + "Bn_C");    // dash
        host.Wait(0.5f);
        // The dash carries the hero over 300 units to the right in half a second.
        Assert.True(Hero._tr.localPosition.x > x + 300f);
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void MissileDroneShotsHomeOnMonsters()
    {
        if (Fresh.Run(this)) return;
        Host host = StartBattle(15, EqItemId.Drone2);
        // A damage number of 40 can come only from a missile, since the hero's shots deal 100.
        WaitUntil(host, () => DamageShown(host, 40), 10f);
        Assert.True(DamageShown(host, 40));    // a missile's 40, beside the hero's shots of 100
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void APhaseStartingWhileTheHeroDashesOverAGapStillGetsItsBoss()
    {
        if (Fresh.Run(this)) return;
        Host host = StartBattle(14);    // dash (C) open
        // Runs right 1 s, jumps and steers right 0.25 s onto the right bridge, then turns left.
        host.Touch(Ctrl + "Bn_Right", 1f);
        host.Touch(Ctrl + "Bn_J");
        host.Touch(Ctrl + "Bn_Right", 0.25f);
        WaitUntil(host, () => !Hero._isMidair, 1f);    // on the right bridge
        host.Touch(Ctrl + "Bn_Left");
        // Waits until 7/30 s before battle start + 2 s, when phase 1 begins, so the dash off the
        // bridge end is still running as the phase starts; tile x under 17 puts the hero over the
        // gap during the skill move.
        host.Wait(MainFrame._battle._battleStartTime + 2f - 7f / 30f - Time.time);
        host.Touch(Ctrl + "Bn_C");    // off its end as phase 1 starts
        WaitUntil(host, () => PlayMgr._curPhaseNo == 1, 1f);
        Assert.True(Hero.IsSkillMove() && Hero.GetTilePos().x < 17);

        // Two seconds on, the battle is still in phase 1 and its boss has spawned.
        host.Wait(2f);
        Assert.Equal(1, PlayMgr._curPhaseNo);
        Assert.Contains(MainFrame._battleObjMgr._monsterTeamEntityList, m => m.IsBossMonster());
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void DeadMonstersDropMoneyAndItemsThatTheHeroPicksUpOrThatVanish()
    {
        if (Fresh.Run(this)) return;
        Host host = StartBattle(2);    // the attack speed upgrade open
        // Waits up to 20 s for phase 1's boss to die, then takes the upgrade drop it left once it
        // has landed.
        WaitUntil(host, () => PlayMgr._clearPhaseNo == 1, 20f);    // phase 1 boss dead
        Transform upgrade = FirstShown(host, "UpgradeDropItems");
        host.Wait(2f);    // landed
        WalkTo(host, upgrade.localPosition.x);
        // Walking onto the drop raises CharAtkSpeed to 1, and the gold taken so far appears on the
        // gold counter as +amount.
        Assert.Equal(1, Hero._upgradeMgr.GetUpgradeLv(UpgItemId.CharAtkSpeed));
        Assert.True(PlayMgr._acqGold > 0);
        Assert.Contains("LabelPrize \"+" + PlayMgr._acqGold + "\"", host.Show("UI/Common/Gold"));

        // A later gold drop left where it fell must vanish between 15 and 16 s after it is first
        // seen.
        WaitUntil(host, () => FirstShown(host, "GoldDropItems") != null, 20f);
        Transform gold = FirstShown(host, "GoldDropItems");
        float dropTime = Time.time;
        WaitUntil(host, () => !gold.gameObject.activeSelf, 20f);    // left lying: gone after 15 s
        Assert.InRange(Time.time - dropTime, 15f, 16f);
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void WavesComeThroughPortalsWithTheirBossAndMonstersChaseAndAttack()
    {
        if (Fresh.Run(this)) return;
        Host host = StartBattle(4);
        // Half a second into phase 1 of stage 4 a portal is up but no monster is out, and the play
        // state stays Battle.
        WaitUntil(host, () => PlayMgr._curPhaseNo == 1, 3f);
        host.Wait(0.5f);
        Assert.NotNull(FirstShown(host, "MonsterSpawnPortals"));
        Assert.Empty(MainFrame._battleObjMgr._monsterTeamEntityList);
        Assert.Equal(BattlePlayMgr.State.Battle, PlayMgr._state);    // the boss behind its portal is not beaten

        // 1.2 s later the Slime boss has come through with a NormalBot and moves left over 100
        // units in a second.
        host.Wait(1.2f);
        Character boss = MainFrame._battleObjMgr._monsterTeamEntityList.Find(m => m.IsBossMonster());
        Assert.Equal("Slime", boss._chId);    // phase 1's boss
        Assert.IsType<NormalBot>(boss._bot);
        float x = boss._tr.localPosition.x;
        host.Wait(1f);
        Assert.True(boss._tr.localPosition.x < x - 100f);    // coming at the hero

        // Each frame for up to 90 s, while the hero lives, records every monster as chId or
        // chId:skill type; the set must hold a Cow using CowBarrelAtk and a CowBarrel with no
        // skill, and the hero must be dead by then.
        var skills = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 90 * Host.FramesPerSecond && Hero.IsAlive(); i++)
        {
            host.Wait(1f / Host.FramesPerSecond);
            foreach (Character monster in MainFrame._battleObjMgr._monsterTeamEntityList)
                skills.Add(monster._chId + (monster._curSkill == null ? "" : ":" + monster._curSkill.GetType().Name));
        }
        Assert.Superset(new System.Collections.Generic.HashSet<string> { "Cow:CowBarrelAtk", "CowBarrel" }, skills);
        Assert.True(Hero.IsDead());
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void HitsCostTheHeroAHeartAndSafetyWhileStompsAndShotsCostMonstersHp()
    {
        if (Fresh.Run(this)) return;
        Host host = StartBattle(1);
        // Walking left from the slimes means no shots hit them; the test waits up to 10 s for a
        // hit to take the hero from 3 hearts to 2.
        host.Touch(Ctrl + "Bn_Left");    // back to the slimes: no shots at them
        WaitUntil(host, () => Hero._hp < 3, 10f);
        float x = Hero._tr.localPosition.x;
        host.Wait(0.1f);
        Assert.Equal(2, Hero._hp);
        // 0.1 s after the hit the hero has been pushed back left and is immune, and the second
        // heart icon shows sprite 087.
        Assert.True(Hero._tr.localPosition.x < x && Hero.IsImmune());    // knocked back
        Assert.Equal("087", host.Resolve("UI/Common/HeroInfo/Hp/2", false).GetComponent<UISprite>().spriteName);

        host.Wait(0.2f);
        // A jump 0.3 s after the hit lands on a slime, taking 100 hp; the hero still has 2 hearts
        // because its 2 s of safety have not run out.
        host.Touch(Ctrl + "Bn_J");
        host.Wait(1f);
        Character slime = MainFrame._battleObjMgr._monsterTeamEntityList.Find(m => m._hp < m._maxHp);
        Assert.Equal(slime._maxHp - 100, slime._hp);    // stomped
        Assert.True(DamageShown(host, 100));
        Assert.NotNull(FirstShown(host, "HpBars"));
        Assert.Equal(2, Hero._hp);    // 2 s of safety
        // 1.5 s later the stomp's damage number is gone.
        host.Wait(1.5f);
        Assert.False(DamageShown(host, 100));    // each shows for 1 s
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void KillingTheFinalBossPaysOnceOpensTheNextStageAndCrowns()
    {
        if (Fresh.Run(this)) return;
        // Within 30 s of trying stage 1 the final boss dies: gold goes from 10000 to 10600, the
        // cleared stage becomes 1 and the result shows the crown.
        Host host = StartBattle(1);
        WaitUntil(host, () => PlayMgr._state == BattlePlayMgr.State.Gameover, 30f);
        Assert.Equal(10600, MainFrame._userData.GetCurGold());
        Assert.Equal(1, MainFrame._userData.GetClearStageNo());
        Assert.Equal(3, MainFrame._userData.GetMonsterClearLv("Slime"));
        Assert.Contains("Crown", host.Show("UI/Battle/Result"));

        // Replaying stage 1 after going back leaves the gold and the cleared stage unchanged.
        host.Click("UI/Battle/Result/Bn_BackToLobby");
        int gold = MainFrame._userData.GetCurGold();
        Play(host, 1);
        Assert.Equal(MainFrame.State.Battle, MainFrame._state);
        WaitUntil(host, () => PlayMgr._state == BattlePlayMgr.State.Gameover, 30f);
        Assert.Equal(gold, MainFrame._userData.GetCurGold());    // a replay pays nothing
        Assert.Equal(1, MainFrame._userData.GetClearStageNo());
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void LosingTheLastHeartEndsWithoutACrownAndKeepsTheBeatenPhases()
    {
        if (Fresh.Run(this)) return;
        // Waits up to 90 s for stage 4's hero to die; 2.5 s later the result page shows no crown
        // and no hero controls, and the record keeps every phase before the one lost.
        Host host = StartBattle(4);
        WaitUntil(host, () => Hero.IsDead(), 90f);
        Assert.Equal("Dead", Hero._aniMgr.GetCurAniName());
        int phase = PlayMgr._curPhaseNo;
        host.Wait(2.5f);
        Assert.True(MainFrame._battle._resultPage._isActive);
        Assert.DoesNotContain("Crown", host.Show("UI/Battle/Result"));
        Assert.DoesNotContain("HeroCtrl", host.Show("UI/Battle/Main"));
        Assert.Equal(phase - 1, BeatenPhases());

        // Touching right after death leaves the hero's x unchanged.
        float x = Hero._tr.localPosition.x;
        host.Touch(Ctrl + "Bn_Right", 0.5f);    // a dead hero does not move
        Assert.Equal(x, Hero._tr.localPosition.x);
        Fresh.AssertNoErrors();
    }

    /// <summary>Walks the floor from end to end and each bridge, where the guide notes lie.</summary>
    static void CollectGuideNotes(Host host)
    {
        // Walks the floor positions, jumps and walks the upper ones, jumps again and ends near the
        // start, with 0.8 s allowed for each jump.
        foreach (float x in new[] { 420f, 4240f, 3225f })
            WalkTo(host, x);
        host.Touch(Ctrl + "Bn_J");
        host.Wait(0.8f);
        foreach (float x in new[] { 2900f, 3650f, 1125f })
            WalkTo(host, x);
        host.Touch(Ctrl + "Bn_J");
        host.Wait(0.8f);
        WalkTo(host, 800f);
        WalkTo(host, 1450f);
    }

    [Fact]
    public void PlayGuideNotesShowTheirTextsAndPayOnceWhenAllAreTaken()
    {
        if (Fresh.Run(this)) return;
        // Stage 0 is the play guide: 2.2 s in, five notes lie on the map, walking to x 4240 takes
        // at least one, and its text must be one of the five guide strings in the current
        // language.
        Host host = StartBattle(0);
        host.Wait(2.2f);
        Assert.Equal(5, MainFrame._battleObjMgr._dropItemList.Count);
        WalkTo(host, 4240f);
        Assert.True(MainFrame._battleObjMgr._dropItemList.Count < 5);
        string notice = host.Resolve("UI/Battle/Main/BattleNotice/BattleNotice/Label", false).GetComponent<UILabel>().text;
        Assert.Contains(notice, new[] { "playguide_Hero2_01", "playguide_01", "playguide_02", "playguide_03", "playguide_04" }.Select(Db.GetLanguageStr));

        // With all notes taken the list is empty and the result page shows within 8 s; gold rises
        // from 10000 to 10500 and the cleared stage stays 0.
        CollectGuideNotes(host);
        Assert.Empty(MainFrame._battleObjMgr._dropItemList);
        WaitUntil(host, () => MainFrame._battle._resultPage._isActive, 8f);
        Assert.Equal(10500, MainFrame._userData.GetCurGold());
        Assert.Equal(0, MainFrame._userData.GetClearStageNo());

        host.Click("UI/Battle/Result/Bn_BackToLobby");
        // Replaying stage 0 brings back five notes, yet taking them all again leaves gold at
        // 10500.
        Play(host, 0);
        host.Wait(2.2f);
        Assert.Equal(5, MainFrame._battleObjMgr._dropItemList.Count);
        CollectGuideNotes(host);
        WaitUntil(host, () => MainFrame._battle._resultPage._isActive, 8f);
        Assert.True(MainFrame._battle._resultPage._isActive);
        Assert.Equal(10500, MainFrame._userData.GetCurGold());    // a replay pays nothing
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void InfiniteStageGoesOnPastEachBossAndSavesANewBestPhase()
    {
        if (Fresh.Run(this)) return;
        // Stage 51 with a best of 1 beaten phase: clearing phase 1 leaves the saved best at 1,
        // clearing phase 2 saves 2, and phase 3 shows as 3 of 50.
        Host host = Fresh.StartGame();
        Fresh.ClearStagesBelow(51);
        MainFrame._userData.SetNewClearPhaseNo(51, 1);
        Play(host, 51);
        WaitUntil(host, () => PlayMgr._clearPhaseNo == 1, 20f);
        Assert.Equal(1, BeatenPhases());    // not past the best
        WaitUntil(host, () => PlayMgr._clearPhaseNo == 2, 30f);
        Assert.Equal(2, BeatenPhases());
        WaitUntil(host, () => PlayMgr._curPhaseNo == 3, 3f);
        Assert.Contains("\"INFINITE NORMAL (3/50)\"", host.Show("UI/Battle/Main/StageProgress"));
        Fresh.AssertNoErrors();
        Fresh.Restart(typeof(CombatTests), nameof(PastFiftyPhasesTheInfiniteStageIsHard));
    }

    /// <summary>
    /// With a best of 50 the next-phase button is pressed until it refuses, leaving the battle at
    /// phase 51, shown as phase 1 of 50 on the hard level, since 51 - 50 = 1.
    /// </summary>
    static void PastFiftyPhasesTheInfiniteStageIsHard()
    {
        Host host = Fresh.StartGame();
        MainFrame._userData.SetNewClearPhaseNo(51, 50);
        Play(host, 51);
        WaitUntil(host, () => PlayMgr._curPhaseNo == 1, 3f);
        while (host.Click("UI/Battle/Main/Bn_NextPhase"))
        {
        }
        Assert.Equal(51, PlayMgr._curPhaseNo);
        Assert.Contains("\"INFINITE HARD (1/50)\"", host.Show("UI/Battle/Main/StageProgress"));
    }
}
