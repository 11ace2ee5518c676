/*
 * Drives a lobby page that shows equipment items in a horizontally scrolling strip, followed by a
 * slot-purchase entry and a cross-promotion entry, along with details and action buttons for the
 * selected entry. Init builds _saleItemDataList once, and RefreshItemIcons turns it into icons
 * named ItemIcon_{index}. Activate and Deactivate show and hide the page, and Update must run
 * every frame to drive the scroll sensor and the centering animation. Each selection goes through
 * ShowItemInfo, which stores _curItemIdx and rebuilds the panel. OnClick applies equips, upgrades
 * and slot purchases to the shared user data, then redraws the panel and icons.
 */
using UnityEngine;
using System.Collections.Generic;

public class EqItemPage {
	/// <summary>
	/// One entry in the strip: the type picks the icon and buttons, and for EqItem the value holds
	/// an EqItemId cast to int. The other types built here use 0.
	/// </summary>
	public class SaleItemData {
		public SaleItemType _saleItemType;
		public int _value;
	}

	public enum SaleItemType {
		EqItem,
		ItemSlot,
		Gold,
		Diamond,
		CrossPromotion,
	};

	/// <summary>
	/// Set and cleared only by Activate and Deactivate; this class never reads it.
	/// </summary>
	public bool _isActive;

	Transform _tr;

	/// <summary>
	/// Spacing between icons, and also how far the list moves for each index step. Icon i sits at x
	/// = 150*i, and centering it puts the list at x = -150*i.
	/// </summary>
	const float _itemIconInterval = 150;
	Transform _itemIconListTr;
	ScrollSensor _itemIconListScrollSensor;
	/// <summary>
	/// Non-null only while a centering animation runs. Update clears it when the animation ends,
	/// and scroll input is ignored until then.
	/// </summary>
	SinTransition_Vector3 _listTrLocalPosTransition;

	/// <summary>
	/// Index into _saleItemDataList of the selected entry. The panel, the button handlers and the
	/// icon highlighting all read this index.
	/// </summary>
	int _curItemIdx;
	/// <summary>
	/// List index of the single ItemSlot entry, used to jump to it during the beginner
	/// slot-purchase step.
	/// </summary>
	int _eqItemSlotIdx;
	List<SaleItemData> _saleItemDataList = new List<SaleItemData>();

	public void Init() {
		// Init must run before any other method, because every other method relies on _tr, the
		// icon list and the sale data set up here.
		_tr = MainFrame._lobby._tr.Find("EqItem");
		_tr.gameObject.SetActive(false);

		_itemIconListTr = _tr.Find("ItemList");
		// The hidden Sample node also serves as the template for the cross-promotion icon, so it
		// is only deactivated, never removed.
		_itemIconListTr.Find("Sample").gameObject.SetActive(false);

		_itemIconListScrollSensor = new ScrollSensor();
		_itemIconListScrollSensor.Init(_tr.Find("ItemListScrollArea").GetComponent<BoxCollider>(), HandleItemIconListScroll);

		// The order here fixes every index: equipment items in list order, then the slot entry,
		// then the cross-promotion entry. With 4 items, the slot entry is index 4 and
		// cross-promotion is index 5.
		for (var i = 0; i < Temp._itemSelectAvailableItemIdList.Count; i++) {
			var saleItemData = new SaleItemData();
			saleItemData._saleItemType = SaleItemType.EqItem;
			saleItemData._value = (int)Temp._itemSelectAvailableItemIdList[i];
			_saleItemDataList.Add(saleItemData);
		}

		_eqItemSlotIdx = _saleItemDataList.Count;
		var itemSlotData = new SaleItemData();
		itemSlotData._saleItemType = SaleItemType.ItemSlot;
		itemSlotData._value = 0;
		_saleItemDataList.Add(itemSlotData);

		var crossPromotionData = new SaleItemData();
		crossPromotionData._saleItemType = SaleItemType.CrossPromotion;
		crossPromotionData._value = 0;
		_saleItemDataList.Add(crossPromotionData);

		RefreshItemIcons();
	}

