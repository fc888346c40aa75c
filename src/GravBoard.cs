using System;
using mUtils;
using System.IO;
using System.Collections.Generic;
using Android.Widget;
using Android.Content;
using Android.Views;
using System.Linq;

namespace fenmevan
{
	public class GravBoard : CGameEngine
	{
		int shift = 1;
		public RowLayout main;
		mUtils.brView br;
		DeckMT[] deck;
		DeckUniversal[] target;
		DeckUniversal coloda;
		Card two = null;
		bool allow;

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			size(e.Right - e.Left, e.Bottom - e.Top);
		}
		public override void Dispose() { }
		public override void TimerProc()
		{
			Data.time += 1;
			if (Data.score == 1)
			{
				if (Data.time % 10 == 0)
				{
					if(Data.s4et-2>=0)
						Data.s4et -= 2;
				}
			}
			infoupdate();
		}
		void Score(int s)
		{
			if (Data.score == 1)
			{
				Data.s4et += s;
				if (Data.s4et < 0)
					Data.s4et = 0;
				infoupdate();
			}
			else 
            if (Data.score == 2|| Data.score == 3)
            {
                if (Data.ggd.deal[0] == 1)
                    Data.s4et += s;
                else
                    Data.s4et += 5;
                infoupdate();
            }
		}
		public override void Update()
		{
			int i;
			if (deck != null)
				for (i = 0; i < deck.Length; i++)
					deck[i].Update();
			if (target != null)
				for (i = 0; i < target.Length; i++)
					target[i].Update();
			if (coloda != null && coloda != null)
				coloda.Update();
		}

		void makecolumns()
		{
			main.RemoveAllViews();

			if (deck != null)
				for (int i = 0; i < deck.Count(); i++)
					if (deck[i] != null)
					{
						deck[i].cHandler -= tableau_cHandler;
						deck[i].clear(true);
					}

			if (target != null)
				for (int i = 0; i < target.Count(); i++)
					if (target[i] != null)
						target[i].clear(true);
			if (coloda != null)
				coloda.clear(true);
			deck = new DeckMT[Data.ggd.ca];
			target = new DeckUniversal[Data.ggd.ct];
			coloda = new DeckUniversal();
			coloda.Type = DeckType.Stack;
			coloda.OneCard = true;
			coloda.Back = true;
			coloda.Multiselect = true;
			main.AddView(coloda.sp);
			for (int i = 0; i < target.Length; i++)
			{
				target[i] = new DeckUniversal();
				target[i].OneCard = true;
				target[i].Active = true;
				target[i].Back = false;
				target[i].Type = DeckType.Foundation;
				if (Data.ggd.targetorcell != null)
					target[i].FreeCell = Data.ggd.targetorcell[i];
				else
					target[i].FreeCell = 0;
				if (Data.ggd.TargetBuild != null)
					target[i].Build = Data.ggd.TargetBuild[i];
				if (Data.ggd.TargetBase != null)
					target[i].TargetBase = Data.ggd.TargetBase[i];
				main.AddView(target[i].sp);
			}
			main.AddView(br);

			for (int i = 0; i < Data.ggd.ca; i++)
			{
				deck[i] = new DeckMT();
				deck[i].Multiselect = true;
				deck[i].sort = ComparisonType.Suit;
				deck[i].RowPos = i;
				main.AddView(deck[i].sp);
				deck[i].Active = true;
				deck[i].VisibleSelection = true;
				deck[i].cHandler += tableau_cHandler;
			}
			allow = true;
		}
		public override void newgame(bool regenerate = false)
		{
			Data.reset=0;
            Data.bonus = 0;
			allow = false;
			Data.state = 0;
			if (Data.score == 1)
			{
				Data.s4et = 0;
			}
			else
            if (Data.score == 2)
			{
				Data.s4et = -52;
			}
            else
            if (Data.score == 3)
            {
                Data.s4et = -52+mUtils.Stat.vegas;
                
            }
            Data.User1 = 0;
			Data.show = 0;
            Data.time = 0;
			Data.stop = 0;
			Data.setggd();
			Card.DisableMode = 1;
			undo.Clear();
			two = null;
			dm(BoardState.ClearMsg);
			dm(BoardState.Undo);
			StopTimer();
			if(!regenerate)
				mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			Data.setggd();
			makecolumns();
			setbaseimages();
            if (Data.score == 2 || Data.score == 3)
            {
                if (Data.VegasLimit == 1)
                {
                    Data.ggd.redeal = Data.ggd.draw - 1;
                }
            }
            CColGen cdg = new CColGen();
			cdg.suits = Data.ggd.suits;
			cdg.Decs = Data.ggd.numdeck + 1;
			cdg.Back = !(Data.ggd.allopen == 1);
			if (Data.ggd.cards != null)
			{
				cdg.ranges = Data.ggd.cards;
			}
			cdg.Generate(regenerate);
			deal(cdg);
			Data.redeal2 = Data.ggd.redeal;
			coloda.State();
			infoupdate();
			SpecialButtonState();
			dm(BoardState.SpecialButton);
			dm(BoardState.UnProgress);
			resize();
			fromcoloda(true);
		}
		void deal(CColGen c)
		{
			for (int i = 0; i < Data.ggd.ca; i++)
				for (int j = 0; j < Data.ggd.basecard; j++)
				{
					deck[i].Add(c.Get());
					deck[i][j].row = i;
					deck[i][j].col = j;
				}
			Card cd;
			
			while ((cd = c.Get()) != null)
			{
				cd.Back = true;
				coloda.Add(cd);
			}
		}
		static DeckMT DeckFromCard(Card c)
		{
			if (c.pd != null && c.pd is DeckMT)
				return (DeckMT)c.pd;
			return null;
		}

