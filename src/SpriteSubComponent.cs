/*
 * Unity component that updates every SpriteSub attached to its game object each frame;
 * GetSpriteSubComponent adds it on demand, and Clear uninitializes and drops all subs, as the
 * object pools do on release.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteSubComponent : MonoBehaviour
{
	public List<SpriteSub> _spriteSubList = new List<SpriteSub>();

	public static SpriteSubComponent GetSpriteSubComponent(Transform tr)
	{
		GameObject obj = tr.gameObject;

		SpriteSubComponent retSubCom = obj.GetComponent<SpriteSubComponent>();
		if(retSubCom == null)
		{
			retSubCom = obj.AddComponent<SpriteSubComponent>();
		}

		return retSubCom;
	}

	void Start()
	{
	}

	void Update()
	{
		for(int i = 0; i < _spriteSubList.Count; ++i)
		{
			_spriteSubList[i].Update();
		}
	}

	public void Clear()
	{
		for(int i = 0; i < _spriteSubList.Count; ++i)
		{
			_spriteSubList[i].Uninit();
		}
		_spriteSubList.Clear();
	}
}
