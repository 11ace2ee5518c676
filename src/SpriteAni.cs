/*
 * Plays one AniInfo on an NGUI UISprite. Activate applies the atlas, the start values of size,
 * scale, rotation and color, and the first sprite. Update, called each frame, interpolates those
 * values by the elapsed fraction of the total duration and advances to the next sprite when its
 * time share has passed. The sprite either wraps to the first one or raises End when it passes the
 * last. Each sprite change notifies _spriteAniEventHandelr. Deactivate restores the properties the
 * AniInfo overrode. Init must come before Activate, and Update and SetSprite assert that the
 * animation is active.
 */
using UnityEngine;

public class SpriteAni
{
    // Enum
    public enum SpriteAniEvent
    {
        SpriteSet,
        End,
        // The attack skills wait for these to fire on their frame. Each is raised with SpriteSet,
        // once per sprite shown (the first one included), never every frame.
        SpriteBegin,
        IndexChange,
        Update,
    }

    // Delegate
    public delegate void SpriteAniEventHandler (SpriteAniEvent spriteAniEvent, SpriteAni spriteAni);

    // Data
    public UISprite _uiSprite;
    public AniInfo _aniInfo;
    public bool _isActive;
    /// <summary>
    /// Start time from which Update measures the interpolation ratio.
    /// </summary>
    private float _activeTime;
    private float _speed = 1.0f;
    /// <summary>
    /// Size before Activate, restored by Deactivate when the AniInfo overrides the size.
    /// </summary>
    private int _originalWidth;
    private int _originalHeight;
    public bool _loop;
    public int _curSpriteIdx;
    /// <summary>
    /// Absolute Time.time at which Update moves to the next sprite.
    /// </summary>
    private float _nextSpriteTime;
    public SpriteAniEventHandler _spriteAniEventHandelr;

    public void Init (UISprite uiSprite, AniInfo aniInfo)
    {
        _uiSprite = uiSprite;
        _aniInfo = aniInfo;
    }

    public void Uninit ()
    {
    }

    public float GetSrcDur ()
    {
        return _aniInfo.GetTotalDur ();
    }

    /// <summary>
    /// beginSpriteIdx must be a valid sprite index. Speed divides every sprite duration, so speed 2
    /// plays each sprite for half its share.
    /// </summary>
    public void Activate (int beginSpriteIdx, bool loop, float speed = 1.0f)        // beginSpriteIdx = 0 : First sprite
    {
        // Data
        _isActive = true;
        _activeTime = Time.time;
        _loop = loop;
        _speed = speed;

        // WIDTH, HEIGHT
        _originalWidth = _uiSprite.width;
        _originalHeight = _uiSprite.height;

        // ATLAS
        _uiSprite.atlas = MainFrame._resMgr.GetUIAtlas (_aniInfo._atlas);

        _curSpriteIdx = beginSpriteIdx;

        // INFOS
        if (_aniInfo._size != null) {
            // Only _size[0] is used, for both dimensions, so the sprite is square. Update also
            // keeps width equal to height.
            _uiSprite.width = _aniInfo._size [0];
            _uiSprite.height = _aniInfo._size [0];
        }
        if (_aniInfo._scale != null) {
            _uiSprite.transform.localScale = new Vector3 (_aniInfo._scale [0], _aniInfo._scale [0], 0);
        }
        if (_aniInfo._rot != null) {
            _uiSprite.transform.rotation = Quaternion.AngleAxis (_aniInfo._rot [0], Vector3.forward);
        }
        if (_aniInfo._color != null) {
            _uiSprite.color = _aniInfo._color [0];
        }

        // _isActive is set above because SetSprite asserts it.
        SetSprite (_curSpriteIdx);
        // For example, with a sprite share of 0.25 s and speed 2, the next sprite is due 0.125 s
        // from now.
        _nextSpriteTime = Time.time + (_aniInfo.GetSpriteDur (_curSpriteIdx) * (1.0f / _speed));
    }

    public void Deactivate ()
    {
        _isActive = false;
        // Speed goes back to 1 so a later Activate without a speed argument starts from the
        // default.
        _speed = 1.0f;

        // Only properties that the AniInfo actually overrode are restored.
        if (_aniInfo._size != null) {
            _uiSprite.width = _originalWidth;
            _uiSprite.height = _originalHeight;
        }
        if (_aniInfo._scale != null) {
            _uiSprite.transform.localScale = Vector3.one;
        }
        if (_aniInfo._rot != null) {
            _uiSprite.transform.rotation = Quaternion.identity;
        }
        if (_aniInfo._color != null) {
            _uiSprite.color = Color.white;
        }
    }

