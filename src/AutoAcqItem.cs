/*
 * Drives one dropped pickup of experience, gold or gems from spawn to collection. Init takes a
 * transform from the pool that matches the type and starts a short rise. Update plays that rise,
 * then homes the item onto the hero with growing speed; on contact it credits gold or gems and
 * sets _isFinished. Uninit must run with the same _type so the transform goes back to the pool it
 * came from.
 */
using UnityEngine;

public class AutoAcqItem
{
	public enum Type
	{
		Invalid = 0,
		Exp = 1,
		Gold = 2,
		Gem = 3
	}

	public Type _type;

	public int _value;

	private Transform _tr;

	private SinTransition_Vector3 _spawnMoveLocalPosTransition;

	private float _acquireMoveVelocity;

	public bool _isFinished;

	/// <summary>
	/// Only Exp, Gold and Gem pick a transform. The spawn move rises 150 units above spawnLocalPos
	/// over 0.3 seconds.
	/// </summary>
	public void Init(Type type, int value, Vector3 spawnLocalPos)
	{
		_type = type;
		_value = value;
		switch (_type)
		{
		case Type.Exp:
			_tr = MainFrame._spriteObjPool.Acquire("Exp", GameObjDepth._loot);
			break;
		case Type.Gold:
			_tr = BtResMgr._goldDropItemResources.RequireRes();
			_tr.GetComponent<SpriteAniCmpt>().SetAni("MiscObj", "Coin");
			break;
		case Type.Gem:
			_tr = BtResMgr._gemDropItemResources.RequireRes();
			break;
		}
		_tr.gameObject.SetActive(true);
		_tr.localPosition = spawnLocalPos;
		_spawnMoveLocalPosTransition = new SinTransition_Vector3(Time.time, Time.time + 0.3f, spawnLocalPos, spawnLocalPos + new Vector3(0f, 150f), Mathf.PI / 2f);
	}

	public void Uninit()
	{
		_tr.gameObject.SetActive(false);
		switch (_type)
		{
		case Type.Exp:
			MainFrame._spriteObjPool.Release(_tr);
			break;
		case Type.Gold:
			BtResMgr._goldDropItemResources.ReturnRes(_tr);
			break;
		case Type.Gem:
			BtResMgr._gemDropItemResources.ReturnRes(_tr);
			break;
		}
		_tr = null;
	}

	public bool IsFinished()
	{
		return _isFinished;
	}

	public void Update()
	{
		if (_isFinished)
		{
			return;
		}
		if (_spawnMoveLocalPosTransition != null)
		{
			_tr.localPosition = _spawnMoveLocalPosTransition.CalcValue(Time.time);
			if (_spawnMoveLocalPosTransition.IsEnd(Time.time))
			{
				_spawnMoveLocalPosTransition = null;
			}
			return;
		}
		Vector3 heroPos = MainFrame._battleObjMgr._hero.GetBodyCenterLocalPos();
		Vector3 localPosition = _tr.localPosition;
		Vector3 toHero = heroPos - localPosition;
		// Speed grows from zero by 4900 units per second every second. At 60 fps the first step is
		// about 1.4 units, and after half a second the speed is 2450, so each step is about 41
		// units.
		_acquireMoveVelocity += 4900f * Time.deltaTime;
		float moveDist = _acquireMoveVelocity * Time.deltaTime;
		float distToHero = toHero.magnitude;
		// Pickup happens when this step would reach or pass the hero, or when the item is already
		// within half the hero's body width. Exp only finishes here and credits nothing.
		if (distToHero <= moveDist || distToHero <= MainFrame._battleObjMgr._hero._bodyWidth / 2f)
		{
			if (MainFrame._battleObjMgr._hero != null && MainFrame._battleObjMgr._hero.IsAlive())
			{
				switch (_type)
				{
				case Type.Gold:
					MainFrame._userData.AddGold(_value);
					MainFrame._commonUi.RefreshMoney();
					MainFrame._soundMgr.PlayFx(SoundMgr.FxType.GoldAcq);
					break;
				case Type.Gem:
					MainFrame._userData.AddGem(_value);
					MainFrame._commonUi.RefreshMoney();
					MainFrame._soundMgr.PlayFx(SoundMgr.FxType.GemAcq);
					break;
				}
			}
			_isFinished = true;
		}
		else
		{
			_tr.localPosition = localPosition + toHero.normalized * moveDist;
		}
	}
}
