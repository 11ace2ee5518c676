/*
 * Runs the lobby screen as a set of seven pages, exactly one of which is current at a time, with
 * Invalid meaning none. Init creates every page and the lobby root, and Activate and Deactivate
 * show or hide the whole lobby. Update, HandleSecPass and OnClick pass each call on to whichever
 * page _curPage names. Activate also repopulates the battle map with monsters from the user's
 * clear data. It then compares a fresh UnlockState with the one saved on the previous activation,
 * so each newly unlocked feature queues exactly one notification. SetPage is the only place that
 * changes _curPage and always deactivates the old page before activating the new one.
 */
using UnityEngine;
using System.Collections.Generic;
using g3;

public class Lobby
{
    //*******************************************************************
    // Enum
    //*******************************************************************
    public enum Page
    {
        /// <summary>
        /// Invalid is the default value of an enum field, so _curPage starts here before the first
        /// SetPage; every dispatch switch treats it as "no page" and does nothing.
        /// </summary>
        Invalid = 0,
        Title,
        Shop,
        Setting,
        BattlePrepare,
        Skill,
        EqItem,
        StageSelect,
    }

    //*******************************************************************
    // Public Var
    //*******************************************************************    
    public Transform _tr;
    
    // Page
    public TitlePage _titlePage;
    public ShopPage _shopPage;
    public SettingPage _settingPage;
    public BattlePreparePage _battlePreparePage;
    public SkillPage _skillPage;
    public EqItemPage _eqItemPage;
    public StageSelectPage _stageSelectPage;
    
    /// <summary>
    /// Holds the page that was current before the latest SetPage call, Invalid included; it is
    /// written here but not read in this class.
    /// </summary>
    public Page _prevpage;
    public Page _curPage;
    /// <summary>
    /// Stays null until the first Activate. After that it holds the snapshot from the last
    /// activation, which the next Activate compares against to find new unlocks.
    /// </summary>
    UnlockState _unlockState;
    
    //*******************************************************************
    // Func
    //*******************************************************************
    public Lobby()
    {
    }
    
    public void Init()
    {
        // _tr is assigned before any page Init runs because page Init methods look up their own
        // root under MainFrame._lobby._tr. The root starts hidden, and Activate shows it.
        _tr = MainFrame._uiRootTr.Find("UI/Lobby");
        _tr.gameObject.SetActive(false);

        // Page
        _titlePage = new TitlePage();
        _titlePage.Init();

        _shopPage = new ShopPage();
        _shopPage.Init();
        
        _settingPage = new SettingPage();
        _settingPage.Init();

        _battlePreparePage = new BattlePreparePage();
        _battlePreparePage.Init();

        _skillPage = new SkillPage();
        _skillPage.Init();
        
        _eqItemPage = new EqItemPage();
        _eqItemPage.Init();
        
        _stageSelectPage = new StageSelectPage();
        _stageSelectPage.Init();
        
        if (MainFrame._userData._isGameDataReset)
        {
            // The format string gets three arguments: the fixed "0.902" string, then the gold and
            // gem bonus amounts taken from UserData.
            string resetMsg = string.Format(Db.GetLanguageStr("update_game_data_reset_msg"), "0.902", UserData._gameDataResetBonusGold, UserData._gameDataResetBonusGem);
            int fontSize = Db.GetLanguageStrFontSize("update_game_data_reset_msg");
            // A missing or zero font size for this message key trips the assert before the notice
            // is queued.
            Util.Assert(fontSize > 0);
            MainFrame._commonUi._notifyBox.AddMsgNotify(resetMsg, fontSize);
        }
    }

