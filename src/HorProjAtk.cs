/*
 * Fires straight horizontal projectiles, taken from the StraightProj pool, on chosen sprites of a
 * one-shot animation. Start records the cooldown end and plays the animation at atkSpeedMul. Every
 * sprite whose index is in fireSpriteIdxList launches one projectile. Each projectile carries the
 * setting's speed, acceleration, range, knockback, stiffness, hit effect, sounds, penetration and
 * damage rate. The animation's end calls Finish.
 */
using UnityEngine;
using System.Collections.Generic;

public class HorProjAtk : ActiveSkill
{
    [System.Serializable] public class Setting
    {
        public string aniName = string.Empty; // 플레이오디오에서 설정한 애니메이션 이름.
        public float cooltime; // 초 단위.
        /// <summary>
        /// Several indices fire several projectiles per use; because the list is only checked with
        /// Contains, an index listed twice still fires once per sprite event.
        /// </summary>
        public List<int> fireSpriteIdxList;
        /// <summary>
        /// Damage rate in percent, passed as the last argument to Activate.
        /// </summary>
        public float atkRatePctg = 100f;
        
        public string projName = string.Empty;
        public float projSpeed; // 단위: Unity 유닛 / 초.
        public float projSpeedAcc; // 단위: Unity 유닛 / (초 * 초).
        public float range; // 수평 이동 거리.
        public bool  penetrate;

        public int kbackLv;
        public float kbackDist;
        public int stiffLv;
        public float stiffDur;

        // 사운드 설정
        public string hitEffName = string.Empty;
        public string shotSnd = string.Empty;
        public string hitSnd = string.Empty;
    }

    public Character _self;
    public Setting _setting;
    public float _activeableTime; // 스킬을 재사용할 수 있는 시각.

    public override Type GetSkillType() { return Type.HorProjAtk; }

    public void Init(Character owner, string jsonSettingStr)
    {
        _self = owner;
        _setting = JsonUtility.FromJson<Setting>(jsonSettingStr);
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
            var muzzleLocalPos = Vector3.zero;
            // Only the "Hero2" character gets a muzzle offset of 120 units forward and 40 up, with
            // the height randomised between 36 and 80 for the "Skill" animation. Other owners fire
            // from their own local position.
            if (_self._chId == "Hero2")
            {
                muzzleLocalPos = new Vector3(120f * _self._charDir, 40f, 0f);
                if (_setting.aniName == "Skill")
                {
                    muzzleLocalPos.y = Random.Range(36f, 80f);
                }
            }
            var firePos = _self.GetTransform().localPosition + muzzleLocalPos;

            var proj = MainFrame._battleObjMgr.GetAvailableProjectile(Projectile.Type.Hor) as StraightProj;
            // The direction is right only when _charDir is exactly 1; any other value fires left.
            proj.Activate(_self, firePos, _self._charDir == 1f ? Vector3.right : Vector3.left, AtkOrder.DirectAtk, _setting.projName, _setting.projSpeed, _setting.projSpeedAcc, _setting.range, new KbackData(_setting.kbackLv, _setting.kbackDist), new StiffData(_setting.stiffLv, _setting.stiffDur), _setting.hitEffName, _setting.shotSnd, _setting.hitSnd, _setting.penetrate, _setting.atkRatePctg);
        }
        else if (spriteAniEvent == SpriteAni.SpriteAniEvent.End)
        {
            Finish(/* isKnockbackFinish= */false);
        }
    }
}
