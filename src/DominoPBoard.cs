using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Util;
using mUtils;
using Math = System.Math;
using Object = Java.Lang.Object;
using Point = Android.Graphics.Point;
using Random = System.Random;

namespace fenmevan
{
    public class DominoPBoard : CGameEngine
    {

        DominoDeckH work;
        Dominos scoloda;
        Domino T_sr;
        List<Domino> tomove = null;
        List<View> tomovebase;
        bool allow = false;
        int dy;
        int panelWidth, panelHeight;

        public override void Dispose()
        {
        }

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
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

        public override void autofinishStart()
        {
        }

        static int prow(int cpos)
        {
            int c;
            c = (int) Math.Ceiling(-0.5 + Math.Sqrt(0.25 + 2*cpos));
            return c;
        }

        static int prowluzon(int cpos)
        {
            return (int) Math.Ceiling((double) cpos/5);
        }

        static int prowfl(int cpos)
        {
            return (int) Math.Ceiling((double) cpos/7);
        }

        enum cmptype
        {
            topandbottom,
            toporbottom,
            top,
            bottom
        } ;

        bool chkfree(Domino c, cmptype tp)
        {
            int i;
            bool toup = false;
            bool todown = false;

            switch (tp)
            {
                case cmptype.topandbottom:
                    for (i = 0; i < work.Count; i++)
                    {
                        if (c != work[i] && !work[i].Disabled)
                        {
                            if (i < c.posY)
                            {
                                if (mRect.IsIntersectRect(c.rorig, work[i].rbottom)) todown = true;
                                continue;
                            }
                            if (i > c.posY)
                            {
                                if (mRect.IsIntersectRect(c.rorig, work[i].rtop)) toup = true;
                                continue;
                            }
                        }
                    }
                    if (!todown && !toup) return true;

                    break;
                case cmptype.toporbottom:
                    for (i = 0; i < work.Count; i++)
                    {
                        if (c != work[i] && !work[i].Disabled)
                        {
                            if (i < c.posY)
                            {
                                if (mRect.IsIntersectRect(c.rorig, work[i].rbottom)) todown = true;
                                continue;
                            }
                            if (i > c.posY)
                            {
                                if (mRect.IsIntersectRect(c.rorig, work[i].rtop)) toup = true;
                                continue;
                            }
                        }
                    }
                    if (!todown || !toup) return true;

                    break;
                case cmptype.top:
                    for (i = c.posY - 1; i >= 0; i--)
                    {
                        if (!work[i].Disabled)
                            if (mRect.IsIntersectRect(c.rorig, work[i].rbottom)) return false;

                    }
                    return true;

                case cmptype.bottom:
                    for (i = c.posY + 1; i < work.Count; i++)
                    {
                        if (!work[i].Disabled)
                            if (mRect.IsIntersectRect(c.rorig, work[i].rtop)) return false;
                    }
                    return true;

            }
            return false;
        }

        bool IsCardFree(Domino c, bool chkback, Domino two)
        {
            if (c.pd is DominoDeckH)
            {
                int j = 0;

                if (chkback && c.Back) return false;

                DominoDeckH p = c.pd as DominoDeckH;
                if (Data.ggd.bonus != null && two != null)
                {
                    for (j = 0; j < Data.ggd.bonus.Length; j++)
                    {
                        if (Data.ggd.bonus[j] == two.posY) return true;
                    }
                }

                switch (Data.mode)
                {

                    case Games.DOMPYRAMID:
                        return chkfree(c, cmptype.toporbottom);

                    case Games.YARD:
                        if (c.posY + 1 > 15) return true;
                        return chkfree(c, cmptype.bottom);

                    case Games.LUZON:
                    case Games.LUZONR:
                        int EL1 = c.posY+1;
                        if (prowluzon(EL1) >= 5) return true;
                        if (p[EL1 - 1 + 5].Disabled) return true;
                        return false;

                    case Games.FAIRLUCY:
                        return chkfree(c, cmptype.bottom);
                }
                return true;
            }
            return false;
        }

