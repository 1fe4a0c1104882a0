// Stand-in for the engine's math types: Vector2, Vector3, Quaternion, Mathf, Color, Color32, Rect,
// Bounds and LayerMask, with the operations the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float _x, float _y)
		{
			x = _x;
			y = _y;
		}

		public static Vector2 zero { get { return new Vector2 (0, 0); } }

		public static Vector2 one { get { return new Vector2 (1, 1); } }

		public float sqrMagnitude { get { return x * x + y * y; } }

		public float magnitude { get { return (float)Math.Sqrt (sqrMagnitude); } }

		public static Vector2 Lerp (Vector2 _a, Vector2 _b, float _t)
		{
			_t = Mathf.Clamp01 (_t);
			return new Vector2 (_a.x + (_b.x - _a.x) * _t, _a.y + (_b.y - _a.y) * _t);
		}

		public static float Dot (Vector2 _a, Vector2 _b)
		{
			return _a.x * _b.x + _a.y * _b.y;
		}

		public static Vector2 operator + (Vector2 _a, Vector2 _b) { return new Vector2 (_a.x + _b.x, _a.y + _b.y); }

		public static Vector2 operator - (Vector2 _a, Vector2 _b) { return new Vector2 (_a.x - _b.x, _a.y - _b.y); }

		public static Vector2 operator - (Vector2 _a) { return new Vector2 (-_a.x, -_a.y); }

		public static Vector2 operator * (Vector2 _a, float _d) { return new Vector2 (_a.x * _d, _a.y * _d); }

		public static Vector2 operator * (float _d, Vector2 _a) { return new Vector2 (_a.x * _d, _a.y * _d); }

		public static Vector2 operator / (Vector2 _a, float _d) { return new Vector2 (_a.x / _d, _a.y / _d); }

		public static bool operator == (Vector2 _a, Vector2 _b) { return (_a - _b).sqrMagnitude < 1e-10f; }

		public static bool operator != (Vector2 _a, Vector2 _b) { return !(_a == _b); }

		public static implicit operator Vector2 (Vector3 _v) { return new Vector2 (_v.x, _v.y); }

		public static implicit operator Vector3 (Vector2 _v) { return new Vector3 (_v.x, _v.y, 0); }

		public override bool Equals (object _other) { return _other is Vector2 && this == (Vector2)_other; }

		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode () << 2; }

		public override string ToString () { return string.Format ("({0:F2}, {1:F2})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float _x, float _y, float _z = 0)
		{
			x = _x;
			y = _y;
			z = _z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }

		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }

		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }

		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

		public static Vector3 Lerp (Vector3 _a, Vector3 _b, float _t)
		{
			_t = Mathf.Clamp01 (_t);
			return _a + (_b - _a) * _t;
		}

		public static Vector3 Scale (Vector3 _a, Vector3 _b)
		{
			return new Vector3 (_a.x * _b.x, _a.y * _b.y, _a.z * _b.z);
		}

		public static Vector3 operator + (Vector3 _a, Vector3 _b) { return new Vector3 (_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }

		public static Vector3 operator - (Vector3 _a, Vector3 _b) { return new Vector3 (_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }

		public static Vector3 operator - (Vector3 _a) { return new Vector3 (-_a.x, -_a.y, -_a.z); }

		public static Vector3 operator * (Vector3 _a, float _d) { return new Vector3 (_a.x * _d, _a.y * _d, _a.z * _d); }

		public static Vector3 operator * (float _d, Vector3 _a) { return _a * _d; }

		public static Vector3 operator / (Vector3 _a, float _d) { return new Vector3 (_a.x / _d, _a.y / _d, _a.z / _d); }

		public static bool operator == (Vector3 _a, Vector3 _b) { return (_a - _b).magnitude < 1e-5f; }

		public static bool operator != (Vector3 _a, Vector3 _b) { return !(_a == _b); }

		public override bool Equals (object _other) { return _other is Vector3 && this == (Vector3)_other; }

		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode () << 2 ^ z.GetHashCode () >> 2; }

		public override string ToString () { return string.Format ("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float _x, float _y, float _z, float _w)
		{
			x = _x;
			y = _y;
			z = _z;
			w = _w;
		}

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		/// <summary>Rotation by z, then x, then y degrees, as the engine composes Euler angles.</summary>
		public static Quaternion Euler (float _x, float _y, float _z)
		{
			return Axis (0, 1, 0, _y) * Axis (1, 0, 0, _x) * Axis (0, 0, 1, _z);
		}

		public static Quaternion Euler (Vector3 _euler)
		{
			return Euler (_euler.x, _euler.y, _euler.z);
		}

		static Quaternion Axis (float _ax, float _ay, float _az, float _degrees)
		{
			double half = _degrees * Math.PI / 360;
			float s = (float)Math.Sin (half);
			return new Quaternion (_ax * s, _ay * s, _az * s, (float)Math.Cos (half));
		}

		public Vector3 eulerAngles {
			get {
				float m12 = 2 * (y * z - w * x);
				float ex = (float)Math.Asin (Mathf.Clamp (-m12, -1, 1));
				float ey = (float)Math.Atan2 (2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				float ez = (float)Math.Atan2 (2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				return new Vector3 (Degrees (ex), Degrees (ey), Degrees (ez));
			}
		}

		static float Degrees (float _radians)
		{
			float degrees = _radians * Mathf.Rad2Deg;
			return degrees < 0 ? degrees + 360 : degrees;
		}

		public static Quaternion Inverse (Quaternion _q)
		{
			return new Quaternion (-_q.x, -_q.y, -_q.z, _q.w);
		}

		public static Quaternion operator * (Quaternion _a, Quaternion _b)
		{
			return new Quaternion (
				_a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
				_a.w * _b.y - _a.x * _b.z + _a.y * _b.w + _a.z * _b.x,
				_a.w * _b.z + _a.x * _b.y - _a.y * _b.x + _a.z * _b.w,
				_a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
		}

		public static Vector3 operator * (Quaternion _q, Vector3 _v)
		{
			Quaternion p = _q * new Quaternion (_v.x, _v.y, _v.z, 0) * Inverse (_q);
			return new Vector3 (p.x, p.y, p.z);
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Rad2Deg = 180f / PI;

		public static float Sqrt (float _f) { return (float)Math.Sqrt (_f); }

		public static float Abs (float _f) { return Math.Abs (_f); }

		public static int Abs (int _i) { return Math.Abs (_i); }

		public static float Sin (float _f) { return (float)Math.Sin (_f); }

		public static float Cos (float _f) { return (float)Math.Cos (_f); }

		/// <summary>1 for zero and positive values, -1 for negative ones.</summary>
		public static float Sign (float _f) { return _f >= 0 ? 1 : -1; }

		public static float Min (float _a, float _b) { return _a < _b ? _a : _b; }

		public static int Min (int _a, int _b) { return _a < _b ? _a : _b; }

		public static float Max (float _a, float _b) { return _a > _b ? _a : _b; }

		public static float Floor (float _f) { return (float)Math.Floor (_f); }

		public static int FloorToInt (float _f) { return (int)Math.Floor (_f); }

		public static int CeilToInt (float _f) { return (int)Math.Ceiling (_f); }

		public static float Clamp (float _value, float _min, float _max) { return _value < _min ? _min : _value > _max ? _max : _value; }

		public static int Clamp (int _value, int _min, int _max) { return _value < _min ? _min : _value > _max ? _max : _value; }

		public static float Clamp01 (float _value) { return Clamp (_value, 0, 1); }

		public static float Lerp (float _a, float _b, float _t) { return _a + (_b - _a) * Clamp01 (_t); }

		/// <summary>The shortest signed difference between two angles in degrees.</summary>
		public static float DeltaAngle (float _current, float _target)
		{
			float delta = (_target - _current) % 360;
			if (delta < 0) {
				delta += 360;
			}
			return delta > 180 ? delta - 360 : delta;
		}

		public static float LerpAngle (float _a, float _b, float _t)
		{
			return _a + DeltaAngle (_a, _b) * Clamp01 (_t);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float _r, float _g, float _b, float _a = 1)
		{
			r = _r;
			g = _g;
			b = _b;
			a = _a;
		}

		public static Color white { get { return new Color (1, 1, 1, 1); } }

		public static Color black { get { return new Color (0, 0, 0, 1); } }

		public static Color Lerp (Color _a, Color _b, float _t)
		{
			_t = Mathf.Clamp01 (_t);
			return new Color (_a.r + (_b.r - _a.r) * _t, _a.g + (_b.g - _a.g) * _t, _a.b + (_b.b - _a.b) * _t, _a.a + (_b.a - _a.a) * _t);
		}

		public static bool operator == (Color _a, Color _b) { return _a.r == _b.r && _a.g == _b.g && _a.b == _b.b && _a.a == _b.a; }

		public static bool operator != (Color _a, Color _b) { return !(_a == _b); }

		public override bool Equals (object _other) { return _other is Color && this == (Color)_other; }

		public override int GetHashCode () { return r.GetHashCode () ^ g.GetHashCode () ^ b.GetHashCode () ^ a.GetHashCode (); }

		public override string ToString () { return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32 (byte _r, byte _g, byte _b, byte _a)
		{
			r = _r;
			g = _g;
			b = _b;
			a = _a;
		}

		public static implicit operator Color32 (Color _c)
		{
			return new Color32 ((byte)(Mathf.Clamp01 (_c.r) * 255), (byte)(Mathf.Clamp01 (_c.g) * 255), (byte)(Mathf.Clamp01 (_c.b) * 255), (byte)(Mathf.Clamp01 (_c.a) * 255));
		}

		public static implicit operator Color (Color32 _c)
		{
			return new Color (_c.r / 255f, _c.g / 255f, _c.b / 255f, _c.a / 255f);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float _x, float _y, float _width, float _height)
		{
			x = _x;
			y = _y;
			width = _width;
			height = _height;
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds (Vector3 _center, Vector3 _size)
		{
			center = _center;
			size = _size;
		}

		public Vector3 extents { get { return size * 0.5f; } }

		public bool Contains (Vector3 _point)
		{
			Vector3 e = extents;
			return Math.Abs (_point.x - center.x) <= e.x && Math.Abs (_point.y - center.y) <= e.y && Math.Abs (_point.z - center.z) <= e.z;
		}
	}

	/// <summary>Layer names get numbers on first use, after the engine's built-in layers.</summary>
	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

		public int value;

		public static implicit operator int (LayerMask _mask) { return _mask.value; }

		public static implicit operator LayerMask (int _value) { return new LayerMask { value = _value }; }

		public static int NameToLayer (string _name)
		{
			int layer = names.IndexOf (_name);
			if (layer < 0) {
				names.Add (_name);
				layer = names.Count - 1;
			}
			return layer;
		}
	}
}
