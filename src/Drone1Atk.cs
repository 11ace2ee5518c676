/*
 * Plays a one-shot animation and, on its fire sprite, deals instant damage to the target held by
 * the owner's Drone1Bot, with no projectile in flight. Start records the cooldown end and plays
 * the animation at atkSpeedMul. The animation's end event calls Finish.
 */
using UnityEngine;

public class Drone1Atk : ActiveSkill
{
    [System.Serializable] public class Setting
    {
        public string aniName = string.Empty; // 플레이오디오에서 설정한 애니메이션 이름.
        public float cooltime; // 초 단위.
        public int fireSpriteIdx; // 장풍이 발사되는 스프라이트 Idx.
    }

    public Character _self;
    public Setting _setting;
    public float _activeableTime; // 스킬을 재사용할 수 있는 시각.

    public override Type GetSkillType() { return Type.Drone1Atk; }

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
        if (spriteAniEvent == SpriteAni.SpriteAniEvent.SpriteBegin && spriteAni._curSpriteIdx == _setting.fireSpriteIdx)
        {
            var drone = _self._bot as Drone1Bot;
            // Damage, effect and sound are all skipped when the owner has no Drone1Bot or the
            // bot's target is no longer alive, but the animation still ends the skill.
            if (drone != null && MainFrame._battleObjMgr.IsCharacterAlive(drone._targetInstId))
            {
                var enemy = MainFrame._battleObjMgr.GetCharacter(drone._targetInstId);
                int dmgValue = _self.GetAtkValue();
                enemy.SetDamage(_self, dmgValue);

                // create_hit_eff_entity
                // drone_u1_b_B_hit_1_0.png ~ drone_u1_b_B_hit_4_4.png.
                Vector3 hitFxPos = enemy.GetBodyCenterLocalPos() + Quaternion.AngleAxis(Random.Range(0f, 359f), Vector3.forward) * Vector3.right * Random.Range(0f, enemy.GetBodyWidth() / 2f);
                // The effect position above is offset from the enemy's body centre at a random
                // angle of 0 to 359 degrees and a random length of up to half the body width; e.g.
                // a width of 80 allows up to 40 units. The name suffix picks one of four hit
                // effects, 1 through 4.
                MainFrame._fxMgr.Play_LocalPos("DroneAHit" + Util.RandomIntMaxInclusive(1, 4), hitFxPos);

                MainFrame._soundMgr.PlayFx(SoundMgr.FxType.Drone1Shot);
            }            
        } 
        else if (spriteAniEvent == SpriteAni.SpriteAniEvent.End)
        {
            Finish(/* isKnockbackFinish= */false);
        }
    }

}
