namespace fenmevan
{
  using System;
  using System.IO;
  using System.Linq;
  using System.Threading;
  using System.Timers;
  using Android.App;
  using Android.Content;
  using Android.Content.PM;
  using Android.OS;
  using Android.Runtime;
  using Android.Views;
  using Android.Widget;
  using mUtils;
  using Timer = System.Timers.Timer;
  using Point = Android.Graphics.Point;

    public class SSBoard : CGameEngine {
        public override void OnLayoutChange(View.LayoutChangeEventArgs e) {
            Size(e.Right - e.Left, e.Bottom - e.Top);
        }

        //=============================================
        #region UI

        private RowLayout main;

        #endregion

        //=============================================
        #region data

        private DeckMEM[] desk;
        private int NumRows = 4;
        private BoardCells gamegrid;

        #endregion

        //=============================================
        #region .ctor

        public override void Dispose() {

        }

        public SSBoard(RelativeLayout cnv) : base(cnv) {
            main = new RowLayout(Card._Activity);
            canva.AddView(main);
            Stat.Load();
        }
        #endregion

        //=============================================
        #region undo

        private void makeundo() {
            MemoryStream mstream = new MemoryStream();
            SaveStateToStream(mstream, true);
            undo.Add(new UndoItem(mstream));
            dm(BoardState.Undo);
        }
        #endregion

        public override void autofinishStart() {
        }

        //=============================================
        #region

        private Card Target(Card c) {
            if (c.Range != Card.HiddenRange) {
                for (int i = 0; i < desk.Length; i++) {
                    for (int k = 0; k < desk[i].Count; k++) {

                        if (desk[i][k].IsSelected
                            && !c.Equals(desk[i][k])) {
                            return desk[i][k];
                        }
                    }
                }
                return c;
            }
            return null;
        }

        Card from = null;


        private static bool isSame(Card c, Card j) {

            switch (Data.ggd.basecard) {
                case 0:
                    if (c.Range == j.Range) {
                        return true;
                    }
                    break;
                case 1:
                    if (c.Range == j.Range) {
                        if(c.Range == Card.RangeJ
                            || c.Range == Card.RangeQ 
                            || c.Range == Card.RangeK)
                        {
                            return true;
                        }
                        else if (c.Suit == j.Suit) {
                            return true;
                        }
                    }
                    break;
                case 2://by number and suit
                    if (c.Range == j.Range
                        && c.Suit == j.Suit) {
                        return true;
                    }
                    break;
                case 3:
                    if (c.Suit < 2 && j.Suit > 1) {
                        return false;
                    } 
                    if (c.Suit > 1 && j.Suit < 2) {
                        return false;
                    }                    

                    if (c.Range + j.Range == 13) {
                        return true;
                    }
                    break;
                case 4:
                    if (c.Range + j.Range == 14
                        && c.Suit == j.Suit) {
                        return true;
                    }
                    break;
                case 5:
                    if (Data.RangeNext(c, j, 1, true)
                        || Data.RangeNext(c, j, -1, true)) {
                        return true;
                    }
                    break;
                case 6:
                    if (c.Range + j.Range == 10
                        || c.Range + j.Range == 20) {
                        return true;
                    }
                    break;
            }
            return false;
        }
        #endregion
        //================================================
        #region Interface

        private int Width;
        private int Height;
        

		public void Size(int w, int h) {
            Width = w;
            Height = h;
            resize();
        }

        public override void Update() {
            if (desk != null) {
                for (int c = 0; c < desk.Length; c++) {
                    desk[c].Update();
                }
            }
		}

        public override void TimerProc() {
            Data.time++;
            if (Data.score == 1 && Data.s4et > 0) {
                Data.s4et -= 2;
            }
            if (Data.s4et < 0) {
                Data.s4et = 0;
            }
            infoupdate();
        }


        #endregion

        //===============================================

        public override void SpecialButton() {
            var hint = gamegrid.getHint();
            if (hint != null) {
                gamegrid.Select(hint, true);
                Score(-20);
            } else {
                mUtils.mSound.PlayEffect("/Sound/Lost.mp3");
                Data.show = 1;
                dm(BoardState.SpecialButton);
            }
        }

        public override bool SpecialButtonState() {
            bool res = false;
            Data.spbuttoni = null;
            Data.spbuttont = null;
            Data.show = 0;
            if (Data.ggd.AnyFromWaste == 0) {
                Data.spbuttoni = new string[] { "K", "L" };
                Data.spbuttont = new string[] { Res.ByName("HINT"), Res.ByName("HINT") };
                res = true;
            }
            return res;
        }