	public void Activate() {
		_isActive = true;
		_tr.gameObject.SetActive(true);

		MainFrame._commonUi.RefreshHeroInfo();
		MainFrame._commonUi.SetActive_EmptyItemSlotWarning(MainFrame._userData.ContainsInEqItemSlots(EqItemId.Invalid));

		// Refreshes the icons on every activation so counts, equipped marks and unlock states
		// match changes made elsewhere.
		RefreshItemIcons();

		if (BeginnerInducer.BuyEqItemSlot()) {
			ShowItemInfo(_eqItemSlotIdx);
		}
		// 첫번째로 사용 중인 EqItem 표시
		else {
			// Falls back to index 0 when no listed item is equipped, or when the scan only finds
			// non-EqItem entries.
			int firstUseItemIdx = 0;
			for (var i = 0; i < _saleItemDataList.Count; i++) {
				if (_saleItemDataList[i]._saleItemType == SaleItemType.EqItem) {
					var eqItemId = (EqItemId)_saleItemDataList[i]._value;
					if (MainFrame._userData.ContainsInEqItemSlots(eqItemId)) {
						firstUseItemIdx = i;
						break;
					}
				}
			}
			ShowItemInfo(firstUseItemIdx);
		}
	}

	public void Deactivate() {
		_isActive = false;
		_tr.gameObject.SetActive(false);

		// Turns off the warning and pointer hand that Activate and ShowItemInfo may have shown, so
		// they do not stay over other pages.
		MainFrame._commonUi.SetActive_EmptyItemSlotWarning(false);
		MainFrame._commonUi.SetHand(false, Vector3.zero);
	}

	/// <summary>
	/// Creates an icon only when no child with that name exists yet, so repeated calls reuse the
	/// same objects and just refresh their state. Only EqItem, ItemSlot and CrossPromotion entries
	/// are created by Init; any other type reaches the asserts.
	/// </summary>
	void RefreshItemIcons() {
		for (var i = 0; i < _saleItemDataList.Count; i++) {
			// 아이콘 만들기
			var itemIconTr = _itemIconListTr.Find(string.Format("ItemIcon_{0}", i));
			if (itemIconTr == null) {
				GameObject prefab = null;
				switch (_saleItemDataList[i]._saleItemType) {
				case SaleItemType.EqItem:
				case SaleItemType.ItemSlot:
					prefab = MainFrame._uiRootTr.Find("UI/Prefabs/Icons/EqItemIcon").gameObject;
					break;
				case SaleItemType.CrossPromotion:
					prefab = _itemIconListTr.Find("Sample/CrossPromotion").gameObject;
					break;
				default:
					Util.Assert(false);
					break;
				}

				var itemIconGo = GameObject.Instantiate(prefab, _itemIconListTr);
				itemIconGo.SetActive(true);
				itemIconTr = itemIconGo.transform;

				// Clears the button's tween target so its press and hover color tweening does not
				// act on the icon sprite, whose alpha ShowItemInfo sets directly.
				itemIconTr.GetComponent<UIButton>().tweenTarget = null;

				// OnClick parses this name back into the list index, so the two formats must stay
				// in step.
				itemIconGo.name = string.Format("ItemIcon_{0}", i);
				itemIconTr.localPosition = new Vector3(_itemIconInterval * i, 0, 0);
			}

			if (_saleItemDataList[i]._saleItemType == SaleItemType.EqItem) {
				var eqItemId = (EqItemId)_saleItemDataList[i]._value;
				var eqItemIcon = itemIconTr.GetComponent<EqItemIcon>();
				eqItemIcon.Clear();
				eqItemIcon.SetIcon(EqItemIcon.IconType.EqItem, eqItemId.ToString());

				var eqItemCnt = MainFrame._userData.GetEqItemCnt(eqItemId);
				eqItemIcon.SetCnt(eqItemCnt);

				var use = MainFrame._userData.ContainsInEqItemSlots(eqItemId);
				// Marks the icon as equipped when any equipment slot holds this item id.
				eqItemIcon.SetUse(use ? EqItemIcon.UseType.Use : EqItemIcon.UseType.NotUse);

				var unlock = Unlock.IsEqItemUnlocked(eqItemId);
				eqItemIcon.SetUnlock(unlock);
			}
			else if (_saleItemDataList[i]._saleItemType == SaleItemType.ItemSlot) {
				var eqItemIcon = itemIconTr.GetComponent<EqItemIcon>();
				eqItemIcon.Clear();
				eqItemIcon.SetIcon(EqItemIcon.IconType.Expand, null);

				var unlock = Unlock.IsEqItemSlotUnlocked();
				eqItemIcon.SetUnlock(unlock);
			}
			else if (_saleItemDataList[i]._saleItemType == SaleItemType.CrossPromotion) {
				// Nothing.
			}
			else {
				Util.Assert(false);
			}
		}
	}

