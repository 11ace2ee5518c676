/*
 * Active skill for monsters that plays an attack animation and, on a chosen frame, drops a sword
 * hail onto the ground under the hero. Start sets the next ready time and plays the animation
 * once. The animation's End event finishes the skill.
 */
using UnityEngine;

public class SwordHailAtk : ActiveSkill
{
	[System.Serializable]
	public class Setting
	{
		public float cooltime;
		public string aniName = string.Empty;
		public int fireSpriteIdx;
	}

	public Character _self;
	public Setting _setting;

	public float _activeableTime;

	public override Type GetSkillType()
	{
		return Type.SwordHailAtk;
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
		float remainedCooltime = Mathf.Max(_activeableTime - Time.time, 0f);
		return remainedCooltime;
	}

	public override void Start(float atkSpeedMul)
	{
		// The cooldown must already be zero before Start is called.
		Util.Assert(GetRemainedCooltime() == 0f); // SkillMgr에서 관리됨

		_activeableTime = Time.time + Skill.CalcFinalCooltime(_setting.cooltime, atkSpeedMul);

		// This skill passes the multiplier straight to the animation and does not keep it, because
		// the spawned SwordHail takes no speed.
		_self._aniMgr.Play(_setting.aniName, false, atkSpeedMul);
	}

	public override void Finish(bool isKnockbackFinish = false)
	{
		_self.HandleSkillFinish();
	}

	/// <summary>
	/// The assertion requires that this handler only receives events from this skill's own attack
	/// animation.
	/// </summary>
	public override void HandleSpriteAniEvent(SpriteAni.SpriteAniEvent spriteAniEvent, SpriteAni spriteAni)
	{
		Util.Assert(spriteAni._aniInfo._aniName == _setting.aniName);

		if (spriteAniEvent == SpriteAni.SpriteAniEvent.IndexChange && _setting.fireSpriteIdx == spriteAni._curSpriteIdx)
		{
			// Only monsters may use this skill, because its target is always the hero.
			Util.Assert(_self.GetTeam() == Team.Monster);

			Character targetChar = MainFrame._battleObjMgr._hero;
			Vector3 localPos = MainFrame._battleObjMgr._hero._tr.localPosition;
			g3.Vector2i targetTilePos = targetChar.GetTilePos();
			// The search starts one row above the hero's tile and goes down to the first meetable
			// tile. The hail then lands on the ground below the hero even when the hero is in
			// mid-air. Its x stays at the hero's x.
			++targetTilePos.y;
			Tile firstTile = MainFrame._battleObjMgr._map.FindFirstMeetTile((int)Tile.Property.Meetable, targetTilePos.x, targetTilePos.y, Dir.Down);
			if (firstTile != null)
			{
				localPos.y = firstTile.GetBound(Dir.Up);
			}
			else
			{
				// If no ground is found below, nothing is spawned and the skill still finishes
				// when the animation ends.
				Util.Assert(false);
				return;
			}

			SwordHail charSpcObj = new SwordHail();
			charSpcObj.Init(_self, localPos);
			_self._charSpcObjList.Add(charSpcObj);
		}
		else if (spriteAniEvent == SpriteAni.SpriteAniEvent.End)
		{
			Finish();
		}
	}
}
