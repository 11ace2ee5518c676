/*
 * Builds lookups from the stage table for what clearing each stage grants: gold, gems, misc
 * feature unlocks, equipment items, upgrade items and skill codes. Init reads rows with ids "0",
 * "1" and onward until an id is missing, so Db must be loaded first. The static getters then
 * answer by stage number or, in reverse, by item or skill. Stages without a positive reward have
 * no dictionary entry.
 */
using System.Collections.Generic;

public class ClearReward
{
	public ClearReward()
	{
	}

	public static int GetRewardGold(int clearStageNo)
	{
		return _stageClearRewardGoldDict.ContainsKey(clearStageNo) ? _stageClearRewardGoldDict[clearStageNo] : 0;
	}

	public static int GetRewardGem(int clearStageNo)
	{
		return _stageClearRewardGemDict.ContainsKey(clearStageNo) ? _stageClearRewardGemDict[clearStageNo] : 0;
	}

	/// <summary>
	/// An item absent from the table trips the assert and falls back to 51.
	/// </summary>
	public static int GetEqItemUnlockClearStageNo(EqItemId eqItemId)
	{
		if (!_eqItemUnlockClearStageNoDict.ContainsKey(eqItemId))
		{
			Util.Assert(false);
			return 51;
		}
		return _eqItemUnlockClearStageNoDict[eqItemId];
	}

	/// <summary>
	/// Each stage row has a single unlock_eqitem cell, so at most one item maps to a stage and the
	/// first match is the only one.
	/// </summary>
	public static EqItemId GetUnlockEqItemId(int clearStageNo)
	{
		if (_eqItemUnlockClearStageNoDict.ContainsValue(clearStageNo))
		{
			foreach (KeyValuePair<EqItemId, int> pair in _eqItemUnlockClearStageNoDict)
			{
				if (pair.Value == clearStageNo)
				{
					return pair.Key;
				}
			}
		}
		return EqItemId.Invalid;
	}

	/// <summary>
	/// Unlike the equipment lookup, a missing upgrade item only logs a warning before returning 51.
	/// </summary>
	public static int GetUpgItemUnlockClearStageNo(UpgItemId upgItemId)
	{
		if (!_upgItemUnlockClearStageNoDict.ContainsKey(upgItemId))
		{
			UnityEngine.Debug.LogWarning(upgItemId.ToString());
			return 51;
		}
		return _upgItemUnlockClearStageNoDict[upgItemId];
	}

	public static UpgItemId GetUnlockUpgItemId(int clearStageNo)
	{
		if (_upgItemUnlockClearStageNoDict.ContainsValue(clearStageNo))
		{
			foreach (KeyValuePair<UpgItemId, int> pair in _upgItemUnlockClearStageNoDict)
			{
				if (pair.Value == clearStageNo)
				{
					return pair.Key;
				}
			}
		}
		return UpgItemId.Invalid;
	}

	public static int GetSkillUnlockClearStageNo(int skillCode)
	{
		if (!_skillUnlockClearStageNoDict.ContainsKey(skillCode))
		{
			Util.Assert(false);
			return 51;
		}
		return _skillUnlockClearStageNoDict[skillCode];
	}

	/// <summary>
	/// Returns 0 when no skill unlocks at that stage, since Init stores only positive skill codes.
	/// </summary>
	public static int GetUnlockSkillCode(int clearStageNo)
	{
		if (_skillUnlockClearStageNoDict.ContainsValue(clearStageNo))
		{
			foreach (KeyValuePair<int, int> pair in _skillUnlockClearStageNoDict)
			{
				if (pair.Value == clearStageNo)
				{
					return pair.Key;
				}
			}
		}
		return 0;
	}

