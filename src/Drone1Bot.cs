/*
 * Steers a hero-team drone that follows its parent hero and attacks nearby monsters. During
 * battle, Update first drops a target that died or drifted past the release range from the parent,
 * then picks a random target from the static left or right lists. It then runs a four-state
 * machine: fly to a random offset by the hero, float around that offset, fly to a spot above the
 * target, and hover there attacking whenever skill 0 is ready. On entering a state, SetState picks
 * the fresh random offsets that state needs.
 */
using System.Collections.Generic;
using UnityEngine;

public class Drone1Bot : Bot
{
	private enum State
	{
		Invalid = -1,
		MoveToHero = 0,
		FloatingOnTheHero = 1,
		MoveToTarget = 2,
		AttackTarget = 3
	}

	private const float _droneMoveSpeed = 2000f;

	private const float _atkFlinchY = 15f;

	private const float _atkFlinchDur = 0.1f;

	/// <summary>
	/// Candidate targets shared by every Drone1Bot; this class only reads them.
	/// </summary>
	public static List<Character> _leftSideTargetRangeMonsters = new List<Character>();

	public static List<Character> _rightSideTargetRangeMonsters = new List<Character>();

	private Flyer _self;

	private Character _parent;

	/// <summary>
	/// Instance id of the current target; 0 means none.
	/// </summary>
	public int _targetInstId;

	private State _state = State.Invalid;

	private Vector3 _relativePosFromHero = Vector3.zero;

	private Vector3 _relativePosFromTarget = Vector3.zero;

	private SinTransition_float _atkFlinchYTrans = new SinTransition_float(0f, 0f, 0f, 0f, Mathf.PI / 2f);

	private SinTransition_Vector3 _floatingMoveTrans = new SinTransition_Vector3(0f, 0f, Vector3.zero, Vector3.zero, Mathf.PI / 2f);

	/// <summary>
	/// With a 600-unit hero attack range, the target range is 180 units and the release range is
	/// 240.
	/// </summary>
	public static float GetTargetRange()
	{
		return Config._heroAtkRange * 0.3f;
	}

	public static float GetTargetReleaseRange()
	{
		return Config._heroAtkRange * 0.4f;
	}

	public void Init(Character self)
	{
		Util.Assert(self.GetDamageableEntityType() == DamageableEntity.Type.Flyer);
		Util.Assert(self.GetTeam() == Team.Hero);
		Util.Assert(self._parentCharacter != null && self._parentCharacter.IsHero());
		_self = self as Flyer;
		_parent = _self._parentCharacter;
		SetState(State.MoveToHero);
	}

	public override void Uninit()
	{
	}

