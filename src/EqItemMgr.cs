/*
 * Runs the equipped items of one character. EqItemMgr holds each item id once, both in a list
 * sorted by id and in a dictionary for lookup, and passes Update, Uninit and count queries on to
 * every item. Adding an id that is already held raises that item's count instead of making a
 * second instance. SnowflakeEqItem is one such item: each count spawns a set number of pooled
 * snowflakes that circle the owner. In battle, a snowflake that touches a living monster damages
 * and stiffens it, goes back to the pool, and is reacquired after a recharge delay.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnowflakeEqItem : EqItem
{
	public Character _owner = null;
	/// <summary>
	/// Holds one entry per spawned snowflake. Entries are removed only in Uninit, so a snowflake
	/// that has hit stays in the list with a null transform while it recharges and keeps its orbit
	/// slot.
	/// </summary>
	private List<Snowflake> _snowflakeList = new List<Snowflake>();
	/// <summary>
	/// Counts how many times this item was added; AddCnt raises it and spawns that count's
	/// snowflakes.
	/// </summary>
	private int _cnt = 0;

	/// <summary>
	/// Angle in degrees of slot 0. Update advances it each frame, which turns the whole ring.
	/// </summary>
	private float _centerRot = 0f;

	private class Snowflake
	{
		public Transform _projTr = null;
		/// <summary>
		/// The Time.time at which a released snowflake may be reacquired; it is read only while
		/// _projTr is null.
		/// </summary>
		public float _rechargeTime = 0f;
	}

	/// <summary>
	/// itemCnt is ignored; the string table text is formatted with the damage percent and the
	/// freeze seconds.
	/// </summary>
	public static string GetDesc(int itemCnt)
	{
		var percentDamageBonus = Balancing._snowflakeAtkPowerPctg;
		var stiffDur = Balancing._snowflakeStiffDur;

		var desc = Db.GetStr(Table.Name.eq_item, EqItemId.Snowflake.ToString(), "desc_" + MainFrame._userData._languageCode);
		return string.Format(desc, percentDamageBonus, stiffDur);
	}

	public override EqItemId GetItemId()
	{
		return EqItemId.Snowflake;
	}

	private float GetDistFromCenterMin(float rotRadiusMul)
	{
		return 400 * rotRadiusMul;
	}

	private float GetDistFromCenterMax(float rotRadiusMul)
	{
		return 500 * rotRadiusMul;
	}

	/// <summary>
	/// The orbit radius pulses once per this many seconds, so a larger multiplier gives a faster
	/// pulse. For example, a multiplier of 1.5 gives a 1.0 second cycle with a radius from 600 to
	/// 750.
	/// </summary>
	private float GetDistCycle(float rotRadiusMul)
	{
		return 1.5f * (1f / rotRadiusMul);
	}

	/// <summary>
	/// At a multiplier of 1 the ring turns 72 degrees per second, one full turn every 5 seconds.
	/// </summary>
	private float GetRotVelocity(float rotRadiusMul)
	{
		var rotVelocity = 72f;
		return rotVelocity * rotRadiusMul;
	}

	public override void Init(Character owner)
	{
		_owner = owner;
		_cnt = 0;
		// Calling AddCnt here spawns the first snowflakes and leaves the count at 1, which
		// EqItemMgr.Add asserts.
		AddCnt();
	}

	public override void Uninit()
	{
		for (var i = 0; i < _snowflakeList.Count; ++i)
		{
			// Recharging entries hold null, so only live transforms are released to the pool.
			if (_snowflakeList[i]._projTr != null)
				MainFrame._projObjPool.Release(_snowflakeList[i]._projTr);
		}

		_snowflakeList.Clear();
	}

	public override void Update()
	{
		Util.Assert(_owner.GetTeam() == Team.Hero);

		var upgInc = _owner._overallValue.GetValue(UpgItemId.Snowflake);
		var rotRadiusMul = 1f;
		// Turns the upgrade percent into a multiplier, so 20 becomes 1.2; zero or less leaves 1.
		if (upgInc > 0)
			rotRadiusMul = (100 + upgInc) / 100f;

		var distCycle = GetDistCycle(rotRadiusMul);
		var distMin = GetDistFromCenterMin(rotRadiusMul);
		var distMax = GetDistFromCenterMax(rotRadiusMul);
		var rotVelocity = GetRotVelocity(rotRadiusMul);

		for (var i = 0; i < _snowflakeList.Count; ++i)
		{
			var snowflake = _snowflakeList[i];
			if (snowflake._projTr != null)
			{
				if (MainFrame._state == MainFrame.State.Battle)
				{
					// Outside battle nothing is hit, but snowflakes still circle and recharge.
					var monster = MainFrame._battleObjMgr.GetFirstIntersectsAliveCharacter(snowflake._projTr.GetComponent<BoxCollider2D>(), Team.Monster);
					if (monster != null)
					{
						var damage = _owner.GetAtkValue(0.8f, 1);
						var pctInc = 0;
						Util.Assert(pctInc >= 0);
						if (pctInc > 0)
						{
							var mul = (pctInc + 100) / 100f;
							damage = (int)(damage * mul);
						}

						monster.SetDamage(_owner, damage, false, false);
						// Stiffness level 1 with the same duration that GetDesc shows in the
						// description.
						monster.SetStiff(1, Balancing._snowflakeStiffDur, false);
						MainFrame._battleObjMgr._battleCameraShaker.Start(Shaker.Preset.Snowflake);
						var hitFx = MainFrame._fxMgr.Play_LocalPos("Hit_Snowflake", snowflake._projTr.localPosition, 1f, false);
						var fxSubComp = SpriteSubComponent.GetSpriteSubComponent(hitFx._tr);
						const float vibWidth = 60f;
						const float vibHeight = 40f;
						// leftBottom and rightTop give a 60 by 40 box centred on the hit effect,
						// which is passed to the Vibrator along with a 1/30 second cycle.
						var leftBottom = new Vector2(-1f * vibWidth * 0.5f, -1f * vibHeight * 0.5f);
						var rightTop = new Vector2(vibWidth * 0.5f, vibHeight * 0.5f);
						var vibrator = new Vibrator();
						const float vibrateCycle = 1f / 30f;
						vibrator.Init(hitFx._tr, leftBottom, rightTop, vibrateCycle);
						fxSubComp._spriteSubList.Add(vibrator);
						MainFrame._soundMgr.PlayFx(SoundMgr.FxType.SnowflakeHit);
						MainFrame._projObjPool.Release(snowflake._projTr);
						// A null transform marks the slot as recharging; the else branch below
						// reacquires it once Time.time passes _rechargeTime.
						snowflake._projTr = null;
						snowflake._rechargeTime = Time.time + Balancing._snowflakeRechargeDur;
					}
				}
			}
			else
			{
				if (Time.time >= snowflake._rechargeTime)
				{
					// A reacquired snowflake starts 150 units above the owner and is moved onto
					// the orbit further down in this same Update.
					snowflake._projTr = AcquireSnowflakeProj();
				}
			}
		}

		if (_snowflakeList.Count > 0)
		{
			var ownerPos = _owner.GetBodyCenterLocalPos();
			// Slots are spaced by the full list count, recharging ones included, so a hit
			// snowflake leaves a gap. For example, with 3 snowflakes the slots are 120 degrees
			// apart.
			var centerRotBetween = 360f / _snowflakeList.Count;

			// t runs from 0 to 1 over each cycle and u = sin(pi t) rises from 0 to 1 and back, so
			// the radius goes min, max, min. At t = 0.5 the radius is distMax.
			var t = Time.time % distCycle / distCycle;
			var u = Mathf.Sin(Mathf.PI * t);
			var dist = distMin + ((distMax - distMin) * u);

			for (var i = 0; i < _snowflakeList.Count; ++i)
			{
				if (_snowflakeList[i]._projTr != null)
				{
					var rot = _centerRot + (i * centerRotBetween);
					// Rotates the up vector about z, so an angle of 0 places the snowflake above
					// the owner and rising angles move it counterclockwise.
					var dir = Quaternion.AngleAxis(rot, Vector3.forward) * Vector3.up;

					_snowflakeList[i]._projTr.localPosition = ownerPos + (dir * dist);
				}
			}

			_centerRot += rotVelocity * Time.deltaTime;
		}
	}

	public override int GetCnt()
	{
		return _cnt;
	}

	public override void AddCnt()
	{
		++_cnt;

		// Each count adds Balancing._snowflakeCntPerItem snowflakes at once.
		for (var i = 0; i < Balancing._snowflakeCntPerItem; ++i)
		{
			AddIceBlock();
		}
	}

	public override int GetUpgradeLv()
	{
		return _owner._upgradeMgr.GetUpgradeLv(UpgItemId.Snowflake);
	}

	private int GetIceBlockCnt()
	{
		return _cnt * Balancing._snowflakeCntPerItem;
	}

	private Transform AcquireSnowflakeProj()
	{
		var projTr = MainFrame._projObjPool.Acquire("Snowflake", GameObjDepth._projectile);

		projTr.localPosition = _owner.GetTransform().localPosition + new Vector3(0f, 150f, 0f);

		var subComp = SpriteSubComponent.GetSpriteSubComponent(projTr);
		var projTrace = new TraceMaker();
		projTrace.Init(projTr, "SnowflakeTrace", 0.2f);
		subComp._spriteSubList.Add(projTrace);
		return projTr;
	}

	private void AddIceBlock()
	{
		var snowflake = new Snowflake();
		snowflake._projTr = AcquireSnowflakeProj();
		_snowflakeList.Add(snowflake);
	}
}

public class EqItemMgr
{
	private Character _owner = null;
	/// <summary>
	/// Kept in ascending item id order by Add, so Update and Clear visit items by id and not by the
	/// order they were gained.
	/// </summary>
	public List<EqItem> _itemList = new List<EqItem>();
	/// <summary>
	/// Same instances as _itemList, keyed by id; Add uses it to tell a new item from a repeat.
	/// </summary>
	public Dictionary<EqItemId, EqItem> _itemDict = new Dictionary<EqItemId, EqItem>();

	public void Init(Character owner)
	{
		_owner = owner;
	}

	public void Uninit()
	{
		Clear();
	}

	public void Clear()
	{
		for (var i = 0; i < _itemList.Count; ++i)
			_itemList[i].Uninit();

		_itemList.Clear();
		_itemDict.Clear();
	}

	public void Update()
	{
		for (var i = 0; i < _itemList.Count; ++i)
			_itemList[i].Update();
	}

	public int GetTotalItemCnt()
	{
		var totCnt = 0;

		for (var i = 0; i < _itemList.Count; ++i)
		{
			totCnt += _itemList[i].GetCnt();
		}

		return totCnt;
	}

	public void Add(EqItemId itemId)
	{
		if (_itemDict.ContainsKey(itemId))
		{
			_itemDict[itemId].AddCnt();
		}
		else
		{
			// A new item must report the requested id and start with a count of 1, since its Init
			// already counted once.
			var newItem = EqItem.Create(_owner, itemId);
			Util.Assert(newItem.GetItemId() == itemId);
			Util.Assert(newItem.GetCnt() == 1);

			_itemList.Add(newItem);
			_itemDict.Add(newItem.GetItemId(), newItem);

			//Sort.
			for (var i = 0; i < _itemList.Count; ++i)
			{
				// Re-sorts the whole list after every new item by comparing and swapping each
				// later entry with earlier ones, giving ascending enum order.
				for (var j = i + 1; j < _itemList.Count; ++j)
				{
					if (_itemList[j].GetItemId() < _itemList[i].GetItemId())
					{
						var t = _itemList[i];
						_itemList[i] = _itemList[j];
						_itemList[j] = t;
					}
				}
			}
		}
	}

	public int GetEqItemCnt(EqItemId itemId)
	{
		// An id that is not held counts as 0 instead of throwing.
		if (_itemDict.ContainsKey(itemId))
			return _itemDict[itemId].GetCnt();
		else
			return 0;
	}

	public LeafEqItem GetJumpAddItem()
	{
		if (_itemDict.ContainsKey(EqItemId.Leaf))
		{
			// Returns null if no Leaf item is held, and the as cast also gives null if the stored
			// item is not a LeafEqItem.
			var leafItem = _itemDict[EqItemId.Leaf] as LeafEqItem;
			return leafItem;
		}
		else
		{
			return null;
		}
	}

	public HammerEqItem GetStepOnItem()
	{
		if (_itemDict.ContainsKey(EqItemId.Hammer))
		{
			var hammerItem = _itemDict[EqItemId.Hammer] as HammerEqItem;
			return hammerItem;
		}
		else
		{
			return null;
		}
	}

	public void HandleCharacterDamage(Character damagedCharacter, Character attacker, AtkOrder atkOrder)
	{
	}

	public void HandleLanding()
	{
	}
}
