// Stand-in for XNA Game Studio 3.1, namespace Microsoft.Xna.Framework.
// Instead of XNA's own assembly it gives the math types that UILibrary calls (vectors, matrices,
// rectangles, MathHelper) with real arithmetic as XNA defines it: row vectors multiplied on the
// left (v * M), the M11..M44 layout, a right-handed system. GameTime and PlayerIndex are plain
// holders. Only the members that the library calls are here.
using System;

namespace Microsoft.Xna.Framework
{
	/// <summary>
	/// One of the four Xbox 360 pads.
	/// </summary>
	public enum PlayerIndex
	{
		One = 0,
		Two = 1,
		Three = 2,
		Four = 3
	}

	/// <summary>
	/// The clock values the game hands to Update and Draw; the host fills them in.
	/// </summary>
	public class GameTime
	{
		private TimeSpan totalRealTime;
		private TimeSpan elapsedRealTime;
		private TimeSpan totalGameTime;
		private TimeSpan elapsedGameTime;

		public GameTime()
		{
		}

		public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
		{
			this.totalRealTime = totalRealTime;
			this.elapsedRealTime = elapsedRealTime;
			this.totalGameTime = totalGameTime;
			this.elapsedGameTime = elapsedGameTime;
		}

		public TimeSpan TotalRealTime { get { return totalRealTime; } }
		public TimeSpan ElapsedRealTime { get { return elapsedRealTime; } }
		public TimeSpan TotalGameTime { get { return totalGameTime; } }
		public TimeSpan ElapsedGameTime { get { return elapsedGameTime; } }
	}

	/// <summary>
	/// The stand-in's file lookups: the program's folder stands for the title's install folder,
	/// and paths written for Windows (backslashes) are turned into this system's separators.
	/// </summary>
	internal static class TitleFiles
	{
		internal static string Location
		{
			get { return AppContext.BaseDirectory; }
		}

		/// <summary>
		/// The path with either separator turned into this system's; a relative path is taken
		/// under the program's folder.
		/// </summary>
		internal static string Resolve(string path)
		{
			string Native = path.Replace('\\', System.IO.Path.DirectorySeparatorChar).Replace('/', System.IO.Path.DirectorySeparatorChar);
			return System.IO.Path.Combine(Location, Native);
		}
	}

	/// <summary>
	/// Common float helpers.
	/// </summary>
	public static class MathHelper
	{
		public static float ToRadians(float degrees)
		{
			return (float)(degrees * (Math.PI / 180.0));
		}

		public static float Lerp(float value1, float value2, float amount)
		{
			return value1 + (value2 - value1) * amount;
		}
	}

	/// <summary>
	/// An integer rectangle: X, Y of its top-left corner, Width and Height.
	/// </summary>
	public struct Rectangle
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;

