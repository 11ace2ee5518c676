/*
 * A table-driven monster bot. Init reads the move type and timing values for the given id from the
 * normal_bot table and passes them to a MonsterBotStateMgr, which then calls back into this class
 * to choose directions and attack. Update advances the manager first, then handles the per-frame
 * movement the manager does not cover. Flyers home on the hero in Chase and drift in Idle by
 * moving their transform directly. Jumping walkers have their movement stopped whenever they touch
 * the ground. Walkers move only through Walker.Move and Jump.
 */
using UnityEngine;

public class NormalBot : MonsterBotStateHandler {

    private enum MoveType {
        Walk,
        Jump,
        Fly
    }

    private Character _self;
    private MoveType _moveType;

    private MonsterBotStateMgr _stateMgr;

    private Vector3 _flyIdleDir = Vector3.zero;

    public NormalBot() {
    }

    public void Init(Character self, string normalBotId) {
        Util.Assert(self.GetTeam() == Team.Monster);

        this._self = self;

        // Each move type must match the entity kind: Walk and Jump need a Walker and Fly needs a
        // Flyer. The later casts to Walker rely on this.
        switch (Db.GetStr(Table.Name.normal_bot, normalBotId, "move_type")) {
        case "Walk":
            this._moveType = MoveType.Walk;

            Util.Assert(this._self.GetDamageableEntityType() == DamageableEntity.Type.Walker);

            break;
        case "Jump":
            this._moveType = MoveType.Jump;

            Util.Assert(this._self.GetDamageableEntityType() == DamageableEntity.Type.Walker);

            break;
        case "Fly":
            this._moveType = MoveType.Fly;

            Util.Assert(this._self.GetDamageableEntityType() == DamageableEntity.Type.Flyer);

            break;
        default:
            Util.Assert(false);

            break;
        }

        float chaseDur = Db.GetFloat(Table.Name.normal_bot, normalBotId, "chase_dur");
        float chaseDirDecisionCycle = Db.GetFloat(Table.Name.normal_bot, normalBotId, "chase_dir_decision_cycle");
        int atkCntAtOneGo = Db.GetInt(Table.Name.normal_bot, normalBotId, "atk_cnt_at_one_go");
        int atkCntAddPerLv10 = Db.GetInt(Table.Name.normal_bot, normalBotId, "atk_cnt_add_per_lv10");
        float anAtkDur = Db.GetFloat(Table.Name.normal_bot, normalBotId, "an_atk_dur");
        float stayDur = Db.GetFloat(Table.Name.normal_bot, normalBotId, "stay_dur");
        float idleDirDecisionCycle = Db.GetFloat(Table.Name.normal_bot, normalBotId, "idle_dir_decision_cycle");

        this._stateMgr = new MonsterBotStateMgr();
        // Must come last, because the manager starts in Chase and its first Update calls
        // DecideChaseDir on this object.
        this._stateMgr.Init(this._self, chaseDur, chaseDirDecisionCycle, atkCntAtOneGo, atkCntAddPerLv10, anAtkDur, stayDur, idleDirDecisionCycle, this);
    }

    public override void Uninit() {
        this._stateMgr.Uninit();
        this._stateMgr = null;
    }

    public override void Update() {
        this._stateMgr.Update();

        // The direction is recomputed and normalized every frame, so speed equals
        // CalcFinalMoveVelocity whatever the distance to the hero.
        if (this._moveType == MoveType.Fly) {
            if (this._stateMgr._state == MonsterBotStateMgr.State.Chase) {
                Vector3 chaseDir = MainFrame._battleObjMgr._hero._tr.localPosition - this._self._tr.localPosition;
                chaseDir.Normalize();
                this._self.SetCharDir(chaseDir.x > 0f ? 1f : -1f);

                this._self._tr.localPosition += chaseDir * (this._self.CalcFinalMoveVelocity() * Time.deltaTime);
            } else if (this._stateMgr._state == MonsterBotStateMgr.State.Idle) {
                this._self._tr.localPosition += this._flyIdleDir * (this._self.CalcFinalMoveVelocity() * Time.deltaTime);
            }
        } else {
            Walker thisWalker = this._self as Walker;

            // 연속 점핑 방지.. 지면 접촉시마다 false일 때 && 여전히 이동 방향 남아있으면
            if (this._moveType == MoveType.Jump && !thisWalker._isMidair && thisWalker._moveDir != 0f) {
                thisWalker.Move(0f, true, false);
            }
        }
    }

    public override void DecideChaseDir() {
        if (this._moveType == MoveType.Fly) {
            // Update에서 메인 영웅을 향해 계속 추적

            // 별도 작업 없음
        } else {
            Walker thisWalker = this._self as Walker;

            // Walkers only choose left or right toward the hero; vertical pursuit comes from the
            // jump below.
            float dirX = (thisWalker._tr.localPosition.x < MainFrame._battleObjMgr._hero._tr.localPosition.x) ? 1f : -1f;
            thisWalker.Move(dirX, true, false);

            if (this._moveType == MoveType.Jump) {
                thisWalker.Jump(false);
            }
        }
    }

    public override void Attack() {
        float dirX = (this._self._tr.localPosition.x < MainFrame._battleObjMgr._hero._tr.localPosition.x) ? 1f : -1f;
        this._self.SetCharDir(dirX);

        this._self.Attack(0);
    }

    public override void DecideIdleDir() {
        if (this._moveType == MoveType.Fly) {
            // 그냥 무작위
            this._flyIdleDir = Quaternion.AngleAxis(Util.RandomFloat(0f, 359f), Vector3.forward) * Vector3.right;
            this._flyIdleDir.Normalize();

            this._self.SetCharDir(this._flyIdleDir.x > 0f ? 1f : -1f);
        } else {
            Walker thisWalker = this._self as Walker;

            float dirX = 0f;
            switch (Util.RandomIntMaxInclusive(0, 2)) {
            case 0:
                dirX = 0f;
                break;
            case 1:
                dirX = -1f;
                break;
            case 2:
                dirX = 1f;
                break;
            default:
                Util.Assert(false);

                break;
            }
            thisWalker.Move(dirX, true, false);

            // Jumps only when it actually moves, so a stop pick leaves it standing.
            if (this._moveType == MoveType.Jump && dirX != 0f)
                thisWalker.Jump(false);
        }
    }

}
