namespace fenmevan {
	public class AltBoard : CGameEngine
	{
		DeckAlt deck;
		string marker;
		bool allow;
		void makecolumns()
		{
			canva.RemoveAllViews();

			if (deck != null)
			{
				deck.cHandler -= tableau_cHandler;
				deck.clear();
			}
			deck = new DeckAlt();
			
				deck.cHandler += tableau_cHandler;
				canva.AddView(deck.sw);
			deck.rows = Data.ggd.ca;
			deck.cols = Data.ggd.basecard;
				allow = true;
		}
        public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }
		public override void Dispose()
		{
		}

		public override void Update()
		{
			if (deck != null)
			{
				deck.Update();
			}
		}
		public override void TimerProc()
		{
			Data.time++;
			infoupdate();
		}

        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
			Data.bonus = 0;
			allow = false;
			Data.state = 0;
			Data.s4et = 0;
			Data.User1 = -1;
			Data.User2=-1;
			Data.show = 0;
			Data.time = 1;
            Data.stop = 0;
            Data.setggd();


            undo.Clear();
            dm(BoardState.ClearMsg);

            dm(BoardState.Undo);
			StopTimer();
            if (!regenerate)
            {
                mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            }
			Data.setggd();
			makecolumns();
			CColGen d = new CColGen();
			d.suits = Data.ggd.suits;
			d.Generate(regenerate);
			deal(d);

