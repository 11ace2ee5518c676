/*
 * Holds the battle's objects (map, hero, drones, monsters, a projectile pool, boxes, auto-acquired
 * items, drop items and the seal stone) and drives them once per frame. Init must run first to
 * find the camera and hero-position transforms. ResetGameObjs then tears down the previous map's
 * objects and builds a new map, and optionally the hero, before Update is called. Update advances
 * monsters and then the hero, settles hero–monster body contact as a stomp or as damage, fills the
 * drone target lists, updates the remaining objects and finally moves the camera and sets tile
 * visibility. The spatial queries read the per-tile monster lists that SetMonsterTouchTiles fills.
 */
using UnityEngine;
using System.Collections.Generic;
using g3;

public class BattleObjMgr
{
	public Transform _battleCameraTr;
	public Map _map;
	public Walker _hero;
	public List< Character > _heroTeamEntityList = new List< Character >();
	public List< Character > _droneList = new List< Character >();
	public List< Character > _monsterTeamEntityList = new List< Character >();
	/// <summary>
	/// Maps instance id to the hero, drones and monsters created here. A dead monster's entry is
	/// removed in Update, and ResetGameObjs clears all entries, so GetCharacter returns null for
	/// those ids.
	/// </summary>
	Dictionary< int, Character > _characterDict = new Dictionary< int, Character >();
	/// <summary>
	/// Projectile pool: entries are never removed, only deactivated, and GetAvailableProjectile
	/// reuses them by type.
	/// </summary>
	List< Projectile > _projectileList = new List< Projectile >();
	public List< Box > _boxList = new List< Box >();
	public List< AutoAcqItem > _autoAcqItemList = new List< AutoAcqItem >();
	public List< DropItem > _dropItemList = new List< DropItem >();
	public Transform _heroPosBaseInfoTr;
	public SealStone _sealStone;
	/// <summary>
	/// Its shake vector is added to the camera position each frame in UpdateBattleCameraAreaTiles.
	/// </summary>
	public Shaker _battleCameraShaker = new Shaker();
	public Dictionary< string, int > _monsterClearLvDict = new Dictionary< string, int >();

	public BattleObjMgr()
	{
	}

