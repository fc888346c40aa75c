using System;
using System.Collections.Generic;
using System.IO;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Pentagon: ten cards lie on the five points and the five inner corners of a pentagram; swap cards (tap one,
	// then another) until the four cards on each of the five lines make the same sum
	public class PentBoard : CardPuzzleBoard
	{
		const int N = 10;
		// each line: outer point k, inner corners k and k+1, outer point k+2 (outer points 0..4, inner corners 5..9)
		static readonly int[][] lines = {
			new int[] { 0, 5, 6, 2 }, new int[] { 1, 6, 7, 3 }, new int[] { 2, 7, 8, 4 },
			new int[] { 3, 8, 9, 0 }, new int[] { 4, 9, 5, 1 } };

		Card[] cell = new Card[N];
		TextView info;
		int first = -1;

		public PentBoard(RelativeLayout cnv) : base(cnv)
		{
			startscore = 300;
			timecost = 1;
			for (int i = 0; i < N; i++)
				cell[i] = tapcard(i, CellClick);
			info = text(16, GravityFlags.Center);
		}

		public override void infocolor(Color clr)
		{
			info.SetTextColor(clr);
		}

		int Sum(int l)
		{
			int s = 0;
			foreach (int k in lines[l])
				s += cell[k].Range;
			return s;
		}

		// every card is on two lines, so a magic pentagram of these cards has lines of 2/5 of their total
		int Need()
		{
			int s = 0;
			for (int i = 0; i < N; i++)
				s += cell[i].Range;
			return s * 2 / 5;
		}

		bool Solved()
		{
			for (int l = 0; l < 5; l++)
				if (Sum(l) != Need())
					return false;
			return true;
		}

		protected override void Show()
		{
			string s = "";
			for (int l = 0; l < 5; l++)
				s += Sum(l) + (l < 4 ? " · " : "");
			info.Text = string.Format("{0} {1}   ({2})", Res.ByName("PENTNEED"), Need(), s);
			for (int i = 0; i < N; i++)
			{
				if (i == first)
					cell[i].Select();
				else
					cell[i].Deselect();
			}
			infoupdate();
		}

		// a random magic pentagram of distinct ranks from the pack: the first line fixes the sum, then the
		// remaining corners are forced
		static int[] Find(List<int> vals, Random r)
		{
			int[] v = new int[N];
			bool[] used = new bool[16];
			List<int> order = new List<int>(vals);
			for (int i = order.Count - 1; i > 0; i--)
			{
				int j = r.Next(0, i + 1);
				int t = order[i];
				order[i] = order[j];
				order[j] = t;
			}
			int[] free = { 0, 5, 6, 2, 1, 7, 8 };
			return Try(0, free, order, v, used, vals) ? v : null;
		}

		static bool Take(int k, int value, int[] v, bool[] used, List<int> vals)
		{
			if (value < 1 || value > 15 || used[value] || !vals.Contains(value))
				return false;
			v[k] = value;
			used[value] = true;
			return true;
		}

		static bool Try(int d, int[] free, List<int> order, int[] v, bool[] used, List<int> vals)
		{
			if (d == free.Length)
			{
				int s = v[0] + v[5] + v[6] + v[2];
				int p3 = s - v[1] - v[6] - v[7];
				if (!Take(3, p3, v, used, vals))
					return false;
				int p4 = s - v[2] - v[7] - v[8];
				if (Take(4, p4, v, used, vals))
				{
					int q4 = s - v[3] - v[8] - v[0];
					if (Take(9, q4, v, used, vals))
					{
						if (v[4] + v[9] + v[5] + v[1] == s)
							return true;
						used[q4] = false;
					}
					used[p4] = false;
				}
				used[p3] = false;
				return false;
			}
			foreach (int x in order)
			{
				if (used[x])
					continue;
				v[free[d]] = x;
				used[x] = true;
				if (Try(d + 1, free, order, v, used, vals))
					return true;
				used[x] = false;
			}
			return false;
		}

		protected override void newdeal(bool regenerate)
		{
			CColGen gen = new CColGen();
			gen.Generate(regenerate);
			List<int> vals = ranks();
			if (vals.Count < N)
				vals = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 };
			int[] v = Find(vals, gen.r) ?? new int[] { 1, 2, 3, 4, 5, 6, 8, 9, 10, 12 };
			List<int> deal = new List<int>(v);
			do
			{
				for (int i = N - 1; i > 0; i--)
				{
					int j = gen.r.Next(0, i + 1);
					int t = deal[i];
					deal[i] = deal[j];
					deal[j] = t;
				}
				for (int i = 0; i < N; i++)
					cell[i].set(gen.r.Next(0, 4), deal[i]);
			}
			while (Solved());
			for (int i = 0; i < N; i++)
				cell[i].Back = false;
			first = -1;
			allow = true;
		}

		void CellClick(object sender, EventArgs e)
		{
			if (Data.stop == 1 || Data.state != 0 || !allow)
				return;
			int k = (int)(sender as View).Tag;
			if (Data.time == 0)
				StartTimer();
			if (first < 0 || first == k)
			{
				first = first == k ? -1 : k;
				Show();
				return;
			}
			makeundo();
			int s = cell[k].Suit, r = cell[k].Range;
			cell[k].set(cell[first].Suit, cell[first].Range);
			cell[first].set(s, r);
			first = -1;
			Data.User1++;
			mSound.PlayEffect("/Sound/pick.mp3");
			Show();
			chk();
		}

		void chk()
		{
			if (Solved())
				win();
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0 || !allow)
				return false;
			Data.ToStream(stream);
			savecards(stream, 0, cell);
			return saved(isundo);
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null || !Data.FromBytes(array))
				return false;
			Cards c = loadcards(array, 0);
			if (c.Count != N)
				return false;
			for (int i = 0; i < N; i++)
			{
				cell[i].set(c[i].Suit, c[i].Range);
				cell[i].Back = false;
			}
			first = -1;
			allow = true;
			return loaded(isundo);
		}

		public override void Update()
		{
			for (int i = 0; i < N; i++)
				cell[i].Invalidate();
		}

		protected override void resize()
		{
			int w = Width, h = Height;
			if (w == 0 || h == 0)
				return;
			int lh = (int)(30 * Data.metrics.Density);
			Place(info, 0, 0, w, lh);
			int area = Math.Min(w, h - lh);
			int ch = area / 5;
			int cw = Card.swfromh(ch);
			ch = Card.shfromw(cw);
			Cards._cw = cw;
			Cards._ch = ch;
			double R = (area - ch) / 2.0;
			double ri = R * 0.42;
			double cx = w / 2.0, cy = lh + (h - lh) / 2.0;
			for (int k = 0; k < 5; k++)
			{
				double a = (-90 + 72 * k) * Math.PI / 180;
				double b = (-90 + 72 * k + 36) * Math.PI / 180;
				cell[k].Size(cw, ch, (int)(cx + R * Math.Cos(a) - cw / 2.0), (int)(cy + R * Math.Sin(a) - ch / 2.0));
				cell[5 + k].Size(cw, ch, (int)(cx + ri * Math.Cos(b) - cw / 2.0), (int)(cy + ri * Math.Sin(b) - ch / 2.0));
			}
		}
	}
}
