/*
 * Holds the settings of a passive skill whose one setting is a percentage for added attack. Init
 * keeps the owning character and reads the settings from a JSON string.
 */
using UnityEngine;

public class AttackPower : PassiveSkill
{
	[System.Serializable]
	public class Setting
	{
		public int atkAddPctg;
	}

	public Character _self;
	public Setting _setting;

	public override Type GetSkillType()
	{
		return Type.AttackPower;
	}

	public void Init(Character owner, string jsonSettingStr)
	{
		_self = owner;

		// JsonUtility fills only the public field whose name matches a JSON key, so the key must
		// be exactly atkAddPctg.
		_setting = JsonUtility.FromJson<Setting>(jsonSettingStr);
	}

	public override void Uninit()
	{
	}
}
