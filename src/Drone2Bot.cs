/*
 * Keeps a hero-team flyer hovering at a fixed random offset above its parent character, with a
 * slow sine-eased drift added on top. It fires skill 0 whenever the skill is off cooldown during
 * battle. Init picks the offset and starts the first drift. Update rebuilds the position from the
 * parent each frame, so the drone follows it, and chains a new drift when the current one ends.
 */
using UnityEngine;

public class Drone2Bot : Bot {

    private Flyer _self;
    private Character _parent;

    private Vector3 _relativePosFromHero = Vector3.zero;

    /// <summary>
    /// Init resets this with real times and a real target before it is used.
    /// </summary>
    private SinTransition_Vector3 _floatingMoveTrans = new SinTransition_Vector3(0f, 0f, Vector3.zero, Vector3.zero, Mathf.PI / 2f);

    public Drone2Bot() {
    }

    public void Init(Character self) {
        Util.Assert(self.GetDamageableEntityType() == DamageableEntity.Type.Flyer);
        Util.Assert(self.GetTeam() == Team.Hero);

        this._self = self as Flyer;
        this._parent = _self._parentCharacter;

        this._relativePosFromHero = DroneUtil.RandDrone2RelativePosFromHero();
        this._self._tr.localPosition = this._parent.GetTransform().localPosition + this._relativePosFromHero;

        this._floatingMoveTrans.Reset(
            Time.time,
            Time.time + DroneUtil.kFloatingCycle,
            Vector3.zero,
            DroneUtil.RandFloatingTargetPos(),
            Mathf.PI / 2f
            );
    }

    public override void Uninit() {
    }

    public override void Update() {
        if (this._self.IsDead() || this._parent.IsDead())
            return;

        Vector3 floatingMove = this._floatingMoveTrans.CalcValue(Time.time);
        this._self._tr.localPosition = this._parent._tr.localPosition + this._relativePosFromHero + floatingMove;

        // The new drift starts from the current drift value rather than zero, so the position
        // stays continuous across each 5 s cycle.
        if (this._floatingMoveTrans.IsEnd(Time.time)) {
            this._floatingMoveTrans.Reset(
                Time.time,
                Time.time + DroneUtil.kFloatingCycle,
                floatingMove,
                DroneUtil.RandFloatingTargetPos(),
                Mathf.PI / 2f
                );
        }

        // 공격
        if (MainFrame._state == MainFrame.State.Battle &&
            this._self._skillList[0].IsCooltimeFinished()) {
            this._self.Attack(0);
        }
    }

}
