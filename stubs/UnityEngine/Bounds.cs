// Stands in for UnityEngine.Bounds: an axis-aligned box, settable center/size/extents/min/max,
// inclusive Intersects.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 _center;
		Vector3 _extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			_center = center;
			_extents = size * 0.5f;
		}

		public Vector3 center
		{
			get { return _center; }
			set { _center = value; }
		}

		public Vector3 size
		{
			get { return _extents * 2f; }
			set { _extents = value * 0.5f; }
		}

		public Vector3 extents
		{
			get { return _extents; }
			set { _extents = value; }
		}

		public Vector3 min
		{
			get { return _center - _extents; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max
		{
			get { return _center + _extents; }
			set { SetMinMax(min, value); }
		}

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			_extents = (max - min) * 0.5f;
			_center = min + _extents;
		}

		public bool Intersects(Bounds bounds)
		{
			Vector3 aMin = min, aMax = max, bMin = bounds.min, bMax = bounds.max;
			return aMin.x <= bMax.x && aMax.x >= bMin.x &&
				aMin.y <= bMax.y && aMax.y >= bMin.y &&
				aMin.z <= bMax.z && aMax.z >= bMin.z;
		}

		public float SqrDistance(Vector3 point)
		{
			Vector3 aMin = min, aMax = max;
			float d = 0f;
			d += AxisSqr(point.x, aMin.x, aMax.x);
			d += AxisSqr(point.y, aMin.y, aMax.y);
			d += AxisSqr(point.z, aMin.z, aMax.z);
			return d;
		}

		static float AxisSqr(float p, float lo, float hi)
		{
			if (p < lo)
				return (lo - p) * (lo - p);
			if (p > hi)
				return (p - hi) * (p - hi);
			return 0f;
		}
	}
}
