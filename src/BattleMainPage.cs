/*
 * Drives the in-battle HUD: progress bar, notices, item pop-ups, box and key counts, and the main
 * buttons. Init must run first, because it resolves every child transform that later calls use.
 * Activate and Deactivate show or hide the page and manage the battle pause. With a countdown, the
 * pause is lifted later through HandleCountDownFinished. The pause and result pages share
 * _upperLayerActiveOffTrList through SetActive_upperLayerActiveOffTrList, so they can hide or
 * restore these controls while they cover the screen. BattlePlayMgr feeds SetStageProgress and
 * SetBattleNotice as phases advance.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleMainPage
{
    public bool _isActive;
    public Transform _tr;
    public UILabel _expLabel;
    public Transform _nextPhaseButtonTr;
    private Transform _battleNoticeTr;
    public Transform _itemInfoTr;
    public Transform _bossStatusBar;
    public Transform _stageProgressTr;
    /// <summary>
    /// Controls that other pages turn off while they cover the main page. Init fills it with four
    /// entries: hero info, the pause button, the next-phase button and HeroCtrl. Adding an entry
    /// here makes it follow every later show/hide.
    /// </summary>
    public List<Transform> _upperLayerActiveOffTrList = new List<Transform>();

    /// <summary>
    /// The bar root and its Overlay and SpriteSkull children all get the same tint. A missing child
    /// name makes Find return null and the GetComponent call fail.
    /// </summary>
    public void SetBossStatusBarColor(Color color)
    {
        _bossStatusBar.GetComponent<UISprite>().color = color;
        _bossStatusBar.Find("Overlay").GetComponent<UISprite>().color = color;
        _bossStatusBar.Find("SpriteSkull").GetComponent<UISprite>().color = color;
    }

    public void Init()
    {
        // Depends on MainFrame._battle._uiBattleTr and MainFrame._commonUi already existing, so
        // this must run after those are set up.
        _tr = MainFrame._battle._uiBattleTr.Find("Main");
        _tr.gameObject.SetActive(false);

        _expLabel = _tr.Find("Exp").GetComponent<UILabel>();
        _expLabel.text = string.Empty;

        _nextPhaseButtonTr = _tr.Find("Bn_NextPhase");

        // The hero info panel lives in the common UI rather than under this page, yet it is hidden
        // and shown together with this page's own buttons.
        _upperLayerActiveOffTrList.Add(MainFrame._commonUi._heroInfoTr);
        _upperLayerActiveOffTrList.Add(_tr.Find("Bn_Pause"));
        _upperLayerActiveOffTrList.Add(_nextPhaseButtonTr);
        _upperLayerActiveOffTrList.Add(_tr.Find("HeroCtrl"));

        _battleNoticeTr = _tr.Find("BattleNotice");
        _battleNoticeTr.gameObject.SetActive(false);

        _itemInfoTr = _tr.Find("ItemInfo");
        _itemInfoTr.gameObject.SetActive(false);

        _bossStatusBar = _tr.Find("BossStatusBar");
        _bossStatusBar.gameObject.SetActive(false);

        _stageProgressTr = _tr.Find("StageProgress");
        // Unlike the other panels, the stage progress bar starts visible.
        _stageProgressTr.gameObject.SetActive(true);
    }

    public enum ActivateType
    {
        CountDown,
        Immediately,
    }
    /// <summary>
    /// Always leaves the battle paused first and reasserts that state. CountDown then keeps it
    /// paused until the countdown callback lifts the pause. Immediately unpauses at once.
    /// </summary>
    public void Activate(ActivateType activateType)
    {
        _isActive = true;
        _tr.gameObject.SetActive(true);
        if (MainFrame._battle.IsPause() == false)
        {
            MainFrame._battle.Pause(true);
            Util.Assert(MainFrame._battle.IsPause() == true);
        }

        // Restores the controls that the pause or result page may have hidden. The next-phase
        // button is still filtered by the rule in SetActive_upperLayerActiveOffTrList.
        SetActive_upperLayerActiveOffTrList(true);

        if (activateType == ActivateType.CountDown)
        {
            MainFrame._commonUi._countDown.Start(new CountDown.HandleCountDownFinished(HandleCountDownFinished));
        }
        else
        {
            Util.Assert(activateType == ActivateType.Immediately);
            MainFrame._battle.Pause(false);
        }

        // A notice still showing from before the pause is dropped rather than left to finish.
        if (_battleNoticeTr.gameObject.activeSelf)
        {
            _battleNoticeTr.gameObject.SetActive(false);
        }
    }

    public void Deactivate()
    {
        _isActive = false;
        _tr.gameObject.SetActive(false);

        SetActive_upperLayerActiveOffTrList(true);
    }

    /// <summary>
    /// With false, every listed control is hidden without exception. With true, the next-phase
    /// button is skipped when its condition fails, so it stays in whatever state it had.
    /// </summary>
    public void SetActive_upperLayerActiveOffTrList(bool active)
    {
        for (int i = 0; i < _upperLayerActiveOffTrList.Count; i++)
        {
            // The next-phase button comes back only where BattlePlayMgr.Init showed it.
            if (active && _upperLayerActiveOffTrList[i] == _nextPhaseButtonTr && !(MainFrame._battle._playMgr is BattlePlayMgr && Unlock.IsMovePhaseUnlocked()))
                continue;
            _upperLayerActiveOffTrList[i].gameObject.SetActive(active);
        }
    }

    public void Update()
    {

    }

    public void SetActiveControlGuide(bool isActive)
    {
        _tr.Find("Tutorial").gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Sets the progress bar from curPhase, and the record marker from the player's saved trying
    /// stage and cleared phase. For a normal stage N, which has N phases, stage 5 at phase 3 reads
    /// "STAGE 5 (3/5)" with a rate of 0.6. Phase 5 reads "STAGE 5 FINAL" and turns on the label's
    /// blink Animator.
    /// </summary>
    public void SetStageProgress(int curPhase, int stageNo)
    {
        int curStageNo = 0;
        int curClearPhaseNo = 0;
        MainFrame._userData.GetTryingStageData(out curStageNo, out curClearPhaseNo);

        UILabel label = _stageProgressTr.Find("Label").GetComponent<UILabel>();
        // The Animator is switched off and the alpha forced to 1 on each call. Otherwise a FINAL
        // blink left over from a previous phase could leave the label faded.
        label.GetComponent<Animator>().enabled = false;
        Color color = label.color;
        color.a = 1;
        label.color = color;

        float progressRate = 0;
        float recordRate = 0;
        if (stageNo <= Const.MAX_STAGE_CNT)
        {
            progressRate = (float)curPhase / (float)stageNo;
            if (curPhase < stageNo)
            {
                label.text = string.Format("STAGE {0} ({1}/{2})", stageNo, curPhase, stageNo);
            }
            else
            {
                label.text = string.Format("STAGE {0} FINAL", stageNo);
                label.GetComponent<Animator>().enabled = true;
            }

            // A normal stage being played is never past the trying stage. An earlier stage counts
            // as fully recorded (1). The trying stage itself shows curClearPhaseNo / curStageNo,
            // e.g. 2 cleared of stage 4 gives 0.5.
            Util.Assert(stageNo <= curStageNo);
            if (stageNo < curStageNo)
            {
                recordRate = 1;
            }
            else
            {
                recordRate = (float)curClearPhaseNo / (float)curStageNo;
            }
        }
        else
        {
            // The only stage number above MAX_STAGE_CNT is the infinite stage, and it can only be
            // played as the current trying stage.
            Util.Assert(stageNo == curStageNo);
            Util.Assert(stageNo == Const.MAX_STAGE_CNT + 1);
            Util.Assert(Const.INFINITY_STAGE_NO == Const.MAX_STAGE_CNT + 1);

            // Every MAX_STAGE_CNT phases raise the difficulty by one. With a MAX_STAGE_CNT of 10,
            // phase 23 gives difficulty 3 (HELL) and infinityPhaseNo 3, and phase 40 gives
            // difficulty 4 (HELLx2) and infinityPhaseNo 10. Phase 0, as passed from
            // BattlePlayMgr.Init, gives (-1)/10 = 0 under C# truncation, so difficulty 1 with
            // phase 0.
            int difficulty = (1 + (curPhase - 1) / Const.MAX_STAGE_CNT); // 1부터 시작
            int infinityPhaseNo = curPhase;
            while (Const.MAX_STAGE_CNT < infinityPhaseNo)
                infinityPhaseNo -= Const.MAX_STAGE_CNT;

            progressRate = (float)infinityPhaseNo / (float)Const.MAX_STAGE_CNT;
            string difficultyStr = string.Empty;
            switch (difficulty)
            {
                case 1: difficultyStr = string.Format("NORMAL");
                    break;

                case 2: difficultyStr = string.Format("HARD");
                    break;

                case 3: difficultyStr = string.Format("HELL");
                    break;

                default: difficultyStr = string.Format("HELLx{0}", difficulty - 2);
                    break;
            }

            // Only the last phase of each difficulty band, where infinityPhaseNo equals
            // MAX_STAGE_CNT, shows FINAL.
            if (infinityPhaseNo < Const.MAX_STAGE_CNT)
            {
                label.text = string.Format("INFINITE {0} ({1}/{2})",
                    difficultyStr, infinityPhaseNo, Const.MAX_STAGE_CNT);
            }
            else
            {
                label.text = string.Format("INFINITE {0} FINAL", difficultyStr);
                label.GetComponent<Animator>().enabled = true;
            }

            // The record is measured in blocks of 50 cleared phases. For example, curClearPhaseNo
            // 120 gives recordDifficultyNo 2, so difficulties 1 and 2 show a full record.
            // Difficulty 3 shows (120 % 50) / 50 = 0.4.
            int recordDifficultyNo = curClearPhaseNo / 50;
            if (difficulty <= recordDifficultyNo)
            {
                recordRate = 1;
            }
            else 
            {
                recordRate = (curClearPhaseNo % 50) / 50f;
            }
        }

        _stageProgressTr.GetComponent<UISlider>().value = progressRate;
        Transform recordTr = _stageProgressTr.Find("Record");
        // The marker is placed along the Overlay sprite's width, measured from its left edge. A
        // width of 400 and a rate of 0.25 give x = -200 + 100 = -100. A rate of 0 hides the marker
        // instead.
        if (0 < recordRate)
        {
            recordTr.gameObject.SetActive(true);
            float realWidth = _stageProgressTr.Find("Overlay").GetComponent<UISprite>().width;
            recordTr.localPosition = new Vector3(-(realWidth / 2) + realWidth * recordRate, recordTr.localPosition.y, 0);
        }
        else
        {
            recordTr.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hiding the notice first means the SetActive(true) at the end re-enables it, so its animation
    /// and Deactivator timer start over for the new text.
    /// </summary>
    public void SetBattleNotice(string noticeStr, int fontSize = 60, float activeDur = 3)
    {
        if (_battleNoticeTr.gameObject.activeSelf)
        {
            _battleNoticeTr.gameObject.SetActive(false);
        }

        UILabel label = _battleNoticeTr.Find("BattleNotice/Label").GetComponent<UILabel>();
        label.text = noticeStr;
        label.fontSize = fontSize;

        _battleNoticeTr.GetComponent<Deactivator>()._activeDur = activeDur;
        // Animator speed is the inverse of the duration. An activeDur of 3 plays the clip three
        // times slower, so the animation lasts as long as the Deactivator keeps the notice up. An
        // activeDur of 0 would divide by zero.
        _battleNoticeTr.Find("BattleNotice").GetComponent<Animator>().speed = 1 / activeDur;

        _battleNoticeTr.gameObject.SetActive(true);
    }

    /// <summary>
    /// Both icon slots are cleared first because the panel is shared with the upgrade-item
    /// overload. Only the equipment icon is shown again here.
    /// </summary>
    public void ShowItemInfo(EqItemId itemId)
    {
        _itemInfoTr.Find("EqItemIcon").gameObject.SetActive(false);
        _itemInfoTr.Find("UpgItemIcon").gameObject.SetActive(false);

        // Toggling the panel off and back on at the end restarts its enable-time behaviour when a
        // new item replaces one already shown.
        if (_itemInfoTr.gameObject.activeSelf)
        {
            _itemInfoTr.gameObject.SetActive(false);
        }

        EqItemIcon icon = _itemInfoTr.Find("EqItemIcon").GetComponent<EqItemIcon>();
        icon.gameObject.SetActive(true);
        icon.Clear();
        icon.SetIcon(EqItemIcon.IconType.EqItem, itemId.ToString());
        icon.transform.localScale = new Vector3(0.8f, 0.8f, 1);

        _itemInfoTr.Find("Name").GetComponent<UILabel>().text
            = string.Format("[{0}] {1}", Db.GetLanguageStr("equipment"), Db.GetStr(Table.Name.eq_item, itemId.ToString(), "name_" + MainFrame._userData._languageCode));
        _itemInfoTr.Find("Desc").GetComponent<UILabel>().text = EqItem.GetDesc(itemId);

        _itemInfoTr.gameObject.SetActive(true);
    }

    /// <summary>
    /// Mirrors the equipment overload, but the description also shows the hero's current upgrade
    /// level and the total bonus percentage for this upgrade.
    /// </summary>
    public void ShowItemInfo(UpgItemId upgType)
    {
        _itemInfoTr.Find("EqItemIcon").gameObject.SetActive(false);
        _itemInfoTr.Find("UpgItemIcon").gameObject.SetActive(false);

        if (_itemInfoTr.gameObject.activeSelf)
        {
            _itemInfoTr.gameObject.SetActive(false);
        }

        UpgItemIcon icon = _itemInfoTr.Find("UpgItemIcon").GetComponent<UpgItemIcon>();
        icon.gameObject.SetActive(true);
        icon.Clear();
        icon.SetIcon(upgType);

        int lv = MainFrame._battleObjMgr._hero._upgradeMgr.GetUpgradeLv(upgType);
        icon.transform.localScale = new Vector3(0.8f, 0.8f, 1);

        _itemInfoTr.Find("Name").GetComponent<UILabel>().text
            = string.Format("[{0}] {1}", Db.GetLanguageStr("upgrade"), UpgItemUtil.GetUpgradeTargetDesc(upgType));
        _itemInfoTr.Find("Desc").GetComponent<UILabel>().text
            = string.Format("{0} (Lv.{1} +{2}%)", UpgItemUtil.GetDesc(upgType), lv, MainFrame._battleObjMgr._hero._upgradeMgr.GetUpgradeTotalValue(upgType));

        _itemInfoTr.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only boxes in the Closed state are counted. The key count is read from the battle.
    /// </summary>
    public void RefreshBoxInfo()
    {
        int closedBoxCnt = 0;
        for (int i = 0; i < MainFrame._battleObjMgr._boxList.Count; i++)
        {
            if (MainFrame._battleObjMgr._boxList[i]._state == Box.State.Closed)
                closedBoxCnt++;
        }
        _tr.Find("Box/Cnt").GetComponent<UILabel>().text = string.Format("x{0}", closedBoxCnt);
        _tr.Find("Key/Cnt").GetComponent<UILabel>().text = string.Format("x{0}", MainFrame._battle._keyCnt);
    }

    /// <summary>
    /// Buttons are dispatched by GameObject name, so renaming a button in the scene breaks its case
    /// silently.
    /// </summary>
    public void OnClick(Transform uiButtonTr)
    {
        switch (uiButtonTr.gameObject.name)
        {
            case "Bn_StartBattle":
                {
                    MainFrame._battle.Pause(false);
                }
                break;

            case "Bn_Pause":
                {
                    if (MainFrame._battle.IsPause() == false)
                    {
                        // The pause page is opened only when Pause reports success. A refused
                        // pause leaves the battle running with no overlay.
                        bool paused = MainFrame._battle.Pause(true);
                        if (paused)
                        {
                            MainFrame._battle._pausePage.Activate();
                        }
                    }
                }
                break;

            case "Bn_NextPhase":
                {
                    // A next-phase click is ignored while paused, after the hero dies, in any play
                    // mode other than BattlePlayMgr, or outside that manager's Battle state.
                    // MoveOnToTheNextPhase asserts that last condition.
                    if (MainFrame._battle.IsPause() == false &&
                        MainFrame._battleObjMgr._hero.IsAlive())
                    {
                        BattlePlayMgr playMgr = MainFrame._battle._playMgr as BattlePlayMgr;
                        if (playMgr != null && playMgr._state == BattlePlayMgr.State.Battle)
                        {
                            playMgr.MoveOnToTheNextPhase();
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// This is the callback from the countdown started in Activate. When success is false the
    /// battle stays paused.
    /// </summary>
    void HandleCountDownFinished(bool success)
    {
        if (success)
        {
            Util.Assert(MainFrame._battle.IsPause() == true);
            MainFrame._battle.Pause(false);
            Util.Assert(MainFrame._battle.IsPause() == false);
        }
    }
}