        public override bool ForMove(Card c) {
            return false;
        }

        //===========================================
        #region writers_readers

        public override bool SaveStateToStream(System.IO.Stream stream, bool isundo) {
            if (Data.state != 0) return false;
            Data.ToStream(stream);

            for (int i = 0; i < Data.ggd.ca; i++) {
                byte[] b = new byte[]{211,211,211,(byte)i};
                desk[i].SaveToStream(b,stream);
            }

            if (!isundo) {
                undo.Save();
            }

            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false) {
            if (array != null) {
                if (Data.FromBytes(array)) {
                    Card.HiddenRange = 0;
                    makecolumns();
                    for (int i = 0; i < Data.ggd.ca; i++) {
                        byte[] b = new byte[]{211, 211, 211, (byte)i};
                        desk[i].clear(false);
                        desk[i].FromBytes(b, array);
                    }                    
                    gamegrid = new BoardCells(desk, null);
                    gamegrid.load();
                    if (!isundo) {
                        undo.Load();
                    }
                    dm(BoardState.Undo);
                    Data.show = 0;
                    SpecialButtonState();
                    dm(BoardState.SpecialButton);
                    resize();
                    StartTimer();
                    return true;
                }
            }
            return false;
        }
        #endregion

        //================================================
        #region info_

        public int checkstate() {
            int rs = 0;
            for (int i = 0; i < NumRows; i++) {
                rs += desk[i].checkstate();
            }
            return rs;
        }
        #endregion

        #region newgame

        public override void newgame(bool regenerate = false) {
            CColGen blackjack = new CColGen();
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

            if (Data.ggd.cards != null) {
                blackjack.ranges = Data.ggd.cards;
            }
            blackjack.Decs = Data.ggd.numdeck + 1;
            blackjack.suits = Data.ggd.suits;
                        

            if (Data.ggd.draw == 0) {
                blackjack.From = 0;
            }
            else {
                blackjack.From = 1;
            }
            
            blackjack.Generate(regenerate);
            
            makecolumns();



            if (Data.ggd.basecard == 6) {
                for (int i = 0; i < NumRows; i++) {
                    for (int k = 0; k < Data.ggd.ct; k++) {
                        desk[i].Add(blackjack.Get());
                    }
                }
                gamegrid = new BoardCells(desk, blackjack);
                gamegrid.load();
            } else {
                for (int i = 0; i < NumRows; i++) {
                    for (int k = 0; k < Data.ggd.ct; k++) {
                        desk[i].Add(new Card(0, Card.EmptyRange));
                    }
                }          
                gamegrid = new BoardCells(desk, blackjack);
                gamegrid.init();
            }

            infoupdate();
            resize();


            SpecialButtonState();
            dm(BoardState.SpecialButton);

            dm(BoardState.UnProgress);
        }

        private void Deselect() {
            for (int i = 0; i < NumRows; i++) {
                desk[i].Deselect();
            }
        }
        private void Score(int s) {
            Data.s4et += s;
            if (Data.s4et < 0) {
                Data.s4et = 0;
            }
            infoupdate();
        }

        
        #endregion

        #region my_

        private bool chkend() {
			if(Data.ggd.AnyFromWaste == 0){
				for (var i = 0; i < desk.Length; i++) {
					for (int k = 0; k < desk[i].Count; k++) {
						if (desk[i][k].Range > 0) {
							return false;
						}
					}
				}
			}
			else 
			if(Data.ggd.AnyFromWaste == 1){
				int n = 0;
				for (var i = 0; i < desk.Length; i++) {
					for (int k = 0; k < desk[i].Count; k++) {
						if (desk[i][k].Range > 0) {
							n++;
						}
					}
				}
				if(n > 1){
					return false;
				}
			}
            return true;
        }

