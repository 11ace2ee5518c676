/*
 * Drives the pre-battle page where the player picks one timed upgrade item to apply to the hero.
 * Activate pauses the battle, drops expired purchases and shows the unlocked items as a horizontal
 * icon strip. Scrolling, icon clicks and purchases change the current and applied item, and
 * RefreshItemIcons and ShowItemInfo redraw the icons and info panel after each change. Deactivate,
 * reached through the start button, adds the applied item's level to the hero's upgrades.
 */
using System.Collections.Generic;
using UnityEngine;
public class PreUpgItemPage {
	public bool _isActive = false;
	Transform _tr;
	/// <summary>
	/// Horizontal distance between icons; centering item i moves the strip to x = -interval*i.
	/// </summary>
	const float _itemIconInterval = 150f;
	Transform _itemIconListTr;
	ScrollSensor _itemIconListScrollSensor;
	/// <summary>
	/// While set, the strip is animating and scroll input is ignored.
	/// </summary>
	SinTransition_Vector3 _listTrLocalPosTransition = null;
	int _curItemIdx = 0;
	List<UpgItemId> _upgItemIdList;
	/// <summary>
	/// At most one item is applied at a time; Invalid means none.
	/// </summary>
	UpgItemId _applyItemId;
	List<UpgItemId> _purchasedUpgItemIdList;

	public void Init() {
		_tr = MainFrame._battle._uiBattleTr.Find("PreUpgItem");
		_tr.gameObject.SetActive(false);
		_itemIconListTr = _tr.Find("ItemList");
		_itemIconListScrollSensor = new ScrollSensor();
		_itemIconListScrollSensor.Init(_tr.Find("ItemListScrollArea").GetComponent<BoxCollider>(), HandleItemIconListScroll);
	}

	public void Activate() {
		_isActive = true;
		_tr.gameObject.SetActive(true);
		MainFrame._commonUi._heroInfoTr.gameObject.SetActive(false);
		if (MainFrame._battle.IsPause() == false) {
			MainFrame._battle.Pause(true);
			Util.Assert(MainFrame._battle.IsPause() == true);
		}
		// Expired items are cleared before the purchased list is read, so they are not shown as
		// owned. The first purchased item, if any, starts as the applied one and the panel opens
		// on it; otherwise it opens on the first unlocked item.
		MainFrame._userData.ClearExpiredPreUpgItems();
		_purchasedUpgItemIdList = MainFrame._userData.GetPreUpgItemIdList();
		_upgItemIdList = Unlock.GetUnlockedUpgItemIdList();
		_applyItemId = (_purchasedUpgItemIdList.Count > 0 ? _purchasedUpgItemIdList[0] : UpgItemId.Invalid);
		RefreshItemIcons();
		ShowItemInfo(_applyItemId != UpgItemId.Invalid ? _upgItemIdList.IndexOf(_applyItemId) : 0);
	}

	public void Deactivate() {
		_isActive = false;
		_tr.gameObject.SetActive(false);
		MainFrame._commonUi._heroInfoTr.gameObject.SetActive(true);
		// The chosen item's level is applied only when leaving the page, so toggling on the page
		// has no effect on the hero until then.
		if (_applyItemId != UpgItemId.Invalid) {
			MainFrame._battleObjMgr._hero._upgradeMgr.AddUpgradeLv(_applyItemId, Price._preUpgItemLv);
			MainFrame._commonUi.RefreshHeroInfo();
		}
		_upgItemIdList = null;
	}

	void RefreshItemIcons() {
		for (int itemIdx = 0; itemIdx < _upgItemIdList.Count; itemIdx++) {
			// Icons are created once per index under the name ItemIcon_<index>, placed 150 units
			// apart, and reused on later refreshes.
			Transform itemIconTr = _itemIconListTr.Find(string.Format("ItemIcon_{0}", itemIdx));
			if (itemIconTr == null) {
				UpgItemIcon newItemIcon = UpgItemIcon.Create(_itemIconListTr, string.Format("ItemIcon_{0}", itemIdx));
				newItemIcon.SetActive(true);
				newItemIcon.SetLocalPos(new Vector3(_itemIconInterval*itemIdx, 0, 0));
				itemIconTr = newItemIcon.transform;
				Util.RegisterUiEventHandler(itemIconTr);
			}
			UpgItemId itemId = _upgItemIdList[itemIdx];
			UpgItemIcon itemIcon = itemIconTr.GetComponent<UpgItemIcon>();
			itemIcon.Clear();
			itemIcon.SetIcon(itemId);
			// The applied icon shows Use; other purchased icons show their remaining time.
			if (itemId == _applyItemId) {
				itemIcon.SetUse(UpgItemIcon.UseType.Use);
			} else {
				itemIcon.SetUse(UpgItemIcon.UseType.NotUse);
				if (_purchasedUpgItemIdList.Contains(itemId)) {
					int remainedSec = MainFrame._userData.GetPreUpgItemRemainedSec(itemId);
					itemIcon.SetTopLabel(Util.MakeMinSecStr(remainedSec));
				}
			}
		}
	}