	/// <summary>
	/// Pass moveIconToCenter = false when the list is already positioned, such as during a drag or
	/// after a button action. That updates the panel without starting a new animation.
	/// </summary>
	void ShowItemInfo(int itemIdx, bool moveIconToCenter = true) {
		_curItemIdx = itemIdx;

		// 아이콘이 가운데로 오도록 트랜지션
		if (moveIconToCenter) {
			var curPos = _itemIconListTr.localPosition;
			// The list moves left by 150 per index so the chosen icon sits at x = 0; for example
			// index 3 slides the list to x = -450 in 0.2 seconds.
			var dst = new Vector3(-_itemIconInterval * _curItemIdx, curPos.y);
			_listTrLocalPosTransition = new SinTransition_Vector3(Time.time, Time.time + 0.2f, curPos, dst);
		}
		for (var i = 0; i < _saleItemDataList.Count; i++) {
			// 아이템 아이콘 정보
			var itemIconTr = _itemIconListTr.Find(string.Format("ItemIcon_{0}", i));
			var s = itemIconTr.GetComponent<UISprite>();
			// Dims every icon except the selected one to alpha 70/255, about 0.27.
			s.color = new Color(1, 1, 1, i == _curItemIdx ? 1 : 70 / 255f);
		}

		// Hides all four action buttons and the hand first, so buttons from the previously
		// selected entry do not linger. The branches below turn on only what the new entry needs.
		_tr.Find("Bn_PayDiamond").gameObject.SetActive(false);
		_tr.Find("Bn_ToggleUse").gameObject.SetActive(false);
		_tr.Find("Bn_UpgradeItem").gameObject.SetActive(false);
		_tr.Find("Bn_PlayCrossPromotionGame").gameObject.SetActive(false);
		MainFrame._commonUi.SetHand(false, Vector3.zero);

		_tr.Find("ItemInfo/Time").GetComponent<UILabel>().text = string.Empty;

		if (_saleItemDataList[_curItemIdx]._saleItemType == SaleItemType.EqItem) {
			var eqItemId = (EqItemId)_saleItemDataList[_curItemIdx]._value;

			var eqItemCnt = MainFrame._userData.GetEqItemCnt(eqItemId);
			var eqItemExpandCnt = MainFrame._userData.GetEqItemExpandCnt(eqItemId);

			// 설명
			_tr.Find("ItemInfo/Name").GetComponent<UILabel>().text = Db.GetStr(Table.Name.eq_item, eqItemId.ToString(), "name_" + MainFrame._userData._languageCode);
			_tr.Find("ItemInfo/Desc").GetComponent<UILabel>().text = EqItem.GetDesc(eqItemId);

			// 사용하기 vs 강화하기
			var upgradeBn = _tr.Find("Bn_UpgradeItem");
			// Upgrade is offered only while the owned count is below the cap: two buttons at x =
			// -125 and 125. At the cap, only the use toggle is shown, centered at x = 0.
			if (eqItemCnt < Balancing.kMaxEqItemCnt) {
				ActivateAndSetPos(_tr.Find("Bn_ToggleUse"), upgradeBn);
			}
			else {
				ActivateAndSetPos(_tr.Find("Bn_ToggleUse"));
			}

			var use = MainFrame._userData.ContainsInEqItemSlots(eqItemId);
			_tr.Find("Bn_ToggleUse/Use").gameObject.SetActive(use);

			// 강화하기
			var costType = Price.GetEqItemExpandCostType(eqItemId, eqItemExpandCnt);
			var cost = Price.GetEqItemExpandCost(eqItemId, eqItemExpandCnt);
			if (costType == Price.CostType.Gold) {
				upgradeBn.Find("Gold").gameObject.SetActive(true);
				upgradeBn.Find("Dia").gameObject.SetActive(false);
				upgradeBn.Find("Gold/Gold").GetComponent<UILabel>().text = cost.ToString();
			}
			else if (costType == Price.CostType.Gem) {
				upgradeBn.Find("Gold").gameObject.SetActive(false);
				upgradeBn.Find("Dia").gameObject.SetActive(true);
				upgradeBn.Find("Dia/Dia").GetComponent<UILabel>().text = cost.ToString();
			}
			else {
				Util.Assert(false);
			}
			// The label shows the count change, e.g. an owned count of 2 gives "(x2 -> x3)".
			upgradeBn.Find("Label").GetComponent<UILabel>().text = string.Format("{0}\n(x{1} -> x{2})", Db.GetStr(Table.Name.str, "expand", "str_" + MainFrame._userData._languageCode), eqItemCnt, eqItemCnt + 1);

			// The beginner steps are checked in order, so the equip hint wins over the expand hint
			// if both apply.
			if (BeginnerInducer.EquipDrone1()) {
				MainFrame._commonUi.SetHand(true, _tr.Find("Bn_ToggleUse").position);
			}
			else if (BeginnerInducer.ExpandDrone1()) {
				MainFrame._commonUi.SetHand(true, _tr.Find("Bn_UpgradeItem").position);
			}
		}
		else if (_saleItemDataList[_curItemIdx]._saleItemType == SaleItemType.ItemSlot) {
			// 설명
			_tr.Find("ItemInfo/Name").GetComponent<UILabel>().text = Db.GetStr(Table.Name.str, "itemslot_name", "str_" + MainFrame._userData._languageCode);
			_tr.Find("ItemInfo/Desc").GetComponent<UILabel>().text = Db.GetStr(Table.Name.str, "itemslot_desc", "str_" + MainFrame._userData._languageCode);

			ActivateAndSetPos(_tr.Find("Bn_PayDiamond"));
			// The price shown is for the next slot, based on the current slot count. It updates
			// once a purchase redraws the panel.
			_tr.Find("Bn_PayDiamond/Dia").GetComponent<UILabel>().text = Price.GetNextEqItemSlotCostGem(MainFrame._userData.GetEqItemSlotCnt()).ToString();
			_tr.Find("Bn_PayDiamond/Label").GetComponent<DrasaFenStr>().SetStrId("buy");

			if (BeginnerInducer.BuyEqItemSlot()) {
				MainFrame._commonUi.SetHand(true, _tr.Find("Bn_PayDiamond").position);
			}
		}
		else if (_saleItemDataList[_curItemIdx]._saleItemType == SaleItemType.CrossPromotion) {
			Util.Assert(_saleItemDataList[_curItemIdx]._value == 0);

			// 설명
			_tr.Find("ItemInfo/Name").GetComponent<UILabel>().text = Db.GetStr(Table.Name.str, "qqdefense_name", "str_" + MainFrame._userData._languageCode);
			_tr.Find("ItemInfo/Desc").GetComponent<UILabel>().text = Db.GetStr(Table.Name.str, "qqdefense_desc", "str_" + MainFrame._userData._languageCode);

			ActivateAndSetPos(_tr.Find("Bn_PlayCrossPromotionGame"));
		}
		else {
			Util.Assert(false);
		}
	}

