/*
 * Per-frame sprite behaviours built on the abstract SpriteSub base, which stores the target
 * transform: Rotator spins it about the z axis and ScaleCirculator moves its scale along a sine
 * curve. Init must run before Update, and Uninit resets the rotation or scale that the behaviour
 * changed.
 */
using UnityEngine;

public class Rotator : SpriteSub
{
	float _velocity;

	float _rot = 0f;

	public void Init(Transform tr,
					 float initialRot, // degree
					 float velocity) // degree/sec
	{
		base.Init(tr);

		_rot = initialRot;
		_velocity = velocity;
	}

	override public void Uninit()
	{
		_tr.rotation = Quaternion.identity;
	}

	override public void Update()
	{
		// The rotation is applied before it advances, so the first frame shows initialRot exactly.
		_tr.rotation = Quaternion.AngleAxis(_rot, Vector3.forward);
		_rot += _velocity * Time.deltaTime;
	}
}

public class ScaleCirculator : SpriteSub
{
	float _startScale;
	float _endScale;

	float _sinMax;

	float _dur;
	bool _loop;

	float _startTime;

	bool _finished = false;

	float _xSign = 1f;

	public void Init(Transform tr,
					 float startScale,
					 float endScale,
					 float sinMax, // sin(X), X will change from 0 to sinMax
					 float dur,
					 bool loop)
	{
		base.Init(tr);

		_startScale = startScale;
		_endScale = endScale;

		_sinMax = sinMax;

		_dur = dur;
		_loop = loop;

		_startTime = Time.time;

		// The sign of the starting x scale is kept, so a mirrored sprite stays mirrored.
		_xSign = (_tr.localScale.x > 0f) ? 1f : -1f;
	}

	override public void Uninit()
	{
		_tr.localScale = Vector3.one;
	}

	override public void Update()
	{
		if(_finished)
		{
			return;
		}

		float elapsedDur = Time.time - _startTime;
		// Example: dur 2 and 5 s elapsed give a ratio of 0.5 when looping; without looping the
		// ratio clamps at 1, which then ends the effect.
		float durRatio =
			(_loop == true) ?
				(elapsedDur % _dur) / _dur :
				Mathf.Min((elapsedDur / _dur), 1f);
		float sinVal = Mathf.Sin(_sinMax * durRatio);
		float scale = _startScale + (_endScale - _startScale) * sinVal;

		_tr.localScale = new Vector3(scale * _xSign, scale, 1f);

		if(!_loop && (durRatio == 1f))
		{
			_finished = true;
		}
	}
}

public abstract class SpriteSub
{
	public Transform _tr;

	virtual public void Init(Transform tr)
	{
		_tr = tr;
	}

	abstract public void Uninit();
	abstract public void Update();
}
