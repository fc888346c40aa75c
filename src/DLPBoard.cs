using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content; 
using Android.Runtime; 
using Android.Views; 
using Android.Widget; 
using Android.OS; 
using Android.Util; 
using Android.Graphics; 
using Java.Lang; 
using mUtils;

namespace fenmevan
{
	public partial class DLPBoard : CGameEngine
	{ 
		public override void OnLayoutChange(View.LayoutChangeEventArgs e) { size(e.Right - e.Left, e.Bottom - e.Top); }	
		public override void Dispose() { }

		public override void TimerProc() 
		{ 
			Data.time++;
			if(Data.score == 1 && Data.time % 10 == 0) { if(Data.s4et - 2 >= 0) { Data.s4et-=2; } }
			infoupdate();
		}

		private void Score(int s) 
		{
			if(Data.score == 1) { Data.s4et+=s; if(Data.s4et < 0) { Data.s4et = 0; } infoupdate(); }
			else
			if(Data.score == 2 || Data.score == 3) 
			{
				if(Data.ggd.deal[0] == 1) { Data.s4et+=s; }
				else                      { Data.s4et+=5; }
				infoupdate();
			}
		}
		
		public override void Update() 
		{
			if(deck != null) { for(int i = 0; i < deck.Length; i++) { deck[i].Update(); } }
			if(target != null) { for(int i = 0; i < target.Length; i++) { target[i].Update(); } }
			if(coloda != null && coloda != null) { coloda.Update(); }
		}

		private void makecolumns()
		{
			main.RemoveAllViews();
			main2.RemoveAllViews();

			if(deck != null) { for(int i = 0; i < deck.Count(); i++) { if(deck[i] != null) { deck[i].cHandler -= new Cards.CardHandler(tableau_cHandler); deck[i].clear(); } } }
			if(target != null) { for(int i = 0; i < target.Count(); i++) { if(target[i] != null) { target[i].cHandler -= new Cards.CardHandler(target_cHandler); target[i].clear(); } } }
			if(coloda != null) { coloda.cHandler -= new Cards.CardHandler(Coloda_cHandler); coloda.clear(); }

			deck = new DeckMT[Data.ggd.ca];
			target = new DeckUniversal[Data.ggd.ct];
			coloda = new DeckUniversal();

			coloda.Type = DeckType.Stack;
			for(int i = 0; i < Data.ggd.ca; i++)
			{
				deck[i] = new DeckMT();
				deck[i].Multiselect = true;
				deck[i].sort = ComparisonType.Suit;
				deck[i].RowPos = i;
				main.AddView(deck[i].sp);
				deck[i].Active = true;
				deck[i].VisibleSelection = true;
				deck[i].cHandler += new Cards.CardHandler(tableau_cHandler);
			}
			for(int i = 0; i < target.Length; i++)
			{
				target[i] = new DeckUniversal();
				target[i].OneCard = true;
				target[i].Active = true;
				target[i].Back = false;
				target[i].Type = DeckType.Foundation;
				if(Data.ggd.targetorcell != null) { target[i].FreeCell = Data.ggd.targetorcell[i]; }
				else                               { target[i].FreeCell = 0; }
				if(Data.ggd.TargetBuild != null)   { target[i].Build = Data.ggd.TargetBuild[i]; }
				if(Data.ggd.TargetBase != null)    { target[i].TargetBase = Data.ggd.TargetBase[i]; }
				main2.AddView(target[i].sp);
				target[i].cHandler += new Cards.CardHandler(target_cHandler);
			}
 
			coloda.OneCard = true;
			coloda.Active = true;
			coloda.Back = true;
			coloda.Multiselect = true;
			main2.AddView(coloda.sp);
			coloda.cHandler += new Cards.CardHandler(Coloda_cHandler);
			
			allow = true;
			resize();
		}

		private void Coloda_cHandler(object sender, DeckArgs e)
		{
			coloda_PointerPressed(sender); 
		}

