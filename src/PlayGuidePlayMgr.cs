/*
 * Runs the play guide stage as a small state machine. Init loads the stage map, gives the hero a
 * controller and hides the stage progress and next-phase buttons. Update moves to the next enum
 * value when a state's timer expires. The Battle state scatters guide pickups and ends once all
 * drop items are gone, and Gameover pays the first-clear reward and opens the result page.
 */
using UnityEngine;
using System.Collections.Generic;
using g3;

public class PlayGuidePlayMgr : PlayMgr {
	public HeroController _heroController;
	float _gotoNextStateTime;
	enum State { Invalid = -1, BeforeBattleCalm, BeforeBattleShow, Battle, BeforeGameoverCalm, Gameover }
	State _state = State.Invalid;
	public const float kPlayGuideShowingDur = 5f;
	
	public override void Init(int stageNo) {
		Util.Assert(stageNo == Balancing.kPlayGuideStageNo);
		string mapId = Db.GetStr(Table.Name.stage, stageNo.ToString(), "map_id");
		MainFrame._battleObjMgr.ResetGameObjs(mapId, true);

		{
			_heroController = new HeroController();
			_heroController.Init(MainFrame._battleObjMgr._hero);
		}
			
		MainFrame._battle._mainPage._stageProgressTr.gameObject.SetActive(false);
		MainFrame._battle._mainPage._nextPhaseButtonTr.gameObject.SetActive(false);

		SetState(State.BeforeBattleCalm);
	}

	public override void Uninit() {
		_heroController.Uninit();
		_heroController = null;
	}

	public override void Update() {
		if (_state == State.Battle) {
			if (MainFrame._battleObjMgr._dropItemList.Count == 0) {
				SetState(State.BeforeGameoverCalm);
			}
		}
		// States advance in enum order, so the declared order of State is the play order. A zero
		// timer means the state waits for an event instead, which is how Battle and Gameover hold.
		if (_gotoNextStateTime != 0f && Time.time >= _gotoNextStateTime) {
			SetState((State)((int)_state + 1));
		}
		if (_heroController != null) {
			_heroController.Update();
		}
	}

	void SetState(State newState) {
		_gotoNextStateTime = 0f;
		switch (newState) {
			case State.BeforeBattleCalm:
				_gotoNextStateTime = Time.time + 1.0f;
				DamageText.ResetDamageTextDepth();
				break;
			case State.BeforeBattleShow: {
				_gotoNextStateTime = Time.time + 1f;
				break;
			}
			case State.Battle: {
				List<string> chStrIdList = new List<string>();

				Util.Assert(MainFrame._battleObjMgr._hero != null);
				{
					// Collects hero-specific guide strings playguide_<chId>_01, _02 and so on up
					// to the first missing id, then the shared playguide_01 onward; the two-digit
					// format turns index 1 into 01.
					int tmpStrIdIdx = 1;
					while (true) {
						string tmpStrId = string.Format("playguide_{0}_{1:00}", MainFrame._battleObjMgr._hero._chId, tmpStrIdIdx);
						if (Db.IsExist(Table.Name.str, tmpStrId)) {
							chStrIdList.Add(tmpStrId);
						} else {
							break;
						}
						tmpStrIdIdx++;
					}
				}

				int strIdIdx = 1;
				while (true) {
					string strId = string.Format("playguide_{0:00}", strIdIdx);
					if (Db.IsExist(Table.Name.str, strId)) {
						chStrIdList.Add(strId);
					} else {
						break;
					}
					strIdIdx++;
				}

				Vector2i heroTilePos = MainFrame._battleObjMgr._hero.GetTilePos();
				List<Vector2i> usedTilePosList = new List<Vector2i>();
				// Draws random placeable tiles, skipping repeats and any tile within two columns
				// of the hero, until each string has its own tile; the map must hold enough such
				// tiles for this loop to end.
				while (usedTilePosList.Count < chStrIdList.Count) {
					int rnd = Util.RandomIntMaxExclusive(0, MainFrame._battleObjMgr._map._placeablePosList.Count);
					Vector2i cand = MainFrame._battleObjMgr._map._placeablePosList[rnd];
					if (usedTilePosList.Contains(cand)) {
						// Nothing.
					} else {
						if (Mathf.Abs(heroTilePos.x - cand.x) > 2) {
							usedTilePosList.Add(cand);
						}
					}
				}
				Util.Assert(chStrIdList.Count == usedTilePosList.Count);
				for (int i = 0; i < chStrIdList.Count; i++) {
					MainFrame._battleObjMgr.CreateMiscDropItem(MiscDropItem.MiscDropItemType.PlayGuide, chStrIdList[i], Util.TilePos2LocalPos(usedTilePosList[i]));
				}
				break;
			}
			case State.BeforeGameoverCalm: {
				_gotoNextStateTime = Time.time + kPlayGuideShowingDur + 1.0f;
				break;
			}
			case State.Gameover: {
				int curStageNo;
				int curStagePhase;
				MainFrame._userData.GetTryingStageData(out curStageNo, out curStagePhase);
				// The reward is paid only while the user's trying stage is the play guide stage,
				// and that stage is then recorded as cleared; gold and gem are not expected to
				// both be positive.
				if (curStageNo == Balancing.kPlayGuideStageNo) {
					int rewardGold = ClearReward.GetRewardGold(Balancing.kPlayGuideStageNo);
					int rewardGem = ClearReward.GetRewardGem(Balancing.kPlayGuideStageNo);
					Util.Assert(!(rewardGold > 0 && rewardGem > 0));
					if (rewardGold > 0) {
						MainFrame._userData.AddGold(rewardGold);
						string noticeStr = string.Format(Db.GetStr(Table.Name.str, "bepaid_gold", "str_"+MainFrame._userData._languageCode), rewardGold);
						MainFrame._battle._mainPage.SetBattleNotice(noticeStr);
					}
					if (rewardGem > 0) {
						MainFrame._userData.AddGem(rewardGem);
						string noticeStr = string.Format(Db.GetStr(Table.Name.str, "bepaid_dia", "str_"+MainFrame._userData._languageCode), rewardGem);
						MainFrame._battle._mainPage.SetBattleNotice(noticeStr);
					}
					MainFrame._commonUi.RefreshMoney();
					MainFrame._userData.SetNewClearStageNo(Balancing.kPlayGuideStageNo);
				}
				{
					MainFrame._battle._resultPage.Activate();
				}
				break;
			}
			default: Util.Assert(false); break;
		}
		_state = newState;
	}

	public override void HandleCharacterDeath(Character deadChar) {
		Util.Assert(false);
	}
}
