/*
 * Looks up monster_set rows, which are keyed by consecutive numbers starting at "1".
 */
using UnityEngine;

public class MonsterUtil
{
	private static int s_physicalFinalPhaseNo = 0;

	/// <summary>
	/// Counts rows from 1 up to the first missing key and caches the result; if no rows exist the
	/// value stays 0 and the count is redone on every call.
	/// </summary>
	public static int _physicalFinalPhaseNo
	{
		get
		{
			if (s_physicalFinalPhaseNo == 0)
			{
				while (Db.IsExist(Table.Name.monster_set, (s_physicalFinalPhaseNo + 1).ToString()))
				{
					++s_physicalFinalPhaseNo;
				}
			}

			return s_physicalFinalPhaseNo;
		}
	}

	/// <summary>
	/// Scans stages in order and the first match wins. Within a stage it checks the final boss,
	/// boss, mid and low lists in that order, matching by substring of the list text. Levels
	/// default to 0, and on no match the refs are left unchanged and false is returned.
	/// </summary>
	public static bool GetAppearancePhaseNoLv(string monsterCharId, ref int stageNo, ref int monsterLv)
	{
		for (var i = 1; Db.IsExist(Table.Name.monster_set, i.ToString()); ++i)
		{
			if (Db.GetStr(Table.Name.monster_set, i.ToString(), "final_phase_boss_monster_id_gravity_list").Contains(monsterCharId))
			{
				stageNo = i;
				monsterLv = Db.GetInt(Table.Name.monster_set, i.ToString(), "final_phase_boss_monster_lv", 0);
				return true;
			}
			else if (Db.GetStr(Table.Name.monster_set, i.ToString(), "boss_monster_id_gravity_list").Contains(monsterCharId))
			{
				stageNo = i;
				monsterLv = Db.GetInt(Table.Name.monster_set, i.ToString(), "boss_monster_lv", 0);
				return true;
			}
			else if (Db.GetStr(Table.Name.monster_set, i.ToString(), "mid_monster_id_gravity_list").Contains(monsterCharId))
			{
				stageNo = i;
				monsterLv = Db.GetInt(Table.Name.monster_set, i.ToString(), "mid_monster_lv", 0);
				return true;
			}
			else if (Db.GetStr(Table.Name.monster_set, i.ToString(), "low_monster_id_gravity_list").Contains(monsterCharId))
			{
				stageNo = i;
				monsterLv = Db.GetInt(Table.Name.monster_set, i.ToString(), "low_monster_lv", 0);
				return true;
			}
		}

		return false;
	}
}
