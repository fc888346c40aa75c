using System;
using System.Collections.Generic;
using System.Linq;
using mUtils;
using Android.Graphics;
using Android.Widget;
using Android.Views;

namespace fenmevan
{
	public class BJSolBoard : CGameEngine
    {
        public LinearLayout panel;
        public FrameLayout sw;
        public RowLayout main;
        public RowLayout colst;
        public RowLayout main2;
        public LinearLayout supermain;
        public TextView[] ctb;
        private DeckMT[] deck;
        private Deck[] target;
        private Deck coloda;
        private Color tclr = Color.White;
        private int[] BScore1;
        private bool allow;
        private int dy;
        private int Width;
        private int Height;
        public BJSolBoard(RelativeLayout cnv): base(cnv)
        {
            panel = new LinearLayout(Card._Activity);
            main = new RowLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity);
            colst = new RowLayout(Card._Activity);
            supermain = new LinearLayout(Card._Activity);
        
            panel.Orientation = Orientation.Vertical;
            supermain.Orientation = Orientation.Vertical;

            sw = new FrameLayout(Card._Activity);
            supermain.AddView(colst);
            supermain.AddView(main);

            Card.DisableMode = 1;
            canva.AddView(panel);

            sw.AddView(supermain);
            Stat.Load();
        }
        private void BScoreClear()
        {
            for (int i = 0; i < BScore1.Count(); i++) BScore1[i] = 0;
        }
        public static int BJSum(Cards hand)
        {
            int total1 = 0;
            int total2 = 0;
            int sum = 0;
            int count = 0;
            int i;
            for (i = 0; i < hand.Count; i++)
                if (hand[i].Range >= 2 && 
                    hand[i].Range <= 10) { total1 += hand[i].Range; total2 += hand[i].Range; }
                else if (hand[i].Range >= 11 && 
                         hand[i].Range <= 13) { total1 += 10; total2 += 10; }
                else if (hand[i].Range == 1) count++;
            switch (count)
            {
                case 4:
                    total1 += 14;
                    total2 += 4;
                    break;
                case 3:
                    total1 += 13;
                    total2 += 3;
                    break;
                case 2:
                    total1 += 12;
                    total2 += 2;
                    break;
                case 1:
                    total1 += 11;
                    total2 += 1;
                    break;
            }
            if (total1 <= 21 && total2 <= 21) sum = total1 > total2 ? total1 : total2;
            else if (total1 > 21 && total2 <= 21) sum = total2;
            else if (total1 <= 21 && total2 > 21) sum = total1;
            else sum = total1;
            return sum;
        }
        void Score()
        {
            BScoreClear();
            int i, j;
            int total = 0;
            Cards hand = new Cards();
            for (i = 0; i < Data.ggd.basecard; i++)
            {
                hand.Clear();
                for (j = 0; j < Data.ggd.ca; j++)
                    if (deck[j][i].Range != Data.ggd.draw) hand.Add(deck[j][i]);
                total = BJSum(hand);
                if (total == 21)
                {
                    Data.s4et += 100;
                    mSound.PlayEffect("/Sound/Ding.mp3");
                    dm(BoardState.None, "+100");
                    for (j = 0; j < Data.ggd.ca; j++)
                        deck[j][i].set(0, Data.ggd.draw);
                    total = 0;
                }
                else if (total > 21) ctb[i].SetTextColor(Color.Red);
                else ctb[i].SetTextColor(tclr);
                ctb[i].Text = Convert.ToString(total);
                BScore1[i] = total; 
            }
            infoupdate();
        }
        public override void Dispose()
        {
        }

