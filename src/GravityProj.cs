/*
 * Flies a monster's thrown projectile along a parabola. Activate takes a pooled object and an
 * initial velocity from a ParabolaProjAtk. Each Update spins the object, moves it by the velocity,
 * and lowers the vertical velocity by Config._gravityAcc. Enemies are checked only while it falls,
 * so it passes through them on the way up. It ends on the first live enemy it hits, on a tile
 * flagged Solid or Edge, or after five seconds, and each ending shows the setting's hit effect
 * when a name is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class GravityProj : Projectile {
    public bool _isActive;
    private Transform _tr;
    private BoxCollider2D _boxCollider;
    private ParabolaProjAtk _skillObj;
    private AtkOrder _atkOrder;
    /// <summary>
    /// Lifetime in seconds, counted from _firedTime.
    /// </summary>
    private const float LIFE_DUR = 5f;
    /// <summary>
    /// Degrees per second fed to Quaternion.AngleAxis: four full turns a second.
    /// </summary>
    private const float ROT_VELOCITY = 360 * 4;
    private float _rot;
    private float _firedTime;
    private Vector3 _velocity = Vector3.zero;

    // Projectile
    public override Type GetProjectileType() {
        return Type.Parabola;
    }

    public override int GetOwnerCharacterInstanceId() {
        return _skillObj._self._instanceId;
    }

    public override bool IsActive() {
        return _isActive;
    }

    public void Activate(ParabolaProjAtk skillObj, Vector3 fireLocalPos, Vector3 initialVelocity, AtkOrder atkOrder) {
        Util.Assert(_isActive == false);
        _isActive = true;
        Util.Assert(skillObj._self.GetTeam() == Team.Monster);
        _skillObj = skillObj;
        _atkOrder = atkOrder;
        Util.Assert(_tr == null);

        _tr = MainFrame._projObjPool.Acquire(_skillObj._setting.projName, GameObjDepth._projectile);
        _boxCollider = _tr.GetComponent<BoxCollider2D>();

        _velocity = initialVelocity;
        // The sprite is mirrored on x when thrown leftward; an x velocity of zero counts as
        // leftward.
        float direction = (_velocity.x > 0f) ? 1f : -1f;
        _tr.localPosition = fireLocalPos;

        _tr.localScale = new Vector3(direction, 1f, 1f);

        _firedTime = Time.time;
    }

    public override void Deactivate() {
        Util.Assert(_isActive == true);
        _isActive = false;

        Util.Assert(_tr != null);
        MainFrame._projObjPool.Release(_tr);
        _tr = null;
        _boxCollider = null;
    }

    private void ShowHitEffect() {
        // Nothing is shown when the setting's effect name is empty, and the effect faces the
        // horizontal direction of travel.
        if (_skillObj._setting.hitEffName.Length > 0) {
            Vector3 effPosition = _tr.position;
            float direction = (_velocity.x > 0f) ? 1f : -1f;
            MainFrame._fxMgr.Play_WorldPos(_skillObj._setting.hitEffName, effPosition, direction);
        }
    }
    
    public override void Update() {
        if (_isActive == false) {
            return;
        }

        // Collision uses last frame's position, since the move happens at the end of Update.
        if (_velocity.y < 0f) {
            // Check collision with the enemy
            List<Character> characterList = (_skillObj._self.GetTeam() == Team.Monster) ? MainFrame._battleObjMgr._heroTeamEntityList : MainFrame._battleObjMgr._monsterTeamEntityList;
            for (int i = 0;i < characterList.Count;i++) {
                DamageableEntity character = characterList[i];
                if (character.IsAlive() == false) {
                    continue;
                }
                // Live enemies are tested in list order, and the first intersecting one takes the
                // hit; break limits each throw to one target.
                if (Util.Intersects(_boxCollider, character.GetBodyBoxColList())) {
                    int criMul = _skillObj._self.GetCriMul();
                    int finalAtk = _skillObj._self.GetAtkValue(1f, criMul);
                    character.SetDamage(_skillObj._self, finalAtk, criMul > 1);
                    // Knockback follows the horizontal throw direction and needs both a positive
                    // level and a positive distance.
                    if (_skillObj._setting.kbackLv > 0 && _skillObj._setting.kbackDist > 0f) {
                        float direction = (_velocity.x > 0f) ? 1 : -1;
                        character.Setknockback(_skillObj._setting.kbackLv, _skillObj._setting.kbackDist * direction);
                    }
                    if (_skillObj._setting.stiffLv > 0 && _skillObj._setting.stiffDur > 0f) {
                        character.SetStiff(_skillObj._setting.stiffLv, _skillObj._setting.stiffDur);
                    }
                    ShowHitEffect();
                    Deactivate();
                    break;
                }
            }
        }

        if (_isActive) {
            // Check collision with wall
            bool isHandled = false;
            g3.Vector2i projTilePos = Util.LocalPos2TilePos(_tr.localPosition);
            bool isSolidWallOrEdge = (MainFrame._battleObjMgr._map.GetTileType(projTilePos).IsSet(Tile.Type.Solid | Tile.Type.Edge) == true);
            if (isSolidWallOrEdge) {
                isHandled = true;
            }
            // Ends strictly after five seconds from firing.
            if (Time.time > (_firedTime + LIFE_DUR)) {
                isHandled = true;
            }
            if (isHandled) {
                ShowHitEffect();
                Deactivate();
            }
        }

        if (_isActive) {
            // Rotation uses the angle from before this frame's increase.
            _tr.rotation = Quaternion.AngleAxis(_rot, Vector3.forward);
            _rot += ROT_VELOCITY * Time.deltaTime;

            Vector3 projLocalPos = _tr.localPosition;
            Vector3 newProjLocalPos = projLocalPos + _velocity * Time.deltaTime;
            _tr.localPosition = newProjLocalPos;
            // Example: with a vertical velocity of 300 and a gravity of 1000 at 0.02 s per frame,
            // the velocity drops by 20 each frame and turns downward after 15 frames.
            _velocity.y -= Config._gravityAcc * Time.deltaTime;
        }
    }
}
