// Stand-in of the Unity 3 engine: value types and math.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public float magnitude => (float)Math.Sqrt(x * x + y * y);

		public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

		/// <summary>
		/// Prints two decimals, while Unity's Vector2.ToString prints one, so strings logged or
		/// compared here differ from the engine's.
		/// </summary>
		public override string ToString() => $"({x:0.00}, {y:0.00})";
	}

	[Serializable]
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 forward => new Vector3(0, 0, 1);

		internal float sqrMagnitude => x * x + y * y + z * z;

		public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a - b).sqrMagnitude);

		internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		internal static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		internal static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		/// <summary>
		/// Prints two decimals, as Vector2 does here, while Unity prints one.
		/// </summary>
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	/// <summary>A rotation kept as a 3x3 matrix; Euler angles in Unity's order (z, then x, then y).</summary>
	internal struct Rotation
	{
		private readonly float[] m;

		private Rotation(float[] m) { this.m = m; }

		internal static Rotation identity => new Rotation(new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 });

		internal static Rotation Euler(Vector3 e)
		{
			float d = (float)(Math.PI / 180);
			double cx = Math.Cos(e.x * d), sx = Math.Sin(e.x * d);
			double cy = Math.Cos(e.y * d), sy = Math.Sin(e.y * d);
			double cz = Math.Cos(e.z * d), sz = Math.Sin(e.z * d);
			var rx = new Rotation(new[] { 1f, 0, 0, 0, (float)cx, (float)-sx, 0, (float)sx, (float)cx });
			var ry = new Rotation(new[] { (float)cy, 0, (float)sy, 0, 1, 0, (float)-sy, 0, (float)cy });
			var rz = new Rotation(new[] { (float)cz, (float)-sz, 0, (float)sz, (float)cz, 0, 0, 0, 1 });
			return ry * rx * rz;
		}

		internal Vector3 eulerAngles
		{
			get
			{
				float r = (float)(180 / Math.PI);
				float x = (float)Math.Asin(Math.Clamp(-m[5], -1f, 1f));
				float y, z;
				if (Math.Abs(m[5]) < 0.9999f)
				{
					y = (float)Math.Atan2(m[2], m[8]);
					z = (float)Math.Atan2(m[3], m[4]);
				}
				else
				{
					y = (float)Math.Atan2(-m[6], m[0]);
					z = 0;
				}
				return new Vector3(Wrap(x * r), Wrap(y * r), Wrap(z * r));
			}
		}

		/// <summary>
		/// Besides wrapping into 0 to 360, this rounds to three decimals and turns values just
		/// under 360 into 0. Unity's eulerAngles does neither, so a reading Unity gives as 359.9999
		/// comes back here as 0.
		/// </summary>
		private static float Wrap(float a)
		{
			a %= 360;
			if (a < 0) a += 360;
			if (a > 359.999f) a = 0;
			return (float)Math.Round(a, 3);
		}

		internal Rotation Inverse => new Rotation(new[] { m[0], m[3], m[6], m[1], m[4], m[7], m[2], m[5], m[8] });

		public static Rotation operator *(Rotation a, Rotation b)
		{
			var r = new float[9];
			for (int i = 0; i < 3; i++)
				for (int j = 0; j < 3; j++)
					r[i * 3 + j] = a.m[i * 3] * b.m[j] + a.m[i * 3 + 1] * b.m[3 + j] + a.m[i * 3 + 2] * b.m[6 + j];
			return new Rotation(r);
		}

		public static Vector3 operator *(Rotation a, Vector3 v) =>
			new Vector3(a.m[0] * v.x + a.m[1] * v.y + a.m[2] * v.z, a.m[3] * v.x + a.m[4] * v.y + a.m[5] * v.z, a.m[6] * v.x + a.m[7] * v.y + a.m[8] * v.z);
	}

	[Serializable]
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	[Serializable]
	public struct Rect
	{
		private float left, top, w, h;

		public Rect(float left, float top, float width, float height) { this.left = left; this.top = top; w = width; h = height; }

		internal float x { get => left; set => left = value; }
		internal float y { get => top; set => top = value; }
		internal float width { get => w; set => w = value; }
		public float height { get => h; set => h = value; }

		public float xMin { get => left; set { w += left - value; left = value; } }
		public float yMin { get => top; set { h += top - value; top = value; } }
		public float xMax { get => left + w; set => w = value - left; }
		public float yMax { get => top + h; set => h = value - top; }

		public Vector2 center
		{
			get => new Vector2(left + w / 2, top + h / 2);
			set { left = value.x - w / 2; top = value.y - h / 2; }
		}
	}

	public struct Bounds
	{
		internal Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		internal static Bounds FromMinMax(Vector3 min, Vector3 max) => new Bounds((min + max) * 0.5f, max - min);

		public Vector3 center { get; private set; }
		public Vector3 size { get; private set; }
		public Vector3 min => center - size * 0.5f;
		public Vector3 max => center + size * 0.5f;
	}

	public struct Ray
	{
		internal Vector3 origin;
		internal Vector3 direction;

		internal Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			float l = (float)Math.Sqrt(direction.sqrMagnitude);
			this.direction = l > 0 ? direction * (1 / l) : direction;
		}

		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct Plane
	{
		private readonly Vector3 normal;
		private readonly float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			normal = new Ray(Vector3.forward, inNormal).direction;
			distance = -Vector3.Dot(normal, inPoint);
		}

		public bool Raycast(Ray ray, out float enter)
		{
			float d = Vector3.Dot(ray.direction, normal);
			float n = -Vector3.Dot(ray.origin, normal) - distance;
			if (Math.Abs(d) < 1e-6f) { enter = 0; return false; }
			enter = n / d;
			return enter > 0;
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = 0.0174532924F;
		public const float Rad2Deg = 57.29578F;

		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int value) => Math.Abs(value);
		public static float Atan(float f) => (float)Math.Atan(f);
		public static float Tan(float f) => (float)Math.Tan(f);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Ceil(float f) => (float)Math.Ceiling(f);
		/// <summary>Rounds half to even, as Unity does.</summary>
		public static float Round(float f) => (float)Math.Round(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float Lerp(float from, float to, float t) => from + (to - from) * Math.Clamp(t, 0f, 1f);

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Math.Abs(target - current) <= maxDelta) return target;
			return current + Math.Sign(target - current) * maxDelta;
		}
	}

	public static class Random
	{
		/// <summary>
		/// The generator is always seeded with 1, so every run draws the same sequence, whereas
		/// Unity seeds its generator differently at each start.
		/// </summary>
		internal static System.Random generator = new System.Random(1);

		/// <summary>The top is excluded; an empty range gives min.</summary>
		public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
	}
}