	public override void Update()
	{
		if (_self.IsDead() || _self._parentCharacter.IsDead())
		{
			return;
		}
		if (MainFrame._state == MainFrame.State.Battle)
		{
			if (_targetInstId != 0)
			{
				if (MainFrame._battleObjMgr.IsCharacterDead(_targetInstId))
				{
					_targetInstId = 0;
				}
				else
				{
					Character target = MainFrame._battleObjMgr.GetCharacter(_targetInstId);
					// The target is released when its body center is farther from the parent's
					// than the release range plus its body radius, for example 240 + 40 = 280
					// units.
					if ((target.GetBodyCenterLocalPos() - _parent.GetBodyCenterLocalPos()).magnitude > GetTargetReleaseRange() + target._bodyRadius)
					{
						_targetInstId = 0;
					}
				}
				// Losing a target sends the drone back toward the hero with a new random offset,
				// though a new target may still be chosen below in the same frame.
				if (_targetInstId == 0)
				{
					SetState(State.MoveToHero);
				}
			}
			if (_targetInstId == 0)
			{
				// A drone to the right of its hero prefers the right list and otherwise the left,
				// falling back to the other side when the preferred list is empty.
				if (_parent._tr.localPosition.x < _self._tr.localPosition.x)
				{
					if (_rightSideTargetRangeMonsters.Count > 0)
					{
						_targetInstId = _rightSideTargetRangeMonsters[Util.RandomIntMaxInclusive(0, _rightSideTargetRangeMonsters.Count - 1)]._instanceId;
					}
					else if (_leftSideTargetRangeMonsters.Count > 0)
					{
						_targetInstId = _leftSideTargetRangeMonsters[Util.RandomIntMaxInclusive(0, _leftSideTargetRangeMonsters.Count - 1)]._instanceId;
					}
				}
				else if (_leftSideTargetRangeMonsters.Count > 0)
				{
					_targetInstId = _leftSideTargetRangeMonsters[Util.RandomIntMaxInclusive(0, _leftSideTargetRangeMonsters.Count - 1)]._instanceId;
				}
				else if (_rightSideTargetRangeMonsters.Count > 0)
				{
					_targetInstId = _rightSideTargetRangeMonsters[Util.RandomIntMaxInclusive(0, _rightSideTargetRangeMonsters.Count - 1)]._instanceId;
				}
				if (_targetInstId != 0)
				{
					SetState(State.MoveToTarget);
				}
			}
		}
		// The state machine runs even outside battle, where targets are not re-evaluated.
		switch (_state)
		{
		case State.MoveToHero:
		{
			Vector3 localPosition = _self._tr.localPosition;
			Vector3 heroPos = _parent._tr.localPosition;
			Vector3 destPos = heroPos + _relativePosFromHero;
			Vector3 toDest = destPos - localPosition;
			float moveDist = _droneMoveSpeed * Time.deltaTime;
			// Snaps to the destination when this frame's step at 2000 units per second would reach
			// it, for example within about 33 units at 60 fps.
			if (toDest.magnitude <= moveDist)
			{
				_self._tr.localPosition = destPos;
				SetState(State.FloatingOnTheHero);
			}
			else
			{
				_self._tr.localPosition = localPosition + toDest.normalized * moveDist;
			}
			break;
		}
		case State.FloatingOnTheHero:
		{
			Vector3 floatingOffset = _floatingMoveTrans.CalcValue(Time.time);
			Vector3 heroPos = _parent._tr.localPosition;
			// Tracks the hero's current position each frame while the transition adds a drift
			// toward a random offset. When the drift ends, a new one starts from the current
			// offset, so the motion stays continuous.
			_self._tr.localPosition = heroPos + _relativePosFromHero + floatingOffset;
			if (_floatingMoveTrans.IsEnd(Time.time))
			{
				_floatingMoveTrans.Reset(Time.time, Time.time + DroneUtil.kFloatingCycle, floatingOffset, DroneUtil.RandFloatingTargetPos(), Mathf.PI / 2f);
			}
			break;
		}
		case State.MoveToTarget:
		{
			Character target = MainFrame._battleObjMgr.GetCharacter(_targetInstId);
			Vector3 localPosition = _self._tr.localPosition;
			Vector3 targetPos = target._tr.localPosition;
			Vector3 destPos = targetPos + _relativePosFromTarget;
			Vector3 toDest = destPos - localPosition;
			float moveDist = _droneMoveSpeed * Time.deltaTime;
			if (toDest.magnitude <= moveDist)
			{
				_self._tr.localPosition = destPos;
				SetState(State.AttackTarget);
			}
			else
			{
				_self._tr.localPosition = localPosition + toDest.normalized * moveDist;
			}
			break;
		}
		case State.AttackTarget:
		{
			Character target = MainFrame._battleObjMgr.GetCharacter(_targetInstId);
			Vector3 localPosition = target._tr.localPosition + _relativePosFromTarget;
			// Attacking takes two steps. When idle with skill 0 ready, the drone starts a
			// 0.1-second y-offset transition from 0 toward 15, and only when that ends does it
			// call Attack(0). The assert checks that readiness still holds.
			if (!_atkFlinchYTrans._isRunning)
			{
				if (_self._curSkill == null && _self._skillList[0].IsCooltimeFinished())
				{
					_atkFlinchYTrans.Reset(Time.time, Time.time + _atkFlinchDur, 0f, _atkFlinchY, Mathf.PI);
					_atkFlinchYTrans._isRunning = true;
				}
			}
			else
			{
				localPosition.y += _atkFlinchYTrans.CalcValue(Time.time);
				if (_atkFlinchYTrans.IsEnd(Time.time))
				{
					Util.Assert(_self._curSkill == null && _self._skillList[0].IsCooltimeFinished());
					_self.Attack(0);
					_atkFlinchYTrans._isRunning = false;
				}
			}
			// The position is rebuilt from the target each frame, so the drone follows a moving
			// target.
			_self._tr.localPosition = localPosition;
			break;
		}
		}
	}

	private Vector3 RandRelativePosFromTarget()
	{
		Character target = MainFrame._battleObjMgr.GetCharacter(_targetInstId);
		if (target == null)
		{
			Util.Assert(false);
			return Vector3.zero;
		}
		float halfWidth = target._bodyWidth / 2f;
		// The offset lands within the target's half width horizontally and 50 to 100 units above
		// its body height.
		return new Vector3(Random.Range(-halfWidth, halfWidth), target._bodyHeight + 50f + Random.Range(0f, 50f), 0f);
	}

	private void SetState(State newState)
	{
		switch (newState)
		{
		case State.MoveToHero:
			_relativePosFromHero = DroneUtil.RandDrone1RelativePosFromHero();
			break;
		case State.FloatingOnTheHero:
			_floatingMoveTrans.Reset(Time.time, Time.time + DroneUtil.kFloatingCycle, Vector3.zero, DroneUtil.RandFloatingTargetPos(), Mathf.PI / 2f);
			break;
		case State.MoveToTarget:
			_relativePosFromTarget = RandRelativePosFromTarget();
			break;
		case State.AttackTarget:
			// Clearing the flag makes the first attack frame start a fresh flinch rather than
			// resume an old one.
			_atkFlinchYTrans._isRunning = false;
			break;
		}
		_state = newState;
	}
}
