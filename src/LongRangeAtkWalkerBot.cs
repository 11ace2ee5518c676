/*
 * A ranged monster walker that tries to hold the hero at Config._heroAtkRange horizontally. Each
 * frame it fires skill 0 when the conditions allow. Every decision cycle it turns to face the hero
 * and walks toward it when too far, or away from it when too close. Once the hero is dead it
 * wanders randomly, one choice per cycle. The target is fixed in Init, so the hero must exist
 * then.
 */
using UnityEngine;

public class LongRangeAtkWalkerBot : Bot {

    private Walker _self;

    private Character _targetEnemy;
    private float _nextBehaviourDecisionTime = 0f;

    public LongRangeAtkWalkerBot() {
    }

    public void Init(Character self) {
        Util.Assert(self.GetDamageableEntityType() == DamageableEntity.Type.Walker);
        Util.Assert(self.GetTeam() == Team.Monster);

        this._self = self as Walker;

        Util.Assert(MainFrame._battleObjMgr._hero != null);
        this._targetEnemy = MainFrame._battleObjMgr._hero;
    }

    public override void Uninit() {
    }

    public override void Update() {
        if (this._self.IsDead())
            return;

        Vector3 selfLocalPos = this._self._tr.localPosition;
        Vector3 enemyLocalPos = this._targetEnemy.GetTransform().localPosition;
        float horDist = Mathf.Abs(selfLocalPos.x - enemyLocalPos.x);

        // 공격
        float atkHorRange = Config._heroAtkRange;
        float orientVec = selfLocalPos.x < enemyLocalPos.x ? 1f : -1f;
        // Fires only while already facing the hero. Facing is corrected only on the decision
        // cycle, so a shot may wait up to one cycle after the hero moves behind it.
        if (this._targetEnemy.IsAlive() &&
            this._self._curSkill == null &&
            this._self._skillList[0].IsCooltimeFinished() &&
            horDist < atkHorRange &&
            this._self._charDir == orientVec) {
            this._self.Attack(0);
        }

        if (Time.time > this._nextBehaviourDecisionTime) {
            // Starts from the current direction, so the walker keeps its movement while a skill is
            // running.
            float newDirX = this._self._moveDir;

            if (this._targetEnemy.IsAlive()) {
                if (this._self._curSkill == null) {
                    this._self.SetCharDir(orientVec);

                    // For example, with a range of 300 a distance of 400 moves toward the hero and
                    // a distance of 200 backs away.
                    if (horDist > atkHorRange)
                        newDirX = orientVec;
                    else
                        newDirX = -orientVec;
                }
            } else {
                // Values 0, 1 and 2 mean stop, left and right, each equally likely.
                switch (Util.RandomIntMaxInclusive(0, 2)) {
                case 0:
                    newDirX = 0f;
                    break;
                case 1:
                    newDirX = -1f;
                    break;
                case 2:
                    newDirX = 1f;
                    break;
                default:
                    Util.Assert(false);

                    break;
                }
            }

            this._self.Move(newDirX, false, false);

            this._nextBehaviourDecisionTime = Time.time + Config._botChaseBehaviourDecisionCycle;
        }
    }

}
