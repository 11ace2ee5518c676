/*
 * A monster attack that lobs a gravity projectile at the hero. IsHitable allows the attack only
 * when the hero stands on a platform of the same height and within range. Start records the
 * cooldown end and plays the animation. On each fire sprite, a horizontal speed is computed from
 * the bounded horizontal distance to the hero and the flight time of the rising velocity, and a
 * pooled GravityProj is launched. The end event calls Finish.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParabolaProjAtk : ActiveSkill
{
    [System.Serializable] public class Setting
    {
        public string aniName = string.Empty; // 플레이오디오에서 설정한 애니메이션 이름.
        public float cooltime; // 초 단위.
        public List<int> fireSpriteIdxList;

        public string projName = string.Empty; // 플레이오디오에서 설정한 애니메이션 이름.
        public float risingVelocity;
        public float range; // 수평 이동 거리.

        public string hitEffName = string.Empty;
        public int kbackLv;
        public float kbackDist;
        public int stiffLv;
        public float stiffDur;
    }

    public Walker _self;
    public Setting _setting;
    public float _activeableTime; // 스킬을 재사용할 수 있는 시각.

    public override Type GetSkillType() { return Type.ParabolaProjAtk; }

    public void Init(Character owner, string jsonSettingStr)
    {
        Util.Assert(owner.IsMonster() && owner.GetDamageableEntityType() == DamageableEntity.Type.Walker);

        _self = owner as Walker;
        _setting = JsonUtility.FromJson<Setting>(jsonSettingStr);
    }

    public override void Uninit() { } // do nothing.

    public override void Update() {} // do nothing.

    public override float GetRemainedCooltime()
    {
        float remainedCooltime = Mathf.Max(_activeableTime - Time.time, 0f);
        return remainedCooltime;
    }

    public override bool IsHitable() 
    { 
        Util.Assert(_self.IsMonster());

        // _atkSensorCol을 당연한 쿨타임에만 활성화시켜서 IsHitable 처리해주는 방식으로도 구현할 수 있지만,
        // 함수 호출이 적다보니 플랫폼 오류 파악을 위해 하나씩 실행하며 코드를 보기 쉬운 방식으로 구현했습니다.

        // _self가 Monster임을 가정하고 구성한 로직
        var distVec = MainFrame._battleObjMgr._hero._tr.localPosition - _self._tr.localPosition;
        // Range is checked against the straight-line distance between local positions, so any
        // vertical gap also counts.
        if (Util.IsOnSameHeightPlatform(_self, MainFrame._battleObjMgr._hero) && distVec.magnitude <= _setting.range)
        {
            return true;
        }

        return false;
    }

    public override void Start(float atkSpeedMul)
    {
        Util.Assert(GetRemainedCooltime() == 0f);

        _activeableTime = Time.time + CalcFinalCooltime(_setting.cooltime, atkSpeedMul);
		_self._aniMgr.Play(_setting.aniName, /* loop= */false, /* speed= */atkSpeedMul);
    }

    public override void Finish(bool isKnockbackFinish = false)
    {
        _self.HandleSkillFinish();
    }

    public override void HandleSpriteAniEvent(SpriteAni.SpriteAniEvent spriteAniEvent, SpriteAni spriteAni)
    {
        Util.Assert(spriteAni._aniInfo._aniName == _setting.aniName);
        if (spriteAniEvent == SpriteAni.SpriteAniEvent.SpriteBegin && _setting.fireSpriteIdxList.Contains(spriteAni._curSpriteIdx))
        {
            Util.Assert(_self.GetTeam() == Team.Monster);
            
            DamageableEntity hitEnt = MainFrame._battleObjMgr._hero;
            // (ass_cnst) 보스 몬스터는 몬스터와 같은 높이의 발판에 위치함.
            float minTargetDistance = _self.GetBodyWidth() / 2f * _self._charDir; // 몬스터 전신 크기 출력.
            // Both limits carry the facing sign, so Min/Max below put them in order. For example,
            // facing left with a body width of 100 and a range of 500 gives -50 and -500, which
            // Util.MinMax receives as lower bound -500 and upper bound -50.
            float maxTargetDistance = _setting.range * _self._charDir;
            var myPos = _self.GetBodyCenterLocalPos();
            var heroPos = hitEnt.GetTransform().localPosition;
            // The distance runs from the owner's body centre to the hero's transform position.
            var targetDistanceX = heroPos.x - myPos.x;
            targetDistanceX = Util.MinMax(Mathf.Min(minTargetDistance, maxTargetDistance), targetDistanceX, Mathf.Max(minTargetDistance, maxTargetDistance));

            Util.Assert(_setting.risingVelocity > 0);
            float targetDuration = Util.GetJumpToLandingDur(_setting.risingVelocity);
            // Dividing the distance by the flight time gives the horizontal speed; e.g. -300 units
            // over 0.6 seconds gives -500 per second.
            float directVelocity = targetDistanceX / targetDuration;

            Vector3 muzzleVelocity = new Vector3(directVelocity, _setting.risingVelocity, 0f);
            GravityProj proj = MainFrame._battleObjMgr.GetAvailableProjectile(Projectile.Type.Parabola) as GravityProj;
            // The skill itself, not the owner, is passed to Activate, unlike the other projectile
            // attacks here.
            proj.Activate(this, myPos, muzzleVelocity, AtkOrder.DirectAtk);
        }
        else if (spriteAniEvent == SpriteAni.SpriteAniEvent.End)
        {
            Finish(/* isKnockbackFinish= */false);
        }
    }
}
