/*
 * A Character that never moves by itself, ignores stiffness and knockback, and only switches
 * between looping Run and Idle animations; SetRun stores the flag and replays the matching
 * animation at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class Flyer : Character
{
	private bool _isRun = false;

	public override DamageableEntity.Type GetDamageableEntityType()
	{
		return DamageableEntity.Type.Flyer;
	}

	public bool IsRun()
	{
		return _isRun;
	}

	public void SetRun(bool run)
	{
		_isRun = run;
		PlayProperBasicAni();
	}

	public override void Init(string chId, int lv, Team team, int monsterSpawnPhaseNo, MonsterGrade monsterGrade, Vector3 spawnLocalPos, bool isHero, List<EqItemId> eqItemIdList, Character parent)
	{
		base.Init(chId, lv, team, monsterSpawnPhaseNo, monsterGrade, spawnLocalPos, isHero, eqItemIdList, parent);

		PlayProperBasicAni();
	}

	protected override void UpdateMove()
	{
	}

	protected override void PlayProperBasicAni()
	{
		// While dead or casting a skill, the current animation is left as it is.
		if (IsDead())	return;
		if (_curSkill != null)	return;

		if (IsStiff() || IsKnockback())
			Util.Assert(false);

		if (IsRun())
		{
			// Run playback follows the move velocity multiplier, capped at kRunAniPlaySpeedMax;
			// Idle uses the action speed rate.
			_aniMgr.Play("Run", true, Mathf.Min(CalcMoveVelocityMul(), kRunAniPlaySpeedMax));
		}
		else
		{
			_aniMgr.Play("Idle", true, _actionSpeedRate);
		}
	}

	public override bool IsStiff()
	{
		return false;
	}

	public override bool IsKnockback()
	{
		return false;
	}

	public override bool IsSkillMove()
	{
		return false;
	}

	public override void Setknockback(int kbackLv, float kbackDist)
	{
	}

	public override void SetStiff(int stiffLv, float stiffDur, bool accumulate)
	{
	}
}
