using System;
using System.Linq;
using System.Timers;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Android.Hardware;
using Android.Media;
using Android.Text;

using mUtils;

namespace fenmevan
{
    public class CCBoard : CGameEngine
    {
        public LinearLayout panel;
        public mUtils.OrdGridLayout main;
        public RowLayout main2;
        private List<DeckCC[]> deck;
        private Deck[] target;
        private Deck coloda;
        private Cards list;
        private Deck3 coloda3;
        private bool allow;
        private int panelWidth;
        private int panelHeight;

        public override void Dispose()
        {
        }

        public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }

        public override void TimerProc()
        {
            Data.time++;
            if (Data.score == 1 && Data.time % 10 == 0)
            {
                if (Data.s4et - 2 >= 0)
                {
                    Data.s4et -= 2;
                }
            }
            infoupdate();
        }

        private void Score(int s)
        {
            if (Data.score == 1)
            {
                if (Data.ggd.Golf > 0)
                {
                    if (s == 10)
                    {
                        Data.s4et += 1 + Data.bonus;
                        Data.bonus++;
                    }
                    else if (s == -5)
                    {
                        Data.bonus = 0;
                        Data.s4et += s;
                    }
                    if (Data.s4et < 0)
                        Data.s4et = 0;
                    infoupdate();
                }
                else
                {
                    Data.s4et += s;
                    if (Data.s4et < 0)
                        Data.s4et = 0;
                    infoupdate();
                }
            }
            else if (Data.score == 2 || Data.score == 3)
            {
                if (s == 10)
                {
                    Data.s4et += 5;
                    infoupdate();
                }
            }
        }

        public override void Update()
        {
            if (deck != null)
                for (int i = 0; i < deck.Count; i++)
                {
                    for (int j = 0; j < Data.ggd.bonus[2]; j++)
                    {
                        deck[i][j].Update();
                    }
                }
            if (target != null)
            {
                for (int i = 0; i < target.Length; i++)
                {
                    target[i].Update();
                }
            }
            if (coloda != null)
                if (coloda != null)
                    coloda.Update();
            if (coloda3 != null)
                if (coloda3 != null)
                    coloda3.Update();
        }

        private void makecolumns()
        {
            main.RemoveAllViews();
            main2.RemoveAllViews();
            main.ColumnCount = Data.ggd.bonus[2];
            if (deck != null)
                for (int i = 0; i < deck.Count; i++)
                {
                    for (int j = 0; j < deck[i].Count(); j++)
                    {
                        if (deck[i][j] != null)
                        {
                            deck[i][j].cHandler -= new Cards.CardHandler(tableau_cHandler);
                            deck[i][j].clear(true);
                        }
                    }
                }
            if (target != null)
            {
                for (var i = 0; i < target.Count(); i++)
                {
                    if (target[i] != null)
                    {
                        target[i].cHandler -= new Cards.CardHandler(target_cHandler);
                        target[i].clear(true);
                    }
                }
            }
            if (coloda != null)
            {
                coloda.cHandler -= new Cards.CardHandler(coloda_cHandler);
                coloda.clear(true);
            }
            if (coloda3 != null)
            {
                coloda3.cHandler -= new Cards.CardHandler(coloda3_cHandler);
                coloda3.clear(true);
            }
            deck = new List<DeckCC[]>();
            target = new Deck[Data.ggd.ct];
            coloda = new Deck();
            coloda.IsStack = true;
            coloda3 = new Deck3();
            list = new Cards();
            list.Multiselect = true;
            int cc = 240;
            int cr = 0;
            if ((int)Build.VERSION.SdkInt < 21)
                main.clear();
            for (int i = 0; i < Data.ggd.bonus[0]; i++)
            {
                deck.Add(new DeckCC[Data.ggd.bonus[2]]);
                for (int j = 0; j < Data.ggd.bonus[2]; j++)
                {
                    deck[i][j] = new DeckCC();
                    deck[i][j].Angle = j % 2 == 0 ? new float[] { 0, 90 } : new float[] { 90, 0 };
                    deck[i][j].Multiselect = true;
                    deck[i][j].sort = ComparisonType.Suit;
                    if (Data.ggd.NoBuild != null)
                        deck[i][j].NoBuild = Data.ggd.NoBuild[j];
                    else
                        deck[i][j].NoBuild = 0;
                    if (Data.ggd.tableausequence != null)
                        deck[i][j].SEQ = Data.ggd.tableausequence[j];
                    else
                        deck[i][j].SEQ = Data.ggd.sequence;
                    if (Data.ggd.Spec != null)
                        deck[i][j].Spec = Data.ggd.Spec[j];
                    else
                        deck[i][j].Spec = Special.None;
                    deck[i][j].Active = true;
                    deck[i][j].DropZone = false;
                    deck[i][j].Num = j;
                    deck[i][j].cHandler += new Cards.CardHandler(tableau_cHandler);
                    main.AddView(deck[i][j].sp, new GridLayout.LayoutParams(GridLayout.InvokeSpec(0), GridLayout.InvokeSpec(j)));
                    if ((int)Android.OS.Build.VERSION.SdkInt < 21)
                        main.Add(cc, cr++);
                    deck[i][j].sp.SetZ(cc);
                    deck[i][j].level = i;
                }
                cc--;
            }
            if ((int)Build.VERSION.SdkInt < 21)
                main.sort();
            for (int i = 0; i < target.Count(); i++)
            {
                target[i] = new Deck();
                target[i].Active = true;
                target[i].Back = false;
                target[i].DropZone = true;
                if (Data.ggd.targetorcell != null)
                    target[i].FreeCell = Data.ggd.targetorcell[i];
                else
                    target[i].FreeCell = 0;
                if (Data.ggd.TargetBuild != null)
                    target[i].Build = Data.ggd.TargetBuild[i];
                target[i].Type = DeckType.Foundation;
                if (Data.ggd.TargetBase != null)
                    target[i].TargetBase = Data.ggd.TargetBase[i];
                if (i >= Data.ggd.targetsequence.Length)
                    target[i].SEQ = Data.ggd.targetsequence[0];
                else
                    target[i].SEQ = Data.ggd.targetsequence[i];
                main2.AddView(target[i].bsw);
                target[i].cHandler += new Cards.CardHandler(target_cHandler);
            }
            if (Data.ggd.NoMainDeck == 0)
            {
                if (Data.ggd.dealtowaste > 0)
                {
                    coloda3.Back = false;
                    coloda3.Multiselect = true;
                    coloda3.OneCard = false;
                    coloda3.DropZone = true;
                    coloda3.Active = true;
                    main2.AddView(coloda3.sw);
                    coloda3.cHandler += new Cards.CardHandler(coloda3_cHandler);
                }
                coloda.Active = true;
                coloda.Back = true;
                coloda.Multiselect = true;
                coloda.cHandler += new Cards.CardHandler(coloda_cHandler);
                main2.AddView(coloda.bsw);
            }
            allow = true;
            resize();
        }