		public override void newgame(bool regenerate = false)
		{
			Data.reset = 0;
			Data.bonus = 0;
			allow = false;
			
			Data.state = 0;
			if(Data.score == 1) { Data.s4et = 0; }
			else
			if(Data.score == 2) { Data.s4et = -52; }
			else
			if(Data.score == 3) { Data.s4et = -52 + mUtils.Stat.vegas; }
			Data.User1 = 0;
			Data.show = 0; 
			Data.time = 0;		
			Data.stop = 0;

			Data.setggd();

			Card.DisableMode = 1;
			
			undo.Clear();
			list.Clear();
			dm(BoardState.Undo);
			
			StopTimer();
			
			if(!regenerate) { mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3"); }
			
			Data.setggd();
			
			makecolumns();
			setbaseimages();
			
			
			if(Data.score == 2 || Data.score == 3) { if(Data.VegasLimit == 1) { Data.ggd.redeal = Data.ggd.draw - 1; } }
			
			CColGen cg = new CColGen();
			cg.suits = Data.ggd.suits;
			cg.Decs = Data.ggd.numdeck + 1;
			cg.Back = !(Data.ggd.allopen == 1);
			if(Data.ggd.cards != null) { cg.ranges = Data.ggd.cards; }
			cg.Generate(regenerate);
			deal(cg);
			
			Data.redeal2 = Data.ggd.redeal;
			
			coloda.State();
			
			infoupdate();
			
			SpecialButtonState();
			dm(BoardState.SpecialButton);
			dm(BoardState.UnProgress);
			PanelState();

			fromcoloda(true);
		}
		
		private void deal(CColGen c)
		{
			for(int t = 0; t < Data.ggd.ca; t++) 
			{ 
				for(int i = 0; i < Data.ggd.basecard; i++) 
				{ 
					deck[t].Add(c.Get());
					deck[t][i].row = t;
					deck[t][i].col = i;
				} 
			}

			Card cr;
			while ((cr = c.Get()) != null) { cr.Back = true; coloda.Add(cr); }
		}
	
		static DeckMT DeckFromCard(Card c) { if(c.pd != null && c.pd is DeckMT) { return c.pd as DeckMT; } return null; }	
		
		private int[] PScore1 = new int[9];
		private int[] PScore2 = new int[9];
		private int[] PScoreC = new int[]{ 2, 4, 3, 5, 5, 5, 4, 5, 5 };
		private string[] PScoreT = new string[]{ Res.ByName("PAIR"), Res.ByName("TWOPAIR"), Res.ByName("THREEOFAKIND"), Res.ByName("STRAIGHT"), Res.ByName("FLUSH"), 
		                                         Res.ByName("FULLHOUSE"), Res.ByName("FOUROFAKIND"), Res.ByName("STRAIGHTFLUSH"), Res.ByName("ROYALFLUSH") }; 
		
		public override void DealNext()
		{
			if(numdecks != null && numdecks.Count > 0)
			{
				int dn = numdecks[0];
				
				T_sr = m_cards[0];
				
				T_sd2 = coloda; T_td = target[dn];
				
				Data.stop = 1;
				
				fakecardmove(coloda.view.getRelativeLeft(canva), coloda.view.getRelativeTop(canva), T_td.view.getRelativeLeft(canva), T_td.view.getRelativeTop(canva), 250, T_sr);
				
				numdecks.RemoveAt(0);
				m_cards.RemoveAt(0);

				Card._Handler.PostDelayed(delegate 
				{
					T_sr.Hidden = false;				
					fakecardremove();
					dm(BoardState.DealNext);
				}, 350);
			}
			else
			{
				Data.stop = 0;
				chk();
			}
		}
		
		public override void DealGolf()
		{
			if(m_cards != null)
			{
				if(m_cards.Count > 0)
				{
					T_sr = m_target[0];
				
					Data.stop = 1;
				
					if(Card.SAnimation) { fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva), m_target[0].getRelativeLeft(canva), m_target[0].getRelativeTop(canva), 250, T_sr); }
				
					m_cards.RemoveAt(0);
					m_target.RemoveAt(0);
					tomovebase.RemoveAt(0);

					if(Card.SAnimation)
					{			
						Card._Handler.PostDelayed(delegate 
						{
							fakecardremove();				
							T_sr.Disabled = false;
							dm(BoardState.DealGolf);
						}, 350);
					}
					else { T_sr.Disabled = false; dm(BoardState.DealGolf); }
				}
				else if(!fromcoloda()) { Data.stop = 0; chk(); }
			}
			else
			{
				Data.stop = 0;
				chk();		
			}
		}

