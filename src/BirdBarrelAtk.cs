/*
 * Plays a one-shot animation. On the configured sprite frame, it spawns a BirdBarrel at the
 * owner's BirdBarrel node and hides the barrel child the bird carries. Start sets the cooldown and
 * starts the animation, and the animation's end calls Finish. Update is empty because all the work
 * happens in animation events.
 */
using UnityEngine;

public class BirdBarrelAtk : ActiveSkill {
	[System.Serializable]
	public class Setting {
		public float cooltime;
		public int fireSpriteIdx;
		public string aniName = string.Empty;
    }
    public Character _self;
    public Setting _setting;
    public float _activeableTime;

    public override Type GetSkillType() {
        return Type.BirdBarrelAtk;
    }
    public void Init(Character owner, string jsonSettingStr) {
        _self = owner;
        _setting = JsonUtility.FromJson<Setting>(jsonSettingStr);
    }
    public override void Uninit() {
    }
    public override void Update() {
    }
    public override float GetRemainedCooltime() {
        float remainedCooltime = Mathf.Max(_activeableTime - Time.time, 0f);
        return remainedCooltime;
    }
    public override void Start(float atkSpeedMul) {
        Util.Assert(GetRemainedCooltime() == 0f);
        _activeableTime = Time.time + Skill.CalcFinalCooltime(_setting.cooltime, atkSpeedMul);

        _self._aniMgr.Play(_setting.aniName, false, atkSpeedMul);
    }
    public override void Finish(bool isKnockbackFinish = false) {
        _self.HandleSkillFinish();
    }
    public override void HandleSpriteAniEvent(SpriteAni.SpriteAniEvent spriteAniEvent, SpriteAni spriteAni) {
        // Only this skill's animation is expected to send events here; any other animation trips
        // the assertion.
        Util.Assert(spriteAni._aniInfo._aniName == _setting.aniName);

        if (spriteAniEvent == SpriteAni.SpriteAniEvent.Update) {
			if (spriteAni._curSpriteIdx == _setting.fireSpriteIdx)
			{
				BirdBarrel spawnedBarrel = new BirdBarrel();
                spawnedBarrel.Init(_self, _self.GetNodeLocalPos("BirdBarrel"));
				_self._charSpcObjList.Add(spawnedBarrel);

				// The child transform named BirdBarrel is hidden, so the carried barrel no longer
				// shows once the spawned one exists.
				Transform barrelTr = _self._tr.Find("BirdBarrel");
				barrelTr.gameObject.SetActive(false);
			}
        } else if (spriteAniEvent == SpriteAni.SpriteAniEvent.End) {
            Finish();
        }
    }
}
