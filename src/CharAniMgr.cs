/*
 * Keeps one SpriteAni for each named animation of an object, all drawing to one UISprite, with at
 * most one active at a time. Init builds them from the animation info registry. Play switches the
 * current animation and deactivates the old one. Update advances only the current animation, and
 * Uninit deactivates and disposes all of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharAniMgr {
    public void Init(UISprite uiSprite, string objectName, SpriteAni.SpriteAniEventHandler spriteAniEventHandelr) {
        var aniInfos = MainFrame._aniInfoMgr.GetAniInfos(objectName);
        foreach (var kv in aniInfos._aniInfoDict) {
            var spriteAni = new SpriteAni();
            spriteAni.Init(uiSprite, kv.Value);
            spriteAni._spriteAniEventHandelr = spriteAniEventHandelr;
            _aniDict.Add(kv.Key, spriteAni);
        }
    }
    public void Uninit() {
        if (_curAni != null) {
            _curAni.Deactivate();
            _curAni = null;
        }
        foreach (SpriteAni spriteAni in _aniDict.Values) {
            spriteAni.Uninit();
        }
        _aniDict.Clear();
    }
    public void Update() {
        if (_curAni != null) {
            _curAni.Update();
        }
    }

    public SpriteAni GetAni(string aniName) {
        // An unknown name fails the assert and returns null.
        if (_aniDict.ContainsKey(aniName) == false) {
            Util.Assert(false);
            return null;
        }
        return _aniDict[aniName];
    }

    public void Play(string newAniName, bool loop, float speed = 1f) {
        if (_aniDict.ContainsKey(newAniName) == false) {
            Util.Assert(false, string.Format("Animation is not exist. {0}", newAniName));
            return;
        }
        if (_curAni != null) {
            // Playing the same looping animation again does nothing, so it keeps its frame. A
            // non-looping one restarts from frame 0. The loop flag must match the one already in
            // use.
            if (_curAni._aniInfo._aniName == newAniName) {
                Util.Assert(_curAni._loop == loop);
                if (_curAni._loop == true && loop == true) {
                    return;
                }
            }
            _curAni.Deactivate();
        }
        _curAni = _aniDict[newAniName];
        _curAni.Activate(0, loop, speed);
    }
    public void Stop() {
        if (_curAni != null) {
            _curAni.Deactivate();
            _curAni = null;
        }
    }

    public string GetCurAniName() {
        if (_curAni != null) {
            return _curAni._aniInfo._aniName;
        }
        else {
            // An empty string means nothing is playing.
            return string.Empty;
        }
    }

    private Dictionary<string, SpriteAni> _aniDict = new Dictionary<string, SpriteAni>();
    private SpriteAni _curAni;
}
