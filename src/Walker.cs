/*
 * Character that walks, jumps, falls and lands on the tile map. UpdateMove runs each frame. It
 * handles stiffness expiry first, then horizontal motion from knockback, skill movement or
 * walking, clamped between solid tiles. After that it applies vertical motion under gravity,
 * clamped between the ceiling and the highest floor under the body, where jump tiles launch the
 * walker again. Move, Jump, Setknockback and SetStiff only change state. The position changes in
 * the next UpdateMove. PlayProperBasicAni picks Jump, Run or Idle, except while a skill,
 * stiffness, knockback or death takes priority.
 */
using System.Collections.Generic;
using UnityEngine;

public class Walker : Character
{
	public override DamageableEntity.Type GetDamageableEntityType()
	{
		return DamageableEntity.Type.Walker;
	}

	/// <summary>
	/// These copy the vertical state at the start of UpdateMove, so that other code can compare it
	/// with the values after this frame's movement.
	/// </summary>
	public bool _updateBeginIsMidAir = false;
	public float _updateBeginYVelocity = 0f;

	/// <summary>
	/// float.MinValue means no apex has been recorded yet. The jump step stores the y value of the
	/// first falling frame in which the vertical speed is exactly zero.
	/// </summary>
	public float _updateBeginJumpHighestY = float.MinValue;
	public float _jumpHighestY = float.MinValue;

	public bool _isMidair = false;
	public float _yVelocity = 0f;

	public bool _isStepOnMonsterJump = false;

	/// <summary>
	/// This is the absolute Time.time at which stiffness ends, and 0 means no stiffness is pending.
	/// </summary>
	private float _stiffTime = 0f;

	/// <summary>
	/// A non-null transition drives x over time. Knockback, skill movement and walking are asserted
	/// never to overlap.
	/// </summary>
	private SinTransition_float _knockbackTransition;
	public SinTransition_float _skillMoveXTransition;

