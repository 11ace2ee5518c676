/*
 * Runs a 3, 2, 1 countdown on the common UI, 0.4 s per step in unscaled time, hiding the given
 * objects while it runs and reporting the result through a callback. Start begins it, Update must
 * be called each frame while _isActive holds, and Finish shows the hidden objects again before
 * calling back.
 */
using UnityEngine;
using System.Collections.Generic;

public class CountDown
{
	public bool _isActive;
	Transform _tr;
	public delegate void HandleCountDownFinished(bool success);
	HandleCountDownFinished _finishedCb;
	List<GameObject> _activeOffGoList;

	int _curCnt;
	float _nextCntTime;
	const float kACntDur = 0.4f;

	public CountDown()
	{
	}

	public void Init()
	{
		// Needs MainFrame._commonUi._commonUiTr to be set already, so CommonUi.Init assigns it
		// before calling this.
		_tr = MainFrame._commonUi._commonUiTr.Find("CountDown");
		_tr.gameObject.SetActive(false);
	}

	public void Start(HandleCountDownFinished finishedCb, List<GameObject> activeOffGoList = null)
	{
		_isActive = true;
		_finishedCb = finishedCb;
		_activeOffGoList = activeOffGoList;

		_tr.gameObject.SetActive(true);
		if (_activeOffGoList != null) {
			for (int iIdx = 0; iIdx < _activeOffGoList.Count; iIdx++) {
				_activeOffGoList[iIdx].SetActive(false);
			}
		}

		_curCnt = 3;
		_nextCntTime = Time.unscaledTime + kACntDur;
		_tr.Find("Count").GetComponent<UILabel>().text = _curCnt.ToString();
	}

	void Finish(bool success)
	{
		// _isActive is cleared before the callback runs, so the callback can call Start again.
		_isActive = false;
		_tr.gameObject.SetActive(false);
		if (_activeOffGoList != null) {
			for (int iIdx = 0; iIdx < _activeOffGoList.Count; iIdx++) {
				_activeOffGoList[iIdx].SetActive(true);
			}
		}
		_finishedCb(success);
	}

	public void Update()
	{
		// The label shows 0 for an instant before Finish hides it; the callback fires about 1.2 s
		// after Start.
		if (Time.unscaledTime >= _nextCntTime) {
			_curCnt--;
			_nextCntTime = Time.unscaledTime + kACntDur;
			_tr.Find("Count").GetComponent<UILabel>().text = _curCnt.ToString();
			if (_curCnt == 0) {
				Finish(true);
			}
		}
	}

	public void OnClick(Transform uiButtonTr)
	{
		switch (uiButtonTr.gameObject.name) {
		case "Bn_CancelCountDown":
			Util.Assert(false);
			Finish(false);
			break;
		}
	}
}
