// Stand-in for the Unity engine (UnityEngine): the value types and math helpers the game calls.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this * (1 / m) : zero; } }
		public void Set(float new_x, float new_y, float new_z) { x = new_x; y = new_y; z = new_z; }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			return (m <= maxDistanceDelta || m == 0) ? target : current + d * (maxDistanceDelta / m);
		}
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 lhs, Vector3 rhs) { return (lhs - rhs).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	/// <summary>
	/// This stub keeps only the Euler angles it is given and does no rotation math. Unity stores a
	/// unit quaternion and gives eulerAngles back converted into 0 to 360 degrees.
	/// </summary>
	public struct Quaternion
	{
		Vector3 m_Euler;
		public static Quaternion identity { get { return new Quaternion(); } }
		public Vector3 eulerAngles { get { return m_Euler; } set { m_Euler = value; } }
		public static Quaternion Euler(Vector3 euler) { Quaternion q = new Quaternion(); q.m_Euler = euler; return q; }
		public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin { get { return x; } set { width += x - value; x = value; } }
		public float yMin { get { return y; } set { height += y - value; y = value; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }
		public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }
		public bool Contains(Vector3 point) { return Contains(new Vector2(point.x, point.y)); }
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Intersects(Bounds bounds)
		{
			return min.x <= bounds.max.x && max.x >= bounds.min.x && min.y <= bounds.max.y && max.y >= bounds.min.y && min.z <= bounds.max.z && max.z >= bounds.min.z;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
		public float distance;
	}

	/// <summary>
	/// An unknown name gives a layer from 8 to 31, derived from the name's hash, where Unity's
	/// NameToLayer returns -1.
	/// </summary>
	public struct LayerMask
	{
		int m_Mask;
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static implicit operator int(LayerMask m) { return m.m_Mask; }
		public static LayerMask NameToLayer(string layerName)
		{
			LayerMask m = new LayerMask();
			m.m_Mask = Array.IndexOf(s_Names, layerName);
			if (m.m_Mask < 0) m.m_Mask = 8 + (Math.Abs(layerName.GetHashCode()) % 24);
			return m;
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int f) { return Math.Abs(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Sign(float f) { return f >= 0 ? 1 : -1; }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
	}

	/// <summary>
	/// Both float results here exclude the upper bound, while Unity's Random.value and float Range
	/// include it.
	/// </summary>
	public static class Random
	{
		static System.Random s_Random = new System.Random();
		public static int seed { set { s_Random = new System.Random(value); } }
		public static float value { get { return (float)s_Random.NextDouble(); } }
		public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
	}
}

namespace UnityEngine
{
	/// <summary>
	/// A new curve here starts with keys (0,0) and (1,1), and an empty key list keeps them. In
	/// Unity, a curve built without keys has none and evaluates to 0.
	/// </summary>
	[System.Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = { new Keyframe(0, 0), new Keyframe(1, 1) };
		public AnimationCurve(params Keyframe[] keys) { if (keys.Length > 0) this.keys = keys; }
		/// <summary>The value at <paramref name="time"/>, linear between the keys.</summary>
		public float Evaluate(float time)
		{
			// Values between keys are linear here, while Unity interpolates along each key's
			// tangents.
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time) return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
			return keys[keys.Length - 1].value;
		}
	}
	public struct Keyframe { public float time, value; public Keyframe(float time, float value) { this.time = time; this.value = value; } }
}