        public override bool ForMove(Domino c)
        {
            if (c.Back) return false;
            if (Data.time == 0) StartTimer();
            if (!IsCardFree(c, true, null)) return false;

            work.DeselectAll();
            c.Select001();
            return true;
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {

            if (Data.state != 0) return false;
            Data.ToStream(stream);
            byte[] cmp = {211, 211, 211, 1};
            work.SaveToStream(cmp, stream);
            cmp = new byte[] {211, 211, 211, 2};
            scoloda.SaveToStream(cmp, stream);
            cmp = new byte[] { 220, 211, 211, 220 };
            if (!isundo) undo.Save();
            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
                return false;
            allow = false;
            if (Data.FromBytes(array))
            {
                if (!isundo) undo.Load();
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);

                makecolumns();
                byte[] cmp = {211, 211, 211, 1};
                work.clear(false);
                work.FromBytes(cmp, array);
                cmp = new byte[] {211, 211, 211, 2};
                scoloda.clear(false);
                scoloda.FromBytes(cmp, array);
                cmp = new byte[] {220, 211, 211, 220};
               
                resize();

                infoupdate();
                StartTimer();
                Data.stop = 0;

                return true;
            }
            return false;
        }

        public override void TimerProc()
        {
            Data.time++;
            if (Data.score == 1 && Data.time % 10 == 0 && Data.s4et - 2 >= 0)
            {
                Data.s4et -= 2;
            }
            infoupdate();
        }

        void Score(int s)
        {
            Data.s4et += s;
            if (Data.s4et < 0) Data.s4et = 0;


            infoupdate();
        }

        void makecolumns()
        {
            work.clear(false);
            work.DropZone = true;
            scoloda.clear(false);
            allow = true;

        }

        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
            allow = false;
            Data.state = 0;
            Data.s4et = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            if (!regenerate) mUtils.mSound.PlayEffect("/DSound/Shuffle.mp3");

            Data.setggd();

            makecolumns();

            DColGen gen = new DColGen();
            gen.Decs = Data.ggd.numdeck + 1;
            gen.Back = !(Data.ggd.allopen == 1);
            gen.Generate(regenerate);

            deal(gen);
            Data.redeal2 = Data.ggd.redeal;

            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        void deal(DColGen c)
        {
            Domino t = null;
            int i;
            int j;

            while ((t = c.Get()) != null)
            {
                t.Back = true;
                scoloda.Add(t);
            }

            int k = 0;

            for (i = 0; i < Data.ggd.ca && scoloda.Count > 0; i++)
            {

                for (j = 0; j < Data.ggd.deal[i]; j++)
                {
                    if (Data.ggd.tocoloda != null && Data.ggd.tocoloda.Contains(k))
                    {
                        t = new Domino(0, 0);
                        t.Disabled = true;
                        work.Add(t);
                        k++;
                    }
                    else
                    {
                        t = scoloda[0];
                        if (Data.ggd.allopen > 0)
                        {
                            t.Back = false;
                        }
                        else if (Data.ggd.open[i] > 0)
                        {
                            t.Back = false;

                        }
                        else
                        {
                            t.Back = true;

                        }
                        scoloda.Remove(t);
                        work.Add(t);
                        k++;
                    }
                }

            }
            if (Data.ggd.opened != null)
            {
                for (i = 0; i < Data.ggd.opened.Count(); i++)
                {
                    work[Data.ggd.opened[i]].Back = false;
                }
            }
        }

        static DominoDeckH DeckFromCard(Domino c)
        {
            if (c.pd != null && c.pd is DominoDeckH)
                return c.pd as DominoDeckH;


            return null;
        }

        Domino Selected()
        {

            Domino selected = null;
           
            selected = work.FirstSelected();

            return selected;
        }

        bool chkend()
        {
            int i;

            for (i = 0; i < work.Count; i++)
            {
                if (work[i].Back && IsCardFree(work[i], false, null))
                {
                    work[i].Back = false;
                }
            }

            for (i = 0; i < work.Count; i++)
            {
                if (!work[i].Disabled)
                    return false;
            }
            if (Data.ggd.allcards == 1) return true;

            if (scoloda.Count > 0) return false;

            return true;

        }

