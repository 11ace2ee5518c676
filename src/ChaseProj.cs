/*
 * Moves a homing projectile that flies straight for its first 150 units, then picks a live enemy
 * and turns toward it at a limited angular speed. Activate takes a pooled object, attaches scale,
 * rotation and trail helpers chosen by the sample name, and sets the first direction. Update
 * steers, moves and checks hits, and Deactivate returns the object to the pool. Before 150 units
 * are covered, it neither seeks nor collides. After that, it ends on the first live enemy it
 * touches, on a solid tile, or when the enemy team is all dead.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChaseProj : Projectile {
    public bool _isActive;
    private Character _owner;
    private float _atkPowerRate = 1f;
    private float _kbackDist;
    private float _stiffDur;
    public Transform _tr;
    private BoxCollider2D _boxCollider;
    private float _speed;
    /// <summary>
    /// Turning limit, compared per frame against the angle from Util.GetDegreeAngle.
    /// </summary>
    private float _angVel;
    private Vector3 _advDir = Vector3.zero;
    /// <summary>
    /// Total distance moved since Activate; it gates seeking and collision at 150 units.
    /// </summary>
    private float _advDist;
    /// <summary>
    /// The direction the projectile turns toward. _advDir is the direction it actually moves.
    /// </summary>
    private Vector3 _targetDir = Vector3.zero;
    /// <summary>
    /// Id of the current target, or _invalidInstanceId when there is none.
    /// </summary>
    private int _targetInstanceId;

    private string _hitEffName = string.Empty;
    private string _shotSnd = string.Empty;
    private string _hitSnd = string.Empty;

    public override Type GetProjectileType() {
        return Type.Chase;
    }

    public override int GetOwnerCharacterInstanceId() {
        return _owner._instanceId;
    }

    public override bool IsActive() {
        return _isActive;
    }

    public void Activate(Character owner, string projSampleName, float speed, float angVel, Vector3 initialLocalPos, Vector3 initialAdvDir, string hitEffName, string shotSnd = "", string hitSnd = "", float atkPowerRate = 1f, float kbackDist = 0f, float stiffDur = 0f) {
        // The projectile must be inactive. Each Activate pairs with one Deactivate, which releases
        // the pooled transform.
        Util.Assert(_isActive == false);
        _isActive = true;
        _speed = speed;
        _angVel = angVel;
        _owner = owner;
        _atkPowerRate = atkPowerRate;
        _kbackDist = kbackDist;
        _stiffDur = stiffDur;
        _hitEffName = hitEffName;
        _shotSnd = shotSnd;
        _hitSnd = hitSnd;

        Util.Assert(_tr == null);
        _tr = MainFrame._projObjPool.Acquire(projSampleName, GameObjDepth._projectile);
        _tr.localPosition = initialLocalPos;
        _boxCollider = _tr.GetComponent<BoxCollider2D>();

        // SpriteSubComponent
        SpriteSubComponent spriteSubComponent = SpriteSubComponent.GetSpriteSubComponent(_tr);

        // ScaleCirculator
        ScaleCirculator scaleCirculator = new ScaleCirculator();
        scaleCirculator.Init(_tr, 0.2f, 1f, (90 * Mathf.Deg2Rad), 0.07f, false);

        spriteSubComponent._spriteSubList.Add(scaleCirculator);

        if (projSampleName == "DroneB") {
            // Rotation
            Rotator rotator = new Rotator();
            rotator.Init(_tr, UnityEngine.Random.Range(0f, 359f), 1440f);

            // TraceMaker
            TraceMaker traceMaker = new TraceMaker();
            traceMaker.Init(_tr, "DroneBProjTrace", 0.03f);

            spriteSubComponent._spriteSubList.Add(rotator);
            spriteSubComponent._spriteSubList.Add(traceMaker);
        } else if (projSampleName == "DinoFlame") {
            Rotator rotator = new Rotator();
            rotator.Init(_tr, UnityEngine.Random.Range(0f, 359f), 1440f);

            TraceMaker traceMaker = new TraceMaker();
            traceMaker.Init(_tr, "DinoFlameTrace", 0.03f);

            spriteSubComponent._spriteSubList.Add(rotator);
            spriteSubComponent._spriteSubList.Add(traceMaker);
        } else {
            // Only the DroneB and DinoFlame samples get rotation and a trail. Any other name hits
            // the assertion after the scale helper is already attached.
            Util.Assert(false, projSampleName);
        }

        MainFrame._soundMgr.PlayFx(_shotSnd);

        // The target and current directions start equal, so the first 150 units are a straight
        // line along initialAdvDir.
        _targetDir = initialAdvDir;
        _targetDir.Normalize();
        _advDir = _targetDir;
        _advDist = 0f;
        // There is no target until seeking starts.
        _targetInstanceId = DamageableEntity._invalidInstanceId;
    }

    public override void Deactivate() {
        Util.Assert(_isActive == true);
        _isActive = false;

        _boxCollider = null;
        
        Util.Assert(_tr != null);
        MainFrame._projObjPool.Release(_tr);
        _tr = null;
    }

    public override void Update() {
        if (_isActive == false) {
            return;
        }

        // The enemy team is always the opposite of the owner's team.
        Team enemyTeam = (_owner.GetTeam() == Team.Monster) ? Team.Hero : Team.Monster;

        float traceTargetAvailableMinDst = 150f;
        // Example: at a speed of 600, seeking starts after 0.25 s of flight.
        bool isTraceAvailable = _advDist >= traceTargetAvailableMinDst;

        if (isTraceAvailable) {
            Vector3 projPos = _tr.localPosition;

            if (_targetInstanceId == DamageableEntity._invalidInstanceId) {
                // The candidate list is the enemy team's list. A random pick that is dead leaves
                // the id at 0, so a new pick is tried next frame.
                List<Character> targetCandidateList = (enemyTeam == Team.Monster) ? MainFrame._battleObjMgr._monsterTeamEntityList : MainFrame._battleObjMgr._heroTeamEntityList;
                // An empty list leaves the id invalid, and the projectile keeps its heading.
                if (targetCandidateList.Count > 0) {
                    Character chosenTarget = targetCandidateList[Util.RandomIntMaxInclusive(0, targetCandidateList.Count - 1)];
                    if (chosenTarget.IsAlive()) {
                        _targetInstanceId = chosenTarget._instanceId;
                    } else {
                        // not chosen
                    }
                }
            }

            if (_targetInstanceId != DamageableEntity._invalidInstanceId) {
                // If the target died, a projectile seeking monsters takes the first live monster
                // found between its position and 450 units ahead (three times 150) along its
                // heading. One seeking heroes keeps the dead id, so it never re-aims and flies on
                // along its last heading.
                if (MainFrame._battleObjMgr.IsCharacterDead(_targetInstanceId)) {
                    // Find another target
                    if (enemyTeam == Team.Monster) {
                        Character firstFindMonster = MainFrame._battleObjMgr.GetFirstFindAliveMonster(projPos, projPos + _advDir * traceTargetAvailableMinDst * 3f);
                        if (firstFindMonster != null) {
                            _targetInstanceId = firstFindMonster._instanceId;
                        }
                    } else {
                        Util.Assert(enemyTeam == Team.Hero);
                    }
                }
                // Re-aims each frame at the target's body center, so a moving target is followed.
                if (MainFrame._battleObjMgr.IsCharacterAlive(_targetInstanceId)) {
                    Character chaseTargetCharacter = MainFrame._battleObjMgr.GetCharacter(_targetInstanceId);
                    Vector3 targetPath = (chaseTargetCharacter.GetBodyCenterLocalPos() - projPos);
                    targetPath.Normalize();
                    _targetDir = targetPath;
                }
            }
        }

        // Update advDir
        float degreeBetweenTargetDir = Util.GetDegreeAngle(_advDir, _targetDir);
        float degreeToAddPerFrame = (_angVel * Time.deltaTime);
        if (degreeBetweenTargetDir <= degreeToAddPerFrame) {
            _advDir = _targetDir;
        } else {
            _advDir += (_targetDir - _advDir) * (degreeToAddPerFrame / degreeBetweenTargetDir);
            _advDir.Normalize();
        }

        float distToMove = _speed * Time.deltaTime;
        _advDist += distToMove;

        // No constraint on horizontal axis for Chase Projectile

        _tr.localPosition += _advDir * distToMove;

        if (isTraceAvailable) {
            // Hits count only after seeking starts, so the projectile passes through enemies
            // during its first 150 units.
            Character collisionTargetCharacter = MainFrame._battleObjMgr.GetFirstIntersectsAliveCharacter(_boxCollider, enemyTeam);
            if (collisionTargetCharacter != null) {
                int finalAtk = 0;
                bool isCriticalHit = false;
                int criMul = _owner.GetCriMul();
                // Any multiplier above 1 counts as critical. The multiplier and _atkPowerRate both
                // feed GetAtkValue.
                isCriticalHit = criMul > 1;
                finalAtk = _owner.GetAtkValue(_atkPowerRate, criMul);
                collisionTargetCharacter.SetDamage(_owner, finalAtk, isCriticalHit);
                if (_kbackDist > 0f) {
                    // Knockback pushes away from the owner: negative when the target is left of
                    // the owner. The level is always 1 here.
                    float direction = collisionTargetCharacter.GetTransform().localPosition.x < _owner.GetTransform().localPosition.x ? -1f : 1f;
                    collisionTargetCharacter.Setknockback(1, _kbackDist * direction);
                }
                if (_stiffDur > 0f) {
                    collisionTargetCharacter.SetStiff(1, _stiffDur);
                }
                PlayHitFx(collisionTargetCharacter.GetBodyCenterLocalPos(), true);
                // Deactivate clears _isActive, which skips the wall check below.
                Deactivate();
            }
        }

        if (isTraceAvailable && _isActive) {
            // Check wall collisoin or No Target Exist
            bool isHitWall = false;
            g3.Vector2i projTilePos = Util.LocalPos2TilePos(_tr.localPosition);
            // A solid tile under the projectile's position, or an enemy team with no one alive,
            // ends the projectile with a hit effect at its current position.
            if (MainFrame._battleObjMgr._map.GetTileType(projTilePos).IsSet(Tile.Type.Solid)) {
                isHitWall = true;
            } else if (MainFrame._battleObjMgr.IsAllCharacterDead(enemyTeam)) {
                isHitWall = true;
            }
            if (isHitWall) {
                PlayHitFx(_tr.localPosition, true);
                Deactivate();
            }
        }
    }

    private void PlayHitFx(Vector3 effLocalPos, bool isHit) {
        // Hit Effect
        if (_hitEffName != null && _hitEffName.Length > 0) {
            Fx fx = MainFrame._fxMgr.Play_LocalPos(_hitEffName, effLocalPos);

            if (isHit) {
                SpriteSubComponent spriteSubComponent = SpriteSubComponent.GetSpriteSubComponent(fx._tr);

                float vibWidth = 60f;
                float vibHeight = 40f;

                // The offsets span 60 by 40 units centered on the effect, so the vibration goes
                // both ways on each axis.
                Vector2 vibMinPosOffset = new Vector2(-vibWidth / 2f, -vibHeight / 2f);
                Vector2 vibMaxPosOffset = new Vector2(vibWidth / 2f, vibHeight / 2f);

                Vibrator vibrator = new Vibrator();
                vibrator.Init(fx._tr, vibMinPosOffset, vibMaxPosOffset, 1f / 30);

                spriteSubComponent._spriteSubList.Add(vibrator);

                MainFrame._soundMgr.PlayFx(_hitSnd);
            }
        }
    }
}
