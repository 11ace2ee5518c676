/*
 * Queues on-screen notifications and shows them one at a time in a single box. The add methods
 * append a message entry or an unlock entry to a first-in, first-out list, and show the head at
 * once only when the box is hidden. Otherwise the entry waits until the OK button calls
 * ShowNextNotifyData. That method removes the head, fills either the "Msg" label or the "Unlock"
 * panel, and hides the box once the list is empty. For unlock entries, the type decides the title,
 * icon and localized description, and the string payload is converted to an upgrade item,
 * equipment item or skill id where that type needs one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NotifyBox {
	public enum UnlockNotifyType {
		InfiniteMode,
		MovePhase,
		PreUpgItem,
		BattleLocalBuff,
		Artefact,
		EqItemSlot,
		EqItem,
		UpgItem,
		Hero2Skill,
	}

	/*****************************************************
	 * inner class
	 * **************************************************/
	abstract class NotifyData {
		public enum Type {
			Msg,
			Unlock,
		}
		public abstract Type GetNotifyDataType();
	}
	class MsgNotifyData : NotifyData {
		public string _msg;
		public int _fontSize;

		public override Type GetNotifyDataType() {
			return Type.Msg;
		}
	}
	class UnlockNotifyData : NotifyData {
		public UnlockNotifyType _unlockNotifyType;
		/// <summary>
		/// The meaning of this payload depends on the unlock type. It is converted to an upgrade
		/// item id, an equipment item id or an integer skill id, and other types ignore it.
		/// </summary>
		public string _data = string.Empty;

		public override Type GetNotifyDataType() {
			return Type.Unlock;
		}
	}

	/*****************************************************
	 * public function
	 * **************************************************/
	public NotifyBox(Transform notifyBoxTr) {
		_tr = notifyBoxTr;
		// The box starts hidden, so the first entry added is shown immediately.
		_tr.gameObject.SetActive(false);

		/* set iconType depth */
		int baseDepth = _tr.Find("Bg").GetComponent<UISprite>().depth;
		Util.ApplyBaseDepth(_tr.Find("Unlock/UnlockIcons/EqItemIcon"), baseDepth);
		Util.ApplyBaseDepth(_tr.Find("Unlock/UnlockIcons/UpgItemIcon"), baseDepth);
		Util.ApplyBaseDepth(_tr.Find("Unlock/UnlockIcons/SkillIcon"), baseDepth);
	}
	public bool IsActive() {
		// Being active means an entry is on screen; the list holds only entries that have not been
		// shown yet.
		return _tr.gameObject.activeSelf;
	}
	public void AddMsgNotify(string msg, int fontSize = 54) {
		// When no size is given, the default is 54.
		Util.Assert(fontSize > 0);
		MsgNotifyData data = new MsgNotifyData();
		data._msg = msg;
		data._fontSize = fontSize;
		_notifyDataList.Add(data);

		// If the box is already showing, the entry just waits. If the box is hidden, the entry is
		// shown now, so a lone entry never waits for a click.
		if (!_tr.gameObject.activeSelf) {
			ShowNextNotifyData();
		}
	}
	public void AddUnlockNotify(UnlockNotifyType unlockNotifyType, string data = "") {
		UnlockNotifyData unlockData = new UnlockNotifyData();
		unlockData._unlockNotifyType = unlockNotifyType;
		unlockData._data = data;
		_notifyDataList.Add(unlockData);

		if (!_tr.gameObject.activeSelf) {
			ShowNextNotifyData();
		}
	}
	public void ShowNextNotifyData() {
		// Entries are taken from the front, so they appear in the order they were added.
		if (_notifyDataList.Count > 0) {
			NotifyData notifyData = _notifyDataList[0];
			_notifyDataList.RemoveAt(0);

			Transform msgTr = _tr.Find("Msg");
			// Both panels are hidden before one is chosen, so content from the previous entry
			// cannot remain visible.
			msgTr.gameObject.SetActive(false);
			Transform unlockTr = _tr.Find("Unlock");
			unlockTr.gameObject.SetActive(false);

			if (notifyData.GetNotifyDataType() == NotifyData.Type.Msg) {
				MsgNotifyData msgData = notifyData as MsgNotifyData;
				UILabel label = msgTr.GetComponent<UILabel>();
				// If the size is not positive, the label keeps its last font size.
				if (msgData._fontSize > 0) {
					label.fontSize = msgData._fontSize;
				}
				label.text = msgData._msg;
				msgTr.gameObject.SetActive(true);
			} else if (notifyData.GetNotifyDataType() == NotifyData.Type.Unlock) {
				Transform unlockLabelTr = unlockTr.Find("UnlockLabel");
				unlockLabelTr.gameObject.SetActive(false);
				Transform unlockIconsTr = unlockTr.Find("UnlockIcons");
				unlockIconsTr.gameObject.SetActive(false);
				// Every icon child is hidden, so only the one that this type enables is shown.
				for (int i = 0; i < unlockIconsTr.childCount; i++) {
					unlockIconsTr.GetChild(i).gameObject.SetActive(false);
				}
				UILabel descLabel = unlockTr.Find("Desc").GetComponent<UILabel>();
				UnlockNotifyData unlockData = notifyData as UnlockNotifyData;
				switch(unlockData._unlockNotifyType)
				{
				// InfiniteMode and Artefact show a fixed text title and no icon.
				case UnlockNotifyType.InfiniteMode:
					unlockLabelTr.gameObject.SetActive(true);
					unlockLabelTr.GetComponent<UILabel>().text = "INFINITE";
					descLabel.text = Db.GetLanguageStr("unlock_desc_infinite");
					break;

				case UnlockNotifyType.Artefact:
					unlockLabelTr.gameObject.SetActive(true);
					unlockLabelTr.GetComponent<UILabel>().text = "Artefact";
					descLabel.text = Db.GetLanguageStr("unlock_desc_artefact");
					break;

				case UnlockNotifyType.MovePhase:
				case UnlockNotifyType.PreUpgItem:
				case UnlockNotifyType.BattleLocalBuff:
				case UnlockNotifyType.EqItemSlot:
				case UnlockNotifyType.EqItem:
				case UnlockNotifyType.UpgItem:
				case UnlockNotifyType.Hero2Skill:
					unlockIconsTr.gameObject.SetActive(true);
					unlockIconsTr.Find("Name").gameObject.SetActive(true);
					UILabel nameLabel = unlockIconsTr.Find("Name").GetComponent<UILabel>();

					// This inner switch repeats the type to choose the icon and texts, and each
					// case enables only the child it fills.
					switch(unlockData._unlockNotifyType) {
					case UnlockNotifyType.UpgItem:
						{
							UpgItemId upgItemId = UpgItemUtil.ConvertToUpgItemId(unlockData._data);
							// The name reads "[<localized upgrade>] <target description>". The
							// description is the item text, then a blank line, then the general
							// unlock note.
							nameLabel.text = String.Format("[{0}] {1}", Db.GetLanguageStr("upgrade"), UpgItemUtil.GetUpgradeTargetDesc(upgItemId));
							UpgItemIcon upgItemIcon = unlockIconsTr.Find("UpgItemIcon").GetComponent<UpgItemIcon>();
							upgItemIcon.Clear();
							upgItemIcon.SetIcon(upgItemId);
							upgItemIcon.gameObject.SetActive(true);
							descLabel.text = String.Format("{0}\n\n{1}",
							                               UpgItemUtil.GetDesc(upgItemId),
							                               Db.GetLanguageStr("unlock_desc_upgitem"));
						}
						break;

					case UnlockNotifyType.EqItemSlot:
						{
							nameLabel.text = String.Format("{0}", Db.GetLanguageStr("equipment_slot"));
							EqItemIcon eqItemIcon = unlockIconsTr.Find("EqItemIcon").GetComponent<EqItemIcon>();
							eqItemIcon.Clear();
							// A slot unlock shows the Expand image instead of an item.
							eqItemIcon.SetIcon(EqItemIcon.IconType.Expand);
							eqItemIcon.gameObject.SetActive(true);
							descLabel.text = String.Format("{0}",
							                               Db.GetLanguageStr("unlock_desc_eqitem_slot"));
						}
						break;

					case UnlockNotifyType.EqItem:
						{
							EqItemId eqItemId = EqItem.ConvertToEqItemId(unlockData._data);
							// The name comes from the eq_item table column for the user's
							// language, which is "name_" followed by the language code.
							nameLabel.text = String.Format("[{0}] {1}", Db.GetLanguageStr("equipment"), Db.GetStr(Table.Name.eq_item, eqItemId.ToString(), "name_"+MainFrame._userData._languageCode));
							EqItemIcon eqItemIcon = unlockIconsTr.Find("EqItemIcon").GetComponent<EqItemIcon>();
							eqItemIcon.Clear();
							eqItemIcon.SetIcon(EqItemIcon.IconType.EqItem, eqItemId.ToString());
							eqItemIcon.gameObject.SetActive(true);
							descLabel.text = String.Format("{0}\n\n{1}",
							                               EqItem.GetDesc(eqItemId),
							                               Db.GetLanguageStr("unlock_desc_eqitem"));
						}
						break;

					case UnlockNotifyType.Hero2Skill: 
						{
							// int.Parse throws if the payload is not an integer string, so
							// Hero2Skill entries must carry a numeric skill id.
							int skillId = int.Parse(unlockData._data);
							nameLabel.text = String.Format("[{0}] {1}", Db.GetLanguageStr("skill"), Db.GetStr(Table.Name.skill, skillId.ToString(), "name_"+MainFrame._userData._languageCode));
							SkillIcon skillIcon = unlockIconsTr.Find("SkillIcon").GetComponent<SkillIcon>();
							skillIcon.Clear();
							skillIcon.SetIcon(skillId);
							skillIcon.gameObject.SetActive(true);
							descLabel.text = String.Format("{0}\n\n{1}",
							                               Db.GetStr(Table.Name.skill, skillId.ToString(), "desc_"+MainFrame._userData._languageCode),
							                               Db.GetLanguageStr("unlock_desc_skill"));
						}
						break;

					case UnlockNotifyType.BattleLocalBuff:
						nameLabel.text = Db.GetLanguageStr("buff");
						unlockIconsTr.Find("LocalBuffDropItem").gameObject.SetActive(true);
						descLabel.text = Db.GetLanguageStr("unlock_desc_battle_localbuff");
						break;

					case UnlockNotifyType.MovePhase:
						nameLabel.text = Db.GetLanguageStr("move_phases");
						unlockIconsTr.Find("MovePhase").gameObject.SetActive(true);
						descLabel.text = Db.GetLanguageStr("unlock_desc_movephase");
						break;

					case UnlockNotifyType.PreUpgItem:
						nameLabel.text = Db.GetLanguageStr("preupgitem_shop");
						unlockIconsTr.Find("PreUpgItem").gameObject.SetActive(true);
						descLabel.text = Db.GetLanguageStr("unlock_desc_preupgitem");
						break;
						
					default:
						Util.Assert(false);
						break;
					}
					break;
					
				default: Util.Assert(false); break;
				}
				// The panel is shown only after its contents have been filled.
				unlockTr.gameObject.SetActive(true);
			} else {
				Util.Assert(false);
			}
			_tr.gameObject.SetActive(true);
		} else {
			// When the list is empty, pressing OK on the last entry closes the box.
			_tr.gameObject.SetActive(false);
		}
	}

	/*****************************************************
	 * event handler
	 * **************************************************/
	public void OnClick(Transform uiButtonTr) {
		// Only the OK button is handled; any other button name is ignored.
		switch (uiButtonTr.gameObject.name) {
		case "Bn_NotifyBox_Ok": ShowNextNotifyData(); break;
		}
	}
	
	/*****************************************************
	 * private function
	 * **************************************************/

	/*****************************************************
	 * variable
	 * **************************************************/
	Transform _tr;
	/// <summary>
	/// First-in, first-out list of waiting entries; the entry on screen has already been removed
	/// from it.
	/// </summary>
	List<NotifyData> _notifyDataList = new List<NotifyData>();
}
