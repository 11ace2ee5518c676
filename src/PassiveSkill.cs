/*
 * Base for passive skills, with a factory that builds the concrete skill from a string.
 */
using UnityEngine;

public abstract class PassiveSkill
{
	private static int s_nextSkillInstanceId = 1;

	public enum Type
	{
		AttackPower,
	}

	/// <summary>
	/// Each new instance takes the next value of the static counter, so ids start at 1 and increase
	/// in creation order.
	/// </summary>
	public int _skillInstanceId = s_nextSkillInstanceId++;

	protected PassiveSkill()
	{
	}

	/// <summary>
	/// skillData is the type name followed directly by a JSON object. For example,
	/// AttackPower{"atkAddPctg":10} splits into "AttackPower" and the text from the first '{'
	/// onward. Any other type name asserts and returns null.
	/// </summary>
	public static PassiveSkill Create(Character owner, string skillData)
	{
		string typeStr = skillData.Substring(0, skillData.IndexOf('{'));
		string settingStr = skillData.Substring(skillData.IndexOf('{'));

		if (typeStr == "AttackPower")
		{
			AttackPower skill = new AttackPower();
			skill.Init(owner, settingStr);
			return skill;
		}

		Util.Assert(false, skillData);
		return null;
	}

	public abstract Type GetSkillType();
	public abstract void Uninit();
}
