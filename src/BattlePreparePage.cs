/*
 * Runs the lobby's battle-prepare screen: a horizontally scrolling row of monster icons built once
 * from a fixed id list, plus a mode-select sub page. Init clones a hidden sample icon for each id
 * and names it Monster_{index}, so lookups and clicks map back to the list. Activate refreshes the
 * icons from the user's clear levels and centers the row on the last monster in an unbroken run of
 * cleared ones. Drags move the row and the highlight. A short tween then snaps it, and Update
 * advances that tween.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattlePreparePage
{
	/********************************************************************/
	/* Public.															*/
	/********************************************************************/
	public bool _isActive = false;

	/********************************************************************/
	/* Private.															*/
	/********************************************************************/
	// Ui.
	Transform _tr;

	// Monster Icon List.
	const float _itemIconInterval = 250;
	/// <summary>
	/// Parent of the cloned icons; moving its local x scrolls the whole row, and icon i sits
	/// centered when x equals -250 * i.
	/// </summary>
	Transform _itemIconListTr;
	ScrollSensor _itemIconListScrollSensor;
	/// <summary>
	/// The running snap tween of the row position; while it is non-null, drag input is ignored.
	/// </summary>
	SinTransition_Vector3 _listTrLocalPosTransition;

	/// <summary>
	/// Index of the highlighted icon, which is also the target the row snaps to when a drag ends.
	/// </summary>
	int _curItemIdx; // for monster, skill, eqItem.

	// Sub page.
	ModeSelectPage _modeSelectPage;

	// Data.
	// 임시 몬스터 데이터.

	List<string> _monsterCharIdList = new List<string>();

	/// <summary>
	/// Scales a character's battle sprite width down to its lobby icon size, e.g. a 300 wide sprite
	/// becomes a (int)(300 * 0.4) = 120 square.
	/// </summary>
	const float kBattleWidth2LobbyWidth = 0.4f;

	public BattlePreparePage()
	{
	}

	public void Init()
	{
		_tr = MainFrame._lobby._tr.Find("BattlePrepare");
		_tr.gameObject.SetActive(false);

		// Monster.
		_monsterCharIdList.Add("Slime");
		_monsterCharIdList.Add("Rabbit");
		_monsterCharIdList.Add("Orc");
		_monsterCharIdList.Add("Cow");
		_monsterCharIdList.Add("Bee");
		_monsterCharIdList.Add("Rose");
		_monsterCharIdList.Add("Hunter");
		_monsterCharIdList.Add("Dino");
		_monsterCharIdList.Add("Zbird");
		_monsterCharIdList.Add("Sword");
		_monsterCharIdList.Add("Oldm");

		_itemIconListTr = _tr.Find("ItemList");
		_itemIconListScrollSensor = new ScrollSensor();
		_itemIconListScrollSensor.Init(_tr.Find("ItemListScrollArea").GetComponent<BoxCollider>(), HandleItemIconListScroll);

		_itemIconListTr.Find("Sample").gameObject.SetActive(false);
		Transform srcIconTr = _itemIconListTr.Find("Sample/Item");
		for (int i = 0; i < _monsterCharIdList.Count; ++i)
		{
			GameObject newObj = MonoBehaviour.Instantiate(srcIconTr.gameObject, _itemIconListTr);
			// The Monster_{i} name is the only link between an icon and its list index, used by
			// RefreshMonsters, ShowMonster and OnClick.
			newObj.name = string.Format("Monster_{0}", i);
			newObj.GetComponent<UIButton>().tweenTarget = null;
			newObj.gameObject.SetActive(true);

			Transform tr = newObj.transform;
			tr.localPosition = new Vector3(i * _itemIconInterval, 0, 0);
		}

		// Sub page.
		_modeSelectPage = new ModeSelectPage();
		_modeSelectPage.Init();
	}

	public void Activate()
	{
		_isActive = true;
		_tr.gameObject.SetActive(true);

		MainFrame._commonUi.RefreshHeroInfo();
		Util.SetUIButtonEnabled(_tr.Find("Bn_Artefact"), false);
		MainFrame._commonUi.SetActive_EmptyItemSlotWarning(MainFrame._userData.ContainsInEqItemSlots(EqItemId.Invalid));

		// 몬스터 Active/Deactive, 아이콘 밝기, Clear/Unknown.
		if (BeginnerInducer.BuyEqItemSlot() == true)
		{
			// 손가락 표시.
			MainFrame._commonUi.SetHand(true, _tr.Find("Bn_EqItem").position);
		}

		RefreshMonsters();

		// 목록을 움직여서 가장 최근 하나만 언락된 몬스터의 위치로 옮기기(이전 몬스터 모두 클리어했으므로).
		int showIdx = 0;
		// Finds the last index in the run of cleared monsters that starts at the first one; e.g.
		// clear levels 3, 1, 0, 2 give showIdx 1, and an uncleared first monster leaves it at 0.
		for (int i = 0; i < _monsterCharIdList.Count; ++i)
		{
			string idStr = _monsterCharIdList[i];
			int clearLv = MainFrame._userData.GetMonsterClearLv(idStr);
			if (clearLv > 0)
			{
				showIdx = i;
			}
			else
			{
				break;
			}
		}

		ShowMonster(showIdx);
	}

	public void Deactivate()
	{
		_isActive = false;
		_tr.gameObject.SetActive(false);
		MainFrame._commonUi.SetActive_EmptyItemSlotWarning(false);
		MainFrame._commonUi.SetHand(false, Vector3.zero);

		// Sub page.
		if (_modeSelectPage._isActive)
			_modeSelectPage.Deactivate();
	}

	public void Update()
	{
		_itemIconListScrollSensor.Update();

		if (_listTrLocalPosTransition != null)
		{
			// The row follows the tween by time; once the tween reports its end it is dropped,
			// which lets drag input through again.
			_itemIconListTr.localPosition = _listTrLocalPosTransition.CalcValue(Time.time);
			if (_listTrLocalPosTransition.IsEnd(Time.time))
				_listTrLocalPosTransition = null;
		}

		// Sub page.
		if (_modeSelectPage._isActive)
			_modeSelectPage.Update();
	}

	/// <summary>
	/// Resets every icon's sprite, Unknown mark and bottom label. It then shows the idle-animated
	/// character when its clear level is above zero, or the Unknown mark and where the monster next
	/// appears when it is zero.
	/// </summary>
	void RefreshMonsters()
	{
		for (int i = 0; i < _monsterCharIdList.Count; ++i)
		{
			Transform monsterTr = _itemIconListTr.Find("Monster_" + i);

			// 다시 비활성 시킨다.
			monsterTr.Find("CharSprite").gameObject.SetActive(false);
			monsterTr.Find("Unknown").gameObject.SetActive(false);
			monsterTr.Find("BottomLabel").gameObject.SetActive(false);

			string charIdStr = _monsterCharIdList[i];
			int clearLv = MainFrame._userData.GetMonsterClearLv(charIdStr);
			int viewLv = clearLv;

			UISprite charSprite = monsterTr.Find("CharSprite").GetComponent<UISprite>();

			// Clear/Unknown.
			if (clearLv == 0)
			{
				int nextAppearanceStageNo = -1;
				int monsterLv = 0;
				bool result = MonsterUtil.GetAppearancePhaseNoLv(charIdStr, ref nextAppearanceStageNo, ref monsterLv);
				Util.Assert(result == true, charIdStr);

				if (result)
				{
					// StageNo.
					monsterTr.Find("BottomLabel").gameObject.SetActive(true);
					// Appearance stages within the first group are shown by number; any later
					// stage gets the infinite-mode label instead.
					if (nextAppearanceStageNo <= StageCalc.kStagePerAppearanceGroup * 1)
					{
						monsterTr.Find("BottomLabel").GetComponent<UILabel>().text = string.Format("STAGE {0}", nextAppearanceStageNo);
					}
					else
					{
						Util.Assert(StageCalc.kStagePerAppearanceGroup * 2 < nextAppearanceStageNo && nextAppearanceStageNo <= StageCalc.kStagePerAppearanceGroup * 3);
						monsterTr.Find("BottomLabel").GetComponent<UILabel>().text = string.Format("INFINITE HELL");
					}
				}

				monsterTr.Find("Unknown").gameObject.SetActive(true);
			}
			else
			{
				charSprite.color = Color.white;
			}

			// Character에 대한 그림.
			// Clear했으면 멋진 그림, 아닌 경우 Unknown(검은색만 semi).
			if (viewLv > 0)
			{
				int width = (int)(CharacterUtil.GetCharacterSpriteWidth(charIdStr, viewLv) * kBattleWidth2LobbyWidth);
				charSprite.width = width;
				charSprite.height = width;

				string aniObjectName = Db.GetStr(Table.Name.character, charIdStr, "ani_object_name");
				monsterTr.Find("CharSprite").GetComponent<SpriteAniCmpt>().SetAni(aniObjectName, "Idle");
				monsterTr.Find("CharSprite").gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Highlights idx and, unless told otherwise, tweens the row so that icon is centered; drag
	/// handling passes false so the row keeps following the finger.
	/// </summary>
	void ShowMonster(int idx, bool moveIconToCenter = true)
	{
		_curItemIdx = idx;

		// 몬스터가 중앙에 살짝 이동한다(안그러면 그림이 좀 치우쳐 보인다).
		if (moveIconToCenter)
		{
			Vector3 startPos = _itemIconListTr.localPosition;
			Vector3 endPos = new Vector3(-_itemIconInterval * _curItemIdx, startPos.y, 0);
			_listTrLocalPosTransition = new SinTransition_Vector3(Time.time, Time.time + 0.2f, startPos, endPos, Mathf.PI / 2);
		}

		// 몬스터의 밝기 변경.
		for (int i = 0; i < _monsterCharIdList.Count; ++i)
		{
			var choosedTr = _itemIconListTr.Find(string.Format("Monster_{0}", i));
			// The selected icon is opaque, and the others drop to alpha 70/255, about 0.27.
			choosedTr.GetComponent<UISprite>().color = new Color(1, 1, 1, i == _curItemIdx ? 1.0f : 70 / 255.0f);
		}
	}

	/// <summary>
	/// Moved drags the row within the icon range and moves the highlight to the first icon nearer
	/// the center than the current one; Ended snaps the row to the highlighted icon.
	/// </summary>
	void HandleItemIconListScroll(TouchPhase touchPhase, Vector3 deltaPosition)
	{
		// 아이템 리스트 연출중에는 터치이벤트를 수신하지 않음.
		if (_listTrLocalPosTransition != null)
			return;

		switch (touchPhase)
		{
			case TouchPhase.Began:
			break;

			case TouchPhase.Moved:
			{
				// 보이는 첫번재 -> 마지막 순서대로 Loop.
				float minX = -_itemIconInterval * (_monsterCharIdList.Count - 1);
				Vector3 curTrLocalPos = _itemIconListTr.localPosition;
				curTrLocalPos.x = Util.MinMax(minX, curTrLocalPos.x + deltaPosition.x, 0);
				_itemIconListTr.localPosition = curTrLocalPos; // 변경된것

				float curItemX = -_itemIconInterval * _curItemIdx;

				for (int i = 0; i < _monsterCharIdList.Count; ++i)
				{
					float searchedPoxX = -_itemIconInterval * i;

					// E.g. with the row at x = -300 and icon 0 highlighted (distance 300), icon 1
					// at -250 is only 50 away, so it becomes highlighted without moving the row.
					if (i != _curItemIdx && Mathf.Abs(searchedPoxX - curTrLocalPos.x) < Mathf.Abs(curItemX - curTrLocalPos.x))
					{
						// 중앙에 들어왔으니 Show.
						ShowMonster(i, false);
						break;
					}
				}
			}
			break;

			case TouchPhase.Ended:
			// 중앙에 정확히 맞도록 Move.
			ShowMonster(_curItemIdx, true);
			break;

			default:
			Util.Assert(false);
			break;
		}
	}

	public void HandleSecPass()
	{
		// Sub page.
		if (_modeSelectPage._isActive)
			_modeSelectPage.HandleSecPass();
	}

	public void OnClick(Transform uiButtonTr)
	{
		// While mode select is open it receives every click, so this page's own buttons do
		// nothing.
		if (_modeSelectPage._isActive)
		{
			_modeSelectPage.OnClick(uiButtonTr);
		}
		else
		{
			string name = uiButtonTr.gameObject.name;

			switch (name)
			{
				// 스킬.
				case "Bn_Skill":
				{
					MainFrame._lobby.SetPage(Lobby.Page.Skill);
				}
				break;

				case "Bn_EqItem":
				{
					MainFrame._lobby.SetPage(Lobby.Page.EqItem);
				}
				break;

				// Play.
				case "Bn_PlayBattle":
				{
					MainFrame._lobby.SetPage(Lobby.Page.StageSelect);
				}
				break;

				case "Bn_CloseBattlePrepare":
				{
					MainFrame._lobby.SetPage(Lobby.Page.Title);
				}
				break;

				default:
				{
					if (name.StartsWith("Monster_"))
					{
						// Icon names parse back to their index, e.g. Monster_3 selects index 3.
						int idx = int.Parse(name.Substring("Monster_".Length));
						ShowMonster(idx);
					}
				}
				break;
			}
		}
	}
}
