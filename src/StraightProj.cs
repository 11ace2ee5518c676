/*
 * Moves a projectile in a straight line with optional acceleration, range limit and penetration,
 * and applies damage, knockback and stiffness to the enemies it touches. KbackData and StiffData
 * pair a level with a distance or a duration, and their zero values turn the effect off. Activate
 * stores the hit parameters and takes a pooled object. Update moves it, collects intersecting live
 * enemies, drops those already hit, applies the hits, and ends it on a non-penetrating hit, at
 * full range, or on a Solid tile. Deactivate stops the shaker and returns the object to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public struct KbackData {
    public int _lv;
    public float _dist;
    public static KbackData zero {
        get {
            return new KbackData(0, 0);
        }
    }
    public KbackData(int lv, float dist) {
        _lv = lv;
        _dist = dist;
    }
}
public struct StiffData {
    public int _lv;
    public float _dur;
    public static StiffData zero {
        get {
            return new StiffData(0, 0);
        }
    }
    public StiffData(int lv, float dur) {
        _lv = lv;
        _dur = dur;
    }
}

public class StraightProj : Projectile {
    public bool _isActive;
    private Transform _tr;
    private Character _owner;
    /// <summary>
    /// Ids of enemies this shot already damaged, so a penetrating shot hits each enemy at most
    /// once. The list is cleared on Activate.
    /// </summary>
    private List<int> _hitEnemyInstanceIdList = new List<int>();
    private AtkOrder _atkOrder;
    /// <summary>
    /// Unshaken path position. The transform shows this position plus the shake offset.
    /// </summary>
    private Vector3 _projLocalPos = Vector3.zero;
    private Shaker _shaker = new Shaker();
    private Vector3 _advDir = Vector3.zero;
    private float _speed;
    private float _speedAcc;
    /// <summary>
    /// A range of zero or less means no limit.
    /// </summary>
    private float _range;
    private KbackData _kbackData = KbackData.zero;
    private StiffData _stiffData = StiffData.zero;
    private string _hitEffName = string.Empty;
    private string _shotSnd = string.Empty;
    private string _hitSnd = string.Empty;
    private bool _penetrate;
    /// <summary>
    /// Percent of the owner's attack; 100 deals full attack.
    /// </summary>
    private float _atkRatePctgFromOwnerAtk;
    private float _advancedDist; // from fired

    public override Type GetProjectileType() {
        return Type.Hor;
    }
    public override int GetOwnerCharacterInstanceId() {
        return _owner._instanceId;
    }
    public override bool IsActive() {
        return _isActive;
    }

    public void Activate(Character owner, Vector3 initialLocalPos, Vector3 advDir, AtkOrder atkOrder, string projSampleName,
    float initialSpeed, float speedAcc, float range, KbackData kbackData, StiffData stiffData,
    string hitEffName, string shotSnd, string hitSnd, bool penetrate, float atkRatePctgFromOwnerAtk) {
        _owner = owner;
        _atkOrder = atkOrder;
        _advDir = advDir;
        _advDir.Normalize();
        _speed = initialSpeed;
        _speedAcc = speedAcc;
        _range = range;
        _kbackData = kbackData;
        _stiffData = stiffData;
        _hitEffName = hitEffName;
        _shotSnd = shotSnd;
        _hitSnd = hitSnd;
        _penetrate = penetrate;
        _atkRatePctgFromOwnerAtk = atkRatePctgFromOwnerAtk;

        Util.Assert(_isActive == false);
        _isActive = true;
        _projLocalPos = initialLocalPos;

        Util.Assert(_tr == null);
        _tr = MainFrame._projObjPool.Acquire(projSampleName, GameObjDepth._projectile);
        _tr.localPosition = _projLocalPos;
        // The sprite is mirrored for leftward travel; a zero x direction counts as leftward.
        _tr.localScale = new Vector3((_advDir.x > 0f) ? 1 : -1f, 1f, 1f);
        if (projSampleName == "Hero2_0") {
        } else if (projSampleName == "ProjHeroA") {
        } else if (projSampleName == "ProjHeroB") {
            // Only ProjHeroB shakes. Its duration is float.MaxValue, so it shakes until Deactivate
            // stops the shaker.
            _shaker.Start(new Vector2(30f, 30f), float.MaxValue, GameConst.demoDeltaTime);
        } else if (projSampleName == "BeeNeedle") {
        } else {
            Util.Assert(false, projSampleName);
        }

        MainFrame._soundMgr.PlayFx(_shotSnd);

        _advancedDist = 0f;
        _hitEnemyInstanceIdList.Clear();
    }

    public override void Deactivate() {
        Util.Assert(_isActive == true);
        _isActive = false;
        _shaker.Stop();

        Util.Assert(_tr != null);
        MainFrame._projObjPool.Release(_tr);
        _tr = null;
    }
    
    public override void Update() {
        if (_isActive == false) {
            return;
        }

        Team enemyTeam = (_owner.GetTeam() == Team.Monster) ? Team.Hero : Team.Monster;

        float distToMove = _speed * Time.deltaTime;
        // Example: with a range of 300, 290 covered and a step of 20, the move is cut to 10 and
        // the distance set to exactly 300. The range check below then ends the shot this frame.
        if (_range > 0f && _advancedDist + distToMove > _range) {
            Util.Assert((_advancedDist < _range));
            distToMove = _range - _advancedDist;
            _advancedDist = _range;
        } else {
            _advancedDist += distToMove;
        }
        _projLocalPos = _projLocalPos + (_advDir * distToMove);
        _tr.localPosition = _projLocalPos + _shaker.GetShakeVector();
        // Speed changes after the move, so acceleration affects the next frame's step.
        _speed += _speedAcc * Time.deltaTime;

        List<Character> collisionTargetCharacters = null;
        BoxCollider2D projectileBoxCollider = _tr.gameObject.GetComponent<BoxCollider2D>();

        if (_penetrate) {
            collisionTargetCharacters = MainFrame._battleObjMgr.GetAllIntersectsAliveCharacters(projectileBoxCollider, enemyTeam);
        } else {
            collisionTargetCharacters = new List<Character>();
            Character collisionTargetCharacter = MainFrame._battleObjMgr.GetFirstIntersectsAliveCharacter(projectileBoxCollider, enemyTeam);
            if (collisionTargetCharacter != null) {
                collisionTargetCharacters.Add(collisionTargetCharacter);
            }
        }

        // Walks backward so RemoveAt doesn't shift entries not yet visited. Each remaining enemy
        // is recorded as hit.
        for (int i = collisionTargetCharacters.Count - 1;i >= 0 ;i--) {
            int charInstanceId = collisionTargetCharacters[i]._instanceId;
            if (_hitEnemyInstanceIdList.Contains(charInstanceId) == true) {
                collisionTargetCharacters.RemoveAt(i);
            } else {
                _hitEnemyInstanceIdList.Add(charInstanceId);
            }
        }

        for (int i = 0; i < collisionTargetCharacters.Count; i++) {
            Character collisionTargetCharacter = collisionTargetCharacters[i];

            int finalAtk = 0;
            bool isCriticalHit = false;
            // Example: 150 percent gives a rate of 1.5. Only DirectAtk shots can crit; other
            // orders use a multiplier of 1.
            float atkPowerRate = _atkRatePctgFromOwnerAtk / 100;
            if (_atkOrder == AtkOrder.DirectAtk) {
                int criMul = _owner.GetCriMul();
                isCriticalHit = criMul > 1;
                finalAtk = _owner.GetAtkValue(atkPowerRate, criMul);
            } else {
                finalAtk = _owner.GetAtkValue(atkPowerRate, 1);
            }
            collisionTargetCharacter.SetDamage(_owner, finalAtk, isCriticalHit);

            if (_kbackData._lv > 0 && _kbackData._dist > 0f) {
                // The knockback sign follows the direction of travel.
                collisionTargetCharacter.Setknockback(_kbackData._lv, _kbackData._dist * ((_advDir.x > 0f) ? 1f : -1f));
            }

            if (_stiffData._lv > 0 && _stiffData._dur > 0f) {
                collisionTargetCharacter.SetStiff(_stiffData._lv, _stiffData._dur);
            }

            if (_hitEffName != null && _hitEffName.Length > 0) {
                Vector3 charPosition = collisionTargetCharacter.GetTransform().localPosition;
                float charWidth = collisionTargetCharacter.GetBodyWidth();
                // The effect sits on the target's near edge at the projectile's height. For a
                // rightward shot at a target at x 500 with width 40, it appears at x 480.
                float collisionPosX = (_advDir.x > 0f) ? (charPosition.x - (charWidth / 2)) : (charPosition.x + (charWidth / 2));
                Vector3 subjectCenterLocalPos = new Vector3(collisionPosX, _projLocalPos.y, 0f);
                PlayHitFx(subjectCenterLocalPos, true);

                MainFrame._soundMgr.PlayFx(_hitSnd);
            }
        }

        // Check collisoin to world
        if (_isActive) {
            // A non-penetrating shot ends at its first hit without the range or wall effect.
            // Reaching full range shows nothing, since PlayHitFx ignores calls with isHit false.
            if (!_penetrate && collisionTargetCharacters.Count > 0) {
                // When no penetration, Projectile disappeared
                Deactivate();
            } else if (_range > 0f && _advancedDist >= _range) {
                PlayHitFx(_projLocalPos, false);
                Deactivate();
            } else if (MainFrame._battleObjMgr._map.GetTileType(Util.LocalPos2TilePos(_projLocalPos)) == Tile.Type.Solid) {
                PlayHitFx(_projLocalPos, true);
                Deactivate();
            }
        }
    }

    private void PlayHitFx(Vector3 effLocalPos, bool isHit) {
        if (isHit && _hitEffName != null && _hitEffName.Length > 0) {
            Fx fx = MainFrame._fxMgr.Play_LocalPos(_hitEffName, effLocalPos, _owner._charDir);

            // Vibration
            SpriteSubComponent spriteSubComponent = SpriteSubComponent.GetSpriteSubComponent(fx._tr);

            float vibWidth = 60f;
            float vibHeight = 40f;

            // The vibration offsets lean forward, spanning 0 to 60 units ahead in the direction of
            // travel and 20 units up or down.
            Vector2 vibMinPosOffset = new Vector2((_advDir.x > 0f) ? 0f : -vibWidth, -vibHeight / 2f);
            Vector2 vibMaxPosOffset = new Vector2((_advDir.x > 0f) ? vibWidth : 0f, vibHeight / 2f);

            Vibrator vibrator = new Vibrator();
            vibrator.Init(fx._tr, vibMinPosOffset, vibMaxPosOffset, 1f / 30);

            spriteSubComponent._spriteSubList.Add(vibrator);
        }
    }
}
