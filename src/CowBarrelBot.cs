/*
 * Kills a monster walker outright once it stops moving sideways. Each unpaused frame compares x
 * with the previous unpaused frame; if it is equal while the walker is grounded or falling, it
 * deals damage equal to its current hp.
 */
using UnityEngine;

public class CowBarrelBot : Bot
{
	private Walker _self;

	private Vector3 _prevLocalPos = Vector3.zero;

	public void Init(Character self)
	{
		Util.Assert(self.GetDamageableEntityType() == DamageableEntity.Type.Walker);
		Util.Assert(self.GetTeam() == Team.Monster);
		_self = self as Walker;
		_prevLocalPos = _self._tr.localPosition;
	}

	public override void Uninit()
	{
	}

	public override void Update()
	{
		if (_self.IsDead())
		{
			return;
		}
		// Paused frames skip both the check and the stored position, so a pause cannot look like a
		// stall.
		if (!MainFrame._battle.IsPause())
		{
			Vector3 localPosition = _self._tr.localPosition;
			if (localPosition.x == _prevLocalPos.x && (!_self._isMidair || _self._yVelocity < 0f))
			{
				_self.SetDamage(null, _self._hp, false, true);
			}
			_prevLocalPos = localPosition;
		}
	}

	public override void HandleHorSolidTileTouch()
	{
	}
}
