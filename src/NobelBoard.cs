using System;
using System.Collections.Generic;

using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Opengl;

using System.Linq;
using System.IO;

using Java.Util.Concurrent;
using mUtils;


namespace fenmevan
{
    public class NobelBoard : CGameEngine
    {
        private LinearLayout main;

        NobelDeck work;
        DominoDeckW deck;

        int mainWidth;
        int mainHeight;

        public override void Dispose()
        {

        }

        public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
        {
            Size(e.Right -e.Left, e.Bottom - e.Top);
        }


        public NobelBoard(Android.Widget.RelativeLayout cnv) : base(cnv)
        {
            main = new LinearLayout(Card._Activity);
            canva.AddView(main);

            mUtils.Stat.Load();
        }

        public int[][] layout = new int[][]
        {
            new int[] { 0, 1, 2, 102, 0, 0 },
            new int[] { 0, 101, 0, 3, 4, 104 },
            new int[] { 5, 6, 106, 103, 0, 7 },
            new int[] { 105, 0, 8, 9, 109, 107 },
            new int[] { 10, 110, 108, 0, 11, 0 },
            new int[] { 0, 0, 12, 112, 111, 0 }
        };

        struct pit
        {
            public int pos;
            public int level;

            public pit(int n)
            {
                if(n > 100)
                {
                    level = 1;
                    pos = n - 100;
                }
                else
                {
                    level = 0;
                    pos = n;
                }
            }
        }

