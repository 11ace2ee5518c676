/*
 * Runs one battle as a timed state machine. Init loads the stage map, hero controller and monster
 * manager, then enters BeforeBattleCalm. Update moves to the next enum value whenever
 * _gotoNextStateTime passes, so the declared order of State matters: Calm (1 s), then Show (1 s),
 * then Battle. Battle has no timer. Killing every boss either loops back to Calm for the next
 * phase or, on the final phase of a normal stage, goes to BeforeGameoverCalm (2 s) and then
 * Gameover. Hero death jumps to BeforeGameoverCalm from any earlier state.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattlePlayMgr : PlayMgr
{
    /// <summary>
    /// Normal stage N has N phases. The infinite stage uses Const.INFINITY_STAGE_NO.
    /// </summary>
    public int _stageNo;
    public int _curPhaseNo;
    public int _clearPhaseNo;
    public HeroController _heroController = null;
    BtMonsterMgr _monsterMgr;
    /// <summary>
    /// Zero means no timed transition is pending. SetState resets it on every change.
    /// </summary>
    float _gotoNextStateTime;
    public int _acqGold;         // 획득한 골드
    public int _acqGem;          // 획득한 보석

    public enum State
    {
        Invalid = -1,
        BeforeBattleCalm,
        BeforeBattleShow,
        Battle,
        BeforeGameoverCalm,
        Gameover,
    }
    public State _state = State.Invalid;

    public override void Init(int stageNo)
    {
        _stageNo = stageNo;
        // It stays 0 until the first entry into Battle, where MoveOnToTheNextPhase raises it to 1.
        _curPhaseNo = 0 ;  // 0 only once after battle started.

        string mapId = Db.GetStr(Table.Name.stage, _stageNo.ToString(), "map_id");
        MainFrame._battleObjMgr.ResetGameObjs(mapId);
        // A controller left from an earlier Init is uninitialized before it is replaced, so two
        // controllers never drive the same hero.
        if (_heroController != null)
        {
            _heroController.Uninit();
            _heroController = null;
        }
        _heroController = new HeroController();
        _heroController.Init(MainFrame._battleObjMgr._hero);

        // Monster
        _monsterMgr = new BtMonsterMgr();
        _monsterMgr.Init();

        Util.Assert(0 < _stageNo && _stageNo <= Const.INFINITY_STAGE_NO);
        MainFrame._battle._mainPage._stageProgressTr.gameObject.SetActive(true);
        MainFrame._battle._mainPage.SetStageProgress(_curPhaseNo, _stageNo);
        // The next-phase button is shown only when phase moving is unlocked, and it starts
        // disabled. MoveOnToTheNextPhase decides when to enable it.
        MainFrame._battle._mainPage._nextPhaseButtonTr.gameObject.SetActive(Unlock.IsMovePhaseUnlocked());
        Util.SetUIButtonEnabled(MainFrame._battle._mainPage._nextPhaseButtonTr, false);

        SetState(State.BeforeBattleCalm);
    }

    public override void Uninit()
    {
        // Money picked up during the battle goes into user data before the managers are torn down.
        SaveBattelAcquireMoney();

        if (_heroController != null)
        {
            _heroController.Uninit();
            _heroController = null;
        }
        _monsterMgr.Uninit();
        _monsterMgr = null;
    }

    public override void Update()
    {
        // player death check
        if (_state != State.BeforeGameoverCalm &&
            _state != State.Gameover &&
            MainFrame._battleObjMgr._hero.IsDead())
        {
            SetState(State.BeforeGameoverCalm);
        }

        switch (_state)
        {
            case State.Battle:
                {
                    // [ CHEET
                    if (SystemInfo.deviceType == DeviceType.Desktop && MainFrame._userData._isTest && Input.GetKeyDown(KeyCode.K))
                    {
                        for (int i = 0; i < MainFrame._battleObjMgr._monsterTeamEntityList.Count; i++)
                        {
                            Character character = MainFrame._battleObjMgr._monsterTeamEntityList[i];
                            if (character.IsAlive() == false)
                                continue;
                            character.SetDamage(null, character._hp);
                        }
                        _monsterMgr.ClearRemainedSpawnDatas();
                    }
                    // ] CHEET

                    if (_monsterMgr.IsAllBossMonstersDead())
                    {
                        _clearPhaseNo = _curPhaseNo;

                        // UpdateMonsterClearLv
                        foreach (KeyValuePair<string, int> iter in MainFrame._battleObjMgr._monsterClearLvDict)
                        {
                            string chId = iter.Key;
                            int lv = iter.Value;
                            if (lv > MainFrame._userData.GetMonsterClearLv(chId))
                            {
                                MainFrame._userData.SetMonsterNewClearLv(chId, lv);
                            }
                        }

                        // save clear stage or phase
                        int curTryingStageNo;
                        int curTryingClearPhaseNo = 0;
                        MainFrame._userData.GetTryingStageData(out curTryingStageNo, out curTryingClearPhaseNo);
                        // Only a normal stage's last phase clears the stage. The infinite stage
                        // fails the second test, so it loops through phases indefinitely. For
                        // example, stage 3 becomes cleared when phase 3 is cleared.
                        bool newClearStage = _clearPhaseNo == _stageNo && _stageNo <= Const.MAX_STAGE_CNT;
                        // Saves progress only when playing the player's current trying stage.
                        // Replaying an earlier stage records nothing and pays no clear reward.
                        if (_stageNo == curTryingStageNo)
                        {
                            if (newClearStage)
                            {
                                Util.Assert(_stageNo == curTryingStageNo);
                                int rewardGold = ClearReward.GetRewardGold(_stageNo);
                                int rewardGem = ClearReward.GetRewardGem(_stageNo);
                                // A stage reward is gold or gems, never both. If both were paid,
                                // the second notice would replace the first.
                                Util.Assert(rewardGold <= 0 || rewardGem <= 0);
                                if (rewardGold > 0)
                                {
                                    MainFrame._userData.AddGold(rewardGold);
                                    string str = string.Format(Db.GetStr(Table.Name.str, "bepaid_gold", "str_" + MainFrame._userData._languageCode), rewardGold);
                                    MainFrame._battle._mainPage.SetBattleNotice(str, 60, 3);
                                }
                                if (rewardGem > 0)
                                {
                                    MainFrame._userData.AddGem(rewardGem);
                                    string str = string.Format(Db.GetStr(Table.Name.str, "bepaid_dia", "str_" + MainFrame._userData._languageCode), rewardGem);
                                    MainFrame._battle._mainPage.SetBattleNotice(str, 60, 3);
                                }
                                MainFrame._commonUi.RefreshMoney(false);
                                
                                MainFrame._userData.SetNewClearStageNo(_stageNo);
                            }
                            else
                            {
                                // Only an improvement on the saved cleared phase is written.
                                if (_clearPhaseNo > curTryingClearPhaseNo)
                                {
                                    MainFrame._userData.SetNewClearPhaseNo(_stageNo, _clearPhaseNo);
                                }
                            }
                        }

                        if (newClearStage)
                        {
                            // [ kill all remained monsters
                            for (int i = 0; i < MainFrame._battleObjMgr._monsterTeamEntityList.Count; i++)
                            {
                                Character character = MainFrame._battleObjMgr._monsterTeamEntityList[i];
                                if (character.IsAlive() == false)
                                    continue;
                                character.SetDamage(null, character._hp);
                            }
                            _monsterMgr.ClearRemainedSpawnDatas();
                            // ]

                            // game clear
                            SetState(State.BeforeGameoverCalm);
                        }
                        else
                        {
                            SetState(State.BeforeBattleCalm);
                        }
                    }
                    else
                    {
                        // Low and mid monsters spawn on the manager's own cycle, for the current
                        // phase, until the bosses fall.
                        if (_monsterMgr.IsLowMidMonsterSpawnCycle())
                        {
                            _monsterMgr.SpawnMonsterSet(_curPhaseNo);
                        }
                        _monsterMgr.Update();
                    }
                }
                break;
        }

        // This runs after the state switch, so a state entered there with a timer starts its own
        // countdown from this frame.
        if (_gotoNextStateTime != 0 && Time.time >= _gotoNextStateTime)
        {
            // Advances by enum value: BeforeBattleCalm goes to BeforeBattleShow, then to Battle.
            State nextState = (State)((int)_state + 1);
            SetState(nextState);
        }

        if (_heroController != null)
        {
            _heroController.Update();
        }
    }

    /// <summary>
    /// Entered each time Battle starts and also from the next-phase button. Each entry raises the
    /// phase, refreshes the progress bar and spawns that phase's monster set, with the extra true
    /// argument.
    /// </summary>
    public void MoveOnToTheNextPhase()
    {
        Util.Assert(_state == State.Battle);
        _curPhaseNo++;
        MainFrame._battle._mainPage.SetStageProgress(_curPhaseNo, _stageNo);
        _monsterMgr.SpawnMonsterSet(_curPhaseNo, true);

        if (Unlock.IsMovePhaseUnlocked())
        {
            bool active = false;
            int curTryingStageNo;
            int curTryingClearPhaseNo;
            MainFrame._userData.GetTryingStageData(out curTryingStageNo, out curTryingClearPhaseNo);
            // The button enables only for phases the player has already passed. On an earlier
            // stage, that is any phase before the last. On the trying stage, it is up to the saved
            // cleared phase: with 2 cleared, phases 1 and 2 allow skipping ahead, but phase 3 does
            // not.
            if (_stageNo < curTryingStageNo && _curPhaseNo < _stageNo)
            {
                active = true;
            }
            else if (_stageNo == curTryingStageNo && _curPhaseNo <= curTryingClearPhaseNo)
            {
                active = true;
            }
            Util.SetUIButtonEnabled(MainFrame._battle._mainPage._nextPhaseButtonTr, active);
        }
    }

    void SetState(State newState)
    {
        // Re-entering the same state is treated as an error, and the assert also catches a cast
        // past Gameover.
        Util.Assert(newState != _state);
        _state = newState;

        _gotoNextStateTime = 0;

        switch (newState)
        {
            case State.BeforeBattleCalm:
                _gotoNextStateTime = Time.time + 1;
                // Damage text depth numbering restarts at every phase break.
                DamageText.ResetDamageTextDepth();
                break;
            
            case State.BeforeBattleShow:
                _gotoNextStateTime = Time.time + 1;
                break;

            case State.Battle:
                {
                    MoveOnToTheNextPhase();
                }
                break;

            case State.BeforeGameoverCalm:
                _gotoNextStateTime = Time.time + 2;
                // The bar is refreshed once more for the final phase reached, whether the hero
                // died or the stage was cleared.
                MainFrame._battle._mainPage.SetStageProgress(_curPhaseNo, _stageNo);
                break;

            case State.Gameover:
                {
                    MainFrame._battle._resultPage.Activate();
                }
                break;

            default:
                Util.Assert(false);
                break;
        }
    }

    /// <summary>
    /// Battle earnings accumulate here and show as "+N" in the common UI. They reach user data only
    /// in SaveBattelAcquireMoney.
    /// </summary>
    public void AddBattleAcquireGold(int gold)
    {
        _acqGold += gold;
        MainFrame._commonUi._battleAcqGoldLabel.text = string.Format("+{0}", _acqGold);
    }

    public void AddBattleAcquireGem(int gem)
    {
        _acqGem += gem;
        MainFrame._commonUi._battelAcqGemLabel.text = string.Format("+{0}", _acqGem);
    }

    /// <summary>
    /// Adds each non-zero total to the user's money, zeroes it, and clears both labels. A second
    /// call adds nothing.
    /// </summary>
    public void SaveBattelAcquireMoney()
    {
        Util.Assert(_acqGold >= 0);
        Util.Assert(_acqGem >= 0);
        if (_acqGold > 0)
        {
            MainFrame._userData.AddGold(_acqGold);
            _acqGold = 0;
        }
        if (_acqGem > 0)
        {
            MainFrame._userData.AddGem(_acqGem);
            _acqGem = 0;
        }
        MainFrame._commonUi._battleAcqGoldLabel.text = string.Empty;
        MainFrame._commonUi._battelAcqGemLabel.text = string.Empty;

        MainFrame._commonUi.RefreshMoney(false);
    }

    public override void HandleCharacterDeath(Character deadChar)
    {
        // Only monster deaths count. The hero's own death is caught by the state check in Update.
        if (deadChar.IsMonster() == false)
            return;

        string chId = deadChar._chId;
        int lv = deadChar._lv;
        if (chId != "CowBarrel")  // fortuneCow용 더미 객체
        {
            // The highest level killed so far is kept per monster id, ready to be merged into user
            // data when a phase is cleared.
            if (MainFrame._battleObjMgr._monsterClearLvDict.ContainsKey(chId) == false)
            {
                MainFrame._battleObjMgr._monsterClearLvDict.Add(chId, lv);
            }
            if (lv > MainFrame._battleObjMgr._monsterClearLvDict[chId])
            {
                MainFrame._battleObjMgr._monsterClearLvDict[chId] = lv;
            }
        }

        // Money and item drops happen only while the hero lives.
        if (MainFrame._battleObjMgr._hero.IsAlive())
        {
            int eqItemCnt = MainFrame._battleObjMgr._hero._eqItemMgr.GetTotalItemCnt();
            int optEqItemCnt = Db.GetInt(Table.Name.monster_lv, lv.ToString(), "optimal_eqitem_cnt", 0);
            int dropRate = 0;
            // The drop chance falls as the hero carries more equipment than the monster level's
            // optimum. For example, an optimum of 3 with 5 items and a decrease of 20 per extra
            // item gives a 60% chance. A result of 0 or less means no drop.
            if (eqItemCnt <= optEqItemCnt)
            {
                dropRate = 100;
            }
            else
            {
                int diff = eqItemCnt - optEqItemCnt;
                dropRate = 100 - (diff * Balancing._moneyDropPctgDecreasePerEqItemCntOver);
            }

            if (Util.RandomIntMaxInclusive(0, 99) < dropRate)
            {
                // A drop is gold with a _goldDropPctg percent chance and gems otherwise. The
                // amount comes from the monster level's row.
                if (Util.RandomIntMaxInclusive(0, 99) < Balancing._goldDropPctg)
                {
                    int gold = Db.GetInt(Table.Name.monster_lv, lv.ToString(), "drop_gold", 0);
                    MainFrame._battleObjMgr.CreateMiscDropItem(MiscDropItem.MiscDropItemType.Gold, gold.ToString(), deadChar.GetBodyCenterLocalPos());
                }
                else
                {
                    int gem = Db.GetInt(Table.Name.monster_lv, lv.ToString(), "drop_gem", 0);
                    MainFrame._battleObjMgr.CreateMiscDropItem(MiscDropItem.MiscDropItemType.Gem, gem.ToString(), deadChar.GetBodyCenterLocalPos());
                }
            }

            // boss monster
            if (deadChar.IsBossMonster())
            {
               
                // Every boss drops an upgrade item except the one on a normal stage's final phase,
                // where the kill ends the stage. Infinite stages always drop one.
                if (MainFrame._battle._stageNo > Const.MAX_STAGE_CNT || _curPhaseNo != MainFrame._battle._stageNo)
                {
                    BtItemDropMgr.DropItem(deadChar.GetBodyCenterLocalPos());
                }
            }
        }
    }
}
