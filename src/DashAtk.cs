/*
 * Moves the hero forward over a fixed distance while optionally damaging enemies it passes
 * through. Start sets the cooldown and installs a SinTransition_float on the owner's
 * _skillMoveXTransition, running from the current x to x plus dist in the facing direction. It
 * also plays the animation, smoke and sound, grants immunity and clears the hit list. Each Update
 * tests a box ahead of the hero against the opposing team and hits each enemy at most once per
 * dash. Once _skillMoveXTransition is null, the skill finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class DashAtk : ActiveSkill
{
    [System.Serializable] public class Setting
    {
        public string aniName = string.Empty; // 플레이오디오에서 설정한 애니메이션 이름.
        public float cooltime; // 초 단위.
        public float dist; // 돌진 거리.
        public float dur; // 초 단위.
        public float immuneDur; // 데미지 면역 시간.
        public bool isAtk; // 돌진 중 적 공격 여부.
        public float atkRange; // 돌진 중 적의 공격 범위.
        public int kbackLv; // 공격 범위에 적이 있는 경우 부여할 넉백 레벨.
        public float kbackDist; // 공격 범위에 적이 있는 경우 부여할 넉백 거리.
        public int stiffLv; // 공격 범위에 적이 있는 경우 부여할 경직 레벨.
        public float stiffDur; // 공격 범위에 적이 있는 경우 부여할 경직 시간.
        
        public string hitEffName = string.Empty; // 돌격 중 타격 시 플레이할 이펙트.
    }

    Walker _self;
    Setting _setting;
    public float _activeableTime; // 스킬을 재사용할 수 있는 시각.
    /// <summary>
    /// Instance ids of enemies already hit in the current dash; Start clears the list, so each
    /// enemy can be hit once per dash.
    /// </summary>
    List<int> _prevHitEntityInstanceIds = new List<int>();

    public override Type GetSkillType() { return Type.DashAtk; }

    public void Init(Character owner, string jsonSettingStr)
    {
        // Only a Walker owner is accepted, because the dash drives Walker's _skillMoveXTransition.
        Util.Assert(owner.GetDamageableEntityType() == DamageableEntity.Type.Walker);
        Util.Assert(owner.IsHero() && owner._chId == "Hero2");

        _self = owner as Walker;
        _setting = JsonUtility.FromJson<Setting>(jsonSettingStr);
    }

    public override void Uninit() { } // do nothing.

    public override void Update()
    {
        // 공격 판정 추가.
        if (_setting.isAtk)
        {
            Vector3 heroLocalPos = _self.GetTransform().localPosition;

            // heroXLocalPos에서시작해서 공격 범위만큼 뻗어나간 box.
            float atkStartX = heroLocalPos.x;
            // The box runs from the hero's x for atkRange in the facing direction. For example, x
            // 100, atkRange 150 and _charDir -1 give an end x of -50, so the Min/Max below produce
            // a box from -50 to 100, rising from foot height by the body height.
            float atkEndX = atkStartX + (_setting.atkRange * _self._charDir);
            Vector3 atkBoxMin = new Vector3(System.Math.Min(atkStartX, atkEndX), heroLocalPos.y, 0f);
            Vector3 atkBoxMax = new Vector3(System.Math.Max(atkStartX, atkEndX), heroLocalPos.y + _self.GetBodyHeight(), 0f);
            var atkBox = new Bounds(); atkBox.SetMinMax(atkBoxMin, atkBoxMax);

            // Targets are taken from the opposing team's list.
            List<Character> cheracterList = _self.GetTeam() == Team.Hero ? MainFrame._battleObjMgr._monsterTeamEntityList : MainFrame._battleObjMgr._heroTeamEntityList;

            for (int i = 0; i < cheracterList.Count; ++i)
            {
                var character = cheracterList[i];
                if (character.IsAlive() 
                    && !_prevHitEntityInstanceIds.Contains(character._instanceId) // filter
                    && Util.IntersectsLocalCoord(atkBox, character)) // filter
                {
                    int criMul = _self.GetCriMul();
                    int dmgValue = _self.GetAtkValue(1f, criMul);
                    // The crit multiplier is computed once per hit, and a value above 1 flags the
                    // damage as critical.
                    character.SetDamage(_self, dmgValue, criMul > 1);

                    if (_setting.kbackLv > 0 && _setting.kbackDist > 0f)
                    {
                        // Knockback and stiffness apply only when both their level and amount are
                        // positive; the knockback distance carries the facing sign.
                        character.Setknockback(_setting.kbackLv, _setting.kbackDist * _self._charDir);    
                    }

                    if (_setting.stiffLv > 0 && _setting.stiffDur > 0f)
                    {
                        character.SetStiff(_setting.stiffLv, _setting.stiffDur);
                    }
                    
                    if (_setting.hitEffName.Length > 0)
                    {
                        MainFrame._fxMgr.Play_LocalPos(_setting.hitEffName, character.GetBodyCenterLocalPos(), _self._charDir);
                    }

                    _prevHitEntityInstanceIds.Add(character._instanceId);
                }
            }
        }

        // xLocalPos 이동이 끝난 경우 스킬 종료 처리.
        if (_self._skillMoveXTransition == null)
        {
            Finish();
        }
    }

    public override float GetRemainedCooltime()
    {
        float remainedCooltime = Mathf.Max(_activeableTime - Time.time, 0f);
        return remainedCooltime;
    }

    public override void Start(float atkSpeedMul)
    {
        Util.Assert(GetRemainedCooltime() == 0f);

        _activeableTime = Time.time + CalcFinalCooltime(_setting.cooltime, atkSpeedMul);

        float finalDashDist = _setting.dist;
        float signedFinalDashDist = finalDashDist * _self._charDir;

        float curTime = Time.time;
        // Dash duration is scaled by the owner's move speed multiplier, not by atkSpeedMul, which
        // affects only the cooldown and the animation speed.
        float finalDashDur = Util.CalcSpeedMulAppliedDur(_setting.dur, _self.CalcMoveVelocityMul());

        // No other skill movement may be running, since this transition takes the owner's single
        // movement slot.
        Util.Assert(_self._skillMoveXTransition == null);
        float curX = _self._tr.localPosition.x;
        _self._skillMoveXTransition = new SinTransition_float(curTime, curTime + finalDashDur, curX, curX + signedFinalDashDist, Mathf.PI * 0.5f);

        _self._aniMgr.Play(_setting.aniName, /* loop= */false, atkSpeedMul);

        MainFrame._fxMgr.Play_GroundSmoke(_self._tr.position, _self._charDir);
        MainFrame._soundMgr.PlayFx(SoundMgr.FxType.HeroDash);

        _self.SetImmune(_setting.immuneDur);

        _prevHitEntityInstanceIds.Clear();
    }


    public override void Finish(bool isKnockbackFinish = false)
    {
        _self._skillMoveXTransition = null; // 제한 시간과 무관하게 종료시키기 위해 null로 초기화.

        _self.HandleSkillFinish();
    }

    public override void HandleSpriteAniEvent(SpriteAni.SpriteAniEvent spriteAniEvent, SpriteAni spriteAni)
    {
        // Hits are handled in Update, so sprite events need no handling beyond this animation
        // check.
        Util.Assert(spriteAni._aniInfo._aniName == _setting.aniName);
        // nop
    }
}
