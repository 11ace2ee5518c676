/*
 * Shows a horizontally scrolling list of stages 0 through Const.INFINITY_STAGE_NO, with lock,
 * clear and reward state, and starts a battle for the selected stage. Only a small pool of visual
 * objects exists, sized to the screen width plus three. Whenever Update sees the list's x change,
 * RefreshItems re-binds that pool to the window of stages around the scroll position. SetCurItem
 * changes the selection and can slide that stage to the centre; drags arrive through
 * HandleItemIconListScroll and taps through OnClick. Init must run first, because it measures
 * spacing from the sample object and builds both the pool and the stage list.
 */
using UnityEngine;

public class StageSelectPage
{
    public bool _isActive = false;
    Transform _tr;

    /// <summary>
    /// Extra gap added to the sample's width to get _itemInterval.
    /// </summary>
    const float kItemGap = 10f;
    /// <summary>
    /// Distance between stage slots, set in Init; stage index i sits at x = _itemInterval * i, and
    /// centring it moves the list to -_itemInterval * i.
    /// </summary>
    float _itemInterval = 0f;
    Transform _itemListTr;
    ScrollSensor _itemListScrollSensor;
    /// <summary>
    /// The list slide in progress, or null; while it is set, drag input is ignored.
    /// </summary>
    SinTransition_Vector3 _listTrLocalPosTransition;

    int _curItemIdx = 0;

    /// <summary>
    /// List x at the last refresh. Update compares against it so the pool is re-bound only after
    /// the list has actually moved.
    /// </summary>
    float _prevItemListTrLocalPosX = 0f;

    /// <summary>
    /// A pooled visual; _itemIdx records which stage index it shows now, so a tapped object can be
    /// mapped back to its stage.
    /// </summary>
    class ItemRes
    {
        public Transform _tr;
        public int _itemIdx = -1;
    }
    System.Collections.Generic.List<ItemRes> _itemResPool = new System.Collections.Generic.List<ItemRes>();

    /// <summary>
    /// One entry per stage; as built in Init, its index in _itemList equals its stage number.
    /// </summary>
    class Item
    {
        public int _stageNo = -1;
    }
    System.Collections.Generic.List<Item> _itemList = new System.Collections.Generic.List<Item>();

    public void
    Init()
    {
        _tr = MainFrame._lobby._tr.Find("StageSelect");
        _tr.gameObject.SetActive(false);

        _itemListTr = _tr.Find("ItemList");
        // Starts the list at x = 0 with stage 0 centred; RefreshItems asserts that x never goes
        // positive.
        _itemListTr.localPosition = new Vector3(0f, _itemListTr.localPosition.y, 0f);
        _itemListScrollSensor = new ScrollSensor();
        _itemListScrollSensor.Init(_tr.Find("ItemListScrollArea").GetComponent<BoxCollider>(), HandleItemIconListScroll);

        // The sample stays hidden as a template, and its first child is what gets cloned.
        _itemListTr.Find("Sample").gameObject.SetActive(false);
        var sampleTr = _itemListTr.Find("Sample").GetChild(0);
        sampleTr.Find("Frame").gameObject.SetActive(false);

        var bgDepth = _tr.Find("Bg").GetComponent<UISprite>().depth;
        // Applied to the template before cloning, so every clone inherits the adjusted reward icon
        // depths.
        Util.ApplyBaseDepth(sampleTr.Find("Reward/EqItemIcon"), bgDepth);
        Util.ApplyBaseDepth(sampleTr.Find("Reward/UpgItemIcon"), bgDepth);
        Util.ApplyBaseDepth(sampleTr.Find("Reward/SkillIcon"), bgDepth);

        // For example, a sample 200 wide gives an interval of 210.
        _itemInterval = sampleTr.GetComponent<UISprite>().width + kItemGap;

        const float scrSize_x = Config._nguiScreenPixelWidth;
        // Enough objects to cover the screen plus three spares; a 1280-wide screen with interval
        // 210 gives 6 + 3 = 9.
        var itemCnt = (int)(scrSize_x / _itemInterval) + 3;
        for (var i = 0; i < itemCnt; ++i)
        {
            var newGo = GameObject.Instantiate(sampleTr.gameObject, _itemListTr);
            // Every clone has the same name, Stage, so OnClick finds the tapped one by comparing
            // transforms against the pool.
            newGo.name = "Stage";
            newGo.GetComponent<UIButton>().tweenTarget = null;

            var itemRes = new ItemRes();
            itemRes._tr = newGo.transform;

            _itemResPool.Add(itemRes);
        }

        // The bound is inclusive, giving one item per stage from 0 through INFINITY_STAGE_NO.
        for (var i = 0; i <= Const.INFINITY_STAGE_NO; ++i)
        {
            var item = new Item();
            item._stageNo = i;
            _itemList.Add(item);
        }
    }

