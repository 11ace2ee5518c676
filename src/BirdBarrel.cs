/*
 * Drops a barrel straight down from a start point and damages the hero while it falls. Init takes
 * a pooled transform and sets the landing point at the top edge of the first land tile below the
 * start. Each Update first checks for a hit on a live hero, then speeds up the fall by gravity and
 * moves toward that point. Reaching the point releases the transform; after that IsFinished
 * returns true and Update does nothing.
 */
using UnityEngine;

public class BirdBarrel : CharSpcObj {
    public override Type GetCharSpcObjType() {
        return Type.BirdBarrel;
    }
    public void Init(Character owner, Vector3 beginLocalPos) {
        _owner = owner;
        _birdBarrelTr = MainFrame._projObjPool.Acquire("BirdBarrel", GameObjDepth._projectile);
        _birdBarrelTr.localPosition = beginLocalPos;

        var tilePos = Util.LocalPos2TilePos(beginLocalPos);
        Tile tile = MainFrame._battleObjMgr._map.FindFirstMeetTile(CompBit.Land, tilePos.x, tilePos.y, Dir.Down);
        Util.Assert(tile != null);
        // Only y is changed, so the drop is purely vertical onto the tile's upper bound.
        _targetLocalPos = beginLocalPos;
        _targetLocalPos.y = tile.GetBound(Dir.Up);
    }
    public override void Uninit() {
        ClearBirdBarrelRes();
    }

    private void ClearBirdBarrelRes() {
        if (_birdBarrelTr != null) {
            MainFrame._projObjPool.Release(_birdBarrelTr);
            _birdBarrelTr = null;
        }
    }

    public override bool IsFinished() {
        if (_birdBarrelTr == null) {
            return true;
        }
        return false;
    }
    public override void Update() {
        if (_birdBarrelTr == null) {
            return;
        }
        Character hero = MainFrame._battleObjMgr._hero;
        if (hero != null && hero.IsAlive()) {
            if (Util.Intersects(_birdBarrelTr.GetComponent<BoxCollider2D>(), hero.GetBodyBoxColList())) {
                hero.SetDamage(_owner, 1, false, false);
            }
        }
        _dropVelocity += Config._gravityAcc * Time.deltaTime;
        float velY = _dropVelocity * Time.deltaTime;
        Vector3 curPos = _birdBarrelTr.localPosition;
        Vector3 dirVec = _targetLocalPos - curPos;
        // If this frame's step would reach or pass the target, snap to it and release, so the
        // barrel never overshoots the ground.
        if (dirVec.magnitude <= velY) {
            _birdBarrelTr.localPosition = _targetLocalPos;
            ClearBirdBarrelRes();
        } else {
            Vector3 newPos = curPos + dirVec.normalized * velY;
            _birdBarrelTr.localPosition = newPos;
        }
    }
    
    private Character _owner;
    private Transform _birdBarrelTr;
    private Vector3 _targetLocalPos = Vector3.zero;
    private float _dropVelocity;
}
