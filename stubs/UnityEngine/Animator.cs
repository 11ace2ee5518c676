// Stands in for UnityEngine.Animator: only its speed and enabled flag; nothing is animated.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		float _speed = 1f;

		public float speed
		{
			get { return _speed; }
			set { _speed = value; }
		}
	}
}
