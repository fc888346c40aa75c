using System;
using System.Collections.Generic;
using System.Linq;

using Android.Widget;

using System.Timers;
using fenmevan;

using Android.Runtime;
using Android.App;
using System.Drawing;
using System.IO;
using Android.Graphics;
using Android.Graphics.Drawables;
using System.Xml.Schema;
using Android.Views;
using Android.Content;
using Android.Content.PM;
using mUtils;

namespace fenmevan
{
    public class ShiftBoard : CGameEngine
    {


        public override void Dispose()
        {
        }



        public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
        {
            Size(e.Right - e.Left, e.Bottom - e.Top);
        }




        void makeundo()
        {

            MemoryStream s = new MemoryStream();

            SaveStateToStream(s, true);
            undo.Add(new UndoItem(s));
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

            if (Data.score == 1 && (Data.time % 2) == 0)
            {
                if ((Data.s4et - 20) >= 0)
                    Data.s4et -= 20;
            }
            infoupdate();
        }


        public override void SpecialButton()
        {
         
            Domino c1 = desk[1][0];
            Domino c2 = desk[0][desk[0].Count - 1];

            desk[1].Remove(c1, false);
            desk[0].Remove(c2, false);


            desk[0].Insert(c1, 0);
            desk[1].Add(c2);

        }



        public override bool ForMove(Domino c)
        {


            return false;
        }




        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
                return false;

            Data.ToStream(stream);

            for (int i = 0; i < NumRows; i++)
            {
                byte[] t = new byte[4] { 211, 211, 211, (byte)i };
                desk[i].SaveToStream(t, stream);
            }

            if (!isundo)
                undo.Save();


            return true;
        }


        public override bool LoadState(byte[] array, bool isundo = false)
        {


            if (array == null)
                return false;

            if (Data.FromBytes(array))
            {
                makecolumns();

                for (int r = 0; r < NumRows; r++)
                {

                    byte[] t = new byte[4] { 211, 211, 211, (byte)r };

                    desk[r].clear(false);
                    desk[r].FromBytes(t, array);

                }
                if (!isundo)
                    undo.Load();

                dm(BoardState.Undo);

                StartTimer();
                resize();
                return true;
            }

            return false;
        }

        public override bool SpecialButtonState()
        {

            Data.show = 0;
            Data.spbuttoni = new string[1] { "Ѓ" };
            Data.spbuttont = new string[1] { mUtils.Res.ByName("SHIFTT") };
            return true;
        }

        void chk()
        {
            if (chkend())
            {
                Data.stop = 0;

                undo.Clear();
                dm(BoardState.Win);
                return;
            }

        }


        bool chkend()
        {

            if (desk[0].Count == 0)
                if (desk[1].Count == 0)
                    return true;

            return false;

        }


        public override void newgame(bool restart = false)
        {

            DColGen d = new DColGen();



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



            int r = 0;

            while (d.Count > 0)
            {
                if (d.Count == 14)
                    r = 1;
                Domino dmm = d.Get();
                desk[r].Add(dmm);

            }



            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        RowLayout main;
        DominoDeckMT[] desk;

        int NumRows = 2;
        private void makecolumns()
        {

            NumRows = 2;

            main.RemoveAllViews();


            if (desk != null)
                for (int j = 0; j < desk.Count(); j++)
                {
                    if (desk[j] != null)
                    {
                        desk[j].cHandler -= my_cHandler;
                        desk[j].clear(true);
                    }
                }

            desk = new DominoDeckMT[NumRows];

            for (int j = 0; j < NumRows; j++)
            {
                desk[j] = new DominoDeckMT();


                desk[j].Active = true;
                main.AddView(desk[j].sp);
                desk[j].cHandler += my_cHandler;

                desk[j].RowPos = (NumRows - j - 1);

            }


        }

        public ShiftBoard(RelativeLayout cnv)
            : base(cnv)
        {
            main = new RowLayout(Card._Activity);
            canva.AddView(main);
            main.CenterHorizontal = false;
            mUtils.Stat.Load();
        }

        int _sw;

        private void my_cHandler(object sender, DominosArgs e)
        {


            if (Data.stop > 0)
                return;

            if (Data.state != 0)
                return;

            if (Data.time == 0)
                StartTimer();


            switch (e.Action)
            {
                case DominoAction.Tap:

                    int r = e.Card.posY;
                    if ((desk[0][r].TOP + desk[0][r].BOTTOM + desk[1][r].TOP + desk[1][r].BOTTOM) == 12)
                    {
                        mUtils.mSound.PlayEffect("/DSound/Move.mp3");
                        makeundo();

                        desk[0].Remove(desk[0][r], false);
                        desk[1].Remove(desk[1][r], false);
                        Score(20);
                        chk();
                    }
                    else
                        Score(-5);
                    break;
            }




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


        public override void Update()
        {
            if (desk != null)
                for (int i = 0; i < desk.Count(); i++)
                    desk[i].Update();
            resize();
        }



        public void resize()
        {
            if (mainWidth == 0)
                return;

            int xcnt = 15;
            int ww = mainWidth / xcnt;
            int ewidth = ww - 1;
            int eheight = (int)(ewidth * 1.2 + 2);

            int vsp = 0;
            int hsp = 0;


            _sw = ww;

            for (int i = 0; i < 2; i++)
            {
                if (mainHeight < mainWidth)
                {
                    while ((((eheight + 4) * NumRows) >= mainHeight))
                    {
                        eheight--;
                        ewidth = Domino.wh(eheight);
                    }

                    while ((((ewidth + 2) * xcnt) >= mainWidth))
                    {
                        ewidth--;
                        eheight = Domino.hw(ewidth);
                    }
                }
                else
                {
                    while ((((ewidth + 2) * xcnt) >= mainWidth))
                    {
                        ewidth--;
                        eheight = Domino.hw(ewidth);
                    }


                    while ((((eheight + 4) * NumRows) >= mainHeight))
                    {
                        eheight--;
                        ewidth = Domino.wh(eheight);
                    }
                }

            }

            vsp = (int)(mainHeight - ((eheight + 4) * NumRows)) / 2;

            hsp = (int)(mainWidth - ((ewidth + 2) * xcnt)) / 2;



            Dominos._cw = ewidth;
            Dominos._ch = eheight;


            main.SetWH(mainWidth - hsp, mainHeight - vsp);
            main.SetXY(hsp, vsp);

            for (int i = 0; i < NumRows; i++)
            {
                desk[i].Size((ewidth + 2) * xcnt, eheight - 1);
            }





        }







    }
}
