/*
 * Keeps a pooled health bar floating above one character. GetHpBar reuses the active bar already
 * bound to that character's instance id, or else takes a free pooled object, initializes it and
 * sets its width. ApplyDamage shows the bar, sets its fill and schedules hiding. Update keeps it
 * above the character until that time, then calls Off.
 */
using UnityEngine;

public class HpBar : MonoBehaviour
{
	//初始化/状态变量
	bool _isInited;

	State _state = State.Invisible;
	/// <summary>
	/// Time.time at which a showing bar starts disappearing; ApplyDamage sets it.
	/// </summary>
	float _disappearBeginTime;

	const float _disappearDur = 1f;
	
	enum State
	{
		Showing,
		Disappearing,
		Invisible
	}

	//功能变量
	public Transform _tr;
	GameObject _go;

	UISprite _bgUiSprite;
	UISlider _uiSlider;

	public Character _character;

	public static HpBar GetHpBar(Character character, bool returnActiveOnly, int hpBarWidth)
	{
		// 遍历查找激活中的，匹配编号的。
		Transform t = MainFrame._instantGameObjMgr._poolTrDict[InstantGameObjMgr.Type.HpBar];
		HpBar h = null;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform tChild = t.GetChild(i);
			HpBar childHpBar = tChild.GetComponent<HpBar>();
			// Inactive bars are skipped even if still bound to this character.
			if (tChild.gameObject.activeSelf && childHpBar._character._instanceId == character._instanceId)
			{
				h = childHpBar;
				break;
			}
		}

		// 没有寻获。
		bool getAvailable = (h == null && !returnActiveOnly);
		// With returnActiveOnly set and no active match, null is returned and no pooled object is
		// taken.
		if (getAvailable)
		{
			Transform tAvailable = MainFrame._instantGameObjMgr.GetAvailableGameObjectTr(InstantGameObjMgr.Type.HpBar);
			h = tAvailable.GetComponent<HpBar>();
			h.Init();
			h._tr.GetComponent<UISprite>().width = hpBarWidth;
		}

		if (h != null)
		{
			h._character = character;
			h.UpdatePos();
		}

		return h;
	}
	
	void Start()
	{
	}
	
	public void Init()
	{
		// Makes repeat calls on a reused pooled bar harmless.
		if (_isInited)
			return;
		
		_tr = transform;
		_go = gameObject;
		_go.SetActive(false);
		
		_bgUiSprite = GetComponent<UISprite>();
		_uiSlider = GetComponent<UISlider>();
		
		_uiSlider.value = 1f;
		
		_state = State.Invisible;
		
		_isInited = true;
	}
	
	void Update()
	{
		if (_state == State.Showing)
		{
			if (Time.time >= _disappearBeginTime)
			{
				_state = State.Disappearing;
			}
			else
			{
				UpdatePos();
			}
		}
		
		// Checked again in the same frame, so an expired bar turns off at once.
		if (_state == State.Disappearing)
		{
			Off();
		}
	}

	public static Vector3 CalcBarPos(Character owner)
	{
		Vector3 tarPos = owner._tr.localPosition;
		float offsetY = owner.GetBodyHeight();

		Vector3 barPos = tarPos;
		// Example: local y 100 and body height 60 give bar y 200.
		barPos.y += offsetY + 40f;

		return barPos;
	}
	
	void UpdatePos()
	{
		_tr.localPosition = CalcBarPos(_character);
	}
	
	//机会上，刷新血条显示。
	public void ApplyDamage(Character character, int hp, int maxHp)
	{
		_go.SetActive(true);
		
		//刷新数值。
		_uiSlider.value = hp * 1f / maxHp;

		_state = State.Showing;

		bool isShowHpNumInsteadOfBar = false;
		
		Color bgColor = Color.black;
		if(character.GetTeam()==Team.Monster && isShowHpNumInsteadOfBar)
			bgColor = new Color(0.9019608f,0.9019608f,0.9019608f, 1f);
		_bgUiSprite.color = bgColor;
		
		// A living character's bar stays two seconds; at hp 0 or less it hides after 0.2 seconds.
		_disappearBeginTime = Time.time + (hp > 0 ? 2f : 0.2f);
		_character = character;
		 
		 UpdatePos();
	}
	
	public void Off()
	{
		_go.SetActive(false);
		_state = State.Invisible;
	}
	
}
