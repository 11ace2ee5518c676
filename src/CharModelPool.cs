/*
 * Pools character model transforms cloned from the "Samples" children under "Battle/Chars". Pools
 * are keyed by GameObject name, so Acquire names each clone after its model and Release finds the
 * pool by that name. Init must run before Acquire.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharModelPool
{
	private Transform _rootTr;
	public Transform _samplesTr;
	Dictionary< string, List< Transform > > _charModelPool = new Dictionary< string, List< Transform > >();

	public CharModelPool()
	{
	}

	public void Init()
	{
		this._rootTr = MainFrame._uiRootTr.Find( "Battle/Chars" );
		this._samplesTr = this._rootTr.Find( "Samples" );
		this._samplesTr.gameObject.SetActive( true );

		// Only samples with a UISprite are touched. Each is activated and parked at the invalid
		// tile position. The listed character models are sized 400 by 400, the drones and barrel
		// keep their size, and unknown names assert.
		for( int i = 0; i < this._samplesTr.childCount; i++ )
		{
			Transform tr = this._samplesTr.GetChild( i );
			UISprite sprite = tr.GetComponent< UISprite >();
			if( sprite != null )
			{
				tr.gameObject.SetActive( true );
				tr.localPosition = Config._invalidTileLocalPos;

				string modelName = tr.gameObject.name;
				switch( modelName )
				{
					case "Hero2":
					case "Hero4":
					case "Slime":
					case "Orc":
					case "Rabbit":
					case "Cow":
					case "Hunter":
					case "Rose":
					case "Dino":
					case "Zbird":
					case "Sword":
					case "Oldm":
					case "Bee":
					case "Bird":
						sprite.width = 400;
						sprite.height = 400;
						break;

					case "Drone1":
					case "Drone2":
					case "CowBarrel":
						break;

					default:
						Util.Assert( false, modelName );
						break;
				}
			}
		}
	}

	public Transform Acquire( string modelName, int depth )
	{
		if( !this._charModelPool.ContainsKey( modelName ) )
		{
			this._charModelPool.Add( modelName, new List< Transform >() );
		}

		// An empty pool gets a fresh clone of the sample, and the head of the pool is then taken.
		if( this._charModelPool[ modelName ].Count == 0 )
		{
			Transform tr = this._samplesTr.Find( modelName );
			GameObject go = GameObject.Instantiate( tr.gameObject, this._rootTr );
			go.name = modelName;
			this._charModelPool[ modelName ].Add( go.transform );
		}

		Transform modelTr = this._charModelPool[ modelName ][ 0 ];
		this._charModelPool[ modelName ].RemoveAt( 0 );

		// Depth, colour, rotation and scale are reset because a reused model may carry values from
		// its last use.
		UISprite sprite = modelTr.GetComponent< UISprite >();
		sprite.depth = depth;
		sprite.color = Color.white;
		modelTr.rotation = Quaternion.identity;
		modelTr.localScale = Vector3.one;
		modelTr.gameObject.SetActive( true );
		return modelTr;
	}

	/// <summary>
	/// Only transforms from Acquire belong here, since an unknown name is not a pool key and the
	/// dictionary indexer throws.
	/// </summary>
	public void Release( Transform tr )
	{
		tr.gameObject.SetActive( false );

		string modelName = tr.gameObject.name;
		this._charModelPool[ modelName ].Add( tr );
	}
}
