/*
 * Turns its GameObject off _activeDur unscaled seconds after each enable, so pausing or scaling
 * time does not delay it.
 */
using UnityEngine;

// <summary>
// パーティクルの破棄.
// </summary>
public class Deactivator : MonoBehaviour
{
    private float _deactiveTargetTime;

    public float _activeDur = 1.0f;

    void Start()
    {

    }

    void OnEnable()
    {
        _deactiveTargetTime = Time.unscaledTime + _activeDur;
    }

    void Update()
    {
        if ( Time.unscaledTime > _deactiveTargetTime ) {
            Util.Assert( gameObject.activeSelf );
            gameObject.SetActive( false );
        }
    }
}
