using UnityEngine;

/// <summary>
/// Chase -&gt; Atk -&gt; Stay -&gt; Chase cycle, with Idle as a fallback once there is no live hero
/// or play is in the lobby.
/// </summary>
public class MonsterBotStateMgr {

    public enum State {
        Invalid = -1,

        Chase,
        Atk,
        Stay,
        Idle
    };

    public State _state = State.Invalid;

    private Character _self;

    private float _chaseDur = 0f;
    private float _chaseDirDecisionCycle = 0f;
    private int _atkCntAtOneGo = 0;
    private float _anAtkDur = 0f;
    private float _stayDur = 0f;
    private float _idleDirDecisionCycle = 0f;

    private MonsterBotStateHandler _stateHandler = null;

    // 동일한 행동이 이어지면
    // 끝나는 시점이 이전과 동일하거나
    // 끝나는 시점을 아예 기록 안함
    // => 0으로 리셋해준다.
    private float _stateFinishTime = 0f;

    private float _chaseDirDecisionTime = 0f;

    private int _curAtkCnt = 0;
    private float _nextAtkTime = 0f;

    private float _idleDirDecisionTime = 0f;

    public MonsterBotStateMgr() {
    }

    // 완전 특화해서 움직이거나 공격하는게 아님.
    // 쫒고 일정 시간동안 연타 하고 멈추고 다시 쫒아가기 꽤 단순한 처리인데,
    // 모든 몬스터가 동일하게 쓰는건 부담스럽다 생각해서 이 녀석 자체를 따로 컴포넌트화 했음.
    public void Init(Character self, float chaseDur, float chaseDirDecisionCycle, int atkCntAtOneGo, int atkCntAddPerLv10, float anAtkDur, float stayDur, float idleDirDecisionCycle, MonsterBotStateHandler stateHandler) {
        Util.Assert(self.IsMonster());

        this._self = self;

        this._chaseDur = chaseDur;
        this._chaseDirDecisionCycle = chaseDirDecisionCycle;
        // Extra attacks added per full ten levels: levels 1-10 add 0 and level 11 adds one step;
        // with 3 base and 2 per step, level 21 attacks 7 times.
        this._atkCntAtOneGo = atkCntAtOneGo + (self._lv - 1) / 10 * atkCntAddPerLv10;
        this._anAtkDur = anAtkDur;
        this._stayDur = stayDur;
        this._idleDirDecisionCycle = idleDirDecisionCycle;

        this._stateHandler = stateHandler;

        // SetState asserts that the state changes, and _state starts as Invalid, so this first
        // Chase transition always passes.
        SetState(State.Chase);
    }

    public void Uninit() {
        this._stateHandler = null;
    }

    private void SetState(State newState) {
        Util.Assert(newState != this._state);

        this._state = newState;

        // Zero means no timed end; Atk ends when its attack count runs out and Idle never ends, so
        // both keep 0.
        this._stateFinishTime = 0f;

        switch (newState) {
        case State.Chase:
            this._stateFinishTime = Time.time + Util.CalcSpeedMulAppliedDur(this._chaseDur, this._self._actionSpeedRate);

            // Setting this to now makes the first Update in Chase pick a direction at once.
            this._chaseDirDecisionTime = Time.time;

            break;
        case State.Atk:
            this._curAtkCnt = 0;
            this._nextAtkTime = Time.time;

            break;
        case State.Stay:
            this._stateFinishTime = Time.time + Util.CalcSpeedMulAppliedDur(this._stayDur, this._self._actionSpeedRate);

            break;
        case State.Idle:
            this._idleDirDecisionTime = Time.time;

            break;
        default:
            Util.Assert(false);

            break;
        }

        // The handler hears about the change only after the timers are set, so it sees the new
        // state's values.
        this._stateHandler.HandleStateChange(newState);
    }

    public void Update() {
        // 로비에서나 영웅이 죽은 상태인데 다른 상태이면 Idle로..
        if (this._state != State.Idle) {
            // 전투 종료 or 사망
            if (MainFrame._state == MainFrame.State.Lobby ||
                MainFrame._battleObjMgr._hero == null ||
                MainFrame._battleObjMgr._hero.IsDead()) {
                SetState(State.Idle);
            }
        }

        // 아직, 시간도 안되고, 아직 타격 횟수도 안되었는데 동일 애니가 이어지면.. NULL 오류와 같은 뭔가 이상한 동작을 야기한다.
        if (this._stateFinishTime != 0f && Time.time >= this._stateFinishTime) {
            // Chase is held past its time while the first skill is not hitable, so Atk does not
            // start on top of it.
            if (this._state == State.Chase &&
                this._self._skillList.Count > 0 && !this._self._skillList[0].IsHitable()) {
                // 아직 무시
            } else
                FinishState();
        }

        // 뭔가 조건문을 더 추가할 수 있겠지만, "많이" 추가되지 않는 이상 그냥 계속 쓰도록..
        // if-else if-else로 하니까 구린게, "그 다음 조건"이 중복해서 실행되는 경우가 발생한다.
        if (this._state == State.Chase &&
            Time.time >= this._chaseDirDecisionTime) {
            this._chaseDirDecisionTime = Time.time + Util.CalcSpeedMulAppliedDur(this._chaseDirDecisionCycle, this._self._actionSpeedRate);

            this._stateHandler.DecideChaseDir();
        } else if (this._state == State.Atk &&
            Time.time >= this._nextAtkTime) {
            // A skill still in progress delays the next swing; the count only goes up when a new
            // attack actually starts.
            if (this._self._curSkill == null) {
                if (this._curAtkCnt < this._atkCntAtOneGo) {
                    this._curAtkCnt++;

                    this._nextAtkTime = Time.time + Util.CalcSpeedMulAppliedDur(this._anAtkDur, this._self._actionSpeedRate);

                    this._stateHandler.Attack();
                } else {
                    // Reaching this point means the full burst is done, so the bot moves on to
                    // Stay.
                    Util.Assert(this._curAtkCnt == this._atkCntAtOneGo);

                    FinishState();
                }
            } else {
                Debug.LogWarning("_self._curSkill is not null.");
            }
        } else if (this._state == State.Idle &&
            Time.time >= this._idleDirDecisionTime) {
            this._idleDirDecisionTime = Time.time + Util.CalcSpeedMulAppliedDur(this._idleDirDecisionCycle, this._self._actionSpeedRate);

            this._stateHandler.DecideIdleDir();
        }
    }

    /// <summary>
    /// Advances to the next state in the cycle; calling it while Idle trips the assert.
    /// </summary>
    public void FinishState() {
        State curState = this._state;

        Util.Assert(curState != State.Idle);

        switch (curState) {
        case State.Chase:
            SetState(State.Atk);

            break;
        case State.Atk:
            SetState(State.Stay);

            break;
        case State.Stay:
            SetState(State.Chase);

            break;
        default:
            Util.Assert(false);

            break;
        }
    }

}