        private void coloda_cHandler(object sender, DeckArgs e)
        {
            coloda_PointerPressed(sender);
        }

        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
            Data.bonus = 0;
            allow = false;
            Data.state = 0;
            if (Data.score == 1)
                Data.s4et = 0;
            else if (Data.score == 2)
                Data.s4et = -52;
            else if (Data.score == 3)
                Data.s4et = -52 + mUtils.Stat.vegas;
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            if (!regenerate)
                mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            makecolumns();
            setbaseimages();
            if (Data.score == 2 || Data.score == 3)
            {
                if (Data.VegasLimit == 1)
                    Data.ggd.redeal = Data.ggd.draw - 1;
            }
            {
                CColGen c = new CColGen();
                c.suits = Data.ggd.suits;
                c.Decs = Data.ggd.numdeck + 1;
                c.Back = (Data.ggd.allopen != 1) ? true : false;
                if (Data.ggd.cards != null)
                    c.ranges = Data.ggd.cards;
                c.Generate(regenerate);
                if (Data.ggd.SetBase > 0)
                {
                    int n = 0;
                    var cs = c.Get();
                    int i = 0;
                    int s = cs.Suit;
                    for (; target[i].FreeCell != 0; i++) ;
                    if (i < Data.ggd.ct)
                    {
                        target[i].Add(cs);
                        Data.ggd.basecard = cs.Range;
                        setbaseimages();
                        n++;
                        for (; n < Data.ggd.SetBase; n++)
                        {
                            i = 0;
                            for (; (i < Data.ggd.ct) && ((target[i].FreeCell != 0) || (target[i].Count > 0)); i++) ;
                            if (i >= Data.ggd.ct)
                                break;
                            s++;
                            if (s >= 4)
                                s = 0;
                            cs = c.Get(s, Data.ggd.basecard);
                            if (cs == null)
                                break;
                            target[i].Add(cs);
                        }
                    }
                }
                switch (Data.mode)
                {
                    case Games.TABLEMAT2:
                        {
                            Card c1 = c.GetRange(1);
                            int s = c1.Suit;
                            target[0].Insert(c1, 0);
                            c1 = c.GetRange(13);
                            if (c1.Suit == s)
                            {
                                coloda.Add(c1);
                                c1 = c.GetRange(13);
                            }
                            target[2].Insert(c1, 0);
                        }
                        break;
                    case Games.CRAZYQUILTT:
                        {
                            int i = 0;
                            for (; i < 4; i++)
                                target[i].Insert(c.GetRange(1), 0);
                            for (; i < Data.ggd.ct; i++)
                                target[i].Insert(c.GetRange(13), 0);
                        }
                        break;
                    case Games.CRAZYQUILTR:
                        {
                            int i = 0;
                            for (; i < 4; i++)
                                target[i].Insert(c.Get(i, 1), 0);
                            for (; i < Data.ggd.ct; i++)
                                target[i].Insert(c.Get(i - 4, 13), 0);
                        }
                        break;
                    case Games.CRAZYQUILT:
                        {
                            int i = 0;
                            for (; i < 4; i++)
                                target[i].Insert(c.Get(i, 1), 0);
                            for (; i < Data.ggd.ct; i++)
                                target[i].Insert(c.Get(i - 4, 13), 0);
                        }
                        break;
                    case Games.LEAKYQUILT:
                        {
                            int i = 0;
                            for (; i < 4; i++)
                                target[i].Insert(c.Get(i, 1), 0);
                            for (; i < Data.ggd.ct; i++)
                                target[i].Insert(c.Get(i - 4, 13), 0);
                        }
                        break;
                    case Games.CRAZYDIAMOND:
                        {
                            int i = 0;
                            for (; i < 4; i++)
                                target[i].Insert(c.Get(i, 1), 0);
                            for (i = 0; i < 4; i++)
                                target[i + 4].Insert(c.Get(i, 1), 0);
                            for (i = 0; i < 4; i++)
                                target[i + 8].Insert(c.Get(i, 13), 0);
                            for (i = 0; i < 4; i++)
                                target[i + 12].Insert(c.Get(i, 13), 0);
                        }
                        break;
                    case Games.CRAZYCLUB:
                        {
                            int i = 0;
                            for (; i < 4; i++)
                                target[i].Insert(c.Get(i, 1), 0);
                            for (i = 0; i < 4; i++)
                                target[i + 4].Insert(c.Get(i, 1), 0);
                            for (i = 0; i < 4; i++)
                                target[i + 8].Insert(c.Get(i, 13), 0);
                            for (i = 0; i < 4; i++)
                                target[i + 12].Insert(c.Get(i, 13), 0);
                        }
                        break;
                    case Games.CRAZYSPADE:
                        {
                            int i = 0;
                            for (; i < 4; i++)
                                target[i].Insert(c.Get(i, 1), 0);
                            for (i = 0; i < 4; i++)
                                target[i + 4].Insert(c.Get(i, 1), 0);
                            for (i = 0; i < 4; i++)
                                target[i + 8].Insert(c.Get(i, 13), 0);
                            for (i = 0; i < 4; i++)
                                target[i + 12].Insert(c.Get(i, 13), 0);
                        }
                        break;
                    case Games.CRAZYHEART:
                        {
                            int i = 0;
                            for (; i < 4; i++)
                                target[i].Insert(c.Get(i, 1), 0);
                            for (i = 0; i < 4; i++)
                                target[i + 4].Insert(c.Get(i, 1), 0);
                            for (i = 0; i < 4; i++)
                                target[i + 8].Insert(c.Get(i, 13), 0);
                            for (i = 0; i < 4; i++)
                                target[i + 12].Insert(c.Get(i, 13), 0);
                        }
                        break;
                }
                if ((Data.ggd.Golf > 0) && (Data.ggd.basecard > 0) && (Data.ggd.ct == 1))
                    target[0].Add(c.Get());
                deal(c);
            }
            Data.redeal2 = Data.ggd.redeal;
            coloda.State();
            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        private void setz()
        {
            if (Data.ggd.bonus[0] > 1)
            {
                for (int i = 0; i < Data.ggd.bonus[2]; i++)
                {
                    for (int j = 0; j < Data.ggd.bonus[1]; j++)
                    {
                        if (deck[0][i][j].Range == Card.EmptyRange)
                        {
                            for (int z = 1; z < Data.ggd.bonus[0]; z++)
                            {
                                deck[z - 1][i][j].set(deck[z][i][j].Suit, deck[z][i][j].Range);
                                deck[z][i][j].setMC(0, Card.EmptyRange);
                            }
                        }
                    }
                }
            }
            if (Data.ggd.allopen == 0)
            {
                for (int i = 0; i < Data.ggd.bonus[2]; i++)
                {
                    for (int j = 0; j < Data.ggd.bonus[1]; j++)
                    {
                        if (CrazyQuiltCanMove(deck[0][i][j]))
                        {
                            if (deck[0][i][j].Back)
                                deck[0][i][j].Back = false;
                        }
                    }
                }
            }
        }

