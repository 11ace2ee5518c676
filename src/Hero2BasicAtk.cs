/*
 * Drives an automatic side weapon for a Walker hero. A muzzle effect floats 120 units to the side
 * the hero faces and 40 up, spins, and in battle fires horizontal projectiles using the settings
 * of the hero's skill 0 each time its cooldown runs out. Init must run first to create the muzzle.
 * Update then follows the hero each frame, and once the hero dies or Uninit runs, the muzzle is
 * stopped and Update does nothing more.
 */
using UnityEngine;

public class Hero2BasicAtk
{
	private Walker _hero2 = null;
	private HorProjAtk _basicAtkSkill = null;
	public Fx _muzzle = null;

	public Dir _dirFromHero = Dir.Right;
	private Vector3 _posFromHero = Vector3.zero;
	private float _muzzleRot = 0f;

	private float _nextFireTime = 0;
	private SinTransition_Vector3 _posFromHeroTrans = null;

	public void Init(Walker hero2)
	{
		_hero2 = hero2;
		_basicAtkSkill = _hero2._skillList[0] as HorProjAtk;
		Util.Assert(_basicAtkSkill != null && _basicAtkSkill.GetSkillType() == ActiveSkill.Type.HorProjAtk);

		_dirFromHero = Dir.Right;
		_posFromHero = GetPosFromHero(_dirFromHero);
		_posFromHeroTrans = null;

		_muzzle = MainFrame._fxMgr.Play_LocalPos("HeroNo2Muzzle", this.GetMuzzlePos(), 1f, true);
		_muzzle._uiSprite.type = UIBasicSprite.Type.Sliced;

		// The first shot waits one full cooldown after Init.
		_nextFireTime = Time.time + Skill.CalcFinalCooltime(_basicAtkSkill._setting.cooltime, _hero2.CalcBasicAtkSpeedMul());
	}

	public void Uninit()
	{
		if (_muzzle != null)
		{
			_muzzle._uiSprite.type = UIBasicSprite.Type.Simple;
			_muzzle.Stop();
			_muzzle = null;
		}

		_basicAtkSkill = null;
	}

	private static Vector3 GetPosFromHero(Dir dirFromHero)
	{
		switch (dirFromHero)
		{
			case Dir.Right:
				return new Vector3(120, 40, 0f);
			case Dir.Left:
				return new Vector3(-120, 40, 0f);
			default:
				Util.Assert(false);
				return Vector3.zero;
		}
	}

	private Vector3 GetMuzzlePos()
	{
		return _hero2._tr.localPosition + _posFromHero;
	}

	public void Update()
	{
		if (_muzzle == null)
			return;

		if (_hero2.IsDead())
		{
			_posFromHeroTrans = null;

			_muzzle._uiSprite.type = UIBasicSprite.Type.Simple;
			_muzzle.Stop();
			_muzzle = null;

			return;
		}

		var cooltime = Skill.CalcFinalCooltime(_basicAtkSkill._setting.cooltime, _hero2.CalcBasicAtkSpeedMul());

		// A _charDir of 1 means facing right and -1 means facing left. On a turn, the offset
		// slides over 0.15 seconds from its current value to the new side.
		if (_hero2._charDir == 1 && _dirFromHero != Dir.Right)
		{
			_dirFromHero = Dir.Right;
			_posFromHeroTrans = new SinTransition_Vector3(Time.time, Time.time + 0.15f, _posFromHero, GetPosFromHero(Dir.Right), Mathf.PI / 2f);
			// Resetting the fire time makes the weapon shoot on the first frame after a turn.
			_nextFireTime = Time.time;
		}
		else if (_hero2._charDir == -1 && _dirFromHero != Dir.Left)
		{
			_dirFromHero = Dir.Left;
			_posFromHeroTrans = new SinTransition_Vector3(Time.time, Time.time + 0.15f, _posFromHero, GetPosFromHero(Dir.Left), Mathf.PI / 2f);
			_nextFireTime = Time.time;
		}

		if (_posFromHeroTrans != null)
		{
			// The offset follows the transition until it ends, and then the transition is dropped
			// so the last value stays.
			_posFromHero = _posFromHeroTrans.CalcValue(Time.time);

			if (_posFromHeroTrans.IsEnd(Time.time))
			{
				_posFromHeroTrans = null;
			}
		}

		_muzzle._tr.localPosition = GetMuzzlePos();

		// The muzzle turns a quarter turn per shot interval; a cooldown of 0.5 seconds gives 180
		// degrees per second. It spins clockwise when facing right and counterclockwise when
		// facing left.
		var muzzelRotVel = 90 / cooltime;
		_muzzleRot += (muzzelRotVel * Time.deltaTime) * (_dirFromHero == Dir.Left ? 1 : -1);
		_muzzle._tr.rotation = Quaternion.AngleAxis(_muzzleRot, Vector3.forward);

		if (MainFrame._state == MainFrame.State.Battle)
		{
			if (Time.time >= _nextFireTime)
			{
				var hDir = (_dirFromHero == Dir.Right ? 1 : -1);

				var projectile = MainFrame._battleObjMgr.GetAvailableProjectile(Projectile.Type.Hor) as StraightProj;
				projectile.Activate(_hero2, _muzzle._tr.localPosition, (hDir == 1 ? Vector3.right : Vector3.left), AtkOrder.DirectAtk, _basicAtkSkill._setting.projName, _basicAtkSkill._setting.projSpeed, _basicAtkSkill._setting.projSpeedAcc, _basicAtkSkill._setting.range, new KbackData(_basicAtkSkill._setting.kbackLv, _basicAtkSkill._setting.kbackDist), new StiffData(_basicAtkSkill._setting.stiffLv, _basicAtkSkill._setting.stiffDur), _basicAtkSkill._setting.hitEffName, _basicAtkSkill._setting.shotSnd, _basicAtkSkill._setting.hitSnd, _basicAtkSkill._setting.penetrate, _basicAtkSkill._setting.atkRatePctg);

				// The cooldown is recomputed every frame, so a change in attack speed takes effect
				// from the next interval.
				_nextFireTime = Time.time + cooltime;
			}
		}
	}
}