        bool Select(Domino c)
        {
            if (c.Back == true) return false;

            if (Data.time == 0) StartTimer();

            if (DeckFromCard(c) == null) return false;

            work.DeselectAll();
            c.Select();
            return true;

        }

        void Deselect()
        {
            work.DeselectAll();

        }

        public DominoPBoard(RelativeLayout cnv) : base(cnv)
        {
            work = new DominoDeckH();
            work.Active = true;
            work.DropZone = true;
            work.cHandler += my_cHandler;
            canva.AddView(work.cnv);

            scoloda = new Dominos();
            Stat.Load();
        }

        void makeundo()
        {
            MemoryStream ms = new MemoryStream();
            SaveStateToStream(ms, true);
            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }

        static bool IsPair(Domino one, Domino two = null)
        {
            if (two!=null && one.Equals(two)) return false;
            if (two == null) return false;
            if (one.BOTTOM + one.TOP + two.BOTTOM + two.TOP == 12) return true;
            return false;

        }

        void my_cHandler(object sender, DominosArgs e)
        {
            if (Data.stop == 1) return;
            if (Data.time == 0) StartTimer();
            DominoAction action = e.Action;
            switch (action)
            {
                case DominoAction.DTap:
                    Deselect();
                    break;
                case DominoAction.None:
                    Deselect();

                    break;
                case DominoAction.Drop:
                    Domino two = e.obj2 as Domino;
                    if (two == null)
                    {
                        Deselect();
                        break;
                    }
                    if (IsPair(e.Card, two))
                    {
                        if (two.pd is DominoDeckH)
                        {
                            makeundo();
                            tomove = new List<Domino>();
                            tomovebase = new List<View>();
                            tomove.Add(e.Card);
                            tomovebase.Add(two);

                            tomove.Add(two);
                            tomovebase.Add(two);

                            e.Card.Disabled = true;
                            two.Disabled = true;

                            Score(20);

                            Deselect();
                            DealNext();
                        }
                        else Deselect();
                    }
                    else
                    {
                        Deselect();
                    }
                    break;

                case DominoAction.Tap:
                    Domino selected = null;
                    selected = Selected();
                        if (IsCardFree(e.Card, true, selected))
                        {
                        
                            if (IsPair(e.Card))
                            {
                                makeundo();
                                tomove = new List<Domino>();
                                tomovebase = new List<View>();

                                tomove.Add(e.Card);
                                tomovebase.Add(e.Card);

                                e.Card.Disabled = true;
                                Score(10);
                                Deselect();
                                DealNext();
                            }
                            else
                            {
                                if (selected == null)
                                {
                                    Select(e.Card);
                                    break;
                                }
                                if (selected.Equals(e.Card))
                                {
                                    selected.Deselect();
                                    break;
                                }
                                if (!IsPair(e.Card, selected))
                                {
                                    Select(e.Card);
                                    break;
                                }

                                if (selected.pd is DominoDeckH)
                                {
                                    makeundo();
                                    tomove = new List<Domino>();
                                    tomovebase = new List<View>();
                                    tomove.Add(e.Card);
                                    tomovebase.Add(e.Card);
                                    tomove.Add(selected);
                                    tomovebase.Add(selected);

                                    e.Card.Disabled = true;
                                    selected.Disabled = true;

                                    Score(20);

                                    Deselect();
                                    DealNext();
                                }
                            }

                        }

                    break;
            }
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
            if (work != null)
                resize();
        }

        static int lenh(int ch, int dz)
        {
            int ret = 0;
            int qq = 0;
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                if (Data.ggd.PyramidSpace != null)
                    qq += ((int)(ch * Data.ggd.PyramidSpace[i]));
                ret = ((dz == 0 ? ch : dz) * (i + 1)) + qq;

            }
            return ret + ch;
        }