		List<int> numdecks;
		List<Card> m_cards;
		List<Card> m_target;
		List<View> tomovebase;
		Card T_sr;
		DeckUniversal T_sd2;
		DeckUniversal T_td;
		public override void DealNext()
		{
			if (numdecks != null && numdecks.Count > 0)
			{
				int i = numdecks[0];
				T_sr = m_cards[0];
				T_sd2 = coloda;
				T_td = target[i];
				Data.stop = 1;
				fakecardmove(coloda.sp.getRelativeLeft(canva), coloda.sp.getRelativeTop(canva), T_td.sp.getRelativeLeft(canva), T_td.sp.getRelativeTop(canva), 200, T_sr);
				numdecks.RemoveAt(0);
				m_cards.RemoveAt(0);
				Card._Handler.PostDelayed(
									() =>
									{
                                        T_sr.Hidden = false;
                                        fakecardremove();
										dm(BoardState.DealNext);
									}
				, 350);
				return;
			}
			Data.stop = 0;
		}

		public override void DealGolf()
		{
			if (m_cards != null)
			{
				if (m_cards.Count > 0)
				{
					T_sr = m_target[0];
					Data.stop = 1;
					if (Card.SAnimation)
					{
						fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva), m_target[0].getRelativeLeft(canva), m_target[0].getRelativeTop(canva), 200, T_sr);
						m_cards.RemoveAt(0);
						m_target.RemoveAt(0);
						tomovebase.RemoveAt(0);
						Card._Handler.PostDelayed(
											() =>
											{
												fakecardremove();
												T_sr.Disabled = false;
												dm(BoardState.DealGolf);
											}
						, 350);
					}
					else
					{
						m_cards.RemoveAt(0);
						m_target.RemoveAt(0);
						tomovebase.RemoveAt(0);
						T_sr.Disabled = false;
						dm(BoardState.DealGolf);
					}
					return;
				}
				if (!fromcoloda(false))
					Data.stop = 0;
				return;
			}
			Data.stop = 0;
		}
		public override void autofinishStart() { }
		bool chkend()
		{
			int i;
			if (coloda.Count > 0) return false;
			for (i = 0; i < target.Count(); i++)
				if (target[i].Count > 0) return false;
			for (i = 0; i < deck.Count(); i++)
				for (int j = 0; j < deck[i].Count; j++)
					if (deck[i][j].Range > 0) return false;
			return true;
		}
		public override bool ForMove(Card c)
		{
			if (c.Back) return false;
			if (Data.time == 0) StartTimer();
			return false;
		}
		Card chknomoves()
		{
			for (int i1 = Data.ggd.ca - 1; i1 >= 0; i1--)
				for (int j1 = deck[i1].Count - 1; j1 >= 0; j1--)
				{
					Card c1 = deck[i1][j1];
					if (c1.Disabled) continue;
					if (c1.Range <= 0) continue;
					if (c1.Back) continue;
					int a0 = i1 > 0 ? i1 - 1 : i1;
					int a1 = i1 < Data.ggd.ca - 1 ? i1 + 1 : i1;
					int b0 = j1 > 0 ? j1 - 1 : j1;
					int b1 = j1 < deck[i1].Count - 1 ? j1 + 1 : j1;
					if (Data.IsPair(c1, null)) {
						return c1;
					}
					for (int ia = a0; ia <= a1; ia++)
						for (int ib = b0; ib <= b1; ib++)
						{
							if (ia == i1 && ib == j1) continue;
							Card c2 = deck[ia][ib];
							if (c2.Disabled) continue;
							if (c2.Range <= 0) continue;
							if (c2.Back) continue;
							if (Data.IsPair(c2, c1)) return c1;
						}
        }

			return null;
		}
		static bool IsNei(Card c1, Card c2)
		{
			if (Math.Abs(c1.row - c2.row) <= 1 && Math.Abs(c1.col - c2.col) <= 1) return true;
			return false;
		}
		bool CanSelect(Card c)
		{
			if (c.Range == 0) return false;
			if (two == null) return true;
			if (IsNei(c, two) && Data.IsPair(c, two)) return true;
			return false;
		}
		bool Select(Card c)
		{
			if (c.Back) return false;
			if (Data.time == 0) StartTimer();
			DeckMT pmt = DeckFromCard(c);
			if (pmt != null && CanSelect(c))
			{
				two = c;
				pmt.Select(c);
				return true;
			}
			return false;
		}
		void Deselect()
		{
			int i;
			for (i = 0; i < deck.Count(); i++)
				deck[i].DeselectAll();
			for (i = 0; i < target.Count(); i++)
				target[i].DeselectAll();
			two = null;
		}
		void Deselect(Card c) {
			c.Deselect();
			Deselect();
		}
		Card getcard()
		{
			Card c = null;
			for (int i = 0; i < target.Count(); i++)
			{
				if (target[i].Count > 0)
				{
					c = target[i][0];
					target[i].Remove(c, false);
					c.pd = target[i];
					return c;
				}
			}
			if (coloda.Count > 0)
			{
				c = coloda[0];
				coloda.Remove(c, false);
				c.pd = coloda;
			}
			return c;
		}
		void add()
		{
			m_cards = new List<Card>(); ;
			m_target = new List<Card>(); ;
			tomovebase = new List<View>();
			for (int i = Data.ggd.ca - 1; i >= 0; i--)
				for (int j = 0; j < Data.ggd.basecard; j++)
				{
					if (deck[i][j].Range == 0)
					{
						Card newc = getcard();
						if (newc != null)
						{
							m_cards.Add(newc);
							tomovebase.Add((newc.pd as DeckUniversal).sp);
							m_target.Add(deck[i][j]);
							deck[i][j].set(newc.Suit, newc.Range);
							deck[i][j].Disabled = true;
						}
					}
				}
			if (m_cards.Count > 0)
			{
				dm(BoardState.DealGolf);
			}
		}
		public override bool SaveStateToStream(System.IO.Stream stream, bool isundo)
		{
			if (Data.state != 0) return false;

			Data.ToStream(stream);
			int i;
			for (i = 0; i < Data.ggd.ca; i++)
			{
				byte[] bn = { 211, 211, 211, (byte)i };
				deck[i].SaveToStream(bn, stream);
			}
			for (i = 0; i < target.Length; i++)
			{
				byte[] bn = { 212, 212, 212, (byte)i };
				target[i].SaveToStream(bn, stream); ;
			}
			byte[] bc = { 213, 213, 213, 1 };
			coloda.SaveToStream(bc, stream);
			if (!isundo)
				undo.Save();
			return true;
		}
		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null) return false;
			allow = false;
			if (Data.FromBytes(array))
			{
				if (!isundo)
					undo.Load();

				dm(BoardState.Undo);
				dm(BoardState.SpecialButton);

				makecolumns();
				setbaseimages();
				int n;
				for (n = 0; n < Data.ggd.ca; n++)
				{
					byte[] bn = { 211, 211, 211, (byte)n };
					deck[n].clear(false);
					deck[n].FromBytes(bn, array);
					for (int j = 0; j < Data.ggd.basecard; j++)
					{
						deck[n][j].row = n;
						deck[n][j].col = j;
					}
				}
				for (n = 0; n < target.Length; n++)
				{
					byte[] bn = { 212, 212, 212, (byte)n };
					target[n].clear(false);
					target[n].FromBytes(bn, array);
					target[n].State();
				}
				byte[] bc = { 213, 213, 213, 1 };
				coloda.clear(false);
				coloda.FromBytes(bc, array);
				coloda.State();

				infoupdate();
				resize();
				SpecialButtonState();
				dm(BoardState.SpecialButton);
				StartTimer();
				Data.stop = 0;
				return true;
			}
			return false;
		}
		void setbaseimages(bool empty = false)
		{
			for (int i = 0; i < target.Length; i++)
			{
				target[i].State();
			}
		}
		public GravBoard(RelativeLayout cnv) : base(cnv)
		{
			main = new RowLayout(Card._Activity);
			br = new mUtils.brView(Card._Activity);
			canva.AddView(main);
			Stat.Load();
		}
		bool fromcoloda(bool first = false)
		{
            Data.bonus = 0;
            Deselect();
			bool ret = false;
			if (Data.ggd.NoGroupMoves == 1)

				for (int i = 0; i < Data.ggd.ct; i++)
				{
					if (target[i].Count > 0)
					{
						return ret;
					}
				}

			if (coloda.Count > 0)
			{
				if (Data.ggd.anytoempty == 1) {
					for (int i = 0; i < Data.ggd.ct; i++) {
						target[i].clear(true);
					}
                }
				
				if (m_cards == null || numdecks == null )
				{
					m_cards = new List<Card>();
					numdecks = new List<int>();
				}
				else
				{
					m_cards.Clear();
					numdecks.Clear();
				}
				for (int i = 0; i < Data.ggd.ct && coloda.Count > 0; i++)
				{
					if (target[i].Count == 0)
					{
						if (Card.SAnimation && !first)
						{
							Card c = coloda[0];
							coloda.Remove(c, false);
							c.Back = false;
							c.Hidden = true;
							target[i].Insert(c, 0);
							m_cards.Add(c);
							numdecks.Add(i);
						}
						else
						{
							Card c = coloda[0];
							coloda.Remove(c, false);
							c.Back = false;
							target[i].Insert(c, 0);
						}
					}
				}
				if (Card.SAnimation && !first)
				{
					ret = true;
					dm(BoardState.DealNext);
				}
			}
			return ret;
		}
		void makeundo()
		{
			MemoryStream ms = new MemoryStream();
			SaveStateToStream(ms, true);
			undo.Add(new UndoItem(ms));
			dm(BoardState.Undo);
		}
		static bool CanDrop(Card card, Card to)
		{
			return false;

		}
		void tableau_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop == 1) return;
			if (Data.time == 0) StartTimer();
			switch (e.Action)
			{
				case CardAction.DTap:
					{
						SpecialButton();
						break;
					}
				case CardAction.Tap:
					{


						dm(BoardState.ClearMsg);
						if (chknomoves() == null)
						{
							dm(BoardState.None, Res.ByName("YOULOST"));
						}
						if (e.Card.IsSelected) {
							Deselect(e.Card);
						} else {
							if (two == null) {
								if (Data.IsPair(e.Card, null)) {
								mUtils.mSound.PlayEffect("/Sound/removepair.mp3");
								makeundo();
									e.Card.Deselect();
									e.Card.set(0, 0);
									Score(10);
									bool d, d2;
									do
									{
										d = false;
										d2 = false;
										if (Data.ggd.deal[2] == 1)

											while (VShift()) d2 = true;
										if (Data.ggd.deal[1] == 1)
											while (GShift()) d = true;
									} while (d2 || d);
									add();
									chk();

									return;
								}
								else {
									Select(e.Card);
									return;
								}
							}
							if (CanSelect(e.Card)) {
							
								makeundo();
								mUtils.mSound.PlayEffect("/Sound/removepair.mp3");
								e.Card.Deselect();
								two.Deselect();
								e.Card.set(0, 0);
								two.set(0, 0);
								Score(20);
								bool d, d2;
								do {
									d = false;
									d2 = false;
									if (Data.ggd.deal[2] == 1)

										while (VShift()) d2 = true;
									if (Data.ggd.deal[1] == 1)
										while (GShift()) d = true;
								} while (d2 || d);
								add();
								chk();
								return;
							}
							Deselect();
							Select(e.Card);
						}
						break;
					}
			}
		}
		void chk()
		{

			if (chkend())
			{
				Data.stop = 0;
				undo.Clear();
				// Win
				dm(BoardState.Win);
				return;
			}
		}
		int panelWidth;
		int panelHeight;

		void size(int w, int h)
		{
			panelWidth = w;
			panelHeight = h;
			if (deck != null)
				resize();
		}
		int dy;
		void resize()
		{
			int w = panelWidth, h = panelHeight;
			if (w == 0 || h == 0 || !allow) return;
			if (Data.ggd.basecard == 0) return;
			int i;
			int k = Data.ggd.ca + 1;
			int wcard = Data.ggd.basecard;
			int w0 = w / wcard;
			int h0 = Card.shfromw((int)(w0 * 0.8));
			for (; (h0 + main.verticalSpacing) * (k + 1) >= h; h0--) ;
			Cards._cw = Card.swfromh(h0);
			Cards._ch = h0;
			int card_h = h0;
			dy = h - card_h;
			main.SetWH(w, h);
			for (i = 0; i < Data.ggd.ca; i++)
			{
				deck[i].Size(w0 * wcard, h0);
			}
			for (i = 0; i < target.Length; i++)
			{
				target[i].Size(0);
			}
			coloda.Size(0);
		}
		bool VShift()
		{
			int i, j;
			bool b = false;
			for (j = 0; j < Data.ggd.basecard; j++)
				for (i = Data.ggd.ca - 1; i > 0; i--)
					if (deck[i][j].Range == 0 && deck[i - 1][j].Range != 0)
					{
						deck[i][j].set(deck[i - 1][j].Suit, deck[i - 1][j].Range);
						deck[i - 1][j].set(0, 0);
						b = true;
					}
			return b;
		}
		bool GShift()
		{
			int i, j;
			bool b = false;
			if (shift > 0)
				for (i = 0; i < Data.ggd.ca; i++)
					for (j = 0; j < Data.ggd.basecard - 1; j++)
						if (deck[i][j].Range == 0 && deck[i][j + 1].Range != 0)
						{
							deck[i][j].set(deck[i][j + 1].Suit, deck[i][j + 1].Range);
							deck[i][j + 1].set(0, 0);
							b = true;
						}
			return b;
		}
	}

}
