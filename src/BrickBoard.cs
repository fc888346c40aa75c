using System;
using Android.Widget;
using System.Linq;
using Android.Views;
using mUtils;
using System.Collections.Generic;
using System.IO;

namespace fenmevan
{
	public class BrickBoard : CGameEngine
	{
		public RowLayout main;

		brView br;

		DeckMT[] deck;
		DeckUniversal coloda;

		bool allow = false;
		int type=0;
		Card from = null;
		Card to = null;
		int dy;
		List<Card> m_cards=null;
		List<Card> m_target=null;

		public BrickBoard(RelativeLayout cnv) : base(cnv)
		{
			main = new RowLayout (Card._Activity);
			main.AllowBr = true;
			br = new brView(Card._Activity);

			Card.DisableMode = 1;
			Card.shift = false;
			canva.AddView (main);
			mUtils.Stat.Load ();
		}

		public override void OnLayoutChange (View.LayoutChangeEventArgs e)
		{
			size (e.Right - e.Left, e.Bottom - e.Top);
		}

		public override void Dispose ()
		{
		}

		public override void TimerProc ()
		{
			Data.time++;
			if (Data.score == 1 && (Data.time % 30) == 0) {
				if (Data.s4et - 25 >= 0)
					Data.s4et -= 25;
			}	
			infoupdate();

		}

		void Score(int s)
		{
			if (Data.score == 1) {
				Data.s4et += s;

				if (Data.s4et < 0)
					Data.s4et = 0;
				infoupdate ();

			} else if (Data.score == 2 || Data.score == 3) {
				Data.s4et += s / 100 * 5;
				infoupdate ();
			}
		}

		


		class it : IComparable
		{
			public int r;
			public int c;

			public it(int rr, int cc)
			{
				r = rr;
				c = cc;
			}

			public int CompareTo(Object obj) {
				if (obj is it) {
					it arr = (it)obj;
					if (arr.r != r || arr.c != c)
						return 1;
					return 0;
				}
				return -1;
			}
		}

		void Removable(int i, int j, List<it >plist)
		{
			if (deck [i] [j].Range == 0)
				return;
			if(plist != null)
				plist.Add (new it (i, j));
			for (int r = i - 1; r >= 0; r--) {
				if (Data.IsPair (deck [r] [j], deck [i] [j])) {
					int s = 0;
					if (plist != null) {
						it x = new it (r, j);
						foreach (it q in plist) {
							if (x.CompareTo (q) == 0)
								s = 1;
						}
					}
					if (s == 0)
						Removable (r, j, plist);
				} else
					break;
			}
			for (int r = i + 1; r < Data.ggd.ca; r++) {
				if (Data.IsPair (deck [r] [j], deck [i] [j])) {
					int s = 0;
					if (plist != null) {
						it x = new it (r, j);
						foreach (it q in plist) {
							if (x.CompareTo (q) == 0)
								s = 1;
						}
					}
					if (s == 0)
						Removable (r, j, plist);
				} else
					break;
			}
			for (int r = j + 1; r < Data.ggd.basecard; r++) {
				if (Data.IsPair (deck [i] [r], deck [i] [j])) {
					int s = 0;
					if (plist != null) {
						it x = new it (i, r);
						foreach (it q in plist) {
							if (x.CompareTo (q) == 0)
								s = 1;
						}
					}
					if (s == 0)
						Removable (i, r, plist);
				} else
					break;
			}
			for (int r = j - 1; r >= 0; r--) {
				if (Data.IsPair (deck [i] [r], deck [i] [j])) {
					int s = 0;
					if (plist != null) {
						it x = new it (i, r);
						foreach (it q in plist) {
							if (x.CompareTo (q) == 0)
								s = 1;
						}
					}
					if (s == 0)
						Removable (i, r, plist);
				} else
					break;
			}
		}

		public override void Update()
		{
			if (deck != null) {
				for (int i = 0; i < deck.Length; i++) {
					deck [i].Update ();
				}
			}
			if (coloda != null)
				if (coloda != null)
					coloda.Update ();
		}

