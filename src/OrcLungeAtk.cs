using UnityEngine;

/// <summary>
/// Monster lunge in two states: crouch back by prepareCrouchDist over prepareDur, then lunge
/// forward, hurting the hero on contact.
/// </summary>
public class OrcLungeAtk : ActiveSkill
{
    [System.Serializable] public class Setting
    {
        public string prepareAniName = string.Empty; // 플레이오디오에서 설정한 애니메이션 이름.
        public string aniName = string.Empty; // 플레이오디오에서 설정한 애니메이션 이름.
        public float cooltime; // 초 단위.
        public float prepareDur;
        public float prepareCrouchDist;
        public float lungeDur;
        public float lungeDist; // 최대 등장(attackRange의 최대값) 거리.
    }

    Walker _self;
    Setting _setting;
    State _state;
    public float _activeableTime; // 스킬을 재사용할 수 있는 시각.
    public float _atkSpeedMul = 1f;

    /// <summary>
    /// This reports DashAtk as its type.
    /// </summary>
    public override Type GetSkillType() { return Type.DashAtk; }

    public void Init(Character owner, string jsonSettingStr)
    {
        Util.Assert(owner.GetDamageableEntityType() == DamageableEntity.Type.Walker);

        _self = owner as Walker;
        _setting = JsonUtility.FromJson<Setting>(jsonSettingStr);
    }

    public override void Uninit() { } // do nothing.

    public override float GetRemainedCooltime()
    {
        float remainedCooltime = Mathf.Max(_activeableTime - Time.time, 0f);
        return remainedCooltime;
    }

    public override bool IsHitable() 
    { 
        Util.Assert(_self.IsMonster());

        // _self가 Monster임을 가정하고 구성한 로직
        var distVec = MainFrame._battleObjMgr._hero._tr.localPosition - _self._tr.localPosition;
        // Usable only when the hero is on a platform at the same height and within lungeDist.
        if (Util.IsOnSameHeightPlatform(_self, MainFrame._battleObjMgr._hero) && distVec.magnitude <= _setting.lungeDist)
        {
            return true;
        }

        return false; 
    }

    public override void Start(float atkSpeedMul)
    {
        Util.Assert(GetRemainedCooltime() == 0f);
	
        _activeableTime = Time.time + CalcFinalCooltime(_setting.cooltime, atkSpeedMul);
        // SetState reads _atkSpeedMul to set the animation speed and the lunge distance.
        _atkSpeedMul = atkSpeedMul; // SetState 호출 이전에 설정해줘야 합니다.

        SetState(State.Prepare);
    }

    public override void Finish(bool isKnockbackFinish = false)
    {
        // Without the reset, the next Update would still be in Atk and call Finish again.
        _state = State.Invalid; // 조건을 충족해서 완료한 경우 다음 프레임에서 다시 Update가 호출되는 것을 방지하기 위해 초기화.
        _self._skillMoveXTransition = null; // 완료 시 이동 종료 초기화.
        _self.HandleSkillFinish();
    }

    void SetState(State newState)
    {
        switch (newState)
        {
            case State.Prepare: // 도약하기 위해 쭈구려더라도, 누적되면 등장 거리를 넘어서엉 끝 지점 다다를 수 있으므로, Finish시 이동 강제 종료 함수가 필요합니다.
            {
                _state = State.Prepare;

                float signedJumpCrouchDist = _setting.prepareCrouchDist * _self._charDir;

                Util.Assert(_self._skillMoveXTransition == null);
                float curX = _self._tr.localPosition.x;

                // The crouch duration isn't scaled by attack speed, but its animation speed is.
                _self._skillMoveXTransition = new SinTransition_float(Time.time, Time.time + _setting.prepareDur, curX, curX + signedJumpCrouchDist, Mathf.PI * 0.5f);

                // 루프 애니메이션의 경우 사이클이 진행 중일 때 일시정지하고 사이클이 끝나자 마자 주사위가 던지는 경우
                // 루프가 계속 진행되고 루프 종료 이벤트도 발생하지 않기 때문에 무한 정지 상태가 발생할 수 있습니다.
                // 따라서 스킬이 동작하는 시간보다 조금 더 빨리 끝나도록 배속을 조절합니다. 이는 전반적으로 자연스러운 보간을 위해서입니다.

                var srcAni = _self._aniMgr.GetAni(_setting.prepareAniName);
                float srcAniDur = srcAni.GetSrcDur();

                // The source length divided by the scaled duration gives the playback rate; for
                // example a 0.5 s clip over 0.25 s plays at 2x.
                float reliableAniSpeedMul = srcAniDur / Util.CalcSpeedMulAppliedDur(_setting.prepareDur, _atkSpeedMul);

                _self._aniMgr.Play(_setting.prepareAniName, /* loop= */ false, /* speed= */reliableAniSpeedMul);
            }
            break;

            case State.Atk:
            {
                _state = State.Atk;

                // The lunge distance grows with attack speed while lungeDur stays fixed, so a
                // faster orc lunges farther.
                float signedLungeDist = _setting.lungeDist * _atkSpeedMul * _self._charDir;

                Util.Assert(_self._skillMoveXTransition == null);
                float curX = _self._tr.localPosition.x;
                _self._skillMoveXTransition = new SinTransition_float(Time.time, Time.time + _setting.lungeDur, curX, curX + signedLungeDist, Mathf.PI * 0.5f);

                // comment_often_copy.loop_animation
                var srcAni = _self._aniMgr.GetAni(_setting.aniName);
                float srcAniDur = srcAni.GetSrcDur();

                float reliableAniSpeedMul = srcAniDur / Util.CalcSpeedMulAppliedDur(_setting.lungeDur, _atkSpeedMul);
                _self._aniMgr.Play(_setting.aniName, /* loop= */ false, /* speed= */reliableAniSpeedMul);

                MainFrame._fxMgr.Play_GroundSmoke(_self._tr.position, _self._charDir);
            }
            break;

            default:
                Util.Assert(false);
                break;
        }
    }

    public override void Update()
    {
        switch (_state)
        {
            // 이동이 끝나면 공격 실행.
            case State.Prepare:
                // When the crouch move ends and the transition clears, the lunge starts.
                if (_self._skillMoveXTransition == null)
                {
                    SetState(State.Atk);
                }
                break;

            case State.Atk:
                Util.Assert(_self.GetTeam() == Team.Monster);

                var hit_entity = MainFrame._battleObjMgr._hero;
                if (hit_entity != null && hit_entity.IsAlive())
                {
                    bool isHit = Util.Intersects(_self._tr.Find("OrcNeedleBoxCol").GetComponent<BoxCollider2D>(), hit_entity.GetBodyBoxColList());
                    if (isHit)
                    {
                        // Damage is applied every Update while the box touches the hero, and is
                        // always 1.
                        hit_entity.SetDamage(_self, 1);
                    }
                }

                // The skill ends when the lunge move finishes.
                if (_self._skillMoveXTransition == null)
                {
                    Finish();
                }
                break;

            default:
                Util.Assert(false);
                break;
        }
    }

    public override void HandleSpriteAniEvent(SpriteAni.SpriteAniEvent spriteAniEvent, SpriteAni spriteAni)
    {
        /* do nothing */
    }

    private enum State
    {
        Invalid,
        Prepare,
        Atk,
    }
}
