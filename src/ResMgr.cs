/*
 * Caches UI atlases loaded from Resources, and hands out pooled UI objects, where inactive
 * children under a per-type parent path count as free. Init must run before
 * AcquireInactiveGameObject, since it registers those paths and deactivates every existing child.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResMgr
{
	public enum Type
	{
		// contents
		KamikaziTimer,
	}

	Dictionary<string, UIAtlas> _uiAtlasDict = new Dictionary<string, UIAtlas>();

	Dictionary<Type, string> _resParentPathDict = new Dictionary<Type, string>();

	public ResMgr()
	{
	}

	public void Init()
	{
		_resParentPathDict.Add(Type.KamikaziTimer, "Battle/KamikaziTimers");

		foreach (KeyValuePair<Type, string> kvPair in _resParentPathDict)
		{
			Transform parentTr = MainFrame._uiRootTr.Find(kvPair.Value);
			for(int i = 0; i < parentTr.childCount; ++i)
			{
				parentTr.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	public void Update()
	{
	}

	public UIAtlas GetUIAtlas(string atlasName) // atlasName is asset name(same as prefab name) without extension.
	{
		// Each atlas is loaded from Resources/AtlasPrefabs once; later calls return the cached
		// component.
		if(!_uiAtlasDict.ContainsKey(atlasName))
		{
			GameObject gameObj = Resources.Load(string.Format("AtlasPrefabs/{0}", atlasName)) as GameObject;

			Util.Assert(gameObj != null);

			UIAtlas uiAtlas = gameObj.GetComponent<UIAtlas>();
			Util.Assert(uiAtlas != null);

			_uiAtlasDict.Add(atlasName, uiAtlas);
		}

		return _uiAtlasDict[atlasName];
	}

	public Transform AcquireInactiveGameObject(Type resType)
	{
		Util.Assert(_resParentPathDict.ContainsKey(resType));
		Transform parentTr = MainFrame._uiRootTr.Find(_resParentPathDict[resType]);

		Transform retTr = null;
		for(int i = 0; i < parentTr.childCount; ++i)
		{
			Transform eachTr = parentTr.GetChild(i);
			if(!eachTr.gameObject.activeSelf)
			{
				retTr = eachTr;
				break;
			}
		}

		// When every child is active, the first child is cloned as a template, so the parent needs
		// at least one child; the clone stays under the same parent and can be handed out again
		// once deactivated.
		if(retTr == null)
		{
			GameObject newObj = Object.Instantiate(parentTr.GetChild(0).gameObject, parentTr);
			retTr = newObj.transform;
			retTr.localScale = Vector3.one;
		}

		retTr.gameObject.SetActive(true);

		return retTr;
	}
}
