// Stands in for NGUI's UIWidgetContainer, UIButtonColor, UIButton, UIPlaySound, UIProgressBar and
// UISlider: data holders. A tap is delivered by the runner (NGUI's camera does not exist here);
// onClick and onChange hold the game's EventDelegates.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButtonColor : UIWidgetContainer
{
	public GameObject tweenTarget;
	public Color hover = Color.white;
	public Color pressed = Color.white;
	public Color disabledColor = Color.white;

	Color _defaultColor = Color.white;

	public Color defaultColor
	{
		get { return _defaultColor; }
		set { _defaultColor = value; }
	}
}

public class UIButton : UIButtonColor
{
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public Sprite hoverSprite2D;
	public Sprite pressedSprite2D;
	public Sprite disabledSprite2D;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	string _normalSprite;
	Sprite _normalSprite2D;

	public string normalSprite
	{
		get { return _normalSprite; }
		set { _normalSprite = value; }
	}

	public Sprite normalSprite2D
	{
		get { return _normalSprite2D; }
		set { _normalSprite2D = value; }
	}
}

public class UIPlaySound : MonoBehaviour
{
}

public class UIProgressBar : UIWidgetContainer
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float _value = 1f;

	public float value
	{
		get { return _value; }
		set { _value = value; }
	}
}

public class UISlider : UIProgressBar
{
}
