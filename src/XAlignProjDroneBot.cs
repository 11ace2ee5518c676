/*
 * A hero-team drone that flies around its parent character. It picks a random target offset from
 * the parent and eases toward it each frame, picking a new offset every 2 s, or every 0.2 s while
 * it has an attack target. Targeting searches a box around the parent, ±300 horizontally and from
 * 150 below to 300 above, for the live monster nearest in x. It drops the target when that monster
 * dies or leaves the box. Once _fireStartTime passes and the skill is ready, it fires skill 0
 * facing the target. RandRelativePos both returns an offset and schedules the next pick, so each
 * call restarts that timer.
 */
using UnityEngine;

public class XAlignProjDroneBot : Bot {

    private Flyer _self;

    private float _moveTargetRelativePosUpdateTime = 0f;
    private const float _moveTargetRelativePosUpdateCycle = 2f;
    private const float _moveTargetRelativePosUpdateCycle_WhenAtk = 0.2f;
    private Vector3 _moveTargetRelativePos_FromHeroLocalPos = Vector3.zero;
    // 유닛 자체의 크기 보정 위치에서 움직이는 건 아무래도 어색해서 이렇게..
    private const float _droneMoveDur = 0.1f;

    /// <summary>
    /// Non-null means attack mode, which shortens the retarget cycle and changes where
    /// RandRelativePos places the drone.
    /// </summary>
    private DamageableEntity _atkTarget = null;
    private float _fireStartTime = 0f;
    private float _atkCooltime = 0f;

    public XAlignProjDroneBot() {
    }

    /// <summary>
    /// With a target, the drone goes to the target's side of the parent, one to two body widths
    /// out, at the target's body-center height ±1/3 of its body height. Without one, x lies within
    /// ±2 widths and y near twice the body height ±half of it; for example width 50 and height 100
    /// give x in [-100, 100] and y in [150, 250]. The result is an offset, so the drone keeps
    /// following the parent.
    /// </summary>
    private Vector3 RandRelativePos() {
        float characterWidth = this._self._parentCharacter._bodyWidth;
        float characterHeight = this._self._parentCharacter._bodyHeight;

        float characterHalfHeight = characterHeight / 2f;

        Vector3 heroLocalPos = this._self._parentCharacter._tr.localPosition;

        this._moveTargetRelativePosUpdateTime = Time.time + (this._atkTarget != null ? _moveTargetRelativePosUpdateCycle_WhenAtk : _moveTargetRelativePosUpdateCycle);
        if (this._atkTarget != null) {
            Vector3 moveTargetPos = Vector3.zero;

            if (heroLocalPos.x < this._atkTarget.GetTransform().localPosition.x) {
                moveTargetPos.x =
                    heroLocalPos.x +
                    Random.Range(characterWidth, characterWidth * 2f);
            } else {
                moveTargetPos.x =
                    heroLocalPos.x -
                    Random.Range(characterWidth, characterWidth * 2f);
            }

            float heightJitter = this._atkTarget.GetBodyHeight() / 3f;
            moveTargetPos.y = this._atkTarget.GetBodyCenterLocalPos().y + Random.Range(-heightJitter, heightJitter);

            return moveTargetPos - heroLocalPos;
        } else
            return new Vector3(
                Random.Range(characterWidth * -2f, characterWidth * 2f),
                characterHeight * 2f + Random.Range(-characterHalfHeight, characterHalfHeight),
                0f);
    }

    public void Init(Character self) {
        Util.Assert(self.GetDamageableEntityType() == DamageableEntity.Type.Flyer);
        Util.Assert(self.GetTeam() == Team.Hero);

        this._self = self as Flyer;

        this._moveTargetRelativePos_FromHeroLocalPos = RandRelativePos();
        this._self._tr.localPosition = this._self._parentCharacter.GetTransform().localPosition + this._moveTargetRelativePos_FromHeroLocalPos;

        HorProjAtk orbAtk = this._self._skillList[0] as HorProjAtk;
        if (orbAtk != null) {
            Util.Assert(false);
        } else {
            Util.Assert(false);
        }
    }

