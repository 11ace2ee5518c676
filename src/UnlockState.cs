using System.Collections.Generic;

/// <summary>
/// What Unlock answered when this was made. Lobby compares two of these to announce what the
/// last battle unlocked.
/// </summary>
public class UnlockState
{
	public List<int> _hero2SkillCodes = new List<int>();
	public List<EqItemId> _eqItemIds = new List<EqItemId>();
	public bool _eqItemSlot;
	public List<UpgItemId> _upgItemIds;
	public bool _battleLocalBuff;
	public bool _preUpgItem;
	public bool _movePhase;
	public bool _infiniteMode;
	/// <summary>
	/// Always false: ClearReward requires the artefact columns to be empty.
	/// </summary>
	public bool _artefact;

	public UnlockState()
	{
		for (int i = 0; i < SkillId._hero2SkillIdArray.Length; i++)
		{
			if (Unlock.IsSkillUnlocked(SkillId._hero2SkillIdArray[i]))
			{
				_hero2SkillCodes.Add(SkillId._hero2SkillIdArray[i]);
			}
		}
		foreach (EqItemId eqItemId in System.Enum.GetValues(typeof(EqItemId)))
		{
			if (eqItemId != EqItemId.Invalid && Unlock.IsEqItemUnlocked(eqItemId))
			{
				_eqItemIds.Add(eqItemId);
			}
		}
		_eqItemSlot = Unlock.IsEqItemSlotUnlocked();
		_upgItemIds = Unlock.GetUnlockedUpgItemIdList();
		_battleLocalBuff = Unlock.IsLocalBuffUnlocked();
		_preUpgItem = Unlock.IsPreUpgItemUnlocked();
		_movePhase = Unlock.IsMovePhaseUnlocked();
		_infiniteMode = Unlock.IsInfiniteModeUnlocked();
		_artefact = false;
	}
}