        private void deal(CColGen c)
        {
            Card cc = null;
            for (int p = 0; p < deck.Count; p++)
            {
                for (int n = 0, i = 0; (i < Data.ggd.bonus[2]) && (c.Count > 0); i++)
                {
                    for (int j = 0; (j < Data.ggd.bonus[1]) && (c.Count > 0); j++)
                    {
                        cc = null;
                        if ((Data.ggd.tocoloda != null) && (Data.ggd.tocoloda.Contains(n)))
                        {
                            cc = new Card(0, 0);
                            cc.setMC(0, Card.EmptyRange);
                        }
                        if (cc == null)
                            cc = c.Get();
                        deck[p][i].Add(cc);
                        n++;
                    }
                }
            }
            setz();
            while ((cc = c.Get()) != null)
            {
                cc.Back = true;
                coloda.Add(cc);
            }
        }

        private static DeckCC DeckFromCard(Card c)
        {
            if ((c.pd != null) && (c.pd is DeckCC))
                return c.pd as DeckCC;
            return null;
        }

        private static Deck TargetFromCard(Card c)
        {
            if ((c.pd != null) && (c.pd is Deck))
            {
                Deck t = (c.pd as Deck);
                if (!t.IsStack)
                    return t;
            }
            return null;
        }

        private Card Selected()
        {
            Card c = null;
            if ((c = coloda3.FirstSelected()) != null)
                return c;
            for (int p = 0; p < deck.Count; p++)
            {
                for (int i = 0; i < Data.ggd.bonus[2]; i++)
                {
                    if ((c = deck[p][i].FirstSelected()) != null)
                        return c;
                }
            }
            return c;
        }

        public override void DealNext()
        {
        }

        public override void DealGolf()
        {
        }

        public override void autofinishStart()
        {
        }

        private bool chkend()
        {
            int i = 0;
            if (Data.ggd.Golf > 0)
            {
                for (int p = 0; p < deck.Count; p++)
                {
                    for (i = 0; i < Data.ggd.bonus[2]; i++)
                    {
                        for (int j = 0; j < deck[p][i].Count; j++)
                        {
                            if (deck[p][i][j].Range != Card.EmptyRange)
                                return false;
                        }
                    }
                }
                return true;
            }
            if (coloda3.Count > 0)
                return false;
            if (coloda.Count > 0)
                return false;
            for (int p = 0; p < deck.Count; p++)
            {
                for (i = 0; i < Data.ggd.bonus[2]; i++)
                {
                    for (int j = 0; j < deck[p][i].Count; j++)
                    {
                        if (deck[p][i][j].Range != Card.EmptyRange)
                            return false;
                    }
                }
            }
            for (i = 0; i < Data.ggd.ct; i++)
            {
                if ((target[i].Count > 0) && (target[i].FreeCell != 0))
                    return false;
            }
            return true;
        }

        private DeckCC SelectedDeck()
        {
            for (int p = 0; p < deck.Count; p++)
            {
                for (int i = 0; i < Data.ggd.bonus[2]; i++)
                {
                    if (deck[p][i].FirstSelected() != null)
                        return deck[p][i];
                }
            }
            return null;
        }

        private Deck SelectedTarget()
        {
            for (int i = 0; i < Data.ggd.ct; i++)
            {
                if (target[i].FirstSelected() != null)
                    return target[i];
            }
            return null;
        }

        private Card SelectedFromColoda()
        {
            Card c = null;
            if ((c = coloda3.FirstSelected()) != null)
                return c;
            return null;
        }

        public override bool ForMove(Card c)
        {
            if (c.Back)
                return false;
            if (Data.time == 0)
                StartTimer();
            if (Data.ggd.basecard == 0)
            {
                Data.ggd.basecard = c.Range;
                setbaseimages();
            }
            if (coloda3.Contains(c))
            {
                coloda3.Select05(c);
                for (int p = 0; p < deck.Count; p++)
                {
                    for (int j = 0; j < Data.ggd.bonus[2]; j++)
                    {
                        deck[p][j].DeselectAll();
                    }
                }
                for (int j = 0; j < Data.ggd.ct; j++)
                {
                    target[j].DeselectAll();
                }
                return true;
            }
            else
            {
                Deck t = TargetFromCard(c);
                if (t != null)
                {
                    t.Select05(c);
                    for (int p = 0; p < deck.Count; p++)
                    {
                        for (int j = 0; j < Data.ggd.bonus[2]; j++)
                        {
                            deck[p][j].DeselectAll();
                        }
                    }
                    coloda3.DeselectAll();
                    return true;
                }
            }
            if (DeckFromCard(c) == null)
                return false;
            if (!CanMoveFull(c))
                return false;
            for (int p = 0; p < deck.Count; p++)
            {
                for (int j = 0; j < Data.ggd.bonus[2]; j++)
                {
                    deck[p][j].DeselectAll();
                }
            }
            for (int j = 0; j < Data.ggd.ct; j++)
            {
                target[j].DeselectAll();
            }
            coloda3.DeselectAll();
            c.Select05();
            return true;
        }

        private bool Select(Card c)
        {
            if (c.Back)
                return false;
            if (Data.time == 0)
                StartTimer();
            if (Data.ggd.basecard == 0)
            {
                Data.ggd.basecard = c.Range;
                setbaseimages();
            }
            if (coloda3.Contains(c))
            {
                coloda3.Select(c);
                for (int p = 0; p < deck.Count; p++)
                {
                    for (int j = 0; j < Data.ggd.bonus[2]; j++)
                    {
                        deck[p][j].DeselectAll();
                    }
                }
                for (int j = 0; j < Data.ggd.ct; j++)
                {
                    target[j].DeselectAll();
                }
                return true;
            }
            else
            {
                Deck t = TargetFromCard(c);
                if (t != null)
                {
                    for (int j = 0; j < Data.ggd.ct; j++)
                    {
                        target[j].DeselectAll();
                    }
                    t.Select(c);
                    for (int p = 0; p < deck.Count; p++)
                    {
                        for (int j = 0; j < Data.ggd.bonus[2]; j++)
                        {
                            deck[p][j].DeselectAll();
                        }
                    }
                    coloda3.DeselectAll();
                    return true;
                }
            }
            if (DeckFromCard(c) == null)
                return false;
            Deselect();

            if (CanMoveFull(c))
                c.SelectNA();
            return true;
        }

        private void Deselect()
        {
            for (int p = 0; p < deck.Count; p++)
            {
                for (int j = 0; j < Data.ggd.bonus[2]; j++)
                {
                    deck[p][j].DeselectAll();
                }
            }
            for (int j = 0; j < Data.ggd.ct; j++)
            {
                target[j].DeselectAll();
            }
            coloda3.DeselectAll();
        }

