/*
 * Runs a monster flame attack in two phases: a looping prepare animation for a scaled delay, then
 * a one-shot attack animation that launches a homing projectile. Start records the cooldown and
 * _atkSpeedMul, then sets _atkTime. Update starts the attack animation once _atkTime passes and
 * then clears it. On the fire sprite of that animation a pooled ChaseProj is activated, and the
 * animation's end calls Finish.
 */
using UnityEngine;

public class DinoFlameAtk : ActiveSkill
{
    [System.Serializable] public class Setting
    {
        public string prepareAniName = string.Empty; // 플레이오디오에서 설정한 애니메이션 이름.
        public float cooltime; // 초 단위.
        public float prepareDur; // 딜레이 시간.

        public string aniName = string.Empty; // 플레이오디오에서 설정한 애니메이션 이름.
        public int fireSpriteIdx; // 장풍이 발사되는 스프라이트 Idx.
    }

    public Character _self;
    public Setting _setting;
    public float _activeableTime; // 스킬을 재사용할 수 있는 시각.
    float _atkTime; // 공격 스프라이트로 전환될 시각.
    public float _atkSpeedMul = 1f;

    public override Type GetSkillType() { return Type.DinoFlameAtk; }

    public void Init(Character owner, string jsonSettingStr)
    {
        _self = owner;
        _setting = JsonUtility.FromJson<Setting>(jsonSettingStr);
    }

    public override void Uninit() { } // do nothing.

    public override float GetRemainedCooltime()
    {
        float remainedCooltime = Mathf.Max(_activeableTime - Time.time, 0f);
        return remainedCooltime;
    }

    public override void Start(float atkSpeedMul)
    {
        Util.Assert(GetRemainedCooltime() == 0f);
		
        _atkSpeedMul = atkSpeedMul; // 멤버 변수인 _atkTime에 적용되므로, _atkTime 설정보다 먼저 기록해줘야 합니다.
        _activeableTime = Time.time + CalcFinalCooltime(_setting.cooltime, atkSpeedMul);

		_self._aniMgr.Play(_setting.prepareAniName, /* loop= */true, /* speed= */_atkSpeedMul);
        _atkTime = Time.time + Util.CalcSpeedMulAppliedDur(_setting.prepareDur, _atkSpeedMul);
    }

    public override void Update()
    {
        // A zero _atkTime means no switch is pending, so the attack animation starts only once per
        // Start.
        if (_atkTime != 0f && Time.time >= _atkTime)
        {
            _self._aniMgr.Play(_setting.aniName, /* loop= */false, /* speed= */_atkSpeedMul);
            _atkTime = 0f;
        }   
    }

    public override void HandleSpriteAniEvent(SpriteAni.SpriteAniEvent spriteAniEvent, SpriteAni spriteAni)
    {
        // Events from the prepare animation fail this name check and are ignored.
        if (spriteAni._aniInfo._aniName == _setting.aniName)
        {
            if (spriteAniEvent == SpriteAni.SpriteAniEvent.SpriteBegin && spriteAni._curSpriteIdx == _setting.fireSpriteIdx)
            {
                var firePos = _self.GetTransform().localPosition;
                var fireDir = new Vector3(_self._charDir, 0f, 0f);
                var chase = MainFrame._battleObjMgr.GetAvailableProjectile(Projectile.Type.Chase) as ChaseProj;

                // Projectile speed and turn rate scale with the attack speed multiplier; e.g. 1.5
                // gives a speed of 1200 and a turn rate of 135.
                float speed = 800f * _atkSpeedMul;
                float rotSpeed = 90f * _atkSpeedMul;
                chase.Activate(_self, "DinoFlame", speed, rotSpeed, firePos, fireDir, "Hit_DinoFlame");
                // After activation, the projectile is placed at the world position of the owner's
                // "DinoFlame" child transform, which replaces the local-position origin passed to
                // Activate.
                chase._tr.position = _self._tr.Find("DinoFlame").position;
            } 
            else if (spriteAniEvent == SpriteAni.SpriteAniEvent.End)
            {
                Finish(/* isKnockbackFinish= */false);
            }
        }
    }

    public override void Finish(bool isKnockbackFinish = false)
    {
        _self.HandleSkillFinish();
    }
}
