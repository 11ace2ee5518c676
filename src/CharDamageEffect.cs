/*
 * Hit flash for a character. Play enlarges the sprite slightly and, for monsters, turns it grey.
 * Update restores normal scale and white 0.1 s after the most recent Play.
 */
using UnityEngine;

public class CharDamageEffect {
    public void Init(Character character) {
        _character = character;
    }
    public void Uninit() {

    }

    public void Play() {
        // A _releaseTime of 0 means idle, and only then is the look changed. It is skipped if the
        // scale or colour has already been altered. A Play during an active flash only pushes the
        // timer back.
        if (_releaseTime == 0f) {
            Vector3 scale = _character.GetTransform().localScale;
            if (scale.y != 1f) {
                return;
            }
            if (_character.GetUISprite().color != Color.white) {
                return;
            }

            int originalWidth = _character.GetUISprite().width;
            int desiredWidth = originalWidth + 15;
            // For example, a width of 100 becomes 115, giving a factor of 1.15. The sign of x is
            // kept so the facing direction survives.
            float sizeFactor = (float)desiredWidth / originalWidth;
            float scaleX = scale.x > 0f ? 1f : -1f;
            _character.GetTransform().localScale = new Vector3(sizeFactor * scaleX, sizeFactor, 1f);
            if (_character.IsMonster()) {
                Util.Assert(_character.IsImmune() == false);
                // 170/255 is about 0.67, a mid grey.
                const float kA = 170f / 255;   
                _character.GetUISprite().color = new Color(kA, kA, kA, 1f);
            }
        }
        _releaseTime = Time.time + 0.1f;
    }
    public void Update() {
        if (_releaseTime == 0f) {
            return;
        }
        if (Time.time > _releaseTime) {
            Vector3 scale = _character.GetTransform().localScale;
            float scaleX = scale.x > 0f ? 1f : -1f;
            _character.GetTransform().localScale = new Vector3(scaleX, 1f, 1f);

            if (_character.IsMonster()) {
                Util.Assert(_character.IsImmune() == false);
                _character.GetUISprite().color = Color.white;
            }
            _releaseTime = 0f;
        }
    }
    private Character _character;
    private float _releaseTime;
}
