/*
 * Recycles projectile objects under the Battle/Projs root. Init must run first to find the root
 * and hide its Samples child. Acquire then reuses a released object or clones the named sample,
 * and Release parks the object off-grid in one shared list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjObjPool
{
	int _instanceCnt;
	Transform _rootTr;

	List<Transform> _projPool = new List<Transform>();

	public ProjObjPool()
	{
	}

	public void Init()
	{
		_rootTr = MainFrame._uiRootTr.Find("Battle/Projs");
		_rootTr.Find("Samples").gameObject.SetActive(false);
	}

	public Transform Acquire(string sampleName,  // Config.cs 참고
							int depth)
	{
		Transform sampleTr = _rootTr.Find("Samples/" + sampleName);

		Transform retTr = null;
		if(_projPool.Count > 0)
		{
			retTr = _projPool[0];
			_projPool.RemoveAt(0);
		}
		else
		{
			retTr = Object.Instantiate(sampleTr.gameObject, _rootTr).transform;
			retTr.gameObject.name = (++_instanceCnt).ToString();
		}

		// A reused object may have come from another sample, so sprite and collider settings are
		// copied from the requested sample on every acquire.
		Util.CopyUISpriteSetting(
			sampleTr.GetComponent<UISprite>(),
			retTr.GetComponent<UISprite>(),
			depth);

		Util.CopyBoxCollider2DSetting(
			sampleTr.GetComponent<BoxCollider2D>(),
			retTr.GetComponent<BoxCollider2D>());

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

		_projPool.Add(tr);
	}
}