	public void Update() {
		// The sensor must update every frame so that drags reach HandleItemIconListScroll.
		_itemIconListScrollSensor.Update();

		// 스크롤 처리
		if (_listTrLocalPosTransition != null) {
			// Once the end time passes the transition is dropped, which lets drag input through
			// again.
			_itemIconListTr.localPosition = _listTrLocalPosTransition.CalcValue(Time.time);
			if (_listTrLocalPosTransition.IsEnd(Time.time)) {
				_listTrLocalPosTransition = null;
			}
		}
	}

	public void HandleSecPass() {
	}

	/// <summary>
	/// Shows the button and sets only its local x, leaving y and z as laid out in the scene.
	/// </summary>
	void ActivateAndSetPos(Transform t, float x) {
		t.gameObject.SetActive(true);
		Util.SetLocalPosX(t, x);
	}

	// b단독, c단독은 없음
	void ActivateAndSetPos(Transform a, Transform b = null, Transform c = null) {
		// Lays out 1, 2 or 3 buttons centered on x = 0, spaced 250 apart: (0), (-125, 125) or
		// (-250, 0, 250).
		Util.Assert(a != null);

		if (b == null && c == null) {
			ActivateAndSetPos(a, 0);
		}
		else if (c == null) {
			ActivateAndSetPos(a, -125);
			ActivateAndSetPos(b, 125);
		}
		else {
			ActivateAndSetPos(a, -250);
			ActivateAndSetPos(b, 0);
			ActivateAndSetPos(c, 250);
		}
	}