	void ShowItemInfo(int itemIdx, bool moveIconToCenter=true) {
		_curItemIdx = itemIdx;
		if (moveIconToCenter) {
			Vector3 srcPos = _itemIconListTr.localPosition;
			// Centering item 3 moves the strip to x = -450 over 0.2 s of unscaled time, so it
			// still animates while the battle is paused.
			Vector3 dstPos = new Vector3(-_itemIconInterval*_curItemIdx, srcPos.y, 0f);
			_listTrLocalPosTransition = new SinTransition_Vector3(Time.unscaledTime, Time.unscaledTime + 0.2f, srcPos, dstPos, Mathf.PI/2f);
		}
		for (int i = 0; i < _upgItemIdList.Count; i++) {
			Transform itemIconTr = _itemIconListTr.Find(string.Format("ItemIcon_{0}", i));
			// The current icon is fully opaque and the others use alpha 70/255.
			itemIconTr.GetComponent<UISprite>().color = new Color(1, 1, 1, i == _curItemIdx ? 1 : (70.0f/255.0f));
		}
		_tr.Find("Bn_BuyUpgItem_Pay").gameObject.SetActive(false);
		_tr.Find("Bn_BuyUpgItem_SeeAds").gameObject.SetActive(false);
		_tr.Find("Bn_ToggleApply").gameObject.SetActive(false);
		UpgItemId curItemId = _upgItemIdList[_curItemIdx];
		string name = UpgItemUtil.GetName(curItemId);
		string desc = string.Format("{0} (Lv.{1} +{2}%)", UpgItemUtil.GetDesc(curItemId), Price._preUpgItemLv, UpgItemUtil.GetValue(curItemId, Price._preUpgItemLv));
		_tr.Find("ItemInfo/Name").GetComponent<UILabel>().text = name;
		_tr.Find("ItemInfo/Desc").GetComponent<UILabel>().text = desc;
		// Unowned items show both buy buttons with the gold or gem cost; owned ones show the apply
		// toggle, with the remaining time when applied.
		if (_purchasedUpgItemIdList.Contains(curItemId) == false) {
			_tr.Find("Bn_BuyUpgItem_Pay").gameObject.SetActive(true);
			_tr.Find("Bn_BuyUpgItem_SeeAds").gameObject.SetActive(true);
			Price.CostType costType; int costValue;
			Price.GetPreUpgItemCost(curItemId, out costType, out costValue);
			_tr.Find("Bn_BuyUpgItem_Pay/Gold").gameObject.SetActive(false);
			_tr.Find("Bn_BuyUpgItem_Pay/Dia").gameObject.SetActive(false);
			if (costType == Price.CostType.Gold) {
				_tr.Find("Bn_BuyUpgItem_Pay/Gold").gameObject.SetActive(true);
				_tr.Find("Bn_BuyUpgItem_Pay/Gold/Gold").GetComponent<UILabel>().text = costValue.ToString();
			} else if (costType == Price.CostType.Gem) {
				_tr.Find("Bn_BuyUpgItem_Pay/Dia").gameObject.SetActive(true);
				_tr.Find("Bn_BuyUpgItem_Pay/Dia/Dia").GetComponent<UILabel>().text = costValue.ToString();
			} else {
				Util.Assert(false);
			}
		} else {
			_tr.Find("Bn_ToggleApply").gameObject.SetActive(true);
			if (curItemId == _applyItemId) {
				_tr.Find("Bn_ToggleApply/Use").gameObject.SetActive(true);
				int remainedSec = MainFrame._userData.GetPreUpgItemRemainedSec(curItemId);
				_tr.Find("Bn_ToggleApply/Label").GetComponent<UILabel>().text = Util.MakeMinSecStr(remainedSec);
			} else {
				_tr.Find("Bn_ToggleApply/Use").gameObject.SetActive(false);
				_tr.Find("Bn_ToggleApply/Label").GetComponent<UILabel>().text = Db.GetLanguageStr("apply");
			}
		}
	}

	public void Update() {
		_itemIconListScrollSensor.Update();
		if (_listTrLocalPosTransition != null) {
			_itemIconListTr.localPosition = _listTrLocalPosTransition.CalcValue(Time.unscaledTime);
			if (_listTrLocalPosTransition.IsEnd(Time.unscaledTime)) {
				_listTrLocalPosTransition = null;
			}
		}
	}

	public void HandleSecPass() {
		RefreshItemIcons();
		ShowItemInfo(_curItemIdx, false);
		// Redraws timers without moving the strip, and enables the ad button only when a reward
		// video is ready.
		Util.SetUIButtonEnabled(_tr.Find("Bn_BuyUpgItem_SeeAds"), AdsReward.IsReadyRewardVideo());
	}

