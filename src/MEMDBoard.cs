using System;
using System.IO;
using System.Linq;
using Android.Views.Animations;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using Android.Media;
using mUtils;
using Android.Content;

namespace fenmevan
{
    public class MEMDBoard : CGameEngine
    {
        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            Size(e.Right - e.Left, e.Bottom - e.Top);
        }

        public override void Dispose()
        {
		}
        RowLayout main;

        DominoDeckMEM[] desk;
        Domino f1, f2;
        int nub;


        void makeundo()
        {
            MemoryStream ms = new MemoryStream();
            SaveStateToStream(ms, true);
            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }

        public override void autofinishStart()
        {
        }

        private void Score(int s)
		{
            Data.s4et += s;
            infoupdate();
		}

        public override void TimerProc()
		{
			Data.time++;
            Data.User1++;
            if (Data.score == 1 && Data.User1 % Data.ggd.ct == 0)
                Data.s4et -= 2;
            infoupdate();
		}

        public override void Update()
        {
            if (desk != null)
                for (int i = 0; i < desk.Length; i++)
                    desk[i].Update();
            resize();
        }

        public override bool ForMove(Domino c)
        {
            return false;
        }

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0)
				return false;
			Data.ToStream (stream);
			for (int i = 0; i < 4; i++) {
				var name = new byte[] { 211, 211, 211, (byte)i };
				desk[i].SaveToStream (name, stream);
			}
			if (!isundo) undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null)
				return false;
			if (Data.FromBytes (array)) {
				for (int i = 0; i < 4; i++) {
					var name = new byte[]{ 211, 211, 211, (byte)i };
					desk [i].clear(false);
					desk [i].FromBytes (name, array);
				}
				if (!isundo) undo.Load();
				dm (BoardState.Undo);
				resize ();
				StartTimer ();
				return true;
			}
			return false;
		}

        public override void newgame(bool regenerate = false)
        {
            Data.time = 0;
            Data.User1 = 0;
            Data.stop = 0;
            Data.bonus = 0;
            Data.setggd();
            undo.Clear();
			dm(BoardState.Undo);
            StopTimer();
			mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            var cg = new DColGen();
            cg.Decs = Data.ggd.numdeck + 1;
            cg.Generate(regenerate);

            for (int i = 0; i < 4; i++)
                desk[i].clear(false);

            while (cg.Count > 0)
                    for (int i = 0; i < 4; i++)
                    {
                        var t = cg.Get();
                        t.Back = true;
                        desk[i].Add(t);
                    }

            infoupdate();
            resize();
            dm (BoardState.SpecialButton);
            dm (BoardState.UnProgress);
        }

        public MEMDBoard(RelativeLayout cnv) : base(cnv)
        {
            int i = 0;
            main = new RowLayout(Card._Activity);
            desk = new DominoDeckMEM[4];


            canva.AddView(main);
            for (i = 0; i < 4; i++)
            {
                desk[i] = new DominoDeckMEM();
                desk[i].Active = true;
                desk[i].BackActive = true;
                main.AddView(desk[i].sp);
                desk[i].cHandler += new Dominos.DominoHandler(my_cHandler);
            }
			Stat.Load();
		}

        private Domino Target(Domino c)
        {
            if (c.BOTTOM != Domino.HiddenRange)
            {
                for (int i = 0; i < desk.Count(); i++)
                    for (int j = 0; j < desk[i].Count; j++)
                    {
                        if (desk[i][j].Back == false)
                            if (c.Equals(desk[i][j]) == false)
                                if (desk[i][j].BOTTOM != Domino.HiddenRange)
                                    return desk[i][j];
                    }
                return c;
            }
            return null;
        }

        static bool IsPair(Domino c1, Domino c2)
        {
            return c1.TOP + c1.BOTTOM + c2.TOP + c2.BOTTOM == 12;
        }

        void my_cHandler(object sender, DominosArgs e)
        {
			if (Data.stop>0)
                return;
			if (Data.state != 0)
				return;
			if (Data.time == 0)
				StartTimer ();
			var a = e.Action;
            switch (a)
            {
                case DominoAction.Tap:
                    {
                        var c = Target(e.Card);
                        if (c != null)
                        {
                            makeundo();
                            if (c.Equals(e.Card))
                            {
                            Data.stop = 1;
                            nub = 1;
                            e.Card.opaended -= Card_opaended;
                            e.Card.opaended -= Card_opaended2;
                            e.Card.opaended += Card_opaended2;
                                e.Card.Flip(600);
                            }
                            else if (IsPair(c, e.Card))
                            {
                            Data.stop = 1;
                            c.Back = false;
                            f1 = c;
                            f2 = e.Card;
                            e.Card.opaended -= Card_opaended;
                            e.Card.opaended -= Card_opaended2;
                            e.Card.opaended += Card_opaended;
                            e.Card.Flip(600);
                                
                            mSound.PlayEffect("/Sound/info.mp3");
                            }
                            else
                            {
                                Data.stop = 1;
                                nub = 2;
                                e.Card.opaended -= Card_opaended;
                                e.Card.opaended -= Card_opaended2;
                                e.Card.opaended += Card_opaended2;
                                c.opaended -= Card_opaended;
                                c.opaended -= Card_opaended2;
                                c.opaended += Card_opaended2;
                                e.Card.Flip(600);
                                c.Flip(600);
                                Score(-1);
                            }
                            
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        private void Card_opaended2(object sender,object any)
        {
            nub--;
            if (nub == 0)
            {
                Data.stop = 0;
                Data.User1 = 0;
                if (chkend())
                {
                    dm(BoardState.Win);
                }
            }
            
        }

        private void Card_opaended(object sender, object any)
        {
            f1.BOTTOM = Domino.HiddenRange;
            f2.BOTTOM = Domino.HiddenRange;
            Data.stop = 0;
            Data.User1 = 0;
            Score(10);
            if (chkend())
            {
                dm(BoardState.Win);
            }
        }

        private bool chkend()
        {
            for (int i = 0; i < desk.Count(); i++)
            {
                var e = desk[i];
                for (int j = 0; j < e.Count; j++)
                {
                    if (e[j].BOTTOM != Domino.HiddenRange)
                        return false;
                }
            }
            return true;
        }

        public override void DealNext()
        {

        }

        public override void DealGolf()
        {
        }

        int mainWidth;
        int mainHeight;

        public void Size(int w, int h)
        {
            mainWidth = w;
            mainHeight = h;
            resize();
        }

        private void resize()
        {
            if (mainWidth <= 0)
                return;
            if (Data.ggd.ca <= 0)
                return;
            int cc = Data.ggd.ca;
            int w = mainWidth / cc - 1;
            int h = (int)(w * 1.2+2);
            int top = 0, left = 0;
            for (int s = 0; s < 2; s++)
            {
                if (mainHeight < mainWidth)
                {
                    while ((h + 4) * 4 >= mainHeight)
                    {
                        h--;
                        w = Domino.wh(h);
                    }
                    while ((w + 2) * cc >= mainWidth)
                    {
                        w--;
                        h = Domino.hw(w);
                    }
                }
                else
                {
                    while ((w + 2) * cc >= mainWidth)
                    {
                        w--;
                        h = Domino.hw(w);
                    }
                    while ((h + 4) * 4 >= mainHeight)
                    {
                        h--;
                        w = Domino.wh(h);
                    }
                }

            }
            top = (mainHeight - (h * 4) )/2;
            left = (mainWidth - (w+2) * cc) / 2;
            main.SetWH(mainWidth - left, mainHeight - top);
            main.SetXY(left, top);
            Dominos._cw = w;
            Dominos._ch = h;
            for (int i = 0; i < 4; i++)
                desk[i].Size((w + 2) * cc, h-1);
        }
    }
}
