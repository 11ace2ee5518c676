// Stands in for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UILabel, UITexture, UIAtlas):
// data holders, nothing is drawn. Placeholder defaults: 100x100, depth 0, white, pivot Bottom.
using UnityEngine;

public class UIRect : MonoBehaviour
{
}

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight
	}

	Color _color = Color.white;
	int _width = 100;
	int _height = 100;
	int _depth;
	Pivot _pivot = Pivot.Bottom;
	AspectRatioSource _keepAspectRatio = AspectRatioSource.Free;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public int width
	{
		get { return _width; }
		set { _width = value; }
	}

	public int height
	{
		get { return _height; }
		set { _height = value; }
	}

	public int depth
	{
		get { return _depth; }
		set { _depth = value; }
	}

	public Pivot pivot
	{
		get { return _pivot; }
		set { _pivot = value; }
	}

	public AspectRatioSource keepAspectRatio
	{
		get { return _keepAspectRatio; }
		set { _keepAspectRatio = value; }
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced
	}

	Type _type = Type.Simple;

	public Type type
	{
		get { return _type; }
		set { _type = value; }
	}
}

public class UISprite : UIBasicSprite
{
	UIAtlas _atlas;
	string _spriteName;

	public UIAtlas atlas
	{
		get { return _atlas; }
		set { _atlas = value; }
	}

	public string spriteName
	{
		get { return _spriteName; }
		set { _spriteName = value; }
	}
}

public class UITexture : UIBasicSprite
{
}

public class UILabel : UIWidget
{
	string _text = string.Empty;
	int _fontSize = 16;

	public string text
	{
		get { return _text; }
		set { _text = value; }
	}

	public int fontSize
	{
		get { return _fontSize; }
		set { _fontSize = value; }
	}
}

public class UIAtlas : MonoBehaviour
{
}