        public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
        {
            size(e.Right-e.Left, e.Bottom-e.Top);
        }
        public override void Update()
        {
            int i;
            if (deck != null)
            {
                for (i = 0; i < deck.Length; i++) deck[i].Update();
            }
            if (target != null)
            {
                for (i = 0; i < target.Length; i++) target[i].Update();
            }
            if (coloda != null && coloda != null) coloda.Update();
        }
		public override void TimerProc()
		{
			Data.time++;
			infoupdate();
		}
		public void PanelState()
		{
			panel.RemoveAllViews();
			if(Data.BaseTop == 0)
			{
				panel.AddView(sw);
				panel.AddView(main2);
			}
			else
			{
				panel.AddView(main2);
				panel.AddView(sw);
			}
			resize();
		}
        public override void infocolor(Android.Graphics.Color clr)
        {
            int i=0;
			tclr = clr;
			if(ctb != null)
            for(i=0;i<ctb.Length;i++) ctb[i].SetTextColor(tclr);
        }
        void makecolumns()
        {
            main.RemoveAllViews();
            main2.RemoveAllViews();
            colst.RemoveAllViews();
            if (deck != null) for (int i = 0; i < deck.Count(); i++) if (deck[i] != null)
            {
                deck[i].cHandler -= tableau_cHandler;
                deck[i].clear(true);
            }
            if (target != null) for (int i = 0; i < target.Count(); i++) if (target[i] != null)
            {
                target[i].cHandler -= target_cHandler;
                target[i].clear(true);
            }
            if (coloda != null)
            {
                coloda.cHandler -= coloda_cHandler;
                coloda.clear(true);
            }
            deck = new DeckMT[Data.ggd.ca];
            target = new Deck[Data.ggd.ct];
            coloda = new Deck();
            coloda.IsStack = true;
            ctb = new TextView[Data.ggd.basecard];

            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i] = new DeckMT();
                deck[i].Multiselect = true;
                deck[i].sort = ComparisonType.Suit;
				deck[i].RowPos = i;
                main.AddView(deck[i].sp);
                deck[i].Active = true;
                deck[i].DropZone = true;
                deck[i].VisibleSelection = true;
                deck[i].cHandler += tableau_cHandler;
            }
            BScore1 = new int[Data.ggd.basecard];
            for (int i = 0; i < Data.ggd.basecard; i++)
            {
                BScore1[i] = 0;
                ctb[i] = new TextView(Card._Activity);
                colst.AddView(ctb[i]);
                ctb[i].TextAlignment = TextAlignment.Center;
                ctb[i].Text = "0";
            }
            for (int i = 0; i < target.Length; i++)
            {
                target[i] = new Deck();
                target[i].Active=true;
                target[i].Back = false;
                if(Data.ggd.targetorcell!=null) target[i].FreeCell = Data.ggd.targetorcell[i]; else target[i].FreeCell=0;
                if(Data.ggd.TargetBuild!=null) target[i].Build=Data.ggd.TargetBuild[i];
                if(Data.ggd.TargetBase!=null) target[i].TargetBase=Data.ggd.TargetBase[i];
                main2.AddView(target[i].bsw);
                target[i].cHandler += target_cHandler;
            }
            coloda.Back = true;
            coloda.Multiselect = true;
            coloda.Active = true;
            main2.AddView(coloda.bsw);
            coloda.cHandler += coloda_cHandler;
            allow = true;
            resize();
        }
        void coloda_cHandler(object sender, DeckArgs e)
        {
            coloda_PointerPressed(sender);
        }
        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
            Data.bonus = 0;
            allow = false;
            Data.state = 0;
            if (Data.score == 1) Data.s4et = 0;
            else if (Data.score == 2) Data.s4et = -52;
            else if (Data.score == 3) Data.s4et = -52 + Stat.vegas;
            Data.User1 = 0;
            Data.show = 0;
            Data.time = 0;
			Data.stop = 0;
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
 			if(!regenerate) mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
           makecolumns();
            setbaseimages(false);
            if (Data.score == 2 || Data.score == 3)
			{
				if(Data.VegasLimit==1) Data.ggd.redeal = Data.ggd.draw - 1;
			}
            CColGen krupie = new CColGen();
            krupie.suits = Data.ggd.suits;
            krupie.Decs = Data.ggd.numdeck+1;
            krupie.Back = (Data.ggd.allopen == 1) ? false : true;
            if (Data.ggd.cards != null) krupie.ranges = Data.ggd.cards;
			krupie.Generate(regenerate);
			deal(krupie);
			Data.redeal2 = Data.ggd.redeal;
			coloda.State();
            infoupdate();
			PanelState();
            
            SpecialButtonState();
            dm(BoardState.SpecialButton);
            dm(BoardState.UnProgress);
            fromcoloda(true);
        }
        private void deal(CColGen c)
        {
            Card cx;
            for (int j = 0; j < Data.ggd.ca; j++)
            for (int k = 0; k < Data.ggd.basecard; k++)
            {
                int lastsuit = Data.ggd.draw;
                int lastrange = Data.ggd.draw;
                deck[j].Add(new Card(lastrange, lastsuit));
                deck[j][k].row = j;
                deck[j][k].col = k;
                if (Data.ggd.deal[2] == 1)
                {
                    int num = (j) * Data.ggd.basecard+(k);
                    if (Data.ggd.open[num] == 1) deck[j][k].Disabled = true;
                }
            }
            while ((cx = c.Get()) != null)
            {
                cx.Back = true;
                coloda.Add(cx);
            }

        }
        private static Deck TargetFromCard(Card c)
        {
            if (c.pd != null && (c.pd is Deck)) { Deck t = c.pd as Deck; if (!t.IsStack) return t; }
            return null;
        }

		private List<int> numdecks;
		Card T_sr;
		Card T_cd;
		Deck T_sd2;
		Deck T_td;
		List<Card> m_cards;
		
		public override void DealNext()
		{
			if(numdecks!=null && numdecks.Count>0)
			{
				int st = numdecks[0];
				T_sr = m_cards[0];
				T_sd2 = coloda;
				T_td =  target[st];
				numdecks.RemoveAt(0);
				m_cards.RemoveAt(0);
				Data.stop = 1;
				T_sr.Hidden = true;
				fakecardmove(T_sd2.view.getRelativeLeft(canva),T_sd2.view.getRelativeTop(canva),
				             T_td.view.getRelativeLeft(canva),T_td.view.getRelativeTop(canva),
				             200, T_sr);
				Card._Handler.PostDelayed(() =>
				                          {
				                          	T_sr.Hidden = false;
				                          	fakecardremove();
				                          	dm(BoardState.DealNext);
				                          }, 350);
				return;
			}
			Data.stop = 0;
			chk();
		}
		public override void DealGolf()
        {
			Data.stop = 1;
			fakecardmove(T_td.view.getRelativeLeft(canva),T_td.view.getRelativeTop(canva),
			             T_cd.getRelativeLeft(canva),T_cd.getRelativeTop(canva),
			             200, T_sr);
			Card._Handler.PostDelayed(() =>
			                          {
			                          	fakecardremove();
			                          	T_cd.Hidden = false;
			                          	T_cd.Deselect();
			                          	Data.stop = 0;
			                          	if(!fromcoloda())
			                          	{
			                          		chk();
			                          	}
			                          }, 350);
            
        }
		public override void autofinishStart()
		{
		
		}
		private int chkend()
        {
			bool got=true;
            int r=0;
			bool c = true;
			Score();
			
			for(int i=0;i<Data.ggd.ct;i++) if (target[i].Count > 0) { c = false; }
            for (int i = 0; i < Data.ggd.ca; i++)
            	for(int j=0;j<Data.ggd.basecard;j++)
				{
					if(deck[i][j].Range == Data.ggd.draw && !deck[i][j].Disabled) got = false;
				}

            if (c && coloda.Count == 0)
            { r = 1; }
			else if(got) { r = -1; }

            return r;
        }
        private Deck SelectedTarget()
        {
            for (int i = 0; i < Data.ggd.ct; i++) if (target[i].FirstSelected()!=null) return target[i];
            return null;
        }
        public override bool ForMove(Card c)
        {
            if (c.Back) return false;
			if(Data.time==0) StartTimer();
            if (TargetFromCard(c) != null)
            {
                for(int i=0;i<Data.ggd.ca;i++) deck[i].DeselectAll();
                return true;
            }
            return false;
        }
        void Deselect()
        {
            int c=0;
            for (c = 0; c < Data.ggd.ca; c++) deck[c].DeselectAll();
            for (c = 0; c < Data.ggd.ct; c++) target[c].DeselectAll();
        }
        public override bool SpecialButtonState()
        {
            if (Data.ggd.deal[3] > 0 && Data.User1 < 3) { Data.spbuttoni = new[] { "3", "2", "1" }; Data.spbuttont = new[] { Res.ByName("DISCARD"), Res.ByName("DISCARD"), Res.ByName("DISCARD") }; }
            else { Data.spbuttoni = null; Data.spbuttont = null; }
            if (Data.ggd.deal[3] > 0)
            {
                return true;
            }
            return false;
        }

        public override void SpecialButton()
        {
            Data.User1++;
            Data.show++;
            target[0].clear(false);
 			fromcoloda();
            if (Data.User1 > 2) {Data.spbuttoni=null; Data.spbuttont=null;}
            dm(BoardState.SpecialButton);
        }
        
        public override bool SaveStateToStream(System.IO.Stream stream, bool isundo)
        {
            if (Data.state != 0) return false;
            Data.ToStream(stream);
            int j=0;
            for (j = 0; j < Data.ggd.ca; j++)
            {
                byte[] ba = new byte[] { 0xD3, 0xD3, 0xD3, (byte)j };
                deck[j].SaveToStream(ba, stream);
            }
            for (j = 0; j < target.Length; j++)
            {
                byte[] ba = new byte[] { 0xD4, 0xD4, 0xD4, (byte)j };
                target[j].SaveToStream(ba, stream);
            }
            byte[] bc = new byte[] { 0xD5, 0xD5, 0xD5, 1 };

            coloda.SaveToStream(bc, stream);
            if (!isundo) undo.Save();
            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
			if(array==null) return false;
            allow = false;
            if (Data.FromBytes(array))
            {
                if(!isundo) undo.Load();
                dm(BoardState.Undo);
				dm(BoardState.SpecialButton);
				makecolumns();
                setbaseimages(false);
                int i = 0; int j = 0;
				for (j = 0; j < Data.ggd.ca; j++)
				{
					
					byte[] ba = new byte[] { 0xD3, 0xD3, 0xD3, (byte)j };
					deck[j].clear(false);
					deck[j].FromBytes(ba, array);
                    for (i = 0; i < Data.ggd.basecard; i++)
                    { deck[j][i].row = j; deck[j][i].col = i; }
                }
                for (j = 0; j < target.Length; j++)
                {
					byte[] ba = new byte[] { 0xD4, 0xD4, 0xD4, (byte)j };
					target[j].clear(false);
					target[j].FromBytes(ba, array);
					target[j].State();
				}
	            byte[] bc = new byte[] { 0xD5, 0xD5, 0xD5, 1 };
				coloda.clear(false);
				coloda.FromBytes(bc, array);
				coloda.State();
				main2.Visibility = ViewStates.Visible;

				Score();
				infoupdate();
				SpecialButtonState();
				dm(BoardState.SpecialButton);
				PanelState();
              
				StartTimer();
				Data.stop = 0;
				return true;
            }
            return false;
        }
        void setbaseimages(bool empty = false)
        {
			for (int i = 0; i < target.Count(); i++)
			{
				target[i].State();
			}
        }
        private bool fromcoloda(bool first = false)
        {
            Data.bonus = 0;
            bool res = false;
            if (Data.ggd.NoGroupMoves == 1)
            {
                for (int i = 0; i < target.Count(); i++) if (target[i].Count > 0) return res;
            }
            if (coloda.Count > 0)
            {
                if (Data.ggd.anytoempty == 1)
                {
                    for (int i = 0; i < target.Count(); i++)
                    {
                        target[i].clear(true);
                    }
                }
				if(m_cards==null || numdecks==null)
				{
					m_cards = new List<Card>();
					numdecks = new List<int>();
				}
				else
				{
					m_cards.Clear();
					numdecks.Clear();
				}
				for (int i = 0; i < target.Count() && coloda.Count>0; i++)
				{
					if(Card.SAnimation && !first)
					{
					Card cd = coloda[0];
						coloda.Remove(cd, false);
						cd.Back = false;
						cd.Hidden = true;
						target[i].Insert(cd, 0);
						m_cards.Add(cd);
						numdecks.Add(i);
					}
					else
					{
						Card cd = coloda[0];
						coloda.Remove(cd, false);
						cd.Back = false;
						target[i].Insert(cd, 0);
					}
				}
				
				if(Card.SAnimation && !first)
				{
					res = true;
					dm(BoardState.DealNext);
				}
            }
            return res;
        }
        void coloda_PointerPressed(object sender)
        {
			if(Data.stop == 1) return;
			if(Data.time==0) StartTimer();
			Data.bonus = 0;
			dm(BoardState.ClearMsg);
			mSound.PlayEffect("/Sound/Error.mp3");
		}

        bool CanDrop(Card card, Card to)
        {
            DeckMT d = to.pd as DeckMT;
            switch(Data.ggd.deal[0])
            {
                case 0: if (BScore1[to.posY] > 21) return false; break;
                case 1:
                    {
                        Cards hand = new Cards();
                        int num = to.posY;
                        for (int j = 0; j < Data.ggd.ca; j++)
                            if (deck[j][num].Range != Data.ggd.draw) hand.Add(deck[j][num]);
                        hand.Add(card);
                        if (BJSum(hand) > 21) return false;
                    }
                break;
            }
			if(d.RowPos != Data.ggd.ca-1)
				if(!deck[d.RowPos+1][to.posY].Disabled && deck[d.RowPos+1][to.posY].Range == Data.ggd.draw  ) return false;
			
            if (to.Range != Data.ggd.draw || to.Disabled) return false;
			return true;
        }
        void tableau_cHandler(object sender, DeckArgs e)
        {
			if(Data.stop == 1) return;
			if(Data.time==0) StartTimer();
			switch (e.Action)
			{
				case CardAction.None:
					Deselect();
					break;
				case CardAction.Tap:
                    dm(BoardState.ClearMsg);
					if ((e.Card.Range==Data.ggd.draw) || (e.Card.EmptySuit)) {
						Deck t = SelectedTarget();
						if ((t == null) && (Data.ggd.ct == 1)) { t = target[0]; }
						if (t != null) {
							if (t.Count == 0) { chk(); return; }
							if (CanDrop(t[0], e.Card)) {
								Data.s4et += 10;
								if(Card.SAnimation)
								{
									Card cx = t[0];
									T_sr = cx;
									T_cd = e.Card;
									T_td = t;
									t.Remove(cx, false);
									cx.Back = false;
									cx.Hidden = true;
									e.Card.Hidden = true;
									e.Card.set(cx.Suit, cx.Range);
									dm(BoardState.DealGolf);
									return;
								}
								Card c = t[0];
								e.Card.set(c.Suit, c.Range);
								t.Remove(c, false);
								fromcoloda();
								
								chk();
							}
						}
					}
					break;
            }
        }
        public override bool IsTarget(Card e, Cards trgt) { return true; }
        void target_cHandler(object sender, DeckArgs e)
        {
			if(Data.stop == 1) return;
			if(Data.time==0) StartTimer();
			switch (e.Action)
			{
				case CardAction.None:
					Deselect();
					break;
				case CardAction.Drop:
					if (e.obj2 != null)
					{
						Card d = e.obj2 as Card;
						Deck p = sender as Deck;
						if (CanDrop(e.Card, d))
						{
							Data.s4et += 10;
							d.set(e.Card.Suit, e.Card.Range);
							p.Remove(e.Card, false);
							if (fromcoloda()) return;
						}
					}
					Deselect();
					break;
					
				case CardAction.DTap:
					Deselect();
					break;
							
				case CardAction.Tap:
					if(e.Card.IsSelected) e.Card.Deselect();
					else 
					{
						Deselect();
						e.Card.Select();
					}
					break;
			}
            chk();
        }
        void chk()
        {
            int r = chkend();
            if (r != 0)
            {
                Data.stop = 0;
                undo.Clear();
                if (r == 1) { dm(BoardState.Win); }
                else { StopTimer(); dm(BoardState.None, Res.ByName("YOULOST")); }
            }
        }
        void size(double w, double h)
        {
            Width = (int)w;
            Height = (int)h;
            if (deck != null) { resize(); }
        }
		
        void resize()
        {
            int w = Width;
            int h = Height;
            if (w == 0 || h == 0 || !allow || Data.ggd.basecard==0) return;
            int rows = Data.ggd.ca+1;
			int columns = Data.ggd.basecard;
			int coll = w / columns;
			int newh = (int)((double)coll * 0.8);
            int newv = Card.shfromw(newh);
            for (; newv*(rows + 1) >= h; newv--) ;
            newh = Card.swfromh(newv);
            Cards._cw = newh;
            Cards._ch = newv;
			int newv0 = newv;
			dy = h - newv0;
			panel.SetWH(w,h);
			sw.SetWH(w,dy);
			main.SetWH(w, dy-1 >= 0 ? dy-1 : 0);
            main2.SetWH(w, newv0);
			colst.SetWH(w, newv/3);
			
            ChkCardSize();
            for (int i = 0; i < ctb.Length; i++) 
			{
				ctb[i].SetWidth(Cards._cw);
				ctb[i].SetPadding(Cards._cw/4,0,0,2);
				ctb[i].SetTextSize(Android.Util.ComplexUnitType.Px, (float)(newv / 4));
			}
            for (int i = 0; i < Data.ggd.ca; i++) deck[i].Size(coll*columns, newv);
            for (int i = 0; i < target.Count(); i++) target[i].Size(newh, newv, newh + 1);
			coloda.Size(newh, newv, 0);

            
            repos();
        }
        void repos()
        {
        }
    }
}