        private void coloda3Remove(Card c)
        {
            coloda3.Remove(c, false);
            if ((coloda3.Count == 0) && (list.Count > 0))
            {
                for (int i = Data.ggd.draw; (list.Count > 0) && (i > 0);)
                {
                    Card x = list[list.Count - 1];
                    list.Remove(x);
                    coloda3.Insert(x, 0);
                    i--;
                }
            }
        }

        public override bool SaveStateToStream(System.IO.Stream stream, bool isundo)
        {
            if (Data.state != 0)
                return false;
            Data.ToStream(stream);
            byte[] T;
            for (int p = 0; p < deck.Count; p++)
            {
                for (int i = 0; i < deck[p].Count(); i++)
                {
                    T = new byte[] { 222, 222, (byte)p, 222, (byte)i };
                    deck[p][i].SaveToStream(T, stream);
                }
            }
            for (int i = 0; (i < Data.ggd.ct) && (i < target.Count()); i++)
            {
                T = new byte[] { 212, 212, 212, (byte)i };
                target[i].SaveToStream(T, stream);
            }
            T = new byte[] { 213, 213, 213, 1 };
            coloda.SaveToStream(T, stream);
            T = new byte[] { 214, 214, 214, 1 };
            coloda3.SaveToStream(T, stream);
            T = new byte[] { 215, 215, 215, 1 };
            list.SaveToStream(T, stream);
            if (!isundo)
                undo.Save();
            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
                return false;
            allow = false;
            if (Data.FromBytes(array))
            {
                if (!isundo)
                    undo.Load();
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);
                makecolumns();
                setbaseimages();
                for (int p = 0; p < deck.Count; p++)
                {
                    for (int i = 0; i < Data.ggd.bonus[2]; i++)
                    {
                        byte[] T2 = new byte[] { 222, 222, (byte)p, 222, (byte)i };
                        deck[p][i].clear();
                        deck[p][i].FromBytes(T2, array);
                        deck[p][i].State();
                    }
                }

                for (int i = 0; i < target.Length; i++)
                {
                    byte[] T2 = new byte[] { 212, 212, 212, (byte)i };
                    target[i].clear();
                    target[i].FromBytes(T2, array);
                    target[i].State();
                }
                byte[] T = new byte[] { 213, 213, 213, 1 };
                coloda.clear();
                coloda.FromBytes(T, array);
                coloda.State();
                T = new byte[] { 214, 214, 214, 1 };
                coloda3.clear();
                coloda3.FromBytes(T, array);
                T = new byte[] { 215, 215, 215, 1 };
                list.clear();
                list.FromBytes(T, array);
                setz();
                infoupdate();
                resize();
                StartTimer();
                Data.stop = 0;
                return true;
            }
            return false;
        }

        private void setbaseimages(bool empty = false)
        {
            for (int p = 0; p < deck.Count; p++)
            {
                for (int i = 0; i < Data.ggd.bonus[2]; i++)
                {
                    deck[p][i].State();
                }
            }
            for (int i = 0; i < target.Length; i++)
            {
                target[i].State();
            }
        }

        public CCBoard(RelativeLayout cnv)
            : base(cnv)
        {
            panel = new LinearLayout(Card._Activity);
            Card.ESOpa = 0.001f;
            main = new mUtils.OrdGridLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity);
            canva.AddView(panel);
            panel.Orientation = Android.Widget.Orientation.Vertical;
            repos();
            mUtils.Stat.Load();
        }

        private void coloda3_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;
            if ((e.Card == null) || (e.Action == CardAction.Tap))
            {
                coloda3_PointerPressed(sender);
                return;
            }
            switch (e.Action)
            {
                case CardAction.DTap:
                    if (coloda3[coloda3.Count - 1].Equals(e.Card))
                    {
                        e.Card.Deselect();
                        for (int i = 0; i < Data.ggd.ct; i++)
                        {
                            var t = target[i];
                            if ((t.Count > 0) && (t.FreeCell == 0))
                            {
                                Card c = t[0];
                                if (IsNext(e.Card, c, true))
                                {
                                    if (Data.IsTargetColor(c, e.Card, (coloda.Count == 0) && (coloda3.Count == 0)))
                                    {
                                        Card n = new Card(e.Card.Suit, e.Card.Range);
                                        makeundo();
                                        coloda3Remove(e.Card);
                                        t.Insert(n, 0);
                                        Score(10);
                                        chk();
                                        return;
                                    }
                                }
                            }
                        }
                        for (int i = 0; (i < Data.ggd.ct) && ((e.Card.Range == Data.ggd.basecard) || (Data.ggd.TargetBase != null)); i++)
                        {
                            var t = target[i];
                            if ((t.Count == 0) && (t.FreeCell == 0) && CanPutToEmptyTarget(e.Card, t))
                            {
                                Card n = new Card(e.Card.Suit, e.Card.Range);
                                makeundo();
                                coloda3Remove(e.Card);
                                t.Insert(n, 0);
                                Score(10);
                                chk();
                                return;
                            }
                        }
                    }
                    break;
                case CardAction.Tap:
                    coloda3_PointerPressed(sender);
                    break;
                case CardAction.None:
                    coloda3.Deselect();
                    break;
                case CardAction.Drop:
                    {
                        object o = e.obj;
                        if (o != null)
                        {
                            if (o is DeckCC)
                            {
                                Deselect();
                                return;
                            }
                            else if (o is Deck)
                            {
                                Deck t = o as Deck;
                                if (!Select(e.Card))
                                    break;
                                if (t.FreeCell == 0)
                                {
                                    if (t.Count > 0)
                                    {
                                        if (IsNext(e.Card, t[0], true))
                                        {
                                            if (Data.IsTargetColor(t[0], e.Card, (coloda.Count == 0) && (coloda3.Count == 0)))
                                            {
                                                makeundo();
                                                coloda3Remove(e.Card);
                                                e.Card.Deselect();
                                                t.Insert(e.Card, 0);
                                                Score(10);
                                                chk();
                                            }
                                        }
                                        coloda3.Deselect();
                                        break;
                                    }
                                    else
                                    {
                                        if (CanPutToEmptyTarget(e.Card, t))
                                        {
                                            makeundo();
                                            coloda3Remove(e.Card);
                                            e.Card.Deselect();
                                            t.Add(e.Card);
                                            Score(10);
                                            chk();
                                        }
                                    }
                                }
                                else
                                {
                                    if (t.Count < t.FreeCell)
                                    {
                                        makeundo();
                                        coloda3Remove(e.Card);
                                        e.Card.Deselect();
                                        t.Insert(e.Card, 0);
                                        chk();
                                    }
                                }
                            }
                        }
                        coloda3.Deselect();
                        break;
                    }
            }
        }

        private void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;
            if (Data.time == 0)
                StartTimer();
            if ((Data.ggd.basecard == 0) && (coloda.Count > 0))
            {
                Data.ggd.basecard = coloda[0].Range;
                setbaseimages();
            }
            if (coloda.Count > 0)
            {
                if (Data.ggd.Golf > 0)
                {
                    mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                    Card c = coloda[0];
                    coloda.Remove(c, false);
                    c.Back = false;
                    target[0].Insert(c, 0);
                    chk();
                }
                else if (Data.ggd.WasteCapasity > coloda3.Count)
                {
                    makeundo();
                    Card c = null;
                    while (coloda3.Count > 0)
                    {
                        c = coloda3[0];
                        coloda3.Remove(c, false);
                        list.Add(c);
                    }
                    int n = Data.ggd.draw;
                    for (int i = coloda.Count - 1; (i >= 0) && (n > 0); i--, n--)
                    {
                        c = coloda[i];
                        coloda.Remove(c, false);
                        coloda3.Add(c);
                    }
                }
                else
                {
                    mUtils.mSound.PlayEffect("/Sound/Error.mp3");
                }
            }
            else
            {
                if (Data.redeal2 > 0)
                {
                    if (list.Count > 0 || coloda3.Count > 0)
                    {
                        mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                        makeundo();
                        Card c = null;
                        while (coloda3.Count > 0)
                        {
                            c = coloda3[0];
                            coloda3.Remove(c, false);
                            list.Add(c);
                        }
                        c = null;
                        while (list.Count > 0)
                        {
                            c = list[list.Count - 1];
                            list.Remove(c);
                            coloda.Add(c);
                        }
                        Data.redeal2--;
                        if (Data.score == 1)
                        {
                            int n = 0;
                            if ((Data.ggd.draw == 3) && (Data.ggd.redeal - Data.redeal2 > 3))
                                n = -20;
                            else if ((Data.ggd.draw == 2) && (Data.ggd.redeal - Data.redeal2 > 2))
                                n = -60;
                            else if ((Data.ggd.draw == 1) && (Data.ggd.redeal - Data.redeal2 > 1))
                                n = -100;
                            Score(n);
                        }
                    }
                    else
                    {
                        mUtils.mSound.PlayEffect("/Sound/Error.mp3");
                    }
                }
                else
                {
                    mUtils.mSound.PlayEffect("/Sound/Error.mp3");
                }
            }
        }

        private void coloda3_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;
            if (coloda3.Count > 0)
            {
                if (Data.time == 0)
                    StartTimer();
                DeckCC dc = SelectedDeck();
                if (dc != null)
                {
                    Card sc = dc.FirstSelected();
                    if ((sc != null) && (Data.ggd.playtowaste > 0))
                    {
                        Card c = coloda3[coloda3.Count - 1];
                        if (IsNext(sc, c, true) || IsNext(c, sc, true))
                        {
                            if (Data.IsTargetColor(c, sc, (coloda.Count == 0) && (coloda3.Count == 0)))
                            {
                                makeundo();
                                while (coloda3.Count > 0)
                                {
                                    c = coloda3[0];
                                    coloda3.Remove(c, false);
                                    list.Add(c);
                                }

                                c = new Card(sc.Suit, sc.Range);
                                sc.setMC(0, Card.EmptyRange);
                                coloda3.Insert(c, 0);
                                chk();
                                return;
                            }
                        }
                    }
                }
                if (coloda3[coloda3.Count - 1].IsSelected)
                    coloda3[coloda3.Count - 1].Deselect();
                else
                {
                    Deselect();
                    coloda3[coloda3.Count - 1].Select();
                    if (Data.ggd.basecard == 0)
                    {
                        Data.ggd.basecard = coloda3[coloda3.Count - 1].Range;
                        setbaseimages();
                    }
                }
            }
        }

        private void makeundo()
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            SaveStateToStream(ms, true);
            undo.Add(new UndoItem(ms));
            dm(BoardState.Undo);
        }

        private bool CanPutToEmptyTarget(Card c, Deck target)
        {
            if (target.Build == Ranges.SameHanafuda)
            {
                return (c.Suit == 0) && (c.Range == target.TargetBase);
            }
            if ((Data.ggd.targetanybysuit > 0) && !SuitTargets(c.Suit))
                return false;
            if (Data.ggd.AnyOnFoundation == 1)
                return true;
            if (target.TargetBase >= 0)
            {
                if (target.TargetBase == c.Range)
                    return true;
            }
            else if (c.Range == Data.ggd.basecard)
                return true;
            return false;
        }

        private void target_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;
            if (sender is Deck)
            {
                Deck t = sender as Deck;
                if (t != null)
                {
                    if (t.FreeCell == 0)
                    {
                        if (t.Count == 0)
                        {
                            DeckCC dc = SelectedDeck();
                            if (dc != null)
                            {
                                Card sc = dc.FirstSelected();
                                if ((sc != null) && CanPutToEmptyTarget(sc, t))
                                {
                                    makeundo();
                                    Card c = new Card(sc.Suit, sc.Range);
                                    sc.setMC(0, Card.EmptyRange);
                                    t.DeselectAll();
                                    t.Insert(c, 0);
                                    Score(10);
                                    chk();
                                    Deselect();
                                }
                            }
                            else
                            {
                                Deck ct = SelectedTarget();
                                if (ct != null)
                                {
                                    if (ct.FreeCell != 0)
                                    {
                                        Card sc = ct.FirstSelected();
                                        if ((sc != null) && CanPutToEmptyTarget(sc, t))
                                        {
                                            makeundo();
                                            ct.Remove(sc, false);
                                            sc.Deselect();
                                            t.Insert(sc, 0);
                                            Score(10);
                                            chk();
                                        }
                                    }
                                }
                                else
                                {
                                    Card sc = SelectedFromColoda();
                                    if ((sc != null) && CanPutToEmptyTarget(sc, t))
                                    {
                                        makeundo();
                                        coloda3Remove(sc);
                                        sc.Deselect();
                                        t.Add(sc);
                                        Score(10);
                                        chk();
                                    }
                                }
                            }
                        }
                    }
                    else if (t.Count == 0)
                    {
                        DeckCC dc = SelectedDeck();
                        if (dc != null)
                        {
                            Card sc = dc.FirstSelected();
                            if ((sc != null) && (t.Count < t.FreeCell))
                            {
                                makeundo();
                                Card c = new Card(sc.Suit, sc.Range);
                                sc.setMC(0, Card.EmptyRange);
                                t.DeselectAll();
                                t.Insert(c, 0);
                                chk();
                                Deselect();
                            }
                        }
                        else
                        {
                            Card sc = SelectedFromColoda();
                            if ((sc != null) && (t.Count < t.FreeCell))
                            {
                                makeundo();
                                coloda3Remove(sc);
                                sc.Deselect();
                                t.Add(sc);
                                chk();
                            }
                        }
                    }
                }
            }
        }

        private bool SuitTargets(int suit)
        {
            bool p = false;
            int min = 100, max = 0;
            for (int i = 0; i < Data.ggd.ct; i++)
            {
                if (target[i].Count < min)
                    min = target[i].Count;
                if (target[i].Count > max)
                    max = target[i].Count;
            }
            if (min == max)
                return true;
            for (int i = 0; i < Data.ggd.ct; i++)
            {
                if (target[i].Count > min)
                {
                    if (suit == target[i][0].Suit)
                        return true;
                    else
                        return false;
                }
            }
            return p;
        }

        private bool IsNext(Card target, Card source, bool targ = false, bool sele = false)
        {
            if ((targ) && (Data.ggd.targetanybysuit > 0) && (!SuitTargets(target.Suit)))
                return false;
            if ((target.pd is DeckCC) && (!sele) && (!targ))
            {
                DeckCC d = target.pd as DeckCC;
                if (d.Storage != 200)
                {
                    if (d.Storage <= d.Count)
                        return false;
                    else if (source.pd is DeckCC)
                    {
                        DeckCC ds = source.pd as DeckCC;
                        if (d.Storage < d.Count + ds.Count - source.posY)
                            return false;
                    }
                }
            }
            if ((targ) && (Data.ggd.TargetBuild != null) && (source.pd.Type == DeckType.Foundation) && (source.pd.Build == Ranges.AnyButExist))
            {
                if (source.pd.Equals(this.target[0]))
                    return true;
                for (int i = 0; i < Data.ggd.ct; i++)
                {
                    if (source.pd.Equals(this.target[i]))
                    {
                        if (i == 0) return true;
                        else
                        {
                            if ((this.target[i - 1].FreeCell == 0) && (this.target[i - 1].FirstByRange(target.Range) != null))
                                return true;
                        }
                    }
                }
                return false;
            }
            return Data.IsNext(target, source, targ, sele);
        }

        private bool CrazyQuiltCanMove(Card c)
        {
            bool r = false;
            if (c.pd is DeckCC)
            {
                DeckCC d = c.pd as DeckCC;
                int k = 0;
                int pl = d.level;
                if (d.Angle[0] == 0)
                    k = ((c.posY % 2) == 0) ? 0 : 90;
                else
                    k = ((c.posY % 2) != 0) ? 0 : 90;
                if (k == 0)
                {
                    if ((c.posY == 0) || (c.posY == d.Count - 1))
                        return true;
                    else if ((d[c.posY - 1].Range == Card.EmptyRange) || (d[c.posY + 1].Range == Card.EmptyRange))
                        return true;
                }
                else
                {
                    if ((d.Num == 0) || (d.Num == Data.ggd.bonus[2] - 1))
                        return true;
                    else if ((deck[pl][d.Num - 1].Count == 0) || (deck[pl][d.Num + 1].Count == 0))
                        return true;
                    else if ((deck[pl][d.Num - 1][c.posY].Range == Card.EmptyRange) || (deck[pl][d.Num + 1][c.posY].Range == Card.EmptyRange))
                        return true;
                }
            }
            return r;
        }

        private bool CanMoveFull(Card c)
        {
            bool yes = false;
            if (c.Range != Card.EmptyRange)
            {
                yes = CrazyQuiltCanMove(c);
            }
            return yes;
        }

        private void tableau_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;
            bool quilt = false;
            switch (e.Action)
            {
                case CardAction.DTap:
                    if ((Data.ggd.Golf == 0) && CanMoveFull(e.Card))
                    {
                        e.Card.Deselect();
                        for (int i = 0; i < target.Length; i++)
                        {
                            var t = target[i];
                            if ((t.Count > 0) && (t.FreeCell == 0))
                            {
                                Card c = t[0];
                                if (IsNext(e.Card, c, true))
                                {
                                    if (Data.IsTargetColor(c, e.Card, (coloda.Count == 0) && (coloda3.Count == 0)))
                                    {
                                        makeundo();
                                        Card n = new Card(e.Card.Suit, e.Card.Range);
                                        e.Card.setMC(0, Card.EmptyRange);
                                        t.Insert(n, 0);
                                        Score(10);
                                        chk();
                                        return;
                                    }
                                }
                            }
                        }
                        for (int i = 0; (i < target.Length) && ((e.Card.Range == Data.ggd.basecard) || (Data.ggd.TargetBase != null)); i++)
                        {
                            var t = target[i];
                            if ((t.Count == 0) && (t.FreeCell == 0) && CanPutToEmptyTarget(e.Card, t))
                            {
                                makeundo();
                                Card n = new Card(e.Card.Suit, e.Card.Range);
                                e.Card.setMC(0, Card.EmptyRange);
                                t.Insert(n, 0);
                                Score(10);
                                chk();
                                return;
                            }
                        }
                    }
                    break;
                case CardAction.None:
                    Deselect();
                    return;
                case CardAction.Drop:
                    {
                        object o = e.obj;
                        if (o != null)
                        {
                            if (o is Deck3)
                            {
                                if ((coloda3.Count > 0) && (Data.ggd.playtowaste > 0))
                                {
                                    Card c = coloda3[coloda3.Count - 1];
                                    if (IsNext(e.Card, c, true) || IsNext(c, e.Card, true))
                                    {
                                        if (Data.IsTargetColor(c, e.Card, (coloda.Count == 0) && (coloda3.Count == 0)))
                                        {
                                            makeundo();
                                            while (coloda3.Count > 0)
                                            {
                                                c = coloda3[0];
                                                coloda3.Remove(c, false);
                                                list.Add(c);
                                            }
                                            c = new Card(e.Card.Suit, e.Card.Range);
                                            e.Card.setMC(0, Card.EmptyRange);
                                            coloda3.Insert(c, 0);
                                            chk();
                                        }
                                    }
                                }
                            }
                            else if (o is Deck)
                            {
                                Deck t = o as Deck;
                                if (!Select(e.Card))
                                    break;
                                if (t.FreeCell == 0)
                                {
                                    if (t.Count > 0)
                                    {
                                        DeckCC sd = SelectedDeck();
                                        if (Data.ggd.Golf > 0)
                                        {
                                            if (IsNext(e.Card, t[0], true))
                                            {
                                                makeundo();
                                                Card c = new Card(e.Card.Suit, e.Card.Range);
                                                e.Card.setMC(0, Card.EmptyRange);
                                                t.Insert(c, 0);
                                                Score(10);
                                                chk();
                                            }
                                        }
                                        else
                                        {
                                            if (IsNext(e.Card, t[0], true))
                                            {
                                                if (Data.IsTargetColor(t[0], e.Card, (coloda.Count == 0) && (coloda3.Count == 0)) && sd.SelectedCount() == 1)
                                                {
                                                    makeundo();
                                                    Card c = new Card(e.Card.Suit, e.Card.Range);
                                                    e.Card.setMC(0, Card.EmptyRange);
                                                    t.Insert(c, 0);
                                                    Score(10);
                                                    chk();
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (SelectedDeck().SelectedCount() == 1 && CanPutToEmptyTarget(e.Card, t))
                                        {
                                            makeundo();
                                            Card c = new Card(e.Card.Suit, e.Card.Range);
                                            e.Card.setMC(0, Card.EmptyRange);
                                            t.Add(c);
                                            Score(10);
                                            chk();
                                        }
                                    }
                                }
                                else
                                {
                                    if (SelectedDeck().SelectedCount() == 1 && t.Count < t.FreeCell)
                                    {
                                        makeundo();
                                        Card c = new Card(e.Card.Suit, e.Card.Range);
                                        e.Card.setMC(0, Card.EmptyRange);
                                        t.Add(c);
                                        chk();
                                    }
                                }
                            }
                        }
                        Deselect();
                        return;
                    }
                case CardAction.Tap:
                    var dc = sender as DeckCC;
                    if (e.Card.Back)
                    {
                        if (CrazyQuiltCanMove(e.Card))
                        {
                            e.Card.Back = false;
                            Score(5);
                            return;
                        }
                    }
                    else
                    {
                        if ((Data.ggd.Golf > 0) && !e.Card.IsSelected && (Selected() == null) && CrazyQuiltCanMove(e.Card))
                        {
                            e.Card.Deselect();
                            for (int i = 0; i < target.Length; i++)
                            {
                                var t = target[i];
                                if ((t.Count > 0) && (t.FreeCell == 0))
                                {
                                    Card c = t[0];
                                    if (IsNext(e.Card, c, true))
                                    {
                                        Card n = new Card(e.Card.Suit, e.Card.Range);
                                        makeundo();
                                        e.Card.setMC(0, Card.EmptyRange);
                                        t.Insert(n, 0);
                                        Score(10);
                                        chk();
                                        Deselect();
                                        return;
                                    }
                                }
                            }
                            for (int i = 0; (i < target.Length) && ((e.Card.Range == Data.ggd.basecard) || (Data.ggd.TargetBase != null)); i++)
                            {
                                var t = target[i];
                                if ((t.Count == 0) && (t.FreeCell == 0) && CanPutToEmptyTarget(e.Card, t))
                                {
                                    Card n = new Card(e.Card.Suit, e.Card.Range);
                                    makeundo();
                                    e.Card.setMC(0, Card.EmptyRange);
                                    t.Insert(n, 0);
                                    Score(10);
                                    chk();
                                    Deselect();
                                    return;
                                }
                            }
                            Deselect();
                            return;
                        }
                        else if ((dc.NoBuild > 0) && (dc.NoBuild == 2) && (!quilt))
                        {
                            Card c = new Card(e.Card.Suit, e.Card.Range);
                            e.Card.setMC(0, Card.EmptyRange);
                            dc.Add(c);
                            Deselect();
                            return;
                        }
                        else if (e.Card.IsSelected)
                        {
                            (sender as DeckCC).Deselect();
                        }
                        else
                        {
                            Select(e.Card);
                        }
                    }
                    break;
            }
        }

        private void target_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;
            if (e.Card == null)
            {
                target_PointerPressed(sender);
                return;
            }
            if ((sender as Deck).FreeCell != 0)
                target_cHandlerF(sender, e);
            else
                target_cHandlerT(sender, e);
        }

        private void target_cHandlerF(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;
            switch (e.Action)
            {
                case CardAction.None:
                    {
                        Deselect();
                        break;
                    }
                case CardAction.DTap:
                    {
                        e.Card.Deselect();
                        for (int i = 0; i < Data.ggd.ct; i++)
                        {
                            var t = target[i];
                            if ((t.Count > 0) && (t.FreeCell == 0))
                            {
                                var d = e.Card.pd as Deck;
                                Card c = t[0];
                                if (IsNext(e.Card, c, true))
                                {
                                    if (Data.IsTargetColor(c, e.Card, (coloda.Count == 0) && (coloda3.Count == 0)))
                                    {
                                        Card n = new Card(e.Card.Suit, e.Card.Range);
                                        makeundo();
                                        d.Remove(e.Card, false);
                                        t.Insert(n, 0);
                                        Score(10);
                                        chk();
                                        return;
                                    }
                                }
                            }
                        }
                        for (int i = 0; (i < Data.ggd.ct) && ((e.Card.Range == Data.ggd.basecard) || (Data.ggd.TargetBase != null)); i++)
                        {
                            var t = target[i];
                            if ((t.Count == 0) && (t.FreeCell == 0) && CanPutToEmptyTarget(e.Card, t))
                            {
                                var d = e.Card.pd as Deck;
                                Card n = new Card(e.Card.Suit, e.Card.Range);
                                makeundo();
                                d.Remove(e.Card, false);
                                t.Insert(n, 0);
                                Score(10);
                                chk();
                                return;
                            }
                        }
                        break;
                    }
                case CardAction.Drop:
                    {
                        object o = e.obj;
                        if (o != null)
                        {
                            if (o is DeckCC)
                            {
                                Deselect();
                                break;
                            }
                            else if (o is Deck)
                            {
                                Deck t = o as Deck;
                                if (t.FreeCell != 0)
                                {
                                    e.Card.Deselect();
                                    break;
                                }
                                if (!Select(e.Card))
                                    break;
                                if (t.Count > 0)
                                {
                                    Deck q = sender as Deck;
                                    if (IsNext(e.Card, t[0], true))
                                    {
                                        if (Data.IsTargetColor(t[0], e.Card, (coloda.Count == 0) && (coloda3.Count == 0)))
                                        {
                                            makeundo();
                                            q.Remove(e.Card, false);
                                            e.Card.Deselect();
                                            t.Insert(e.Card, 0);
                                            Score(10);
                                            chk();
                                        }
                                    }
                                }
                                else
                                {
                                    Deck q = sender as Deck;
                                    if (CanPutToEmptyTarget(e.Card, t))
                                    {
                                        makeundo();
                                        q.Remove(e.Card, false);
                                        e.Card.Deselect();
                                        t.Insert(e.Card, 0);
                                        Score(10);
                                        chk();
                                    }
                                }
                            }
                        }
                        Deselect();
                        break;
                    }
                case CardAction.Tap:
                    {
                        Deck tc = sender as Deck;
                        DeckCC sd = SelectedDeck();
                        if (sd != null)
                        {
                            Card sc = sd.FirstSelected();
                            if ((sc != null) && (sd.SelectedCount() == 1))
                            {
                                if (tc.Count < tc.FreeCell)
                                {
                                    makeundo();
                                    Card c = new Card(sc.Suit, sc.Range);
                                    sc.setMC(0, Card.EmptyRange);
                                    sc.Deselect();
                                    tc.Insert(c, 0);
                                }
                            }
                        }
                        else
                        {
                            Card sc = SelectedFromColoda();
                            if (sc != null)
                            {
                                if (tc.Count < tc.FreeCell)
                                {
                                    makeundo();
                                    coloda3Remove(sc);
                                    sc.Deselect();
                                    tc.Insert(sc, 0);
                                    Score(10);
                                }
                            }
                            else
                            {
                                if (e.Card.IsSelected)
                                    (sender as Deck).DeselectAll();
                                else
                                    Select(e.Card);
                            }
                        }
                        break;
                    }
            }
            chk();
        }

        private void target_cHandlerT(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;
            switch (e.Action)
            {
                case CardAction.None:
                    {
                        Deselect();
                        break;
                    }
                case CardAction.Drop:
                    {
                        object o = e.obj;
                        if (o != null)
                        {
                            if ((o is Deck) && (Data.ggd.TargetWork > 0))
                            {
                                Deck q = o as Deck;
                                Deck d = sender as Deck;
                                if (q.Count > 0)
                                {
                                    if (IsNext(e.Card, q[0], true))
                                    {
                                        if (Data.IsTargetColor(q[0], e.Card, (coloda.Count == 0) && (coloda3.Count == 0)))
                                        {
                                            makeundo();
                                            d.Remove(e.Card, false);
                                            q.Insert(e.Card, 0);
                                        }
                                    }
                                }
                                else
                                {
                                    if (CanPutToEmptyTarget(e.Card, q))
                                    {
                                        makeundo();
                                        d.Remove(e.Card, false);
                                        q.Add(e.Card);
                                    }
                                }
                                Deselect();
                                break;
                            }
                            else if (o is DeckCC)
                            {
                                Data.IsFromFund();
                                Deselect();
                                break;
                            }
                        }
                        Deselect();
                    }
                    break;
                case CardAction.Tap:
                    {
                        Deck tc = sender as Deck;
                        DeckCC sd = SelectedDeck();
                        if (sd != null)
                        {
                            Card sc = sd.FirstSelected();
                            if (IsNext(sc, e.Card, true))
                            {
                                if (Data.IsTargetColor(e.Card, sc, (coloda.Count == 0) && (coloda3.Count == 0)) && sd.SelectedCount() == 1)
                                {
                                    makeundo();
                                    Card c = new Card(sc.Suit, sc.Range);
                                    sc.setMC(0, Card.EmptyRange);
                                    sc.Deselect();
                                    tc.Insert(c, 0);
                                    Score(10);
                                }
                            }
                            Deselect();
                        }
                        else
                        {
                            Deck td = SelectedTarget();
                            if (td != null)
                            {
                                if ((td.FreeCell != 0) || (Data.ggd.TargetWork > 0))
                                {
                                    Card sc = td.FirstSelected();
                                    if (sc != null)
                                    {
                                        if (IsNext(sc, e.Card, true))
                                        {
                                            if (Data.IsTargetColor(e.Card, sc, (coloda.Count == 0) && (coloda3.Count == 0)) && td.SelectedCount() == 1)
                                            {
                                                makeundo();
                                                td.Remove(sc, false);
                                                sc.Deselect();
                                                tc.Insert(sc, 0);
                                                Score(10);
                                            }
                                        }
                                    }
                                }
                                Deselect();
                            }
                            else
                            {
                                Card sc = SelectedFromColoda();
                                if (sc != null)
                                {
                                    if (IsNext(sc, e.Card, true))
                                    {
                                        if (Data.IsTargetColor(e.Card, sc, (coloda.Count == 0) && (coloda3.Count == 0)))
                                        {
                                            makeundo();
                                            coloda3Remove(sc);
                                            sc.Deselect();
                                            tc.Insert(sc, 0);
                                            Score(10);
                                        }
                                    }
                                }
                                else
                                {
                                    if (Data.IsFromFund())
                                    {
                                        if (e.Card.IsSelected)
                                            (sender as Deck).DeselectAll();
                                        else
                                            Select(e.Card);
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
            chk();
        }

        private void chk()
        {
            setz();
            if (chkend())
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }
        }

        private void size(int w, int h)
        {
            panelWidth = w;
            panelHeight = h;
            if (deck != null)
                resize();
        }

        private void resize()
        {
            int w = panelWidth;
            int h = panelHeight;
            if ((w == 0) || (h == 0) || (!allow))
                return;
            bool horz = (Card.swfromh(10) > 10);
            int i;
            int cr = Data.ggd.bonus[2];
            int cu = Data.ggd.bonus[1];
            int inw = 0;
            int inh = 0;
            int cw = 0;
            int ch = 0;
            int fw = 0;
            int fh = 0;
            int tew = 0;
            int teh;
            if (w >= h)
            {
                panel.Orientation = Android.Widget.Orientation.Horizontal;
                inw = h / cu;
                do
                {
                    inw--;
                    if (horz)
                    {
                        inh = inw - 2;
                        cw = Card.shfromw(inh);
                    }
                    else
                    {
                        cw = inw - 2;
                        inh = Card.swfromh(cw);
                    }
                    tew = inw * cu;
                    fw = inw * cr;
                    teh = tew;
                    fh = w - fw;
                    int k = teh / (cw + 2);
                    ch = (Data.ggd.ca / k + 2) * (inh + 2);
                } while (ch > fh);
            }
            else
            {
                panel.Orientation = Android.Widget.Orientation.Vertical;
                inw = w / cr;
                do
                {
                    inw--;
                    if (horz)
                    {
                        inh = inw - 2;
                        cw = Card.shfromw(inh);
                    }
                    else
                    {
                        cw = inw - 2;
                        inh = Card.swfromh(cw);
                    }
                    tew = inw * cu;
                    fw = inw * cr;
                    teh = h - tew;
                    fh = fw;
                    int k = fh / (inh + 2);
                    ch = (Data.ggd.ca / k + 2) * (cw + 2);
                } while (ch > teh);
            }
            Cards._ch = cw;
            Cards._cw = inh;
            repos();
            panel.SetWH(panelWidth, panelHeight);
            main.SetWH(fw, tew);
            main2.SetWH(fh, teh);
            ChkCardSize();
            int ins = (Cards._ch > Cards._cw) ? Cards._ch : Cards._cw;
            for (int p = 0; p < deck.Count; p++)
            {
                for (i = 0; i < Data.ggd.bonus[2]; i++)
                {
                    deck[p][i].Size(ins, tew);
                }
            }
            for (i = 0; i < target.Length; i++)
            {
                target[i].Size(Cards._cw, Cards._ch, (int)(Cards._cw * 1.2));
            }
            if (Data.ggd.NoMainDeck == 0)
            {
                coloda.Size(Cards._cw, Cards._ch, (int)(Cards._cw * 1.1));
                if (Data.ggd.dealtowaste > 0)
                {
                    coloda3.Size((int)(Cards._cw * ((Data.ggd.draw == 1) ? 1.1 : 1.3)), Cards._ch);
                }
            }
        }

        private void repos()
        {
            panel.RemoveAllViews();
            if (panelWidth <= panelHeight)
            {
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
            }
            else
            {
                if (Data.lr == 0)
                {
                    panel.AddView(main);
                    panel.AddView(main2);
                }
                else
                {
                    panel.AddView(main2);
                    panel.AddView(main);
                }
            }
        }
    }
}