        private static bool ChkPair(Card c1, Card c2) {
            if (Data.IsColor(c1, c2, false, false)) {
                return false;
            }
            if (Data.RangeNext(c1, c2, 1, true)
                || Data.RangeNext(c1, c2, -1, true)) {
                return true;
            }
            return false;
        }
        private void my_cHandler1(object sender, DeckArgs e) {

            CardAction a = e.Action;

            if (a == CardAction.Tap) {
                Card card1 = e.Card;
                Card card2 = Target(card1);
                if (card2 != null) {
                    if (card2 == card1) {
                        if (card1.IsSelected) {
                            card1.IsSelected = false;
                        }
                        else {
                            card1.IsSelected = true;
                        }
                    }
                    else {

                        if (ChkPair(card1, card2)) {

                            Point p1, p2;
                            var pd1 = card2.pd as DeckMEM;
                            var pd2 = card1.pd as DeckMEM;
                            p1 = new Point(card2.posY + 1, pd1.Num + 1);
                            p2 = new Point(card1.posY + 1, pd2.Num + 1);
                            if (gamegrid.existsPath(p1, p2, Data.ggd.anytoempty)) {

                                mUtils.mSound.PlayEffect("/Sound/removepair.mp3");
                                makeundo();
                                var c1 = new Card(card2);
                                var c2 = new Card(card1);
                                card2.IsSelected = false;
                                gamegrid.clearCell(p1);
                                gamegrid.setCell(p2, c1);

                                Score(10);
                                if (Card.SAnimation) {
                                    from = e.Card;
                                    _fakecard = new Card(c2);
                                    dm(BoardState.DealNext);
                                    return;
                                }
                            }
                        }
                        Deselect();                        
                    }
                }
            }

            if (chkend()) {
                dm(BoardState.Win);
            }
        }


        private void my_cHandler(object sender, DeckArgs e) {

            if (Data.stop > 0) {
                return;
            }
            if (Data.state != 0) {
                return;
            }
            if (Data.time == 0) {
                StartTimer();
            }
            if (Data.ggd.AnyFromWaste == 0) {
                my_cHandler0(sender, e);
            }
			else
			if (Data.ggd.AnyFromWaste == 1) {
				my_cHandler1(sender, e);
			}
		}


        private void my_cHandler0(object sender, DeckArgs e) {

            CardAction a = e.Action;

            if (a == CardAction.Tap) {
                Card card1 = e.Card;
                Card card2 = Target(card1);
                if (card2 != null) {
                    if (card2 == card1) {
                        if (card1.IsSelected) {
                            card1.IsSelected = false;
                        }
                        else {
                            card1.IsSelected = true;
                        }
                    }
                    else {

                        if (isSame(card1, card2)) {

                            Point p1, p2;
                            var pd1 = card2.pd as DeckMEM;
                            var pd2 = card1.pd as DeckMEM;
                            p1 = new Point(card2.posY + 1, pd1.Num + 1);
                            p2 = new Point(card1.posY + 1, pd2.Num + 1);
                            if (gamegrid.existsPath(p1, p2)) {

                                mUtils.mSound.PlayEffect("/Sound/removepair.mp3");
                                makeundo();
                                gamegrid.clearPair(p1, p2);
                                Score(20);
                            }
                        }
                        Deselect();
                    }
                }
            }

            if (chkend()) {
                dm(BoardState.Win);
            }
        }


        public override void DealNext() {
            if (from != null && from.Range != Card.EmptyRange) {
                Data.stop = 1;

                Card _c = from;

                fakecardmove(
                    _c.getRelativeLeft(canva),
                    _c.getRelativeTop(canva)
                    , 0, 0, 200, null);

                Card._Handler.PostDelayed(() => {
                    from = null;
                    fakecardremove();
                    dm(BoardState.DealNext);                   
                }, 350);
            }
            else {
                Data.stop = 0;
                if (chkend()) {
                    dm(BoardState.Win);
                }
            }
        }

        public override void DealGolf() {

        }


        #endregion



        private void makecolumns() {
            int i = 0;
            NumRows = Data.ggd.ca;
            main.RemoveAllViews();
            if (desk != null) {
                for (i = 0; i < desk.Length; i++) {
                    if (desk[i] != null) {
                        desk[i].cHandler -= my_cHandler;
                        desk[i].clear(true);
                    }
                }
            }

            desk = new DeckMEM[NumRows];
            for (i = 0; i < NumRows; i++) {
                desk[i] = new DeckMEM();
                desk[i].Active = true;
                main.AddView(desk[i].sp);
                desk[i].Num = i;
                desk[i].cHandler += my_cHandler;
            }
        }

        private void resize() {

            if (Width > 0) {
                if (Data.ggd.ct > 0) {

                    int numc = Data.ggd.ct;
                    int w = 0;
                    int h = Data.MaxCardWidthW;
                    do {
                        h--;
                        w = Card.swfromh(h);
                    } while (((h + main.verticalSpacing) * NumRows >= Height) || ((w + main.horizontalSpacing) * numc >= Width));

                    Cards._cw = w;
                    Cards._ch = h;

                    ChkCardSize();


                    main.SetWH(Width, Height);
                    main.SetXY(0, 0);

                    for (int i = 0; i < NumRows; i++) {
                        desk[i].Size(Width, h);
                    }
                }
            }
        }
    }
}
