// Stands in for UnityEngine.Sprite: only the type (NGUI's UIButton holds Sprite fields).
namespace UnityEngine
{
	public class Sprite : Object
	{
	}
}