			infoupdate ();
			SpecialButtonState ();
			resize ();
			dm(BoardState.SpecialButton);
            dm(BoardState.UnProgress);
            TrialNag();
        }

        void deal(CColGen c)
        {
			for (int i = 0; i < Data.ggd.ca; i++)
			{
				for (int j = 0; j < Data.ggd.basecard; j++)
				{
					deck.Add (c.Get ());
				}
			}
        }
        Card Selected0
		{
			get
			{
				Card card = null;
                if (Data.User1 >= 0)
                {
                    card = deck[Data.User1];
				}
				return card;
			}
			set
			{
				if(value!=null)
				Data.User1 = value.posY;
                else
                    Data.User1 = -1;
			}
		}

        Card Selected1
		{
			get
			{
				Card card = null;
                if (Data.User2 >= 0)
                {
                    card = deck[Data.User2];
                }
				return card;
			}
			set
			{
				if(value!=null)
				Data.User2 = value.posY;
                else
                    Data.User2 = -1;
            }
        }

        public override void DealNext()
        {
            Data.stop = 0;
        }
        public override void DealGolf()
        {
            Data.stop = 0;
        }
        public override void autofinishStart()
        {
        }
        int chkend()
        {
            for (int i = 0; i < deck.Count; i++)
            {
                if (!deck[i].Back && deck[i] != Selected0) return 0;

            }
            return 1;
        }
		public override bool ForMove(Card c)
		{
			if (c.Back)
			{
				return false;
			}
			if (Data.time == 0)
			{
				StartTimer();
			}
			return false;
		}
        

		static bool IsNei(Card c1, Card c2)
		{
			if (System.Math.Abs (c1.row - c2.row) <= 1 && System.Math.Abs (c1.col - c2.col) <= 1)
				return true;

			return false;
		}
        public override bool SaveStateToStream(System.IO.Stream stream, bool isundo)
        {
            if (Data.state != 0) return false;
            Data.ToStream(stream);
            var ba = new byte[]{ 0xd3,0xd3,0xd3, 0};// marker
            deck.SaveToStream(ba, stream);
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
                byte[] ba = new byte[] { 0xd3, 0xd3, 0xd3, 0 };
                deck.clear(false);
                deck.FromBytes(ba, array);
                if (Selected0 != null) { Selected0.Marker = marker; }
                infoupdate();
                SpecialButtonState();
                dm(BoardState.SpecialButton);
                StartTimer();
                
				if (!isundo)
				{
                    TrialNag();
                
				}
				
                Data.stop = 0;
                resize();
                return true;
            }
            return false ;
        }
        public AltBoard(Android.Widget.RelativeLayout cnv):base(cnv)
        {
            Card.DisableMode = 1;
            marker = "☚";
            mUtils.Stat.Load();
        }
        public void TrialNag()
        {
            dm(BoardState.Trial);
        }
		int _w, _h;
		int dy;
		void tableau_cHandler(object sender, DeckArgs e)
		{
            if (Data.stop == 1)
            {
                return;
            }

            if (Data.time == 0)
            {
                StartTimer();
            }
            if (e.Card.Back) return;
            switch (e.Action)
            {
                case CardAction.None:
                    break;
                case CardAction.Drop:
                    break;
                case CardAction.Tap:
                    dm(BoardState.ClearMsg);

                    if (Selected0 == null)
                    {
                        Selected0 = e.Card;
                        Selected0.Marker = marker;

                        return;
                    }
                    if (Selected0 != null && Selected1 == null)
                    {

                        if (e.Card != Selected0 && IsNei(e.Card, Selected0))
                        {
                            Data.stop = 1;
                            if (Selected0.Range == e.Card.Range)
                            {
                                Selected0.Marker = null;
                                Selected0.opaended -= Selected1_opaended;
                                Selected0.opaended += Selected1_opaended;
                                Selected0.Flip(600);
                                Data.s4et += 3;

                                infoupdate();
                                Selected0 = e.Card;
                                Selected0.Marker = marker;

                                Selected1 = null;
                            }
                            else
                            {
                                Selected0.Marker = null;
                                Selected1 = Selected0;
                                Selected0 = e.Card;
                                Selected0.Marker = marker;
                                Selected1.opaended -= Selected1_opaended;
                                Selected1.opaended += Selected1_opaended;
                                Selected1.Flip(600);
                                Data.s4et += 1;

                                infoupdate();

                            }
                        }
                    }
                    else
                        if (Selected0 != null && Selected1 != null)
                        {
                            if (e.Card != Selected0 && IsNei(e.Card, Selected0))
                            {
                                if ((Selected0.Range > e.Card.Range && Selected0.Range > Selected1.Range) || (Selected0.Range < e.Card.Range && Selected0.Range < Selected1.Range))
                                {
                                    Data.stop = 1;

                                    Selected0.Marker = null;

                                    Selected1 = Selected0;
                                    Selected0 = e.Card;
                                    Selected0.Marker = marker;
                                    Selected1.opaended -= Selected1_opaended;
                                    Selected1.opaended += Selected1_opaended;

                                    Selected1.Flip(600);

                                    Data.s4et += 1;

                                    infoupdate();

                                }
                                else if (Selected0.Range == e.Card.Range)
                                {
                                    Data.stop = 1;
                                    Selected0.Marker = null;
                                    Selected0.opaended -= Selected1_opaended;
                                    Selected0.opaended += Selected1_opaended;
                                    Selected0.Flip(600);
                                    Data.s4et += 3;

                                    infoupdate();
                                    Selected0 = e.Card;
                                    Selected0.Marker = marker;
                                    Selected1 = null;

                                }


                            }
                        }
                    break;
                case CardAction.DTap:
                    break;
                default: return;

            }
            
        }
		void Selected1_opaended(object sender, object any)
		{
            Data.stop = 0;
			chk ();
		}
        void chk()
        {
            int n = chkend();
            if (n == 1)
            {
                Data.stop = 0;
                undo.Clear();
                if (n == 1)
                {
                    int bonus = 100000 - Data.s4et * Data.time;

                    if (bonus < 0) bonus = 0;
                    Data.s4et = bonus;
                    dm(BoardState.Win);
                    return;
                }
                else
                if (n == -1)
                {
                    StopTimer();
                    dm(BoardState.None,mUtils.Res.ByName("YOULOST"));
                }
            }
        }
		void size(int w, int h)
		{
			_w = w;
			_h = h;
			if (deck != null)
				resize();
		}
        void resize()
        {
            var w = _w;
            var h = _h;

            if (w == 0 || h == 0 || allow == false || Data.ggd.basecard == 0) return;

            int r = Data.ggd.ca;
            int c = Data.ggd.basecard;

            int i0 = Card.shfromw((int)((w / c) * 0.8));
            while (i0 * r >= h) i0--;
            Cards._cw = Card.swfromh(i0);
            Cards._ch = i0;
            ChkCardSize();

            dy = h;

            deck.Size(w, h);
           
        }
    }
}
