using System.IO;
using Android.Content;

namespace mUtils
{
	public static class mFile
	{
		private static Context Ctx
		{
			get
			{
				Context c = Android.App.Application.Context;
				if (c == null)
					throw new IOException("no application context");
				return c;
			}
		}

		public static void SaveBytes(string name, byte[] data)
		{
			using (Stream s = Ctx.OpenFileOutput(name, FileCreationMode.Private))
			{
				if (data != null && data.Length > 0)
					s.Write(data, 0, data.Length);
			}
		}

		public static byte[] LoadBytes(string name)
		{
			using (Stream s = Ctx.OpenFileInput(name))
			using (MemoryStream m = new MemoryStream())
			{
				s.CopyTo(m);
				return m.ToArray();
			}
		}
	}
}