        public void resize()
        {
            int _TxtH;
            int _TxtY;

            int i, j;
            int w = panelWidth;
            int h = panelHeight;
            if (w == 0 || h == 0 || !allow || work == null) return;

            int maxdeal = 1;
            for (i = 0; i < Data.ggd.deal.Count(); i++)
            {
                if (Data.ggd.deal[i] > maxdeal)
                    maxdeal = Data.ggd.deal[i];
            }

            int restical=0;
            int hmax = w / (maxdeal);
            int hi = 0;
            int wi = 0;
            int gH, gW, gX, gY, gZ, gw;
            gH = 0; gW = 0; gX = 0; gY = 0; gZ = 0; gw = 0;

            if (Data.ggd.PyramidSpace != null)
            {
                for (i = 0; i < Data.ggd.ca; i++)
                {
                    restical += Data.ggd.PyramidSpace[i];
                }
            }
            if (w > h)
            {
                wi = h / (Data.ggd.deal.Length + restical);
                gZ = 0;
                while (true)
                {
                    hi = Domino.wh(wi);
                    if (!((lenh(wi, gZ) < h * 0.8) && (hi * maxdeal < w - (maxdeal * 2)))) break;

                    wi++;
                }
                while (true)
                {
                    hi = (int)(hmax * 0.95);
                    wi = Domino.hw(hi);
                    gZ = 0;

                    if (lenh(wi, gZ) <= h) break;

                    hmax--;
                }
            }
            else
            {
                while (true)
                {
                    hi = (int)(hmax * 0.95);
                    wi = Domino.hw(hi);
                    gZ = 0;

                    if (lenh(wi, gZ) <= h) break;

                    hmax--;
                }
                while (true)
                {
                    hi = Domino.wh(wi);
                    if (!((lenh(wi, gZ) < h*0.8) && (hi*maxdeal < w - (maxdeal*2)))) break;

                    wi++;
                }
            }

            Dominos._cw = hi - 2;
            Dominos._ch = wi - 2;
            Data.cw = hi - 2;
            Data.ch = wi - 2;

            _TxtH = 0;
            _TxtY = 0;

            gY += _TxtY + _TxtH;

            dy = h - gY;
            work.Size(w, dy - 1);


            gZ = (h - lenh(wi, gZ)) / 2;

            int _x = 0;
            int q2;
            gH = 0;
            gW = 0;
            gX = gZ > 1 ? gZ : 0;
            List<Point> poi = new List<Point>();


            for (i = 0; i < Data.ggd.ca; i++)
            {
                if (Data.ggd.PyramidSpace != null)
                    gX += ((int)(wi * Data.ggd.PyramidSpace[i]));
                gW = ((0 == 0 ? wi : 0) * (i + 1)) + gX;
                _x = (w - (Data.ggd.deal[i] * (1 + hi))) / 2;
                for (j = 0; j < Data.ggd.deal[i]; j++)
                {
                    Point tmppoint = new Point();
                    tmppoint.Y = gW;
                    tmppoint.X = _x + j * (hi);

                    poi.Add(tmppoint);
                }
            }

            q2 = 0;
            if (Data.ggd.ZIndex!=null)
            q2 = Data.ggd.ZIndex.Max();

            for (i = 0; i < work.Count; i++)
            {
                work[i].Set(Dominos._cw, Dominos._ch, poi[i].X , poi[i].Y);
                work[i].MakeRect(poi[i].X  , poi[i].Y);

                if (Data.ggd.ZIndex != null)
                {
                    work[i].SetZ(Data.ggd.ZIndex[i]);
                    work[i].zpos = Data.ggd.ZIndex[i];

                    if (work[i].zpos == q2)
                    {
                      work[i].Back = false;
                    }
                }
            }
        }

        public override bool IsTarget(Domino c, Domino d)
        {
            return IsCardFree(d, true, c) && IsPair(d, c);
        }

        public override bool IsTarget(Domino c, Dominos d)
        {
            return false;
        }

        public override void Update()
        {
            if (work != null)
                work.Update();
			resize();


        }

        public override void DealGolf()
        {
        }
    }
}
