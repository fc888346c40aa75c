using Android.Graphics;
using Android.Views;
using System;
using System.IO;
using System.Linq;
using mUtils;

namespace fenmevan
{
    public class LMBoard : CGameEngine
    {
        private RowLayout main;
        private DeckMT[] desk;

        private Card mcurrent = null;
        private Card mtarget = null;

        private int mainWidth;
        private int mainHeight;
        private int NumRows = 4;
        public LMBoard(Android.Widget.RelativeLayout cnv):base(cnv)
        {
            #region *** INIT ***
            main = new RowLayout(Card._Activity);
            canva.AddView(main);
            Card.DisableMode = 1;
            mUtils.Stat.Load();            
            #endregion
        }
        public override void OnLayoutChange (View.LayoutChangeEventArgs e)
		{
			Size(e.Right - e.Left,e.Bottom - e.Top);
		}
        public override void Dispose()
        {

        }
        private void makeundo()
        {
            MemoryStream undostate = new MemoryStream();
            SaveStateToStream(undostate, true);
            undo.Add(new UndoItem(undostate));
            dm(BoardState.Undo);
        }
        public override void autofinishStart()
        {
        }
        private static bool IsNei(Card c1, Card c2)
        {
            DeckMT d1 = c1.pd as DeckMT;
            DeckMT d2 = c2.pd as DeckMT;
            int t1 = d1.U0 - 1;
            int t2 = d2.U0 - 1;
            int c = c1.posY;
            int c2_ = c2.posY;
            if(Data.ggd.xaoc == 1)
            {
                if(Math.Abs(t1-t2) <= 1 && Math.Abs(c - c2_) <= 1) return true;
            }
            else
            {
                if(t1 == t2 || c == c2_)
                {
                    if(Math.Abs(t1 - t2) <= 1 && Math.Abs(c - c2_) <= 1) return true;
                }
            }
            return false;
        }
        private Card TargetCard(Card c, bool all = true)
        {
            for (int i = 0; i < desk[0].Count; i++)
            {
                Card c1 = desk[0][i];
                if ((c1.Range == 0 && c.Range == Data.FirstRange) ||
                    Data.NextRange(c1.Range) == c.Range)
                {
                    if (c1.Suit == c.Suit)
                    {
                        return c1;
                    }
                }
            }
            for (int i = 0; (i < desk[5].Count) && all; i++)
            {
                Card c1 = desk[5][i];
                if (c1.Range == 0)
                {
                    return c1;
                }
            }
            return null;
        }
        public override void Update()
        {
            if (desk != null)
            {
                for (int r = 0; r < NumRows; r++)
                {
                    desk[r].Update();
                }
            }
        }
        public override bool ForMove(Card c)
        {
            DeckMT d = c.pd as DeckMT;
            if (d.U0 > 0 && d.U0 < 5 && c.Range > 0)
            {
                Deselect();
                return true;
            }
            return false;
        }
        public override bool IsTarget(Card c, Cards d)
        {
            return false;
        }
        public override bool IsTarget(Card c, Card d)
        {
            if(d.Range > 0)
            {
                if (IsNei(c, d)) return true;
            }
            return false;
        }
        public Card Target(Android.Graphics.Point p, Card e)
        {
            Android.Graphics.Rect r = new Android.Graphics.Rect(p.X, p.Y,
                p.X + Cards._cw, p.Y + Cards._ch);
            for (int x = 1; x < NumRows - 1; x++)
            {
                for (int i = 0; i < desk[x].Count(); i++)
                {
                    if (desk[x][i].Range > 0 && !e.Equals(desk[x][i]) &&
                        mUtils.mRect.IsIntersectRect(mUtils.mRect.RectFromElement(desk[x][i], canva), r))
                    {
                        return desk[x][i];
                    }
                }
            }
            return null;
        }
        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
            {
                return false;
            }
            Data.ToStream(stream);
            for (int i = 0; i < NumRows; i++)
            {
                byte[] b = new byte[] { 211, 211, 211, (byte)i };
                desk[i].SaveToStream(b, stream);
            }
            if (!isundo) undo.Save();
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
                Card.HiddenRange = 0;
                makecolumns();
                for (int i = 0; i < NumRows; i++)
                {
                    byte[] b = new byte[] { 211, 211, 211, (byte)i };
                    desk[i].clear(false);
                    desk[i].FromBytes(b, array);
                }
                if (!isundo) undo.Load();
                dm(BoardState.Undo);
                Data.show = 0;
                dm(BoardState.SpecialButton);
                StartTimer();
                resize();
                return true;
            }
            return false;
        }
        private void Score(int s)
        {
            Data.s4et += s;
            if(Data.s4et < 0)
            {
                Data.s4et = 0;
            }
            infoupdate();
        }
        public override void TimerProc()
        {
            Data.time++;
            if (Data.score == 1 && Data.time % 2 == 0)
            {
                if ((Data.s4et - 20) >= 0)
                {
                    Score(-20);
                }
                else
                {
                    infoupdate();
                }
            }
            else
            {
                infoupdate();
            }
        }
        public void Size(int w, int h)
        {
            mainWidth = w;
            mainHeight = h;
            resize();
        }
        private bool checkstate()
        {
            int count = 0;
            for (int j = 1; j < NumRows - 1; j++)
            {
                for (int i = 0; i < desk[j].Count; i++)
                {
                    if(desk[j][i].Range > 0)
                    {
                        count++;
                    }
                    if(count > 1) return false;
                }
            }
            for (int i = 0; i < desk[5].Count; i++)
            {
                if (desk[5][i].Range > 0)
                {
                    return false;
                }
            }
            return true;
        }
        private void chkend()
        {
            if(checkstate())
            {
                dm(BoardState.Win);
            }
        }
        public override void newgame(bool regenerate = false)
        {
            CColGen g = new CColGen();
            #region RESET STATS
            Data.reset = 0;
            Data.bonus = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.bonus = 0;
            Data.s4et = 0;
            #endregion
            Data.setggd();
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3"); 
            Data.redeal2 = 4 - Data.ggd.redeal;
            Data.show = 0;
            Card.HiddenRange = 0;
            if (Data.ggd.cards != null)
                g.ranges = Data.ggd.cards;
            if (Data.ggd.suits != null)
                g.suits = Data.ggd.suits;
            g.From = 1;
            g.Decs = 1;
            g.Generate(regenerate);
            makecolumns();
            while (g.Count > 0)
            {
                for (int i = 1; i < NumRows - 1; i++)
                {
                    desk[i].Add(g.Get());
                }
            }
            for (int j = 0; j < 4; j++)
            {
                desk[0].Add(new Card(j,0));
                desk[5].Add(new Card(0,0));
            }

            Data.User2 = g.r.Next(0, int.MaxValue - 10);
            resize();
            infoupdate();
            dm(BoardState.SpecialButton);
            dm(BoardState.UnProgress);
        }
        private void Select(Card c)
        {
            for (int d = 1; d < NumRows - 1; d++)
            {
                desk[d].Deselect();
            }
            c.Select();
        }
        private Card Selected()
        {
            Card c = null;
            for (int d = 1; d < NumRows - 1; d++)
            {
                c = desk[d].FirstSelected();
                if (c != null) break;
            }
            return c;
        }
        private void Deselect()
        {
            for (int d = 0; d < NumRows; d++)
            {
                desk[d].Deselect();
            }
        }
        private void my_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop > 0)
            {
                return;
            }
            if (Data.state != 0)
            {
                return;
            }
            if (Data.time == 0)
            {
                StartTimer();
            }
            mtarget = null;
            mcurrent = null;
            DeckMT d = (DeckMT)e.Card.pd;
            if (d.U0 < 1)
                return;
            if (e.Card.Range == 0)
                return;
            if (d.U0 > 4)
            {
                Card c = TargetCard(e.Card, false);
                if (c != null)
                {
                    if (!Card.SAnimation)
                    {
                        makeundo();
                        c.set(e.Card.Suit, e.Card.Range);
                        e.Card.set(0, 0);
                        Score(50);
                        Deselect();
                        chkend();
                    }
                    else
                    {
                        makeundo();
                        c.set(e.Card.Suit, e.Card.Range);
                        c.Disabled = true;
                        Score(50);
                        e.Card.set(0, 0);
                        mtarget = c;
                        mcurrent = e.Card;
                        Deselect();
                        dm(BoardState.DealGolf);
                    }
                }
                return;
            }
            switch (e.Action)
            {
                case (CardAction.Drop):
                    {
                        Card f = e.obj2 as Card;
                        e.Card.Deselect();
                        if (f != null && IsNei(e.Card, f))
                        {
                            Card c = TargetCard(f);
                            if (c != null)
                            {
                                if (!Card.SAnimation)
                                {
                                    makeundo();
                                    c.set(f.Suit, f.Range);
                                    if ((c.pd as DeckMT).U0 == 0)
                                    {
                                        Score(100);
                                    }
                                    f.set(e.Card.Suit, e.Card.Range);                                    
                                    e.Card.set(0, 0);
                                    chkend();
                                    Deselect();
                                }
                                else
                                {
                                    makeundo();
                                    c.set(f.Suit, f.Range);
                                    c.Disabled = true;
                                    if ((c.pd as DeckMT).U0 == 0)
                                    {
                                        Score(100);
                                    }
                                    f.set(e.Card.Suit, e.Card.Range);
                                    e.Card.set(0, 0);
                                    mtarget = c;
                                    mcurrent = f;
                                    Deselect();
                                    dm(BoardState.DealGolf);
                                }
                            }
                            else
                            {
                                mUtils.mSound.PlayEffect("/Sound/Error.mp3");
                            } 
                        }
                        break;
                    }
                case (CardAction.Tap):
                    {
                        Card f = Selected();
                        if (f == null)
                        {
                            Select(e.Card);
                            break;
                        }
                        if (e.Card.Equals(f))
                        {
                            Deselect();
                            break;
                        }
                        if (IsNei(e.Card, f))
                        {
                            Card c = TargetCard(e.Card);
                            if (c != null)
                            {
                                if (!Card.SAnimation)
                                {
                                    makeundo();
                                    c.set(e.Card.Suit, e.Card.Range);
                                    if ((c.pd as DeckMT).U0 == 0)
                                    {
                                        Score(100);
                                    }
                                    e.Card.set(f.Suit, f.Range);
                                    f.set(0, 0);
                                    chkend();
                                    Deselect();
                                }
                                else
                                {
                                    makeundo();
                                    c.set(e.Card.Suit, e.Card.Range);
                                    c.Disabled = true;
                                    if ((c.pd as DeckMT).U0 == 0)
                                    {
                                        Score(100);
                                    }
                                    e.Card.set(f.Suit, f.Range);
                                    f.set(0, 0);
                                    mtarget = c;
                                    mcurrent = e.Card;
                                    Deselect();
                                    dm(BoardState.DealGolf);
                                }
                            }
                            else
                            {
                                mUtils.mSound.PlayEffect("/Sound/Error.mp3");
                            }
                        }
                        else
                        {
                            Select(e.Card);
                        }
                        break;
                    }
            }
        }
        public override void DealNext()
        {
            Data.stop = 0;
        }
        public override void DealGolf()
        {
            if (mtarget != null)
            {
                mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                Data.state = 10;
                Data.stop = 1;
                fakecardmove(mcurrent.getRelativeLeft(canva), mcurrent.getRelativeTop(canva),
                    mtarget.getRelativeLeft(canva), mtarget.getRelativeTop(canva), 200, mcurrent);
                Card._Handler.PostDelayed(delegate
                {
                    fakecardremove();
                    if (mtarget != null)
                    {
                        mtarget.Disabled = false;
                    }
                    Deselect();
                    Data.state = 0;
                    Data.stop = 0;
                    chkend();
                }, 350);
            }
        }
        private void makecolumns()
        {
            int i = 0;
            NumRows = 6;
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
            desk = new DeckMT[NumRows];
            for (i = 0; i < NumRows; i++)
            {
                desk[i] = new DeckMT();
                desk[i].Active = true;
                desk[i].U0 = i;
                desk[i].DropZone = true;
                main.AddView(desk[i].sp);
                desk[i].cHandler += my_cHandler;
            }
        }
        private void resize()
        {
            if (mainWidth > 0)
            {
                int cols = Data.ggd.ca;
                int w = mainWidth / cols - 1;
                int h = (int)(w * 1.2 + 2);
                int hm = 0;
                int wm = 0;
                for (int i = 0; i < 2; i++)
                {
                    if (mainHeight >= mainWidth)
                    {
                        while ((w + 2) * cols >= mainWidth)
                        {
                            w--;
                        }
                        h = Card.shfromw(w);
                        while ((h + 4) * NumRows >= mainHeight)
                        {
                            h--;
                        }
                        w = Card.swfromh(h);
                    }
                    else
                    {
                        while ((h + 4) * NumRows >= mainHeight)
                        {
                            h--;
                        }
                        w = Card.swfromh(h);
                        while ((w + 2) * cols >= mainWidth)
                        {
                            w--;
                        }
                        h = Card.shfromw(w);
                    }
                }
                hm = (mainHeight - (h + 4) * NumRows) / 2;
                wm = (mainWidth - (w + 2) * cols) / 2;
                Cards._cw = w;
                Cards._ch = h;
                main.SetWH(mainWidth, mainHeight);
                main.SetXY(wm > 0 ? wm : 0, hm > 0 ? hm : 0);
                ChkCardSize();
                for (int i = 0; i < NumRows; i++)
                {
                    desk[i].Size((w+2)*cols, h-1);
                }
            }
        }
    }
}
