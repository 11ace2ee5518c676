/*
 * Queues monster spawns for a battle phase and releases them after a delay. SpawnMonsterSet reads
 * the monster_set table row for the phase and builds boss, mid and low entries. It spreads them
 * along a floor strip beside the hero and stores each one, with a portal and a spawn time, in
 * _spawnDataList. Update, called each frame, ticks the portals and hands every entry whose time
 * has come to the battle object manager to create the monster. IsLowMidMonsterSpawnCycle reports
 * when the cycle timer set by SpawnMonsterSet has run out, and IsAllBossMonstersDead treats queued
 * bosses as still alive.
 */
using UnityEngine;
using System.Collections.Generic;
using g3;

public class BtMonsterMgr {
	/// <summary>
	/// Time at which IsLowMidMonsterSpawnCycle turns true; it starts at 0, so that check is true
	/// until the first SpawnMonsterSet call sets it.
	/// </summary>
	float _nextLowMidMonsterSpawnTime;

	public BtMonsterMgr() {}

	public void Init() {}

	public void Uninit() {
		ClearRemainedSpawnDatas();
	}

	/// <summary>
	/// Uninits every queued portal and empties the queue, so no pending monster is created
	/// afterwards.
	/// </summary>
	public void ClearRemainedSpawnDatas() {
		for (int i = 0; i < _spawnDataList.Count; i++) {
			_spawnDataList[i]._spawnPortal.Uninit();
			_spawnDataList[i]._spawnPortal = null;
		}
		_spawnDataList.Clear();
	}