	void HandleItemIconListScroll(TouchPhase touchPhase, Vector3 deltaPosition) {
		if (_listTrLocalPosTransition != null) {
			return;
		}
		switch (touchPhase) {
		case TouchPhase.Began: break;
		case TouchPhase.Moved: {
			// The strip can move between 0 and -(n-1)*interval; with 5 items that is -600 to 0.
			float maxScrollDist = -_itemIconInterval*(_upgItemIdList.Count - 1);
			Vector3 newLocalPos = _itemIconListTr.localPosition;
			newLocalPos.x = Util.MinMax(maxScrollDist, newLocalPos.x + deltaPosition.x, 0);
			_itemIconListTr.localPosition = newLocalPos;
			// Switches to the first other item whose center is closer to the strip position than
			// the current item, leaving the strip where the finger put it. On release the strip
			// snaps to the current item.
			float curItemPosX = -_itemIconInterval*_curItemIdx;
			for (int idx = 0; idx < _upgItemIdList.Count; idx++) {
				float itemPosX = -_itemIconInterval*idx;
				if (idx != _curItemIdx && Mathf.Abs(itemPosX - newLocalPos.x) < Mathf.Abs(curItemPosX - newLocalPos.x)) {
					ShowItemInfo(idx, false);
					break;
				}
			}
			break;
		}
		case TouchPhase.Ended: ShowItemInfo(_curItemIdx); break;
		default: Util.Assert(false); break;
		}
	}

	public void OnClick(Transform uiButtonTr) {
		switch (uiButtonTr.gameObject.name) {
		case "Bn_BuyUpgItem_Pay": {
			UpgItemId curItemId = _upgItemIdList[_curItemIdx];
			Price.CostType costType; int costValue;
			Price.GetPreUpgItemCost(curItemId, out costType, out costValue);
			// A purchase needs enough of the cost currency, otherwise the click does nothing. The
			// item gets an expiry of now plus the apply duration in Unix seconds and becomes the
			// applied item.
			if (costType == Price.CostType.Gold && MainFrame._userData.GetCurGold() >= costValue
			||  costType == Price.CostType.Gem && MainFrame._userData.GetCurGem() >= costValue) {
				Util.Assert(MainFrame._userData.GetPreUpgItemIdList().Contains(curItemId) == false);
				MainFrame._userData.AddPreUpgItem(curItemId, Util.GetUnixTime_UtcNow() + Price._preUpgItemApplyDurSec);
				if (costType == Price.CostType.Gold) {
					MainFrame._userData.ConsumeGold(costValue, UserData.ConsumeGoldType.BuySpItem);
				} else if (costType == Price.CostType.Gem) {
					MainFrame._userData.ConsumeGem(costValue, UserData.ConsumeGemType.BuySpItem);
				} else {
					Util.Assert(false);
				}
				_purchasedUpgItemIdList.Add(curItemId);
				_applyItemId = curItemId;
				MainFrame._commonUi.RefreshMoney();
				RefreshItemIcons();
				ShowItemInfo(_curItemIdx, false);
			}
			break;
		}
		case "Bn_BuyUpgItem_SeeAds": {
			UpgItemId curItemId = _upgItemIdList[_curItemIdx];
			if (MainFrame._userData.GetPreUpgItemIdList().Contains(curItemId) == false) {
				if (AdsReward.IsReadyRewardVideo()) {
					Util.SetUIButtonEnabled(uiButtonTr, false);
					// The button is disabled while the video plays, and the current index travels
					// with the request so the finish handler grants the item chosen when the video
					// started.
					AdsReward.ShowRewardVideo(Handle_UseSpItem_SeeAds_Finished, AdsReward.Type.UpgItem, _curItemIdx);
				}
			}
			break;
		}
		case "Bn_ToggleApply": {
			UpgItemId curItemId = _upgItemIdList[_curItemIdx];
			// Pressing on the applied item clears it; pressing on another owned item makes that
			// one the applied item instead.
			if (_applyItemId == curItemId) {
				_applyItemId = UpgItemId.Invalid;
			} else {
				_applyItemId = curItemId;
			}
			RefreshItemIcons();
			ShowItemInfo(_curItemIdx, false);
			break;
		}
		case "Bn_StartBattle":
			Deactivate();
			MainFrame._battle._mainPage.Activate(BattleMainPage.ActivateType.Immediately);
			break;
		default:
			if (uiButtonTr.gameObject.name.StartsWith("ItemIcon_")) {
				// Icon names carry their index, so ItemIcon_3 selects index 3.
				int itemIdx = int.Parse(uiButtonTr.gameObject.name.Substring("ItemIcon_".Length));
				ShowItemInfo(itemIdx);
			}
			break;
		}
	}

	public void Handle_UseSpItem_SeeAds_Finished() {
		Util.Assert(AdsReward._rewardType == AdsReward.Type.UpgItem);
		// Reads the index stored with the ad request; the panel then redraws whichever item is
		// currently shown.
		int itemIdx = AdsReward._rewardValue;
		UpgItemId curItemId = _upgItemIdList[itemIdx];
		Util.Assert(MainFrame._userData.GetPreUpgItemIdList().Contains(curItemId) == false);
		MainFrame._userData.AddPreUpgItem(curItemId, Util.GetUnixTime_UtcNow() + Price._preUpgItemApplyDurSec);
		_purchasedUpgItemIdList.Add(curItemId);
		_applyItemId = curItemId;
		RefreshItemIcons();
		ShowItemInfo(_curItemIdx, false);
	}
}
