/*
 * Produces a random 2D offset for shaking. Start sets a rectangle centred on zero, a duration and
 * a refresh cycle. GetShakeVector, polled each frame, then returns a new random offset once per
 * cycle and holds it in between. Once the end time passes it returns zero. Stop ends the shake at
 * once, and all timing uses Time.time.
 */
using UnityEngine;

public class Shaker
{
    public enum Preset
    {
        Dead,
        Snowflake,
        Hammer
    }

    private float _shakeCycle;
    private float _nextShakeTime;
    private float _endTime;

    private Vector2 _min = Vector2.zero;
    private Vector2 _max = Vector2.zero;

    private Vector3 _shakeVector = Vector3.zero;

    public Shaker() { }

    public void Start(Preset preset)
    {
        switch (preset)
        {
            case Preset.Dead:
                Start(new Vector2(10, 10), 0.2f, GameConst.demoDeltaTime);
                break;
            case Preset.Snowflake:
                Start(new Vector2(8, 8), 0.2f, GameConst.demoDeltaTime);
                break;
            case Preset.Hammer:
                Start(new Vector2(8, 8), 0.2f, GameConst.demoDeltaTime);
                break;
            default:
                Util.Assert(false);
                break;
        }
    }

    public void Start(Vector2 shakeWidth, float dur, float shakeCycle = GameConst.demoDeltaTime) 
    {
        // The width is the full span, centred on zero; a width of 8 gives offsets between -4 and
        // 4.
        _min = new Vector2(-shakeWidth.x / 2.0f, -shakeWidth.y / 2.0f);
        _max = new Vector2(shakeWidth.x / 2.0f, shakeWidth.y / 2.0f);

        _shakeVector = Vector3.zero;

        _shakeCycle = shakeCycle;
        // The first random offset appears only after one cycle; until then the zero vector set
        // above is returned.
        _nextShakeTime = Time.time + _shakeCycle;
        _endTime = Time.time + dur;
    }

    public void Stop()
    {
        // With the end time at 0, GetShakeVector returns zero whenever Time.time is above 0.
        _endTime = 0.0f;
        Util.Assert(Time.time > _endTime);
    }

    public Vector3 GetShakeVector()
    {
        if (Time.time > _endTime)
            return Vector3.zero;

        // Between refreshes the same offset is returned, so each offset lasts about one
        // shakeCycle.
        if (Time.time > _nextShakeTime)
        {
            _shakeVector = new Vector3(Random.Range(_min.x, _max.x), Random.Range(_min.y, _max.y), 0);
            _nextShakeTime = Time.time + _shakeCycle;
        }

        return _shakeVector;
    }
}
