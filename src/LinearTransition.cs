/*
 * Two classes interpolate linearly from a begin value at a begin time to an end value at an end
 * time, one with float values and one with double values; both use float times. CalcValue returns
 * the end value at or after the end time, which is the same point where IsEnd turns true. Times
 * before the begin time are rejected only by assertion.
 */
using UnityEngine;

// <summary>
// 線形な遷移.
// </summary>
public class LinearTransition_float
{
    private float _beginTime;
    private float _endTime;

    private float _beginValue;
    private float _endValue;

    public LinearTransition_float( float beginTime, float endTime, float beginValue, float endValue )
    {
        _beginTime = beginTime;
        _endTime = endTime;

        _beginValue = beginValue;
        _endValue = endValue;

        Util.Assert( _endTime >= _beginTime );
    }

    public float CalcValue( float curTime )
    {
        Util.Assert( curTime >= _beginTime );

        // 値を遷移させる.
        float ep = 1.0f;
        // When the begin and end times are equal, this branch is skipped and ep stays 1, so there
        // is no division by zero. For example, with times 2 to 4 and values 10 to 20, time 3 gives
        // ep 0.5 and the value 15.
        if ( curTime < _endTime ) {
            float beginToCurDur = curTime - _beginTime;
            float beginToEndDur = _endTime - _beginTime;
            ep = beginToCurDur / beginToEndDur;
        }

        float newValue = _beginValue + ( _endValue - _beginValue ) * ep;

        return newValue;
    }

    public bool IsEnd( float curTime )
    {
        Util.Assert( curTime >= _beginTime );

        if ( curTime < _endTime ) {
            return false;
        }

        return true;
    }
}
public class LinearTransition_double
{
    private float _beginTime;
    private float _endTime;

    public double _beginValue;
    public double _endValue;

    public LinearTransition_double( float beginTime, float endTime, double beginValue, double endValue )
    {
        _beginTime = beginTime;
        _endTime = endTime;

        _beginValue = beginValue;
        _endValue = endValue;

        Util.Assert( _endTime >= _beginTime );
    }

    public double CalcValue( float curTime )
    {
        Util.Assert( curTime >= _beginTime );

        // 値を遷移させる.
        float ep = 1.0f;
        if ( curTime < _endTime ) {
            float beginToCurDur = curTime - _beginTime;
            float beginToEndDur = _endTime - _beginTime;
            ep = beginToCurDur / beginToEndDur;
        }

        // ep is a float even here, so the fraction has only float precision before the double
        // arithmetic.
        double newValue = _beginValue + ( _endValue - _beginValue ) * ep;

        return newValue;
    }

    public bool IsEnd( float curTime )
    {
        Util.Assert( curTime >= _beginTime );

        if ( curTime < _endTime ) {
            return false;
        }

        return true;
    }
}
