/*
 * Works out a character's effective upgrade value: the level from the upgrade manager plus the
 * buff level, converted to a value by UpgItemUtil.
 */
using UnityEngine;

public class OverallValue
{
	private Character _owner = null;

	public OverallValue()
	{
	}
	
	public void Init(Character owner)
	{
		_owner = owner;
	}

	public void Uninit()
	{
	}

	public void Update()
	{
	}

	private int GetValue_(UpgItemId upgType)
	{
		var lv = _owner._upgradeMgr.GetUpgradeLv(upgType) + _owner._buffMgr.GetBuffLv(upgType);
		var value = UpgItemUtil.GetValue(upgType, lv);
		return value;
	}

	public int GetValue(UpgItemId upgType)
	{
		// Attack speed and drone types must go through GetAtkSpeedIncreasePctg instead.
		Util.Assert(upgType != UpgItemId.CharAtkSpeed);
		Util.Assert(upgType != UpgItemId.Drone1);
		Util.Assert(upgType != UpgItemId.Drone2);

		return GetValue_(upgType);
	}

	public int GetAtkSpeedIncreasePctg()
	{
		// Drones take their value from the battle hero's levels, not their own.
		if (_owner._chId == "Drone1")
			return MainFrame._battleObjMgr._hero._overallValue.GetValue_(UpgItemId.Drone1);

		if (_owner._chId == "Drone2")
			return MainFrame._battleObjMgr._hero._overallValue.GetValue_(UpgItemId.Drone2);

		return GetValue_(UpgItemId.CharAtkSpeed);
	}
}
