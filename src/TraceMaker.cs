/*
 * SpriteSub that, starting one period after Init, plays the named effect at the target's local
 * position once each period and copies the target's rotation onto that effect.
 */
using UnityEngine;

public class TraceMaker : SpriteSub
{
	float _tracePeriod;

	float _nextTraceTime;

	string _traceFxName = string.Empty;

	public void Init(Transform tr, string traceFxName, float tracePeriod)
	{
		base.Init(tr);

		_traceFxName = traceFxName;
		_tracePeriod = tracePeriod;

		_nextTraceTime = Time.time + _tracePeriod;
	}

	override public void Uninit()
	{
	}
	
	override public void Update()
	{
		if(Time.time > _nextTraceTime)
		{
			Fx traceFx = MainFrame._fxMgr.Play_LocalPos(
				_traceFxName,
				_tr.localPosition,
				1f);

			traceFx._tr.rotation = _tr.rotation;

			_nextTraceTime = Time.time + _tracePeriod;
		}
	}
}