		public override void autofinishStart(){ }

		int chkend()
		{
			if(coloda.Count > 0) { return 0; }
			
			for(int i = 0; i < target.Count(); i++) { if(target[i].Count > 0) { return 0; } }
			
			for(int i = 0; i < deck.Count(); i++) { for(int j = 0; j < deck[i].Count; j++) { if(deck[i][j].Range > 0) { return 0; } } }

			return 1;
		}

		public override bool ForMove(Card c)
		{
			if(c.Back) { return false; }
			if(Data.time == 0) { StartTimer(); }
			return false;
		}
		
		static bool IsNei(Card c1, Card c2)
		{
			if(System.Math.Abs(c1.row - c2.row) <= 1 && System.Math.Abs(c1.col - c2.col) <= 1) { return true; }
			return false;
		}
		
		private bool CanSelect0(Card c)
		{
			if(c.Range == 0) { return false; }						
			if(list.Count == 0) { return true; }
			
			Card lc = list[list.Count - 1];
			
			if(IsNei(c, lc))
			{
				if(c.Range == Data.NextRange(lc.Range, 1)) { return true; }
			}
			return false;
		}
		
		private bool CanSelect1(Card c)
		{
			if(c.Range == 0) { return false; }
			if(list.Count == 0) { return true; }
			
			if(list.Count >= 5) { return false; }
			
			Cards l2 = new Cards();
			bool nei = false;
			for(int i = 0; i < list.Count; i++)
			{
				Card lc = list[i];
				if(IsNei(c, lc)) { nei = true; }
				l2.Add(list[i]);
			}
			
			if(nei) { return true; }
			
			return false;
		}

		private bool CanSelect2(Card c)
		{
			if(c.Range == 0) { return false; }						
			if(list.Count == 0) { return true; }
			
			Card lc = list[list.Count - 1];
			
			if(IsNei(c, lc))
			{
				if(c.Range == Data.NextRange(lc.Range, 1) || c.Range == Data.NextRange(lc.Range, -1)) { return true; }
			}
			return false;
		}
		
		private bool CanSelect(Card c)
		{
			if(Data.ggd.deal[0] == 0) { return CanSelect0(c); }
			else
			if(Data.ggd.deal[0] == 1) { return CanSelect1(c); }
			else
			if(Data.ggd.deal[0] == 2) { return CanSelect2(c); }
			return false;
		}
		
		private bool Select(Card c)
		{
			if(c.Back) { return false; }
			if(Data.time == 0) { StartTimer(); }
			DeckMT dm = DeckFromCard(c);
			if(dm != null)
			{
				if(CanSelect(c))
				{
					list.Add(c);
					dm.Select(c);
					return true;
				}
			}
			return false;
		}
		
		private void Deselect()
		{
			for(int i = 0; i < deck.Count(); i++) { deck[i].DeselectAll(); }
			for(int i = 0; i < target.Count(); i++) { target[i].DeselectAll(); }
			list.Clear();
		}
		
