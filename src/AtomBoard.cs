using System;
namespace fenmevan
{
	public class AtomBoard : CGameEngine
	{
		int NumRows = 4;
		RowLayout main;
		DeckMEM[] deck;

        int mainWidth, mainHeight;
		public AtomBoard(Android.Widget.RelativeLayout cnv) : base(cnv)
		{
			main = new RowLayout(Card._Activity); 
			canva.AddView(main);
            mUtils.Stat.Load();
        }
		public override void Dispose()
		{
		}
       
		public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
		{
			Size(e.Right - e.Left, e.Bottom - e.Top);
		}
        void makeundo()
        {
            var ms = new System.IO.MemoryStream();
            SaveStateToStream(ms, true);
            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }
        public override void autofinishStart()
        {
        }
		public override void Update()
		{
			if (deck != null)
			{
				for (int i = 0; i < deck.Length; i++)
				{
					deck[i].Update();
				}
			}
		}
		public override void TimerProc()
		{
			Data.time++;
			if (Data.score == 1 && Data.s4et>0)
			{
				
				Data.s4et-=2;
			}
			if (Data.s4et < 0) 
			{
				Data.s4et = 0;
			}

            infoupdate();
		}
        public override bool ForMove(Card c)
        {
            return false;
        }

        public override bool SaveStateToStream(System.IO.Stream stream, bool isundo)
        {
            if (Data.state != 0) return false;
            Data.ToStream(stream);


            for (int i = 0; i < Data.ggd.ca; i++)
            {
                var ba = new byte[] { 0xd3, 0xd3, 0xd3, (byte)i };// marker
                deck[i].SaveToStream(ba, stream);
            }
            if (!isundo) undo.Save();
            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null) return false;


            if (Data.FromBytes(array))
			{
                Card.HiddenRange = 0;
				makecolumns ();
                for (int i = 0; i < Data.ggd.ca; i++)
                {
                    var ba = new byte[] { 0xd3, 0xd3, 0xd3, (byte)i };//marker
                    deck[i].clear(false);
                    deck[i].FromBytes(ba, array);
                }
				for (int i = 0; i < NumRows; i++)
				{
					for (int j = 0; j < Data.ggd.ct; j++)
					{
						deck[i][j].row = i;
						deck[i][j].col = j;
					}
				}
                if (!isundo)
                    undo.Load();
                dm(BoardState.Undo);

				resize();
				Data.show = 0;
				SpecialButtonState();
				dm(BoardState.SpecialButton);
                StartTimer();
                return true;
			}
            return false;
		}
		public int checkstate()
		{
			int p = 0;
			for (int i = 0; i < NumRows; i++)
			{
				p += deck[i].checkstate();

			}
			return p;
		}
        public override void newgame(bool regenerate = false)
        {
			CColGen c = new CColGen ();
            Data.reset = 0;
			Data.bonus = 0;

            Data.s4et = 0;
			Data.time = 0;
			Data.User1 = 0;
			  Data.stop = 0;
            Data.bonus = 0;
            Data.show = 0;
			Data.setggd();
            undo.Clear();
            dm(BoardState.Undo);
			StopTimer();
            mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
           
			Card.HiddenRange = 0;
			c.suits = Data.ggd.suits;
            if(Data.ggd.cards!=null)c.ranges = Data.ggd.cards;
            c.Decs = Data.ggd.numdeck + 1;
			c.Generate (regenerate);
			makecolumns ();
            int i, j;
            Cards cset = new Cards();

            int tb = NumRows * Data.ggd.ct;
            int k = c.r.Next(3,tb - 2);
            for (i = 0; i < k; i++)
            {
                
                    cset.Add(new Card(1, 1));
            }
            while (cset.Count < tb)
            {
               
                cset.Add(new Card(1,0));
            }
            mUtils.mExtensions.ShuffleCards<Card>(cset, c.r);

            k = 0;
            for (i = 0; i < NumRows; i++)
			{
				for (j = 0; j < Data.ggd.ct; j++)
				{
					deck[i].Add (cset[k++]);
					deck[i][j].row = i;
					deck[i][j].col = j;
				}
			}
			infoupdate ();
			resize ();
			SpecialButtonState ();
			dm(BoardState.SpecialButton);
            dm(BoardState.UnProgress);
        }

