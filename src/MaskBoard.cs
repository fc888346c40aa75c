using System;
using System.Collections.Generic;
using System.IO;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Mask: a row of face-down cards (the mask) hides a code of ranks; each guess row is marked with the number of
	// cards right in rank and place (●) and right in rank only (○); won when the mask is read within the allowed rows
	public class MaskBoard : CardPuzzleBoard
	{
		Card[] mask;
		Card[][] row;
		TextView[] mark;
		Card[] palette;

		int len = 4, tries = 10;
		int[] kinds;
		int[] code;
		List<int[]> guess = new List<int[]>();

		public MaskBoard(RelativeLayout cnv) : base(cnv)
		{
		}

		public override void infocolor(Color clr)
		{
			if (mark != null)
				for (int i = 0; i < mark.Length; i++)
					mark[i].SetTextColor(clr);
		}

		void makecolumns()
		{
			canva.RemoveAllViews();
			len = Data.ggd.ct >= 3 && Data.ggd.ct <= 6 ? Data.ggd.ct : 4;
			tries = Data.ggd.redeal >= 1 && Data.ggd.redeal <= 12 ? Data.ggd.redeal : 10;
			List<int> k = ranks();
			if (k.Count < 2 || k.Count > 10)
				k = new List<int> { 1, 2, 3, 4, 5, 6 };
			kinds = k.ToArray();

			mask = new Card[len];
			row = new Card[tries][];
			mark = new TextView[tries];
			palette = new Card[kinds.Length];
			for (int i = 0; i < len; i++)
			{
				mask[i] = new Card(0, kinds[0]);
				mask[i].Back = true;
				canva.AddView(mask[i]);
			}
			for (int t = 0; t < tries; t++)
			{
				row[t] = new Card[len];
				for (int i = 0; i < len; i++)
					row[t][i] = tapcard(t * 100 + i, SlotClick);
				mark[t] = text(14, GravityFlags.CenterVertical | GravityFlags.Left);
			}
			for (int p = 0; p < kinds.Length; p++)
				palette[p] = tapcard(p, PaletteClick, p % 4, kinds[p]);
			allow = true;
		}

		// the row being filled, or null
		int[] Current()
		{
			if (guess.Count == 0)
				return null;
			int[] last = guess[guess.Count - 1];
			return Full(last) ? null : last;
		}

		void NextRow()
		{
			int[] g = new int[len];
			for (int i = 0; i < len; i++)
				g[i] = -1;
			guess.Add(g);
		}

		static bool Full(int[] g)
		{
			foreach (int v in g)
				if (v < 0)
					return false;
			return true;
		}

		int[] Marks(int[] g)
		{
			int exact = 0, near = 0;
			int[] a = new int[kinds.Length], b = new int[kinds.Length];
			for (int i = 0; i < len; i++)
			{
				if (g[i] == code[i])
					exact++;
				else
				{
					a[code[i]]++;
					if (g[i] >= 0)
						b[g[i]]++;
				}
			}
			for (int p = 0; p < kinds.Length; p++)
				near += Math.Min(a[p], b[p]);
			return new int[] { exact, near };
		}

		protected override void Show()
		{
			Show(false);
		}

		void Show(bool reveal)
		{
			for (int i = 0; i < len; i++)
			{
				mask[i].set(code[i] % 4, kinds[code[i]]);
				mask[i].Back = !reveal;
			}
			for (int t = 0; t < tries; t++)
			{
				int[] g = t < guess.Count ? guess[t] : null;
				for (int i = 0; i < len; i++)
				{
					Card c = row[t][i];
					if (g != null && g[i] >= 0)
					{
						c.set(g[i] % 4, kinds[g[i]]);
						c.Visibility = ViewStates.Visible;
						c.Alpha = 1f;
					}
					else
					{
						c.set(0, 0);
						c.Visibility = ViewStates.Visible;
						c.Alpha = 0.3f;
					}
				}
				if (g != null && Full(g))
				{
					int[] m = Marks(g);
					mark[t].Text = "● " + m[0] + "  ○ " + m[1];
				}
				else
					mark[t].Text = "";
			}
			infoupdate();
		}

		protected override void newdeal(bool regenerate)
		{
			makecolumns();
			CColGen gen = new CColGen();
			gen.Generate(regenerate);
			code = new int[len];
			for (int i = 0; i < len; i++)
				code[i] = gen.r.Next(0, kinds.Length);
			guess.Clear();
			NextRow();
		}

		void PaletteClick(object sender, EventArgs e)
		{
			if (Data.stop == 1 || Data.state != 0 || !allow)
				return;
			int[] g = Current();
			if (g == null)
				return;
			if (Data.time == 0)
				StartTimer();
			makeundo();
			int p = (int)(sender as View).Tag;
			for (int i = 0; i < len; i++)
				if (g[i] < 0)
				{
					g[i] = p;
					break;
				}
			mSound.PlayEffect("/Sound/pick.mp3");
			Show();
			if (Full(g))
				chk();
		}

		void SlotClick(object sender, EventArgs e)
		{
			if (Data.stop == 1 || Data.state != 0 || !allow)
				return;
			int tag = (int)(sender as View).Tag;
			int t = tag / 100, i = tag % 100;
			int[] g = Current();
			if (g == null || t != guess.Count - 1 || g[i] < 0)
				return;
			makeundo();
			g[i] = -1;
			Show();
		}

		void chk()
		{
			int[] g = guess[guess.Count - 1];
			int[] m = Marks(g);
			if (m[0] == len)
			{
				Data.s4et = (tries - guess.Count + 1) * 10;
				Show(true);
				win();
				return;
			}
			if (guess.Count >= tries)
			{
				Show(true);
				lost(Res.ByName("YOULOST"));
				return;
			}
			NextRow();
			Show();
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0 || code == null)
				return false;
			Data.ToStream(stream);
			BinaryWriter bw = block(stream, 0);
			bw.Write(len);
			for (int i = 0; i < len; i++)
				bw.Write(code[i]);
			bw.Write(guess.Count);
			foreach (int[] g in guess)
				for (int i = 0; i < len; i++)
					bw.Write(g[i]);
			bw.Flush();
			return saved(isundo);
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null || !Data.FromBytes(array))
				return false;
			BinaryReader br = block(array, 0);
			if (br == null)
				return false;
			makecolumns();
			br.ReadInt32();
			code = new int[len];
			for (int i = 0; i < len; i++)
				code[i] = br.ReadInt32();
			guess.Clear();
			int n = br.ReadInt32();
			for (int t = 0; t < n; t++)
			{
				int[] g = new int[len];
				for (int i = 0; i < len; i++)
					g[i] = br.ReadInt32();
				guess.Add(g);
			}
			return loaded(isundo);
		}

		public override void Update()
		{
			if (palette != null)
				for (int i = 0; i < palette.Length; i++)
					palette[i].Invalidate();
		}

		protected override void resize()
		{
			int w = Width, h = Height;
			if (w == 0 || h == 0 || mask == null || !allow)
				return;
			int gap = (int)(3 * Data.metrics.Density);
			int lines = tries + 2;
			int ch = h / lines - gap * 2;
			int cw = fit(ref ch, Math.Max(len + 3, kinds.Length), gap, w);
			int x0 = (w - (cw + gap) * (len + 3)) / 2;
			int y = gap;
			for (int i = 0; i < len; i++)
				mask[i].Size(cw, ch, x0 + i * (cw + gap), y);
			y += ch + gap * 3;
			for (int t = 0; t < tries; t++)
			{
				for (int i = 0; i < len; i++)
					row[t][i].Size(cw, ch, x0 + i * (cw + gap), y);
				Place(mark[t], x0 + len * (cw + gap) + gap, y, (cw + gap) * 3, ch);
				y += ch + gap;
			}
			y = h - ch - gap;
			int px = (w - (cw + gap) * kinds.Length) / 2;
			for (int p = 0; p < kinds.Length; p++)
				palette[p].Size(cw, ch, px + p * (cw + gap), y);
		}
	}
}