		public Rectangle(int x, int y, int width, int height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}
	}

	/// <summary>
	/// A two-component vector.
	/// </summary>
	public struct Vector2
	{
		public float X;
		public float Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}

		public static Vector2 Zero { get { return new Vector2(0f, 0f); } }
	}

	/// <summary>
	/// A three-component vector; Up is +Y, as in XNA's right-handed system.
	/// </summary>
	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static Vector3 Zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 Up { get { return new Vector3(0f, 1f, 0f); } }

		public float Length()
		{
			return (float)Math.Sqrt(X * X + Y * Y + Z * Z);
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		}

		/// <summary>
		/// The vector divided by its length (a zero vector gives NaNs, as in XNA).
		/// </summary>
		public static Vector3 Normalize(Vector3 value)
		{
			float Scale = 1f / value.Length();
			return new Vector3(value.X * Scale, value.Y * Scale, value.Z * Scale);
		}

		public static void Transform(ref Vector3 position, ref Matrix matrix, out Vector3 result)
		{
			float x = position.X * matrix.M11 + position.Y * matrix.M21 + position.Z * matrix.M31 + matrix.M41;
			float y = position.X * matrix.M12 + position.Y * matrix.M22 + position.Z * matrix.M32 + matrix.M42;
			float z = position.X * matrix.M13 + position.Y * matrix.M23 + position.Z * matrix.M33 + matrix.M43;
			result = new Vector3(x, y, z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		}
	}

	/// <summary>
	/// A four-component vector.
	/// </summary>
	public struct Vector4
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public Vector4(float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}

		public Vector4(Vector3 value, float w)
		{
			X = value.X;
			Y = value.Y;
			Z = value.Z;
			W = w;
		}

		public static Vector4 Zero { get { return new Vector4(0f, 0f, 0f, 0f); } }
	}

	/// <summary>
	/// A 4x4 matrix in XNA's layout: row vectors, so a point transforms as v * M and the
	/// translation sits in M41, M42, M43; A * B applies A first, then B.
	/// </summary>
	public struct Matrix
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		public Matrix(float m11, float m12, float m13, float m14,
					  float m21, float m22, float m23, float m24,
					  float m31, float m32, float m33, float m34,
					  float m41, float m42, float m43, float m44)
		{
			M11 = m11; M12 = m12; M13 = m13; M14 = m14;
			M21 = m21; M22 = m22; M23 = m23; M24 = m24;
			M31 = m31; M32 = m32; M33 = m33; M34 = m34;
			M41 = m41; M42 = m42; M43 = m43; M44 = m44;
		}

		public static Matrix Identity
		{
			get
			{
				return new Matrix(1f, 0f, 0f, 0f,
								  0f, 1f, 0f, 0f,
								  0f, 0f, 1f, 0f,
								  0f, 0f, 0f, 1f);
			}
		}

		public static Matrix CreateTranslation(Vector3 position)
		{
			Matrix Result = Identity;
			Result.M41 = position.X;
			Result.M42 = position.Y;
			Result.M43 = position.Z;
			return Result;
		}

		public static Matrix CreateScale(float xScale, float yScale, float zScale)
		{
			Matrix Result = Identity;
			Result.M11 = xScale;
			Result.M22 = yScale;
			Result.M33 = zScale;
			return Result;
		}

		/// <summary>
		/// Rotates about +X by the angle in radians, counter-clockwise looking down the axis
		/// towards the origin (right-handed): Y turns towards Z.
		/// </summary>
		public static Matrix CreateRotationX(float radians)
		{
			float c = (float)Math.Cos(radians);
			float s = (float)Math.Sin(radians);
			Matrix Result = Identity;
			Result.M22 = c;
			Result.M23 = s;
			Result.M32 = -s;
			Result.M33 = c;
			return Result;
		}

		public static void CreateLookAt(ref Vector3 cameraPosition, ref Vector3 cameraTarget, ref Vector3 cameraUpVector, out Matrix result)
		{
			Vector3 ZAxis = Vector3.Normalize(cameraPosition - cameraTarget);
			Vector3 XAxis = Vector3.Normalize(Vector3.Cross(cameraUpVector, ZAxis));
			Vector3 YAxis = Vector3.Cross(ZAxis, XAxis);
			result = new Matrix(XAxis.X, YAxis.X, ZAxis.X, 0f,
								XAxis.Y, YAxis.Y, ZAxis.Y, 0f,
								XAxis.Z, YAxis.Z, ZAxis.Z, 0f,
								-Vector3.Dot(XAxis, cameraPosition), -Vector3.Dot(YAxis, cameraPosition), -Vector3.Dot(ZAxis, cameraPosition), 1f);
		}

		/// <summary>
		/// A right-handed projection that maps view depth -near..-far to 0..1, as XNA does.
		/// XNA's argument rules apply: 0 &lt; fieldOfView &lt; pi, 0 &lt; near &lt; far.
		/// </summary>
		public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
		{
			if (fieldOfView <= 0f || fieldOfView >= Math.PI)
				throw new ArgumentOutOfRangeException("fieldOfView");
			if (nearPlaneDistance <= 0f)
				throw new ArgumentOutOfRangeException("nearPlaneDistance");
			if (farPlaneDistance <= 0f)
				throw new ArgumentOutOfRangeException("farPlaneDistance");
			if (nearPlaneDistance >= farPlaneDistance)
				throw new ArgumentOutOfRangeException("nearPlaneDistance");
			float YScale = 1f / (float)Math.Tan(fieldOfView * 0.5f);
			float XScale = YScale / aspectRatio;
			Matrix Result = new Matrix();
			Result.M11 = XScale;
			Result.M22 = YScale;
			Result.M33 = farPlaneDistance / (nearPlaneDistance - farPlaneDistance);
			Result.M34 = -1f;
			Result.M43 = nearPlaneDistance * farPlaneDistance / (nearPlaneDistance - farPlaneDistance);
			return Result;
		}

		public static Matrix operator *(Matrix a, Matrix b)
		{
			Matrix r;
			r.M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41;
			r.M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42;
			r.M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43;
			r.M14 = a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44;
			r.M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41;
			r.M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42;
			r.M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43;
			r.M24 = a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44;
			r.M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41;
			r.M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42;
			r.M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43;
			r.M34 = a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44;
			r.M41 = a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41;
			r.M42 = a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42;
			r.M43 = a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43;
			r.M44 = a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44;
			return r;
		}
	}
}