	void HandleItemIconListScroll(TouchPhase touchPhase, Vector3 deltaPosition) {
		// Scrolling 중이라면 입력을 무시한다.
		if (_listTrLocalPosTransition != null) {
			return;
		}

		switch (touchPhase) {
		case TouchPhase.Began:
			break;

		case TouchPhase.Moved: {
				// The leftmost allowed list position is the offset of the last icon, with 0 as the
				// other bound. With 6 entries minX is -750.
				var minX = -_itemIconInterval * (_saleItemDataList.Count - 1);

				var v = _itemIconListTr.localPosition;
				v.x = Util.MinMax(minX, v.x + deltaPosition.x, 0);
				_itemIconListTr.localPosition = v;

				// 현재 선택된 item 표시
				var targetX = -_itemIconInterval * _curItemIdx;
				for (var i = 0; i < _saleItemDataList.Count; i++) {
					var x = -_itemIconInterval * i;
					if (i != _curItemIdx && Mathf.Abs(x - v.x) < Mathf.Abs(targetX - v.x)) {
						ShowItemInfo(i, false);
						break;
					}
				}
			}
			break;

		case TouchPhase.Ended:
			// Releasing the drag animates the list so the selected icon snaps to the center.
			ShowItemInfo(_curItemIdx);
			break;

		default:
			Util.Assert(false);
			break;
		}
	}