	public override bool IsWalkerMidAirDropping()
	{
		if (_isMidair == true && _yVelocity < 0f)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Moving against the facing direction halves the speed. For example, a base of 120 gives 60,
	/// while standing or moving forward keeps 120.
	/// </summary>
	public override float CalcFinalMoveVelocity()
	{
		float applyingMoveVelocity = base.CalcFinalMoveVelocity();

		// MoveDir과 _charDir이 서로 다르면 역주행이므로 속도를 미친듯이 느리게 하여 구멍이라도 파라는 듯한 느낌을, 겉으로 보기에 자연스럽게 연출한다.
		if (_moveDir != 0f && _moveDir != _charDir)
		{
			applyingMoveVelocity *= 0.5f;
		}

		return applyingMoveVelocity;
	}

	private Vector3 _moveDirBeginLocalPos = Vector3.zero;
	private Vector3 _jumpBeginLocalPos = Vector3.zero;

	public override void Init(string chId, int lv, Team team, int monsterSpawnPhaseNo, Character.MonsterGrade monsterGrade, Vector3 spawnLocalPos, bool isHero, List<EqItemId> eqItemIdList, Character parent = null)
	{
		base.Init(chId, lv, team, monsterSpawnPhaseNo, monsterGrade, spawnLocalPos, isHero, eqItemIdList, parent);

		// ClearJump_ puts the walker in the air with zero speed, so the first UpdateMove drops it
		// onto the floor below the spawn point.
		ClearJump_();

		PlayProperBasicAni();

		_prevMoveDir = _moveDir;
		// Init also records where the current move direction began. UpdateMove updates this
		// whenever the direction changes.
		_moveDirBeginLocalPos = _tr.localPosition;
	}

	protected override void UpdateMove()
	{
		_updateBeginIsMidAir = _isMidair;
		_updateBeginYVelocity = _yVelocity;

		_updateBeginJumpHighestY = _jumpHighestY;

		// stiff 처리
		if (IsAlive())
		{
			// Expiry is seen here only once, because _stiffTime is then set back to 0. That lets
			// the basic animation resume after the Stiff animation.
			if (_stiffTime != 0f && !IsStiff()) // stiff time이 만료됨
			{
				_stiffTime = 0f;
				Util.Assert(IsStiff() == false);
				PlayProperBasicAni();
			}
		}

		// knockback 처리
		if (IsAlive())
		{
			// Horizontal movement runs only when one of the three sources is active. The else
			// branch below therefore asserts.
			if (_moveDir != 0 || _knockbackTransition != null || _skillMoveXTransition != null)
			{
				Vector3 newLocalPos = _tr.localPosition;

				int tileIdx_x = Util.GetTileIdx(newLocalPos.x);
				int tileIdx_y = Util.GetTileIdx(newLocalPos.y);

				float halfBodyWidth = _bodyWidth / 2f;

				// The x range stays between the nearest solid tiles to the left and right of the
				// current tile, with half the body width and 1 unit of margin. For example, a
				// right wall whose left bound is at 320, with a body 40 wide, limits x to 299.
				float clampedMinX = -float.MaxValue;
				float clampedMaxX = float.MaxValue;

				Tile tile = MainFrame._battleObjMgr._map.FindFirstMeetTile((int)Tile.Property.Solid, tileIdx_x, tileIdx_y, Dir.Left);
				if (tile != null)
				{
					clampedMinX = tile.GetBound(Dir.Right) + halfBodyWidth + 1f;
				}

				tile = MainFrame._battleObjMgr._map.FindFirstMeetTile((int)Tile.Property.Solid, tileIdx_x, tileIdx_y, Dir.Right);
				if (tile != null)
				{
					clampedMaxX = tile.GetBound(Dir.Left) - halfBodyWidth - 1f;
				}

				Vector3 appliedLocalPos = newLocalPos;
				bool isTileChanged = false;

				// knockback
				if (_knockbackTransition != null)
				{
					Util.Assert(_skillMoveXTransition == null);
					Util.Assert(_moveDir == 0);

					float curTime = Time.time;
					float newX = _knockbackTransition.CalcValue(curTime);

					appliedLocalPos.x = Util.MinMax(clampedMinX, newX, clampedMaxX);
					// If the value was clamped, the walker touched a wall, and its bot, if any, is
					// told.
					if (appliedLocalPos.x != newX && _bot != null)
					{
						_bot.HandleHorSolidTileTouch();
					}

					if (_knockbackTransition.IsEnd(curTime) == true)
					{
						_knockbackTransition = null;
						// When a transition ends, the ground under the new position is checked
						// again below.
						isTileChanged = true;

						PlayProperBasicAni();
					}
				}
				else if (_skillMoveXTransition != null)
				{
					Util.Assert(_knockbackTransition == null);
					Util.Assert(_moveDir == 0);

					float curTime = Time.time;
					float newX = _skillMoveXTransition.CalcValue(curTime);

					appliedLocalPos.x = Util.MinMax(clampedMinX, newX, clampedMaxX);
					if (appliedLocalPos.x != newX && _bot != null)
					{
						_bot.HandleHorSolidTileTouch();
					}

					if (_skillMoveXTransition.IsEnd(curTime) == true)
					{
						_skillMoveXTransition = null;
						isTileChanged = true;
					}
				}
				else if (_moveDir != 0)
				{
					// This is the distance for this frame: speed times delta time, signed by the
					// move direction.
					float addedX = newLocalPos.x + (CalcFinalMoveVelocity() * Time.deltaTime) * _moveDir;

					appliedLocalPos.x = Util.MinMax(clampedMinX, addedX, clampedMaxX);
					if (appliedLocalPos.x != addedX && _bot != null)
					{
						_bot.HandleHorSolidTileTouch();
					}

					// The trailing edge of the body is compared before and after the move. Only
					// when it enters a new tile column is the ground under the body checked again.
					if (Util.GetTileIdx(appliedLocalPos.x + (_moveDir == 1 ? -halfBodyWidth : halfBodyWidth)) != Util.GetTileIdx(newLocalPos.x + (_moveDir == 1 ? -halfBodyWidth : halfBodyWidth)))
					{
						isTileChanged = true;
					}
				}
				else
				{
					Util.Assert(false);
				}

				_tr.localPosition = appliedLocalPos;

				// Once on the ground, a jump tile in the walker's row under any column of the body
				// launches it. Otherwise ClearJump_ makes it fall, so walking off a ledge drops
				// it, while on solid floor the jump step below lands it again in the same frame.
				if (isTileChanged == true && _isMidair == false)
				{
					bool hasJumpTile = false;
					int xfmTileIdxMin = Util.GetTileIdx(appliedLocalPos.x - halfBodyWidth);
					int xfmTileIdxMax = Util.GetTileIdx(appliedLocalPos.x + halfBodyWidth);

					Util.Assert(xfmTileIdxMin <= xfmTileIdxMax);
					for (int loopTileIdx_x = xfmTileIdxMin; loopTileIdx_x <= xfmTileIdxMax; ++loopTileIdx_x)
					{
						if (MainFrame._battleObjMgr._map.GetTileType(loopTileIdx_x, tileIdx_y) == Tile.Type.Jump)
						{
							hasJumpTile = true;
							break;
						}
					}

					if (hasJumpTile == true)
					{
						Jump_(Config._schanzeJumpVelocity, false);
					}
					else
					{
						ClearJump_();
					}

					PlayProperBasicAni();
				}
			}
		}

		// jump 처리
		if (_isMidair == true)
		{
			Vector3 newLocalPos = _tr.localPosition;

			float topBoundOfTopTile = float.MaxValue;
			float topBoundOfBtmTiles = float.MinValue;

			int tileIdx_x = Util.GetTileIdx(newLocalPos.x);
			int tileIdx_y = Util.GetTileIdx(newLocalPos.y);

			// The ceiling is the nearest solid tile above. Its bottom bound is lowered by the body
			// height, so the head stops at the ceiling rather than the feet.
			Tile tile = MainFrame._battleObjMgr._map.FindFirstMeetTile((int)Tile.Property.Solid, tileIdx_x, tileIdx_y, Dir.Up);
			if (tile != null)
			{
				topBoundOfTopTile = tile.GetBound(Dir.Down);
				// 압착 처리
				{
					topBoundOfTopTile -= _bodyHeight;
				}
			}

			int xfmTileIdxMin = Util.GetTileIdx(newLocalPos.x - (_bodyWidth / 2f));
			int xfmTileIdxMax = Util.GetTileIdx(newLocalPos.x + (_bodyWidth / 2f));

			Util.Assert(xfmTileIdxMin <= xfmTileIdxMax);
			// The floor is the highest top bound among meetable tiles below each column the body
			// overlaps. A body that spans a ledge therefore stands on the higher side.
			for (int loopTileIdx_x = xfmTileIdxMin; loopTileIdx_x <= xfmTileIdxMax; ++loopTileIdx_x)
			{
				Tile btmTile = MainFrame._battleObjMgr._map.FindFirstMeetTile((int)Tile.Property.Meetable, loopTileIdx_x, tileIdx_y, Dir.Down);
				if (btmTile != null)
				{
					topBoundOfBtmTiles = Mathf.Max(btmTile.GetBound(Dir.Up), topBoundOfBtmTiles);
				}
			}

			Vector3 appliedLocalPos = newLocalPos;
			// While rising, y is clamped to the ceiling, and hitting it sets the speed to zero.
			// While falling, y is clamped to the floor.
			if (_yVelocity > 0)
			{
				appliedLocalPos.y = Mathf.Min(appliedLocalPos.y + _yVelocity * Time.deltaTime, topBoundOfTopTile);
				if (appliedLocalPos.y == topBoundOfTopTile)
				{
					_yVelocity = 0;
				}
			}
			else
			{
				appliedLocalPos.y = Mathf.Max(appliedLocalPos.y + _yVelocity * Time.deltaTime, topBoundOfBtmTiles);
			}

			_tr.localPosition = appliedLocalPos;

			bool playLandingFx = false;
			if (appliedLocalPos.y > topBoundOfBtmTiles)
			{
				// Rising speed is clamped at 0, so the top of the arc has one frame with a speed
				// of exactly zero. That frame records _jumpHighestY before gravity turns the speed
				// negative.
				if (_yVelocity > 0)
				{
					_yVelocity -= Config._gravityAcc * Time.deltaTime;
					_yVelocity = Mathf.Max(_yVelocity, 0f);
				}
				else
				{
					if (_yVelocity == 0f)
					{
						_jumpHighestY = appliedLocalPos.y;
					}

					_yVelocity -= Config._gravityAcc * Time.deltaTime;
				}
			}
			else if (IsAlive())
			{
				bool hasJumpTile = false;
				int btmTileIdx_y = Util.GetTileIdx(appliedLocalPos.y);

				int xfmTileIdxMin2 = Util.GetTileIdx(newLocalPos.x - (_bodyWidth / 2f));
				int xfmTileIdxMax2 = Util.GetTileIdx(newLocalPos.x + (_bodyWidth / 2f));

				Util.Assert(xfmTileIdxMin2 <= xfmTileIdxMax2);
				for (int loopTileIdx_x = xfmTileIdxMin2; loopTileIdx_x <= xfmTileIdxMax2; ++loopTileIdx_x)
				{
					if (MainFrame._battleObjMgr._map.GetTileType(loopTileIdx_x, btmTileIdx_y) == Tile.Type.Jump)
					{
						hasJumpTile = true;
						break;
					}
				}

				if (hasJumpTile == true)
				{
					Jump_(Config._schanzeJumpVelocity, false);
				}
				else
				{
					// Landed
					{
						_isMidair = false;
						PlayProperBasicAni();

						// The landing effect plays only after a real fall. A walker that was set
						// down with zero speed, as after ClearJump_ on flat ground, plays no
						// landing effect.
						if (_yVelocity < 0)
						{
							playLandingFx = true;
						}

						_yVelocity = 0f;
					}
				}
			}
			else
			{
				// A dead walker that reaches the floor only stops being in the air. It plays no
				// animation and no landing handling.
				_isMidair = false;
			}

			if (playLandingFx == true)
			{
				_eqItemMgr.HandleLanding();
			}
		}

		if (IsHero() == true)
		{
			// The hero's final position for this frame is copied to the shared hero position
			// transform.
			MainFrame._battleObjMgr._heroPosBaseInfoTr.localPosition = _tr.localPosition;
		}

		// This marks where the current move direction began. It is checked after all movement, so
		// the recorded point is this frame's final position.
		if (_moveDir != _prevMoveDir)
		{
			Vector3 newLocalPos = _tr.localPosition;

			_prevMoveDir = _moveDir;
			_moveDirBeginLocalPos = newLocalPos;
		}
	}

	/// <summary>
	/// A dead walker, or one with an active skill, stiffness or knockback, keeps its current
	/// animation. Otherwise being in the air beats running, and running beats idling.
	/// </summary>
	protected override void PlayProperBasicAni()
	{
		if (IsDead()) return;

		if (_curSkill != null) return;

		if (IsStiff()) return;
		if (IsKnockback()) return;

		if (_isMidair == true)
		{
			_aniMgr.Play("Jump", false, 1f);
		}
		else if (_moveDir != 0)
		{
			// Run animation speed follows the move speed multiplier but is capped at
			// kRunAniPlaySpeedMax.
			_aniMgr.Play("Run", true, Mathf.Min(CalcMoveVelocityMul(), kRunAniPlaySpeedMax));
		}
		else
		{
			_aniMgr.Play("Idle", true, _actionSpeedRate);
		}
	}

	public override bool IsStiff()
	{
		return _stiffTime > Time.time;
	}

	public override bool IsKnockback()
	{
		return _knockbackTransition != null;
	}

	public override bool IsSkillMove()
	{
		return _skillMoveXTransition != null;
	}

	private float _prevMoveDir = 0f;
	private float _beSteppedMoveDirFixTime = 0f;

	/// <summary>
	/// This returns false when the move is refused by stiffness, knockback, skill movement, the
	/// lock set after being stepped on, or a skill on the ground. A skill in mid-air still allows
	/// steering. It returns true otherwise, even when nothing changes.
	/// </summary>
	public bool Move(float newMoveDir, bool syncCharDir, bool ignoreSkillActiveCheck = false)
	{
		Util.Assert(newMoveDir == 0 || newMoveDir == 1 || newMoveDir == -1);

		if (IsStiff() || IsKnockback())
		{
			return false;
		}

		if (IsSkillMove())
		{
			return false;
		}

		// After HandleBeStepped, the direction it chose holds until that time.
		if (_beSteppedMoveDirFixTime >= Time.time)
		{
			return false;
		}

		if (ignoreSkillActiveCheck == false && _curSkill != null)
		{
			if (_isMidair == false)
			{
				return false;
			}
		}

		if (syncCharDir == true && newMoveDir != 0)
		{
			SetCharDir(newMoveDir);
		}

		if (newMoveDir != _moveDir)
		{
			_moveDir = newMoveDir;
			PlayProperBasicAni();
		}

		return true;
	}

	/// <summary>
	/// A walker with zero jump speed can never jump.
	/// </summary>
	public bool CanJump()
	{
		return _jumpVelocity > 0;
	}

	public bool Jump(bool isStepOnMonsterJump = false)
	{
		if (IsStiff() || IsKnockback())
		{
			return false;
		}

		// A jump in mid-air, unless it comes from stepping on a monster, needs two things. The
		// current vertical speed must be below the jump speed, and the jump-add item must have
		// uses left. Each such jump uses one and plays the LeafJump effect.
		if (isStepOnMonsterJump == false && _isMidair == true)
		{
			if (_yVelocity >= _jumpVelocity)
			{
				return false;
			}
			else if (_eqItemMgr.GetJumpAddItem() == null || _eqItemMgr.GetJumpAddItem().GetRemainedCnt() == 0)
			{
				return false;
			}

			Util.Assert(_eqItemMgr.GetJumpAddItem() != null && _eqItemMgr.GetJumpAddItem().GetRemainedCnt() >= 1);
		}

		if (isStepOnMonsterJump == false && _isMidair == true)
		{
			Util.Assert(_eqItemMgr.GetJumpAddItem() != null);

			_eqItemMgr.GetJumpAddItem().Consume();

			MainFrame._fxMgr.Play_LocalPos("LeafJump", _tr.localPosition, 1f);
		}

		// The jump speed is set to _jumpVelocity, not added, so an air jump starts the rise again
		// from that speed.
		Jump_(_jumpVelocity, isStepOnMonsterJump);

		PlayProperBasicAni();

		if (IsHero() == true)
		{
			MainFrame._soundMgr.PlayFx(isStepOnMonsterJump ? SoundMgr.FxType.HeroStepon : SoundMgr.FxType.HeroJump);
		}
		return true;
	}

	private void Jump_(float jumpVel, bool isStepOnMonsterJump)
	{
		_isMidair = true;
		_yVelocity = jumpVel;
		_jumpHighestY = float.MinValue; // 갱신시키기 위해 0보다 작은값으로 세팅
		_isStepOnMonsterJump = isStepOnMonsterJump;
		_jumpBeginLocalPos = _tr.localPosition;
	}

	private void ClearJump_()
	{
		// This puts the walker in a falling state with zero speed, not on the ground. Its next
		// UpdateMove either lands it on the floor under it or lets it fall.
		_isMidair = true;
		_yVelocity = 0f;
		_jumpHighestY = float.MinValue;
		_isStepOnMonsterJump = false;
	}

	/// <summary>
	/// Knockback is ignored during immunity, knockback immunity or skill movement. Otherwise
	/// walking stops, and x eases from the current value to the current value plus kbackDist over
	/// _knockbackDur. A negative distance pushes the walker left.
	/// </summary>
	public override void Setknockback(int kbackLv, float kbackDist)
	{
		Util.Assert(kbackLv > 0);

		if (IsImmune() || _isKbackImmune || IsSkillMove())
		{
			return;
		}

		_moveDir = 0;
	
		float curTime = Time.time;
		float beginX = _tr.localPosition.x;
		float endX = beginX + kbackDist;
		_knockbackTransition = new SinTransition_float(curTime, (curTime + Config._knockbackDur), beginX, endX, Mathf.PI / 2);
	}

	public override void SetStiff(int stiffLv, float stiffDur, bool accumulate)
	{
		Util.Assert(stiffLv > 0);

		// Stiffness is ignored while a skill is active, so that stiffness never cuts a skill
		// short.
		if (IsImmune() || _isStiffImmune || _curSkill != null || IsSkillMove())
		{
			return;
		}
		
		_moveDir = 0;

		// stiff로 인해 skill이 풀리지 않도록 skill이 없을 떄만 stiff 처리한다.
		Util.Assert(_curSkill == null);

		// With accumulate, the duration extends the current end time. Otherwise the later of the
		// two end times is kept. For example, with stiffness ending at 10, the time now 8 and a
		// duration of 1, accumulate gives 11 and the other branch keeps 10.
		if (accumulate == true)
		{
			if (_stiffTime == 0f)
			{
				_stiffTime = Time.time + stiffDur;
			}
			else
			{
				_stiffTime += stiffDur;
			}
		}
		else
		{
			float stiffFinishTime = Time.time + stiffDur;
			if (_stiffTime == 0f || stiffFinishTime > _stiffTime)
			{
				_stiffTime = stiffFinishTime;
			}
		}

		_aniMgr.Play("Stiff", false, 1f);
	}

	public override void HandleBeStepped()
	{
		base.HandleBeStepped();

		Util.Assert(_team == Team.Monster);

		{
			// The lock is cleared first, because Move refuses to change direction while it is
			// active. Move can still refuse, for example while the monster is stiff.
			_beSteppedMoveDirFixTime = 0f;
			// A roll of 0 to 99 below 50 picks right or left with equal odds.
			float stepMoveDir = Util.RandomIntMaxInclusive(0, 99) < 50 ? 1f : -1f;
			if (_moveDir != stepMoveDir)
			{
				Move(stepMoveDir, true);
			}
			_beSteppedMoveDirFixTime = Time.time + Balancing.kMonsterBeSteppedMoveDirFixDur;
		}
	}
}