		private void Deselect(Card c)
		{
			int f = list.IndexOf(c);
			if(f >= 0)
			{
				if(f == list.Count - 1) { list.RemoveAt(f); c.Deselect(); }
				else { Deselect(); }
			}
		}

		private Card getcard()
		{
			Card card = null;
			
			for(int i = 0; i < target.Count(); i++)
			{
				if(target[i].Count > 0)
				{
					card = target[i][0]; 
					target[i].Remove(card);
					card.pd = target[i];
					return card;
				}	
			}
			
			if(coloda.Count > 0)
			{
				card = coloda[0]; 
				coloda.Remove(card);
				card.pd = coloda;
			}
			
			return card;
		}
		
		public override void SpecialButton()
		{
			if(Data.ggd.deal[0] == 0) { SpecialButton0(); }
			else
			if(Data.ggd.deal[0] == 1) { SpecialButton1(); }
			else
			if(Data.ggd.deal[0] == 2) { SpecialButton2(); }
		}

		private void SpecialButton0()
		{
			if(list.Count > 1 && list.IsSeq) 
			{ 
				makeundo();
				
				for(int i = 0; i < list.Count; i++) { list[i].set(0, 0); Score(10 * (i + 1)); }
					
				Deselect(); remove();
			}
			else { Deselect(); mSound.PlayEffect("/Sound/Error.mp3"); }
		}
		
		private void SpecialButton1()
		{			
			int i;
			
			if(list.Count > 1)
			{
				int s = scorePoker(list);
				
				if(s > 0) // проверка для чайников
				{
					for(i = 0; i < PScore1.Count(); i++) { if(PScore1[i] > 0 && list.Count != PScoreC[i]) { s = 0; } }				
				}

				if(s > 0)
				{
					makeundo();
					
					Score(s);
					dm(BoardState.Info, SetTextScore());
					
					for(i = 0; i < list.Count; i++) { list[i].set(0, 0); }

					Deselect(); remove();
					return;
				}
			}
			Deselect(); mSound.PlayEffect("/Sound/Error.mp3");
		}
		
		int trcount()
		{
			int res = 0;
			for(int i = 0; i < target.Length; i++) { res+=target[i].Count; }
			return res;
		}
		
		private void remove()
		{
			bool needremove = false;
			bool doneremove = false;
			
			if(Data.ggd.deal[1] == 0 || (Data.ggd.deal[1] == 1 && coloda.Count == 0 && trcount() == 0))
			{
				do
				{
					needremove = false;
					for(int i = Data.ggd.ca - 1; i > 0 ; i--)
					{
						for(int j = 0; j < Data.ggd.basecard ; j++)
						{
							if(deck[i][j].Range == 0 && deck[i - 1][j].Range > 0)
							{
								deck[i][j].set(deck[i - 1][j].Suit, deck[i - 1][j].Range);
								deck[i - 1][j].set(0, 0);
								needremove = true;
								doneremove = true;
							}
						}
					}
				}
				while(needremove);
			
				if(doneremove == false || coloda.Count == 0)
				{
					do
					{
						needremove = false;
						for(int i = Data.ggd.basecard - 1; i > 0 ; i--)
						{
							for(int j = 0; j < Data.ggd.ca ; j++)
							{
								if(deck[j][i].Range == 0 && deck[j][i - 1].Range > 0)
								{
									deck[j][i].set(deck[j][i - 1].Suit, deck[j][i - 1].Range);
									deck[j][i - 1].set(0, 0);
									needremove = true;
								}
							}
						}
					}
					while(needremove);
				}
			}

			m_cards = new List<Card>();
			m_target = new List<Card>();
			tomovebase = new List<Android.Views.View>();

			for(int i = Data.ggd.ca - 1; i >= 0; i--)
			{
				for(int j = 0; j < Data.ggd.basecard; j++)	
				{
					if(deck[i][j].Range == 0) 
					{ 
						Card c = getcard(); 
						if(c != null) 
						{ 
							m_cards.Add(c); 
							tomovebase.Add(((c.pd as DeckUniversal)).view);
							m_target.Add(deck[i][j]); deck[i][j].set(c.Suit, c.Range); 
							deck[i][j].Disabled = true; 
						} 
					}
				}
			}
			if(m_cards.Count > 0) { dm(BoardState.DealGolf); } else { chk(); }
		}

