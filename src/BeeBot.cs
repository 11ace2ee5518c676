/*
 * Drives a monster flyer through three states: wandering in a random direction, flying straight at
 * the hero for a fixed time, then using its first skill repeatedly for a fixed time before chasing
 * again. Init starts in Chase when a live hero exists and in Idle otherwise. Update drops back to
 * Idle whenever the hero is missing or dead, then runs the current state's step for this frame.
 * SetState is the only place the state changes; it clears the run flag left by Atk and stamps the
 * timers that Update compares against Time.time.
 */
using UnityEngine;

public class BeeBot : Bot {

    private enum State {
        Invalid,

        Idle,
        Chase,
        Atk
    }

    private Flyer _self;
    private State _state;
    /// <summary>
    /// Absolute Time.time at which Chase hands over to Atk, or Atk hands back to Chase; Idle sets
    /// it to 0 and never reads it.
    /// </summary>
    private float _stateChangeTime = 0f;

    private const float _idleDirChangeCycle = 3f;
    /// <summary>
    /// Entering Idle sets this to the current time, so the first Idle frame picks a direction at
    /// once.
    /// </summary>
    private float _idleDirChangeTime = 0f;
    /// <summary>
    /// Velocities are in local units per second and are scaled by Time.deltaTime each frame.
    /// </summary>
    private const float _idleMoveVelocity = 150f;
    private const float _chaseDur = 10f;
    private const float _chaseMoveVelocity = 200f;
    private const float _atkDur = 5f;

    private Vector3 _idleDir = Vector3.zero;

    public BeeBot() {
    }

    public void Init(Character self) {
        Util.Assert(self.GetDamageableEntityType() == DamageableEntity.Type.Flyer);
        Util.Assert(self._team == Team.Monster);

        this._self = self as Flyer;

        Walker hero = MainFrame._battleObjMgr._hero;
        if (hero != null && hero.IsAlive())
            SetState(State.Chase);
        else
            SetState(State.Idle);
    }

    public override void Uninit() {
    }

    public override void Update() {
        if (this._self.IsDead())
            return;

        Walker hero = MainFrame._battleObjMgr._hero;

        // 로비에서나 영웅이 죽은 상태인데 다른 상태이면 Idle로..
        if (this._state != State.Idle) {
            // 전투 종료 or 사망
            if (hero == null || hero.IsDead()) {
                SetState(State.Idle);
            }
        }

        switch (this._state) {
        case State.Idle:
            if (Time.time >= this._idleDirChangeTime) {
                // Random x and y in [-1, 1] are normalized so idle speed does not depend on the
                // draw; for example (0.3, -0.4) becomes (0.6, -0.8).
                this._idleDir = new Vector3(
                    Random.Range(-1f, 1f),
                    Random.Range(-1f, 1f),
                    0f);
                this._idleDir.Normalize();

                this._idleDirChangeTime = Time.time + _idleDirChangeCycle;

                // 디자이너 요구로..캐릭 앞방향 <-> Idle 추적 상태의 이동 방향이 일치하지 않는 현상을 방지
                this._self.SetCharDir(this._idleDir.x > 0f ? 1f : -1f);
            }

            this._self._tr.localPosition += this._idleDir * (_idleMoveVelocity * Time.deltaTime);

            break;
        case State.Chase:
            Vector3 selfLocalPos = this._self._tr.localPosition;
            Vector3 heroLocalPos = hero._tr.localPosition;
            Vector3 toTargetVec = heroLocalPos - selfLocalPos;

            this._self.SetCharDir(toTargetVec.x > 0f ? 1f : -1f);

            float frameMoveMag = _chaseMoveVelocity * Time.deltaTime;
            // Snaps onto the hero when the remaining gap fits in one frame's step. At 200 units/s
            // and 60 fps the step is about 3.3, so a gap of 2 lands exactly instead of
            // overshooting.
            if (toTargetVec.magnitude <= frameMoveMag) {
                this._self._tr.localPosition = heroLocalPos;
            } else {
                this._self._tr.localPosition += toTargetVec.normalized * frameMoveMag;
            }

            if (Time.time >= this._stateChangeTime)
                SetState(State.Atk);

            break;
        case State.Atk:
            // A new attack starts only when no skill is running and skill 0 has cooled down. The 5
            // s window is checked at that moment too, so Chase resumes only between attacks and
            // never cuts one off.
            if (this._self._curSkill == null) {
                if (this._self._skillList[0].IsCooltimeFinished()) {
                    if (Time.time >= this._stateChangeTime) {
                        SetState(State.Chase);
                    } else {
                        // 쿨타임 돌면 계속 공격

                        // dir 갱신
                        Vector3 selfPos = this._self._tr.localPosition;

                        Vector3 toHeroVec = hero._tr.localPosition - selfPos;
                        this._self.SetCharDir(toHeroVec.x > 0f ? 1f : -1f);

                        // 공격
                        this._self.Attack(0);
                    }
                }
            }
            break;
        }
    }

    private void SetState(State newState) {
        State preState = this._state;

        // Re-entering the current state trips the assert, which is why Update only switches to
        // Idle from a state other than Idle.
        Util.Assert(newState != preState, string.Format("{0} -> {1}", preState, newState));

        switch (preState) {
        // Run is switched on when entering Atk and off when leaving it.
        case State.Atk:
            this._self.SetRun(false);

            break;
        default:
            break;
        }

        switch (newState) {
        case State.Idle:
            this._idleDirChangeTime = Time.time;

            this._stateChangeTime = 0f;

            break;
        case State.Chase:
            this._stateChangeTime = Time.time + _chaseDur;

            break;
        case State.Atk:
            this._self.SetRun(true);

            this._stateChangeTime = Time.time + _atkDur;

            break;
        }

        this._state = newState;
    }

}
