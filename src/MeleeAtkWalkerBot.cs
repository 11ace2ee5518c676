/*
 * A melee monster walker that chases the hero horizontally. It hits with skill 0 when both stand
 * on the ground in the same tile row and are less than one tile width apart. Direction changes are
 * delayed through _chaseMoveApplyTime: starting from a standstill applies at once, while a
 * reversal waits 0.2 s. Being stepped on pushes it sideways and holds off chasing for 0.6 s.
 * Without a live hero it picks stop, left or right at random every
 * Balancing._monsterIdleDirDecisionCycle.
 */
using UnityEngine;

public class MeleeAtkWalkerBot : Bot {

    private Walker _self;

    private Walker _targetEnemy;
    /// <summary>
    /// 0 means no change is pending; otherwise it is the Time.time after which the wanted direction
    /// is applied.
    /// </summary>
    private float _chaseMoveApplyTime = 0f;
    private float _idleNextBehaviourDecisionTime = 0f;

    public MeleeAtkWalkerBot() {
    }

    public void Init(Character self) {
        Util.Assert(self.GetDamageableEntityType() == DamageableEntity.Type.Walker);
        Util.Assert(self.GetTeam() == Team.Monster);

        this._self = self as Walker;

        this._targetEnemy = MainFrame._battleObjMgr._hero;
    }

    public override void Uninit() {
    }

    public override void Update() {
        if (this._self.IsDead())
            return;

        Vector3 selfLocalPos = this._self._tr.localPosition;
        if (this._targetEnemy != null && this._targetEnemy.IsAlive()) {
            Vector3 enemyLocalPos = this._targetEnemy.GetTransform().localPosition;

            if (this._self._curSkill == null &&
                this._self._skillList.Count > 0 &&
                this._self._skillList[0].IsCooltimeFinished() &&
                !this._self._isMidair &&
                !this._targetEnemy._isMidair &&
                Util.GetTileIdx(enemyLocalPos.y) == Util.GetTileIdx(selfLocalPos.y)
                ) {
                float horDist = Mathf.Abs(selfLocalPos.x - enemyLocalPos.x);
                const float atkHorRange = Config._tileWidth;
                if (horDist < atkHorRange) {
                    // DirX 일치 시키기
                    float newOrientVecX = selfLocalPos.x < enemyLocalPos.x ? 1f : -1f;
                    if (this._self._charDir != newOrientVecX) {
                        this._self.SetCharDir(newOrientVecX);
                    }

                    this._self.Attack(0);
                }
            }
        }

        if (this._targetEnemy != null && this._targetEnemy.IsAlive()) {
            Vector3 enemyLocalPos = this._targetEnemy.GetTransform().localPosition;

            // Defaults to the current direction, so while a skill runs or within _closeEnoughDist
            // it keeps moving as it was.
            float newMoveDirX = this._self._moveDir;
            if (this._self._curSkill == null &&
                Mathf.Abs(selfLocalPos.x - enemyLocalPos.x) > Config._closeEnoughDist) {
                if (enemyLocalPos.x < selfLocalPos.x) {
                    newMoveDirX = -1f;
                } else {
                    newMoveDirX = 1f;
                }
            }

            if (this._self._moveDir == 0f &&
                newMoveDirX != this._self._moveDir
                ) {
                // From a standstill the new direction applies at once and any pending change is
                // dropped.
                this._self.Move(newMoveDirX, true, false);

                this._chaseMoveApplyTime = 0f;
            } else if (
                this._chaseMoveApplyTime == 0f &&
                newMoveDirX != this._self._moveDir
                ) {
                // On the first frame a different direction is wanted, the change is only scheduled
                // 0.2 s ahead.
                this._chaseMoveApplyTime = Time.time + 0.2f;
            } else if (
                this._chaseMoveApplyTime != 0f &&
                Time.time > this._chaseMoveApplyTime
                ) {
                // After the delay, the direction wanted on that frame is applied. For example, a
                // change requested at t=1.0 is applied on the first frame after t=1.2.
                this._self.Move(newMoveDirX, true, false);

                this._chaseMoveApplyTime = 0f;
            }
        } else if (Time.time > this._idleNextBehaviourDecisionTime) {
            // 전투중이 아닐 때(추적 대상 없을 때) 계속 움직이는 이슈...
            // 로비에서 먼저 테스트하다보니 캐치..
            float newMoveDirX = this._self._moveDir;

            // Values 0, 1 and 2 mean stop, left and right.
            switch (Util.RandomIntMaxInclusive(0, 2)) {
            case 0:
                newMoveDirX = 0f;
                break;
            case 1:
                newMoveDirX = -1f;
                break;
            case 2:
                newMoveDirX = 1f;
                break;
            default:
                Util.Assert(false);

                break;
            }

            this._self.Move(newMoveDirX, true, false);

            this._idleNextBehaviourDecisionTime = Time.time + Balancing._monsterIdleDirDecisionCycle;
        }
    }

    /// <summary>
    /// Pushes the walker left or right with even odds. Setting _chaseMoveApplyTime 0.6 s ahead
    /// makes Update's pending-change branch wait, so the push is not undone on the next frame.
    /// </summary>
    public override void HandleBeStepped() {
        Util.Assert(this._self._team == Team.Monster);

        // 룰 : 50:50으로 양옆중 하나로 밀림
        float newOrientVecX = Util.RandomIntMaxInclusive(0, 99) < 50 ? 1f : -1f;
        if (this._self._moveDir != newOrientVecX)
            this._self.Move(newOrientVecX, true, false);

        // 버벅거리는 문제 방지
        this._chaseMoveApplyTime = Time.time + 0.6f;
    }

}
