using System;
using System.Collections.Generic;
using System.IO;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using mTimer = System.Timers.Timer;

using mUtils;

namespace fenmevan
{

    public class RollOutBoard : CGameEngine
    {
        public LinearLayout panel;
        public RelativeLayout main;
        public RowLayout main2;

        Deck2MC deck;

        Card one, two;

        Cards list;

        bool allow;

        int Width, Height;

        override public void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            this.size(e.Right - e.Left, e.Bottom - e.Top);
        }


        override public void Dispose()
        {
            one = null;
            two = null;
        }

        override public void TimerProc()
        {

            Data.time++;
            if (Data.score == 1)
            {
                if ((Data.time % 30 == 0) && ((Data.s4et - 25) >= 0))
                    Data.s4et -= 25;
            }
            infoupdate();
        }

        void Score(int s)
        {
            if (Data.score == 1)
            {
                Data.s4et += s;
                if (Data.s4et < 0)
                    Data.s4et = 0;
                infoupdate();
                return;
            }
            if (Data.score == 2 || Data.score == 3)
            {
                Data.s4et += s * 5;
                infoupdate();
            }
        }

        override public void Update()
        {
            if (deck != null)
                deck.Update();
        }



        void makecolumns()
        {
            main.RemoveAllViews();
            main2.RemoveAllViews();

            if (list != null)
                list.Clear();

            if (deck != null)
            {
                deck.cHandler -= new Cards.CardHandler(tableau_cHandler);
                deck.clear();
            }
            if (one != null)
            {
                one.Click -= CardClick;
                two.Click -= CardClick;
            }

            list = new Cards();
            deck = new Deck2MC();
            deck.Active = true;
            one = new Card(0, 0);
            two = new Card(0, 0);
            one.active = true;
            two.active = true;

            one.Click += CardClick;
            two.Click += CardClick;

            main.AddView(deck.sw);
            deck.cHandler += new Cards.CardHandler(tableau_cHandler);
            main2.AddView(one);
            main2.AddView(two);

            allow = true;
        }

        void CardClick(object sender, EventArgs e)
        {
            this.SpecialButton();
        }

        override public void newgame(bool regenerate = false)
        {

            Data.reset = 0;
            Data.bonus = 0;
            allow = false;
            Data.state = 0;
            if (Data.score == 1)
                Data.s4et = 0;
            else
                if (Data.score == 2)
                Data.s4et = -52;
            else
                    if (Data.score == 3)
                Data.s4et = -52 + Stat.vegas;

            Data.User1 = 0;
            Data.show = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            Card.DisableMode = 1;
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            if (!regenerate)
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            Data.setggd();
            makecolumns();


            int i;
            CColGen gen = new CColGen();
            gen.suits = Data.ggd.suits;
            gen.Decs = Data.ggd.numdeck + 1;
            gen.Back = Data.ggd.allopen > 0;

            if (Data.ggd.cards != null)
                gen.ranges = Data.ggd.cards;
            gen.Generate(regenerate);

            if (Data.ggd.ca == 0)
            {
                for (i = 0; i < 10; i++)
                {

                    deck.Add(new Card(i % 4, i + 1));
                    list.Add(gen.Get());
                    list.Add(gen.Get());

                }
            }
            else
                if (Data.ggd.ca == 1)
            {
                for (i = 0; i < 10; i++)
                {

                    deck.Add(gen.Get());
                }
                while (gen.Count > 0)
                {
                    list.Add(gen.Get());
                }
            }

            Data.redeal2 = Data.ggd.redeal;
            infoupdate();
            PanelState();
            SpecialButtonState();
            dm(BoardState.SpecialButton);

            dm(BoardState.UnProgress);
            dm(BoardState.ClearMsg);

        }

        override public void DealGolf()
        {
        }

        override public void DealNext()
        {

        }

        override public void autofinishStart()
        {

        }
        int chkend()
        {
            bool canremove = false;


            for (int i = 0; i < deck.Count; i++)
                if (CanRemove(deck[i]))
                {
                    canremove = true;
                    break;
                }

            if (deck.Count != 0)
            {
                if (!canremove && (one.Range != 0))
                {
                    return -1;
                }
                return 0;
            }

            return 1;
        }

        override public bool ForMove(Card c)
        {
            if (c.Back)
                return false;
            if (Data.time == 0)
                StartTimer();
            return false;
        }


