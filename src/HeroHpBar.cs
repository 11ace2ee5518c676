/*
 * Displays hero hp on two sliders and a label. The main slider jumps to the new ratio, while on
 * damage the white slider and the label count down from the old hp over 0.6 s and the bar shakes.
 * SetHp sets the targets and Update animates them each frame; Update must follow Init, which
 * records the rest position the shake offsets from.
 */
using UnityEngine;

public class HeroHpBar
{
	Transform _tr;
	UISlider _hpSlider;
	UISlider _hpWhiteSlider;
	UILabel _hpLabel;
	SinTransition_double _hpBarDamageEffectTransition;
	int _maxHp;
	int _hp;
	Vector3 _originalLocalPos = Vector3.zero;
	Shaker _shaker = new Shaker();

	public HeroHpBar()
	{
	}

	public void Init(Transform hpBarTr)
	{
		_tr = hpBarTr;
		_hpSlider = _tr.GetComponent<UISlider>();
		_hpWhiteSlider = _tr.Find("HpWhite").GetComponent<UISlider>();
		_hpLabel = _tr.Find("Label").GetComponent<UILabel>();

		_hpSlider.value = 0.0f;
		_hpWhiteSlider.value = 0.0f;
		_hpLabel.text = string.Empty;
		
		_originalLocalPos = _tr.localPosition;
	}

	public void SetHp(int newHp, int maxHp)
	{
		int oldHp = _hp;
		_maxHp = maxHp;
		_hp = newHp;

		float prevVal = _hpSlider.value;
		float nextVal = (float)newHp / (float)maxHp;
		// Decided by the slider ratio, not by raw hp: a gain or no change sets both sliders at
		// once and stops any running damage animation.
		if (nextVal >= prevVal) {
			_hpSlider.value = nextVal;
			_hpWhiteSlider.value = nextVal;
			_hpLabel.text = string.Format("{0}/{1}", newHp, maxHp);
			_hpBarDamageEffectTransition = null;
		}
		else {
			_hpSlider.value = nextVal;
			int beginHp = oldHp;
			// A hit during an animation starts from the value shown now: if 80 is falling to 50
			// and a hit at 65 lowers hp to 40, the new animation runs from 65 to 40 rather than
			// jumping back.
			if (_hpBarDamageEffectTransition != null) {
				beginHp = (int)_hpBarDamageEffectTransition.CalcValue(Time.time);
			}
			_hpBarDamageEffectTransition = new SinTransition_double(Time.time, Time.time + 0.6f, beginHp, newHp, Mathf.PI/2.0f);
			_shaker.Start(new Vector2(10.0f, 5.0f), 0.2f, GameConst.demoDeltaTime);
		}
	}

	public void Update()
	{
		if (_hpBarDamageEffectTransition != null) {
			int val = (int)_hpBarDamageEffectTransition.CalcValue(Time.time);
			_hpWhiteSlider.value = (float)val / (float)_maxHp;
			_hpLabel.text = string.Format("{0}/{1}", val, _maxHp);
			if (_hpBarDamageEffectTransition.IsEnd(Time.time)) {
				_hpBarDamageEffectTransition = null;
			}
		}
		_tr.localPosition = _originalLocalPos + _shaker.GetShakeVector();
	}
}
