/*
 * An arrow aimed at a point. It plays a ready animation in place, then flies in a straight line
 * through the target, speeding up, for 3 seconds, and then finishes. Update moves to the next enum
 * value whenever _nextStateTime passes, so the order Ready, Fly, Finish is the sequence. While
 * flying it damages a live hero on overlap.
 */
using UnityEngine;

public class OldmArrow : CharSpcObj {
    private enum State {
        Invalid,
        Ready, Fly, Finish,
    }
    public override Type GetCharSpcObjType() {
        return Type.OldmArrow;
    }
    public void Init(Character owner, Vector3 initialPos, Vector3 targetPos) {
        _owner = owner;
        _tr = MainFrame._projObjPool.Acquire("OldmArrow", GameObjDepth._projectile);
        _tr.localPosition = initialPos;
        _flyDir = targetPos - initialPos;
        _flyDir.Normalize();
        // The angle from +x is multiplied by the sign of the direction's y, so downward shots get
        // a negative rotation.
        _tr.rotation = Quaternion.AngleAxis(Util.GetDegreeAngle(Vector3.right, _flyDir) * (_flyDir.y > 0f ? 1f : -1f), Vector3.forward);
        SetState(State.Ready);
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
        // At most one state step happens per frame, and a _nextStateTime of 0 means no timed step.
        if (_nextStateTime != 0f && Time.time > _nextStateTime) {
            SetState((State)((int)_state + 1));
        }
        if (_state == State.Fly) {
            // Speed grows by 9800 per second, so after one second of flight the arrow moves 9800
            // units per second.
            _flyVelocity += 9800f * Time.deltaTime;
            _tr.localPosition += _flyDir * (_flyVelocity * Time.deltaTime);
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
            case State.Ready: {
                AniInfo aniInfo = MainFrame._aniInfoMgr.GetAniInfo("Proj", "OldmArrowReady");
                _spriteAni = new SpriteAni();
                _spriteAni.Init(_tr.GetComponent<UISprite>(), aniInfo);
                _spriteAni.Activate(0, false, 1);
                // The ready phase lasts exactly one play of its non-looping animation.
                _nextStateTime = Time.time + aniInfo.GetTotalDur();
            }
            break;
            case State.Fly: {
                ClearSpriteAni();

                AniInfo aniInfo = MainFrame._aniInfoMgr.GetAniInfo("Proj", "OldmArrowFly");
                _spriteAni = new SpriteAni();
                _spriteAni.Init(_tr.GetComponent<UISprite>(), aniInfo);
                _spriteAni.Activate(0, false, 1);
                // Flight lasts 3 s no matter how far away the target is.
                _nextStateTime = Time.time + 3f;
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
    private Vector3 _flyDir = Vector3.zero;
    private float _flyVelocity;
}