		void makecolumns()
		{
			main.RemoveAllViews ();

			if (deck != null) {
				for (int i = 0; i < deck.Count () ; i++)
					if (deck [i] != null) {
						deck [i].cHandler -= tableau_cHandler;
						deck [i].clear (true);
					}
			}
			if (coloda != null)
				coloda.clear (true);
			deck = new DeckMT[Data.ggd.ca];
			coloda = new DeckUniversal ();
			coloda.Type = DeckType.Stack;
			coloda.OneCard = true;
			coloda.Back = true;
			coloda.Multiselect = true;
			main.AddView (coloda.sp);
			main.AddView(br);

			for (int i = 0; i < Data.ggd.ca; i++) {
				deck[i] = new DeckMT ();
				deck[i].Multiselect = true;
				deck[i].sort = ComparisonType.Suit;
				deck[i].RowPos = i;
				main.AddView (deck[i].sp);
				deck[i].Active = true;
				deck[i].VisibleSelection = true;
				deck[i].cHandler += tableau_cHandler;
			}
			allow = true;
		}

		void tableau_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop == 1)
				return;
			if (Data.time == 0)
				StartTimer ();
			switch (e.Action) {

			case CardAction.Tap:
				if (e.Card.Range > 0) {
					Card t = null;
					if (e.Card.row == Data.ggd.ca - 1 && e.Card.col != 0) {
						t = ToUp (e.Card);
					} else if (e.Card.row != Data.ggd.ca - 1 && e.Card.col == 0)
						t = ToRight (e.Card);
					if (t != null) {
						type = 0;
						if (m_cards == null) {
							m_cards = new List<Card> ();
							m_target = new List<Card> ();
						}
						m_cards.Clear ();
						m_target.Clear ();
						m_cards.Add (e.Card);
						m_target.Add (t);
						e.Card.active = false;
						dm (BoardState.DealNext);
					}
				}
				break;
			}
		}

		Card ToUp(Card c)
		{
			Card t = null;
			for (int i = c.row - 1; i >= 0; i--) {
				if (deck [i] [c.col].Range != 0)
					break;
				t = deck [i] [c.col];
			}
			return t;
		}

		Card ToRight(Card c)
		{
			Card t = null;
			for (int i = c.col + 1; i < Data.ggd.basecard; i++) {
				if (deck [c.row] [i].Range != 0)
					break;
				t = deck [c.row] [i];
			}
			return t;
		}

		void chk()
		{
			int result = chkend ();
			if (result != 0) {
				Data.stop = 0;
				undo.Clear ();
				if (result == 1)
					dm (BoardState.Win);
				else {
					StopTimer ();
					dm (BoardState.None, mUtils.Res.ByName("YOULOST"));
				}
			
			}
		}

		int chkend()
		{
			if (Data.ggd.allcards > 0)
			{
				for (int i = 0; i < Data.ggd.ca; i++)
				{
					for (int j = 0; j < deck[i].Count; j++)
						if (deck[i][j].Range != 0)
							return 0;
				}
			}
			if (coloda.Count != 0)
				return 0;

			return 1;
		}

		int panelWidth;
		int panelHeight;

		void size(int w, int h)
		{
			panelWidth = w;
			panelHeight = h;
			if(deck != null)
				resize ();
		}

		public override bool ForMove(Card c)
		{

			if (c.Back == true) 
				return false;
			if (Data.time == 0)
				StartTimer ();
			return false;
		}

		public override void DealNext()
		{

			if (m_cards != null) {
				if (m_cards.Count > 0) {
					Data.stop = 1;
					from = m_cards [0];
					to = m_target [0];
					_fakecard = new Card(from);
					from.set (0, 0);
					m_cards.RemoveAt (0);
					m_target.RemoveAt (0);
					if(Card.SAnimation){
						fakecardmove(from.getRelativeLeft(canva), from.getRelativeTop(canva), 
							to.getRelativeLeft(canva), to.getRelativeTop(canva), 100, null);
						Card._Handler.PostDelayed(() => 
						{
							to.set(_fakecard.Suit,_fakecard.Range);
							from.active = true;
							fakecardremove();
							if (coloda.Contains(from))
								coloda.Remove(from, false);
							dm(BoardState.DealNext);
						}, 200);
					}
					else{
						to.set(_fakecard.Suit,_fakecard.Range);
						from.active = true;
						_fakecard = null;
						if (coloda.Contains(from))
							coloda.Remove(from, false);
						dm(BoardState.DealNext);
					}
				} else { 
					fromcoloda ();
				}
			} else {
				Data.stop = 0;
			}
		}

		void fromcoloda()
		{
			type = 0;
			if (m_cards == null) {
				m_cards = new List<Card> ();
				m_target = new List<Card> ();
			}
			m_cards.Clear ();
			m_target.Clear ();
			int j= 0;
			for (int i = 0; i < Data.ggd.ca - 1; i++) {
				if (j < coloda.Count && deck [i] [0].Range == 0) {
					m_target.Add (deck [i] [0]);
					m_cards.Add (coloda [j]);
					j++;
				}
			}
			for (int i = 1; i < Data.ggd.basecard; i++) {
				if (j < coloda.Count && deck [Data.ggd.ca - 1] [i].Range == 0) {
					m_target.Add (deck [Data.ggd.ca - 1] [i]);
					m_cards.Add (coloda [j]);
					j++;
				}
			}
			dm(BoardState.DealGolf);
		}

		public override void DealGolf()
		{
			if (m_cards != null) {
				if (type == 1) {
					if (m_cards.Count > 0) {
						Data.stop = 1;
						from = m_cards [0];
						_fakecard = new Card(from);
						m_cards.RemoveAt (0);
						if (Card.SAnimation)
						{
							from.set(0,0);
							fakecardmove(from.getRelativeLeft(canva),from.getRelativeTop(canva), -Cards._cw / 2, -Cards._ch / 2, 100, null);
							Card._Handler.PostDelayed(() => {
								fakecardremove();
								dm(BoardState.DealGolf);
							}, 200);
							return;
						}
						else
						{
							_fakecard = null;
							from.set(0,0);
							dm(BoardState.DealGolf);
						}
					} else {
						fromcoloda ();
						return;
					}
				}
				else{
					if (m_cards.Count > 0) {
						Data.stop = 1;
						from = m_cards [0];
						to = m_target [0];
						_fakecard = new Card(from);
						m_cards.RemoveAt (0);
						m_target.RemoveAt (0);
						if (Card.SAnimation)
						{
							fakecardmove(from.getRelativeLeft(canva),from.getRelativeTop(canva), 
								to.getRelativeLeft(canva), to.getRelativeTop(canva), 100, null);
							Card._Handler.PostDelayed(() => 
								{
									to.set(_fakecard.Suit,_fakecard.Range);
									fakecardremove();
									if (coloda.Contains(from))
										coloda.Remove(from, false);
									dm(BoardState.DealGolf);
								}, 200);
							return;
						}
						else
						{
							to.set(_fakecard.Suit,_fakecard.Range);
							_fakecard = null;
							if (coloda.Contains(from))
								coloda.Remove(from, false);
							dm(BoardState.DealGolf);
							return;
						}
					} else {
						chk ();
					}
				}
			}
			Data.stop = 0;
		}

		public override void autofinishStart()
		{
		}

		public override void SpecialButton()
		{
			int m = 0;
			type = 1;

			if (m_cards == null) {
				m_cards = new List<Card> ();
				m_target = new List<Card> ();
			}
			m_cards.Clear ();
			m_target.Clear ();

			for (int i = 0; i < Data.ggd.ca; i++) {
				for (int j = 0; j < Data.ggd.basecard; j++) {
					List<it> pr3 = new List<it> ();
					Removable (i, j, pr3);
					if (pr3.Count > 1) {
						for (int ii = 0; ii < pr3.Count; ii++) {
							if (!m_cards.Contains (deck [pr3 [ii].r] [pr3 [ii].c]))
								m_cards.Add (deck [pr3 [ii].r] [pr3 [ii].c]);
						}

					}
				}
			}

			m = m_cards.Count * 100;


			Score (m);
			dm (BoardState.DealGolf);
		}
			
		void resize()
		{
			int W = panelWidth;
			int H = panelHeight;
			if (W == 0 || H == 0 || allow == false)
				return;
			if (Data.ggd.basecard == 0)
				return;
			int y = Data.ggd.ca + 1;
			int x = Data.ggd.basecard;
			int col_w = W / x;
			int row_h = Card.shfromw((int)((col_w) * 0.8));
			while ((row_h + main.verticalSpacing) * (y + 1) >= H)
				row_h -= 1;
			Cards._cw = Card.swfromh (row_h);
			Cards._ch = row_h;

			int lll = row_h;
			dy = H - lll;
			main.SetWH (W, H);
			for (int i = 0; i < Data.ggd.ca; i++) {
				deck [i].Size (col_w * x, row_h);
			}
			coloda.Size (0);
		}



		public override bool SpecialButtonState()
		{
			Data.show = 0;
			Data.spbuttoni = new string[] { "<" };
			Data.spbuttont = new string[] { mUtils.Res.ByName("REMOVE") };
			return true;
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0)
				return false;
			Data.ToStream (stream);
						
			for (int i = 0; i < Data.ggd.ca; i++) {
				byte[] b = new byte[4]{ 211, 211, 211, (byte)i };
				deck [i].SaveToStream (b, stream);
			}

			byte[] c = new byte[4]{ 213, 213, 213, 1 };
			coloda.SaveToStream (c, stream);
			if (!isundo)
				undo.Save ();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null)
				return false;
			allow = false;
			if (Data.FromBytes (array)) {
				if (!isundo)
					undo.Load ();
				dm (BoardState.Undo);
				dm (BoardState.SpecialButton);

				makecolumns ();
				for (int i = 0; i < Data.ggd.ca; i++) {
					byte[] b = new byte[4]{ 211, 211, 211, (byte)i };
					deck [i].clear (false);
					deck [i].FromBytes (b, array);
					for (int j=0; j < Data.ggd.basecard; j++) {
						deck [i] [j].row = i;
						deck [i] [j].col = j;
					}
				}
				byte[] c = new byte[4]{ 213, 213, 213, 1 };
				coloda.clear (false);
				coloda.FromBytes (c, array);
				coloda.State ();
				infoupdate ();
				SpecialButtonState ();
				dm (BoardState.SpecialButton);
				resize ();
				StartTimer ();
				Data.stop = 0;

				return true;
			}

			return false;
		}


		public override void newgame(bool regenerate = false)
		{
			type = 0;
			Data.reset = 0;
			Data.bonus = 0;
			allow = false;

			Data.state = 0;

			if (Data.score == 1)
				Data.s4et = 0;
			else if (Data.score == 2)
				Data.s4et = -52;
			else if (Data.score == 3)
				Data.s4et = -52 + mUtils.Stat.vegas;
			Data.User1 = 0;
			Data.show = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.setggd ();

			Card.DisableMode = 1;
			undo.Clear ();
			dm (BoardState.Undo);
			StopTimer ();
			if (regenerate == false) {
				mSound.PlayEffect ("/Sound/Shuffle_Cards.mp3");
			}
			
			Data.setggd ();

			makecolumns ();

		
			if (Data.score == 2 || Data.score == 3) {
				if (Data.VegasLimit == 1) {
					Data.ggd.redeal = Data.ggd.draw - 1;
				}
			}

			CColGen colgen = new CColGen ();
			colgen.suits = Data.ggd.suits;
			colgen.Decs = Data.ggd.numdeck + 1;
			colgen.Back = !(Data.ggd.allopen == 1);
			if (Data.ggd.cards != null)
				colgen.ranges = Data.ggd.cards;
			colgen.Generate (regenerate);
			deal (colgen);
			Data.redeal2 = Data.ggd.redeal;
			coloda.State ();
			infoupdate ();
			SpecialButtonState ();
			dm (BoardState.SpecialButton);
			dm (BoardState.UnProgress);
			resize ();
		}

		void deal(CColGen c)
		{
			
			for (int i = 0; i < Data.ggd.ca; i++) {
				for (int j = 0; j < Data.ggd.basecard; j++) {
					deck [i].Add (new Card (0, 0));
					deck [i] [j].row = i;
					deck [i] [j].col = j;
				}
			}


			Card b = null;
			for (int i=0; i < Data.ggd.ca - 1; i++) {
				b = c.Get ();
				deck [i] [0].set (b.Suit, b.Range);
			}
			for (int i = 1; i < Data.ggd.basecard; i++) {
				b = c.Get ();
				deck [Data.ggd.ca - 1] [i].set (b.Suit, b.Range);
			}

			while ((b = c.Get ()) != null) {
				b.Back = true;
				coloda.Add (b);
			}
		}
	}
}
