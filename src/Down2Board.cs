using System.Linq;

namespace fenmevan
{
    public class Down2Board:CGameEngine
    {
        public RowLayout main;
		DominoDeck2[] deck;
		bool allow;
        int dy;
        int panelWidth, panelHeight;
        public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }
        public override void Dispose()
        {
        }
		public override void TimerProc()
		{
			Data.time++;
			if (Data.time % 10 == 0)
			{
				if (Data.s4et - 2 >= 0) 
				{
					Data.s4et -= 2;
				}
			}
			infoupdate();
		}
        private void Score(int s)
        {
            Data.s4et += s;
            if (Data.s4et < 0)
            {
                Data.s4et = 0;
            }
           
            infoupdate();
        }
		private void makecolumns()
		{
			int i;
			main.RemoveAllViews();
			if (deck != null)
			{
				for (i = 0; i < deck.Count(); i++)
				{
					if (deck[i] != null)
					{
						deck[i].cHandler -= tableau_cHandler;
						deck[i].clear();
					}
				}
			}
			deck = new DominoDeck2[Data.ggd.ca];
			for (i = 0; i < Data.ggd.ca; i++)
			{
				deck[i] = new DominoDeck2();
                deck[i].Multiselect = true;
                deck[i].sort = DominoComparisonType.Suit;
                deck[i].Active = true;
                deck[i].BackActive = true;
                deck[i].DropZone = true;

                if (Data.ggd.PyramidSpace != null)
                {
                    deck[i].NoBuild = Data.ggd.PyramidSpace[i];
                }
                else
                {
                    deck[i].NoBuild = 0;
                }
				main.AddView(deck[i].sw);
                deck[i].Disabled = Data.ggd.all[i] == 0;
                deck[i].Storage = Data.ggd.all[i];
				deck[i].cHandler += tableau_cHandler;
			}
			allow = true;
			resize();
		}
        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
            Data.bonus = 0;
            allow = false;
            Data.state = 0;
            Data.s4et = 0;
			Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            undo.Clear();

