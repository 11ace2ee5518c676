/*
 * Active skill that plays one attack animation and, on a chosen frame, scatters five rose pollen
 * objects across the map. Start checks that the cooldown is over, sets when the skill can next be
 * used and starts the animation. HandleSpriteAniEvent spawns the pollen on the fire frame and
 * finishes the skill when the animation ends.
 */
using UnityEngine;

public class RosePollenAtk : ActiveSkill
{
	[System.Serializable]
	public class Setting
	{
		public float cooltime;
		public string aniName = string.Empty;
		/// <summary>
		/// This is the sprite index of the attack animation at which the pollen is spawned.
		/// </summary>
		public int fireSpriteIdx;
	}

	public Character _self;
	public Setting _setting;

	public float _activeableTime;
	/// <summary>
	/// Start stores this multiplier so that the pollen objects spawned later use the same speed as
	/// the animation.
	/// </summary>
	public float _atkSpeedMul = 1.0f;

	public override Type GetSkillType()
	{
		return Type.RosePollenAtk;
	}

	public void Init(Character owner, string jsonSettingStr)
	{
		_self = owner;

		_setting = JsonUtility.FromJson<Setting>(jsonSettingStr);
	}

	public override void Uninit()
	{
	}

	public override void Update()
	{
	}

	public override float GetRemainedCooltime()
	{
		// The remaining time is clamped at zero, so once the ready time has passed this returns
		// exactly 0, which is what Start's assertion checks.
		float remainedCooltime = Mathf.Max(_activeableTime - Time.time, 0f);
		return remainedCooltime;
	}

	public override void Start(float atkSpeedMul)
	{
		Util.Assert(GetRemainedCooltime() == 0f); // SkillMgr에서 관리됨

		_atkSpeedMul = atkSpeedMul;

		// The cooldown scales with the attack speed multiplier through Skill.CalcFinalCooltime.
		_activeableTime = Time.time + Skill.CalcFinalCooltime(_setting.cooltime, atkSpeedMul);

		// The animation is played once, not looped, so its End event finishes the skill.
		_self._aniMgr.Play(_setting.aniName, false, _atkSpeedMul);
	}

	public override void Finish(bool isKnockbackFinish = false)
	{
		_self.HandleSkillFinish();
	}

	public override void HandleSpriteAniEvent(SpriteAni.SpriteAniEvent spriteAniEvent, SpriteAni spriteAni)
	{
		Util.Assert(spriteAni._aniInfo._aniName == _setting.aniName);

		if (spriteAniEvent == SpriteAni.SpriteAniEvent.IndexChange && _setting.fireSpriteIdx == spriteAni._curSpriteIdx)
		{
			Vector3 nodeLocalPos = _self.GetNodeLocalPos("RosePollen");

			// Each pollen picks a random placeable tile and raises it by 0 to 5 rows, both ends
			// included. It then adds a random offset of up to half a tile on each axis, so the
			// pollen do not line up on the tile grid.
			for (int i = 0; i < 5; ++i)
			{
				int tileIdx = Util.RandomIntMaxExclusive(0, MainFrame._battleObjMgr._map._placeablePosList.Count);
				g3.Vector2i tilePos = MainFrame._battleObjMgr._map._placeablePosList[tileIdx];
				tilePos.y = tilePos.y + Util.RandomIntMaxInclusive(0, 5);

				Vector3 localPos = Util.TilePos2LocalPos(tilePos);
				localPos.x += Util.RandomFloat(-Config._tileWidthHalf, Config._tileWidthHalf);
				localPos.y += Util.RandomFloat(-Config._tileWidthHalf, Config._tileWidthHalf);

				RosePollen charSpcObj = new RosePollen();
				// Every pollen starts at the character's RosePollen node and heads toward its own
				// random target.
				charSpcObj.Init(_self, nodeLocalPos, localPos, _atkSpeedMul);
				_self._charSpcObjList.Add(charSpcObj);
			}
		}
		else if (spriteAniEvent == SpriteAni.SpriteAniEvent.End)
		{
			Finish();
		}
	}
}