        private bool CanMove(Domino d, Domino to)
        {
            var lvl0 = Nei(to.posY, 0);
            var lvl1 = Nei(to.posY, 1);

            int i = 0;
           
            for (i = 0; i < lvl0.Count; i++)
            {
                var c = work[lvl0[i].pos - 1];

                if(c.TOP != Domino.HiddenRange)
                {
                    if(d.TOP != (lvl0[i].level == 0 ? c.TOP : c.BOTTOM))
                    {
                        return false;
                    }
                }
            }

            for (i = 0; i < lvl1.Count; i++)
            {
                var c = work[lvl1[i].pos -1];

                if(c.TOP != Domino.HiddenRange)
                {
                    if (d.BOTTOM != (lvl1[i].level == 0 ? c.TOP : c.BOTTOM))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        void my_cHandler(object sender, DominosArgs e)
        {
            if (Data.stop > 0)
                return;

            if (Data.state != 0)
                return;

            if (Data.time == 0)
                StartTimer();

            dm(BoardState.ClearMsg);

            switch (e.Action)
            {
                case DominoAction.Tap:
                  
                    if(e.Card.posY == Data.User1 && sender is NobelDeck)
                    {
                        dm(BoardState.None, mUtils.Res.ByName("CANNOTMOVE"));

                        return;
                    }

                    var sel = Selected();

                    if(sel != null)
                    {
                        if(sel.Equals(e.Card))
                        {
                            Deselect();
                            return;
                        }
                        else
                        {
                            if(sel.pd.Equals(e.Card.pd) && e.Card.TOP != Domino.HiddenRange)
                            {
                                Deselect();
                                e.Card.Select();
                                return;
                            }
                            else
                            {
                                if(sel.pd is DominoDeckW && e.Card.pd is NobelDeck)
                                {
                                    if(e.Card.TOP == Domino.HiddenRange)
                                    {
                                        if(CanMove(sel, e.Card))
                                        {
                                            e.Card.set(sel.TOP, sel.BOTTOM);
                                            sel.set(Domino.HiddenRange, Domino.HiddenRange);
                                            Deselect();
                                            Score(100);
                                        }
                                        else
                                        {
                                            dm(BoardState.None, mUtils.Res.ByName("CANNOTMOVE2"));
                                        }
                                    }
                                    else
                                    {
                                        Deselect();
                                        e.Card.Select();
                                        return;
                                    }
                                }
                                
                                if (e.Card.pd is DominoDeckW && sel.pd is NobelDeck )
                                {
                                    if(e.Card.TOP == Domino.HiddenRange)
                                    {
                                        e.Card.set(sel.TOP, sel.BOTTOM);
                                        sel.set(Domino.HiddenRange, Domino.HiddenRange);
                                        Deselect();
                                        Score(-100);
                                    }
                                    else
                                    {
                                        Deselect();
                                        e.Card.Select();
                                        return;
                                    }
                                }
                            }
                                
                        }
                    }
                    else
                    {
                        if(e.Card.TOP != Domino.HiddenRange)
                        {
                            Deselect();
                            e.Card.Select();
                        }
                    }


                    break;

                case DominoAction.DTap:

                    break;
            }

            chk();
        }


        void Score(int s)
        {
            Data.s4et += s;
            infoupdate();
        }
     
        public override void TimerProc()
        {
            Data.time++;

            if (Data.score == 1 && Data.time % 2 == 0)
            {
                if (Data.s4et - 60 >= 0)
                    Data.s4et -= 60;
            }

            infoupdate();
        }


        public override void DealNext()
        {

        }

        public override void DealGolf()
        {
           
        }

        public override bool ForMove(Domino c)
        {
            return false;
        }

        public override void autofinishStart()
        {

        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {

            if (Data.state != 0)
                return false;

            Data.ToStream(stream);

            var n = new byte[] { 211, 211, 211, 0 };
            work.SaveToStream(n, stream);

            n = new byte[] { 211, 211, 211, 1 };
            deck.SaveToStream(n, stream);

            if (!isundo)
            {
                undo.Save();
            }

            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
                return false;

            if (Data.FromBytes(array))
            {
                makecolumns();

               var  n = new byte[] { 211, 211, 211, 0 };
                work.FromBytes(n, array);

                n = new byte[] { 211, 211, 211, 1 };
                deck.FromBytes(n, array);

                if(!isundo)
                {
                    undo.Load();
                }

                dm(BoardState.Undo);

                StartTimer();

                resize();


                return true;
            }



            return false;
        }

        void chk()
        {
            if(chkend())
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }
        }

        bool chkend()
        {
            return work.Get(Domino.HiddenRange, Domino.HiddenRange) == null;
        }

        List<pit> Nei(int pos, int level, bool all = true)
        {
            List<pit> list = new List<pit>();

            int i = 0, j = 0;


            int q = level == 0 ? pos  + 1 : (100 + pos ) + 1 ;

            int m;

            int idxi = -1, idxj = -1;

            for (i = 0; i < 6; i++)
            {
                for (j = 0; j < 6; j++)
                {
                    if (layout[i][j] == q)
                    {
                        idxj = j;
                        idxi = i;
                        goto stop;
                    }
                }
            }


            stop:

            if (idxj != -1)
            {
                if (idxi > 0)
                {
                    m = layout[idxi - 1][idxj];

                    if (m > 0 && m != pos + 1)
                    {
                        list.Add(new pit(m));
                    }

                }

                if (idxi < 5)
                {
                    m = layout[idxi + 1][idxj];

                    if (m > 0 && m != pos + 1)
                    {
                        list.Add(new pit(m));
                    }
                }


                if (idxj > 0)
                {
                    m = layout[idxi][idxj - 1];

                    if (m > 0 && m != pos + 1)
                    {
                        list.Add(new pit(m));
                    }

                }

                if (idxj < 5)
                {
                    m = layout[idxi][idxj + 1];


                    if (m > 0 && m != pos + 1)
                    {
                        list.Add(new pit(m));
                    }
                }
            }

            return list;
        }

        void Deselect()
        {
            work.DeselectAll();
            deck.DeselectAll();
        }

        Domino Selected()
        {
            var d = work.FirstSelected();

            if (d == null)
                d = deck.FirstSelected();

            return d!= null ? d : null;
        }

        public override void newgame(bool restart = false)
        {
            var gen = new DColGen();

            Data.reset = 0;
            Data.bonus = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.bonus = 0;

            Data.User1 = 0;

            Data.s4et = 0;

            Data.setggd();

            undo.Clear();
            dm(BoardState.Undo);

            StopTimer();

            mUtils.mSound.PlayEffect("/DSound/Shuffle.mp3");

            makecolumns();

            gen.Decs = Data.ggd.numdeck + 1;


            gen.type = 1;

            Domino d;

            var g = true;

            while (g)
            {
                gen.Generate(false);
                int bot = 0;

                d = gen.Get();

                if(d != null)
                {
                    bot = d.BOTTOM;
                    work[2].set(d.TOP, d.BOTTOM);
                    d = gen.GetBottom(d.TOP);
                }

                if (d == null)
                    continue;

                work[1].set(d.TOP, d.BOTTOM);
                d = gen.GetTop(d.TOP);

                if (d == null)
                    continue;

                work[0].set(d.TOP, d.BOTTOM);
                d = gen.Get(d.BOTTOM, bot);

                if (d == null)
                    continue;

                work[5].set(d.TOP, d.BOTTOM);
                d = gen.GetTop(bot);

                if (d == null)
                    continue;

                work[8].set(d.TOP, d.BOTTOM);
                d = gen.GetBottom(d.BOTTOM);

                if (d == null)
                    continue;

                work[6].set(d.TOP, d.BOTTOM);
                d = gen.Get(work[2].TOP, d.TOP);

                if (d == null)
                    continue;

                work[3].set(d.TOP, d.BOTTOM);
                d = gen.GetTop(bot);

                if (d == null)
                    continue;

                work[7].set(d.TOP, d.BOTTOM);
                d = gen.GetTop(d.BOTTOM);

                if (d == null)
                    continue;

                work[11].set(d.TOP, d.BOTTOM);
                d = gen.Get(work[6].BOTTOM, d.BOTTOM);

                if (d == null)
                    continue;

                work[10].set(d.TOP, d.BOTTOM);
                d = gen.GetTop(work[5].TOP);

                if (d == null)
                    continue;


                work[4].set(d.TOP, d.BOTTOM);
                d = gen.Get(work[4].BOTTOM, work[7].BOTTOM);

                if (d == null)
                    continue;

                work[9].set(d.TOP, d.BOTTOM);

                Data.User1 = gen.r.Next(0, 12);

                for (int ex = 0; ex < 12; ex++)
                {
                    if (ex != Data.User1)
                    {
                        d = new Domino(work[ex]);

                        deck.Add(d);

                        work[ex].set(Domino.HiddenRange, Domino.HiddenRange);
                    }
                }

                resize();
                infoupdate();

                g= false;
            }

            dm(BoardState.UnProgress);
        }

        void makecolumns()
        {
            main.RemoveAllViews();

            if (work != null)
            {
                work.cHandler -= my_cHandler;
                work.clear(true);
                work = null;
            }

            if (deck != null)
            {
                deck.cHandler -= my_cHandler;
                deck.clear(true);
                deck = null;
            }


            work = new NobelDeck();
            work.cHandler += my_cHandler;
            main.AddView(work.sp);

            deck = new DominoDeckW();
            deck.Active = true;
            deck.cHandler += my_cHandler;
            main.AddView(deck.cnv);
        }

        public override void Update()
        {
            if(deck != null)
                deck.Update();

            if (work != null)
                work.Update();

            resize();
        }

        public void Size(int w, int h)
        {
            mainWidth = w;
            mainHeight = h;

            resize();

        }
        public void resize()
        {
            int s = 0;

            if (mainWidth == 0 || deck == null) return;

            if(mainWidth > mainHeight)
            {
                s = mainWidth / 2;

                if (s > mainHeight)
                    s = mainHeight;

                main.Orientation = Orientation.Horizontal;
                work.sp.SetGravity(GravityFlags.Center);
            }
            else
            {
                s = mainHeight / 2;

                if (s > mainWidth)
                    s = mainWidth;

                main.Orientation = Orientation.Vertical;
                work.sp.SetGravity(GravityFlags.Center);
            }

            main.SetWH(mainWidth, mainHeight);
            work.Size(s);
            deck.Size(s, s);

        }
    }

}
