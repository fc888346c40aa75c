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
	public class MaskBoard : CGameEngine
	{
		Card[] mask;
		Card[][] row;
		TextView[] mark;
		Card[] palette;

		int len = 4, tries = 10;
		int[] kinds;
		int[] code;
		List<int[]> guess = new List<int[]>();
		bool allow;

		int Width, Height;

		public MaskBoard(RelativeLayout cnv) : base(cnv)
		{
			Card.DisableMode = 1;
			Card.shift = false;
			Stat.Load();
		}

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			size(e.Right - e.Left, e.Bottom - e.Top);
		}

		public override void Dispose()
		{
		}

		public override void TimerProc()
		{
			Data.time++;
			infoupdate();
		}

		public override void DealGolf()
		{
		}

		public override void DealNext()
		{
		}

		public override void autofinishStart()
		{
		}

		public override bool ForMove(Card c)
		{
			return false;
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
			List<int> k = new List<int>();
			if (Data.ggd.cards != null)
				for (int r = 1; r < Data.ggd.cards.Length && r < Card.Joker; r++)
					if (Data.ggd.cards[r] > 0)
						k.Add(r);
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
				{
					row[t][i] = new Card(0, 0);
					row[t][i].Tag = t * 100 + i;
					row[t][i].Click += SlotClick;
					canva.AddView(row[t][i]);
				}
				mark[t] = new TextView(Card._Activity);
				mark[t].SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
				mark[t].Gravity = GravityFlags.CenterVertical | GravityFlags.Left;
				canva.AddView(mark[t]);
			}
			for (int p = 0; p < kinds.Length; p++)
			{
				palette[p] = new Card(p % 4, kinds[p]);
				palette[p].Tag = p;
				palette[p].Click += PaletteClick;
				canva.AddView(palette[p]);
			}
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

		void Show(bool reveal = false)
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

		public override void newgame(bool regenerate = false)
		{
			Data.reset = 0;
			Data.bonus = 0;
			allow = false;
			Data.state = 0;
			Data.s4et = 0;
			Data.User1 = 0;
			Data.show = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.setggd();
			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();
			if (!regenerate)
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			makecolumns();
			CColGen gen = new CColGen();
			gen.Generate(regenerate);
			code = new int[len];
			for (int i = 0; i < len; i++)
				code[i] = gen.r.Next(0, kinds.Length);
			guess.Clear();
			NextRow();
			Show();
			resize();
			SpecialButtonState();
			dm(BoardState.SpecialButton);
			dm(BoardState.UnProgress);
			dm(BoardState.ClearMsg);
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
				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Undo);
				dm(BoardState.Win);
				return;
			}
			if (guess.Count >= tries)
			{
				Show(true);
				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Undo);
				StopTimer();
				Data.state = 1;
				dm(BoardState.None, Res.ByName("YOULOST"));
				return;
			}
			NextRow();
			Show();
		}

		void makeundo()
		{
			MemoryStream stream = new MemoryStream();
			SaveStateToStream(stream, true);
			undo.Add(new UndoItem(stream));
			dm(BoardState.Undo);
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0 || code == null)
				return false;
			Data.ToStream(stream);
			stream.Write(new byte[] { 217, 217, 217, 0 }, 0, 4);
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write(len);
			for (int i = 0; i < len; i++)
				bw.Write(code[i]);
			bw.Write(guess.Count);
			foreach (int[] g in guess)
				for (int i = 0; i < len; i++)
					bw.Write(g[i]);
			bw.Flush();
			if (!isundo)
				undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null || !Data.FromBytes(array))
				return false;
			int pos = mBA.BOff(array, new byte[] { 217, 217, 217, 0 });
			if (pos < 0)
				return false;
			makecolumns();
			BinaryReader br = new BinaryReader(new MemoryStream(array, pos + 4, array.Length - pos - 4));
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
			if (!isundo)
				undo.Load();
			dm(BoardState.Undo);
			SpecialButtonState();
			dm(BoardState.SpecialButton);
			Show();
			resize();
			StartTimer();
			Data.stop = 0;
			return true;
		}

		public override void Update()
		{
			if (palette != null)
				for (int i = 0; i < palette.Length; i++)
					palette[i].Invalidate();
		}

		void size(int w, int h)
		{
			Width = w;
			Height = h;
			resize();
		}

		static void Place(View v, int x, int y, int w, int h)
		{
			RelativeLayout.LayoutParams l = new RelativeLayout.LayoutParams(w, h);
			l.AddRule(LayoutRules.AlignParentLeft);
			l.AddRule(LayoutRules.AlignParentTop);
			l.LeftMargin = x;
			l.TopMargin = y;
			v.LayoutParameters = l;
		}

		void resize()
		{
			int w = Width, h = Height;
			if (w == 0 || h == 0 || mask == null || !allow)
				return;
			int gap = (int)(3 * Data.metrics.Density);
			int lines = tries + 2;
			int ch = h / lines - gap * 2;
			int cw = Card.swfromh(ch);
			int across = Math.Max(len + 3, kinds.Length);
			while ((cw + gap) * across > w)
				cw--;
			ch = Card.shfromw(cw);
			Cards._cw = cw;
			Cards._ch = ch;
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
