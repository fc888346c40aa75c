using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Util;
using mUtils;
using Environment = System.Environment;
using Math = System.Math;
using Object = Java.Lang.Object;
using Random = System.Random;

namespace fenmevan
{
    public class DOMSULBoard : CGameEngine
    {
        DominoDeckW work;
        Domino T_sr;
        List<Domino> tomove;
        List<View> tomovebase;
        int mainWidth = 0;
        int mainHeight = 0;

        public override void Dispose()
        {
        }

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            Size(e.Right - e.Left, e.Bottom - e.Top);
        }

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

        void Score(int s)
        {
            Data.s4et += s;
            infoupdate();
        }

        public override void TimerProc()
        {
            Data.time++;
            if (Data.score == 1 && Data.time % 60 == 0)
            {
                Data.s4et -= 20;
            }
            infoupdate();
        }

        static int HasSame(Domino c1, Domino c2)
        {
            if (c1.BOTTOM == c2.BOTTOM) return c1.BOTTOM;
            if (c1.TOP == c2.TOP) return c1.TOP;
            return -1;
        }

        public override void SpecialButton()
        {
            Dominos sel = work.Selected();
            if (sel.Count > 0)
            {
                sel.sort = DominoComparisonType.Pos;
                sel.Sort();
            }
            if (sel.Count == 2)
            {
                if ((sel[0].posY + 1 == sel[1].posY || sel[0].posY == 0 || sel[1].posY == work.Count - 1) && HasSame(sel[0], sel[1]) != -1)
                {
                    makeundo();
                    tomove = new List<Domino>();
                    tomovebase = new List<View>();
                    tomove.Add(sel[0]);
                    tomovebase.Add(sel[0]);
                    tomove.Add(sel[1]);
                    tomovebase.Add(sel[1]);
                    Score(20);
                    Deselect();
                    DealNext();
                }
                else
                    chk();
            }
            else if (sel.Count > 2)
            {
                Deselect();
                chk();
            }
            else
                chk();

        }

        public override bool ForMove(Domino c)
        {
            return false;
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {

            if (Data.state != 0) return false;
            Data.ToStream(stream);
            byte[] cmp = { 211, 211, 211, 1 };
            work.SaveToStream(cmp, stream);
            if (!isundo) undo.Save();
            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
                return false;
            if (Data.FromBytes(array))
            {
                makecolumns();
                byte[] cmp = { 211, 211, 211, 1 };
                work.clear(false);
                work.FromBytes(cmp, array);
                if (!isundo) undo.Load();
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
            return work.Count == 0;
        }

        public override void newgame(bool restart = false)
        {
            DColGen c = new DColGen();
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
            c.Decs = Data.ggd.numdeck + 1;
            c.Generate(restart);

            makecolumns();
            while (c.Count > 0)
            {
                Domino t = c.Get();
                t.Back = false;
                work.Add(t);
            }

            resize();

            infoupdate();
            dm(BoardState.UnProgress);
        }

        void Deselect()
        {
            work.Deselect();
        }

        void makecolumns()
        {
            canva.RemoveAllViews();
            if (work != null)
            {
                work.cHandler -= my_cHandler;
                work.clear(true);
            }
            
            work = new DominoDeckW();
            work.Active = true;
            canva.AddView(work.cnv);
            work.cHandler += my_cHandler;
        }

        public DOMSULBoard(RelativeLayout cc) : base(cc)
        {
            mUtils.Stat.Load();
        }

        private void my_cHandler(object sender, DominosArgs e)
        {
            if (Data.stop > 0) return;
            if (Data.state != 0) return;
            if (Data.time == 0) StartTimer();
            DominoAction action = e.Action;
            if (action != DominoAction.Tap) return;
            if (e.Card.IsSelected)
            {
                e.Card.Deselect();
                return;
            }
            else
            {
                e.Card.Select();
                SpecialButton();
            }
        }

        public override void DealNext()
        {
            if (tomove != null && tomove.Count > 0)
            {
                mUtils.mSound.PlayEffect("/DSound/removepair.mp3");

                T_sr = tomove[0];
                Data.stop = 1;

                if (Card.SAnimation)
                    fakedominomove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva), -Cards._cw / 2, -Cards._ch / 2, 250, T_sr);

                if (work.Contains(tomove[0]))
                    work.Remove(tomove[0], false);

                tomove.RemoveAt(0);
                tomovebase.RemoveAt(0);

                if (Card.SAnimation)
                    Card._Handler.PostDelayed(() =>
                    {
                        fakedominoremove();
                        dm(BoardState.DealNext);
                    }, 350);
                else
                    dm(BoardState.DealNext);
            }
            else
            {
                Data.stop = 0;
                chk();
            }
        }

        public void Size(int w, int h)
        {

            mainWidth = w;
            mainHeight = h;

            resize();
        }

        public override void Update()
        {
            work.Update();
            resize();
        }

        public void resize()
        {
            if (mainWidth != 0 && work != null)
            {
                int w = mainWidth;
                int h = mainHeight;
                if (w < 7) return;
                int wi = w/7;
                int hi = Domino.hw(wi);
                for (;;hi--, wi = Domino.wh(hi))
                {
                    if (Domino.wh(hi - 1) <= 0 || (hi + 4) * ((28 / (w / wi)) + 1) < h) break;
                }

                Dominos._ch = hi;
                Dominos._cw = wi;

                work.Size(w, h);
            }
        }

        public override void DealGolf()
        {
        }



    }
}
