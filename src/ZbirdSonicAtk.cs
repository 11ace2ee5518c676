/*
 * Active skill for monster walkers that fires a sonic projectile in two phases. Start sets the
 * cooldown and loops a prepare animation. Update switches to the attack animation once the prepare
 * time, scaled by speed, has passed. On the attack animation's fire frame, a ZbirdSonic is spawned
 * facing the character. That animation's End event finishes the skill.
 */
using UnityEngine;

public class ZbirdSonicAtk : ActiveSkill
{
	[System.Serializable]
	public class Setting
	{
		public float cooltime;
		public string prepareAniName = string.Empty;
		public float prepareDur;
		public string aniName = string.Empty;

		public int fireSpriteIdx;
	}

	public Walker _self;
	public Setting _setting;

	public float _activeableTime;
	private float _atkTime;
	public float _atkSpeedMul = 1.0f;

	public override Type GetSkillType()
	{
		return Type.ZbirdSonicAtk;
	}

	public void Init(Character owner, string jsonSettingStr)
	{
		// The owner must be a monster Walker, because the cast below relies on it.
		Util.Assert(owner.IsMonster() && owner.GetDamageableEntityType() == DamageableEntity.Type.Walker);
		_self = owner as Walker;
		_setting = JsonUtility.FromJson<Setting>(jsonSettingStr);
	}

	public override void Uninit()
	{
	}

	public override float GetRemainedCooltime()
	{
		float remainedCooltime = Mathf.Max(_activeableTime - Time.time, 0f);
		return remainedCooltime;
	}

	/// <summary>
	/// The skill can hit only when the monster and the hero stand on platforms of the same height.
	/// </summary>
	public override bool IsHitable()
	{
		Util.Assert(_self.IsMonster());

		if (Util.IsOnSameHeightPlatform(_self, MainFrame._battleObjMgr._hero))
		{
			return true;
		}

		return false;
	}

	public override void Start(float atkSpeedMul)
	{
		Util.Assert(GetRemainedCooltime() == 0f); // SkillMgr에서 관리됨

		_atkSpeedMul = atkSpeedMul;

		_activeableTime = Time.time + Skill.CalcFinalCooltime(_setting.cooltime, atkSpeedMul);

		_self._aniMgr.Play(_setting.prepareAniName, true, _atkSpeedMul);

		// This is an absolute time. Update treats 0 as "no attack pending", and Update resets it
		// after switching once.
		_atkTime = Time.time + Util.CalcSpeedMulAppliedDur(_setting.prepareDur, _atkSpeedMul);
	}

	public override void Update()
	{
		if (_atkTime != 0f && Time.time >= _atkTime)
		{
			_self._aniMgr.Play(_setting.aniName, false, _atkSpeedMul);
			_atkTime = 0f;
		}
	}

	public override void HandleSpriteAniEvent(SpriteAni.SpriteAniEvent spriteAniEvent, SpriteAni spriteAni)
	{
		// Events from the looping prepare animation are ignored. Only the attack animation spawns
		// the projectile and ends the skill.
		if (spriteAni._aniInfo._aniName == _setting.aniName)
		{
			if (spriteAniEvent == SpriteAni.SpriteAniEvent.IndexChange && _setting.fireSpriteIdx == spriteAni._curSpriteIdx)
			{
				float kmpm = 500.0f; // kilometerPerHour: 시속
				ZbirdSonic charSpcObj = new ZbirdSonic();
				// Projectile speed scales with attack speed. For example, a multiplier of 1.5
				// gives 750. The projectile starts at the ZbirdSonic node and moves in the
				// direction the character faces.
				charSpcObj.Init(_self, _self.GetNodeLocalPos("ZbirdSonic"), kmpm * _atkSpeedMul, _self._charDir);
				_self._charSpcObjList.Add(charSpcObj);
			}
			else if (spriteAniEvent == SpriteAni.SpriteAniEvent.End)
			{
				Finish();
			}
		}
	}

	public override void Finish(bool isKnockbackFinish = false)
	{
		_self.HandleSkillFinish();
	}
}