	public static void Init()
	{
		int stageNo;
		// The loop stops at the first missing id, so stageNo ends as the count of consecutive ids
		// from 0. The final assert wants at least 51 of them.
		for (stageNo = 0; Db.IsExist(Table.Name.stage, stageNo.ToString()); stageNo++)
		{
			int intValue = Db.GetInt(Table.Name.stage, stageNo.ToString(), "reward_gold", 0);
			if (intValue > 0)
			{
				_stageClearRewardGoldDict.Add(stageNo, intValue);
			}
			intValue = Db.GetInt(Table.Name.stage, stageNo.ToString(), "reward_gem", 0);
			if (intValue > 0)
			{
				_stageClearRewardGemDict.Add(stageNo, intValue);
			}
			string strValue = Db.GetStr(Table.Name.stage, stageNo.ToString(), "unlock_misc");
			if (strValue.Length > 0)
			{
				// Each known unlock_misc name stores this stage in its field. A later row naming
				// the same feature overwrites the earlier stage, and an unknown name trips the
				// assert.
				if (strValue == "EqItemSlot")
				{
					_eqItemSlotUnlockClearStageNo = stageNo;
				}
				else if (strValue == "BattleLocalBuff")
				{
					_battleLocalBuffUnlockClearStageNo = stageNo;
				}
				else if (strValue == "MovePhase")
				{
					_movePhaseUnlockClearStageNo = stageNo;
				}
				else if (strValue == "PreUpgItem")
				{
					_preUpgItemUnlockClearStageNo = stageNo;
				}
				else
				{
					Util.Assert(false);
				}
			}
			strValue = Db.GetStr(Table.Name.stage, stageNo.ToString(), "unlock_eqitem");
			if (strValue.Length > 0)
			{
				EqItemId eqItemId = EqItem.ConvertToEqItemId(strValue);
				// A repeated item is asserted against first, since Add would throw on a duplicate
				// key.
				Util.Assert(!_eqItemUnlockClearStageNoDict.ContainsKey(eqItemId));
				_eqItemUnlockClearStageNoDict.Add(eqItemId, stageNo);
			}
			strValue = Db.GetStr(Table.Name.stage, stageNo.ToString(), "unlock_upgitem");
			if (strValue.Length > 0)
			{
				UpgItemId upgItemId = UpgItemUtil.ConvertToUpgItemId(strValue);
				Util.Assert(!_upgItemUnlockClearStageNoDict.ContainsKey(upgItemId));
				_upgItemUnlockClearStageNoDict.Add(upgItemId, stageNo);
			}
			intValue = Db.GetInt(Table.Name.stage, stageNo.ToString(), "unlock_skill", 0);
			if (intValue > 0)
			{
				Util.Assert(!_skillUnlockClearStageNoDict.ContainsKey(intValue));
				_skillUnlockClearStageNoDict.Add(intValue, stageNo);
			}
			// Both artefact columns must stay empty.
			strValue = Db.GetStr(Table.Name.stage, stageNo.ToString(), "reward_artefact");
			Util.Assert(strValue.Length <= 0);
			strValue = Db.GetStr(Table.Name.stage, stageNo.ToString(), "unlock_artefact");
			Util.Assert(strValue.Length <= 0);
			// CheckData runs after this row's rewards are stored, so it sees the values just read.
			bool isValid = CheckData(stageNo);
			Util.Assert(isValid == true);
		}
		Util.Assert(stageNo >= 51);
	}

	/// <summary>
	/// A stage may grant gold or gems but not both; for example, reward_gold 100 together with
	/// reward_gem 5 fails.
	/// </summary>
	private static bool CheckData(int stageNo)
	{
		if (GetRewardGold(stageNo) > 0 && GetRewardGem(stageNo) > 0)
		{
			Util.Assert(false, stageNo.ToString());
			return false;
		}
		return true;
	}

	private static Dictionary<int, int> _stageClearRewardGoldDict = new Dictionary<int, int>();

	private static Dictionary<int, int> _stageClearRewardGemDict = new Dictionary<int, int>();

	/// <summary>
	/// Each of these stays -1 when no row names that feature in unlock_misc.
	/// </summary>
	public static int _eqItemSlotUnlockClearStageNo = -1;

	public static int _battleLocalBuffUnlockClearStageNo = -1;

	public static int _movePhaseUnlockClearStageNo = -1;

	public static int _preUpgItemUnlockClearStageNo = -1;

	private static Dictionary<EqItemId, int> _eqItemUnlockClearStageNoDict = new Dictionary<EqItemId, int>();

	private static Dictionary<UpgItemId, int> _upgItemUnlockClearStageNoDict = new Dictionary<UpgItemId, int>();

	private static Dictionary<int, int> _skillUnlockClearStageNoDict = new Dictionary<int, int>();
}
