/*
 * Pools Fx instances in a list. A play request reuses the first entry whose _tr is null, otherwise
 * appends a new one, then starts it at a world or local position. Update ticks every pooled entry,
 * idle or not.
 */
using UnityEngine;
using System.Collections.Generic;

public class FxMgr
{
	List<Fx> _fxList = new List<Fx>();

	public FxMgr()
	{
	}

	public void Init()
	{
	}

	public void Update()
	{
		for (int i = 0; i < _fxList.Count; i++)
			_fxList[i].Update();
	}

	public Fx Play_GroundSmoke(Vector3 charBottomWorldPos, float charDir)
	{
		Fx fx = Play_WorldPos("GroundSmoke", charBottomWorldPos, charDir);
		// A bottom pivot, followed by setting the position again, puts the smoke's lower edge at
		// the character's feet instead of its center.
		fx._uiSprite.pivot = UIWidget.Pivot.Bottom; // 스프라이트 기준위치 변경
		fx._tr.position = charBottomWorldPos; // 원하는 바닥이 기준이 되도록 위치조정
		return fx;
	}

	public Fx Play_WorldPos(string fxName, Vector3 fxWorldPos, float dir, bool loop = false)
	{
		// Find available fx.
		Fx newFx = null;
		for (int i = 0; i < _fxList.Count; i++)
		{
			// A null _tr marks an entry as free; entries are never removed, and the list grows
			// only when all are busy.
			if (_fxList[i]._tr == null)
			{
				newFx = _fxList[i];
				break;
			}
		}

		if (newFx == null)
		{
			newFx = new Fx();
			_fxList.Add(newFx);
		}

		// 시작.
		newFx.Play_WorldPos(fxName, fxWorldPos, dir, loop);
		return newFx;
	}

	public Fx Play_LocalPos(string fxName, Vector3 fxLocalPos, float dir = 1f, bool loop = false)
	{
		// Find available fx.
		Fx newFx = null;
		for (int i = 0; i < _fxList.Count; i++)
		{
			if (_fxList[i]._tr == null)
			{
				newFx = _fxList[i];
				break;
			}
		}

		if (newFx == null)
		{
			newFx = new Fx();
			_fxList.Add(newFx);
		}

		// 시작.
		newFx.Play_LocalPos(fxName, fxLocalPos, dir, loop);
		return newFx;
	}

	// Debug.
	public void DrawBowline()
	{
	}
}
