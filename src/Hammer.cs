/*
 * A hero's hammer that falls onto the first moving-floor tile below its start and damages the
 * monsters it passes through. Init sizes it from the owner's Hammer upgrade and fixes the landing
 * point. Update speeds up the drop; on landing it shakes the camera, plays a crash sound and
 * schedules the finish one second later. Each monster is hit at most once, tracked by its instance
 * id.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hammer : CharSpcObj {
    public override Type GetCharSpcObjType() {
        return Type.Hammer;
    }
    public void Init(Character owner, Vector3 initialLocalPos) {
        _owner = owner;
        _hammerTr = BtResMgr._hammerResources.RequireRes();
        // With a Hammer upgrade of 20, the width is 225 * 120 / 100 = 270. The scale factor is
        // that width divided by the collider's current width.
        float desiredWidth = 225f;
        int upgInc = _owner._overallValue.GetValue(UpgItemId.Hammer);
        Util.Assert(upgInc >= 0);
        if (upgInc > 0) {
            desiredWidth *= (upgInc + 100f) / 100;
        }
        float curWidth = _hammerTr.Find("BoxCol").GetComponent<BoxCollider2D>().size.x;
        float wf = desiredWidth / curWidth;
        Util.ApplySize(_hammerTr, wf, true);

        _hammerTr.localPosition = initialLocalPos;

        var tilePos = Util.LocalPos2TilePos(initialLocalPos);
        Tile tile = MainFrame._battleObjMgr._map.FindFirstMeetTile(CompBit.MovingF, tilePos.x, tilePos.y, Dir.Down);
        Util.Assert(tile != null);
        _finalLocalPos = initialLocalPos;
        _finalLocalPos.y = tile.GetBound(Dir.Up);

        // The hammer starts already fast, and gravity adds to the speed each frame.
        _dropVelocity = 9800f;
        _finishTime = 0f;
        _damageTime = 0f;
    }
    public override void Uninit() {
        if (_hammerTr != null) {
            BtResMgr._hammerResources.ReturnRes(_hammerTr);
            _hammerTr = null;
        }
    }
    public override bool IsFinished() {
        if (_finishTime != 0f && Time.time >= _finishTime) {
            return true;
        }
        return false;
    }
    public override void Update() {
        // Movement and hit checks run only until landing sets _finishTime, and the landing frame
        // itself still checks hits. After that, the hammer just waits for IsFinished.
        if (_finishTime == 0f) {
            _dropVelocity += Config._gravityAcc * Time.deltaTime;
            float velY = _dropVelocity * Time.deltaTime;
            Vector3 curPos = _hammerTr.localPosition;
            Vector3 dirVec = _finalLocalPos - curPos;
            if (dirVec.magnitude <= velY) {
                _hammerTr.localPosition = _finalLocalPos;
                MainFrame._battleObjMgr._battleCameraShaker.Start(Shaker.Preset.Hammer);
                MainFrame._soundMgr.PlayFx(SoundMgr.FxType.HammerCrash);
                _finishTime = Time.time + 1.0f;
                _damageTime = Time.time + 0.1f;
            } else {
                Vector3 newPos = curPos + dirVec.normalized * velY;
                _hammerTr.localPosition = newPos;
            }

            Util.Assert(_owner.GetTeam() == Team.Hero);
            BoxCollider2D boxCol = _hammerTr.Find("BoxCol").GetComponent<BoxCollider2D>();
            List<Character> chars = MainFrame._battleObjMgr.GetAllIntersectsAliveCharacters(boxCol, Team.Monster);
            for (int i = 0; i < chars.Count; i++) {
                Character ch = chars[i];
                // The id list ensures each monster takes the 2.4x attack damage and the stiffness
                // from this hammer only once.
                if (_damagedCharInstIdList.Contains(ch._instanceId) == false) {
                    float mul = 2.4f;
                    int finalDmg = _owner.GetAtkValue(mul, 1);

                    ch.SetDamage(_owner, finalDmg, false, false);
                    ch.SetStiff(1, Balancing._hammerStiffDur, true);
                    _damagedCharInstIdList.Add(ch._instanceId);
                }
            }
        }
    }

    private Character _owner;
    private Transform _hammerTr;
    private Vector3 _finalLocalPos = Vector3.zero;
    private float _dropVelocity;
    private float _finishTime;
    private float _damageTime;
    private List<int> _damagedCharInstIdList = new List<int>();
}
