// Stand-in for the Unity engine's math types; System.Numerics does the math. Not a rebuild.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
	public struct Vector3
	{
		public static readonly Vector3 zero = new Vector3(0, 0, 0);

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude
		{
			get { return ToNumerics(this).Length(); }
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			Numerics.Vector3 result = Numerics.Vector3.Lerp(ToNumerics(a), ToNumerics(b), Math.Clamp(t, 0f, 1f));
			return new Vector3(result.X, result.Y, result.Z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		private static Numerics.Vector3 ToNumerics(Vector3 v)
		{
			return new Numerics.Vector3(v.x, v.y, v.z);
		}
	}

	public struct Quaternion
	{
		public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		/// <summary>
		/// Z first, then X, then Y, as the engine orders Euler angles.
		/// </summary>
		public static Quaternion Euler(Vector3 euler)
		{
			return FromNumerics(Numerics.Quaternion.CreateFromYawPitchRoll(Radians(euler.y), Radians(euler.x), Radians(euler.z)));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return FromNumerics(Numerics.Quaternion.Slerp(ToNumerics(a), ToNumerics(b), Math.Clamp(t, 0f, 1f)));
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			return FromNumerics(Numerics.Quaternion.Lerp(ToNumerics(a), ToNumerics(b), Math.Clamp(t, 0f, 1f)));
		}

		/// <summary>
		/// The Euler angles of Euler's order, each in [0, 360).
		/// </summary>
		public Vector3 eulerAngles
		{
			get
			{
				double pitch = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
				double yaw = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				double roll = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
			}
		}

		private static float Radians(float degrees)
		{
			return degrees * MathF.PI / 180;
		}

		private static float Degrees(double radians)
		{
			float degrees = (float)(radians * 180 / Math.PI);
			return degrees < 0 ? degrees + 360 : degrees;
		}

		private static Numerics.Quaternion ToNumerics(Quaternion q)
		{
			return new Numerics.Quaternion(q.x, q.y, q.z, q.w);
		}

		private static Quaternion FromNumerics(Numerics.Quaternion q)
		{
			return new Quaternion(q.X, q.Y, q.Z, q.W);
		}
	}

	public static class Mathf
	{
		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f);
		}

		public static int CeilToInt(float f)
		{
			return (int)Math.Ceiling(f);
		}
	}
}
