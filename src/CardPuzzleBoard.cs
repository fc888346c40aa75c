using System;
using System.Collections.Generic;
using System.IO;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// What the boards that lay their cards as views of their own share (Game 24, Mask, Parade, Pentagon, Pohtzee, the
	// sliding puzzle): the deal preamble, the clock, undo, the ends of the game, pieces of the saved state and of the layout.
	// A board makes its views, deals, shows itself and lays itself out.
	public abstract class CardPuzzleBoard : CGameEngine
	{
		protected bool allow;
		protected int Width, Height;
		// when the score counts (Data.score 1): the score a deal starts with, and what each ten seconds of the clock take
		protected int startscore, timecost;
		// the special button deals
		protected bool deals;

		protected CardPuzzleBoard(RelativeLayout cnv) : base(cnv)
		{
			Card.DisableMode = 1;
			Card.shift = false;
			Stat.Load();
		}

		// makes the board's views if it needs new ones and deals, after the preamble of newgame
		protected abstract void newdeal(bool regenerate);

		protected abstract void Show();

		protected abstract void resize();

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			Width = e.Right - e.Left;
			Height = e.Bottom - e.Top;
			resize();
		}

		public override void Dispose()
		{
		}

		public override void TimerProc()
		{
			Data.time++;
			if (timecost > 0 && Data.score == 1 && Data.time % 10 == 0 && Data.s4et >= timecost)
				Data.s4et -= timecost;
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

		public override bool SpecialButtonState()
		{
			if (!deals)
				return base.SpecialButtonState();
			Data.show = 0;
			Data.spbuttoni = new string[] { "Ђ" };
			Data.spbuttont = new string[] { Res.ByName("DEAL") };
			return true;
		}

		public override void newgame(bool regenerate = false)
		{
			Data.reset = 0;
			Data.bonus = 0;
			allow = false;
			Data.state = 0;
			Data.s4et = Data.score == 1 ? startscore : 0;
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
			newdeal(regenerate);
			Show();
			resize();
			SpecialButtonState();
			dm(BoardState.SpecialButton);
			dm(BoardState.UnProgress);
			dm(BoardState.ClearMsg);
		}

		// the game's packs (ggd.suits, ggd.numdeck) of the ranks given (all when null), shuffled
		protected static CColGen shuffle(bool regenerate, int[] ranges)
		{
			CColGen gen = new CColGen();
			gen.suits = Data.ggd.suits;
			gen.Decs = Data.ggd.numdeck + 1;
			if (ranges != null)
				gen.ranges = ranges;
			gen.Generate(regenerate);
			return gen;
		}

		protected static Cards drain(CColGen gen)
		{
			Cards s = new Cards();
			while (gen.Count > 0)
				s.Add(gen.Get());
			return s;
		}

		// the ranks the game's pack holds (ggd.cards), in order
		protected static List<int> ranks()
		{
			List<int> r = new List<int>();
			if (Data.ggd.cards != null)
				for (int k = 1; k < Data.ggd.cards.Length && k < Card.Joker; k++)
					if (Data.ggd.cards[k] > 0)
						r.Add(k);
			return r;
		}

		protected Card tapcard(int tag, EventHandler click, int suit = 0, int range = 0)
		{
			Card c = new Card(suit, range);
			c.Tag = tag;
			c.Click += click;
			canva.AddView(c);
			return c;
		}

		protected TextView text(int sp, GravityFlags gravity)
		{
			TextView t = new TextView(Card._Activity);
			t.SetTextSize(Android.Util.ComplexUnitType.Sp, sp);
			t.Gravity = gravity;
			canva.AddView(t);
			return t;
		}

		protected void makeundo()
		{
			MemoryStream stream = new MemoryStream();
			SaveStateToStream(stream, true);
			undo.Add(new UndoItem(stream));
			dm(BoardState.Undo);
		}

		// the game is over, there is nothing to undo
		protected void ended()
		{
			Data.stop = 0;
			undo.Clear();
			dm(BoardState.Undo);
		}

		protected void win()
		{
			ended();
			dm(BoardState.Win);
		}

		protected void lost(string msg)
		{
			ended();
			StopTimer();
			Data.state = 1;
			dm(BoardState.None, msg);
		}

		// the end of SaveStateToStream
		protected bool saved(bool isundo)
		{
			if (!isundo)
				undo.Save();
			return true;
		}

		// the end of LoadState, once the board's part is read
		protected bool loaded(bool isundo)
		{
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

		// the suits and ranks the card views show, as pile n of the saved state
		protected static void savecards(Stream stream, byte n, Card[] v)
		{
			Cards c = new Cards();
			foreach (Card x in v)
				c.Add(new Card(x.Suit, x.Range));
			c.SaveToStream(new byte[] { 211, 211, 211, n }, stream);
		}

		protected static Cards loadcards(byte[] array, byte n)
		{
			Cards c = new Cards();
			c.FromBytes(new byte[] { 211, 211, 211, n }, array);
			return c;
		}

		// block n of numbers in the saved state
		protected static BinaryWriter block(Stream stream, byte n)
		{
			stream.Write(new byte[] { 217, 217, 217, n }, 0, 4);
			return new BinaryWriter(stream);
		}

		// null when the saved state has no block n
		protected static BinaryReader block(byte[] array, byte n)
		{
			int pos = mBA.BOff(array, new byte[] { 217, 217, 217, n });
			if (pos < 0)
				return null;
			return new BinaryReader(new MemoryStream(array, pos + 4, array.Length - pos - 4));
		}

		// the widest card no higher than ch of which across fit in w, each with its gap; it becomes the card size
		protected static int fit(ref int ch, int across, int gap, int w)
		{
			int cw = Card.swfromh(ch);
			while ((cw + gap) * across > w)
				cw--;
			ch = Card.shfromw(cw);
			Cards._cw = cw;
			Cards._ch = ch;
			return cw;
		}

		protected static void Place(View v, int x, int y, int w, int h)
		{
			RelativeLayout.LayoutParams l = new RelativeLayout.LayoutParams(w, h);
			l.AddRule(LayoutRules.AlignParentLeft);
			l.AddRule(LayoutRules.AlignParentTop);
			l.LeftMargin = x;
			l.TopMargin = y;
			v.LayoutParameters = l;
		}
	}
}
