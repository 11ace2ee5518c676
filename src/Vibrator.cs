/*
 * SpriteSub that jitters the target around the local position it had at Init, picking a random
 * offset within the given x and y ranges once per cycle.
 */
using UnityEngine;

public class Vibrator : SpriteSub
{
	float _cycle;
	float _nextVibTime;
	Vector3 _baseLocalPos = Vector3.zero;
	Vector2 _vibMin = Vector2.zero;
	Vector2 _vibMax = Vector2.zero;

	public void Init(Transform tr,
					 Vector2 vibMin,
					 Vector2 vibMax,
					 float cycle)
	{
		base.Init(tr);

		_baseLocalPos = _tr.localPosition;

		_vibMin = vibMin;
		_vibMax = vibMax;
		_cycle = cycle;

		_nextVibTime = Time.time + _cycle;
	}
	
	override public void Uninit()
	{
	}

	override public void Update()
	{
		if(Time.time > _nextVibTime)
		{
			_tr.localPosition =
				_baseLocalPos +
				new Vector3(
					Random.Range(_vibMin.x, _vibMax.x),
					Random.Range(_vibMin.y, _vibMax.y),
					0f);

			// The next time is counted from the previous scheduled time, not from now, so the
			// cycle does not drift.
			_nextVibTime += _cycle;
		}
	}
}
