/*
 * Eases a value from a begin value to an end value over a time window. Progress t rises linearly
 * from 0 to 1, and the result is begin + (end - begin) * sin(sinMax * t). With the default sinMax
 * of pi/2, the value starts fast and settles on the end value. The float, double and Vector3
 * classes repeat the same math for their value types. Callers pass the current time and must not
 * pass a time earlier than the begin time.
 */
using UnityEngine;

public class SinTransition_float
{
    private float _beginTime;
    private float _endTime;

    public float _beginValue;
    public float _endValue;

    private float _sinMax;

    public bool _isRunning;
    
    public SinTransition_float(float beginTime, float endTime, float beginValue, float endValue, float sinMax = Mathf.PI / 2.0f)
    {
        Reset(beginTime, endTime, beginValue, endValue, sinMax);
    }

    /// <summary>
    /// Lets one instance be reused for a new transition without allocating; the arguments mean the
    /// same as in the constructor.
    /// </summary>
    public void Reset(float beginTime, float endTime, float beginValue, float endValue, float sinMax = Mathf.PI / 2.0f)
    {
        _beginTime = beginTime;
        _endTime = endTime;

        _beginValue = beginValue;
        _endValue = endValue;

        _sinMax = sinMax;
        Util.Assert(_endTime >= _beginTime);        
    }

    // curTime in realtime
    public float CalcValue(float curTime)
    {
        Util.Assert(curTime >= _beginTime);

        float t = 1.0f;
        // From the end time on, t stays at 1, which also avoids dividing by zero when the begin
        // and end times are equal.
        if (curTime < _endTime)
        {
            float x = curTime - _beginTime;
            float y = _endTime - _beginTime;
            // Example: begin 0, end 2, current 1 gives t = 0.5, and sin(pi/4) is about 0.707, so
            // going from 0 to 10 yields about 7.07.
            t = x / y;
        }
        // A sinMax other than pi/2 changes where the curve ends; with pi, sin(pi) = 0, so the
        // value rises and then comes back to the begin value.
        float sinT = Mathf.Sin(_sinMax * t);
        float ret = _beginValue + (_endValue - _beginValue) * sinT;
        return ret;
    }

    // curTime in realtime
    public bool IsEnd(float curTime)
    {
        // Ends exactly when CalcValue reaches t = 1; callers can use this to stop polling.
        Util.Assert(curTime >= _beginTime);

        if (curTime < _endTime)
        {
            return false;
        }

        return true;
    }
}


public class SinTransition_double
{
    public float _beginTime;
    public float _endTime;

    public double _beginValue;
    public double _endValue;

    private float _sinMax;

    public SinTransition_double(float beginTime, float endTime, double beginValue, double endValue, float sinMax = Mathf.PI / 2.0f)
    {
        _beginTime = beginTime;
        _endTime = endTime;

        _beginValue = beginValue;
        _endValue = endValue;

        _sinMax = sinMax;
        Util.Assert(_endTime >= _beginTime);
    }

    // curTime in realtime
    public double CalcValue(float curTime)
    {
        Util.Assert(curTime >= _beginTime);

        float t = 1.0f;
        if (curTime < _endTime)
        {
            float x = curTime - _beginTime;
            float y = _endTime - _beginTime;
            t = x / y;
        }
        float sinT = Mathf.Sin(_sinMax * t);
        // The float sine factor is widened to double, so the curve keeps float precision even
        // though the endpoints are double.
        double ret = _beginValue + (_endValue - _beginValue) * sinT;
        return ret;
    }

    // curTime in realtime
    public bool IsEnd(float curTime)
    {
        Util.Assert(curTime >= _beginTime);

        if (curTime < _endTime)
        {
            return false;
        }

        return true;
    }
}

public class SinTransition_Vector3
{
    private float _beginTime;
    private float _endTime;
    
    private Vector3 _beginValue;
    private Vector3 _endValue;

    private float _sinMax;
    
    public SinTransition_Vector3(float beginTime, float endTime, Vector3 beginValue, Vector3 endValue, float sinMax = Mathf.PI / 2.0f)
    {
        Reset(beginTime, endTime, beginValue, endValue, sinMax);
    }

    public void Reset(float beginTime, float endTime, Vector3 beginValue, Vector3 endValue, float sinMax = Mathf.PI / 2.0f)
    {
        _beginTime = beginTime;
        _endTime = endTime;

        _beginValue = beginValue;
        _endValue = endValue;

        _sinMax = sinMax;
        Util.Assert(_endTime >= _beginTime);        
    }

    // curTime in realtime
    public Vector3 CalcValue(float curTime)
    {
        Util.Assert(curTime >= _beginTime);

        float t = 1.0f;
        if (curTime < _endTime)
        {
            float x = curTime - _beginTime;
            float y = _endTime - _beginTime;
            t = x / y;
        }
        float sinT = Mathf.Sin(_sinMax * t);
        // The sine factor scales each component of the difference vector, so all three axes ease
        // in step.
        Vector3 ret = _beginValue + (_endValue - _beginValue) * sinT;
        return ret;
    }

    // curTime in realtime
    public bool IsEnd(float curTime)
    {
        Util.Assert(curTime >= _beginTime);

        if (curTime < _endTime)
        {
            return false;
        }

        return true;
    }
}