    public void
    Activate()
    {
        _isActive = true;
        _tr.gameObject.SetActive(true);

        // Selects the stage the user is currently trying, and falls back to index 0 if no stage
        // matches.
        var tryingStageNo = 0;
        var autoRestartCnt = 0;
        MainFrame._userData.GetTryingStageData(out tryingStageNo, out autoRestartCnt);
        var curItemIdx = 0;
        for (var i = 0; i < _itemList.Count; ++i)
        {
            if (_itemList[i]._stageNo == tryingStageNo)
            {
                curItemIdx = i;
                break;
            }
        }

        SetCurItem(curItemIdx);
        RefreshItems();

        // Records x now, so Update re-binds the pool only once the slide begun by SetCurItem
        // starts moving the list.
        _prevItemListTrLocalPosX = _itemListTr.localPosition.x;
    }
    public void
    Deactivate()
    {
        _isActive = false;
        _tr.gameObject.SetActive(false);
    }

    void
    RefreshItems()
    {
        // Requires more stages than pooled objects; otherwise the window computed below could
        // begin at a negative index.
        Util.Assert(_itemList.Count > _itemResPool.Count);

        var curItemListTrLocalPosX = _itemListTr.localPosition.x;
        Util.Assert(curItemListTrLocalPosX <= 0f);
        // Stage index at the list's current offset; x = -630 with interval 210 gives index 3.
        var curFirstItemIdx = (int)(Mathf.Abs(curItemListTrLocalPosX) / _itemInterval);
        // Centres the window on that index, half a pool to each side, and clamps it to both ends.
        // A pool of 9 at index 3 starts at max(0, 3 - 4) = 0; near the end it starts at count -
        // pool.
        var startItemIdx = Util.MinMax(0, curFirstItemIdx - _itemResPool.Count / 2, _itemList.Count - _itemResPool.Count);

        for (var i = 0; i < _itemResPool.Count; ++i)
        {
            var itemIdx = startItemIdx + i;
            // Pool slot i shows stage startItemIdx + i, so the same objects cycle through the
            // stages as the list scrolls.
            SetItemRes(_itemResPool[i], _itemList[itemIdx], itemIdx);
        }
    }

    void
    SetItemRes(ItemRes itemRes, Item item, int itemIdx)
    {
        // Places the object at its stage's slot in list space, so pooled objects move as the
        // window shifts.
        itemRes._tr.localPosition = new Vector3(_itemInterval * itemIdx, 0f, 0f);
        itemRes._itemIdx = itemIdx;
        // Stages other than the current one are drawn at alpha 170/255.
        itemRes._tr.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, itemIdx == _curItemIdx ? 1f : 170f / 255f);

        itemRes._tr.Find("Lock").gameObject.SetActive(!Unlock.IsStageUnlocked(item._stageNo));

        var nameStr = item._stageNo.ToString();
        // Stage 0 and the infinite stage get fixed captions; every other stage shows its number.
        if (item._stageNo == 0)
        {
            nameStr = "PLAY GUIDE";
        }
        else if (item._stageNo == Const.INFINITY_STAGE_NO)
        {
            nameStr = "INFINITE";
        }
        itemRes._tr.Find("Name").GetComponent<UILabel>().text = nameStr;

