/*
 * Shows a horizontally scrolling row of skill icons taken from SkillId._hero2SkillIdArray, with a
 * detail panel and a gem-priced level-up button for the current icon. Init creates the scroll
 * sensor and fills _skillIdList once. Activate and each level-up rebuild the icons through
 * RefreshItemIcons. ShowItemInfo moves _curItemIdx, dims the other icons and starts a short slide
 * that Update plays each frame. Drags arrive through HandleItemIconListScroll and taps through
 * OnClick, and both end in ShowItemInfo; Init must run before any other member, since later calls
 * read the transforms it looks up.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillPage
{
    /// <summary>
    /// Public flag that Activate and Deactivate keep in step with the active state of the page
    /// root.
    /// </summary>
    public bool _isActive = false;
    Transform _tr;

    /// <summary>
    /// Spacing in local units between icons: icon i sits at x = 150 * i, and centring it moves the
    /// list to x = -150 * i.
    /// </summary>
    const float _itemIconInterval = 150f;
    Transform _itemIconListTr;
    ScrollSensor _itemIconListScrollSensor;
    /// <summary>
    /// The list slide in progress, or null when there is none; while it is non-null, drag input is
    /// ignored.
    /// </summary>
    SinTransition_Vector3 _listTrLocalPosTransition;

    /// <summary>
    /// Index into _skillIdList of the skill shown in the panel; only ShowItemInfo changes it.
    /// </summary>
    int _curItemIdx = 0;
    /// <summary>
    /// Skill ids in display order; index i matches the icon object named ItemIcon_i.
    /// </summary>
    List<int> _skillIdList = new List<int>();

    public void
    Init()
    {
        // Looks up the page under the lobby root and hides it until Activate.
        _tr = MainFrame._lobby._tr.Find("Skill");
        _tr.gameObject.SetActive(false);

        _itemIconListTr = _tr.Find("ItemList");
        _itemIconListScrollSensor = new ScrollSensor();
        // Scroll events over this collider are routed to HandleItemIconListScroll, and Update
        // polls the sensor.
        _itemIconListScrollSensor.Init(_tr.Find("ItemListScrollArea").GetComponent<BoxCollider>(), HandleItemIconListScroll);

        // Filled once, so list order, and therefore icon index, follows the array order.
        for (var i = 0; i < SkillId._hero2SkillIdArray.Length; ++i)
        {
            _skillIdList.Add(SkillId._hero2SkillIdArray[i]);
        }

        // Builds the icons now so they already exist when ShowItemInfo finds them by name.
        RefreshItemIcons();
    }

    void 
    RefreshItemIcons()
    {
        for (var i = 0; i < _skillIdList.Count; ++i)
        {
            var skillCode = _skillIdList[i];
            var skillType = Db.GetStr(Table.Name.skill, skillCode.ToString(), "type");

            // Icons are found by name and created only the first time, so later calls reuse the
            // same objects and only refresh their content.
            var itemIconTr = _itemIconListTr.Find(string.Format("ItemIcon_{0}", i));
            if (itemIconTr == null)
            {
                // New icons are cloned from a shared template under the UI root and placed at x =
                // _itemIconInterval * i; for i = 2 that is x = 300.
                var originTr = MainFrame._uiRootTr.Find("UI/Prefabs/Icons/SkillIcon");
                var originGo = originTr.gameObject;
                var itemIconGo = GameObject.Instantiate(originGo, _itemIconListTr);
                itemIconGo.SetActive(true);
                itemIconTr = itemIconGo.transform;
                itemIconTr.GetComponent<UIButton>().tweenTarget = null;
                // This name is the key used here, in ShowItemInfo, and in OnClick, which parses
                // the index back out of it.
                itemIconGo.name = string.Format("ItemIcon_{0}", i);
                itemIconTr.localPosition = new Vector3(_itemIconInterval * i, 0f, 0f);
            }
            var skillIcon = itemIconTr.GetComponent<SkillIcon>();
            // Cleared before filling so that state from an earlier refresh, such as a lock, does
            // not linger on a reused icon.
            skillIcon.Clear();
            skillIcon.SetIcon(skillCode);

            var unlocked = Unlock.IsSkillUnlocked(skillCode);
            if (unlocked == true)
            {
                var topLabel = string.Empty;
                // Unlocked icons get a one-letter badge for the three known hero skill ids; any
                // other id trips the assert and keeps an empty label.
                switch(skillCode)
                {
                    case SkillId.Hero2_A:
                        topLabel = "A";
                        break;
                    case SkillId.Hero2_B:
                        topLabel = "B";
                        break;
                    case SkillId.Hero2_C:
                        topLabel = "C";
                        break;
                    default:
                        Util.Assert(false);
                        break;
                }
                skillIcon.SetTopLabel(topLabel);

                // Unlocked icons also show the user's current level; locked ones show only the
                // lock.
                var lv = MainFrame._userData.GetSkillLv(skillCode);
                skillIcon.SetLv(lv );
            }
            else
            {
                skillIcon.SetLock(true);
            }
        }
    }

    public void
    Activate()
    {
        _isActive = true;
        _tr.gameObject.SetActive(true);

        // Refreshes the shared hero info, rebuilds the icons for current unlocks and levels, then
        // always selects the first skill and slides back to it.
        MainFrame._commonUi.RefreshHeroInfo();

        RefreshItemIcons();
        ShowItemInfo(0);
    }
    public void 
    Deactivate()
    {
        _isActive = false;
        _tr.gameObject.SetActive(false);
    }

    public void
    Update()
    {
        // Polling may call HandleItemIconListScroll, which moves the list directly unless a slide
        // is playing.
        _itemIconListScrollSensor.Update();

        if (_listTrLocalPosTransition != null)
        {
            // Samples the slide at the current time. Once IsEnd reports done, the field is
            // cleared, and that re-enables dragging.
            _itemIconListTr.localPosition = _listTrLocalPosTransition.CalcValue(Time.time);
            if (_listTrLocalPosTransition.IsEnd(Time.time) == true)
            {
                _listTrLocalPosTransition = null;
            }
        }
    }

    public void 
    HandleSecPass()
    {
    }

    /// <summary>
    /// Makes itemIdx current and fills the panel. With moveIconToCenter, a 0.2-second slide brings
    /// that icon to x = 0; drags pass false so that the list keeps following the finger.
    /// </summary>
    void
    ShowItemInfo(int itemIdx, bool moveIconToCenter = true)
    {
        _curItemIdx = itemIdx;

        var skillId = _skillIdList[_curItemIdx];
        var curLv = MainFrame._userData.GetSkillLv(skillId);
        var skillTypeStr = Db.GetStr(Table.Name.skill, skillId.ToString(), "type");

        // Attribute rows are keyed as skill id * 100 + level, so skill 12 at level 3 reads row
        // 1203 now and row 1204 for the next level.
        var skillAttrId = (skillId * 100) + curLv;
        var nextSkillAttrId = (skillId * 100) + (curLv + 1);

        if (moveIconToCenter == true)
        {
            var prevPos = _itemIconListTr.localPosition;
            // Target x is -150 * index, so index 2 slides to x = -300; y is kept and z is set to
            // 0.
            var targetPos = new Vector3(-_itemIconInterval * _curItemIdx, prevPos.y, 0f);
            _listTrLocalPosTransition = new SinTransition_Vector3(Time.time, Time.time + 0.2f, prevPos, targetPos, Mathf.PI * 0.5f);
        }

        for (var i = 0; i < _skillIdList.Count; ++i)
        {
            var itemIconTr = _itemIconListTr.Find(string.Format("ItemIcon_{0}", i));
            // The current icon is fully opaque and the others are drawn at alpha 70/255.
            itemIconTr.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, i == _curItemIdx ? 1f : 70f / 255f);
        }

        var nameStr = Db.GetStr(Table.Name.skill, skillId.ToString(), "name_" + MainFrame._userData._languageCode);
        _tr.Find("ItemInfo/Name").GetComponent<UILabel>().text = nameStr;

        var desc = Db.GetStr(Table.Name.skill, skillId.ToString(), "desc_" + MainFrame._userData._languageCode);
        // At level 0 only the plain description is shown. From level 1, the attribute text for the
        // current level is appended with ATTR_0 to ATTR_2 replaced by that row's values.
        if (curLv >= 1)
        {
            var attrDesc = Db.GetStr(Table.Name.skill, skillId.ToString(), "attr_desc_" + MainFrame._userData._languageCode);
            attrDesc = attrDesc.Replace("ATTR_0", Db.GetStr(Table.Name.skill_attr, skillAttrId.ToString(), "attr_0"));
            attrDesc = attrDesc.Replace("ATTR_1", Db.GetStr(Table.Name.skill_attr, skillAttrId.ToString(), "attr_1"));
            attrDesc = attrDesc.Replace("ATTR_2", Db.GetStr(Table.Name.skill_attr, skillAttrId.ToString(), "attr_2"));

            desc += "\n";
            desc += attrDesc;
        }
        _tr.Find("ItemInfo/Desc").GetComponent<UILabel>().text = desc;

        // BnSkillLvUp
        var bnLvUpTr = _tr.Find("Bn_LvUpSkill_PayGem");
        // Shown only for an unlocked skill whose next-level attribute row exists, so a skill at
        // its last level has no button.
        if (Unlock.IsSkillUnlocked(skillId) == true && Db.IsExist(Table.Name.skill_attr, nextSkillAttrId.ToString()))
        {
            bnLvUpTr.gameObject.SetActive(true);

            // The cost depends only on the current level, and the caption previews the next
            // level's attribute text.
            var diaNum = Price.GetSkillLvUpCostGem(curLv);
            bnLvUpTr.Find("Dia/Dia").GetComponent<UILabel>().text = diaNum.ToString();

            var nextAttrDesc = Db.GetStr(Table.Name.skill, skillId.ToString(), "attr_desc_" + MainFrame._userData._languageCode);
            nextAttrDesc = nextAttrDesc.Replace("ATTR_0", Db.GetStr(Table.Name.skill_attr, nextSkillAttrId.ToString(), "attr_0"));
            nextAttrDesc = nextAttrDesc.Replace("ATTR_1", Db.GetStr(Table.Name.skill_attr, nextSkillAttrId.ToString(), "attr_1"));
            nextAttrDesc = nextAttrDesc.Replace("ATTR_2", Db.GetStr(Table.Name.skill_attr, nextSkillAttrId.ToString(), "attr_2"));

            bnLvUpTr.Find("Label").GetComponent<UILabel>().text = string.Format("{0} {1}", Db.GetLanguageStr("level_up"), nextAttrDesc);
        }
        else
        {
            bnLvUpTr.gameObject.SetActive(false);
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
                        // Clamps x between the last icon centred, -150 * (count - 1), and the
                        // first icon centred, 0; with three skills that range is -300 to 0.
                        var minX = -_itemIconInterval * (_skillIdList.Count - 1);
                        var maxX = 0f;

                        var prevPos = _itemIconListTr.localPosition;
                        prevPos.x = Util.MinMax(minX, prevPos.x + deltaPosition.x, maxX);
                        _itemIconListTr.localPosition = prevPos;
                    }

                    // After the move, the lowest-index other icon that is now closer to x than the
                    // current one becomes current, without a slide, and the loop stops there.
                    var centerPosX = -_itemIconInterval * _curItemIdx;
                    for (var i = 0; i < _skillIdList.Count; ++i)
                    {
                        var posX = -_itemIconInterval * i;
                        if (i != _curItemIdx && Mathf.Abs(posX - _itemIconListTr.localPosition.x) < Mathf.Abs(centerPosX - _itemIconListTr.localPosition.x))
                        {
                            ShowItemInfo(i, false);
                            break;
                        }
                    }
                }
                break;
            case TouchPhase.Ended:
                // On release, slides whichever icon is current into the centre.
                ShowItemInfo(_curItemIdx);
                break;
            default:
                // Began needs no work; any other phase, such as Stationary or Canceled, trips the
                // assert.
                Util.Assert(false);
                break;
        }
    }

    public void
    OnClick(Transform uiButtonTr)
    {
        switch(uiButtonTr.gameObject.name)
        {
            case "Bn_LvUpSkill_PayGem":
                {
                    var skillId = _skillIdList[_curItemIdx];
                    var curLv = MainFrame._userData.GetSkillLv(skillId);
                    var skillTypeStr = Db.GetStr(Table.Name.skill, skillId.ToString(), "type");

                    var lvUpDiaNum = Price.GetSkillLvUpCostGem(curLv);
                    // Levels up only when the gem balance covers the cost; the level is raised
                    // first, then the gems are consumed.
                    if (MainFrame._userData.GetCurGem() >= lvUpDiaNum)
                    {
                        MainFrame._userData.AddSkillLv(skillId);
                        MainFrame._userData.ConsumeGem(lvUpDiaNum, UserData.ConsumeGemType.SkillLvUp);

                        MainFrame._commonUi.ShowDisappearCenterMsg(Db.GetLanguageStr("skill_levelup_result"), 50, 3f);

                        MainFrame._soundMgr.PlayFx(SoundMgr.FxType.BuffApply);
                    }
                    else
                    {
                        var str = Db.GetStr(Table.Name.str, "not_enough_gems", "str_" + MainFrame._userData._languageCode);
                        MainFrame._commonUi.ShowDisappearCenterMsg(str, 50, 3f);
                    }

                    // Runs on both success and failure, so money, hero info, the panel and the
                    // icon levels match user data afterwards, without re-sliding the list.
                    MainFrame._commonUi.RefreshMoney();
                    MainFrame._commonUi.RefreshHeroInfo();
                    ShowItemInfo(_curItemIdx, false);
                    RefreshItemIcons();
                }
                break;
            case "Bn_CloseSkill":
                MainFrame._lobby.SetPage(Lobby.Page.BattlePrepare);
                break;

            default:
                if (uiButtonTr.gameObject.name.StartsWith("ItemIcon_") == true)
                {
                    // Icon taps are matched by the ItemIcon_ prefix, and the index is parsed from
                    // the rest of the name that RefreshItemIcons assigned.
                    var idx = int.Parse(uiButtonTr.gameObject.name.Substring("ItemIcon_".Length));
                    ShowItemInfo(idx);
                }
                break;
        }
    }
}