    /// <summary>
    /// On every sprite change, including the first in Activate, the handler receives SpriteSet,
    /// SpriteBegin, IndexChange and Update, in that order.
    /// </summary>
    private void SetSprite (int spriteIdx)
    {
        Util.Assert (_isActive);
        _uiSprite.spriteName = _aniInfo._sprites [spriteIdx];

        if (_spriteAniEventHandelr != null) {
            _spriteAniEventHandelr (SpriteAniEvent.SpriteSet, this);
            _spriteAniEventHandelr (SpriteAniEvent.SpriteBegin, this);
            _spriteAniEventHandelr (SpriteAniEvent.IndexChange, this);
            _spriteAniEventHandelr (SpriteAniEvent.Update, this);
        }
    }

    public string GetCurSpriteName ()
    {
        Util.Assert (_isActive);

        // After a non-looping animation ends, _curSpriteIdx equals the sprite count, so an empty
        // string is returned.
        if (0 <= _curSpriteIdx && _curSpriteIdx < _aniInfo._sprites.Count) {
            return _aniInfo._sprites [_curSpriteIdx];
        }

        return string.Empty;
    }

    public void Update ()
    {
        Util.Assert (_isActive);

        float curTime = Time.time;
        Util.Assert (curTime >= _activeTime);
        float progressDur = curTime - _activeTime;
        // The tween ratio wraps by the total duration even when _loop is false. For example, a
        // total of 1.0 s and 2.5 s elapsed gives 0.5.
        if (progressDur > _aniInfo.GetTotalDur ()) {
            progressDur = progressDur % _aniInfo.GetTotalDur ();
        }
        float aniRatio = progressDur / _aniInfo.GetTotalDur ();

        // WIDTH, HEIGHT
        if (_aniInfo._size != null) {
            // Linear interpolation. For example, a size of [100, 200] at ratio 0.25 gives 125.
            int width = (int)(_aniInfo._size [0] + (_aniInfo._size [1] - _aniInfo._size [0]) * aniRatio);
            _uiSprite.width = width;
            _uiSprite.height = width;
        }
        // SCALE
        if (_aniInfo._scale != null) {
            float scale = _aniInfo._scale [0] + (_aniInfo._scale [1] - _aniInfo._scale [0]) * aniRatio;
            _uiSprite.transform.localScale = new Vector3 (scale, scale, 1);
        }
        // ROT
        if (_aniInfo._rot != null) {
            float rot = _aniInfo._rot [0] + (_aniInfo._rot [1] - _aniInfo._rot [0]) * aniRatio;
            _uiSprite.transform.rotation = Quaternion.AngleAxis (rot, Vector3.forward);
        }
        // COLOR
        if (_aniInfo._color != null) {
            // A single color was already set by Activate and stays fixed.
            if (_aniInfo._color.Length == 2) {
                _uiSprite.color = new Color (_aniInfo._color [0].r + (_aniInfo._color [1].r - _aniInfo._color [0].r) * aniRatio,
                    _aniInfo._color [0].g + (_aniInfo._color [1].g - _aniInfo._color [0].g) * aniRatio,
                    _aniInfo._color [0].b + (_aniInfo._color [1].b - _aniInfo._color [0].b) * aniRatio,
                    _aniInfo._color [0].a + (_aniInfo._color [1].a - _aniInfo._color [0].a) * aniRatio);
            }
        }

        // SPRITE
        if (_curSpriteIdx < _aniInfo._sprites.Count) {
            if (curTime >= _nextSpriteTime) {
                _curSpriteIdx++;
                if (_curSpriteIdx >= _aniInfo._sprites.Count) {
                    if (_loop) {
                        _curSpriteIdx = 0;
                    }
                }

                if (_curSpriteIdx < _aniInfo._sprites.Count) {
                    SetSprite (_curSpriteIdx);
                    // The next time is measured from the current frame, not from the scheduled
                    // time. A late frame therefore delays all later sprites.
                    _nextSpriteTime = Time.time + (_aniInfo.GetSpriteDur (_curSpriteIdx) * (1.0f / _speed));
                } else {
                    // Finished!
                    if (_spriteAniEventHandelr != null) {
                        _spriteAniEventHandelr (SpriteAniEvent.End, this);
                    }
                }
            }
        }

        return;
    }
}