		private void SpecialButton2()
		{
			if(list.Count > 1) 
			{ 
				makeundo();
				for(int i = 0; i < list.Count; i++) { list[i].set(0, 0); Score(10 * (i + 1));  }
				
				Deselect(); remove();
			}
			else { Deselect(); mSound.PlayEffect("/Sound/Error.mp3"); }
		}
		
		public override bool SpecialButtonState()
		{ 
			Data.show = 0; 
			Data.spbuttoni = new string[] { "<"}; 
			Data.spbuttont = new string[] { Res.ByName("TAKE") }; 
			return true; 
		}

		public override bool SaveStateToStream(System.IO.Stream stream, bool isundo = false)
		{
			if(Data.state != 0) { return false; }

			Data.ToStream(stream);
			for(int i = 0; i < Data.ggd.ca; i++) { deck[i].SaveToStream(new byte[]{211, 211, 211, Convert.ToByte(i)}, stream); }

			for(int i = 0; i < target.Length; i++) { target[i].SaveToStream(new byte[]{212, 212, 212, Convert.ToByte(i)}, stream); }
	
			coloda.SaveToStream(new byte[]{213, 213, 213, Convert.ToByte(1)}, stream);
			
			if(!isundo) { undo.Save(); }
			
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if(array == null) { return false; }
			
			allow = false;
			
			if(Data.FromBytes(array))
			{
				if(!isundo) { undo.Load(); }

				dm(BoardState.Undo);

				dm(BoardState.SpecialButton);
								
				makecolumns();
				setbaseimages();
				list.Clear();

				for(int i = 0; i < Data.ggd.ca; i++) 
				{
					byte[] arrayc = new byte[]{211, 211, 211, Convert.ToByte(i)};
					deck[i].clear(false);
					deck[i].FromBytes(arrayc, array);
					for(int j = 0; j < Data.ggd.basecard; j++) 
					{ 
						deck[i][j].row = i;
						deck[i][j].col = j;
					}
				}
				
				for(int i = 0; i < target.Length; i++)
				{
					byte[] arrayc = new byte[]{212, 212, 212, Convert.ToByte(i)};
					target[i].clear(false);
					target[i].FromBytes(arrayc, array);
					target[i].State();
				}

				byte[] arrayc2 = new byte[]{213, 213, 213, Convert.ToByte(1)};
				coloda.clear(false);
				coloda.FromBytes(arrayc2, array);
				coloda.State();

				infoupdate();
								
				SpecialButtonState();
				
				PanelState();
				
				dm(BoardState.SpecialButton);
				
				
				StartTimer();
				
				Data.stop = 0;
				
				return true;
			}
			
			return false;
		}

		private void setbaseimages(bool empty = false)
		{
			for(int i = 0; i < target.Length; i++) { target[i].State(); }
		}
		
		private bool fromcoloda(bool first = false)
		{
			Data.bonus = 0;
			
			Deselect();
			
			bool res = false;
			
			if(Data.ggd.NoGroupMoves == 1) 
			{
				for(int i = 0; i < target.Length; i++) 
				{
					if(target[i].Count > 0) { return res; }
				}
			}
			
			if(coloda.Count > 0)
			{
				if(Data.ggd.anytoempty == 1) 
				{
					for(int i = 0; i < target.Length; i++) { target[i].clear(true); }
				}
				
				if(m_cards == null || numdecks == null) { m_cards = new List<Card>(); numdecks = new List<int>(); }
				else                                    { m_cards.Clear(); numdecks.Clear(); }

				for(int i = 0; i < target.Length && coloda.Count > 0; i++) 
				{ 
					if(target[i].Count == 0)
					{
						if(Card.SAnimation == true && first == false)
						{
							Card c = coloda[0]; coloda.Remove(c); c.Back = false; c.Hidden = true; target[i].Insert(c, 0);
						
							m_cards.Add(c); 
							numdecks.Add(i);
						}
						else
						{
							Card c = coloda[0]; coloda.Remove(c); c.Back = false; target[i].Insert(c, 0);
						}
					}
				}
			
				if(Card.SAnimation == true && first == false) { res = true; dm(BoardState.DealNext); }
			}
			return res;
		}

