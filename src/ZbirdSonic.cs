/*
 * A horizontal sonic wave that slows the hero. It moves at a constant speed from its start toward
 * the wall edge found by scanning tiles. On its first overlap with a live hero, it gives the hero
 * a level-5 CharMoveSpeedDecrease buff lasting 3 seconds and finishes. Reaching the end point also
 * finishes it. Its looping animation keeps updating until Uninit.
 */
using UnityEngine;

public class ZbirdSonic : CharSpcObj {
    public override Type GetCharSpcObjType() {
        return Type.ZbirdSonic;
    }
    public void Init(Character owner, Vector3 initialPos, float speed, float advDir) {
        _owner = owner;
        _tr = MainFrame._projObjPool.Acquire("ZbirdSonic", GameObjDepth._projectile);
        _tr.localPosition = initialPos;
        _spriteAni = new SpriteAni();
        _spriteAni.Init(_tr.GetComponent<UISprite>(), MainFrame._aniInfoMgr.GetAniInfo("Proj", "ZbirdSonic"));
        _spriteAni.Activate(0, true, 1);
        _speed = speed;

        // An advDir of exactly 1 scans left and stops at that tile's right edge. Any other value
        // scans right and stops at the left edge.
        Tile tile = MainFrame._battleObjMgr._map.FindFirstMeetTile(CompBit.MovingF, Util.GetTileIdx(initialPos.x), Util.GetTileIdx(initialPos.y), advDir == 1f ? Dir.Left : Dir.Right);
        Util.Assert(tile != null);
        _finalPos = initialPos;
        _finalPos.x = tile.GetBound(advDir == 1f ? Dir.Right : Dir.Left);
    }
    public override void Uninit() {
        ClearSpriteAni();
        MainFrame._projObjPool.Release(_tr);
        _tr = null;
    }

    private void ClearSpriteAni() {
        if (_spriteAni != null) {
            if (_spriteAni._isActive) {
                _spriteAni.Deactivate();
            }
            _spriteAni.Uninit();
            _spriteAni = null;
        }
    }

    public override bool IsFinished() {
        return _isFinished;
    }
    public override void Update() {
        if (_isFinished == false) {
            Character hero = MainFrame._battleObjMgr._hero;
            if (hero != null && hero.IsAlive()) {
                if (Util.Intersects(_tr.GetComponent<BoxCollider2D>(), hero.GetBodyBoxColList())) {
                    hero._buffMgr.AddBuff(UpgItemId.CharMoveSpeedDecrease, 5, 3f);
                    _isFinished = true;
                }
            }

            // After a hit the wave no longer moves.
            if (_isFinished == false) {
                Vector3 curPos = _tr.localPosition;
                Vector3 dirVec = _finalPos - curPos;
                // For example, a speed of 600 at 60 fps moves 10 units per frame. If 10 or fewer
                // units remain, the wave finishes without taking that last step.
                float velX = _speed * Time.deltaTime;
                if (dirVec.magnitude <= velX) {
                    _isFinished = true;
                } else {
                    _tr.localPosition += dirVec.normalized * velX;
                }
            }
        }
        if (_spriteAni != null) {
            _spriteAni.Update();
        }
    }

    private Character _owner;
    private Transform _tr;
    private SpriteAni _spriteAni;
    private Vector3 _finalPos = Vector3.zero;
    private float _speed;
    private bool _isFinished;
}
