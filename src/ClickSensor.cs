/*
 * Tracks whether a press of mouse button 0 (on desktop) or a single touch (elsewhere) is still a
 * click, by polling Unity input once per call to Update after Init. _touchPhase acts as a
 * two-state flag: Canceled means idle and Began means a press is being followed. On touch devices
 * the press is tied to one finger by its id. Any movement, release, extra finger or change of
 * finger returns the sensor to idle through Reset.
 */
using UnityEngine;

// <summary>
// クリックセンサー.
// </summary>
public class ClickSensor
{
    /// <summary>
    /// Only Canceled (idle) and Began (tracking) are ever stored here; Update never assigns any
    /// other phase.
    /// </summary>
    TouchPhase _touchPhase = TouchPhase.Canceled;
    int        _fingerId;
    Vector3    _clickBeginPos = Vector3.zero;

    public void Init()
    {
        Reset();
    }

    public void Reset()
    {
        _touchPhase = TouchPhase.Canceled;
        // _fingerId is only read on touch devices, and only after a touch has begun and
        // overwritten it.
        _fingerId = 0;
    }

    public void Update()
    {
        if ( _touchPhase == TouchPhase.Canceled ) {
            // クリック待機中.

            // クリック開始を調べる.
            if ( SystemInfo.deviceType == DeviceType.Desktop ) {
                // GetMouseButton stays true for every frame the button is held, so after a drag
                // resets tracking, a button still held starts a new press at the new position on
                // the next call.
                if ( Input.GetMouseButton( 0 ) ) {
                    _touchPhase = TouchPhase.Began;
                    _clickBeginPos = Input.mousePosition;
                }
            }
            else {
                // A touch that is already down, or a gesture with two or more fingers, never
                // starts tracking, because this needs exactly one touch in the Began phase.
                if ( Input.touchCount == 1 ) {
                    if ( Input.GetTouch( 0 ).phase == TouchPhase.Began ) {
                        Touch touch = Input.GetTouch( 0 );
                        _touchPhase = TouchPhase.Began;
                        _fingerId = touch.fingerId;
                        _clickBeginPos = touch.position;
                    }
                }
            }
        }
        else {
            // クリック中,

            // クリックが続いているかどうか調べる.
            if ( SystemInfo.deviceType == DeviceType.Desktop ) {
                if ( Input.GetMouseButton( 0 ) ) {
                    // Any change in position, even one pixel, ends the click; there is no movement
                    // tolerance.
                    if ( Input.mousePosition != _clickBeginPos ) {
                        Reset(); // ドラッグしたのでクリックを無効にする.
                    }
                }
                else {
                    Reset();
                }
            }
            else {
                if ( Input.touchCount == 1 ) {
                    if (Input.GetTouch (0).fingerId == _fingerId) { // クリックした指とドラッグ中に生成された指が異なる可能性があるので、それは無効としてリセットする.
                        switch ( Input.GetTouch( 0 ).phase ) {
                        // Began and Stationary both mean the finger has not moved, so tracking
                        // continues.
                        case TouchPhase.Began:
                        case TouchPhase.Stationary:
                            break; // クリック続行.
                        case TouchPhase.Moved:
                            Reset(); // ドラッグしたのでクリックを無効にする.
                            break;
                        case TouchPhase.Ended:
                            Reset();
                            break;
                        case TouchPhase.Canceled:
                            Reset();
                            break;
                        default:
                            // All five TouchPhase values are handled above, so this branch is
                            // reached only for a value outside them.
                            Util.Assert( false );
                            break;
                        }
                    }
                    else {
                        Reset();
                    }
                }
                else {
                    // Lifting every finger, or adding a second one, ends tracking.
                    Reset();
                }
            }
        }
    }
}
