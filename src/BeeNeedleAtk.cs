/*
 * Runs a monster attack in two phases. First the bee flies toward a random empty tile near the
 * hero; then it plays an attack animation that fires a needle projectile at the hero. Start sets
 * the cooldown, picks the spot and arms _atkTime. Update moves the bee each frame until _atkTime
 * passes, then switches to the attack animation and sets _atkTime to 0, which marks the move phase
 * as over. HandleSpriteAniEvent fires on the configured sprite frame and calls Finish when the
 * attack animation ends.
 */
using UnityEngine;

public class BeeNeedleAtk : ActiveSkill {
    [System.Serializable]
    public class Setting {
        public float cooltime;
        public float prepareDur;
        public int fireSpriteIdx;
        public string prepareAniName = string.Empty;
        public string aniName = string.Empty;
    }
    public Character _self;
    public Setting _setting;
    /// <summary>
    /// Game time at which the cooldown ends. It stays 0 until the first Start, so the skill is
    /// ready at once.
    /// </summary>
    public float _activeableTime;
    /// <summary>
    /// End time of the move phase; 0 means no move phase is running.
    /// </summary>
    float _atkTime;
    float _atkSpeedMul = 1f;
    Vector3 _atkPrepareTargetLocalPos = Vector3.zero;

    public override Type GetSkillType() {
        return Type.BeeNeedleAtk;
    }
    public void Init(Character owner, string jsonSettingStr) {
        _self = owner;
        _setting = JsonUtility.FromJson<Setting>(jsonSettingStr);
    }
    public override void Uninit() {
    }
    public override float GetRemainedCooltime() {
        float remainedCooltime = Mathf.Max(_activeableTime - Time.time, 0f);
        return remainedCooltime;
    }
    public override void Start(float atkSpeedMul) {
        Util.Assert(GetRemainedCooltime() == 0f);
        _atkSpeedMul = atkSpeedMul;

        // The cooldown is stamped at Start, so it runs during the move and the attack rather than
        // after them.
        _activeableTime = Time.time + Skill.CalcFinalCooltime(_setting.cooltime, atkSpeedMul);

        // The spot is picked 2 to 4 tiles to the right of the hero, within 7 tiles up or down.
        // If no empty tile turns up in 100 tries, the bee prepares where it is.
        g3.Vector2i heroPos = MainFrame._battleObjMgr._hero.GetTilePos();
        // The current position is the fallback target, kept if every try lands on a non-empty
        // tile.
        _atkPrepareTargetLocalPos = _self._tr.localPosition;
        for (int tryCnt = 0; tryCnt < 100; tryCnt++) {
            g3.Vector2i randomPos = heroPos;
            // Example: a hero at tile (10, 5) gives x in 12..14 and y in -2..12.
            randomPos.x += Util.RandomIntMaxInclusive(2, 4);
            randomPos.y += Util.RandomIntMaxInclusive(-7, 7);
            if (MainFrame._battleObjMgr._map.GetTileType(randomPos) == Tile.Type.Empty) {
                _atkPrepareTargetLocalPos = Util.TilePos2LocalPos(randomPos);
                // Adds a random offset of up to half a tile width on each axis, spreading the spot
                // within about a tile around the chosen tile's position.
                _atkPrepareTargetLocalPos.x += Util.RandomFloat(-Config._tileWidthHalf, Config._tileWidthHalf);
                _atkPrepareTargetLocalPos.y += Util.RandomFloat(-Config._tileWidthHalf, Config._tileWidthHalf);
                break;
            }
        }

        _self._aniMgr.Play(_setting.prepareAniName, true, _atkSpeedMul);
        // The prepare length is scaled by the attack speed multiplier through
        // Util.CalcSpeedMulAppliedDur.
        _atkTime = Time.time + Util.CalcSpeedMulAppliedDur(_setting.prepareDur, _atkSpeedMul);
    }

    public override void Update() {
        if (0f != _atkTime) {
            if (Time.time < _atkTime) {
                // The bee moves at twice its normal move speed. Example: a move speed of 100 at
                // 0.02 s per frame gives a step of 4 units.
                float velValue = _self.CalcFinalMoveVelocity() * 2f;
                float dist = velValue * Time.deltaTime;
                Vector3 curLocalPos = _self._tr.localPosition;
                Vector3 gap = (_atkPrepareTargetLocalPos  - curLocalPos);
                Vector3 newLocalPos = Vector3.zero;
                // When the remaining gap fits within one step, the bee lands exactly on the target
                // instead of passing it.
                if (gap.magnitude <= dist) {
                    newLocalPos = _atkPrepareTargetLocalPos ;
                } else {
                    newLocalPos = curLocalPos + gap.normalized * dist;
                }
                // The direction is 1 when the bee is left of the hero and -1 otherwise, so it
                // keeps facing the hero while it moves.
                _self.SetCharDir((newLocalPos.x < MainFrame._battleObjMgr._hero._tr.localPosition.x) ? 1f : -1f);
                _self._tr.localPosition = newLocalPos;
            } else {
                // The attack animation plays once. Setting _atkTime to 0 stops further moves and
                // keeps this branch from playing the animation again.
                _self._aniMgr.Play(_setting.aniName, false, _atkSpeedMul);
                _atkTime = 0f;
            }
        }
    }
    public override void HandleSpriteAniEvent(SpriteAni.SpriteAniEvent spriteAniEvent, SpriteAni spriteAni) {
        // Events from other animations, such as the prepare animation, are ignored.
        if (spriteAni._aniInfo._aniName == _setting.aniName) {
            if (spriteAniEvent == SpriteAni.SpriteAniEvent.Update) {
                if (_setting.fireSpriteIdx == spriteAni._curSpriteIdx) {
                    const float _projSpeed = 600f;
                    // Needle speed scales with attack speed: a multiplier of 1.5 gives 900 units
                    // per second.
                    float projSpeed = _projSpeed * _atkSpeedMul;
                    Vector3 firenodeLocalPos = _self.GetNodeLocalPos("BeeNeedle");
                    // A projectile of type Hor is taken and cast to StraightProj. It is aimed from
                    // the fire node toward the hero's body center.
                    StraightProj proj = MainFrame._battleObjMgr.GetAvailableProjectile(Projectile.Type.Hor) as StraightProj;
                    Util.Assert(_self.IsMonster());
                    Vector3 heroPos = MainFrame._battleObjMgr._hero.GetBodyCenterLocalPos();
                    Vector3 dir = (heroPos - firenodeLocalPos);
                    dir.Normalize();
                    // The arguments set range 0 (no limit in StraightProj), zero acceleration, no
                    // knockback or stiffness, and no penetration. The last argument of 100 deals
                    // 100 percent of the owner's attack.
                    proj.Activate(_self, firenodeLocalPos, dir, AtkOrder.DirectAtk, "BeeNeedle",
                        projSpeed, 0f, 0f, KbackData.zero, StiffData.zero,
                        "Hit_BeeNeedle", string.Empty, string.Empty, false, 100f);
                }
            } else if (spriteAniEvent == SpriteAni.SpriteAniEvent.End) {
                Finish();
            }
        }
    }
    public override void Finish(bool isKnockbackFinish = false) {
        // Hands control back to the owning character.
        _self.HandleSkillFinish();
    }
}