	public void Update() {
		// Walks backwards so that RemoveAt(i) does not shift entries still to be visited.
		for (int i = _spawnDataList.Count-1; i >= 0; i--) {
			SpawnData data = _spawnDataList[i];
			data._spawnPortal.Update();
			// Before its spawn time an entry only ticks its portal; once the time is reached, the
			// monster is created at the stored position with the queued level, phase and grade,
			// and the portal is released.
			if (Time.time >= data._spawnTime) {
				MainFrame._battleObjMgr.CreateMonster(data._characterId, data._lv, data._phaseNo, data._grade, data._spawnPos);
				data._spawnPortal.Uninit();
				data._spawnPortal = null;
				_spawnDataList.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// A boss still waiting in the spawn queue counts as alive, so this returns true only when no
	/// boss is queued and every boss in the monster team list is dead.
	/// </summary>
	public bool IsAllBossMonstersDead() {
		for (int i = 0; i < _spawnDataList.Count; i++) {
			if (_spawnDataList[i]._grade == Character.MonsterGrade.Boss) {
				return false;
			}
		}
		for (int i = 0; i < MainFrame._battleObjMgr._monsterTeamEntityList.Count; i++) {
			Character monst = MainFrame._battleObjMgr._monsterTeamEntityList[i];
			if (monst.IsBossMonster() && monst.IsAlive()) {
				return false;
			}
		}
		return true;
	}

	public bool IsLowMidMonsterSpawnCycle() {
		if (Time.time >= _nextLowMidMonsterSpawnTime) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Picks one id from a comma list of id,weight pairs, with odds proportional to weight. Weights
	/// are summed into running totals, and a random number in [0, total) selects the first entry
	/// whose running total exceeds it. For A,3,B,1 the totals are 3 and 4, so rolls 0 to 2 give A
	/// and a roll of 3 gives B.
	/// </summary>
	string RandMonsterId(string idGravityListStr) {
		// e.g. Rat,40,Slime,40,SlimeBlue,16,SlimeRed,2,SlimeGreen,1,SnakeGreen,1
		string[] splitedArr = idGravityListStr.Split(','); Util.Assert(splitedArr.Length % 2 == 0);
		List<IdGravityData> idGravityDataList = new List<IdGravityData>();
		for (int i = 0; i < splitedArr.Length;) {
			IdGravityData dat;
			dat = new IdGravityData();
			dat.id = splitedArr[i++];
			dat.gravity = int.Parse(splitedArr[i++]);
			if (idGravityDataList.Count == 0) {
				dat.accumGravity = dat.gravity;
			} else if (idGravityDataList.Count > 0) {
				dat.accumGravity = idGravityDataList[idGravityDataList.Count-1].accumGravity + dat.gravity;
			}
			idGravityDataList.Add(dat);
		}
		string result = string.Empty;
		int rnd = Random.Range(0, idGravityDataList[idGravityDataList.Count-1].accumGravity);
		for (int i = 0; i < idGravityDataList.Count; i++) {
			if (rnd < idGravityDataList[i].accumGravity) {
				result = idGravityDataList[i].id;
				break;
			}
		}
		Util.Assert(result.Length > 0);
		return result;
	}

	/// <summary>
	/// Builds the spawn set for a phase: an optional boss first, then enough mid monsters to top up
	/// the phase's mid count, then low monsters unless the field is crowded. All of them are then
	/// queued with positions and staggered times, and the low/mid cycle timer restarts unless the
	/// method returns early for lack of spawn tiles.
	/// </summary>
	public void SpawnMonsterSet(int paramPhaseNo, bool spawnBoss = false) {
		List<SpawnData> spawnDataList = new List<SpawnData>();

		// Phases past the last table row reuse that row and make up the difference in levels: with
		// paramPhaseNo 12 and a final phase of 10, row 10 is read and every level gets +2.
		int physicalPhaseNo = Mathf.Min(paramPhaseNo, MonsterUtil._physicalFinalPhaseNo);
		int lvDiff = paramPhaseNo - physicalPhaseNo;

		if (spawnBoss) {
			string bossChId = RandMonsterId(Db.GetStr(Table.Name.monster_set, physicalPhaseNo.ToString(), "boss_monster_id_gravity_list"));
			int bossLv = Db.GetInt(Table.Name.monster_set, physicalPhaseNo.ToString(), "boss_monster_lv", 0);
			BattlePlayMgr playMgr = MainFrame._battle.GetPlayMgrAsBattlePlayMgr();
			// For normal stages, the final-phase boss list replaces the regular one on the phase
			// equal to the stage number. For the infinity stage it does so on any phase beyond the
			// phase stored in the user's trying-stage data. In both cases this happens only when
			// that column is not empty.
			if (playMgr._stageNo <= Const.MAX_STAGE_CNT) {
				if (paramPhaseNo == playMgr._stageNo) {
					if (Db.GetStr(Table.Name.monster_set, physicalPhaseNo.ToString(), "final_phase_boss_monster_id_gravity_list").Length > 0) {
						bossChId = RandMonsterId(Db.GetStr(Table.Name.monster_set, physicalPhaseNo.ToString(), "final_phase_boss_monster_id_gravity_list"));
						bossLv = Db.GetInt(Table.Name.monster_set, physicalPhaseNo.ToString(), "final_phase_boss_monster_lv", 0);
					}
				}
			} else {
				Util.Assert(playMgr._stageNo == Const.INFINITY_STAGE_NO);
				int stageNo;
				int stagePhaseNo; 
				MainFrame._userData.GetTryingStageData(out stageNo, out stagePhaseNo); Util.Assert(stageNo == Const.INFINITY_STAGE_NO);
				if (paramPhaseNo > stagePhaseNo) {
					if (Db.GetStr(Table.Name.monster_set, physicalPhaseNo.ToString(), "final_phase_boss_monster_id_gravity_list").Length > 0) {
						bossChId = RandMonsterId(Db.GetStr(Table.Name.monster_set, physicalPhaseNo.ToString(), "final_phase_boss_monster_id_gravity_list"));
						bossLv = Db.GetInt(Table.Name.monster_set, physicalPhaseNo.ToString(), "final_phase_boss_monster_lv", 0);
					}
				}
			}
			Util.Assert(bossChId.Length > 0 && bossLv > 0);
			SpawnData bossData = new SpawnData();
			bossData._characterId = bossChId;
			bossData._lv = bossLv + lvDiff;
			bossData._grade = Character.MonsterGrade.Boss;
			spawnDataList.Add(bossData);
		}

		int midMonsterSpawnCnt = Db.GetInt(Table.Name.monster_set, physicalPhaseNo.ToString(), "mid_monster_spawn_cnt", 0);
		if (midMonsterSpawnCnt > 0) {
			// Counts only live mid monsters spawned in this same phase, so the queue tops them up
			// to mid_monster_spawn_cnt: with a count of 3 and 1 alive, 2 are added. One id is
			// drawn once and used for all of them.
			int alivePhaseMonsterCnt = 0;
			for (int i = 0; i < MainFrame._battleObjMgr._monsterTeamEntityList.Count; i++) {
				Character monst = MainFrame._battleObjMgr._monsterTeamEntityList[i];
				if (monst.IsAlive() && monst._monsterGrade == Character.MonsterGrade.Mid && monst._monsterSpawnPhaseNo == paramPhaseNo) {
					alivePhaseMonsterCnt++;
				}
			}
			if (alivePhaseMonsterCnt < midMonsterSpawnCnt) {
				int lv = Db.GetInt(Table.Name.monster_set, physicalPhaseNo.ToString(), "mid_monster_lv", 0);
				string chId = RandMonsterId(Db.GetStr(Table.Name.monster_set, physicalPhaseNo.ToString(), "mid_monster_id_gravity_list"));
				int additionalMonsterCnt = midMonsterSpawnCnt - alivePhaseMonsterCnt;
				for (int i = 0; i < additionalMonsterCnt; i++) {
					SpawnData data = new SpawnData();
					data._characterId = chId;
					data._lv = lv + lvDiff;
					data._grade = Character.MonsterGrade.Mid;
					spawnDataList.Add(data);
				}
			}
		}

		int maxMonsterCnt = Db.GetInt(Table.Name.monster_set, physicalPhaseNo.ToString(), "max_monster_cnt", 0);
		// Low monsters are skipped only when the live count is above max_monster_cnt; a count
		// equal to it still spawns the full low count, all sharing one drawn id.
		if (MainFrame._battleObjMgr.GetAliveMonsterCnt() > maxMonsterCnt) {
			// Nothing.
		} else {
			int lowMonsterSpawnCnt = Db.GetInt(Table.Name.monster_set, physicalPhaseNo.ToString(), "low_monster_spawn_cnt", 0);
			if (lowMonsterSpawnCnt > 0) {
				int lv = Db.GetInt(Table.Name.monster_set, physicalPhaseNo.ToString(), "low_monster_lv", 0);
				string chId = RandMonsterId(Db.GetStr(Table.Name.monster_set, physicalPhaseNo.ToString(), "low_monster_id_gravity_list"));
				for (int i = 0; i < lowMonsterSpawnCnt; i++) {
					SpawnData data = new SpawnData();
					data._characterId = chId;
					data._lv = lv + lvDiff;
					data._grade = Character.MonsterGrade.Low;
					spawnDataList.Add(data);
				}
			}
		}

		if (spawnDataList.Count > 0) {
			Dir spawnDir = Dir.Left;
			Vector3 spawnMinPos = Vector2.zero;
			Vector3 spawnMaxPos = Vector2.zero;
			{
				Vector2i heroTilePos = MainFrame._battleObjMgr._hero.GetTilePos();
				// A hero in midair, or dashing over a gap, is measured from the ground tile below,
				// so the spawn line is on the floor.
				if (MainFrame._battleObjMgr._hero._isMidair || MainFrame._battleObjMgr._hero.IsSkillMove()) {
					Tile placeableTile = MainFrame._battleObjMgr._map.FindFirstMeetTile(CompBit.Land, heroTilePos.x, heroTilePos.y, Dir.Down);
					Util.Assert(heroTilePos.x == placeableTile._x);
					// The spawn row becomes the tile just above the first land tile found below
					// the hero.
					heroTilePos.y = placeableTile._y + 1;
				}
				// Collects the run of consecutive placeable tiles to the hero's left, nearest
				// first, stopping at the first gap.
				List<Vector2i> leftSide_placeablePosList = new List<Vector2i>();
				{
					Vector2i cursor = heroTilePos;
					cursor.x--;
					while (MainFrame._battleObjMgr._map._placeablePosList.Contains(cursor)) {
						leftSide_placeablePosList.Add(cursor);
						cursor.x--;
					}
				}
				List<Vector2i> rightSide_placeablePosList = new List<Vector2i>();
				{
					Vector2i cursor = heroTilePos;
					cursor.x++;
					while (MainFrame._battleObjMgr._map._placeablePosList.Contains(cursor)) {
						rightSide_placeablePosList.Add(cursor);
						cursor.x++;
					}
				}
				// The side with the longer run is used; on a tie the right side wins.
				if (leftSide_placeablePosList.Count > rightSide_placeablePosList.Count) {
					spawnDir = Dir.Left;
				} else {
					spawnDir = Dir.Right;
				}
				List<Vector2i> placealbePosList = (spawnDir == Dir.Left ? leftSide_placeablePosList : rightSide_placeablePosList);
				// Drops up to four tiles nearest the hero while more than five remain: 7 tiles
				// become 5, 12 become 8, and 5 or fewer are kept as they are.
				for (int i = 0; i < 4 && placealbePosList.Count > 5; i++) {
					placealbePosList.RemoveAt(0);
				}
				// With no tile on the chosen side nothing is queued, and the cycle timer at the
				// end is left unchanged.
				if (placealbePosList.Count == 0) {
					Util.Assert(false);
					return;
				}
				Vector3 pos0 = Util.TilePos2LocalPos(placealbePosList[0]);
				Vector3 pos1 = Util.TilePos2LocalPos(placealbePosList[placealbePosList.Count-1]);
				spawnMinPos = new Vector2(Mathf.Min(pos0.x, pos1.x), Mathf.Min(pos0.y, pos1.y));
				spawnMaxPos = new Vector2(Mathf.Max(pos0.x, pos1.x), Mathf.Max(pos0.y, pos1.y));
			}
			// The start is the end of the strip nearest the hero. The strip is cut into as many
			// steps as there are entries, and each entry takes one step from the start, so the far
			// end is never used: 4 entries over 400 units sit at 0, 100, 200 and 300.
			Vector3 spawnStartPos = (spawnDir == Dir.Left ? spawnMaxPos : spawnMinPos);
			Vector3 spawnEndPos = (spawnDir == Dir.Left ? spawnMinPos : spawnMaxPos);
			List<Vector3> spawnPosList = new List<Vector3>();
			Vector3 spawnTermPos = (spawnEndPos - spawnStartPos)/(float)spawnDataList.Count;
			for (int i = 0; i < spawnDataList.Count; i++) {
				spawnPosList.Add(spawnStartPos + spawnTermPos*i);
			}
			// A boss is always first when present; it takes the middle position with no interval
			// offset, so it appears after only the initial delay. Its position and entry are
			// removed before the loop below.
			if (spawnDataList[0]._grade == Character.MonsterGrade.Boss) {
				int spawnIdx = spawnPosList.Count/2;
				float spawnTimeOffset = 0f;
				SpawnData spawnData = spawnDataList[0];
				spawnData._phaseNo            = paramPhaseNo;
				spawnData._spawnTime          = Time.time + Balancing._monsterSpawnInitialDur + spawnTimeOffset;
				spawnData._spawnPos           = spawnPosList[spawnIdx];
				// Bee spawns are lifted 300 to 600 units above the floor line.
				if (spawnData._characterId == "Bee") {
					spawnData._spawnPos.y += Util.RandomFloat(300f, 600f);
				}
				spawnData._spawnPortal        = new MonsterSpawnPortal();
				// The portal receives both its appear time and the spawn time, so it shows for the
				// initial delay before the monster is created.
				spawnData._spawnPortal.Init(spawnData._characterId, spawnData._lv, spawnData._spawnPos, Time.time + spawnTimeOffset, spawnData._spawnTime);
				_spawnDataList.Add(spawnData);
				spawnPosList.RemoveAt(spawnIdx);
				spawnDataList.RemoveAt(0);
			}
			for (int i = 0; i < spawnDataList.Count; i++) {
				// Entry i waits the initial delay plus (i+1) intervals, so monsters appear one
				// after another following the boss.
				float spawnTimeOffset = Balancing._monsterSpawnInterval*(i+1);
				SpawnData spawnData = spawnDataList[i];
				spawnData._phaseNo            = paramPhaseNo;
				spawnData._spawnTime          = Time.time + Balancing._monsterSpawnInitialDur + spawnTimeOffset;
				spawnData._spawnPos           = spawnPosList[i];
				if (spawnData._characterId == "Bee") {
					spawnData._spawnPos.y += Util.RandomFloat(300f, 600f);
				}
				spawnData._spawnPortal        = new MonsterSpawnPortal();
				spawnData._spawnPortal.Init(spawnData._characterId, spawnData._lv, spawnData._spawnPos, Time.time + spawnTimeOffset, spawnData._spawnTime);
				_spawnDataList.Add(spawnData);
			}
		}

		_nextLowMidMonsterSpawnTime = Time.time + Balancing._lowMidMonsterSpawnCycle;
	}

	List<SpawnData> _spawnDataList = new List<SpawnData>();

	/// <summary>
	/// SpawnData is a class, so entries edited through the local list are the same objects stored
	/// in _spawnDataList.
	/// </summary>
	class SpawnData {
		public MonsterSpawnPortal _spawnPortal;
		public int _phaseNo           = 0;
		public float  _spawnTime      = 0f;
		public Vector3  _spawnPos       = Vector3.zero;
		public string _characterId    = string.Empty;
		public int    _lv             = 1;
		public Character.MonsterGrade _grade = Character.MonsterGrade.Low;
	}

	struct IdGravityData {
		public string id;
		public int    gravity;
		public int    accumGravity;
	}
}
