/*
 * Turns on-screen buttons, or keyboard keys on desktop devices, into hero actions. Init finds the
 * HeroCtrl UI under the battle main page, always registers Left, Right and Jump, and registers A,
 * B and C only when their skills are unlocked, each with a cooldown display. Update first
 * refreshes the cooldown displays. Then, while the hero is alive, it records each button's pressed
 * state and press time, and uses them to jump, cast one skill and move.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroController
{
	/// <summary>
	/// These values index _hero._skillList; slot 0 has no button.
	/// </summary>
	public enum HeroSkillIdx
	{
		ButtonA = 1,
		ButtonB = 2,
		ButtonC = 3,
	}

	private class Button
	{
		public enum Type
		{
			None = -1,

			Left,
			Right,
			Jump,
			A,
			B,
			C,

			Cnt
		}

		public Type _type = Type.None;
		public KeyCode _desktopKeyCode;	//테스트용 키보드 코드.
		public GameObject _go = null;
		public BoxCollider _boxCollider = null;
		/// <summary>
		/// _isTouching is the current state, and _touchTime is the time the latest press began.
		/// </summary>
		public bool _isTouching = false;
		public float _touchTime = 0;

		public Button(Type type, KeyCode desktopKeyCode, GameObject go)
		{
			_type = type;
			_desktopKeyCode = desktopKeyCode;
			_go = go;
			_boxCollider = _go.GetComponent<BoxCollider>();
		}
	}

	private Walker _hero = null;
	private List<Button> _buttonList = new List<Button>();
	private Dictionary<Button.Type, Button> _buttonDict = new Dictionary<Button.Type, Button>();
	private List<CooltimeUi> _cooltimeUiList = new List<CooltimeUi>();
	/// <summary>
	/// A jump is tried only for a press that began after the last successful jump, so holding the
	/// button does not jump again.
	/// </summary>
	private float _lastJumpTime = 0;

	public HeroController()
	{
	}

	public void Init(Walker hero)
	{
		_hero = hero;

		var ctrlTr = MainFrame._battle._mainPage._tr.Find("HeroCtrl");
		ctrlTr.gameObject.SetActive(true);

		{
			var cooltimeTr = ctrlTr.Find("Cooltime");
			cooltimeTr.gameObject.SetActive(false);
		}

		{
			var leftBnTr = ctrlTr.Find("Bn_Left");
			var leftBn = new Button(Button.Type.Left, KeyCode.LeftArrow, leftBnTr.gameObject);
			_buttonList.Add(leftBn);
			_buttonDict.Add(Button.Type.Left, leftBn);
		}

		{
			var rightBnTr = ctrlTr.Find("Bn_Right");
			var rightBn = new Button(Button.Type.Right, KeyCode.RightArrow, rightBnTr.gameObject);
			_buttonList.Add(rightBn);
			_buttonDict.Add(Button.Type.Right, rightBn);
		}

		{
			var jBnTr = ctrlTr.Find("Bn_J");
			var jBn = new Button(Button.Type.Jump, KeyCode.Space, jBnTr.gameObject);
			_buttonList.Add(jBn);
			_buttonDict.Add(Button.Type.Jump, jBn);
		}

		{
			var aBnTr = ctrlTr.Find("Bn_A");
			// The index must match HeroSkillIdx.ButtonA, which Update uses to look up the same
			// skill.
			const int ASkillIdx = 1;
			const int ASkillId = 1021;
			if (Unlock.IsSkillUnlocked(ASkillId))
			{
				aBnTr.gameObject.SetActive(true);
				var aBn = new Button(Button.Type.A, KeyCode.Q, aBnTr.gameObject);
				_buttonList.Add(aBn);
				_buttonDict.Add(Button.Type.A, aBn);

				var cUi = new CooltimeUi();
				cUi.Init(aBnTr, _hero._skillList[ASkillIdx]);
				_cooltimeUiList.Add(cUi);
			}
			else
			{
				aBnTr.gameObject.SetActive(false);
			}
		}
		
		{
			var bBnTr = ctrlTr.Find("Bn_B");
			const int BSkillIdx = 2;
			const int BSkillId = 1022;
			if (Unlock.IsSkillUnlocked(BSkillId))
			{
				bBnTr.gameObject.SetActive(true);
				var bBn = new Button(Button.Type.B, KeyCode.W, bBnTr.gameObject);
				_buttonList.Add(bBn);
				_buttonDict.Add(Button.Type.B, bBn);

				var cUi = new CooltimeUi();
				cUi.Init(bBnTr, _hero._skillList[BSkillIdx]);
				_cooltimeUiList.Add(cUi);
			}
			else
			{
				bBnTr.gameObject.SetActive(false);
			}
		}

		{
			var cBnTr = ctrlTr.Find("Bn_C");
			const int CSkillIdx = 3;
			const int CSkillId = 1023;
			if (Unlock.IsSkillUnlocked(CSkillId))
			{
				cBnTr.gameObject.SetActive(true);
				var cBn = new Button(Button.Type.C, KeyCode.E, cBnTr.gameObject);
				_buttonList.Add(cBn);
				_buttonDict.Add(Button.Type.C, cBn);

				var cUi = new CooltimeUi();
				cUi.Init(cBnTr, _hero._skillList[CSkillIdx]);
				_cooltimeUiList.Add(cUi);
			}
			else
			{
				cBnTr.gameObject.SetActive(false);
			}
		}

		{
			var eqItemBnTr = ctrlTr.Find("Bn_Item");
			eqItemBnTr.gameObject.SetActive(false);
		}
	}

	public void Uninit()
	{
		_hero = null;
		_buttonList.Clear();
		_buttonDict.Clear();

		for (var i = 0; i < _cooltimeUiList.Count; ++i)
			_cooltimeUiList[i].Uninit();
		_cooltimeUiList.Clear();
	}

	public void Update()
	{
		for (var i = 0; i < _cooltimeUiList.Count; ++i)
			_cooltimeUiList[i].Update();
		
		if (_hero.IsDead())
			return;

		for (var i = 0; i < _buttonList.Count; ++i)
		{
			var button = _buttonList[i];
			var isTouching = false;

			// Desktop devices read the keyboard key; every other device type checks for a touch on
			// the button's collider.
			if (SystemInfo.deviceType == DeviceType.Desktop)
			{
				isTouching = Input.GetKey(button._desktopKeyCode);
			}
			else
			{
				isTouching = Util.IsTouching(button._boxCollider);
			}

			// The press time changes only when a press begins, not while a button is held.
			if (isTouching != button._isTouching)
			{
				if (isTouching)
					button._touchTime = Time.time;

				button._isTouching = isTouching;
			}
		}

		// For the first second of battle, jump and skill input are ignored, but movement still
		// works.
		if (Time.time - MainFrame._battle._battleStartTime > 1f)
		{
			if (_buttonDict[Button.Type.Jump]._isTouching && _buttonDict[Button.Type.Jump]._touchTime > _lastJumpTime)
			{
				var jumped = _hero.Jump(false);

				if (jumped)
					_lastJumpTime = Time.time;
			}

			// Only when no skill is running. A is checked before B and B before C, so at most one
			// skill starts per frame.
			if (_hero._curSkill == null)
			{
				if (_buttonDict.ContainsKey(Button.Type.A) && _buttonDict[Button.Type.A]._isTouching && _hero._skillList[(int)HeroSkillIdx.ButtonA].IsCooltimeFinished())
				{
					_hero.Attack((int)HeroSkillIdx.ButtonA);
				}
				else if (_buttonDict.ContainsKey(Button.Type.B) && _buttonDict[Button.Type.B]._isTouching && _hero._skillList[(int)HeroSkillIdx.ButtonB].IsCooltimeFinished())
				{
					_hero.Attack((int)HeroSkillIdx.ButtonB);
				}
				else if (_buttonDict.ContainsKey(Button.Type.C) && _buttonDict[Button.Type.C]._isTouching && _hero._skillList[(int)HeroSkillIdx.ButtonC].IsCooltimeFinished())
				{
					_hero.Attack((int)HeroSkillIdx.ButtonC);
				}
			}
		}

		{
			var hDir = 0f;

			// When both are held, the one pressed last wins; for example, Left pressed at 2.0 and
			// Right at 2.3 gives 1. When neither is held, 0 is still passed to Move.
			if (_buttonDict[Button.Type.Left]._isTouching && _buttonDict[Button.Type.Right]._isTouching)
			{
				if (_buttonDict[Button.Type.Left]._touchTime > _buttonDict[Button.Type.Right]._touchTime)
					hDir = -1f;
				else
					hDir = 1f;
			}
			else if (_buttonDict[Button.Type.Left]._isTouching)
			{
				hDir = -1;
			}
			else if (_buttonDict[Button.Type.Right]._isTouching)
			{
				hDir = 1f;
			}

			_hero.Move(hDir, true, false);
		}
	}
}
