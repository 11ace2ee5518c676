using System.Collections.Generic;

/// <summary>
/// Progression gates. What ClearReward lists under stage N opens once the player has cleared
/// stage N (UserData.GetClearStageNo, -1 for a new player), so the 51 ClearReward returns for an
/// id with no row never opens, and a misc unlock with no row (-1) is open from the start. Stages
/// open up to the one being tried.
/// </summary>
public static class Unlock
{
	public static bool IsSkillUnlocked(int skillId)
	{
		return IsCleared(ClearReward.GetSkillUnlockClearStageNo(skillId));
	}

	public static bool IsEqItemUnlocked(EqItemId eqItemId)
	{
		return IsCleared(ClearReward.GetEqItemUnlockClearStageNo(eqItemId));
	}

	public static bool IsEqItemSlotUnlocked()
	{
		return IsCleared(ClearReward._eqItemSlotUnlockClearStageNo);
	}

	public static bool IsLocalBuffUnlocked()
	{
		return IsCleared(ClearReward._battleLocalBuffUnlockClearStageNo);
	}

	public static bool IsPreUpgItemUnlocked()
	{
		return IsCleared(ClearReward._preUpgItemUnlockClearStageNo);
	}

	public static bool IsMovePhaseUnlocked()
	{
		return IsCleared(ClearReward._movePhaseUnlockClearStageNo);
	}

	/// <summary>
	/// The infinite stage opens when it becomes the stage being tried, after the last story stage.
	/// </summary>
	public static bool IsInfiniteModeUnlocked()
	{
		return IsStageUnlocked(Const.INFINITY_STAGE_NO);
	}

	/// <summary>
	/// Cleared stages and the one being tried are open; a new player's is the play guide, 0.
	/// </summary>
	public static bool IsStageUnlocked(int stageNo)
	{
		return stageNo <= MainFrame._userData.GetClearStageNo() + 1;
	}

	/// <summary>
	/// In UpgItemId order. A new list on every call, since callers remove from it.
	/// </summary>
	public static List<UpgItemId> GetUnlockedUpgItemIdList()
	{
		List<UpgItemId> upgItemIdList = new List<UpgItemId>();
		foreach (UpgItemId upgItemId in System.Enum.GetValues(typeof(UpgItemId)))
		{
			if (upgItemId != UpgItemId.Invalid && IsCleared(ClearReward.GetUpgItemUnlockClearStageNo(upgItemId)))
			{
				upgItemIdList.Add(upgItemId);
			}
		}
		return upgItemIdList;
	}

	private static bool IsCleared(int unlockClearStageNo)
	{
		return unlockClearStageNo <= MainFrame._userData.GetClearStageNo();
	}
}