	/// <summary>
	/// Must run before ResetGameObjs, which writes the camera position found here. The
	/// HeroPosBaseInfo parent is activated while every child under it is hidden.
	/// </summary>
	public void Init()
	{
		this._battleCameraTr = MainFrame._uiRootTr.Find( "Battle/Camera_Battle" );
		this._heroPosBaseInfoTr = MainFrame._uiRootTr.Find( "Battle/HeroPosBaseInfo" );
		this._heroPosBaseInfoTr.gameObject.SetActive( true );

		for( int i = 0; i < this._heroPosBaseInfoTr.childCount; i++ )
		{
			this._heroPosBaseInfoTr.GetChild( i ).gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Each box is uninitialised before the list is emptied, so no box is dropped without its
	/// Uninit call.
	/// </summary>
	public void ClearBoxList()
	{
		for( int i = 0; i < this._boxList.Count; i++ )
		{
			this._boxList[ i ].Uninit();
		}

		this._boxList.Clear();
	}

	/// <summary>
	/// Tears down in a fixed order: map, character dictionary, hero list, drones, monsters,
	/// projectiles, boxes, items, seal stone. Only then is the new map built, so nothing from the
	/// old map survives into the new one.
	/// </summary>
	public void ResetGameObjs( string mapId, bool createHero = true )
	{
		if( this._map != null )
		{
			this._map.Uninit();
			this._map = null;
		}

		this._characterDict.Clear();

		for( int i = 0; i < this._heroTeamEntityList.Count; i++ )
		{
			this._heroTeamEntityList[ i ].Uninit();
		}
		this._heroTeamEntityList.Clear();

		this._hero = null;

		for( int i = 0; i < this._droneList.Count; i++ )
		{
			this._droneList[ i ].Uninit();
		}
		this._droneList.Clear();

		for( int i = 0; i < this._monsterTeamEntityList.Count; i++ )
		{
			this._monsterTeamEntityList[ i ].Uninit();
		}
		this._monsterTeamEntityList.Clear();

		// Projectiles are only deactivated and stay in the pool for reuse, unlike the other lists,
		// which are emptied.
		for( int i = 0; i < this._projectileList.Count; i++ )
		{
			if( this._projectileList[ i ].IsActive() )
			{
				this._projectileList[ i ].Deactivate();
			}
		}

		this.ClearBoxList();

		for( int i = 0; i < this._autoAcqItemList.Count; i++ )
		{
			this._autoAcqItemList[ i ].Uninit();
		}
		this._autoAcqItemList.Clear();

		for( int i = 0; i < this._dropItemList.Count; i++ )
		{
			this._dropItemList[ i ].Uninit();
		}
		this._dropItemList.Clear();

		if( this._sealStone != null )
		{
			this._sealStone.Uninit();
			this._sealStone = null;
		}

		Util.Assert( this._map == null );
		this._map = new Map();
		this._map.Init( mapId );

		// Makes the next UpdateBattleCameraAreaTiles take Config._invalidTileLocalPos as the
		// previous camera position instead of a position on the old map.
		this._battleCameraTr.localPosition = Config._invalidTileLocalPos;

		Util.Assert( this._sealStone == null );
		// A seal stone is created only when the new map defines a placement tile.
		if( this._map._sealStonePlaceTile != null )
		{
			Vector3 pos = this._map._sealStonePlaceTile.GetLocalPos( true );
			this._sealStone = new SealStone();
			this._sealStone.Init( pos );
		}

		if( createHero )
		{
			Util.Assert( this._hero == null );

			// Each slotted item id is repeated by its owned count. For example, a slot holding
			// Drone1 with a count of 2 adds Drone1 twice, and empty slots (EqItemId.Invalid) add
			// nothing.
			List< EqItemId > eqItemIdList = new List< EqItemId >();
			for( int i = 0; i < MainFrame._userData.GetEqItemSlotCnt(); i++ )
			{
				EqItemId eqItemId = MainFrame._userData.GetEqItemSlotItemId( i );
				if( eqItemId != EqItemId.Invalid )
				{
					int cnt = MainFrame._userData.GetEqItemCnt( eqItemId );
					for( int j = 0; j < cnt; j++ )
					{
						eqItemIdList.Add( eqItemId );
					}
				}
			}

			Vector3 heroSpawnPos = this._map.RandHeroSpawnPos();
			this._hero = new Walker();
			// The hero starts at level 1 on the Hero team with spawn phase 0 and no monster grade.
			// It is registered in both the hero list and the dictionary.
			this._hero.Init( "Hero2", 1, Team.Hero, 0, Character.MonsterGrade.Invalid, heroSpawnPos, true, eqItemIdList );
			this._heroTeamEntityList.Add( this._hero );
			this._characterDict.Add( this._hero._instanceId, this._hero );
		}
	}

	public void Update()
	{
		this._map._frameCnt += 1;
		this._map._touchCharacterTileList.Clear();
		// The drone target lists are rebuilt from scratch each frame in the contact loop below.
		Drone1Bot._leftSideTargetRangeMonsters.Clear();
		Drone1Bot._rightSideTargetRangeMonsters.Clear();

		// Iterates backwards so that RemoveAt on a dead monster does not skip the next one.
		for( int monsterIndex = this._monsterTeamEntityList.Count - 1; monsterIndex >= 0; monsterIndex-- )
		{
			Character monster = this._monsterTeamEntityList[ monsterIndex ];
			monster.Update();

			// Before the monster leaves the dictionary and list, its still-active projectiles are
			// deactivated.
			if( monster.IsDead() )
			{
				for( int i = 0; i < this._projectileList.Count; i++ )
				{
					Projectile proj = this._projectileList[ i ];
					if( proj.IsActive() && proj.GetOwnerCharacterInstanceId() == monster._instanceId )
					{
						proj.Deactivate();
					}
				}

				this._characterDict.Remove( monster._instanceId );
				monster.Uninit();
				this._monsterTeamEntityList.RemoveAt( monsterIndex );
			}
		}

		Util.Assert( this._heroTeamEntityList.Count <= 1 );
		for( int heroIdx = this._heroTeamEntityList.Count - 1; heroIdx >= 0; heroIdx-- )
		{
			Character heroEntity = this._heroTeamEntityList[ heroIdx ];
			heroEntity.Update();
		}

		// Contact and targeting are only evaluated while the hero exists and is alive.
		if( this._hero != null && this._hero.IsAlive() )
		{
			Vector3 heroBodyCenter = this._hero.GetBodyCenterLocalPos();
			float targetRange = Drone1Bot.GetTargetRange();

			for( int monsterIndex = this._monsterTeamEntityList.Count - 1; monsterIndex >= 0; monsterIndex-- )
			{
				Character monster = this._monsterTeamEntityList[ monsterIndex ];

				// Body contact only counts in the Battle state, and only when both bodies'
				// collider lists intersect.
				if( MainFrame._state == MainFrame.State.Battle && monster.IsAlive() && this._hero.IsAlive() && Util.Intersects( monster.GetBodyBoxColList(), this._hero.GetBodyBoxColList() ) )
				{
					Vector3 monsterPos = monster.GetTransform().localPosition;
					float monsterTopY = monsterPos.y + monster.GetBodyHeight();

					// A stomp happens when the hero is falling and its jump peak was above the
					// monster's top, checked against the state at the start of this update or the
					// current state. Example: a monster at y 100 with body height 150 has its top
					// at 250, so a hero falling from a peak of 300 stomps it.
					if( ( this._hero._updateBeginIsMidAir && this._hero._updateBeginYVelocity < 0f && this._hero._updateBeginJumpHighestY > monsterTopY && this._hero._yVelocity <= 0f ) ||
						( this._hero._isMidair && this._hero._yVelocity < 0f && this._hero._jumpHighestY > monsterTopY ) )
					{
						int dam = this._hero.GetAtkValue();
						monster.SetDamage( this._hero, dam, false, false );

						// When a hammer item has charges left, one charge is spent and a hammer
						// spawns a full screen height above the hero (vertical tile count times
						// tile width).
						HammerEqItem hammerItem = this._hero._eqItemMgr.GetStepOnItem();
						if( hammerItem != null && hammerItem.GetRemainedCnt() > 0 )
						{
							hammerItem.Consume();

							Hammer hammer = new Hammer();
							hammer.Init( this._hero, this._hero._tr.localPosition + new Vector3( 0f, Config._battleScreenVerTileCnt*Config._tileWidth, 0f ) );
							this._hero._charSpcObjList.Add( hammer );
						}

						monster.HandleBeStepped();

						// The hero bounces after every stomp.
						this._hero.Jump( true );
					}
					else
					{
						// On contact without a stomp the hero takes 1 damage. The exception is a
						// hero still rising from a stomp jump whose position is at or above the
						// monster's position.
						bool isRisingAboveMonster = false;
						if( this._hero._isMidair && this._hero._yVelocity >= 0 && this._hero._isStepOnMonsterJump == true )
						{
							if( this._hero._tr.localPosition.y >= monsterPos.y )
							{
								isRisingAboveMonster = true;
							}
						}
						if( !isRisingAboveMonster )
						{
							this._hero.SetDamage( monster, 1, false, false );
						}
					}
				}

				if( monster.IsAlive() && this._hero.IsAlive() )
				{
					// A monster is in range when the distance between body centres is at most the
					// drone target range plus the monster's body radius. Example: range 300 and
					// radius 50 give 350. Monsters right of the hero's centre go to the right
					// list, and those level with it or to its left go to the left list.
					if( ( monster.GetBodyCenterLocalPos() - heroBodyCenter ).magnitude <= targetRange + monster._bodyRadius )
					{
						if( heroBodyCenter.x < monster._tr.localPosition.x )
						{
							Drone1Bot._rightSideTargetRangeMonsters.Add( monster );
						}
						else
						{
							Drone1Bot._leftSideTargetRangeMonsters.Add( monster );
						}
					}
				}
			}
		}

		// Drones update after the target lists are filled, and they are asserted never to die.
		for( int droneIdx = this._droneList.Count - 1; droneIdx >= 0; droneIdx-- )
		{
			Character droneEntity = this._droneList[ droneIdx ];
			droneEntity.Update();
			Util.Assert( droneEntity.IsAlive() == true );
		}

		for( int i = 0; i < this._projectileList.Count; i++ )
		{
			this._projectileList[ i ].Update();
		}

		// Boxes and both item lists are walked backwards, and each finished entry is uninitialised
		// and removed in the same pass.
		for( int boxIdx = this._boxList.Count - 1; boxIdx >= 0; boxIdx-- )
		{
			Box box = this._boxList[ boxIdx ];
			box.Update();

			if( box.IsFinished() )
			{
				box.Uninit();
				this._boxList.RemoveAt( boxIdx );
			}
		}

		for( int autoItemIdx = this._autoAcqItemList.Count - 1; autoItemIdx >= 0; autoItemIdx-- )
		{
			AutoAcqItem item = this._autoAcqItemList[ autoItemIdx ];
			item.Update();

			if( item.IsFinished() )
			{
				item.Uninit();
				this._autoAcqItemList.RemoveAt( autoItemIdx );
			}
		}

		for( int dropItemIdx = this._dropItemList.Count - 1; dropItemIdx >= 0; dropItemIdx-- )
		{
			DropItem item = this._dropItemList[ dropItemIdx ];
			item.Update();

			if( item.IsFinished() )
			{
				item.Uninit();
				this._dropItemList.RemoveAt( dropItemIdx );
			}
		}

		if( this._sealStone != null )
		{
			this._sealStone.Update();
		}

		// The camera moves last, after every object has updated its position this frame.
		this.UpdateBattleCameraAreaTiles();
	}

	/// <summary>
	/// Adds the monster to every tile its bounds cover, inclusive at both ends. Example: bounds
	/// spanning tile x 3 to 4 at tile y 7 register it on tiles (3,7) and (4,7). Coordinates with no
	/// tile are skipped.
	/// </summary>
	public void SetMonsterTouchTiles( Character monster )
	{
		Util.Assert( monster.IsMonster() && monster.IsAlive() );

		Bounds bounds = monster.GetBounds();
		Vector2i min = Util.LocalPos2TilePos( bounds.min );
		Vector2i max = Util.LocalPos2TilePos( bounds.max );

		for( int y = min.y; y <= max.y; y++ )
		{
			for( int x = min.x; x <= max.x; x++ )
			{
				Tile tile = this._map.GetTile( x, y );
				if( tile != null )
				{
					tile.AddTouchMonster( monster );
				}
			}
		}
	}

	/// <summary>
	/// The Hero team has only the single hero to test. Any other team must be Monster and goes to
	/// the tile-based search.
	/// </summary>
	public Character GetFirstIntersectsAliveCharacter( BoxCollider2D boxCol, Team targetCharTeam )
	{
		if( targetCharTeam == Team.Hero )
		{
			if( this._hero != null && this._hero.IsAlive() && Util.Intersects( boxCol, this._hero.GetBodyBoxColList() ) )
			{
				return this._hero;
			}

			return null;
		}

		Util.Assert( targetCharTeam == Team.Monster );
		return this.GetFirstIntersectsAliveMonster( boxCol );
	}

	Character GetFirstIntersectsAliveMonster( BoxCollider2D boxCol )
	{
		// Dividing by the absolute lossy x scale turns the world-space bounds into localPosition
		// units; a scale of 0.5 doubles them. The x factor is applied to all three axes.
		float orgScaleX = 1f/Mathf.Abs( boxCol.transform.lossyScale.x );
		Bounds bounds = boxCol.bounds;
		Vector3 min = bounds.min * orgScaleX;
		Vector3 max = bounds.max * orgScaleX;
		Vector3 pos = boxCol.transform.localPosition;

		// A diagnostic that logs the collider's hierarchy path when its local position falls
		// outside its own rescaled bounds; the search continues either way.
		if( !(min.x <= pos.x && pos.x <= max.x &&
			min.y <= pos.y && pos.y <= max.y) )
		{
			Debug.LogError( string.Format( "{0} localPosition({1}) min({2}) max({3})", Util.GetHierarchyPath( boxCol.transform ), boxCol.transform.localPosition, min, max ) );
		}


		Vector2i minTilePos = Util.LocalPos2TilePos( min );
		Vector2i maxTilePos = Util.LocalPos2TilePos( max );

		// Tiles are scanned bottom row to top and left to right, and the first alive monster whose
		// body colliders intersect is returned. A monster spread over several tiles may be tested
		// more than once.
		for( int tileY = minTilePos.y; tileY <= maxTilePos.y; tileY++ )
		{
			for( int tileX = minTilePos.x; tileX <= maxTilePos.x; tileX++ )
			{
				Tile tile = this._map.GetTile( tileX, tileY );
				if( tile != null )
				{
					List< Character > touchMonsterList = tile.GetTouchMonsterList();
					for( int i = 0; i < touchMonsterList.Count; i++ )
					{
						Character monster = touchMonsterList[ i ];
						if( monster.IsAlive() && Util.Intersects( boxCol, monster.GetBodyBoxColList() ) )
						{
							return monster;
						}
					}
				}
			}
		}

		return null;
	}

	public List< Character > GetAllIntersectsAliveCharacters( BoxCollider2D boxCol, Team targetCharTeam )
	{
		if( targetCharTeam == Team.Hero )
		{
			List< Character > charList = new List< Character >();

			{
				if( this._hero != null && this._hero.IsAlive() && Util.Intersects( boxCol, this._hero.GetBodyBoxColList() ) )
				{
					charList.Add( this._hero );
				}
			}

			return charList;
		}

		Util.Assert( targetCharTeam == Team.Monster );
		return this.GetAllIntersectsAliveMonsters( boxCol );
	}

	/// <summary>
	/// Scans the same tiles as the single-result search. The Contains check keeps a monster that is
	/// registered on several tiles from being added twice.
	/// </summary>
	List< Character > GetAllIntersectsAliveMonsters( BoxCollider2D boxCol )
	{
		List< Character > retList = new List< Character >();

		float orgScaleX = 1f/Mathf.Abs( boxCol.transform.lossyScale.x );
		Bounds bounds = boxCol.bounds;
		Vector2i minTilePos = Util.LocalPos2TilePos( bounds.min*orgScaleX );
		Vector2i maxTilePos = Util.LocalPos2TilePos( bounds.max*orgScaleX );

		for( int tileY = minTilePos.y; tileY <= maxTilePos.y; tileY++ )
		{
			for( int tileX = minTilePos.x; tileX <= maxTilePos.x; tileX++ )
			{
				Tile tile = this._map.GetTile( tileX, tileY );
				if( tile != null )
				{
					List< Character > touchMonsterList = tile.GetTouchMonsterList();
					for( int i = 0; i < touchMonsterList.Count; i++ )
					{
						Character monster = touchMonsterList[ i ];
						if( monster.IsAlive() && !retList.Contains( monster ) && Util.Intersects( boxCol, monster.GetBodyBoxColList() ) )
						{
							retList.Add( monster );
						}
					}
				}
			}
		}

		return retList;
	}

	/// <summary>
	/// Returns the first alive monster registered on any tile of the rectangle spanned by p1 and
	/// p2, regardless of argument order. No collider test is made, so the match is only
	/// tile-accurate.
	/// </summary>
	public Character GetFirstFindAliveMonster( Vector3 p1, Vector3 p2 )
	{
		Vector3 min = new Vector3( Mathf.Min( p1.x, p2.x ), Mathf.Min( p1.y, p2.y ), 0f );
		Vector3 max = new Vector3( Mathf.Max( p1.x, p2.x ), Mathf.Max( p1.y, p2.y ), 0f );

		Vector2i minTilePos = Util.LocalPos2TilePos( min );
		Vector2i maxTilePos = Util.LocalPos2TilePos( max );

		for( int tileY = minTilePos.y; tileY <= maxTilePos.y; tileY++ )
		{
			for( int tileX = minTilePos.x; tileX <= maxTilePos.x; tileX++ )
			{
				Tile tile = this._map.GetTile( tileX, tileY );
				if( tile != null )
				{
					List< Character > touchMonsterList = tile.GetTouchMonsterList();
					for( int i = 0; i < touchMonsterList.Count; i++ )
					{
						Character monster = touchMonsterList[ i ];
						if( monster.IsAlive() )
						{
							return monster;
						}
					}
				}
			}
		}

		return null;
	}

	public Vector3 CalcBattleCameraLocalPos()
	{
		// With no hero, the first monster is followed, so the monster list must not be empty then.
		Character headCharacter = this._hero;
		if( headCharacter == null )
		{
			headCharacter = this._monsterTeamEntityList[ 0 ];
		}

		Vector3 refPoint = headCharacter.GetTransform().localPosition;
		// The reference point sits 200 units above the followed character and is passed with the
		// map's camera min and max to Util.MinMax.
		refPoint += new Vector3( 0f, 200f, 0f );

		Vector3 camPos = Util.MinMax( this._map._battleCameraLocalPosMin, refPoint, this._map._battleCameraLocalPosMax );

		// In the lobby the camera x is the midpoint of the map's camera range (for example, min 0
		// and max 1000 give 500) and y is fixed at 2300.
		if( MainFrame._state == MainFrame.State.Lobby )
		{
			float camMin = this._map._battleCameraLocalPosMin.x;
			float camMax = this._map._battleCameraLocalPosMax.x;
			camPos.x = camMin + ( camMax - camMin )/2f;
			camPos.y = 2300f;
		}

		return camPos;
	}

	/// <summary>
	/// Moves the camera, then visits a screen-sized window of tiles around the old and the new
	/// camera tile. Half sizes use integer division, so a count of 9 spans 4 tiles each side.
	/// Old-window tiles outside the new screen are hidden, and new-window tiles outside the old
	/// screen are shown.
	/// </summary>
	void UpdateBattleCameraAreaTiles()
	{
		Vector3 prevBattleCamPos = this._battleCameraTr.localPosition;
		Vector3 battleCamPos = this.CalcBattleCameraLocalPos() + this._battleCameraShaker.GetShakeVector();
		this._battleCameraTr.localPosition = battleCamPos;

		Vector2i prevBattleCamTilePos = Util.LocalPos2TilePos( prevBattleCamPos );
		Vector2i battleCamTilePos = Util.LocalPos2TilePos( battleCamPos );

		for( int i = prevBattleCamTilePos.x - Config._battleScreenHorTileCnt/2; i <= prevBattleCamTilePos.x + Config._battleScreenHorTileCnt/2; i++ )
		{
			for( int j = prevBattleCamTilePos.y - Config._battleScreenVerTileCnt/2; j <= prevBattleCamTilePos.y + Config._battleScreenVerTileCnt/2; j++ )
			{
				Tile tile = this._map.GetTile( i, j );
				if( tile != null )
				{
					if( !tile.IsInBattleScreen( battleCamTilePos ) )
					{
						tile.SetVisible( false );
					}
				}
			}
		}

		for( int i = battleCamTilePos.x - Config._battleScreenHorTileCnt/2; i <= battleCamTilePos.x + Config._battleScreenHorTileCnt/2; i++ )
		{
			for( int j = battleCamTilePos.y - Config._battleScreenVerTileCnt/2; j <= battleCamTilePos.y + Config._battleScreenVerTileCnt/2; j++ )
			{
				Tile tile = this._map.GetTile( i, j );
				if( tile != null )
				{
					if( !tile.IsInBattleScreen( prevBattleCamTilePos ) )
					{
						tile.SetVisible( true );
					}

					// setvisible하고나서 update해야함.
					// 그래야 show시 update가 되는 경우가 없어짐.
					tile.Update();
				}
			}
		}
	}

	/// <summary>
	/// Unknown or already removed ids give null.
	/// </summary>
	public Character GetCharacter( int instanceId )
	{
		if( this._characterDict.ContainsKey( instanceId ) )
		{
			return this._characterDict[ instanceId ];
		}

		return null;
	}

	/// <summary>
	/// Also true for ids not in the dictionary, such as a monster removed in Update.
	/// </summary>
	public bool IsCharacterDead( int instanceId )
	{
		return !this.IsCharacterAlive( instanceId );
	}

	public bool IsCharacterAlive( int instanceId )
	{
		Character character = this.GetCharacter( instanceId );
		if( character != null && character.IsAlive() )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// For Monster, an empty list counts as all dead. For Hero, a missing hero counts as dead.
	/// </summary>
	public bool IsAllCharacterDead( Team team )
	{
		if( team == Team.Monster )
		{
			for( int i = 0; i < this._monsterTeamEntityList.Count; i++ )
			{
				Character monsterEntity = this._monsterTeamEntityList[ i ];
				if( monsterEntity.IsAlive() )
				{
					return false;
				}
			}

			return true;
		}

		Util.Assert( team == Team.Hero );
		if( this._hero != null && this._hero.IsAlive() )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// A dead monster can still be listed until the next Update removes it, hence the IsAlive
	/// check.
	/// </summary>
	public int GetAliveMonsterCnt()
	{
		int aliveCnt = 0;

		for( int i = 0; i < this._monsterTeamEntityList.Count; i++ )
		{
			Character monsterEntity = this._monsterTeamEntityList[ i ];
			if( monsterEntity.IsAlive() )
			{
				aliveCnt += 1;
			}
		}

		return aliveCnt;
	}

	/// <summary>
	/// A drone joins its owner's team, spawns at the owner's body centre and takes the owner as its
	/// last Init argument. It is listed with drones, not with the hero team.
	/// </summary>
	public Flyer CreateDrone( string charId, Character owner )
	{
		Flyer drone = new Flyer();
		drone.Init( charId, 1, owner.GetTeam(), 0, Character.MonsterGrade.Invalid, owner.GetBodyCenterLocalPos(), false, null, owner );
		this._droneList.Add( drone );
		this._characterDict.Add( drone._instanceId, drone );
		return drone;
	}

	public Character CreateMonster( string charId, int lv, int spawnPhaseNo, Character.MonsterGrade monsterGrade, Vector3 spawnLocalPos, Character parent=null )
	{
		Character monster = null;
		// The character table's "type" column selects Walker or Flyer. Any other type asserts and
		// returns null without registering anything.
		string monsterType = Db.GetStr( Table.Name.character, charId, "type" );

		if( monsterType == "Walker" )
		{
			Walker walkerMonster = new Walker();
			walkerMonster.Init( charId, lv, Team.Monster, spawnPhaseNo, monsterGrade, spawnLocalPos, false, null, parent );
			monster = walkerMonster;
		}
		else if( monsterType == "Flyer" )
		{
			Flyer flyerMonster = new Flyer();
			flyerMonster.Init( charId, lv, Team.Monster, spawnPhaseNo, monsterGrade, spawnLocalPos, false, null, parent );
			monster = flyerMonster;
		}
		else
		{
			Util.Assert( false );
			return null;
		}
		
		this._monsterTeamEntityList.Add( monster );
		this._characterDict.Add( monster._instanceId, monster );
		return monster;
	}

	/// <summary>
	/// The first inactive pooled projectile of the requested type is returned. Otherwise a new one
	/// of that type is created and added to the pool. An unknown type asserts and returns null, and
	/// nothing is added.
	/// </summary>
	public Projectile GetAvailableProjectile( Projectile.Type projType )
	{
		Projectile proj = null;
		for( int i = 0; i < this._projectileList.Count; i++ )
		{
			Projectile p = this._projectileList[ i ];
			if( !p.IsActive() && p.GetProjectileType() == projType )
			{
				proj = p;
				break;
			}
		}

		if( proj == null )
		{
			switch( projType )
			{
				case Projectile.Type.Hor:
				{
					proj = new StraightProj();
					break;
				}

				case Projectile.Type.Parabola:
				{
					proj = new GravityProj();
					break;
				}

				case Projectile.Type.Chase:
				{
					proj = new ChaseProj();
					break;
				}

				default:
				{
					Util.Assert( false, projType.ToString() );
					break;
				}
			}
			
			if( proj != null )
			{
				this._projectileList.Add( proj );
			}
		}

		return proj;
	}

	/// <summary>
	/// Created boxes are updated each frame and removed once IsFinished reports true.
	/// </summary>
	public void CreateBox( Box.BoxType boxType, Vector3 localPos )
	{
		Box box = new Box();
		box.Init( boxType, localPos );
		this._boxList.Add( box );
	}

	public void CreateAutoAcqItem( AutoAcqItem.Type type, int value, Vector3 spawnLocalPos )
	{
		AutoAcqItem item = new AutoAcqItem();
		item.Init( type, value, spawnLocalPos );
		this._autoAcqItemList.Add( item );
	}

	public void CreateEquipmentDropItem( EqItemId eqId, Vector3 spawnPos )
	{
		EquipmentDropItem item = new EquipmentDropItem();
		item.Init( eqId, spawnPos );
		this._dropItemList.Add( item );
	}

	public void CreateUpgradeDropItem( UpgItemId upgType, Vector3 spawnPos )
	{
		UpgradeDropItem item = new UpgradeDropItem();
		item.Init( upgType, spawnPos );
		this._dropItemList.Add( item );
	}

	/// <summary>
	/// The item is returned to the caller, and like the other drop items it is removed in Update
	/// once finished.
	/// </summary>
	public LocalBuffDropItem CreateLocalBuffDropItem( LocalBuffDropItem.TotemType totemType, Color color, Vector3 spawnPos, float buffRadius )
	{
		LocalBuffDropItem item = new LocalBuffDropItem();
		item.Init( totemType, color, spawnPos, buffRadius );
		this._dropItemList.Add( item );
		return item;
	}

	public void CreateMiscDropItem( MiscDropItem.MiscDropItemType miscDropItemType, string value, Vector3 spawnPos )
	{
		MiscDropItem item = new MiscDropItem();
		item.Init( miscDropItemType, value, spawnPos );
		this._dropItemList.Add( item );
	}
}
