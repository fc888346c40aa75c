// Stand-in for Android.Graphics.Shader, LinearGradient, Matrix, Camera and PorterDuff (kept, never rendered).
namespace Android.Graphics
{
	public partial class Shader : Java.Lang.Object
	{
		public enum TileMode
		{
			Clamp = 0,
			Repeat = 1
		}
	}

	public partial class LinearGradient : Shader
	{
		public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile)
		{
			Colors = colors;
		}

		public LinearGradient(float x0, float y0, float x1, float y1, int color0, int color1, TileMode tile)
		{
			Colors = new[] { color0, color1 };
		}

		internal int[] Colors { get; }
	}

	public partial class Matrix : Java.Lang.Object
	{
		private float[] v = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

		public Matrix()
		{
		}

		public void Reset()
		{
			v = new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
		}

		internal void SetValues(float[] values)
		{
			v = (float[])values.Clone();
		}

		private static float[] Mul(float[] a, float[] b)
		{
			float[] r = new float[9];
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					r[i * 3 + j] = a[i * 3] * b[j] + a[i * 3 + 1] * b[3 + j] + a[i * 3 + 2] * b[6 + j];
				}
			}
			return r;
		}

		private static float[] Translation(float dx, float dy) => new float[] { 1, 0, dx, 0, 1, dy, 0, 0, 1 };

		public bool PreTranslate(float dx, float dy)
		{
			v = Mul(v, Translation(dx, dy));
			return true;
		}

		public bool PostTranslate(float dx, float dy)
		{
			v = Mul(Translation(dx, dy), v);
			return true;
		}
	}

	public partial class Camera : Java.Lang.Object
	{
		private const float Distance = 576f;
		private float rotateY;
		private readonly System.Collections.Generic.Stack<float> saved = new System.Collections.Generic.Stack<float>();

		public Camera()
		{
		}

		public void Save()
		{
			saved.Push(rotateY);
		}

		public void Restore()
		{
			if (saved.Count > 0)
			{
				rotateY = saved.Pop();
			}
		}

		public void RotateY(float deg)
		{
			rotateY += deg;
		}

		public void GetMatrix(Matrix matrix)
		{
			double a = rotateY * System.Math.PI / 180.0;
			float c = (float)System.Math.Cos(a);
			float s = (float)System.Math.Sin(a);
			matrix.SetValues(new float[] { c, 0, 0, 0, 1, 0, -s / Distance, 0, 1 });
		}
	}

	public partial class PorterDuff : Java.Lang.Object
	{
	}
}
