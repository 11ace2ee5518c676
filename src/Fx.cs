/*
 * Plays one pooled sprite animation as a visual effect at a world or local position. A Play call
 * takes a sprite object from the shared pool, sets up a SpriteAni on it and starts it from frame
 * 0. Update must be called every frame to advance the animation. When the animation sends its End
 * event, the effect stops itself and returns the sprite object to the pool, so the same Fx can be
 * played again.
 */
using UnityEngine;

public class Fx
{
	public Transform _tr = null;
	public UISprite _uiSprite = null;
	private SpriteAni _spriteAni = null;

	/// <summary>
	/// Precondition: the Fx is fresh or already stopped, as all three fields must be null. dir
	/// becomes the x scale, so -1 mirrors the effect horizontally and 1 leaves it as drawn.
	/// </summary>
	public void Play_WorldPos(string fxName, Vector3 fxWorldPos, float dir, bool loop = false)
	{
		Util.Assert(_tr == null);
		Util.Assert(_uiSprite == null);
		Util.Assert(_spriteAni == null);

		_tr = MainFrame._spriteObjPool.Acquire("Fx", (int)Transition.DepthLayer.Fx);
		_uiSprite = _tr.GetComponent<UISprite>();

		_spriteAni = new SpriteAni();
		_spriteAni.Init(_uiSprite, MainFrame._aniInfoMgr.GetAniInfo("Fx", fxName));
		_spriteAni._spriteAniEventHandelr = HandleSpriteAniEvent;

		_tr.position = fxWorldPos;
		_tr.localScale = new Vector3(dir, 1f, 1f);
		_tr.gameObject.SetActive(true);

		_spriteAni.Activate(0, loop, 1f);
	}

	/// <summary>
	/// This is the same as Play_WorldPos, except the position is set relative to the parent of the
	/// pooled object.
	/// </summary>
	public void Play_LocalPos(string fxName, Vector3 fxLocalPos, float dir, bool loop = false)
	{
		Util.Assert(_tr == null);
		Util.Assert(_uiSprite == null);
		Util.Assert(_spriteAni == null);

		_tr = MainFrame._spriteObjPool.Acquire("Fx", (int)Transition.DepthLayer.Fx);
		_uiSprite = _tr.GetComponent<UISprite>();

		_spriteAni = new SpriteAni();
		_spriteAni.Init(_uiSprite, MainFrame._aniInfoMgr.GetAniInfo("Fx", fxName));
		_spriteAni._spriteAniEventHandelr = HandleSpriteAniEvent;

		_tr.localPosition = fxLocalPos;
		_tr.localScale = new Vector3(dir, 1f, 1f);
		_tr.gameObject.SetActive(true);

		_spriteAni.Activate(0, loop, 1f);
	}

	public void Update()
	{
		if (_spriteAni != null)
		{
			_spriteAni.Update();
		}
	}

	/// <summary>
	/// Stop asserts that the effect is playing. After an End event has already stopped it, calling
	/// Stop again trips that assertion.
	/// </summary>
	public void Stop()
	{
		Util.Assert(_tr != null);

		_spriteAni.Deactivate();
		_spriteAni.Uninit();
		_spriteAni = null;

		MainFrame._spriteObjPool.Release(_tr);
		_tr = null;
		_uiSprite = null;
	}

	/// <summary>
	/// A non-looping animation ends here and releases itself. A looping animation is released only
	/// when the caller calls Stop.
	/// </summary>
	private void HandleSpriteAniEvent(SpriteAni.SpriteAniEvent spriteAniEvent, SpriteAni spriteAni)
	{
		if (spriteAniEvent == SpriteAni.SpriteAniEvent.End)
		{
			Stop();
		}
	}
}
