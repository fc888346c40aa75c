using System;
using System.IO;
using Android.Widget;
using System.Linq;
using Android.Views.Animations;
using Android.Views;
using Android.Runtime;
using Android.Media;
using mUtils;
using Android.Content;
using Android.Graphics;

namespace fenmevan
{
    public class MEMBoard : CGameEngine
    {
        public override void Dispose()
        {
		}
        RowLayout main;

        DeckMEM[] desk;
        Card f1, f2;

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
                for (int i = 0; i < 4; i++)
                    desk[i].Update();
        }

        public override bool ForMove(Card c)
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
                Card.HiddenRange = 0;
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
            var cg = new CColGen();
            Data.time = 0;
            Data.User1 = 0;
            Data.stop = 0;
            Data.bonus = 0;
            Data.setggd();
            undo.Clear();
			dm(BoardState.Undo);
            StopTimer();
			mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            Card.HiddenRange = 0;
            if(Data.ggd.cards!=null)
            cg.ranges = Data.ggd.cards;
            cg.suits = Data.ggd.suits;
            if (Data.ggd.draw == 0)
                cg.From = 0;
            else
                cg.From = 1;
            cg.Generate(regenerate);

            for (int i = 0; i < 4; i++)
                desk[i].clear(false);
            if (Data.ggd.basecard > 0)
                for (int i = 0; i < 4; i++)
                    desk[i].Add(cg.GetRange(Data.ggd.basecard));
            while (cg.Count > 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    var t = cg.Get();
                    t.Back = true;
                    desk[i].Add(t);
                }
            }
            infoupdate();
            resize();
			dm (BoardState.SpecialButton);
            dm (BoardState.UnProgress);
        }

		public MEMBoard(RelativeLayout cnv) : base(cnv)
		{
			int i = 0;
            main = new RowLayout(Card._Activity);
            desk = new DeckMEM[4];
            

            canva.AddView(main);
            for (i = 0; i < 4; i++)
            {
                desk[i] = new DeckMEM();
                desk[i].Active = true;
                desk[i].DropZone = false;
                main.AddView(desk[i].sp);
                desk[i].cHandler += new Cards.CardHandler(my_cHandler);
            }
			Stat.Load();
		}

        private Card Target(Card c)
        {
            if (c.Range != Card.HiddenRange)
            {
                for(int i = 0; i < desk.Count(); i++)
                    for(int j = 0; j < desk[i].Count; j++)
                    {
                        if (desk[i][j].Back == false)
                            if (c.Equals(desk[i][j]) == false)
                                if(desk[i][j].Range != Card.HiddenRange)
                                    return desk[i][j];
                    }
                return c;
            }
            return null;
        }

        void my_cHandler(object sender, DeckArgs e)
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
                case CardAction.Tap:
                    {
                        var c = Target(e.Card);
                        if (c != null)
                        {
                            makeundo();
                            if (c.Equals(e.Card))
                            {
                            Data.stop = 1;
                                e.Card.Flip(300);
                            Card._Handler.PostDelayed(()=>{
                                Data.stop = 0;
                                Data.User1 = 0;

                                if (chkend())
                                {
                                    dm(BoardState.Win);
                                }}, 350);

                            }
                            else if (c.Range == e.Card.Range)
                            {
                            Data.stop = 1;
                            c.Back = false;
                            f1 = c;
                            f2 = e.Card;
                            e.Card.Flip(300);
                            mSound.PlayEffect("/Sound/info.mp3");
                                Card._Handler.PostDelayed(() =>
                                {
                                f1.Range=Card.HiddenRange;
                                f2.Range = Card.HiddenRange;
                                Data.stop = 0;
                                Data.User1 = 0;
                                Score(10);
                                if (chkend())
                                    {
                                        dm(BoardState.Win);
                                    }
                                }, 350);

                            }
                            else
                            {
                                Data.stop = 1;
                                e.Card.Flip(300);
                                c.Flip(300);
                                Card._Handler.PostDelayed(() =>
                                {
                                    Data.stop = 0;
                                    Data.User1 = 0;
                                    if (chkend())
                                    {
                                        dm(BoardState.Win);
                                    }
                                }, 350);
                            Score(-1);
                            }
                            
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        private bool chkend()
        {
            for(int i = 0; i < desk.Count(); i++)
            {
                var e = desk[i];
                for(int j = 0; j < e.Count; j++)
                {
                    if (e[j].Range > 0)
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

        private int Width, Height;

        public void Size(int w, int h)
        {
                Width = w;
                Height = h;
                resize();   
        }

        private void resize()
        {
            if (Width < 0)
                return;
            int cc = Data.ggd.ca;
            int w = Width / cc - 1;
            int h = (int)(w * 1.2 + 2);          
            for (int s = 0; s < 2; s++)
            {
                if (Height < Width)
                {
                    while ((h + 4) * 4 >= Height)
                        h--;
                    w = Card.swfromh(h);
                    while ((w + 2) * cc >= Width)
                        w--;
                    h = Card.shfromw(w);
                }
                else
                {
                    while ((w + 2) * cc >= Width)
                        w--;
                    h = Card.shfromw(w);
                    while ((h + 4) * 4 >= Height)
                        h--;
                    w = Card.swfromh(h);
                }
            }
            Cards._ch = h;
            Cards._cw = w;
            int top = (Height - (h + 2) * 4)/2;
            main.SetWH(Width,Height);
            main.SetPadding(0, top>0?top:0, 0, 0);
            for (int i = 0; i < 4; i++)
                desk[i].Size(Width,h);
        }

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            Size(e.Right - e.Left, e.Bottom - e.Top);
        }
    }
}
