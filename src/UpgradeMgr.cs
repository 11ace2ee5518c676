/*
 * Keeps one character's upgrade level for each upgrade item and turns a level into its table value
 * through UpgItemUtil.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeMgr
{
	private Character _owner;
	/// <summary>
	/// An item with no entry counts as level 0.
	/// </summary>
	public Dictionary<UpgItemId, int> _upgradeLvDict = new Dictionary<UpgItemId, int>();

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

	public int GetUpgradeLv(UpgItemId upgType)
	{
		if (_upgradeLvDict.ContainsKey(upgType))
		{
			return _upgradeLvDict[upgType];
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Levels add up. A missing entry starts at 0, so the first call with addLv 2 stores 2.
	/// </summary>
	public void AddUpgradeLv(UpgItemId upgType, int addLv)
	{
		if (!_upgradeLvDict.ContainsKey(upgType))
		{
			_upgradeLvDict.Add(upgType, 0);
		}
		_upgradeLvDict[upgType] += addLv;
	}

	public int GetUpgradeTotalValue(UpgItemId upgType)
	{
		int upgLv = GetUpgradeLv(upgType);
		// Level 0 gives a value of 0 without reading the table.
		return UpgItemUtil.GetValue(upgType, upgLv);
	}
}
