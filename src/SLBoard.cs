using System;
using System.IO;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// engine sl: one row of cards in a Deck2SL (Accordion and its kin), the stock dealt onto its end with "Deal".
	// The move is chosen by ggd.ca, as Deck2SL.chkdalee checks for it:
	// 1 - Accordion: a card goes onto the card next to it on the left or three to the left of the same suit or rank;
	// 2 - Royal Marriage: one or two cards between two cards of the same suit or rank are removed;
	// 3 - Pushpin: one card between two cards of the same suit or rank is removed;
	// 4 - two neighbours whose ranks add up to an even number are removed;
	// 5 - a card goes onto a card one or two places away on either side of the same suit or rank;
	// 6 - the last card and the fourth from the end: same rank - all four go, same suit or both ten or higher - the two between go.
	// ggd.allcards cards are dealt at the start (0 - one card). Two cards are chosen by tapping them one after another
	// (a tapped card that acts alone acts at once); in the moving modes a card can be dragged or double-tapped as well.
	public class SLBoard : CGameEngine
	{
		Deck2SL deck;
		Cards deck1;
		int mainWidth, mainHeight;

		static int Mode
		{
			get { return Data.ggd.ca >= 1 && Data.ggd.ca <= 6 ? Data.ggd.ca : 1; }
		}

		// cards that may be left for a win
		static int Goal
		{
			get
			{
				switch (Mode)
				{
					case 2:
					case 3:
						return 2;
					case 4:
						return 0;
					case 6:
						return 4;
				}
				return 1;
			}
		}

		public SLBoard(RelativeLayout cnv) : base(cnv)
		{
			deck = new Deck2SL();
			deck1 = new Cards();
			deck1.OneCard = true;
			deck1.Back = true;
			deck.sp.CenterHorizontal = false;
			deck.Multiselect = true;
			deck.DropZone = true;
			deck.Active = true;
			deck.cHandler += new Cards.CardHandler(my_cHandler);
			canva.AddView(deck.sw);
			Stat.Load();
		}

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			Size(e.Right - e.Left, e.Bottom - e.Top);
		}

		public override void Update()
		{
			deck.Update();
			deck1.Update();
		}

		public override void Dispose()
		{
		}

		public override bool ForMove(Card c)
		{
			if (Data.time == 0) StartTimer();
			if (Data.stop > 0 || Data.state != 0) return false;
			return (Mode == 1 || Mode == 5) && deck.Contains(c) && c.Range != Card.EmptyRange;
		}

		public override bool IsTarget(Card c, Card d)
		{
			return d != null && deck.Contains(c) && deck.Contains(d) && CanMoveOnto(c, d);
		}

		public override bool IsTarget(Card c, Cards d)
		{
			return false;
		}

		public override void SpecialButton()
		{
			if (Data.time == 0) StartTimer();
			Deal();
		}

		public override bool SpecialButtonState()
		{
			Data.show = 0;
			Data.spbuttoni = new string[1] { "Ђ" };
			Data.spbuttont = new string[1] { Res.ByName("DEAL") };
			return true;
		}

		public override void TimerProc()
		{
			Data.time++;
			if (Data.score == 1)
			{
				if (Data.time % 10 == 0) if (Data.s4et - 2 >= 0) Data.s4et -= 2;
			}
			infoupdate();
		}

		void Score(int s)
		{
			if (Data.score == 1)
			{
				Data.s4et += s;
				if (Data.s4et < 0) Data.s4et = 0;
			}
			else if (Data.score == 2 || Data.score == 3)
				Data.s4et += s / 2;
		}

		public override void newgame(bool regenerate = false)
		{
			Data.state = 0;
			Data.s4et = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.User4 = 0;
			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();
			if (!regenerate) mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			deck.clear(false);
			deck1.clear(false);

			CColGen pk = new CColGen();
			pk.Decs = Data.ggd.numdeck + 1;
			pk.suits = Data.ggd.suits;
			if (Data.ggd.cards != null) pk.ranges = Data.ggd.cards;
			pk.Generate(regenerate);
			while (pk.Count > 0)
			{
				Card c = pk.Get();
				c.Back = true;
				deck1.Add(c);
			}
			int n = Data.ggd.allcards > 0 ? Data.ggd.allcards : 1;
			for (int i = 0; i < n && deck1.Count > 0; i++) addcard();

			infoupdate();
			resize();
			dm(BoardState.UnProgress);
		}

		void addcard()
		{
			Card c = deck1[deck1.Count - 1];
			deck1.Remove(c);
			c.Back = false;
			c.Deselect();
			deck.Add(c);
		}

		public void Deal()
		{
			if (Data.state != 0 || Data.stop > 0 || deck1.Count == 0) return;
			makeundo();
			deck.Deselect();
			if (Data.User4 > 0) Score(-1);
			Data.User4++;
			addcard();
			deck.ToRight();
			chk();
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0) return false;
			Data.ToStream(stream);
			deck.SaveToStream(new byte[] { 211, 211, 211, 1 }, stream);
			deck1.SaveToStream(new byte[] { 211, 211, 211, 2 }, stream);
			if (!isundo) undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null) return false;
			if (Data.FromBytes(array))
			{
				if (!isundo) undo.Load();
				dm(BoardState.Undo);
				deck.clear(false);
				deck.FromBytes(new byte[] { 211, 211, 211, 1 }, array);
				deck1.clear(false);
				deck1.FromBytes(new byte[] { 211, 211, 211, 2 }, array);
				deck1.Back = true;
				infoupdate();
				resize();
				StartTimer();
				Data.stop = 0;
				return true;
			}
			return false;
		}

		public override void infoupdate()
		{
			string si = string.Format("u {0}", deck.Count);
			if (deck1.Count > 0) si += string.Format(" / W {0}", deck1.Count);
			dm(BoardState.UserInfo, si);
			dm(BoardState.InfoUpdate);
		}

		public override void DealNext()
		{
		}

		public override void DealGolf()
		{
		}

		public override void autofinishStart()
		{
		}

		void makeundo()
		{
			MemoryStream s = new MemoryStream();
			SaveStateToStream(s, true);
			undo.Add(new UndoItem(s));
			dm(BoardState.Undo);
		}

		static bool Match(Card a, Card b)
		{
			return a.Range == b.Range || a.Suit == b.Suit;
		}

		// modes 1 and 5: c goes onto d
		bool CanMoveOnto(Card c, Card d)
		{
			int i = deck.IndexOf(c), j = deck.IndexOf(d);
			if (i < 0 || j < 0 || i == j || !Match(c, d)) return false;
			if (Mode == 1) return i - j == 1 || i - j == 3;
			if (Mode == 5) return Math.Abs(i - j) == 1 || Math.Abs(i - j) == 2;
			return false;
		}

		// modes 2 and 3: the cards between a and b go
		bool CanRemoveBetween(Card a, Card b)
		{
			int i = Math.Min(deck.IndexOf(a), deck.IndexOf(b)), j = Math.Max(deck.IndexOf(a), deck.IndexOf(b));
			if (i < 0 || !Match(a, b)) return false;
			if (Mode == 2) return j - i == 2 || j - i == 3;
			if (Mode == 3) return j - i == 2;
			return false;
		}

		// mode 4: two neighbours with an even sum go
		bool CanRemovePair(Card a, Card b)
		{
			int i = deck.IndexOf(a), j = deck.IndexOf(b);
			return Mode == 4 && i >= 0 && j >= 0 && Math.Abs(i - j) == 1 && (a.Range + b.Range) % 2 == 0;
		}

		// mode 6: what goes when the last card and the fourth from the end are compared (0 - nothing)
		int Mode6()
		{
			int i = deck.Count - 1;
			if (Mode != 6 || i < 3) return 0;
			if (deck[i].Range == deck[i - 3].Range) return 4;
			if (deck[i].Suit == deck[i - 3].Suit || (deck[i].Range >= 10 && deck[i - 3].Range >= 10)) return 2;
			return 0;
		}

		void DoMoveOnto(Card c, Card d)
		{
			makeundo();
			deck.Deselect();
			d.set(c.Suit, c.Range);
			deck.Remove(c, false);
			Score(5);
			mSound.PlayEffect("/Sound/removepair.mp3");
			after();
		}

		void DoRemove(params Card[] cs)
		{
			makeundo();
			deck.Deselect();
			foreach (Card c in cs) deck.Remove(c, false);
			Score(5 * cs.Length);
			mSound.PlayEffect("/Sound/removepair.mp3");
			after();
		}

		void after()
		{
			infoupdate();
			chk();
		}

		// a tap on one card that can act alone
		bool Single(Card c)
		{
			int i = deck.IndexOf(c);
			if (Mode == 3 && i > 0 && i < deck.Count - 1 && CanRemoveBetween(deck[i - 1], deck[i + 1]))
			{
				DoRemove(c);
				return true;
			}
			if (Mode == 6 && i >= deck.Count - 4)
			{
				int n = Mode6();
				int last = deck.Count - 1;
				if (n == 4) { DoRemove(deck[last - 3], deck[last - 2], deck[last - 1], deck[last]); return true; }
				if (n == 2) { DoRemove(deck[last - 2], deck[last - 1]); return true; }
			}
			return false;
		}

		// the selected card s and the tapped card c
		bool Pair(Card s, Card c)
		{
			if (Mode == 1)
			{
				if (CanMoveOnto(s, c)) { DoMoveOnto(s, c); return true; }
				if (CanMoveOnto(c, s)) { DoMoveOnto(c, s); return true; }
			}
			if (Mode == 5 && CanMoveOnto(s, c)) { DoMoveOnto(s, c); return true; }
			if ((Mode == 2 || Mode == 3) && CanRemoveBetween(s, c))
			{
				int i = Math.Min(deck.IndexOf(s), deck.IndexOf(c)), j = Math.Max(deck.IndexOf(s), deck.IndexOf(c));
				if (j - i == 2) DoRemove(deck[i + 1]); else DoRemove(deck[i + 1], deck[i + 2]);
				return true;
			}
			if (CanRemovePair(s, c)) { DoRemove(s, c); return true; }
			return false;
		}

		bool AutoMove(Card c)
		{
			int i = deck.IndexOf(c);
			if (Mode == 1 || Mode == 5)
			{
				int[] off = Mode == 1 ? new int[] { 1, 3 } : new int[] { 1, 2, -1, -2 };
				foreach (int o in off)
				{
					int j = i - o;
					if (j >= 0 && j < deck.Count && CanMoveOnto(c, deck[j])) { DoMoveOnto(c, deck[j]); return true; }
				}
			}
			return false;
		}

		void my_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop > 0 || Data.state != 0) return;
			if (Data.time == 0) StartTimer();
			if (e.Card == null || e.Card.Range == Card.EmptyRange || !deck.Contains(e.Card)) return;

			switch (e.Action)
			{
				case CardAction.Drop:
					{
						Card d = e.obj2 as Card;
						if (d != null && d != e.Card && deck.Contains(d) && CanMoveOnto(e.Card, d))
							DoMoveOnto(e.Card, d);
						break;
					}
				case CardAction.DTap:
					deck.Deselect();
					if (!AutoMove(e.Card)) Single(e.Card);
					break;
				case CardAction.Tap:
					{
						if (e.Card.IsSelected)
						{
							e.Card.Deselect();
							break;
						}
						Card s = deck.FirstSelected();
						if (s != null && s != e.Card && Pair(s, e.Card)) break;
						deck.Deselect();
						if (s == null && Single(e.Card)) break;
						e.Card.Select();
						break;
					}
			}
			infoupdate();
		}

		bool Moves()
		{
			Deck2SL.RET r;
			if (Mode == 6) return Mode6() > 0;
			return deck.chkdalee(out r);
		}

		void chk()
		{
			if (deck1.Count > 0) return;
			if (deck.Count <= Goal)
			{
				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Win);
			}
			else if (!Moves())
				dm(BoardState.None, Res.ByName("YOULOST"));
		}

		public void Size(int w, int h)
		{
			mainHeight = h;
			mainWidth = w;
			resize();
		}

		void resize()
		{
			if (mainWidth != 0)
			{
				Cards._cw = Data.MaxCardWidthW;
				Cards._ch = Card.shfromw(Cards._cw);
				deck.Size(mainWidth, mainHeight);
			}
		}
	}
}
