/*
 * Drives the UI shared by lobby and battle under the "UI/Common" node: the gold and gem counters,
 * the hero info panel with its skill, equipment and upgrade icons, a cycling empty-slot warning,
 * and the confirm box, center message, waiting overlay and countdown. Init must run before
 * anything else, because it looks up every child transform and hides the popups. Update must run
 * every frame for the counter, alpha and warning animations to progress. Button clicks come in
 * through OnClick, which also forwards them to the notify box and the countdown while those are
 * active.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonUi
{
	public Transform _commonUiTr;
	/// <summary>
	/// Running count-up animations for the gold and gem labels; null when none is running, and
	/// Update clears them once they end.
	/// </summary>
	SinTransition_double _goldTransition;
	SinTransition_double _gemTransition;
	public UILabel _battleAcqGoldLabel;
	public UILabel _battelAcqGemLabel;
	Transform _handTr;
	public Transform _heroInfoTr;
	SinTransition_float _heroInfoAlphaTransition;
	/// <summary>
	/// Icon pools reused across refreshes: entries are created on demand and never removed, and
	/// ClearItemList hides all of them before each rebuild.
	/// </summary>
	List<SkillIcon> _skillIconList = new List<SkillIcon>();
	List<UpgItemIcon> _heroUpgradeIconList = new List<UpgItemIcon>();
	List<EqItemIcon> _eqItemIconList = new List<EqItemIcon>();
	UILabel _emptyItemSlotWarningLabel;
	/// <summary>
	/// String ids that Init found in the str table, in number order; UpdateEmptyItemSlotWarningStr
	/// cycles through them.
	/// </summary>
	List<string> _emptyItemSlotWanringStrIdList = new List<string>();
	int _nextShowingEmptyItemSlotWarningIdx;
	/// <summary>
	/// Time at which the next warning string is shown; 0 means the warning is off and cycling is
	/// stopped.
	/// </summary>
	float _emptyItemSlotWarningStrChangeTime;
	/// <summary>
	/// Position of the first icon in the lobby and battle icon grids; the x is overridden to center
	/// rows that hold fewer than eight icons.
	/// </summary>
	Vector3 _topListUseItemBaseLocalPos = new Vector3(-245.0f, 220.0f, 0.0f);
	Vector3 _battleItemBaseLocalPos = new Vector3(-245.0f, -250.0f, 0.0f);
	public bool _refreshMoney_AdsReward;

	/// <summary>
	/// Grid spacing in both directions, and the number of icons per row before the grid wraps down
	/// to a new row.
	/// </summary>
	public const float _itemIconInterval = 70.0f;
	public const int _itemIconHorMaxCnt = 8;

	Transform _confirmBoxTr;

	public NotifyBox _notifyBox;

	Transform _disappearCenterMsgTr;

	Transform _waitingTr;

	public CountDown _countDown;


	/// <summary>
	/// Last amounts read by RefreshMoney, used to tell increases from decreases; they hold the
	/// target value even while a label is still counting up.
	/// </summary>
	int _oldGold;
	int _oldGem;

	/// <summary>
	/// Must run before any other member, since every method relies on the transforms found here;
	/// the countdown is created only after _commonUiTr is set, because CountDown.Init reads it back
	/// through MainFrame.
	/// </summary>
	public void Init()
	{
		_commonUiTr = MainFrame._uiRootTr.Find("UI/Common");
		_commonUiTr.gameObject.SetActive(true);
		_battleAcqGoldLabel = _commonUiTr.Find("Gold/LabelPrize").GetComponent<UILabel>();
		_battleAcqGoldLabel.text = string.Empty;
		_battelAcqGemLabel = _commonUiTr.Find("Dia/LabelPrize").GetComponent<UILabel>();
		_battelAcqGemLabel.text = string.Empty;
		_handTr = _commonUiTr.Find("Hand");
		_handTr.gameObject.SetActive(false);
		_heroInfoTr = _commonUiTr.Find("HeroInfo");
		_heroInfoTr.gameObject.SetActive(true);
		_commonUiTr.Find("EmptyItemSlotWarning").gameObject.SetActive(true);
		_emptyItemSlotWarningLabel = _commonUiTr.Find("EmptyItemSlotWarning/Label").GetComponent<UILabel>();
		_emptyItemSlotWarningLabel.gameObject.SetActive(false);
		// Collects consecutively numbered ids starting at 01 and stops at the first missing one;
		// with 01 to 03 present and 04 missing the list holds three ids, while a gap at 02 would
		// leave only 01.
		for (int iIdx = 1; ; iIdx++) {
			string strId = string.Format("empty_itemslot_warning_{0:00}", iIdx);
			if (Db.IsExist(Table.Name.str, strId)) {
				_emptyItemSlotWanringStrIdList.Add(strId);
			}
			else {
				break;
			}
		}
		// Leaves the change time at 0 so Update does not cycle the warning until it is switched
		// on.
		SetActive_EmptyItemSlotWarning(false);
		_confirmBoxTr = _commonUiTr.Find("ConfirmBox");
		_confirmBoxTr.gameObject.SetActive(false);
		_notifyBox = new NotifyBox(_commonUiTr.Find("NotifyBox"));
		_disappearCenterMsgTr = _commonUiTr.Find("DisappearCenterMsg");
		_disappearCenterMsgTr.gameObject.SetActive(false);
		_waitingTr = _commonUiTr.Find("Waiting");
		_waitingTr.gameObject.SetActive(false);
		_countDown = new CountDown();
		_countDown.Init();
		// The initial refresh writes the labels directly and stores the amounts, so later
		// refreshes animate from these values instead of from zero.
		RefreshMoney(true);
	}
	/// <summary>
	/// Only increases animate, counting up over 0.7 s of unscaled time so it keeps running while
	/// the game is paused. Decreases are written straight away. Either way a running count-up of
	/// an amount that changed is dropped first; one whose amount did not change runs on.
	/// </summary>
	public void RefreshMoney(bool isInitial = false)
	{
		int goldCur = MainFrame._userData.GetCurGold();
		int gemCur = MainFrame._userData.GetCurGem();
		if (goldCur != _oldGold) {
			_goldTransition = null;
		}
		if (gemCur != _oldGem) {
			_gemTransition = null;
		}
		if (isInitial) {
			_commonUiTr.Find("Gold/Label").GetComponent<UILabel>().text = goldCur.ToString();
			_commonUiTr.Find("Dia/Label").GetComponent<UILabel>().text = gemCur.ToString();
		}
		else {
			if (goldCur != _oldGold) {
				if (goldCur > _oldGold) {
					_goldTransition = new SinTransition_double(Time.unscaledTime, Time.unscaledTime + 0.7f, _oldGold, goldCur, Mathf.PI/2.0f);
				}
				else {
					_commonUiTr.Find("Gold/Label").GetComponent<UILabel>().text = goldCur.ToString();
				}
			}
			if (gemCur != _oldGem) {
				if (gemCur > _oldGem) {
					_gemTransition = new SinTransition_double(Time.unscaledTime, Time.unscaledTime + 0.7f, _oldGem, gemCur, Mathf.PI/2.0f);
				}
				else {
					_commonUiTr.Find("Dia/Label").GetComponent<UILabel>().text = gemCur.ToString();
				}
			}
		}
		// Saved after both branches so the next call compares against the latest amount, not the
		// value a label is showing mid-animation.
		_oldGold = goldCur;
		_oldGem = gemCur;
	}
	public void SetHand(bool active, Vector3 globalPos)
	{
		if (active) {
			_handTr.gameObject.SetActive(true);
			_handTr.position = globalPos;
		}
		else {
			_handTr.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fades from the sprite's current alpha, so a fade started during another fade continues from
	/// where it is; it runs on scaled Time.time over 0.15 s, and Update applies it each frame.
	/// </summary>
	public void SetHeroInfoAlpha(float targetAlpha)
	{
		float curAlpha = _heroInfoTr.GetComponent<UISprite>().color.a;
		_heroInfoAlphaTransition = new SinTransition_float(Time.time, Time.time + 0.15f, curAlpha, targetAlpha, Mathf.PI/2.0f);
	}



	/// <summary>
	/// Rebuilds the icon rows for the current MainFrame state; any state other than lobby or battle
	/// trips the assert and leaves the panel unchanged.
	/// </summary>
	public void RefreshHeroInfo()
	{
		switch (MainFrame._state) {
		case MainFrame.State.Lobby:
			RefreshLobbyHeroInfo();
			break;
		case MainFrame.State.Battle:
			RefreshBattleHeroInfo();
			break;
		default:
			Util.Assert(false);
			break;
		}
	}

	void ClearItemList()
	{
		for (int iIdx = 0; iIdx < _skillIconList.Count; iIdx++) {
			_skillIconList[iIdx].SetActive(false);
		}
		for (int iIdx = 0; iIdx < _heroUpgradeIconList.Count; iIdx++) {
			_heroUpgradeIconList[iIdx].SetActive(false);
		}
		for (int iIdx = 0; iIdx < _eqItemIconList.Count; iIdx++) {
			_eqItemIconList[iIdx].SetActive(false);
		}
	}

	/// <summary>
	/// Lists unlocked hero skills first, then one icon per equipment slot, both on one grid through
	/// the shared itemIdx, so the slots continue after the last skill.
	/// </summary>
	void RefreshLobbyHeroInfo()
	{
		ClearItemList();
		_heroInfoTr.Find("Hp").gameObject.SetActive(false);

		// Create unlocked skill list.
		List<int> unlockedSkillIdList = new List<int>();
		for (int iIdx = 0; iIdx < SkillId._hero2SkillIdArray.Length; iIdx++) {
			int skillId = SkillId._hero2SkillIdArray[iIdx];
			if (Unlock.IsSkillUnlocked(skillId)) {
				unlockedSkillIdList.Add(skillId);
			}
		}

		int totItemCnt = unlockedSkillIdList.Count + MainFrame._userData.GetEqItemSlotCnt();
		Vector3 itemIconsBaseLocalPos = _topListUseItemBaseLocalPos;
		// Centers a partial row: with spacing 70, shifting by 35 per extra icon puts the row's
		// middle at x 0, so 3 items give base x -70 and icons at -70, 0 and 70. Rows of eight or
		// more keep the left-aligned base x.
		if (totItemCnt < _itemIconHorMaxCnt) {
			itemIconsBaseLocalPos.x = -35.0f * (totItemCnt - 1);
		}
		int itemIdx = 0;

		// Refresh skills.
		for (int iIdx = 0; iIdx < unlockedSkillIdList.Count; iIdx++) {
			// Grows the pool by one when the index reaches its end, so existing icons are reused
			// and only missing ones are created.
			if (iIdx == _skillIconList.Count) {
				_skillIconList.Add(SkillIcon.Create(_heroInfoTr, "Common_Skill_" + iIdx, 0.6f));
			}
			int sId = unlockedSkillIdList[iIdx];
			SkillIcon skillIcon = _skillIconList[iIdx];
			skillIcon.SetActive(true);
			// The column is itemIdx mod 8 and the row is itemIdx div 8, each row 70 below the
			// last; itemIdx 9 lands one column right of the base and one row down.
			Vector3 localPos = itemIconsBaseLocalPos + new Vector3(itemIdx % _itemIconHorMaxCnt * _itemIconInterval, itemIdx / _itemIconHorMaxCnt * -_itemIconInterval, 0.0f);
			skillIcon.SetLocalPos(localPos);
			skillIcon.SetIcon(sId);
			skillIcon.SetLv(MainFrame._userData.GetSkillLv(sId));
			skillIcon.SetLock(false);
			skillIcon.SetTopLabel(string.Empty);

			itemIdx++;
		}

		// Refresh eqItemSlots.
		for (int iIdx = 0; iIdx < MainFrame._userData.GetEqItemSlotCnt(); iIdx++) {
			if (iIdx == _eqItemIconList.Count) {
				_eqItemIconList.Add(EqItemIcon.Create(_heroInfoTr, "Common_EqItem_" + iIdx, 0.6f));
			}
			EqItemIcon eqItemIcon = _eqItemIconList[iIdx];
			eqItemIcon.SetActive(true);
			Vector3 localPos = itemIconsBaseLocalPos + new Vector3(itemIdx % _itemIconHorMaxCnt * _itemIconInterval, itemIdx / _itemIconHorMaxCnt * -_itemIconInterval, 0.0f);
			eqItemIcon.SetLocalPos(localPos);
			EqItemId eqItemId = MainFrame._userData.GetEqItemSlotItemId(iIdx);
			// Empty slots still get an icon, shown with count 0, so the free slot stays visible.
			if (eqItemId != EqItemId.Invalid) {
				eqItemIcon.SetIcon(EqItemIcon.IconType.EqItem, eqItemId.ToString());
				eqItemIcon.SetCnt(MainFrame._userData.GetEqItemCnt(eqItemId));
			}
			else {
				eqItemIcon.SetIcon(EqItemIcon.IconType.Empty);
				eqItemIcon.SetCnt(0);
			}
			eqItemIcon.SetUpgradeLv(0);

			itemIdx++;
		}
	}

	/// <summary>
	/// Shows the hero's hp pips, then the equipment items, then hero attribute upgrades with a
	/// positive level, all on one grid.
	/// </summary>
	void RefreshBattleHeroInfo()
	{
		ClearItemList();
		Walker hero = MainFrame._battleObjMgr._hero;

		// Hero hp
		Transform hpTr = _heroInfoTr.Find("Hp");
		hpTr.gameObject.SetActive(true);
		hpTr.localPosition = new Vector3(0.0f, -180.0f, 0.0f);
		// Complete hp icon list properly.
		{
			// Make
			for (int iIdx = hpTr.childCount; iIdx < hero._maxHp; iIdx++) {
				GameObject go = GameObject.Instantiate(hpTr.GetChild(0).gameObject, hpTr);
				go.name = iIdx.ToString();
			}
			// Disable
			for (int iIdx = 0; iIdx < hpTr.childCount; iIdx++) {
				hpTr.GetChild(iIdx).gameObject.SetActive(false);
			}
		}
		// Operate
		Vector3 hpIconLocalPos = new Vector3(45.0f * -((hero._maxHp - 1.0f)/2.0f), 0.0f, 0.0f);
		const float hpIconInterval = 45.0f;
		for (int iIdx = 0; iIdx < hero._maxHp; iIdx++) {
			Transform hpIconTr = hpTr.Find(iIdx.ToString());
			hpIconTr.gameObject.SetActive(true);
			hpIconTr.GetComponent<UISprite>().spriteName = "087";
			hpIconTr.localPosition = hpIconLocalPos;
			hpIconLocalPos.x += hpIconInterval;
		}
		// The first _hp pips switch to the other sprite, so current hp stands out against max hp.
		for (int iIdx = 0; iIdx < hero._hp; iIdx++) {
			Transform hpIconTr = hpTr.Find(iIdx.ToString());
			hpIconTr.GetComponent<UISprite>().spriteName = "085";
		}
		
		// Counted with the same filter as the icon loop below, so totItemCnt matches the icons
		// actually placed and the centering is right; upgrades that target an equipment item are
		// left out.
		int heroAttrUpgradeCnt = 0;
		foreach (KeyValuePair<UpgItemId, int> kvp in hero._upgradeMgr._upgradeLvDict) {
			if (UpgItemUtil.GetUpgradeTargetEqItemId(kvp.Key) == EqItemId.Invalid && kvp.Value > 0) {
				heroAttrUpgradeCnt++;
			}
		}
		int totItemCnt = hero._eqItemMgr._itemList.Count + heroAttrUpgradeCnt;
		Vector3 itemIconsBaseLocalPos = _battleItemBaseLocalPos;
		if (totItemCnt < _itemIconHorMaxCnt) {
			itemIconsBaseLocalPos.x = -35.0f * (totItemCnt - 1);
		}

		// Refresh eqItems
		int itemIdx = 0;
		for (int iIdx = 0; iIdx < hero._eqItemMgr._itemList.Count; iIdx++) {
			EqItem item = hero._eqItemMgr._itemList[iIdx];
			if (iIdx == _eqItemIconList.Count) {
				_eqItemIconList.Add(EqItemIcon.Create(_heroInfoTr, "Common_EqItem_" + iIdx, 0.6f));
			}
			EqItemIcon icon = _eqItemIconList[iIdx];
			icon.SetActive(true);
			Vector3 localPos = itemIconsBaseLocalPos + new Vector3(itemIdx % _itemIconHorMaxCnt * _itemIconInterval, itemIdx / _itemIconHorMaxCnt * -_itemIconInterval, 0.0f);
			icon.SetLocalPos(localPos);
			icon.SetIcon(EqItemIcon.IconType.EqItem, item.GetItemId().ToString());
			icon.SetCnt(item.GetCnt());
			icon.SetUpgradeLv(item.GetUpgradeLv());

			itemIdx++;
		}

		// Refresh heroAttrUpgrades.
		int upgradeIconIdx = 0;
		foreach (KeyValuePair<UpgItemId, int> kvp in hero._upgradeMgr._upgradeLvDict) {
			if (UpgItemUtil.GetUpgradeTargetEqItemId(kvp.Key) == EqItemId.Invalid && kvp.Value > 0) {
				if (_heroUpgradeIconList.Count == upgradeIconIdx) {
					UpgItemIcon icon = UpgItemIcon.Create(_heroInfoTr, "Common_HeroAttrUpg_" + upgradeIconIdx, 0.6f);
					_heroUpgradeIconList.Add(icon);
				}
				UpgItemIcon upgradeIcon = _heroUpgradeIconList[upgradeIconIdx];
				upgradeIcon.Clear();
				upgradeIcon.SetIcon(kvp.Key);
				upgradeIcon.SetUpgradeLv(kvp.Value);
				Vector3 localPos = itemIconsBaseLocalPos + new Vector3(itemIdx % _itemIconHorMaxCnt * _itemIconInterval, itemIdx / _itemIconHorMaxCnt * -_itemIconInterval, 0.0f);
				upgradeIcon.SetLocalPos(localPos);
				upgradeIcon.SetActive(true);

				upgradeIconIdx++;
				itemIdx++;
			}
		}
	}

	/// <summary>
	/// Must run every frame: it applies a pending money refresh, steps the gold and gem count-ups
	/// and the hero info fade, ticks an active countdown and cycles the warning text.
	/// </summary>
	public void Update()
	{
		// Flag set from outside and consumed here, so the refresh happens inside this frame
		// update.
		if (_refreshMoney_AdsReward) {
			RefreshMoney(false);
			_refreshMoney_AdsReward = false;
		}
		if (_goldTransition != null) {
			int val = (int)_goldTransition.CalcValue(Time.unscaledTime);
			_commonUiTr.Find("Gold/Label").GetComponent<UILabel>().text = val.ToString();
			if (_goldTransition.IsEnd(Time.unscaledTime)) {
				_goldTransition = null;
			}
		}
		if (_gemTransition != null) {
			int val = (int)_gemTransition.CalcValue(Time.unscaledTime);
			_commonUiTr.Find("Dia/Label").GetComponent<UILabel>().text = val.ToString();
			if (_gemTransition.IsEnd(Time.unscaledTime)) {
				_gemTransition = null;
			}
		}
		if (_countDown._isActive) {
			_countDown.Update();
		}
		UpdateEmptyItemSlotWarningStr();
		if (_heroInfoAlphaTransition != null) {
			UISprite heroInfoSprite = _heroInfoTr.GetComponent<UISprite>();
			Color col = heroInfoSprite.color;
			col.a = _heroInfoAlphaTransition.CalcValue(Time.time);
			heroInfoSprite.color = col;
			if (_heroInfoAlphaTransition.IsEnd(Time.time)) {
				_heroInfoAlphaTransition = null;
			}
		}
	}

	/// <summary>
	/// Only one confirm box can be open at a time; the callback is kept until OnClick handles one
	/// of its two buttons, and isAppQuitConfirm changes how the cancel button reacts to Escape.
	/// </summary>
	public void ShowConfirmBox(string msg, ConfirmBoxResultCallBack resultCb, bool isAppQuitConfirm = false)
	{
		Util.Assert(!_confirmBoxTr.gameObject.activeSelf);
		_confirmBoxTr.gameObject.SetActive(true);
		_confirmBoxTr.Find("Msg").GetComponent<UILabel>().text = msg;
		Util.Assert(resultCb != null);
		_confirmBoxResultCb = resultCb;
		_isAppQuitConfirm = isAppQuitConfirm;
	}

	public void ShowDisappearCenterMsg(string msg, int fontSize = 50, float activeDur = 3.0f, float localPosY = 0.0f, bool bgActive = true)
	{
		// Switching it off first means the final SetActive(true) activates it again even while a
		// message is still showing, so it goes through activation with the new text and
		// _activeDur.
		if (_disappearCenterMsgTr.gameObject.activeSelf) {
			_disappearCenterMsgTr.gameObject.SetActive(false);
		}

		Vector3 localPos = Vector3.zero;
		localPos.y = localPosY;
		_disappearCenterMsgTr.localPosition = localPos;

		Transform tr = _disappearCenterMsgTr.Find("Label");
		UILabel label = tr.GetComponent<UILabel>();
		label.text = msg;
		label.fontSize = fontSize;
		_disappearCenterMsgTr.GetComponent<Deactivator>()._activeDur = activeDur;
		tr.Find("Bg").gameObject.SetActive(bgActive);
		_disappearCenterMsgTr.gameObject.SetActive(true);
	}

	/// <summary>
	/// Showing the overlay hides every icon under Icons and shows only the named one; an unknown or
	/// null name trips the assert and leaves no icon visible.
	/// </summary>
	public void SetActiveWaiting(bool isActive, string iconName = null)
	{
		if (isActive) {
			_waitingTr.gameObject.SetActive(true);
			Transform iconsTr = _waitingTr.Find("Icons");
			for (int iIdx = 0; iIdx < iconsTr.childCount; iIdx++) {
				iconsTr.GetChild(iIdx).gameObject.SetActive(false);
			}
			Util.Assert(iconName != null);
			if (iconName != null) {
				Transform iconTr = iconsTr.Find(iconName);
				Util.Assert(iconTr != null);
				if (iconTr != null) {
					iconTr.gameObject.SetActive(true);
				}
			}
		}
		else {
			_waitingTr.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Tests only activeSelf; the assert checks that the parents are active too.
	/// </summary>
	public bool IsWaiting()
	{
		if (_waitingTr.gameObject.activeSelf) {
			Util.Assert(_waitingTr.gameObject.activeInHierarchy);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Turning the warning on restarts it at the first string and shows that string at once;
	/// turning it off sets the change time to 0, which stops UpdateEmptyItemSlotWarningStr.
	/// </summary>
	public void SetActive_EmptyItemSlotWarning(bool active)
	{
		if (active) {
			if (_emptyItemSlotWarningLabel.gameObject.activeSelf) {
				_emptyItemSlotWarningLabel.gameObject.SetActive(false);
			}
			_emptyItemSlotWarningLabel.gameObject.SetActive(true);
			_nextShowingEmptyItemSlotWarningIdx = 0;
			_emptyItemSlotWarningStrChangeTime = Time.time;
			UpdateEmptyItemSlotWarningStr();
		}
		else {
			_emptyItemSlotWarningLabel.gameObject.SetActive(false);
			_emptyItemSlotWarningStrChangeTime = 0.0f;
		}
	}

	/// <summary>
	/// Advances at most one string per call, every 3 s counted from the scheduled time rather than
	/// from now, and wraps to the first id after the last; if switched on at t 10, the strings
	/// change at 10, 13, 16 and so on.
	/// </summary>
	void UpdateEmptyItemSlotWarningStr()
	{
		if (_emptyItemSlotWarningStrChangeTime == 0.0f) {
			return;
		}
		if (Time.time >= _emptyItemSlotWarningStrChangeTime) {
			_emptyItemSlotWarningLabel.text = Db.GetStr(Table.Name.str,
														_emptyItemSlotWanringStrIdList[_nextShowingEmptyItemSlotWarningIdx++],
														"str_" + MainFrame._userData._languageCode);
			if (_nextShowingEmptyItemSlotWarningIdx == _emptyItemSlotWanringStrIdList.Count) {
				_nextShowingEmptyItemSlotWarningIdx = 0;
			}
			_emptyItemSlotWarningStrChangeTime += 3.0f;
		}
	}

	public enum ConfirmBoxResult
	{
		Confirm, Cancel
	}
	public delegate void ConfirmBoxResultCallBack(ConfirmBoxResult result);
	/// <summary>
	/// Callback and mode stored by ShowConfirmBox for the next confirm or cancel click.
	/// </summary>
	ConfirmBoxResultCallBack _confirmBoxResultCb;
	bool _isAppQuitConfirm;

	public void OnClick(Transform uiButtonTr)
	{
		switch (uiButtonTr.gameObject.name) {
		// The box is hidden before the callback runs, so the callback can open a new confirm box
		// without tripping the assert in ShowConfirmBox.
		case "Bn_ConfirmBox_Confirm":
			_confirmBoxTr.gameObject.SetActive(false);
			_confirmBoxResultCb(ConfirmBoxResult.Confirm);
			break;
		case "Bn_ConfirmBox_Cancel":
			_confirmBoxTr.gameObject.SetActive(false);
			// For an app-quit box, a cancel click made in the same frame as an Escape press
			// reports Confirm, so pressing Escape on the quit box confirms it when it triggers the
			// cancel button.
			if (_isAppQuitConfirm && Input.GetKeyDown(KeyCode.Escape)) {
				_confirmBoxResultCb(ConfirmBoxResult.Confirm);
			}
			else {
				_confirmBoxResultCb(ConfirmBoxResult.Cancel);
			}
			break;
		}
		// Every click, whether matched above or not, is also passed to the notify box and the
		// countdown while they are active.
		if (_notifyBox.IsActive()) {
			_notifyBox.OnClick(uiButtonTr);
		}
		if (_countDown._isActive) {
			_countDown.OnClick(uiButtonTr);
		}
	}
}
