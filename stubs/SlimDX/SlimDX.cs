// Stand-in for SlimDX, the Windows-only DirectX wrapper: only the members DMNMns calls, the maths handed on to System.Numerics.
using N = System.Numerics;

namespace SlimDX
{
	public struct Vector2
	{
		public float X, Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}
	}

	public struct Vector3
	{
		internal N.Vector3 v;

		Vector3(N.Vector3 v)
		{
			this.v = v;
		}
		public Vector3(float x, float y, float z) : this(new N.Vector3(x, y, z))
		{
		}
		/// <summary>
		/// X, Y and Z can only be read here, whereas SlimDX's Vector3 lets each component be set
		/// directly.
		/// </summary>
		public float X { get { return v.X; } }
		public float Y { get { return v.Y; } }
		public float Z { get { return v.Z; } }
		public static Vector3 Zero { get { return new Vector3(N.Vector3.Zero); } }
		public static Vector3 UnitX { get { return new Vector3(N.Vector3.UnitX); } }
		public static Vector3 UnitY { get { return new Vector3(N.Vector3.UnitY); } }
		public static Vector3 UnitZ { get { return new Vector3(N.Vector3.UnitZ); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.v + b.v); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.v * f); }
	}

	public struct Quaternion
	{
		N.Quaternion q;

		Quaternion(N.Quaternion q)
		{
			this.q = q;
		}
		public float X { get { return q.X; } }
		public float Y { get { return q.Y; } }
		public float Z { get { return q.Z; } }
		public float W { get { return q.W; } }
		public static Quaternion Identity { get { return new Quaternion(N.Quaternion.Identity); } }
		public static Quaternion RotationAxis(Vector3 axis, float angle) { return new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.v), angle)); }
		public static Quaternion Normalize(Quaternion a) { return new Quaternion(N.Quaternion.Normalize(a.q)); }
		// DirectX's order: a * b rotates by a, then by b
		public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(N.Quaternion.Concatenate(a.q, b.q)); }
	}
}
