/*
 * Static helpers for skill table data. The helpers read a skill's kind, build its data string by
 * filling placeholder tokens, and compute a cooldown that has the speed multiplier applied.
 */
using System.Globalization;
using UnityEngine;

public class Skill
{
	public enum Type
	{
		Active,
		Passive,
	}

	/// <summary>
	/// Any type string other than "Active" is treated as Passive after an assertion.
	/// </summary>
	public static Type GetSkillType(int skillId)
	{
		string typeStr = Db.GetStr(Table.Name.skill, skillId.ToString(), "type");
		if (typeStr == "Active")
		{
			return Type.Active;
		}
		else
		{
			Util.Assert(typeStr == "Passive");
			return Type.Passive;
		}
	}

	/// <summary>
	/// The result is the raw data column with the tokens filled in. Tokens that the text does not
	/// contain are left alone.
	/// </summary>
	public static string GetSkillData(int skillId, int skillLv = Balancing._initialSkillLv)
	{
		string skillData = Db.GetStr(Table.Name.skill, skillId.ToString(), "data");
		// Each constant is written with one decimal in invariant culture, so 2 becomes "2.0" with
		// a dot whatever the device locale, which keeps the result valid JSON.
		skillData = skillData.Replace("HERO_ATK_RANGE", string.Format(CultureInfo.InvariantCulture, "{0:0.0}", Config._heroAtkRange));
		skillData = skillData.Replace("HERO2_BASIC_ATK_COOLTIME", string.Format(CultureInfo.InvariantCulture, "{0:0.0}", Balancing._hero2BasicAtkCooltime));
		skillData = skillData.Replace("DRONE1_COOLTIME", string.Format(CultureInfo.InvariantCulture, "{0:0.0}", Balancing._drone1Cooltime));
		skillData = skillData.Replace("DRONE2_COOLTIME", string.Format(CultureInfo.InvariantCulture, "{0:0.0}", Balancing._drone2Cooltime));

		// attr
		int skillKey = (skillId * 100) + skillLv;
		// When there is no attribute row for this level, the ATTR_ tokens stay unreplaced in the
		// returned string.
		if (Db.IsExist(Table.Name.skill_attr, skillKey.ToString()))
		{
			skillData = skillData.Replace("ATTR_0", Db.GetStr(Table.Name.skill_attr, skillKey.ToString(), "attr_0"));
			skillData = skillData.Replace("ATTR_1", Db.GetStr(Table.Name.skill_attr, skillKey.ToString(), "attr_1"));
			skillData = skillData.Replace("ATTR_2", Db.GetStr(Table.Name.skill_attr, skillKey.ToString(), "attr_2"));
		}

		return skillData;
	}

	public static float CalcFinalCooltime(float baseCooltime, float atkSpeedMul)
	{
		return Util.CalcSpeedMulAppliedDur(baseCooltime, atkSpeedMul);
	}
}