    public void Activate()
    {
        // 테스트 몹 생성
        {
            // testMode is a local constant set to true, so this block runs on every activation.
            bool testMode = true;
            if (testMode)
            {
                GoogleAdMob.RequestRewardBasedVideo();
                
                // Rebuilds the battle objects on the map named by the map_id column of stage row
                // "0", then adds one monster for each entry in the user's monster clear data.
                MainFrame._battleObjMgr.ResetGameObjs(Db.GetStr(Table.Name.stage, "0", "map_id"));
                List<UserData.MonsterClearData> monsterClearDataList = MainFrame._userData.GetMonsterClearDataList();
                for (int i = 0; i < monsterClearDataList.Count; i++)
                {
                    string code = monsterClearDataList[i].id;
                    int lv = monsterClearDataList[i].lv;
                    // CowBarrel entries are skipped. Every other entry keeps its own level, gets
                    // grade Low, and is placed on a randomly chosen placeable cell. Each index is
                    // drawn independently, so two monsters can land on the same cell.
                    if (code != "CowBarrel")
                    {
                        // The index lies in 0 to Count-1; with 12 placeable positions it is 0 to
                        // 11.
                        int randIdx = Util.RandomIntMaxExclusive(0, MainFrame._battleObjMgr._map._placeablePosList.Count);
                        Vector2i cellPos = MainFrame._battleObjMgr._map._placeablePosList[randIdx];

                        MainFrame._battleObjMgr.CreateMonster(code, lv,0, Character.MonsterGrade.Low, Util.TilePos2LocalPos(cellPos));
                    }
                }
            }
        }
        
        _tr.gameObject.SetActive(true);
        
        bool isFirstEntry = false;
        // On the first activation there is nothing to compare against, so no unlock notifications
        // are queued and the Title page opens instead of BattlePrepare.
        if (null == _unlockState)
        {
            isFirstEntry = true;
            _unlockState = new UnlockState();
        }
        else
        {
            UnlockState prevUnlockState = _unlockState;
            // Builds a new snapshot from the current data so each unlock category can be compared
            // with the previous activation.
            UnlockState currUnlockState = new UnlockState();
            
            // 상태전이 확인
            // - Hero 스킬 잠금해제
            for (int i = 0; i < currUnlockState._hero2SkillCodes.Count; i++)
            {
                // Only codes present now but absent before produce a notification. For example,
                // previous {A, B} and current {A, B, C} queue one notice, for C; codes that
                // disappear queue nothing.
                if (!prevUnlockState._hero2SkillCodes.Contains(currUnlockState._hero2SkillCodes[i]))
                {
                    MainFrame._commonUi._notifyBox.AddUnlockNotify(NotifyBox.UnlockNotifyType.Hero2Skill, currUnlockState._hero2SkillCodes[i].ToString());
                }
            }
            
            // - 장비 잠금해제
            for (int i = 0; i < currUnlockState._eqItemIds.Count; i++)
            {
                if (!prevUnlockState._eqItemIds.Contains(currUnlockState._eqItemIds[i]))
                {
                    MainFrame._commonUi._notifyBox.AddUnlockNotify(NotifyBox.UnlockNotifyType.EqItem, currUnlockState._eqItemIds[i].ToString());
                }
            }

            // - 장비 슬롯 잠금해제
            if (currUnlockState._eqItemSlot != prevUnlockState._eqItemSlot)
            {
                // The boolean flags are expected to change only from locked to unlocked, so a
                // change must leave the new value true.
                Util.Assert(currUnlockState._eqItemSlot);
                MainFrame._commonUi._notifyBox.AddUnlockNotify(NotifyBox.UnlockNotifyType.EqItemSlot, string.Empty);
            }

            // - 강화 장비 잠금해제
            for (int i = 0; i < currUnlockState._upgItemIds.Count; i++)
            {
                if (!prevUnlockState._upgItemIds.Contains(currUnlockState._upgItemIds[i]))
                {
                    MainFrame._commonUi._notifyBox.AddUnlockNotify(NotifyBox.UnlockNotifyType.UpgItem, currUnlockState._upgItemIds[i].ToString());
                }
            }

            // - 배틀 로컬 버프 잠금해제
            if (currUnlockState._battleLocalBuff != prevUnlockState._battleLocalBuff)
            {
                Util.Assert(currUnlockState._battleLocalBuff);
                MainFrame._commonUi._notifyBox.AddUnlockNotify(NotifyBox.UnlockNotifyType.BattleLocalBuff, string.Empty);
            }

            // - 강화장비 버튼
            if (currUnlockState._preUpgItem != prevUnlockState._preUpgItem)
            {
                Util.Assert(currUnlockState._preUpgItem);
                MainFrame._commonUi._notifyBox.AddUnlockNotify(NotifyBox.UnlockNotifyType.PreUpgItem, string.Empty);
            }

            // - 이동 페이즈
            if (currUnlockState._movePhase != prevUnlockState._movePhase)
            {
                Util.Assert(currUnlockState._movePhase);
                MainFrame._commonUi._notifyBox.AddUnlockNotify(NotifyBox.UnlockNotifyType.MovePhase, string.Empty);
            }

            // - 무한모드
            if (currUnlockState._infiniteMode != prevUnlockState._infiniteMode)
            {
                Util.Assert(currUnlockState._infiniteMode);
                MainFrame._commonUi._notifyBox.AddUnlockNotify(NotifyBox.UnlockNotifyType.InfiniteMode, string.Empty);
            }

            // - 아티팩트
            if (currUnlockState._artefact != prevUnlockState._artefact)
            {
                Util.Assert(currUnlockState._artefact);
                Util.Assert(false);
                MainFrame._commonUi._notifyBox.AddUnlockNotify(NotifyBox.UnlockNotifyType.Artefact, string.Empty);
            }
            
            // Replacing the snapshot here makes the next activation report only unlocks that
            // happen after this point.
            _unlockState = currUnlockState;
        }
        
        // The first entry goes to Title; later returns to the lobby go straight to BattlePrepare.
        SetPage(isFirstEntry ? Page.Title : Page.BattlePrepare);
        
        MainFrame._soundMgr.PlayBgm(SoundMgr.BgmType.Lobby);
    }

