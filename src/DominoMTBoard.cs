using System.IO;
using System.Linq;

namespace fenmevan
{
    using mUtils;

    public class DominoMTBoard : CGameEngine
    {
        readonly RowLayout main;
        DominoDeckMT[] desk;
        Domino mcurrent, mtarget;
        int tmpr, tmps;
        int mainWidth, mainHeight;
        int NumRows=7;

        public override void Dispose()
        {
        }
        public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
        {
            Size(e.Right - e.Left, e.Bottom - e.Top);
        }
        void makeundo()
        {
            MemoryStream m = new MemoryStream();
            SaveStateToStream(m, true);
            undo.Add(new UndoItem(m));
            dm(BoardState.Undo);
        }
        public override void autofinishStart()
        {
        }
        void Score(int s)
        {
            Data.s4et += s;
            infoupdate();
        }

        public override void TimerProc()
        {
            Data.time++;
            if (Data.score == 1 && Data.time % 2 == 0 && Data.s4et - 20 >= 0)
            {
                Data.s4et -= 20;
            }
            infoupdate();
        }
        public override bool ForMove(Domino c)
        {
            return false;
        }
        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != BoardStates.idle)
            {
                return false;
            }
            Data.ToStream(stream);

            int i;
            byte[] b;
            for (i = 0; i < NumRows; i++)
            {
                b = new byte[] { 0xd3, 0xd3, 0xd3, (byte)i };
                desk[i].SaveToStream(b, stream);
            }
            if (!isundo)
            {
                undo.Save();
            }

