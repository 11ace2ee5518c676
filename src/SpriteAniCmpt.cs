/*
 * Unity component that plays a named AniInfo animation on the UISprite of its own GameObject. The
 * object and animation names can be set in the inspector to start playback in OnEnable, or passed
 * to SetAni. Update then advances the wrapped SpriteAni every frame. Clear stops playback,
 * restores the sprite and forgets the names.
 */
using UnityEngine;

public class SpriteAniCmpt : MonoBehaviour {
    private SpriteAni _spriteAni;

    public string _objName = string.Empty;
    public string _aniName = string.Empty;

    /// <summary>
    /// Returns the existing component or adds one, so each GameObject carries at most one through
    /// this method.
    /// </summary>
    public static SpriteAniCmpt GetSpriteAniCmpt (Transform tr)
    {
        GameObject trObj = tr.gameObject;
        SpriteAniCmpt spriteAniCmpt = trObj.GetComponent<SpriteAniCmpt> ();
        if (spriteAniCmpt == null) {
            spriteAniCmpt = trObj.AddComponent<SpriteAniCmpt> ();
        }

        return spriteAniCmpt;
    }

    void Start ()
    {
    }

	void OnEnable ()
    {
        // Auto-start needs the AniInfoMgr to exist and both names to be set. An animation that is
        // already playing is kept when the object is re-enabled.
        if (MainFrame._aniInfoMgr != null) {
            if (_objName.Length > 0) {
                if (_aniName.Length > 0) {
                    if (_spriteAni == null) {
                        SetAni (_objName, _aniName);
                    }
                }
            }
        }
	}

    /// <summary>
    /// Emptying the names means a later OnEnable will not restart the animation.
    /// </summary>
    public void Clear ()
    {
        if (_spriteAni != null) {
            _spriteAni.Deactivate ();
            _spriteAni.Uninit ();
            _spriteAni = null;
        }

        _objName = string.Empty;
        _aniName = string.Empty;
    }

    public void SetAni (string objName, string aniName)
    {
        // Clearing first restores the sprite properties the previous animation changed before the
        // new one applies its own.
        Clear ();

        _objName = objName;
        _aniName = aniName;
        _spriteAni = new SpriteAni ();
        // Needs a UISprite on the same GameObject. The animation always starts at sprite 0 and
        // loops.
        _spriteAni.Init (GetComponent<UISprite> (), MainFrame._aniInfoMgr.GetAniInfo (objName, aniName));
        _spriteAni.Activate (0, true);
    }

    // Update is called once per frame
    void Update () {
        if (_spriteAni != null) {
            _spriteAni.Update ();
        }
    }
}
