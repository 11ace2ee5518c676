/*
 * A pollen cloud. It first drifts harmlessly from a start point to a target along a sine-eased
 * path, then stays there and damages a live hero on overlap, then finishes. Both phases take base
 * durations of 3 s and 5 s, adjusted by the owner's attack-speed multiplier through
 * Util.CalcSpeedMulAppliedDur. The drift ends when the transition reports its end. The active
 * phase ends when _nextStateTime passes.
 */
using UnityEngine;

public class RosePollen : CharSpcObj {
    private enum State {
        Invalid,
        LatentPeriod, ActivePeriod, Finish,
    }
    public override Type GetCharSpcObjType() {
        return Type.RosePollen;
    }
    public void Init(Character owner, Vector3 initialPos, Vector3 targetPos, float atkSpeedMul) {
        _owner = owner;
        _tr = MainFrame._projObjPool.Acquire("RosePollen", GameObjDepth._projectile);
        _tr.localPosition = initialPos;
        _atkSpeedMul = atkSpeedMul;

        // The transition must be built before SetState, which asserts that it exists.
        _latentPeriodPosTrans = new SinTransition_Vector3(Time.time, Time.time + Util.CalcSpeedMulAppliedDur(kLatentPeriodDur, _atkSpeedMul), initialPos, targetPos, Mathf.PI / 2);
        SetState(State.LatentPeriod);
    }
    public override void Uninit() {
        ClearSpriteAni();
        MainFrame._projObjPool.Release(_tr);
        _tr = null;
    }

    private void ClearSpriteAni() {
        if (_spriteAni != null) {
            if (_spriteAni._isActive) {
                _spriteAni.Deactivate();
            }
            _spriteAni.Uninit();
            _spriteAni = null;
        }
    }

    public override bool IsFinished() {
        if (_state == State.Finish) {
            return true;
        }
        return false;
    }
    public override void Update() {
        // _nextStateTime stays 0 during the latent phase, so only the end of the transition can
        // move the cloud out of it.
        if (_nextStateTime != 0f && Time.time > _nextStateTime) {
            SetState((State)((int)_state + 1));
        }

        if (_state == State.LatentPeriod) {
            Util.Assert(_latentPeriodPosTrans != null);
            _tr.localPosition = _latentPeriodPosTrans.CalcValue(Time.time);
            // The finished transition is dropped. SetState(ActivePeriod) then starts the timer
            // that later steps to Finish.
            if (_latentPeriodPosTrans.IsEnd(Time.time)) {
                _latentPeriodPosTrans = null;
                SetState(State.ActivePeriod);
            }
        } else if (_state == State.ActivePeriod) {
            Character hero = MainFrame._battleObjMgr._hero;
            if (hero != null && hero.IsAlive()) {
                if (Util.Intersects(_tr.GetComponent<BoxCollider2D>(), hero.GetBodyBoxColList())) {
                    hero.SetDamage(_owner, 1, false, false);
                }
            }
        }
        if (_spriteAni != null) {
            _spriteAni.Update();
        }
    }

    private void SetState(State newState) {
        switch (newState) {
            case State.LatentPeriod: {
                AniInfo aniInfo = MainFrame._aniInfoMgr.GetAniInfo("Proj", "RosePollenLatent");
                _spriteAni = new SpriteAni();
                _spriteAni.Init(_tr.GetComponent<UISprite>(), aniInfo);
                // Both pollen animations loop, because their phase length is set by timers, not by
                // the animation.
                _spriteAni.Activate(0, true, 1);
                Util.Assert(_latentPeriodPosTrans != null);
            }
            break;
            case State.ActivePeriod: {
                ClearSpriteAni();

                AniInfo aniInfo = MainFrame._aniInfoMgr.GetAniInfo("Proj", "RosePollenActive");
                _spriteAni = new SpriteAni();
                _spriteAni.Init(_tr.GetComponent<UISprite>(), aniInfo);
                _spriteAni.Activate(0, true, 1);
                // With a multiplier that shortens durations, the cloud stays harmful for less than
                // 5 s, and the reverse holds too.
                _nextStateTime = Time.time + Util.CalcSpeedMulAppliedDur(kActivePeriodDur, _atkSpeedMul);
            }
            break;
            case State.Finish:
            _nextStateTime = 0f;
            break;
        }

        _state = newState;
    }

    private Character _owner;
    private Transform _tr;
    private State _state;
    private float _nextStateTime;
    private SpriteAni _spriteAni;
    private SinTransition_Vector3 _latentPeriodPosTrans;
    private const float kLatentPeriodDur = 3f;
    private const float kActivePeriodDur = 5f;
    private float _atkSpeedMul = 1f;
}
