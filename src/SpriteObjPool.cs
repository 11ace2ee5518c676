/*
 * Pools sprite objects under Battle/SpriteObjs, with separate free lists for objects that have a
 * BoxCollider2D and objects that lack one, so a reused object has the collider state its sample
 * needs. Init must run first to find the root and hide its Samples child. Acquire looks up and
 * caches the sample by path, reuses or clones an object and copies the sample's settings, and
 * Release resets the object and files it by its collider.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteObjPool
{
	int _instanceCnt;
	Transform _rootTr;

	Dictionary<string, Transform> _sampleDict = new Dictionary<string, Transform>();

	List<Transform> _spriteObjPool = new List<Transform>();
	List<Transform> _colliderObjPool = new List<Transform>();
	Dictionary<int, List<Transform>> _charModelPool = new Dictionary<int, List<Transform>>();

	public SpriteObjPool()
	{
	}

	public void Init()
	{
		_rootTr = MainFrame._uiRootTr.Find("Battle/SpriteObjs");
		_rootTr.Find("Samples").gameObject.SetActive(false);
	}

	public Transform Acquire(string samplePath,  // Config.cs 참고. either sample path in hierarchy or sprite filename.
							int depth)
	{
		Transform sampleTr = null;
		// Each sample is searched for once per path and then cached; a path with no sample
		// asserts.
		if(!_sampleDict.ContainsKey(samplePath))
		{
			sampleTr = _rootTr.Find("Samples/" + samplePath);
			Util.Assert(sampleTr != null);

			_sampleDict.Add(samplePath, sampleTr);
		}
		else
		{
			sampleTr = _sampleDict[samplePath];
		}

		List<Transform> poolList = (sampleTr.GetComponent<BoxCollider2D>() != null) ? _colliderObjPool : _spriteObjPool;
		Transform retTr = null;
		if(poolList.Count > 0)
		{
			retTr = poolList[0];
			poolList.RemoveAt(0);
		}
		else
		{
			retTr = Object.Instantiate(sampleTr.gameObject, _rootTr).transform;
			// Clones are named by a running counter, so the third clone made is named 3.
			retTr.gameObject.name = (++_instanceCnt).ToString();
		}

		Util.CopyUISpriteSetting(
			sampleTr.GetComponent<UISprite>(),
			retTr.GetComponent<UISprite>(),
			depth);

		// Collider settings are copied only when the sample has a collider, matching the pool the
		// object was taken from.
		if(sampleTr.GetComponent<BoxCollider2D>() != null)
		{
			Util.CopyBoxCollider2DSetting(
				sampleTr.GetComponent<BoxCollider2D>(),
				retTr.GetComponent<BoxCollider2D>());
		}

		retTr.rotation = Quaternion.identity;
		retTr.localScale = Vector3.one;
		retTr.gameObject.SetActive(true);
		
		return retTr;
	}
	
	public void Release(Transform tr)
	{
		tr.localPosition = Config._invalidTileLocalPos;
		SpriteSubComponent sprCom = tr.GetComponent<SpriteSubComponent>();
		if(sprCom != null)
		{
			sprCom.Clear();
		}
		tr.localScale = Vector3.one;
		tr.rotation = Quaternion.identity;

		if(tr.GetComponent<BoxCollider2D>() != null)
		{
			_colliderObjPool.Add(tr);
		}
		else
		{
			_spriteObjPool.Add(tr);
		}
	}
}
