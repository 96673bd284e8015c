// Stand-in for the Unity engine, not the engine: only the members this project calls.
using System;
using Num = System.Numerics;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		/// <summary>
		/// Any index other than 0 or 1 returns z here, whereas Unity throws for an index outside 0
		/// to 2.
		/// </summary>
		public float this[int index] { get { return index == 0 ? x : index == 1 ? y : z; } }

		public float magnitude { get { return ToNumerics().Length(); } }

		public void Normalize()
		{
			this = Normalize(this);
		}

		public static Vector3 Normalize(Vector3 value)
		{
			float length = value.magnitude;
			return length > 1e-5f ? value / length : zero;
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return From(Num.Vector3.Cross(a.ToNumerics(), b.ToNumerics()));
		}

		/// <summary>
		/// Turns the direction of from toward to, and blends the lengths.
		/// </summary>
		public static Vector3 Slerp(Vector3 from, Vector3 to, float t)
		{
			t = Math.Max(0, Math.Min(1, t));
			Num.Quaternion turn = Num.Quaternion.Slerp(Num.Quaternion.Identity, Quaternion.FromToRotation(from, to).ToNumerics(), t);
			float length = from.magnitude + (to.magnitude - from.magnitude) * t;
			return From(Num.Vector3.Transform(Normalize(from).ToNumerics(), turn)) * length;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator /(Vector3 a, float d)
		{
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}

		internal Num.Vector3 ToNumerics()
		{
			return new Num.Vector3(x, y, z);
		}

		internal static Vector3 From(Num.Vector3 value)
		{
			return new Vector3(value.X, value.Y, value.Z);
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public static Quaternion identity { get { return From(Num.Quaternion.Identity); } }

		/// <summary>
		/// Degrees from 0 to 360, applied as Unity does: z first, then x, then y.
		/// </summary>
		public Vector3 eulerAngles
		{
			get
			{
				double pitch = Math.Asin(Math.Max(-1, Math.Min(1, 2 * (w * x - y * z))));
				double yaw = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				double roll = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
			}
			set
			{
				this = Euler(value);
			}
		}

		public static Quaternion Euler(Vector3 angles)
		{
			float radians = (float)(Math.PI / 180);
			return From(Num.Quaternion.CreateFromYawPitchRoll(angles.y * radians, angles.x * radians, angles.z * radians));
		}

		public static Quaternion FromToRotation(Vector3 from, Vector3 to)
		{
			Num.Vector3 start = Vector3.Normalize(from).ToNumerics();
			Num.Vector3 end = Vector3.Normalize(to).ToNumerics();
			Num.Vector3 axis = Num.Vector3.Cross(start, end);
			if(axis.Length() < 1e-6f)
			{
				axis = Num.Vector3.Cross(start, Math.Abs(start.X) < 0.9f ? Num.Vector3.UnitX : Num.Vector3.UnitY);
			}

			float angle = (float)Math.Acos(Math.Max(-1, Math.Min(1, Num.Vector3.Dot(start, end))));
			return From(Num.Quaternion.CreateFromAxisAngle(Num.Vector3.Normalize(axis), angle));
		}

		/// <summary>
		/// The rotation that faces forward with the world's up kept above.
		/// </summary>
		public static Quaternion LookRotation(Vector3 forward)
		{
			Vector3 front = Vector3.Normalize(forward);
			Vector3 right = Vector3.Normalize(Vector3.Cross(Vector3.up, front));
			if(right.magnitude == 0)
			{
				return FromToRotation(Vector3.forward, front);
			}

			Vector3 up = Vector3.Cross(front, right);
			return From(Num.Quaternion.CreateFromRotationMatrix(new Num.Matrix4x4(right.x, right.y, right.z, 0, up.x, up.y, up.z, 0, front.x, front.y, front.z, 0, 0, 0, 0, 1)));
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			return From(Num.Quaternion.Lerp(a.ToNumerics(), b.ToNumerics(), Math.Max(0, Math.Min(1, t))));
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			return From(Num.Quaternion.Inverse(rotation.ToNumerics()));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return From(a.ToNumerics() * b.ToNumerics());
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			return Vector3.From(Num.Vector3.Transform(point.ToNumerics(), rotation.ToNumerics()));
		}

		internal Num.Quaternion ToNumerics()
		{
			return new Num.Quaternion(x, y, z, w);
		}

		private static Quaternion From(Num.Quaternion value)
		{
			return new Quaternion { x = value.X, y = value.Y, z = value.Z, w = value.W };
		}

		private static float Degrees(double radians)
		{
			return (float)((radians * 180 / Math.PI + 360) % 360);
		}
	}

	/// <summary>
	/// Unity's Color also carries an alpha a, and its == allows a tiny difference; this one has no
	/// alpha and == needs exact equality.
	/// </summary>
	public struct Color
	{
		public float r;
		public float g;
		public float b;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
		}

		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }

		public static bool operator ==(Color a, Color b)
		{
			return a.r == b.r && a.g == b.g && a.b == b.b;
		}

		public static bool operator !=(Color a, Color b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Color && this == (Color)other;
		}

		public override int GetHashCode()
		{
			return r.GetHashCode() ^ g.GetHashCode() ^ b.GetHashCode();
		}
	}
}