        var rewardTr = itemRes._tr.Find("Reward");
        // Every reward child and the clear icon are hidden first, because a pooled object may
        // still show another stage's reward.
        for (var i = 0; i < rewardTr.childCount; ++i)
        {
            rewardTr.GetChild(i).gameObject.SetActive(false);
        }
        itemRes._tr.Find("ClearIcon").gameObject.SetActive(false);
        var curClearStageNo = MainFrame._userData.GetClearStageNo();
        // Stages up to the cleared number show only the clear icon. Other finite stages show the
        // first reward that applies, in this order: skill, equipment, upgrade item, three feature
        // unlocks, gems, then gold.
        if (item._stageNo <= curClearStageNo)
        {
            itemRes._tr.Find("ClearIcon").gameObject.SetActive(true);
        }
        else if(item._stageNo < Const.INFINITY_STAGE_NO)
        {
            rewardTr.Find("Label").gameObject.SetActive(true);
            if (ClearReward.GetUnlockSkillCode(item._stageNo) > 0)
            {
                rewardTr.Find("Label").GetComponent<UILabel>().text = Db.GetLanguageStr("unlock");
                rewardTr.Find("SkillIcon").gameObject.SetActive(true);
                var skillIcon = rewardTr.Find("SkillIcon").GetComponent<SkillIcon>();
                skillIcon.Clear();
                skillIcon.SetIcon(ClearReward.GetUnlockSkillCode(item._stageNo));
            }
            else if (ClearReward.GetUnlockEqItemId(item._stageNo) != 0)
            {
                rewardTr.Find("Label").GetComponent<UILabel>().text = Db.GetLanguageStr("unlock");
                rewardTr.Find("EqItemIcon").gameObject.SetActive(true);
                var eqItemIcon = rewardTr.Find("EqItemIcon").GetComponent<EqItemIcon>();
                eqItemIcon.Clear();
                eqItemIcon.SetIcon(EqItemIcon.IconType.EqItem, ClearReward.GetUnlockEqItemId(item._stageNo).ToString());
            }
            else if (ClearReward.GetUnlockUpgItemId(item._stageNo) != 0)
            {
                rewardTr.Find("Label").GetComponent<UILabel>().text = Db.GetLanguageStr("unlock");
                rewardTr.Find("UpgItemIcon").gameObject.SetActive(true);
                var upgItemIcon = rewardTr.Find("UpgItemIcon").GetComponent<UpgItemIcon>();
                upgItemIcon.Clear();
                upgItemIcon.SetIcon(ClearReward.GetUnlockUpgItemId(item._stageNo));
            }
            else if (ClearReward._battleLocalBuffUnlockClearStageNo == item._stageNo)
            {
                rewardTr.Find("Label").GetComponent<UILabel>().text = Db.GetLanguageStr("unlock");
                rewardTr.Find("LocalBuffDropItem").gameObject.SetActive(true);
            }
            else if (ClearReward._movePhaseUnlockClearStageNo == item._stageNo)
            {
                rewardTr.Find("Label").GetComponent<UILabel>().text = Db.GetLanguageStr("unlock");
                rewardTr.Find("MovePhase").gameObject.SetActive(true);
            }
            else if (ClearReward._preUpgItemUnlockClearStageNo == item._stageNo)
            {
                rewardTr.Find("Label").GetComponent<UILabel>().text = Db.GetLanguageStr("unlock");
                rewardTr.Find("PreUpgItem").gameObject.SetActive(true);
            }
            else if (ClearReward.GetRewardGem(item._stageNo) > 0)
            {
                rewardTr.Find("Label").GetComponent<UILabel>().text = Db.GetLanguageStr("reward");
                rewardTr.Find("Gem").gameObject.SetActive(true);
                rewardTr.Find("Gem/Label").GetComponent<UILabel>().text = ClearReward.GetRewardGem(item._stageNo).ToString();
            }
            else if (ClearReward.GetRewardGold(item._stageNo) > 0)
            {
                rewardTr.Find("Label").GetComponent<UILabel>().text = Db.GetLanguageStr("reward");
                rewardTr.Find("Gold").gameObject.SetActive(true);
                rewardTr.Find("Gold/Label").GetComponent<UILabel>().text = ClearReward.GetRewardGold(item._stageNo).ToString();
            }
            else
            {
                // The assert requires every uncleared finite stage to have one of the rewards
                // above.
                Util.Assert(item._stageNo == Const.INFINITY_STAGE_NO);
            }
        }
        else
        {
            // The remaining case is the uncleared infinite stage, which shows no reward.
            Util.Assert(item._stageNo == Const.INFINITY_STAGE_NO);
        }
    }

    /// <summary>
    /// Sets the current stage and re-binds the pool so the highlight follows. With
    /// moveItemToCenter, it starts a 0.2-second slide to x = -_itemInterval * itemIdx.
    /// </summary>
    void
    SetCurItem(int itemIdx, bool moveItemToCenter = true)
    {
        _curItemIdx = itemIdx;

        if (moveItemToCenter == true)
        {
            var prevPos = _itemListTr.localPosition;
            var targetPos = new Vector3(-_itemInterval * _curItemIdx, prevPos.y, 0f);
            _listTrLocalPosTransition = new SinTransition_Vector3(Time.time, Time.time + 0.2f, prevPos, targetPos, Mathf.PI * 0.5f);
        }

        RefreshItems();
    }

    public void
    Update()
    {
        _itemListScrollSensor.Update();

        if (_listTrLocalPosTransition != null)
        {
            // Samples the slide at the current time and clears it when it ends, which re-enables
            // dragging.
            _itemListTr.localPosition = _listTrLocalPosTransition.CalcValue(Time.time);
            if (_listTrLocalPosTransition.IsEnd(Time.time) == true)
            {
                _listTrLocalPosTransition = null;
            }
        }

        // Any change in x, whether from a slide or a drag, re-binds the pool, so stages stream in
        // as the list scrolls.
        if (_itemListTr.localPosition.x != _prevItemListTrLocalPosX)
        {
            RefreshItems();
            _prevItemListTrLocalPosX = _itemListTr.localPosition.x;
        }
    }

    void
    HandleItemIconListScroll(TouchPhase touchPhase, Vector3 deltaPosition)
    {
        // Drags are dropped while a slide plays, so the two never fight over the list position.
        if (_listTrLocalPosTransition != null)
        {
            return;
        }

        switch (touchPhase)
        {
            case TouchPhase.Began:
                break;
            case TouchPhase.Moved:
                {
                    {
                        // Clamps x between the last stage centred and the first stage centred, at
                        // 0.
                        var minX = -_itemInterval * (_itemList.Count - 1);
                        var maxX = 0f;

                        var prevPos = _itemListTr.localPosition;
                        prevPos.x = Util.MinMax(minX, prevPos.x + deltaPosition.x, maxX);
                        _itemListTr.localPosition = prevPos;
                    }

                    // Every closer candidate narrows centerPosX, so the loop ends on the stage
                    // nearest the list's x rather than the first closer one.
                    var centerPosX = -_itemInterval * _curItemIdx;
                    for (var i = 0; i < _itemList.Count; ++i)
                    {
                        var posX = -_itemInterval * i;
                        if (i != _curItemIdx && Mathf.Abs(posX - _itemListTr.localPosition.x) < Mathf.Abs(centerPosX - _itemListTr.localPosition.x))
                        {
                            // No slide while dragging; release (Ended) re-centres on whatever
                            // became current. The search goes on for a nearer one.
                            SetCurItem(i, false);
                            centerPosX = posX;
                        }
                    }
                }
                break;
            case TouchPhase.Ended:
                // On release, slides whichever stage is current into the centre.
                SetCurItem(_curItemIdx);
                break;
            default:
                // Began needs no work; any other phase trips the assert.
                Util.Assert(false);
                break;
        }
    }

    public void 
    HandleSecPass()
    {
    }

    public void
    OnClick(Transform uiButtonTr)
    {
        switch(uiButtonTr.gameObject.name)
        {
            case "Stage":
                // Maps the tapped clone back to its stage through the index the pool recorded in
                // SetItemRes.
                for (var i = 0; i < _itemResPool.Count; ++i)
                {
                    if (_itemResPool[i]._tr == uiButtonTr)
                    {
                        SetCurItem(_itemResPool[i]._itemIdx);
                        break;
                    }
                }
                break;
            case "Bn_StartBattle":
                {
                    // Starts a battle only for an unlocked stage, and a locked one does nothing.
                    // The stage number is stored on the battle before the state switches.
                    var stageNo = _itemList[_curItemIdx]._stageNo;
                    var unlockedThisStage = Unlock.IsStageUnlocked(stageNo);
                    if (unlockedThisStage == true)
                    {
                        MainFrame._battle._stageNo = stageNo;
                        MainFrame.SetState(MainFrame.State.Battle);
                    }
                }
                break;
            case "Bn_CloseStageSelect":
                MainFrame._lobby.SetPage(Lobby.Page.BattlePrepare);
                break;
        }
    }
}
