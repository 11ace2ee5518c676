/*
 * Snapshots one hero's equipment counts and upgrade levels so that SetToHero can apply them to
 * another, level 1, hero.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroCopyData
{
	Dictionary<EqItemId, int> _heroItemCntDict = new Dictionary<EqItemId, int>();
	Dictionary<UpgItemId, int> _heroUpgradeLvDict = new Dictionary<UpgItemId, int>();

	public HeroCopyData( Character hero )
	{
		for( int i = 0; i < hero._eqItemMgr._itemList.Count; i++ )
		{
			EqItem eqItem = hero._eqItemMgr._itemList[ i ];
			// Dictionary.Add throws if the hero's item list holds the same item id twice.
			this._heroItemCntDict.Add( eqItem.GetItemId(), eqItem.GetCnt() );
		}

		foreach( KeyValuePair<UpgItemId, int> e in hero._upgradeMgr._upgradeLvDict )
		{
			this._heroUpgradeLvDict.Add( e.Key, e.Value );
		}
	}

	public void SetToHero( Character targetHero )
	{
		foreach( KeyValuePair<EqItemId, int> e in this._heroItemCntDict )
		{
			// Items are added until the counts match, and none are removed. A target that already
			// holds more fails the assertion.
			while( targetHero._eqItemMgr.GetEqItemCnt( e.Key ) < e.Value )
			{
				targetHero._eqItemMgr.Add( e.Key );
			}

			Util.Assert( targetHero._eqItemMgr.GetEqItemCnt( e.Key ) == e.Value );
		}

		// Upgrade levels are cleared first, so the target ends with exactly the copied levels.
		targetHero._upgradeMgr._upgradeLvDict.Clear();
		foreach( KeyValuePair<UpgItemId, int> e in this._heroUpgradeLvDict )
		{
			targetHero._upgradeMgr.AddUpgradeLv( e.Key, e.Value );
		}

		Util.Assert( targetHero._lv == 1 );
	}
}
