using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools UI objects under fixed parent transforms; an inactive child is free, an active one is in
/// use.
/// </summary>
public class InstantGameObjMgr
{
	/********************************************************************/
	/* Public.															*/
	/********************************************************************/
	public enum Type
	{
		DamageText,
		HpBar,
	}

	public Dictionary<Type, Transform> _poolTrDict = new Dictionary<Type, Transform>();

	public InstantGameObjMgr()
	{
	}

	public void Init()
	{
		_poolTrDict.Add(Type.DamageText, MainFrame._uiRootTr.Find("Battle/DamageTexts"));
		_poolTrDict.Add(Type.HpBar, MainFrame._uiRootTr.Find("Battle/HpBars"));

		foreach (var poolTr in _poolTrDict.Values)
		{
			// Every pooled child starts inactive, so all of them are free after Init.
			for (int i = 0; i < poolTr.childCount; ++i)
				poolTr.GetChild(i).gameObject.SetActive(false);
		}
	}

	// 타입에 맞는 게임 오브젝트 얻기.
	// 타입별 Pool이 특정 자료구조를 쓰지 말고 그냥 List형을 쓰고 액티브 속성을 찾도록.
	public Transform GetAvailableGameObjectTr(Type objType)
	{
		Util.Assert(_poolTrDict.ContainsKey(objType) == true);

		Transform targetTr = null;

		// 해당 pool을 검색한다.
		Transform availablesTr = _poolTrDict[objType];
		for (int i = 0; i < availablesTr.childCount; ++i)
		{
			Transform searchTr = availablesTr.GetChild(i);
			if (searchTr.gameObject.activeSelf == false)
			{
				// A cocktail ready.
				targetTr = searchTr;
				break;
			}
		}

		if (targetTr == null)
		{
			// 남은 칵테일이 없다? 새로 만든다.
			// Search origin transform.
			Util.Assert(availablesTr.childCount > 0);
			Transform originTr = availablesTr.GetChild(0);

			// Make.
			GameObject newObj = MonoBehaviour.Instantiate(originTr.gameObject, availablesTr);
			targetTr = newObj.transform;
		}

		targetTr.gameObject.SetActive(true);
		return targetTr;
	}
}
