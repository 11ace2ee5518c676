/*
 * Shows a pooled portal at a monster's spawn position from _beginTime onward. The portal is sized
 * from the monster's scaled body and its animation speed is set from the _beginTime to _finishTime
 * window. Update creates it once and Uninit returns it to the pool.
 */
using UnityEngine;

public class MonsterSpawnPortal
{
	private string _charId = string.Empty;
	private int _lv = 0;
	private float _beginTime = 0;
	private float _finishTime = 0;

	private Vector3 _localPos = Vector3.zero;
	private Transform _portalTr = null;

	public void Init(string characterId, int lv, Vector3 localPos, float beginTime, float finishTime)
	{
		_charId = characterId;
		_lv = lv;
		_localPos = localPos;
		_beginTime = beginTime;
		_finishTime = finishTime;
	}

	public void Uninit()
	{
		if (_portalTr != null)
		{
			BtResMgr._monsterSpawnPortalResources.ReturnRes(_portalTr);
			_portalTr = null;
		}
	}

	public void Update()
	{
		var movable = true;

		if (_portalTr == null && Time.time >= _beginTime)
		{
			var sampleCharName = Db.GetStr(Table.Name.character, _charId, "sample_name");
			var srcTr = MainFrame._charModelPool._samplesTr.Find(sampleCharName);
			var sampleCharWidth = srcTr.GetComponent<UISprite>().width;
			var charSpriteWidth = CharacterUtil.GetCharacterSpriteWidth(_charId, _lv);

			var bodyWidth = 0f;
			var bodyHeight = 0f;
			var bodyRadius = 0f;
			var hasBody = CharacterUtil.GetBodyWidthHeight(srcTr, ref bodyWidth, ref bodyHeight, ref bodyRadius);
				
			Util.Assert(hasBody == movable);
			
			// Scales the sample body by the sprite width ratio; a sample width of 100 and a sprite
			// width of 150 give 1.5.
			var bodyMul = (float)charSpriteWidth / (float)sampleCharWidth;
			bodyWidth *= bodyMul;
			bodyHeight *= bodyMul;
			bodyRadius *= bodyMul;

			_portalTr = BtResMgr._monsterSpawnPortalResources.RequireRes();
			_portalTr.localPosition = _localPos;

			var sprite = _portalTr.Find("Sprite").GetComponent<UISprite>();

			// The portal is a square whose side is the average of the body width and height.
			var size = (int)((bodyWidth + bodyHeight) * 0.5f);
			sprite.width = size;
			sprite.height = size;

			var totalAniTime = _finishTime - _beginTime;
			// A shorter window plays faster; for example, a 1.5 second window gives a speed of 2.
			var aniSpeed = 3f / totalAniTime;
			_portalTr.GetComponent<Animator>().speed = aniSpeed;
		}
	}
}