        override public void SpecialButton()
        {
            if (Data.time == 0)
                StartTimer();

            if (list.Count >= 2 && one.Range == 0 && two.Range == 0)
            {
                mSound.PlayEffect("/Sound/autofinish.mp3");
                Card c = list[0];
                list.RemoveAt(0);
                one.set(c.Suit, c.Range);
                c = list[0];
                list.RemoveAt(0);
                two.set(c.Suit, c.Range);
            }
            else
            {
                mSound.PlayEffect("/Sound/Error.mp3");
            }
        }
        override public bool SpecialButtonState()
        {
            Data.show = 0;
            Data.spbuttoni = new string[] { "Ђ" };
            Data.spbuttont = new string[] { Res.ByName("DEAL") };
            return true;
        }

        override public bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
                return false;
            Data.ToStream(stream);
            byte[] key;
            key = new byte[] { 211, 211, 211, 0 };
            deck.SaveToStream(key, stream);

            key = new byte[] { 213, 213, 213, 1 };
            list.SaveToStream(key, stream);

            Deck temp = new Deck();
            temp.Add(new Card(one.Suit, one.Range));
            temp.Add(new Card(two.Suit, two.Range));
            key = new byte[] { 243, 243, 243, 1 };

            temp.SaveToStream(key, stream);

            return true;
        }

        override public bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
                return false;
            allow = false;
            if (Data.FromBytes(array))
            {

                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);
                makecolumns();

                byte[] key;
                key = new byte[] { 211, 211, 211, 0 };
                deck.clear();
                deck.FromBytes(key, array);

                key = new byte[] { 213, 213, 213, 1 };
                list.clear(false);
                list.FromBytes(key, array);

                Deck temp = new Deck();
                key = new byte[] { 243, 243, 243, 1 };
                temp.FromBytes(key, array);
                one.set(temp[0].Suit, temp[0].Range);
                two.set(temp[1].Suit, temp[1].Range);

                infoupdate();
                SpecialButtonState();
                dm(BoardState.SpecialButton);
                PanelState();

                StartTimer();

                Data.stop = 0;
                return true;
            }
            return false;
        }





        public RollOutBoard(RelativeLayout cnv) : base(cnv)
        {
            panel = new LinearLayout(Card._Activity);
            main = new RelativeLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity);
            Card.DisableMode = 1;
            Card.shift = false;
            canva.AddView(panel);



            one = new Card(0, 0);
            two = new Card(0, 0);

            panel.Orientation = Orientation.Vertical;
            Stat.Load();

        }
        public void PanelState()
        {
            panel.RemoveAllViews();
            if (Data.BaseTop == 0)
            {
                panel.AddView(main);
                panel.AddView(main2);
            }
            else
            {
                panel.AddView(main2);
                panel.AddView(main);
            }

            resize();

        }

        void tableau_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;

            if (Data.time == 0)
                StartTimer();
            switch (e.Action)
            {
                case CardAction.Tap:
                    if (this.CanRemove(e.Card))
                    {

                        mSound.PlayEffect("/Sound/pick.mp3");
                        deck.Remove(e.Card);
                        one.set(0, 0);
                        two.set(0, 0);
                        this.Score(e.Card.Range);
                    }

                    break;
            }

            chk();
        }
        bool CanRemove(Card c)
        {
            return (c.Range == one.Range) || (c.Range == two.Range) ||
                (c.Range == (two.Range + one.Range) || (Data.ggd.ca == 1 && (c.Range == (Math.Abs(two.Range - one.Range)))));
        }

        void chk()
        {
            int i = this.chkend();
            if (i != 0)
            {
                Data.stop = 0;
                undo.Clear();
                if (i == 1)
                {
                    dm(BoardState.Win);
                    return;
                }
                StopTimer();
                dm(BoardState.None, Res.ByName("YOULOST"));
            }
        }

        private void size(int w, int h)
        {
            this.Width = w;
            this.Height = h;

            if (deck != null)
                resize();

        }
        private void resize()
        {
            int w = this.Width;
            int h = this.Height;
            if (w == 0 || h == 0 || !allow)
                return;
            this.deck.Size(w, h);

            while ((Cards._ch + 8) * 3 > h)
                Cards._ch--;



            Cards._cw = Card.swfromh(Cards._ch);

            deck.renum();
            panel.SetWH(w, h);
            main.SetWH(w, h - Cards._ch);
            main2.SetWH(w, Cards._ch);
            one.Size(Cards._cw, Cards._ch, -1, -1);
            two.Size(Cards._cw, Cards._ch, -1, -1);
        }
    }


}