		private void coloda_PointerPressed(object sender)
		{
			if(Data.stop == 1) { return; }
			if(Data.time == 0) { StartTimer(); }
			
			Data.bonus = 0;
			
			dm(BoardState.ClearMsg);
			mSound.PlayEffect("/Sound/Error.mp3");
		}

		private void makeundo()
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			
			SaveStateToStream(ms, true);
			
			undo.Add(new UndoItem(ms));
			
			dm(BoardState.Undo);
		}
		
		static bool CanDrop(Card card, Card to)
		{
			return false;
		}
		
		private void tableau_cHandler(object sender, DeckArgs e)
		{
		    if(Data.stop == 1) { return; }
			if(Data.time == 0) { StartTimer(); }
		    
		    switch(e.Action)
		    {
		    	case CardAction.Tap:		    	
		    		dm(BoardState.ClearMsg);
		    		if(e.Card.IsSelected) { Deselect(e.Card); } else { Select(e.Card); }
		    		break;
		    	
		    	case CardAction.DTap:		    	
					SpecialButton();
		            break;
		    }
		}
		
		private void target_cHandler(object sender, DeckArgs e)
		{  
		    if(Data.stop == 1) { return; }
			if(Data.time == 0) { StartTimer(); }
			
		    switch(e.Action)
		    {
	    		case CardAction.Drop: Deselect(); break;	// drop
	            
		    	case CardAction.DTap: Deselect(); break;	// DoubleTap

		    	case CardAction.Tap: Deselect(); break;	    // Tap

				case CardAction.None: Deselect(); break;

		    }
			
			chk();		    
		}
		
		private void chk()
		{
			int result = chkend();
			
			if(result != 0) 
			{
				Data.stop = 0;
				    
				undo.Clear();
				
				if(result == 1) 
				{
					dm(BoardState.Win);
				}
				else
				{
					StopTimer();				
					
					dm(BoardState.None, Res.ByName("YOULOST"));
				}
			}		
		}

		private void size(int w, int h)
		{
			panelWidth = w;
			panelHeight = h;
			if(deck != null) { resize(); }
		}
		
		private void resize()
		{
			int w = panelWidth, h = panelHeight;
			
			if(w == 0 || h == 0 || !allow) { return; }
			
			if(Data.ggd.basecard == 0) { return; }
			
			int maxRows = Data.ggd.ca + 1, columns = Data.ggd.basecard, ch = w / columns, sw = Card.shfromw((int)(ch * 0.8));
			while((sw + main.horizontalSpacing) * (maxRows + 1) >= h) { sw--; }
			Cards._cw = Card.swfromh(sw); Cards._ch = sw; int CardH = sw;				
			dy = h - CardH;

			panel.SetWH(w, h);
		
			main.SetWH(w, dy - 1 >= 0 ? dy - 1 : 0);
			main2.SetWH(w, CardH);
		
			for(int i = 0; i < Data.ggd.ca; i++) { deck[i].Size(ch * columns, CardH); }

			for(int i = 0; i < target.Length; i++) { target[i].Size(ch); }
				
			coloda.Size(0);
		}
		
		public void PanelState() 
		{
			panel.RemoveAllViews();
			if(Data.BaseTop == 0) { panel.AddView(main); panel.AddView(main2); } else { panel.AddView(main2); panel.AddView(main); }
			resize();
		}
		
		void PScoreClear() { for(int i = 0; i < PScore1.Count(); i++) { PScore1[i] = 0; PScore2[i] = 0; } }
		
		// Флеш и СтрЭйт
		int FlushAndStraight(HandCombinations hand)
		{
			int s = 0, c = 0;

			foreach(Cards u in hand)
			{
				if(u.Count == 5)
				{			
					if(u.IsSameSuit)
					{ 
						if(Royal(u)) 			{ s+=100; c++; PScore1[8]++; PScore2[8]+=100; } 
						else
						if(u.IsRuns) 		{ s+=75; c++;  PScore1[7]++; PScore2[7]+=75; }
						else		 			{ s+=20; c++; PScore1[4]++; PScore2[4]+=20; }
					}
					else
					if(u.IsRuns || Royal(u)) 	{ s+=15; c++; PScore1[3]++;  PScore2[3]+=15; } 
					else 
					{
						u.sort = ComparisonType.Range;
						u.Sort();
						List<int> l = new List<int>();
						
						int counter = 1;
						int current = u[0].Range;
						
						for(int i = 1; i < 5; i++)
						{
							if(u[i].Range == current) { counter++; } else { current = u[i].Range; if(counter > 1) { l.Add(counter); counter = 1; } }
						}
						if(counter > 1) { l.Add(counter); }
						
						if(l.Count == 2 && l.Contains(2) && l.Contains(3)) 
						{
							s+=25; c++; PScore1[5]++; PScore2[5]+=25;
						}
					}
				}
			}
			return s;
		}
		
		// Каре
		int FourOfAKind(HandCombinations hand)
		{
			int s = 0, c = 0;

			foreach(Cards u in hand) { if(u.Count == 4 && u.IsSameRange) { s+=50; c++; PScore1[6]++; PScore2[6]+=50; } }
					
			return s;
		}
		
		//Пара или две пары
		int Pair(HandCombinations hand)
		{
			int s = 0, c = 0;

			foreach(Cards u in hand) { if(u.Count == 2 && u.IsSameRange) { c++; } }
					
			if(c >= 2) { s+=5; PScore1[1]++; PScore2[1]+=5; }
			else if(c == 1) { s+=2; PScore1[0]++; PScore2[0]+=2; }
					
			return s;
		}
		
		// Тройка
		int ThreeOfAKind(HandCombinations hand)
		{
			int s = 0, c = 0;

			foreach(Cards u in hand) { if(u.Count == 3 && u.IsSameRange) { s+=10; c++; PScore1[2]++; PScore2[2]+=10; } }

			return s;
		}

		public int scorePoker(Cards hand)
		{
			int ret = 0;
			int r = 0;
			HandCombinations hands = new HandCombinations();
			PScoreClear();
			
			hands.Set(hand);

			r = FourOfAKind(hands);
			if(r == 0) { r = FlushAndStraight(hands); }
			if(r == 0) { r = ThreeOfAKind(hands); }
			if(r == 0) { r = Pair(hands); }
			
			ret += r;			
			
			hands.Clear();		
			return ret;
		}
		
		static bool Royal(Cards c)
		{
			if(c.FirstByRange(Card.RangeA) != null && 
			   c.FirstByRange(Card.Range10) != null && 
			   c.FirstByRange(Card.RangeK) != null && 
			   c.FirstByRange(Card.RangeQ) != null && 
			   c.FirstByRange(Card.RangeJ) != null) { return true; }
			return false;
		}
		
		string SetTextScore() 
		{ 
			string res = "";
			for(int i = 0; i < PScore1.Count(); i++) { if(PScore1[i] > 0) { res = res + PScoreT[i] + " " + PScore2[i].ToString(); } }
			return res; 
		}
	}
}