    public override void Uninit() {
    }

    public override void Update() {
        if (this._self._parentCharacter.IsDead() || this._self.IsDead())
            return;

        Vector3 heroPos = this._self._parentCharacter._tr.localPosition;

        // 인식 범위 밖.. 타겟 초기화
        float searchHorRange = 300f;
        // 250 => 300으로 상향(1280 x 720 화면 기준)
        Bounds searchArea = new Bounds();
        // The box is in local coordinates with zero depth, matching the z = 0 plane the bots move
        // in.
        searchArea.SetMinMax(
            new Vector3(heroPos.x - searchHorRange, heroPos.y - 150f, 0f),
            new Vector3(heroPos.x + searchHorRange, heroPos.y + 300f, 0f)
            );
        if (this._atkTarget != null) {
            if (this._atkTarget.IsDead()) {
                this._atkTarget = null;
            } else if (!Util.IntersectsLocalCoord(searchArea, this._atkTarget)) {
                this._atkTarget = null;
            }
        }

        // 새 공격 대상 서치
        if (this._atkTarget == null) {
            for (int i = 0; i < MainFrame._battleObjMgr._monsterTeamEntityList.Count; i++) {
                DamageableEntity monster = MainFrame._battleObjMgr._monsterTeamEntityList[i];

                if (monster.IsAlive())
                    if (Util.IntersectsLocalCoord(searchArea, monster)) {
                        if (this._atkTarget == null) {
                            this._atkTarget = monster;
                        } else {
                            Vector3 monsterLocalPos = monster.GetTransform().localPosition;
                            Vector3 atkTargetLocalPos = this._atkTarget.GetTransform().localPosition;

                            // Keeps the monster nearest to the parent in x; on a tie the earlier
                            // one in the list stays.
                            if (Mathf.Abs(monsterLocalPos.x - heroPos.x) < Mathf.Abs(atkTargetLocalPos.x - heroPos.x)) {
                                this._atkTarget = monster;
                            }
                        }
                    }
            }

            // 드론 공격 타이밍 조절.. 쿨타임 랜덤 부여
            if (this._atkTarget != null) {
                // A new target moves the drone to an attack offset at once and delays the first
                // shot by a random time in [0, _atkCooltime].
                this._moveTargetRelativePos_FromHeroLocalPos = RandRelativePos();

                this._fireStartTime = Time.time + Random.Range(0f, this._atkCooltime);
            }
        }

        // Move
        if (Time.time > this._moveTargetRelativePosUpdateTime)
            this._moveTargetRelativePos_FromHeroLocalPos = RandRelativePos();

        Vector3 selfLocalPos = this._self._tr.localPosition;
        Vector3 moveTargetLocalPos = this._self._parentCharacter.GetTransform().localPosition + this._moveTargetRelativePos_FromHeroLocalPos;
        Vector3 moveVec = moveTargetLocalPos - selfLocalPos;

        // The speed is set so the remaining gap would close in _droneMoveDur, which means each
        // frame covers deltaTime/0.1 of the gap and slows as it nears. At 60 fps that is about 1/6
        // of the gap per frame, and a frame longer than 0.1 s snaps onto the target.
        float moveSpeed = moveVec.magnitude / _droneMoveDur;

        float moveMag = moveSpeed * Time.deltaTime;
        Vector3 newLocalPos = Vector3.zero;
        if (moveMag > moveVec.magnitude) {
            newLocalPos = moveTargetLocalPos;
        } else {
            newLocalPos = selfLocalPos + moveVec.normalized * moveMag;
        }

        this._self._tr.localPosition = newLocalPos;

        // 공격
        if (Time.time >= this._fireStartTime && this._atkTarget != null && this._self._skillList[0].IsCooltimeFinished()) {
            // Turns toward the target before firing.
            this._self.SetCharDir(this._self._tr.localPosition.x < this._atkTarget.GetTransform().localPosition.x ? 1f : -1f);

            this._self.Attack(0);
        }
    }

}