            dm(BoardState.Undo);
			StopTimer();
            if (!regenerate)
            {
                mUtils.mSound.PlayEffect("/DSound/Shuffle.mp3");
            }
			Data.setggd();
			makecolumns();
			DColGen c = new DColGen();
			c.Decs = Data.ggd.numdeck + 1;
            c.Back =  Data.ggd.allopen != 1;
            c.Generate(regenerate);
            deal(c);
			Data.redeal2 = Data.ggd.redeal;
			resize ();
			infoupdate ();
            dm(BoardState.UnProgress);

        }
        void deal(DColGen c)
        {
            Domino t = null;
            int sw = 1;
			int i;
			int[] dl = Data.ggd.deal.Clone()  as int[];
            while (sw > 0)
            {
                sw = 0;
				for (i = 0; i < Data.ggd.ca; i++)
                {
                    if (c.Count > 0)
                    {
                        var cv = deck[i].Count;
                        if (dl[i] > cv)
                        {
							t = c.Get();
                            if (Data.ggd.allopen > 0)
                            {
                                t.Back = false;
                            }
                            else
                            {
                                if (Data.ggd.open[i] >= 0)
                                {
                                    var p = Data.ggd.deal[i] - Data.ggd.open[i];
                                    t.Back = cv < p ? true : false;
                                }
                                else
                                {
                                    if (Data.ggd.open[i] == -1) t.Back = cv % 2 == 0 ? false : true;
                                    else 
                                        if (Data.ggd.open[i] == -2) t.Back = cv % 2 == 0 ? true : false;
                                }
                            }
                            deck[i].Add(t);
							sw++;
                        }
                    }
                }
            }

            if (Data.ggd.allcards == 1)
            {
				while (c.Count > 0)
				{
					for (i = 0; i < Data.ggd.ca; i++)
					{
						if (Data.ggd.all[i] > 0 && Data.ggd.deal[i] > 0)
						{
							t = c.Get();
							t.Back = false;
							deck[i].Add(t);
							if (c.Count == 0) break;
						}
					}
				}
            }
        }
        static DominoDeck2 DeckFromCard(Domino c)
        {
            if (c.pd != null && c.pd is DominoDeck2)
                return c.pd as DominoDeck2;
            return null;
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

        bool chkend()
        {
            int n = 0;
            for (int i = 0; i < Data.ggd.ca; i++)
            {
				n += deck[i].Count;
            }
            if (n == 1) return true;

            return false;
        }
        DominoDeck2 SelectedDeck()
        {
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                if (deck[i].FirstSelected() != null)
                {
                    return deck[i];
                }
            }
            return null;
        }
        public override bool ForMove(Domino c)
        {
            if (c.Back) 
            {
                return false;
            }
            if (Data.time == 0)
            {
                StartTimer();
            }
			int i;
			DominoDeck2 sc = DeckFromCard(c);
			if (sc == null)
            {
                return false;
            }
			for (i=0; i < Data.ggd.ca; i++)
            {
				deck[i].DeselectAll();
            }

			for (i = c.posY; i < sc.Count; i++)
            {
				sc[i].Select05();
            }
			return true;
        }
        void Deselect()
        {
			int i=0;
			for (i=0; i < Data.ggd.ca; i++)
            {
				deck[i].DeselectAll();
            }
        }
        public override bool SaveStateToStream(System.IO.Stream stream, bool isundo)
        {
            if (Data.state != 0) return false;

            Data.ToStream(stream);

            int i;
            for (i = 0; i < Data.ggd.ca && i < deck.Length; i++)
            {
                var ba = new byte[]{ 0xd3,0xd3,0xd3, (byte)i };// marker
                deck[i].SaveToStream(ba, stream);
            }
            if (!isundo) undo.Save();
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
                byte[] ba;
                for (int i = 0; i < Data.ggd.ca; i++)
                {
                    ba = new byte[] { 0xd3, 0xd3, 0xd3, (byte)i };//marker
                    deck[i].clear(false);
                    deck[i].FromBytes(ba, array);
                }
                infoupdate();
                StartTimer();
                resize();
                Data.stop = 0;
                return true;
            }
            return false;
		}
		public Down2Board(Android.Widget.RelativeLayout cnv) : base(cnv)
        {
			main = new RowLayout (Card._Activity);
			main.verticalSpacing = 0;
			main.horizontalSpacing = 0;
			canva.AddView (main);
            mUtils.Stat.Load();
	    }
		void desk_PointerPressed(object sender)
		{
			if (Data.stop == 1)
			{
				return;
			}
			if (sender is DominoDeck2)
			{
				DominoDeck2 ds = sender as DominoDeck2;
				if (ds != null)
				{
					if (ds.NoBuild > 0)
					{
						return;
					}
					if (ds.Count == 0)
					{
						var sd = SelectedDeck ();
						if (sd != null)
						{
							var s=sd.FirstSelected ();
							if (s != null && sd.Count > 1)
							{
								makeundo ();
								sd.Select (s);
								sd.Extract (ds);
                                Score(20);
								ds.DeselectAll ();
							}
						}
					}
				}		
			}
			chk ();
		}
        void makeundo()
        {
            var ms = new System.IO.MemoryStream();
            SaveStateToStream(ms, true);
            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }

        bool CanRemove(Domino c)
        {
            int ts = c.TOP + c.BOTTOM;
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                for (int j = 0; j < deck[i].Count; j++)
                {
                    if (!deck[i][j].Back)
                    {
                        int ck = deck [i] [j].TOP + deck [i] [j].BOTTOM - ts;
                            if(ck == 1 || ck==2)return true;
                        }
                }
            }
            return false;
        }
		void tableau_cHandler(object sender, DominosArgs e)
		{
            if (Data.stop == 1)
            {
                return;
            }
			var et = e.Action;
			switch (et)
			{
				case DominoAction.DTap:
					if(CanRemove(e.Card))
					{
                        mUtils.mSound.PlayEffect("/DSound/removepair.mp3");
                        makeundo();
                        DominoDeck2 d = e.Card.pd as DominoDeck2;
                        d.Remove(e.Card);
                        if (d.Count > 0)
                        {
                            d[d.Count - 1].Back = false;
                        }
                        Score(5);
					}
					break;
				case DominoAction.None:
					desk_PointerPressed(sender);
					break;
				case DominoAction.Drop:
                   
                    object o = e.obj;
                    if (o != null)
                    {
                        
                        if(o is DominoDeck2)
                        {
							DominoDeck2 sc = o as DominoDeck2;
                            var cd = e.Card.pd as DominoDeck2;
                            if (cd.Count > 1)
                            {
								Domino y = null;
								if (sc.Count > 0)
								{
									y = sc[sc.Count - 1];
								}

                                makeundo();
                                cd.Select(e.Card);
                                cd.Extract (sc,y);
                                Score(20);
                            }
                        }
                    }
                    else
                    {
                        if (CanRemove(e.Card))
                        {
                            mUtils.mSound.PlayEffect("/DSound/removepair.mp3");
                            makeundo();
                            DominoDeck2 d = e.Card.pd as DominoDeck2;
                            d.Remove(e.Card);
                            if (d.Count > 0)
                            {
                                d[d.Count - 1].Back = false;
                            }
                            Score(5);
                            break;
                        }
                    }
                    Deselect();
                    
                    break;
				case DominoAction.Tap:
					if(e.Card.Back)
					{
						return;
					}
					if (e.Card.IsSelected)
					{
						Deselect ();
					} 
					else 
					{
						Deselect ();
						e.Card.Select ();
					}
					break;
			}
			chk();
        }
        void chk()
        {
            if (chkend())
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }

        }
        void size(int w, int h)
        {
            panelWidth = w;
            panelHeight = h;
            if (deck != null)
                resize();
        }
        public void resize()
        {
            var pw = panelWidth;
            var ph = panelHeight;

            if (pw == 0 || ph == 0 || allow == false)
            {
                return;
            }
            if (Data.ggd.ca == 0)
            {
                return;
            }

			int d = pw / Data.ggd.ca;
			Dominos._cw = (int)(d * 0.9);
            while (Dominos._cw > Data.MaxCardWidthW)
            {
                Dominos._cw--;
            }
			int m;
            int w = pw;
			Dominos._ch = Domino.hw (Dominos._cw);

			m = 0;

            dy = (ph - m);
            mUtils.ViewGroupExtensions.SetWH(main, w, dy - 1 >= 0 ? dy - 1 : 0);
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].Size(d, dy);
            }
        }

        public override bool IsTarget(Domino c, Domino d)
        {
            return false;
        }
        public override bool IsTarget(Domino c,Dominos d)
        {
            if (d.Disabled)
            {
                return false;
            }
            if (d.NoBuild > 0)
            {
                return false;
            }
            if (d.Count == 0 && Data.ggd.NoMovesToEmpty == 0) return true;
            return false;
        }

        public override void Update()
        {
            resize();
        }
    }
}