	public void OnClick(Transform uiButtonTr) {
		switch (uiButtonTr.gameObject.name) {
		case "Bn_PayDiamond": // 새 슬롯 사기
			if (_saleItemDataList[_curItemIdx]._saleItemType == SaleItemType.ItemSlot) {
				// Checks run in order: the entry is the slot entry, the slot count is below the
				// cap, slots are unlocked, and gems are enough. Each failure shows its own message
				// and leaves the data unchanged.
				if (MainFrame._userData.GetEqItemSlotCnt() < Balancing.kMaxEqItemSlotCnt) {
					if (Unlock.IsEqItemSlotUnlocked()) {
						var cost = Price.GetNextEqItemSlotCostGem(MainFrame._userData.GetEqItemSlotCnt());
						if (MainFrame._userData.GetCurGem() >= cost) {
							// The slot is added before the gems are charged, and both use the cost
							// computed from the count before the purchase.
							MainFrame._userData.AddEqItemSlot();
							MainFrame._userData.ConsumeGem(cost, UserData.ConsumeGemType.BuyItemSlot);

							MainFrame._commonUi.RefreshHeroInfo();
							MainFrame._commonUi.SetActive_EmptyItemSlotWarning(MainFrame._userData.ContainsInEqItemSlots(EqItemId.Invalid));
							MainFrame._commonUi.RefreshMoney();

							MainFrame._commonUi.ShowDisappearCenterMsg(Db.GetLanguageStr("eqitem_slot_purchase_result"), 50, 3, 0);

							MainFrame._soundMgr.PlayFx(SoundMgr.FxType.EqItemAcq);

							// During the beginner equip step, selects index 0 and recenters.
							// Otherwise it stays on the slot entry so the next slot price is
							// shown.
							if (BeginnerInducer.EquipDrone1()) {
								// 싼 것을 힌트로 줘서 장비하게 한다.
								ShowItemInfo(0);
							}
							else {
								ShowItemInfo(_curItemIdx, false);
							}
						}
						else {
							var s = Db.GetStr(Table.Name.str, "not_enough_gems", "str_" + MainFrame._userData._languageCode);
							MainFrame._commonUi.ShowDisappearCenterMsg(s, 50, 3, 0);
						}
					}
					else {
						MainFrame._commonUi.ShowDisappearCenterMsg("Locked", 50, 3, 0);
					}
				}
				else {
					MainFrame._commonUi.ShowDisappearCenterMsg("Full", 50, 3, 0);
				}
			}
			else {
				Util.Assert(false);
			}
			break;

		case "Bn_ToggleUse": // 사용하기
		{
				Util.Assert(_saleItemDataList[_curItemIdx]._saleItemType == SaleItemType.EqItem);

				var eqItemId = (EqItemId)_saleItemDataList[_curItemIdx]._value;

				if (Unlock.IsEqItemUnlocked(eqItemId)) {
					// An equipped item is removed from the first slot holding it. Otherwise it
					// goes into the first empty slot, which holds EqItemId.Invalid. If no slot is
					// empty, only a message appears.
					if (MainFrame._userData.ContainsInEqItemSlots(eqItemId)) {
						// 장비 중지
						for (var i = 0; i < MainFrame._userData.GetEqItemSlotCnt(); i++) {
							if (MainFrame._userData.GetEqItemSlotItemId(i) == eqItemId) {
								MainFrame._userData.SetEqItemSlotItemId(i, EqItemId.Invalid);
								MainFrame._soundMgr.PlayFx(SoundMgr.FxType.EqItemAcq);
								break;
							}
						}
					}
					else if (MainFrame._userData.ContainsInEqItemSlots(EqItemId.Invalid)) {
						// 장비
						for (int i = 0; i < MainFrame._userData.GetEqItemSlotCnt(); i++) {
							if (MainFrame._userData.GetEqItemSlotItemId(i) == EqItemId.Invalid) {
								MainFrame._userData.SetEqItemSlotItemId(i, eqItemId);
								MainFrame._soundMgr.PlayFx(SoundMgr.FxType.EqItemAcq);
								break;
							}
						}
					}
					else {
						var s = Db.GetStr(Table.Name.str, "no_empty_item_slots", "str_" + MainFrame._userData._languageCode);
						MainFrame._commonUi.ShowDisappearCenterMsg(s, 50, 3, 0);
					}

					// These refreshes run even when nothing changed, such as when no slot was
					// empty.
					MainFrame._commonUi.RefreshHeroInfo();
					MainFrame._commonUi.SetActive_EmptyItemSlotWarning(MainFrame._userData.ContainsInEqItemSlots(EqItemId.Invalid));

					ShowItemInfo(_curItemIdx, false);
					RefreshItemIcons();
				}
				else {
					MainFrame._commonUi.ShowDisappearCenterMsg("Locked", 50, 3, 0);
				}
			}
			break;

		case "Bn_UpgradeItem": // 강화하기
		{
				Util.Assert(_saleItemDataList[_curItemIdx]._saleItemType == SaleItemType.EqItem);

				var eqItemId = (EqItemId)_saleItemDataList[_curItemIdx]._value;

				if (Unlock.IsEqItemUnlocked(eqItemId)) {
					// Cost and cost type come from the expansion count before the increment. A
					// purchase then raises the count by exactly one and charges that cost in gold
					// or gems.
					var expandCnt = MainFrame._userData.GetEqItemExpandCnt(eqItemId);
					var costType = Price.GetEqItemExpandCostType(eqItemId, expandCnt);
					var cost = Price.GetEqItemExpandCost(eqItemId, expandCnt);

					if (costType == Price.CostType.Gold) {
						if (MainFrame._userData.GetCurGold() >= cost) {
							MainFrame._userData.SetEqItemExpandCnt(eqItemId, expandCnt + 1);
							MainFrame._userData.ConsumeGold(cost, UserData.ConsumeGoldType.ItemUpgrade);

							MainFrame._commonUi.ShowDisappearCenterMsg(Db.GetLanguageStr("eqitem_expand_result"), 50, 3, 0);

							MainFrame._soundMgr.PlayFx(SoundMgr.FxType.EqItemAcq);
						}
						else {
							var s = Db.GetStr(Table.Name.str, "not_enough_gold_coins", "str_" + MainFrame._userData._languageCode);
							MainFrame._commonUi.ShowDisappearCenterMsg(s, 50, 3, 0);
						}
					}
					else if (costType == Price.CostType.Gem) {
						if (MainFrame._userData.GetCurGem() >= cost) {
							MainFrame._userData.SetEqItemExpandCnt(eqItemId, expandCnt + 1);
							MainFrame._userData.ConsumeGem(cost, UserData.ConsumeGemType.ItemUpgrade);

							MainFrame._commonUi.ShowDisappearCenterMsg(Db.GetLanguageStr("eqitem_expand_result"), 50, 3, 0);

							MainFrame._soundMgr.PlayFx(SoundMgr.FxType.EqItemAcq);
						}
						else {
							var s = Db.GetStr(Table.Name.str, "not_enough_gems", "str_" + MainFrame._userData._languageCode);
							MainFrame._commonUi.ShowDisappearCenterMsg(s, 50, 3, 0);
						}
					}
					else {
						Util.Assert(false);
					}

					// Money, hero info and the panel are redrawn even after a failed purchase.
					// This is harmless, because the data did not change.
					MainFrame._commonUi.RefreshHeroInfo();
					MainFrame._commonUi.SetActive_EmptyItemSlotWarning(MainFrame._userData.ContainsInEqItemSlots(EqItemId.Invalid));
					MainFrame._commonUi.RefreshMoney();

					ShowItemInfo(_curItemIdx, false);
					RefreshItemIcons();
				}
				else {
					MainFrame._commonUi.ShowDisappearCenterMsg("Locked", 50, 3, 0);
				}
			}
			break;

		case "Bn_PlayCrossPromotionGame":
			// Opens an external store page through the platform URL handler.
			Application.OpenURL("market://details?id=com.example.crossgame");
			break;

		case "Bn_CloseItemSelect":
		{
				MainFrame._lobby.SetPage(Lobby.Page.BattlePrepare);
			}
			break;

		default:
			if (uiButtonTr.gameObject.name.StartsWith("ItemIcon_")) {
				// Recovers the list index from the icon name given in RefreshItemIcons, e.g.
				// "ItemIcon_3" gives 3, and selects and centers that entry.
				var idx = int.Parse(uiButtonTr.gameObject.name.Substring("ItemIcon_".Length));
				ShowItemInfo(idx);
			}
			else if (uiButtonTr.gameObject.name.StartsWith("Common_EqItem_")) {
				// Maps a common-UI equipment slot to the list entry for the item it holds. Empty
				// slots and items not in this list do nothing.
				var eqItemSlotIdx = int.Parse(uiButtonTr.gameObject.name.Substring("Common_EqItem_".Length));
				var eqItemId = MainFrame._userData.GetEqItemSlotItemId(eqItemSlotIdx);
				if (eqItemId != EqItemId.Invalid) {
					for (var i = 0; i < _saleItemDataList.Count; i++) {
						if (_saleItemDataList[i]._saleItemType == SaleItemType.EqItem && _saleItemDataList[i]._value == (int)eqItemId) {
							ShowItemInfo(i);
							break;
						}
					}
				}
			}
			break;
		}
	}
}