            return true;
        }
        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
            {
                return false;
            }

            if (Data.FromBytes(array))
            {
                makecolumns();

                for (int i = 0; i < NumRows; i++)
                {
                    byte[] b = new byte[] { 0xd3, 0xd3, 0xd3, (byte)i };
                    desk[i].clear(false);
                    desk[i].FromBytes(b, array);
                }

                if (!isundo)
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
            if (chkend())
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }
        }
        bool chkend()
        {
            int r = NumRows - 1;
            for (int j = 0; j < NumRows - 1; j++)
            {
                int count = desk[j].Count;
                if (Data.User1 == 2 && j >= NumRows - 3)
                {
                    count--;
                }
                if (Data.User1 == 1 && j >= NumRows - 2)
                {
                    count--;
                }
                for (int i = 0; i < count; i++)
                {
                    if (RS(desk[j][i], r) != i)
                    {
                        return false;
                    }
                }
                r--;
            }
            return true;
        }
        public override void newgame(bool restart = false)
        {
            var d = new DColGen();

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
            d.Decs = Data.ggd.numdeck + 1;

            d.Generate(restart);
            makecolumns();
            int i, j = NumRows;
            while (d.Count > 0)
            {
                for (i = 0; i < j; i++)
                {
                    var c = d.Get();
                    if (c.BOTTOM == 0 && c.TOP == 0)
                    {
                        c.set(Domino.HiddenRange, Domino.HiddenRange);
                    }
                    desk[i].Add(c);
                }
                j--;
            }
            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        void Deselect()
        {
            for (int i = 0; i < NumRows; i++)
            {
                desk[i].Deselect();
            }
        }
        void makecolumns()
        {

            int i = 0;
            NumRows = 7;

            main.RemoveAllViews();
            if (desk != null)
            {
                for (i = 0; i < desk.Count(); i++)
                {
                    if (desk[i] != null)
                    {
                        desk[i].cHandler -= my_cHandler;
                        desk[i].clear(true);
                    }
                }
            }
            desk = new DominoDeckMT[NumRows];
            for (i = 0; i < NumRows + 1; i++)
            {
                for (i = 0; i < NumRows; i++)
                {
                    desk[i] = new DominoDeckMT
                    {
                        Active = true
                    };
                    desk[i].sp.CenterHorizontal = false;
                    main.AddView(desk[i].sp);
                    desk[i].cHandler += my_cHandler;
                    desk[i].RowPos = NumRows - i - 1;
                }
            }
        }
        public DominoMTBoard(Android.Widget.RelativeLayout cnv) : base(cnv)
        {
            main = new RowLayout(Card._Activity);
            main.horizontalSpacing = 0;
            main.verticalSpacing = 0;
            canva.AddView(main);

            mUtils.Stat.Load();
        }

        static int RS(Domino c, int rs)
        {
            if (c.BOTTOM == rs)
            {
                return c.TOP;
            }
            if (c.TOP == rs)
            {
                return c.BOTTOM;
            }
            return -1;
        }

        Domino Target(Domino c)
        {
            switch (Data.mode)
            {
                case Games.DOMKLONDIKE: return TargetKlondike(c);
                case Games.DOMYUKON: return TargetYukon(c);
                default: return null;
            }
        }
        Domino TargetKlondike(Domino c)
        {
            if (c.BOTTOM != Domino.HiddenRange)
            {
                for (int j = 0; j < NumRows; j++)
                {
                    for (int i = 0; i < desk[j].Count; i++)
                    {
                        if (desk[j][i].BOTTOM == Domino.HiddenRange)
                        {
                            if (j == 0)
                            {
                                int i2 = RS(c, NumRows - 1);
                                if (i2 >= 0 && i2 == i)
                                {
                                    return desk[j][i];
                                }
                            }
                            else if (desk[j - 1][i].BOTTOM != Domino.HiddenRange && desk[j - 1][i].BOTTOM + desk[j - 1][i].TOP == c.BOTTOM + c.TOP + 1)
                            {
                                return desk[j][i];
                            }
                        }
                    }
                }
            }
            return null;
        }
        Domino TargetYukon(Domino c)
        {
            if (c.BOTTOM != Domino.HiddenRange)
            {
                for (int j = 0; j < NumRows; j++)
                {
                    for (int i = 0; i < desk[j].Count; i++)
                    {
                        if (desk[j][i].BOTTOM == Domino.HiddenRange)
                        {
                            if (j == 0)
                            {
                                int i2 = RS(c, NumRows - 1);
                                if (i2 >= 0 && i2 == i)
                                {
                                    return desk[j][i];
                                }
                            }
                            else if (desk[j - 1][i].BOTTOM != Domino.HiddenRange)
                            {
                                if ((desk[j - 1][i].BOTTOM == c.BOTTOM && desk[j - 1][i].TOP == c.TOP + 1)
                                || (desk[j - 1][i].TOP == c.TOP && desk[j - 1][i].BOTTOM == c.BOTTOM + 1)
                                || (desk[j - 1][i].BOTTOM == c.TOP && desk[j - 1][i].TOP == c.BOTTOM + 1)
                                || (desk[j - 1][i].TOP == c.BOTTOM && desk[j - 1][i].BOTTOM == c.TOP + 1))
                                {
                                    return desk[j][i];
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        private void my_cHandler(object sender, DominosArgs e)
        {
            if (Data.stop > 0)
            {
                return;
            }
            if (Data.state != BoardStates.idle)
            {
                return;
            }
            if (Data.time == 0)
            {
                StartTimer();
            }
            switch (e.Action)
            {
                case DominoAction.Tap:
                    var tap = Target(e.Card);
                    if (tap != null)
                    {
                        e.Card.active = false;
                        mUtils.mSound.PlayEffect("/DSound/Move.mp3");
                        makeundo();
                        Data.state = 10;
                        Data.stop = 1;
                        mcurrent = e.Card;
                        mtarget = tap;

                        tmps = mcurrent.TOP;
                        tmpr = mcurrent.BOTTOM;
                        mcurrent.set(mtarget.TOP, mtarget.BOTTOM);
                        fakedominomove(
                            mcurrent.getRelativeLeft(canva),
                            mcurrent.getRelativeTop(canva),
                            mtarget.getRelativeLeft(canva),
                            mtarget.getRelativeTop(canva),
                            250,
                            new Domino(tmps, tmpr)
                        );
                       
                        Card._Handler.PostDelayed(() =>
                        {
                            fakedominoremove();
                            mtarget.BOTTOM = tmpr;
                            mtarget.TOP = tmps;
                            mtarget.active = true;
                            mtarget.Alpha = 1.0f;
                            if (RS(mtarget, (mtarget.pd as DominoDeckMT).RowPos) == mtarget.posY)
                            {
                                Score(1000);
                            }
                            Deselect();
                            Data.state = BoardStates.idle;
                            Data.stop = 0;
                            chk();
                        }, 350);
                    }
                    break;
                case DominoAction.DTap:
                    if (Data.User1 == 0 && RS(e.Card, 1) == 1)
                    {
                        mUtils.mSound.PlayEffect("/DSound/removepair.mp3");
                        e.Card.set(Domino.HiddenRange, Domino.HiddenRange);
                        Score(-2000);
                        Data.User1++;
                    }
                    else if (Data.User1 == 1 && RS(e.Card, 2) == 2)
                    {
                        mUtils.mSound.PlayEffect("/DSound/removepair.mp3");
                        e.Card.set(Domino.HiddenRange, Domino.HiddenRange);
                        Score(-5000);
                        Data.User1++;
                    }
                    break;
            }
        }
        public override void DealNext()
        {
            Data.stop = 0;
        }
        public override void DealGolf()
        {
        }
        public void Size(int w, int h)
        {
 
            mainWidth = w;
            mainHeight = h;
            resize();
        }
        public override void Update()
        {
            for (int i = 0; i < desk?.Count(); i++)
            {
                desk[i]?.Update();
            }
            resize();
        }
        public void resize()
        {
            if ((mainWidth != 0) && (Data.ggd.ca > 0))
            {

                int maxcolumns = Data.ggd.ca;
                int cardw = mainWidth / maxcolumns - 1;
                int cardh = (int)(cardw * 1.2 + 2);
                int top = 0; // вычисляем отступ top
                int left = 0; // вычисляем отступ left

                for (int to = 0; to < 2; to++) // второй проход для более точного вычисления
                {
                    if (mainHeight < mainWidth)
                    {
                        while ((cardh + 4) * NumRows >= mainHeight)
                        {
                            cardh--;
                            cardw = Domino.wh(cardh);
                        }
                        while ((cardw + 2) * maxcolumns >= mainWidth)
                        {
                            cardw--;
                            cardh = Domino.hw(cardw);
                        }
                    }
                    else
                    {
                        while ((cardw + 2) * maxcolumns >= mainWidth)
                        {
                            cardw--;
                            cardh = Domino.hw(cardw);
                        }
                        while ((cardh + 4) * NumRows >= mainHeight)
                        {
                            cardh--;
                            cardw = Domino.wh(cardh);
                        }
                    }
                }
                top = (mainHeight - (cardh + 4) * NumRows) / 2;
                left = (mainWidth - (cardw + 2) * maxcolumns) / 2;

                Dominos._cw = cardw;
                Dominos._ch = cardh;

                main.SetWH(mainWidth - left * 2, mainHeight - top);
                main.SetXY(left, top);

                for (int i = 0; i < NumRows; i++)
                {
                    desk[i].Size((cardw + 2) * maxcolumns, cardh - 1);
                }
            }
        }
    }
}
