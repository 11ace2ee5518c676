// Stands in for UnityEngine.Collider, BoxCollider, Collider2D, BoxCollider2D, Camera, Ray and
// RaycastHit. No physics: BoxCollider2D.bounds is the world box of the collider, and a 3D BoxCollider
// answers a ray by its world box in x, y. The UI camera maps a screen point straight to the same
// world x, y.
// Placeholder layout: the 3D BoxColliders are touch areas, all made at the same spot, so a touch on
// one would hit all. Each new BoxCollider (not a copy made by Instantiate) gets its own center, side
// by side: the k-th one made since Engine.Reset has center (k*2, 0, 0) in its node's local space.
// worldCenter (stand-in only) is where the runner touches a node.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
	}

	public class Camera : Behaviour
	{
		public Ray ScreenPointToRay(Vector3 pos)
		{
			return new Ray(new Vector3(pos.x, pos.y, -1000f), Vector3.forward);
		}
	}

	public class Collider : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 _center;
		Vector3 _size = Vector3.one;

		public BoxCollider()
		{
			_center = new Vector3(Engine.s_boxColliderCnt * 2f, 0f, 0f);
			Engine.s_boxColliderCnt++;
		}

		public Vector3 center
		{
			get { return _center; }
			set { _center = value; }
		}

		public Vector3 size
		{
			get { return _size; }
			set { _size = value; }
		}

		/// <summary>Stand-in only: the collider's center in world space.</summary>
		public Vector3 worldCenter
		{
			get { return transform.position + Transform.Scale(transform.lossyScale, _center); }
		}

		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy)
				return false;
			Vector3 c = worldCenter;
			Vector3 s = Transform.Scale(_size, transform.lossyScale);
			float hx = System.Math.Abs(s.x) * 0.5f;
			float hy = System.Math.Abs(s.y) * 0.5f;
			return ray.origin.x >= c.x - hx && ray.origin.x <= c.x + hx &&
				ray.origin.y >= c.y - hy && ray.origin.y <= c.y + hy;
		}
	}

	public class Collider2D : Behaviour
	{
		Vector2 _offset;

		public Vector2 offset
		{
			get { return _offset; }
			set { _offset = value; }
		}

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider2D : Collider2D
	{
		Vector2 _size = new Vector2(1f, 1f);

		public Vector2 size
		{
			get { return _size; }
			set { _size = value; }
		}

		/// <summary>World-space box: the node's position plus the scaled offset, |size x lossyScale|, z size 0.</summary>
		public override Bounds bounds
		{
			get
			{
				Transform tr = transform;
				Vector3 scale = tr.lossyScale;
				Vector3 center = tr.position + Transform.Scale(scale, offset);
				Vector3 size = new Vector3(System.Math.Abs(_size.x * scale.x), System.Math.Abs(_size.y * scale.y), 0f);
				return new Bounds(center, size);
			}
		}
	}
}
