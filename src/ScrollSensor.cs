/*
 * Turns a mouse drag on desktop, or a single-finger drag elsewhere, into scroll callbacks. A press
 * starting inside the given box collider sends Began. Each later frame with movement sends Moved
 * with a delta scaled to NGUI pixel width. Releasing, or any change of fingers, sends Ended. Init
 * must run before the first Update, and Update is meant to be polled once per frame, since the
 * desktop path compares against the button and position saved by the previous call.
 */
using UnityEngine;

public class ScrollSensor
{
    /// <summary>
    /// The phase passed is only ever Began, Moved or Ended, and the delta is zero except for Moved.
    /// </summary>
    public delegate void ScrollCb(TouchPhase touchPhase, Vector3 deltaPosition);

    // Params
    BoxCollider _scrollAreaBoxCollider;

    // System
    int _fingerId;
    /// <summary>
    /// Canceled is the idle value meaning no scroll is in progress; the only other value ever
    /// stored is Began, so Update branches on this field alone.
    /// </summary>
    TouchPhase _touchPhase = TouchPhase.Canceled;
    /// <summary>
    /// Written at the end of every desktop Update so the next frame can require a fresh press
    /// instead of a held button.
    /// </summary>
    bool _prevMouseButton0Down;
    /// <summary>
    /// Mouse position from the previous frame, used as the base for the Moved delta.
    /// </summary>
    Vector3 _prevMousePos = Vector3.zero;

    ScrollCb _scrollCb;

    public ScrollSensor() { }

    /// <summary>
    /// Must be called before Update, which uses both the collider and the callback without checking
    /// them.
    /// </summary>
    public void Init(BoxCollider scrollAreaBoxCollider, ScrollCb scrollCb)
    {
        _scrollAreaBoxCollider = scrollAreaBoxCollider;
        _scrollCb = scrollCb;
        Reset();
    }

    /// <summary>
    /// Returns to idle without notifying the callback, so Update sends Ended itself before calling
    /// this.
    /// </summary>
    public void Reset()
    {
        _touchPhase = TouchPhase.Canceled;
        _fingerId = 0;
    }

    public void Update()
    {
        // Not Scrolling case
        if (_touchPhase == TouchPhase.Canceled)
        {
            // A held button only starts a scroll if it was up last frame, so dragging into the
            // area with the button already down does nothing.
            if (SystemInfo.deviceType == DeviceType.Desktop)
            {
                // Mouse
                {
                    // 한프레임 단위로 보면 GetMouseButton와 Input.GetMouseButtonDown는 다르다.
                    if (!_prevMouseButton0Down &&
                        Input.GetMouseButton(0) &&
                        Util.IsTouching(_scrollAreaBoxCollider, Input.mousePosition))
                    {
                        // Began
                        _touchPhase = TouchPhase.Began;
                        _scrollCb(TouchPhase.Began, Vector3.zero);
                    }
                }
            }
            else
            {
                // Touch
                if (Input.touchCount == 1)
                {
                    // A scroll starts only on the frame a lone finger goes down; if a second
                    // finger is already present, no scroll starts.
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        // This sensor doesn't detect scrolling two or more fingers.
                        if (Util.IsTouching(_scrollAreaBoxCollider, Input.GetTouch(0).position))
                        {
                            Touch touch = Input.GetTouch(0);
                            // Began
                            _touchPhase = TouchPhase.Began;
                            // Remembered so that a different single finger appearing later ends
                            // this scroll instead of continuing it.
                            _fingerId = touch.fingerId;
                            _scrollCb(TouchPhase.Began, Vector3.zero);
                        }
                    }
                }
            }
        }
        else
        {
            if (SystemInfo.deviceType == DeviceType.Desktop)
            {
                // Mouse
                if (Input.GetMouseButton(0))
                {
                    // Frames where the mouse did not move send no callback at all.
                    if (Input.mousePosition != _prevMousePos)
                    {
                        Vector3 deltaPosition = Input.mousePosition - _prevMousePos;
                        // Converts screen pixels to NGUI pixels by the ratio
                        // Config._nguiScreenPixelWidth / Screen.width; with a ratio of 2, a
                        // 10-pixel move is reported as 20.
                        deltaPosition *= Config._nguiScreenPixelWidth / Screen.width;
                        // Moved
                        _scrollCb(TouchPhase.Moved, deltaPosition);
                    }
                }
                else
                {
                    // Ended
                    _scrollCb(TouchPhase.Ended, Vector3.zero);
                    Reset();
                }
            }
            else
            {
                // Touch
                if (Input.touchCount == 1)
                {
                    // A lone touch with a different finger id means the tracked finger lifted and
                    // another landed, which ends the scroll.
                    if (Input.GetTouch(0).fingerId == _fingerId)
                    {
                        Touch touch = Input.GetTouch(0);
                        // Stationary or Ended phases of the tracked finger send nothing; Ended is
                        // emitted on a later frame, once the touch count is no longer one.
                        if (touch.phase == TouchPhase.Moved)
                        {
                            Vector3 deltaPosition = touch.deltaPosition;
                            deltaPosition *= Config._nguiScreenPixelWidth / Screen.width;
                            // Moved
                            _scrollCb(TouchPhase.Moved, deltaPosition);
                        }
                    }
                    else
                    {
                        // Ended
                        _scrollCb(TouchPhase.Ended, Vector3.zero);
                        Reset();
                    }
                }
                else
                {
                    // Ended
                    _scrollCb(TouchPhase.Ended, Vector3.zero);
                    // Zero fingers, or two or more, both end the scroll.
                    Reset();
                }
            }
        }

        // Update mouse state
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            // Runs after the branches on every desktop frame, including the one that began the
            // scroll, so the first Moved delta is measured from the press position.
            _prevMouseButton0Down = Input.GetMouseButton(0);
            _prevMousePos = Input.mousePosition;            
        }
    }
}
