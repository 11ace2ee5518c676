/*
 * A sword dropped on a marked spot. A caution marker shows at the target for one second. Then a
 * sword appears 7500 units above, falls with growing speed, stays one second after landing and
 * finishes. Timed states move up one enum step when _nextStateTime passes; Drop has no timer and
 * ends on landing. The hero takes damage on overlap in both Drop and Stay.
 */
using UnityEngine;

public class SwordHail : CharSpcObj {
    private enum State {
        Invalid,
        Caution, Drop, Stay, Finish,
    }

    public override Type GetCharSpcObjType() {
        return Type.SwordHail;
    }
    public void Init(Character owner, Vector3 targetLocalPos) {
        _owner = owner;
        _targetLocalPos = targetLocalPos;
        SetState(State.Caution);
    }
    public override void Uninit() {
        ClearLocCautionRes();
        ClearSwordHailRes();
    }

    private void ClearLocCautionRes() {
        if (_locCautionTr != null) {
            // The child hidden in Caution is turned back on, so the pooled marker goes back with
            // ObjSprite active.
            _locCautionTr.Find("ObjSprite").gameObject.SetActive(true);
            BtResMgr._locCautionResources.ReturnRes(_locCautionTr);
            _locCautionTr = null;
        }
    }
    private void ClearSwordHailRes() {
        if (_swordHailTr != null) {
            BtResMgr._swordHailResources.ReturnRes(_swordHailTr);
            _swordHailTr = null;
        }
    }

    public override bool IsFinished() {
        if (_state == State.Finish) {
            return true;
        }
        return false;
    }
    public override void Update() {
        if (_nextStateTime != 0f && Time.time > _nextStateTime) {
            // Only one step per frame, and only for the timed states Caution and Stay.
            SetState((State)((int)_state + 1));
        }
        if (_state == State.Drop || _state == State.Stay) {
            Character hero = MainFrame._battleObjMgr._hero;
            if (hero != null && hero.IsAlive()) {
                if (Util.Intersects(_swordHailTr.Find("BoxCol").GetComponent<BoxCollider2D>(), hero.GetBodyBoxColList())) {
                    hero.SetDamage(_owner, 1, false, false);
                }
            }

            if (_state == State.Drop) {
                _dropVelocity += Config._gravityAcc * Time.deltaTime;
                float velY = _dropVelocity * Time.deltaTime;
                Vector3 curPos = _swordHailTr.localPosition;
                Vector3 dirVec = _targetLocalPos - curPos;
                // If this frame's step would reach or pass the target, the sword snaps to it and
                // enters Stay, which starts the one-second stay timer.
                if (dirVec.magnitude <= velY) {
                    _swordHailTr.localPosition = _targetLocalPos;
                    SetState(State.Stay);
                } else {
                    Vector3 newPos = curPos + dirVec.normalized * velY;
                    _swordHailTr.localPosition = newPos;
                }
            }
        }
    }

    private void SetState(State newState) {
        State oldState = _state;
        switch (newState) {
            case State.Caution: {
                _locCautionTr = BtResMgr._locCautionResources.RequireRes();
                _locCautionTr.Find("ObjSprite").gameObject.SetActive(false);
                _locCautionTr.localPosition = _targetLocalPos;
                _nextStateTime = Time.time + 1.0f;
            }
            break;
            case State.Drop: {
                // Drop is only valid from Caution, whose marker is returned before the sword is
                // taken.
                Util.Assert(oldState == State.Caution);

                ClearLocCautionRes();

                Vector3 localPos = _targetLocalPos + new Vector3(0f, 7500f, 0f);
                _swordHailTr = BtResMgr._swordHailResources.RequireRes();
                _swordHailTr.localPosition = localPos;
                // 0 turns off the timed step, so landing in Update is what ends Drop.
                _nextStateTime = 0f;
            }
            break;
            case State.Stay: {
                _nextStateTime = Time.time + 1.0f;
            }            
            break;
            case State.Finish: {
                // The sword goes back to its pool here. Uninit's null checks make a second clear
                // do nothing.
                ClearSwordHailRes();
                _nextStateTime = 0f;
            }
            break;
        }

        _state = newState;
    }



    private State _state;
    private float _nextStateTime;
    private Character _owner;
    private Transform _locCautionTr;
    private Transform _swordHailTr;
    private Vector3 _targetLocalPos = Vector3.zero;
    private float _dropVelocity;
}
