/*
 * Runs a two-phase monster attack that releases a rolling barrel. Start records the cooldown end,
 * plays the looping prepare animation and sets _atkTime. Update switches to the one-shot attack
 * animation once that time passes. HandleSpriteAniEvent reacts only to that attack animation: on
 * the fire sprite it spawns a "CowBarrel" monster and force-moves it in the owner's facing
 * direction, and on the animation's end it returns control to the owner through Finish.
 */
using UnityEngine;

public class CowBarrelAtk : ActiveSkill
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
    float _atkSpeedMul = 1f;

    public override Type GetSkillType() { return Type.CowBarrelAtk; }

    public void Init(Character owner, string jsonSettingStr)
    {
        _self = owner;
        _setting = JsonUtility.FromJson<Setting>(jsonSettingStr);
    }

    public override void Uninit() {} // do nothing.

    public override float GetRemainedCooltime()
    {
        // Clamped at zero so a passed cooldown reads as ready; e.g. _activeableTime 12.5 at time
        // 10 gives 2.5, and at time 13 gives 0.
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
        // Events from the looping prepare animation fail this name check and are ignored.
        if (spriteAni._aniInfo._aniName == _setting.aniName)
        {
            if (spriteAniEvent == SpriteAni.SpriteAniEvent.SpriteBegin && spriteAni._curSpriteIdx == _setting.fireSpriteIdx)
            {
                Util.Assert(_self.IsMonster());


                // The phase used for the monster_set lookup is capped at
                // MonsterUtil._physicalFinalPhaseNo, while the uncapped phase number is still
                // passed to CreateMonster.
                int phaseNo = Mathf.Min(_self._monsterSpawnPhaseNo, MonsterUtil._physicalFinalPhaseNo);
                int monsterLv = Db.GetInt(Table.Name.monster_set, phaseNo.ToString(), "low_monster_lv");
                Character barrel = MainFrame._battleObjMgr.CreateMonster("CowBarrel", monsterLv, _self._monsterSpawnPhaseNo, Character.MonsterGrade.Invalid, _self.GetNodeLocalPos("CowBarrel"),  _self);
                var walker = barrel as Walker;
                walker.Move(_self._charDir, /* isForceMove= */ true);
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
