using System;
using System.Collections.Generic;
using System.IO;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Parade (the Royal Parade family): aces are out; three rows of cells, a 2 in the top row, a 3 in the middle row
	// and a 4 in the bottom row is a foundation, built up by suit in threes to J, Q and K (2-5-8-J, 3-6-9-Q, 4-7-10-K).
	// A gap in a row takes only that row's base card (any card when ggd.anytoempty is 1); the stock is dealt one card
	// onto each pile of the parade row below the rows; won when every card is on a finished foundation
	public class ParadeBoard : CardPuzzleBoard
	{
		Cards[] cell;
		Cards[] parade;
		Cards stock;
		Card[] cv;
		Card[] pv;
		Card sv;
		TextView info;
		int cols = 8;
		Card sel;

		public ParadeBoard(RelativeLayout cnv) : base(cnv)
		{
			timecost = 2;
			deals = true;
		}

		public override void infocolor(Color clr)
		{
			if (info != null)
				info.SetTextColor(clr);
		}

		static int Base(int row)
		{
			return row + 2;
		}

		bool IsFoundation(int k)
		{
			return cell[k].Count > 0 && cell[k][0].Range == Base(k / cols);
		}

		void makecolumns()
		{
			canva.RemoveAllViews();
			cols = 4 * (Data.ggd.numdeck + 1);
			if (cols > 12)
				cols = 12;
			cell = new Cards[cols * 3];
			cv = new Card[cols * 3];
			parade = new Cards[cols];
			pv = new Card[cols];
			for (int i = 0; i < cell.Length; i++)
			{
				cell[i] = new Cards();
				cv[i] = tapcard(i, CellClick);
			}
			for (int i = 0; i < cols; i++)
			{
				parade[i] = new Cards();
				pv[i] = tapcard(100 + i, CellClick);
			}
			sv = new Card(0, 1);
			sv.Back = true;
			sv.Click += StockClick;
			canva.AddView(sv);
			info = text(14, GravityFlags.Center);
			sel = null;
			allow = true;
		}

		Cards Pile(Card v)
		{
			int t = (int)v.Tag;
			return t >= 100 ? parade[t - 100] : cell[t];
		}

		static void ShowPile(Card v, Cards p, bool found)
		{
			if (p.Count == 0)
			{
				v.set(0, 0);
				v.Back = false;
				v.Alpha = 0.25f;
				v.Gray = false;
				return;
			}
			Card c = p[p.Count - 1];
			v.set(c.Suit, c.Range);
			v.Back = false;
			v.Alpha = 1f;
			v.Gray = found && c.Range >= 11;
		}

		protected override void Show()
		{
			for (int i = 0; i < cell.Length; i++)
				ShowPile(cv[i], cell[i], IsFoundation(i));
			for (int i = 0; i < cols; i++)
				ShowPile(pv[i], parade[i], false);
			foreach (Card v in cv)
				if (v == sel) v.Select(); else v.Deselect();
			foreach (Card v in pv)
				if (v == sel) v.Select(); else v.Deselect();
			sv.Visibility = stock.Count > 0 ? ViewStates.Visible : ViewStates.Invisible;
			info.Text = stock.Count.ToString();
			infoupdate();
		}

		protected override void newdeal(bool regenerate)
		{
			makecolumns();
			CColGen gen = shuffle(regenerate, new int[] { 0, 0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 });
			if (Data.ggd.gid == Games.VPARADE)
			{
				// Virginia Reel: a 2, a 3 and a 4 start the first column
				for (int r = 0; r < 3; r++)
				{
					Card b = gen.GetRange(Base(r));
					if (b != null)
						cell[r * cols].Add(b);
				}
			}
			stock = drain(gen);
			for (int i = 0; i < cell.Length; i++)
				if (cell[i].Count == 0 && stock.Count > 0)
				{
					cell[i].Add(stock[0]);
					stock.RemoveAt(0);
				}
		}

		public override void SpecialButton()
		{
			Deal();
		}

		void StockClick(object sender, EventArgs e)
		{
			Deal();
		}

		void Deal()
		{
			if (Data.stop == 1 || Data.state != 0 || !allow)
				return;
			if (stock.Count == 0)
			{
				mSound.PlayEffect("/Sound/Error.mp3");
				return;
			}
			if (Data.time == 0)
				StartTimer();
			makeundo();
			for (int i = 0; i < cols && stock.Count > 0; i++)
			{
				parade[i].Add(stock[0]);
				stock.RemoveAt(0);
			}
			sel = null;
			mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
			Show();
			chk();
		}

		// the foundation that takes card c, or -1
		int FoundationFor(Card c)
		{
			for (int k = 0; k < cell.Length; k++)
			{
				if (!IsFoundation(k))
					continue;
				Card t = cell[k][cell[k].Count - 1];
				if (t.Suit == c.Suit && t.Range + 3 == c.Range && c.Range <= 13)
					return k;
			}
			return -1;
		}

		bool GapTakes(int k, Card c)
		{
			return cell[k].Count == 0 && (c.Range == Base(k / cols) || Data.ggd.anytoempty == 1);
		}

		int GapFor(Card c)
		{
			for (int k = 0; k < cell.Length; k++)
				if (GapTakes(k, c) && c.Range == Base(k / cols))
					return k;
			for (int k = 0; k < cell.Length; k++)
				if (GapTakes(k, c))
					return k;
			return -1;
		}

		// a card may move when it lies alone on a cell that is not a foundation, or on top of a parade pile
		bool Movable(Card v)
		{
			int t = (int)v.Tag;
			Cards p = Pile(v);
			if (p.Count == 0)
				return false;
			if (t >= 100)
				return true;
			if (IsFoundation(t))
				return false;
			return true;
		}

		bool MoveTo(Cards from, int k)
		{
			Card c = from[from.Count - 1];
			bool ok = cell[k].Count == 0 ? GapTakes(k, c) : IsFoundation(k) && cell[k][cell[k].Count - 1].Suit == c.Suit && cell[k][cell[k].Count - 1].Range + 3 == c.Range;
			if (!ok)
				return false;
			makeundo();
			from.RemoveAt(from.Count - 1);
			cell[k].Add(c);
			if (cell[k].Count > 1)
				Data.s4et += 5;
			Data.User1++;
			mSound.PlayEffect("/Sound/pick.mp3");
			return true;
		}

		void CellClick(object sender, EventArgs e)
		{
			if (Data.stop == 1 || Data.state != 0 || !allow)
				return;
			Card v = sender as Card;
			if (Data.time == 0)
				StartTimer();
			int t = (int)v.Tag;
			if (sel != null && sel != v && t < 100)
			{
				Cards from = Pile(sel);
				if (from.Count > 0 && MoveTo(from, t))
				{
					sel = null;
					Show();
					chk();
					return;
				}
			}
			if (sel == v)
			{
				// a second tap sends the card where it can go
				Cards from = Pile(v);
				Card c = from[from.Count - 1];
				int k = FoundationFor(c);
				if (k < 0)
					k = GapFor(c);
				sel = null;
				if (k >= 0 && MoveTo(from, k))
				{
					Show();
					chk();
					return;
				}
				mSound.PlayEffect("/Sound/Error.mp3");
				Show();
				return;
			}
			sel = Movable(v) ? v : null;
			Show();
		}

		bool AnyMove()
		{
			List<Cards> src = new List<Cards>();
			for (int k = 0; k < cell.Length; k++)
				if (cell[k].Count > 0 && !IsFoundation(k))
					src.Add(cell[k]);
			foreach (Cards p in parade)
				if (p.Count > 0)
					src.Add(p);
			foreach (Cards p in src)
			{
				Card c = p[p.Count - 1];
				if (FoundationFor(c) >= 0)
					return true;
				int g = GapFor(c);
				// a lone card moved from cell to cell changes nothing, unless it is a base going to its row
				if (g >= 0 && (Array.IndexOf(parade, p) >= 0 || c.Range == Base(g / cols)))
					return true;
			}
			return false;
		}

		void chk()
		{
			bool done = stock.Count == 0;
			foreach (Cards p in parade)
				if (p.Count > 0)
					done = false;
			for (int k = 0; k < cell.Length && done; k++)
				if (!IsFoundation(k) || cell[k][cell[k].Count - 1].Range < 11)
					done = false;
			if (done)
			{
				win();
				return;
			}
			if (stock.Count == 0 && !AnyMove())
			{
				StopTimer();
				dm(BoardState.None, Res.ByName("YOULOST"));
			}
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0 || stock == null)
				return false;
			Data.ToStream(stream);
			stock.SaveToStream(new byte[] { 211, 211, 211, 200 }, stream);
			for (int i = 0; i < cell.Length; i++)
				cell[i].SaveToStream(new byte[] { 211, 211, 211, (byte)i }, stream);
			for (int i = 0; i < cols; i++)
				parade[i].SaveToStream(new byte[] { 211, 211, 211, (byte)(100 + i) }, stream);
			return saved(isundo);
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null || !Data.FromBytes(array))
				return false;
			makecolumns();
			stock = new Cards();
			stock.FromBytes(new byte[] { 211, 211, 211, 200 }, array);
			for (int i = 0; i < cell.Length; i++)
				cell[i].FromBytes(new byte[] { 211, 211, 211, (byte)i }, array);
			for (int i = 0; i < cols; i++)
				parade[i].FromBytes(new byte[] { 211, 211, 211, (byte)(100 + i) }, array);
			return loaded(isundo);
		}

		public override void Update()
		{
			if (cv != null)
				foreach (Card v in cv)
					v.Invalidate();
		}

		protected override void resize()
		{
			int w = Width, h = Height;
			if (w == 0 || h == 0 || cv == null || !allow)
				return;
			int gap = (int)(3 * Data.metrics.Density);
			int lh = (int)(24 * Data.metrics.Density);
			int ch = (h - lh - gap * 8) / 5;
			int cw = fit(ref ch, cols, gap, w);
			int x0 = (w - (cw + gap) * cols) / 2;
			for (int i = 0; i < cell.Length; i++)
				cv[i].Size(cw, ch, x0 + (i % cols) * (cw + gap), gap + (i / cols) * (ch + gap));
			int y = gap + 3 * (ch + gap) + gap * 3;
			for (int i = 0; i < cols; i++)
				pv[i].Size(cw, ch, x0 + i * (cw + gap), y);
			y += ch + gap * 3;
			sv.Size(cw, ch, (w - cw) / 2, y);
			Place(info, 0, y + ch, w, lh);
		}
	}
}
