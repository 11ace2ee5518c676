// Stands in for the two geometry3Sharp (g3) types the game uses: Vector2i (int pair, value equality)
// and Vector3f with AngleD (unsigned angle in degrees).
using System;

namespace g3
{
	public struct Vector2i : IEquatable<Vector2i>
	{
		public int x;
		public int y;

		public Vector2i(int x, int y)
		{
			this.x = x;
			this.y = y;
		}

		public bool Equals(Vector2i other)
		{
			return x == other.x && y == other.y;
		}

		public override bool Equals(object obj)
		{
			return obj is Vector2i && Equals((Vector2i)obj);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y);
		}

		public static bool operator ==(Vector2i a, Vector2i b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(Vector2i a, Vector2i b)
		{
			return !a.Equals(b);
		}

		public override string ToString()
		{
			return string.Format("{0} {1}", x, y);
		}
	}

	public struct Vector3f
	{
		public float x;
		public float y;
		public float z;

		public Vector3f(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		/// <summary>The angle between the two directions in degrees, 0..180.</summary>
		public float AngleD(Vector3f b)
		{
			double la = Math.Sqrt(x * x + y * y + z * z);
			double lb = Math.Sqrt(b.x * b.x + b.y * b.y + b.z * b.z);
			if (la == 0 || lb == 0)
				return 0f;
			double cos = (x * b.x + y * b.y + z * b.z) / (la * lb);
			cos = Math.Max(-1.0, Math.Min(1.0, cos));
			return (float)(Math.Acos(cos) * 180.0 / Math.PI);
		}
	}
}
