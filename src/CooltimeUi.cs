/*
 * Shows a skill's remaining cooldown as a whole-second label over its button, using a clone of a
 * shared template on the battle page. Init creates the clone, Update refreshes it each frame and
 * Uninit destroys it.
 */
using UnityEngine;

public class CooltimeUi
{
	ActiveSkill _skill;
	Transform _cooltimeUiTr;
	float _prevRemainedCooltime;
	static Transform s_cooltimeUiSample = null;

	public CooltimeUi()
	{
	}

	public void Init(Transform skillButtonTr, ActiveSkill skill)
	{
		// The template is looked up and hidden once, on first use, and is then shared by all
		// instances.
		if (s_cooltimeUiSample == null) {
			s_cooltimeUiSample = MainFrame._battle._mainPage._tr.Find("HeroCtrl/Cooltime");
			s_cooltimeUiSample.gameObject.SetActive(false);
		}
		_skill = skill;
		GameObject go = GameObject.Instantiate(s_cooltimeUiSample.gameObject, s_cooltimeUiSample.parent);
		_cooltimeUiTr = go.transform;
		_cooltimeUiTr.position = skillButtonTr.position;
		_prevRemainedCooltime = 0.0f;
		_cooltimeUiTr.gameObject.SetActive(false);
	}

	public void Uninit()
	{
		_skill = null;
		GameObject.Destroy(_cooltimeUiTr.gameObject);
		_cooltimeUiTr = null;
	}

	public void Update()
	{
		float curRemainedCooltime = _skill.GetRemainedCooltime();
		// The label changes only when the value changes. It shows floor plus one, so 2.3 s reads
		// 3, 0.4 s reads 1 and exactly 2.0 s reads 3.
		if (curRemainedCooltime != _prevRemainedCooltime) {
			if (curRemainedCooltime > 0.0f) {
				int floorSec = (int)curRemainedCooltime;
				int remainedSec = floorSec + 1;
				_cooltimeUiTr.Find("Label").GetComponent<UILabel>().text = remainedSec.ToString();
				_cooltimeUiTr.gameObject.SetActive(true);
			}
			else {
				_cooltimeUiTr.gameObject.SetActive(false);
			}
			_prevRemainedCooltime = curRemainedCooltime;
		}
	}
}