    public void Deactivate()
    {
        // The root is hidden before the page is cleared, and the page's own Deactivate still runs
        // inside SetPage.
        _tr.gameObject.SetActive(false);
        
        // Resetting to Invalid deactivates the current page. It also lets the next Activate's
        // SetPage(Title or BattlePrepare) pass the assert that the new page differs from the
        // current one.
        SetPage(Page.Invalid);

        MainFrame._soundMgr.StopBgm();
    }

    /// <summary>
    /// Asserts that the page actually changes, records the old page, then deactivates the old page
    /// before activating the new one. Setting and Shop hide the hero info in Activate and show it
    /// again in Deactivate. Because of this order, going from Shop to Setting ends with hero info
    /// hidden, as it should.
    /// </summary>
    public void SetPage(Page newPage)
    {
        Page curPage = _curPage;

        Util.Assert(newPage != curPage);
        
        _prevpage = curPage;
        _curPage = newPage;
        
        // 비활성화
        switch (curPage)
        {
        case Page.Title:
            _titlePage.Deactivate();
            break;
        
        case Page.Shop:
            _shopPage.Deactivate();
            break;
        
        case Page.Setting:
            _settingPage.Deactivate();
            break;

        case Page.BattlePrepare:
            _battlePreparePage.Deactivate();
            break;

        case Page.Skill:
            _skillPage.Deactivate();
            break;
        
        case Page.EqItem:
            _eqItemPage.Deactivate();
            break;
        
        case Page.StageSelect:
            _stageSelectPage.Deactivate();
            break;
        
        case Page.Invalid:
            break;

        // Reached only by a value outside the declared enum members.
        default:
            Util.Assert(false);
            break;
        }

        // 활성화
        switch (newPage)
        {
        case Page.Title:
            _titlePage.Activate();
            break;
        
        case Page.Shop:
            _shopPage.Activate();
            break;
        
        case Page.Setting:
            _settingPage.Activate();
            break;

        case Page.BattlePrepare:
            _battlePreparePage.Activate();
            break;

        case Page.Skill:
            _skillPage.Activate();
            break;

        case Page.EqItem:
            _eqItemPage.Activate();
            break;
        
        case Page.StageSelect:
            _stageSelectPage.Activate();
            break;
        
        case Page.Invalid:
            break;
        
        default:
            Util.Assert(false);
            break;
        }
    }

    public void Update()
    {
        // Per-frame work goes only to the current page; while Invalid, no page updates.
        switch (_curPage)
        {
        case Page.Title:
            _titlePage.Update();
            break;
        
        case Page.Shop:
            _shopPage.Update();
            break;
        
        case Page.Setting:
            _settingPage.Update();
            break;

        case Page.BattlePrepare:
            _battlePreparePage.Update();
            break;

        case Page.Skill:
            _skillPage.Update();
            break;
        
        case Page.EqItem:
            _eqItemPage.Update();
            break;
        
        case Page.StageSelect:
            _stageSelectPage.Update();
            break;
        
        case Page.Invalid:
            break;
        
        default:
            Util.Assert(false);
            break;
        }
    }

    public void HandleSecPass()
    {
        // Forwarded only to the current page; other pages receive nothing while inactive.
        switch (_curPage)
        {
        case Page.Title:
            _titlePage.HandleSecPass();
            break;
        
        case Page.Shop:
            _shopPage.HandleSecPass();
            break;
        
        case Page.Setting:
            _settingPage.HandleSecPass();
            break;

        case Page.BattlePrepare:
            _battlePreparePage.HandleSecPass();
            break;

        case Page.Skill:
            _skillPage.HandleSecPass();
            break;

        case Page.EqItem:
            _eqItemPage.HandleSecPass();
            break;

        case Page.StageSelect:
            _stageSelectPage.HandleSecPass();
            break;
        
        case Page.Invalid:
            break;
        
        default:
            Util.Assert(false);
            break;
        }
    }

    public void OnClick(Transform uiButtonTr)
    {
        // The clicked button's transform goes unchanged to the current page, which decides what to
        // do by the button's name.
        switch (_curPage)
        {
        case Page.Title:
            _titlePage.OnClick(uiButtonTr);
            break;
        
        case Page.Shop:
            _shopPage.OnClick(uiButtonTr);
            break;
        
        case Page.Setting:
            _settingPage.OnClick(uiButtonTr);
            break;

        case Page.BattlePrepare:
            _battlePreparePage.OnClick(uiButtonTr);
            break;

        case Page.Skill:
            _skillPage.OnClick(uiButtonTr);
            break;

        case Page.EqItem:
            _eqItemPage.OnClick(uiButtonTr);
            break;

        case Page.StageSelect:
            _stageSelectPage.OnClick(uiButtonTr);
            break;
        
        case Page.Invalid:
            break;
        
        default:
            Util.Assert(false);
            break;
        }
    }

    /// <summary>
    /// Empty body, so progress-bar changes in the lobby have no effect here.
    /// </summary>
    public void OnChange_ProgressBar(Transform uiControlTr)
    {
    }
}
