using System;
using System.IO;

namespace mUtils
{
	// Per-game statistics, indexed by (int)fenmevan.Games; kept in the file "_stat.bin".
	public static class Stat
	{
		private const string FileName = "_stat.bin";
		private const int Version = 1;
		private static readonly int N = (int)fenmevan.Games.last + 1;

		public static int[] w = new int[N];
		public static int[] l = new int[N];
		public static int[] score = new int[N];
		public static int[] scorev = new int[N];
		public static int[] time = new int[N];
		public static uint[] atime = new uint[N];
		public static int vegas;

		public static void Load()
		{
			int[] nw = new int[N], nl = new int[N], ns = new int[N], nv = new int[N], nt = new int[N];
			uint[] na = new uint[N];
			int nvegas = 0;
			try
			{
				using (BinaryReader r = new BinaryReader(new MemoryStream(mFile.LoadBytes(FileName))))
				{
					if (r.ReadInt32() == Version)
					{
						int n = r.ReadInt32();
						for (int i = 0; i < n; i++)
						{
							int a = r.ReadInt32(), b = r.ReadInt32(), c = r.ReadInt32(), d = r.ReadInt32(), e = r.ReadInt32();
							uint f = r.ReadUInt32();
							if (i < N)
							{
								nw[i] = a;
								nl[i] = b;
								ns[i] = c;
								nv[i] = d;
								nt[i] = e;
								na[i] = f;
							}
						}
						nvegas = r.ReadInt32();
					}
				}
			}
			catch (Exception)
			{
				nw = new int[N];
				nl = new int[N];
				ns = new int[N];
				nv = new int[N];
				nt = new int[N];
				na = new uint[N];
				nvegas = 0;
			}
			w = nw;
			l = nl;
			score = ns;
			scorev = nv;
			time = nt;
			atime = na;
			vegas = nvegas;
		}

		public static void Save()
		{
			MemoryStream m = new MemoryStream();
			using (BinaryWriter b = new BinaryWriter(m))
			{
				b.Write(Version);
				b.Write(N);
				for (int i = 0; i < N; i++)
				{
					b.Write(w[i]);
					b.Write(l[i]);
					b.Write(score[i]);
					b.Write(scorev[i]);
					b.Write(time[i]);
					b.Write(atime[i]);
				}
				b.Write(vegas);
			}
			try
			{
				mFile.SaveBytes(FileName, m.ToArray());
			}
			catch (Exception)
			{
			}
		}
	}
}