        Cards GetNeighbors(Card to)
        {
            var d = new Cards();
            int r = to.row;
            int c = to.col;
			if (Data.ggd.basecard == 0 || Data.ggd.basecard == 2)
			{
				if (c > 0)
				{
					d.Add(deck[r][c - 1]);
				}
				if (c < (Data.ggd.ct - 1))
				{
					d.Add(deck[r][c + 1]);
				}
				if (r > 0)
				{
					d.Add(deck[r - 1][c]);
				}
				if (r < (Data.ggd.ca - 1))
				{
					d.Add(deck[r + 1][c]);
				}
			}
			if (Data.ggd.basecard == 1 || Data.ggd.basecard==2)
			{
				if (c > 0 && r > 0)
				{
					d.Add(deck[r - 1][c - 1]);
				}
				if (c < (Data.ggd.ct - 1) && (r < (Data.ggd.ca - 1)))
				{
					d.Add(deck[r + 1][c + 1]);
				}
				if (r > 0 && c < (Data.ggd.ct - 1))
				{
					d.Add(deck[r - 1][c + 1]);
				}
				if (r < (Data.ggd.ca - 1) && c > 0)
				{
					d.Add(deck[r + 1][c - 1]);
				}
			}
            return d;
        }
        void swandrem(Card card)
        {
            mUtils.mSound.PlayEffect("/Sound/removepair3.mp3");
            card.Back = true;

            card.Flip(340);
            Data.stop = 1;
            Card._Handler.PostDelayed(()=>
            {
                
                if (card != null)
                {
                    card.Range = Card.EmptyRange;
                    card.Back = false;
                    Data.stop = 0;
                    if (chkend() == true)
                    {
                        dm(BoardState.Win);
                    }
                }
                }
                
            , 350);
        }
        void swandadd(Card card)
        {
			if (card.Range == Card.EmptyRange)
			{
				card.Range++;
                return;
			}
            card.Back = true;
            card.Flip(340);
            Data.stop = 1;
            Card._Handler.PostDelayed(() =>
            {
                if (card != null)
                {
                    card.Range++;
                    card.Back = false;
                    Data.stop = 0;
                    if (chkend() == true)
                    {
                        dm(BoardState.Win);
                    }
                }
            }
               , 350);
        }
		void my_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop > 0) return;
			if (Data.state != 0) return;
			if (Data.time == 0)
			{
				StartTimer();
			}
            switch (e.Action)
            {
                case CardAction.None:
                    break;
                
                case CardAction.Tap:
                    if (e.Card.Range == Card.EmptyRange)
                    {
                        return;
                    }
                    var d = GetNeighbors(e.Card);
                        if (e.Card.Range < d.Count - 1)
                        {
                            makeundo();

                            swandadd(e.Card);
                        }
                        else
                        {
                            makeundo();
                            swandrem(e.Card);
                            for (int i = 0; i < d.Count; i++)
                            {
                                var dv = GetNeighbors(d[i]);
                                if (d[i].Range < dv.Count - 1)
                                {
                                    swandadd(d[i]);
                                }
                                else
                                {
                                    swandrem(d[i]);
                                }
                            }
                        }
                        break;
                    }
        }
		bool chkend()
		{
			int n = 0;
			for (int i = 0; i < deck.Length; i++)
			{
				for (int j = 0; j < deck[i].Count; j++)
				{
					if (deck[i][j].Range > 0)
					{
						n++;
					}
				}
			}
			if (n > Data.ggd.nOnTab) return false;

			return true;

		}

        public override void DealNext()
        {
        }
        public override void DealGolf()
        {
        }
        void makecolumns()
        {
            int i=0;
            NumRows = Data.ggd.ca;
			 main.RemoveAllViews();
			if (deck != null)
			{
				for (i = 0; i < deck.Length; i++)
				{
					if (deck[i] != null)
					{
						deck[i].cHandler -= my_cHandler;
						deck[i].clear();
					}
				}
			}
			deck = new DeckMEM[NumRows];
			for (i = 0; i < NumRows; i++)
			{
				deck[i] = new DeckMEM();
                deck[i].Active = true;
                main.AddView(deck[i].sp);
				deck[i].Num = i;

				deck[i].cHandler += my_cHandler;
			}
			
		}
		public void Size(int w,int h)
		{
            mainWidth = w;
            mainHeight = h;
			resize ();
		}

        void resize()
        {
            if (mainWidth != 0 && Data.ggd.ca!=0)
            {
                int c = Data.ggd.ca;

                int mm = mainWidth / c-1;


                int i0 = (int)(mm*1.2+2);
                int cw0 = 0;
                int ch0 = 0;

                for (int k=0;k<2;k++)
                {
                    if (mainHeight >= mainWidth)
                    {
                        while ((mm + 2 + main.horizontalSpacing) * c >= mainWidth)
                        {
                            mm--;
                        }
                        i0 = Card.shfromw(mm);
						
						while ((i0+4+main.verticalSpacing) * NumRows >= mainHeight)
                            i0--;
                        mm = Card.swfromh(i0);
                    }
                    else
                    {
                        while ((i0+4+main.verticalSpacing) * NumRows >= mainHeight)
                            i0--;
                        mm = Card.swfromh(i0);
						while ((mm + 2 + main.horizontalSpacing) * c >= mainWidth)
                        {
                            mm--;
                        }
                        i0 = Card.shfromw(mm);
                    }
                }
                ch0 = (mainHeight - (i0+4+main.verticalSpacing * 2) * NumRows) / 2;
                cw0 = (mainWidth - (mm + 2 + (main.horizontalSpacing * 2)) * c) / 2;
                if (ch0 < 0) ch0 = 0;
                if (cw0 < 0) cw0 = 0;
                mUtils.ViewGroupExtensions.SetWH(main, mainWidth - cw0, mainHeight - ch0);
                mUtils.ViewGroupExtensions.SetXY(main, cw0, ch0);

                Cards._cw = mm;
                Cards._ch = i0;
                ChkCardSize();
                for (int i = 0; i < NumRows; i++)
                {
                    deck[i].Size((mm+2) * c, i0 - 1);
                }
            }
		}
	}

}
