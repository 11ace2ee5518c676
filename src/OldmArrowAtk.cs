/*
 * A monster attack that, on its fire sprite, creates an OldmArrow aimed at the hero. Start records
 * the cooldown end and plays the one-shot animation at atkSpeedMul. The end event calls Finish.
 */
using UnityEngine;

public class OldmArrowAtk : ActiveSkill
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

    public override Type GetSkillType() { return Type.OldmArrowAtk; }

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
        if (spriteAniEvent == SpriteAni.SpriteAniEvent.SpriteBegin && _setting.fireSpriteIdx == spriteAni._curSpriteIdx)
        {
            // Only monster owners may fire, since the target is always the hero.
            Util.Assert(_self.GetTeam() == Team.Monster);

            // The muzzle is the local position of the owner's "OldmArrow" node.
            var arrowMuzzLocalPos = _self.GetNodeLocalPos("OldmArrow");
            // The target is sampled once, at the fire sprite, from the hero's body centre.
            var heroBodyCenterPos = MainFrame._battleObjMgr._hero.GetBodyCenterLocalPos();
            // Each shot builds a new OldmArrow rather than taking one from the projectile pool,
            // and stores it in the owner's _charSpcObjList.
            var arrow = new OldmArrow();
            arrow.Init(_self, arrowMuzzLocalPos, heroBodyCenterPos);
            _self._charSpcObjList.Add(arrow);
        } 
        else if (spriteAniEvent == SpriteAni.SpriteAniEvent.End)
        {
            Finish(/* isKnockbackFinish= */false);
        }
    }
}
