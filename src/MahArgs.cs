using Android.Graphics;

namespace fenmevan
{
	public class MahArgs
	{
		public MahArgs(MahAction t, Point p, object o = null)
		{
			Type = t;
			point = p;
			data = o;
		}

		public MahAction Type { get; private set; }

		public Point point { get; private set; }

		public object data { get; private set; }
	}
}
