/*
 * Makes a monster flyer cross the map sideways again and again. BeginFly picks a random side and
 * places the bird 450 units beyond that map bound, at a height tied to the battle camera. It aims
 * the bird 450 units beyond the opposite bound. Update moves it at its move velocity, restarts
 * BeginFly on arrival, and fires skill 0 when the hero is within one tile horizontally.
 */
using g3;
using UnityEngine;

public class BirdBot : Bot
{
	private Flyer _self;

	private Vector3 _beginPos = Vector3.zero;

	private Vector3 _targetPos = Vector3.zero;

	public void Init(Character self)
	{
		Util.Assert(self.GetDamageableEntityType() == DamageableEntity.Type.Flyer);
		Util.Assert(self._team == Team.Monster);
		_self = self as Flyer;
		BeginFly();
	}

	public override void Uninit()
	{
	}

	private void BeginFly()
	{
		_beginPos = Vector3.zero;
		_targetPos = Vector3.zero;
		if (Util.RandomIntMaxInclusive(0, 1) == 0)
		{
			_beginPos.x = MainFrame._battleObjMgr._map.GetBound(Dir.Left) - 450f;
			_targetPos.x = MainFrame._battleObjMgr._map.GetBound(Dir.Right) + 450f;
		}
		else
		{
			_beginPos.x = MainFrame._battleObjMgr._map.GetBound(Dir.Right) + 450f;
			_targetPos.x = MainFrame._battleObjMgr._map.GetBound(Dir.Left) - 450f;
		}
		Vector2i tilePos = Util.LocalPos2TilePos(MainFrame._battleObjMgr.CalcBattleCameraLocalPos());
		// The height starts at the tile half a screen above the camera's tile, then drops 750
		// units.
		tilePos.y += Config._battleScreenVerTileCnt / 2;
		_beginPos.y = Util.TilePos2LocalPos(tilePos).y;
		_beginPos.y -= 750f;
		_targetPos.y = _beginPos.y;
		_self._tr.localPosition = _beginPos;
		_self.SetCharDir((_beginPos.x < _targetPos.x) ? 1f : -1f);
		_self._tr.Find("BirdBarrel").gameObject.SetActive(true);
	}

	public override void Update()
	{
		if (_self.IsDead())
		{
			return;
		}
		Vector3 localPosition = _self._tr.localPosition;
		Vector3 toTarget = _targetPos - localPosition;
		float moveDist = _self.CalcFinalMoveVelocity() * Time.deltaTime;
		if (toTarget.magnitude <= moveDist)
		{
			BeginFly();
			return;
		}
		Vector3 newPos = localPosition + toTarget.normalized * moveDist;
		_self._tr.localPosition = newPos;
		Walker hero = MainFrame._battleObjMgr._hero;
		// The attack also needs no skill in progress, a finished cooldown and an active BirdBarrel
		// child, which BeginFly re-enables on every pass.
		if (hero != null && hero.IsAlive() && Mathf.Abs(hero._tr.localPosition.x - newPos.x) < Config._tileWidth && _self._curSkill == null && _self._skillList[0].IsCooltimeFinished() && _self._tr.Find("BirdBarrel").gameObject.activeSelf)
		{
			_self.Attack(0);
		}
	}
}
