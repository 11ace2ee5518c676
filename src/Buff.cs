/*
 * One timed buff: UpgItemId levels plus an optional circle that spins at the owner's body centre.
 * BuffMgr creates it, calls Init, adds levels and sets _finishTime. It calls Update every frame
 * and Uninit on expiry, which returns the circle to its pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class Buff {
    public static int GenerateBuffInstanceId() {
        // Post-increment hands out 1, 2, 3 and so on from one static counter shared by all buffs.
        return s_nextBuffInstanceId++;
    }

    public void Init(BuffMgr buffMgr, int buffInstanceId, Color color) {
        _buffMgr = buffMgr;
        _buffInstanceId = buffInstanceId;
        // Color.clear means no visual, so _tr stays null and both Update and Uninit skip it.
        if (color != Color.clear) {
            _curRot = Util.RandomFloat(0f, 359f);
            _tr = BtResMgr._bufCircleResources.RequireRes();
            _tr.Find("Circle").GetComponent<UISprite>().color = color;
        }
        Update();
    }
    public void AddBuff(UpgItemId upgType, int lv) {
        Util.Assert(!_buffLvDict.ContainsKey(upgType));
        _buffLvDict.Add(upgType, lv);
    }
    public void Uninit() {
        if (_tr != null) {
            BtResMgr._bufCircleResources.ReturnRes(_tr);
            _tr = null;
        }
    }

    public void Update() {
        if (_tr != null) {
            _tr.localPosition = _buffMgr._owner.GetBodyCenterLocalPos();
            _curRot += _rotVel * Time.deltaTime;
            // At 288 degrees per second a full turn takes 1.25 s.
            _tr.rotation = Quaternion.AngleAxis(_curRot, Vector3.forward);
        }
    }

    private static int s_nextBuffInstanceId = 1;
    
    private BuffMgr _buffMgr;
    private Transform _tr;

    public int _buffInstanceId;
    public float _finishTime;
    public Dictionary<UpgItemId, int> _buffLvDict = new Dictionary<UpgItemId, int>();
    private float _curRot;
    private const float _rotVel = 288f;
}
