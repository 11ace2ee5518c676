/*
 * Fires a homing projectile roughly upward from the owner on one sprite of a one-shot animation.
 * Init staggers the first cooldown by a random fraction of cooltime. Start records the next
 * cooldown end and the attack speed multiplier, then plays the animation. HandleSpriteAniEvent
 * launches a pooled ChaseProj on the fire sprite and calls Finish on the animation's end.
 */
using UnityEngine;

public class Drone2Atk : ActiveSkill
{
    [System.Serializable] public class Setting
    {
        public string aniName = string.Empty; // 플레이오디오에서 설정한 애니메이션 이름.
        public float cooltime; // 초 단위.
        public int fireSpriteIdx; // 비행체가 발사되는 스프라이트 Idx.

        public string projName = string.Empty; 
        public int kbackLv;
        public float kbackDist;
        public int stiffLv;
        public float stiffDur;
    }

    public Character _self;
    public Setting _setting;
    public float _activeableTime; // 스킬을 재사용할 수 있는 시각.
    /// <summary>
    /// Stored by Start and used as the animation playback speed.
    /// </summary>
    float _atkSpeedMul = 1f;

    public override Type GetSkillType() { return Type.Drone2Atk; }

    public void Init(Character owner, string jsonSettingStr)
    {
        _self = owner;
        _setting = JsonUtility.FromJson<Setting>(jsonSettingStr);
        _activeableTime = Time.time + _setting.cooltime * Random.Range(0f, 1f); // 초반 6 드론이 동일적일적 재사용 대기시간이 지나면서 동일한 타이밍에 공격하는 것을 방지하기 위해 초기화.
    }

    public override void Uninit() { } // do nothing.

    public override void Update() {} // do nothing.

    public override float GetRemainedCooltime()
    {
        float remainedCooltime = Mathf.Max(_activeableTime - Time.time, 0f);
        return remainedCooltime;
    }

    public override void Start(float atkSpeedMul)
    {
        Util.Assert(GetRemainedCooltime() == 0f);

        _atkSpeedMul = atkSpeedMul;
        _activeableTime = Time.time + CalcFinalCooltime(_setting.cooltime, atkSpeedMul);

		_self._aniMgr.Play(_setting.aniName, /* loop= */false, /* speed= */_atkSpeedMul);
    }

    public override void Finish(bool isKnockbackFinish = false)
    {
        _self.HandleSkillFinish();
    }

    public override void HandleSpriteAniEvent(SpriteAni.SpriteAniEvent spriteAniEvent, SpriteAni spriteAni)
    {
        Util.Assert(spriteAni._aniInfo._aniName == _setting.aniName);
        if (spriteAniEvent == SpriteAni.SpriteAniEvent.SpriteBegin && _setting.fireSpriteIdx == spriteAni._curSpriteIdx)
        {
            var muzzleLocalPos = Vector3.zero;
            var firePos = _self.GetTransform().localPosition + muzzleLocalPos;
            // The launch direction is straight up, tilted by a random angle between -15 and 15
            // degrees about the Z axis.
            var fireDir = Quaternion.AngleAxis(Random.Range(-15f, 15f), Vector3.forward) * Vector3.up;

            int upgradeLv = _self._upgradeMgr.GetUpgradeLv(UpgItemId.Drone2);
            // Each Drone2 upgrade level adds 2 percent to projectile speed and turn rate; e.g.
            // level 10 gives 1.2, so a speed of 1440 and a turn rate of 432.
            float upgradeMul = (100f + upgradeLv * 2) / 100f;

            var chase = MainFrame._battleObjMgr.GetAvailableProjectile(Projectile.Type.Chase) as ChaseProj;
            // Shot and hit sounds are passed as the names of their SoundMgr.FxType values.
            chase.Activate(_self, _setting.projName, 1200f * upgradeMul, 360f * upgradeMul, firePos, fireDir, "Hit_Drone2", SoundMgr.FxType.Drone2Shot.ToString(), SoundMgr.FxType.Drone2Hit.ToString());
        }
        else if (spriteAniEvent == SpriteAni.SpriteAniEvent.End)
        {
            Finish(/* isKnockbackFinish= */false);
        }
    }
}
