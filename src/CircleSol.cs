using System;
using System.Collections.Generic;
using System.IO;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Circle: thirteen piles of three cards around a circle, the top card of each face up, a stock and
	// a centre pile. A top card one rank above or below the centre card (King and Ace wrap) goes onto
	// the centre; a tap on the stock turns its next card onto the centre. Once a game (Data.User4 == 0)
	// the special button gathers the cards left in the circle and deals them around again.
	// Won when the circle is cleared.
	public class CircleSol : CGameEngine
	{
		const int NPILES = 13;
		const int NDEAL = 3;
		List<Card>[] piles;
		List<Card> stock;
		List<Card> centre;
		int _w;
		int _h;
		static readonly byte[] pref = new byte[] { 0xD3, 0xD3, 0xD3, 0x43 };

		public CircleSol(RelativeLayout cnv) : base(cnv)
		{
			Stat.Load();
		}

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			size(e.Right - e.Left, e.Bottom - e.Top);
		}

		public override void Dispose()
		{
		}

		public override void autofinishStart()
		{
		}

		public override void DealNext()
		{
			Data.stop = 0;
		}

		public override void DealGolf()
		{
		}

		public override void TimerProc()
		{
			Data.time++;
			infoupdate();
		}

		public override bool ForMove(Card c)
		{
			return false;
		}

		public override void Update()
		{
			if (piles == null) return;
			foreach (Card c in All()) c.Invalidate();
		}

		public override bool SpecialButtonState()
		{
			Data.show = 0;
			if (Data.User4 == 0)
			{
				Data.spbuttoni = new string[] { "1" };
				Data.spbuttont = new string[] { Res.ByName("SHUFFLE") };
				return true;
			}
			Data.spbuttoni = null;
			Data.spbuttont = null;
			return false;
		}

		public override void SpecialButton()
		{
			if (Data.stop != 0 || Data.state != 0 || piles == null || Data.User4 != 0) return;
			List<Card> left = new List<Card>();
			for (int i = 0; i < NPILES; i++) left.AddRange(piles[i]);
			if (left.Count == 0) return;
			makeundo();
			Random rnd = new Random(Data.curgen ^ Data.time);
			for (int i = left.Count - 1; i > 0; i--)
			{
				int j = rnd.Next(i + 1);
				Card t = left[i]; left[i] = left[j]; left[j] = t;
			}
			for (int i = 0; i < NPILES; i++) piles[i].Clear();
			for (int i = 0; i < left.Count; i++) piles[i % NPILES].Add(left[i]);
			for (int i = 0; i < NPILES; i++)
			{
				foreach (Card c in piles[i])
				{
					canva.RemoveView(c);
					canva.AddView(c);
				}
			}
			Data.User4 = 1;
			mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			SpecialButtonState();
			dm(BoardState.SpecialButton);
			layout();
			chk();
		}

		IEnumerable<Card> All()
		{
			for (int i = 0; i < NPILES; i++)
				foreach (Card c in piles[i]) yield return c;
			foreach (Card c in stock) yield return c;
			foreach (Card c in centre) yield return c;
		}

		void clearviews()
		{
			if (piles != null)
			{
				foreach (Card c in All())
				{
					c.stateupdated -= Card_stateupdated;
				}
			}
			canva.RemoveAllViews();
			piles = new List<Card>[NPILES];
			for (int i = 0; i < NPILES; i++) piles[i] = new List<Card>();
			stock = new List<Card>();
			centre = new List<Card>();
		}

		Card NewCard(int s, int r)
		{
			Card c = new Card(s, r);
			c.stateupdated += Card_stateupdated;
			canva.AddView(c);
			return c;
		}

		public override void newgame(bool regenerate = false)
		{
			Data.reset = 0;
			Data.bonus = 0;
			Data.state = 0;
			Data.s4et = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.User4 = 0;
			Data.setggd();

			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();

			if (!regenerate)
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			CColGen gen = new CColGen();
			gen.rr(regenerate);
			Random rnd = gen.r;

			List<int> d = new List<int>();
			for (int s = 0; s < 4; s++)
				for (int r = 1; r <= 13; r++)
					d.Add(s * 16 + r);
			for (int i = d.Count - 1; i > 0; i--)
			{
				int j = rnd.Next(i + 1);
				int t = d[i]; d[i] = d[j]; d[j] = t;
			}

			clearviews();
			int n = 0;
			for (int k = 0; k < NDEAL; k++)
				for (int i = 0; i < NPILES; i++, n++)
					piles[i].Add(NewCard(d[n] / 16, d[n] % 16));
			for (; n < d.Count; n++) stock.Add(NewCard(d[n] / 16, d[n] % 16));
			Card first = stock[stock.Count - 1];
			stock.Remove(first);
			centre.Add(first);

			layout();
			infoupdate();
			SpecialButtonState();
			dm(BoardState.SpecialButton);
			dm(BoardState.UnProgress);
		}

		void makeundo()
		{
			MemoryStream ss = new MemoryStream();
			SaveStateToStream(ss, true);
			undo.Add(new UndoItem(ss));
			dm(BoardState.Undo);
		}

		static void Write(Stream stream, List<Card> l)
		{
			stream.WriteByte((byte)l.Count);
			foreach (Card c in l)
			{
				stream.WriteByte((byte)c.Suit);
				stream.WriteByte((byte)c.Range);
			}
		}

		int Read(byte[] a, int p, List<Card> l)
		{
			int n = a[p++];
			for (int i = 0; i < n; i++, p += 2)
			{
				l.Add(NewCard(a[p], a[p + 1]));
			}
			return p;
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0 || piles == null) return false;
			Data.ToStream(stream);
			stream.Write(pref, 0, pref.Length);
			for (int i = 0; i < NPILES; i++) Write(stream, piles[i]);
			Write(stream, stock);
			Write(stream, centre);
			if (!isundo) undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null) return false;
			if (!Data.FromBytes(array)) return false;
			int p = mBA.BOff(array, pref);
			if (p < 0) return false;
			p += pref.Length;
			clearviews();
			for (int i = 0; i < NPILES; i++) p = Read(array, p, piles[i]);
			p = Read(array, p, stock);
			Read(array, p, centre);
			if (!isundo) undo.Load();
			dm(BoardState.Undo);
			SpecialButtonState();
			dm(BoardState.SpecialButton);
			Data.stop = 0;
			StartTimer();
			infoupdate();
			layout();
			return true;
		}

		static bool Fits(Card c, Card to)
		{
			if (to == null) return true;
			int d = Math.Abs(c.Range - to.Range);
			return d == 1 || d == 12;
		}

		Card Centre
		{
			get { return centre.Count > 0 ? centre[centre.Count - 1] : null; }
		}

		void ToCentre(Card c)
		{
			centre.Add(c);
			canva.RemoveView(c);
			canva.AddView(c);
		}

		void Card_stateupdated(object sender, CardArgs e)
		{
			if (Data.stop != 0 || Data.state != 0 || piles == null) return;
			if (e.Type != CardAction.Tap && e.Type != CardAction.DTap) return;
			Card c = sender as Card;
			if (c == null) return;
			if (Data.time == 0) StartTimer();
			dm(BoardState.ClearMsg);
			if (stock.Count > 0 && c == stock[stock.Count - 1])
			{
				makeundo();
				stock.Remove(c);
				ToCentre(c);
				mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
				layout();
				chk();
				return;
			}
			for (int i = 0; i < NPILES; i++)
			{
				if (piles[i].Count == 0 || piles[i][piles[i].Count - 1] != c) continue;
				if (!Fits(c, Centre))
				{
					mSound.PlayEffect("/Sound/Error.mp3");
					return;
				}
				makeundo();
				piles[i].Remove(c);
				ToCentre(c);
				Data.s4et += 10;
				mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
				layout();
				chk();
				return;
			}
		}

		bool HasMove()
		{
			if (stock.Count > 0) return true;
			for (int i = 0; i < NPILES; i++)
			{
				if (piles[i].Count > 0 && Fits(piles[i][piles[i].Count - 1], Centre)) return true;
			}
			return false;
		}

		void chk()
		{
			infoupdate();
			int left = 0;
			for (int i = 0; i < NPILES; i++) left += piles[i].Count;
			if (left == 0)
			{
				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Undo);
				Data.s4et += stock.Count * 20 + (Data.User4 == 0 ? 50 : 0);
				infoupdate();
				dm(BoardState.Win);
				return;
			}
			if (!HasMove() && Data.User4 != 0)
			{
				StopTimer();
				dm(BoardState.None, Res.ByName("YOULOST"));
			}
		}

		void size(int w, int h)
		{
			_w = w;
			_h = h;
			layout();
		}

		void layout()
		{
			if (_w <= 0 || _h <= 0 || piles == null) return;
			int m = Math.Min(_w, _h);
			int ch = m / 6;
			int cw = Card.swfromh(ch);
			Cards._ch = ch;
			Cards._cw = cw;
			ChkCardSize();
			int cx = _w / 2;
			int cy = _h / 2;
			double rad = m / 2.0 - ch * 0.6;
			int step = ch / 8;
			for (int i = 0; i < NPILES; i++)
			{
				double a = -Math.PI / 2 + i * 2 * Math.PI / NPILES;
				for (int k = 0; k < piles[i].Count; k++)
				{
					double rr = rad - (piles[i].Count - 1 - k) * step;
					Card c = piles[i][k];
					c.Back = k != piles[i].Count - 1;
					c.active = true;
					c.Size(cw, ch, (int)(cx + rr * Math.Cos(a)) - cw / 2, (int)(cy + rr * Math.Sin(a)) - ch / 2);
				}
			}
			for (int k = 0; k < centre.Count; k++)
			{
				centre[k].Back = false;
				centre[k].active = false;
				centre[k].Size(cw, ch, cx - cw - 4, cy - ch / 2);
			}
			for (int k = 0; k < stock.Count; k++)
			{
				stock[k].Back = true;
				stock[k].active = true;
				stock[k].Size(cw, ch, cx + 4 + k * 2, cy - ch / 2);
			}
		}
	}
}
