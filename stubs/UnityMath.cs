// Stand-in for the Unity engine's value types (UnityEngine): vectors, rectangles, colours and
// matrices with Unity's math, only the members that the game's scripts call.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		public void Set(float newX, float newY, float newZ)
		{
			x = newX;
			y = newY;
			z = newZ;
		}

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public override string ToString()
		{
			return string.Format("({0:0.0}, {1:0.0}, {2:0.0})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	/// <summary>Row-major 4x4 matrix, m[row, column], column vectors as in Unity.</summary>
	public struct Matrix4x4
	{
		float[,] m;

		public float this[int row, int column]
		{
			// A default-constructed matrix reads as the identity here because m is null, unlike
			// Unity, where a default Matrix4x4 has all sixteen elements zero.
			get { return m == null ? (row == column ? 1f : 0f) : m[row, column]; }
		}

		static Matrix4x4 Make(float[,] values)
		{
			return new Matrix4x4 { m = values };
		}

		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
		{
			return Make(new float[,] {
				{ 2f / (right - left), 0, 0, -(right + left) / (right - left) },
				{ 0, 2f / (top - bottom), 0, -(top + bottom) / (top - bottom) },
				{ 0, 0, -2f / (zFar - zNear), -(zFar + zNear) / (zFar - zNear) },
				{ 0, 0, 0, 1 } });
		}

		/// <summary>
		/// The rotation q is ignored in this stub, which builds only scale and translation, unlike
		/// Unity, which also rotates by q.
		/// </summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			return Make(new float[,] {
				{ s.x, 0, 0, pos.x },
				{ 0, s.y, 0, pos.y },
				{ 0, 0, s.z, pos.z },
				{ 0, 0, 0, 1 } });
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			float[,] r = new float[4, 4];
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					for (int k = 0; k < 4; k++)
					{
						r[i, j] += a[i, k] * b[k, j];
					}
				}
			}
			return Make(r);
		}
	}
}
