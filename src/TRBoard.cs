using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using mUtils;
using Java.Lang;

namespace fenmevan
{
    public class TRBoard : CGameEngine
    {
        public RowLayout main;
        public RowLayout main2;

        Deck2[] deck;
        Deck[] target;
        Deck coloda;
        Cards list;
        Deck3 coloda3;

        bool allow = false;

        int colodaf;
        int wastef;

        Card T_sr;
        Deck2 T_sd;
        Deck T_sd2;
        Deck2 T_td2;
        Deck T_td;
        bool T_cont;
        List<int> numdecks;
        List<Card> cardds;

        double Width;
        double Height;

        public override void Dispose()
        {
        }

        public override void TimerProc()
        {
            Data.time++;

            if (Data.score == 1 && Data.time % 10 == 0 && Data.s4et - 2 >= 0)
                Data.s4et -= 2;

            infoupdate();
        }

        void Score(int s)
        {
            if (Data.score == 1)
            {
                if (Data.ggd.Golf > 0)
                {
                    if (s == 10) { Data.s4et += (1 + Data.bonus); Data.bonus++; }
                    else if (s == -5) { Data.bonus = 0; Data.s4et += s; }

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
            {
                for (int i = 0; i < deck.Length; i++)
                    deck[i].Update();
            }
            if (target != null)
            {
                for (int i = 0; i < target.Length; i++)
                    target[i].Update();
            }

            if (coloda != null && coloda != null)
                coloda.Update();
            if (coloda3 != null && coloda3 != null)
                coloda3.Update();
        }

        int FreeCellRestrict()
        {
            int r = 0;
            if (Data.FreeCellRestrict == 0 || Data.ggd.targetorcell == null || Data.ggd.IgnoreFreeCellRestriction == 1)
                return 1000;

            for (int i = 0; i < Data.ggd.ct; i++)
            {
                if (target[i].FreeCell != 0)
                {
                    if (target[i].Count == 0)
                        r++;
                }
            }

            return r;
        }

        void makecolumns()
        {
            colodaf = 0;
            wastef = 0;

            if (Data.ggd.Ganjifa)
            {
                Data.ggd.PrefCT = 16;
                Card.staticoverride = CardType.ganjifa;
            }

            main.RemoveAllViews();
            main2.RemoveAllViews();

            if (deck != null)
                for (int i = 0; i < deck.Count(); i++)
                    if (deck[i] != null)
                    {
                        deck[i].cHandler -= tableau_cHandler;
                        deck[i].clear(true);
                    }

            if (target != null)
                for (int i = 0; i < target.Count(); i++)
                    if (target[i] != null)
                    {
                        target[i].cHandler -= target_cHandler;
                        target[i].clear(true);
                    }

            if (coloda != null)
            {
                coloda.cHandler -= coloda_cHandler;
                coloda.clear(true);
            }
            if (coloda3 != null)
            {
                coloda3.cHandler -= coloda3_cHandler;
                coloda3.clear(true);
            }
            deck = new Deck2[Data.ggd.ca];
            target = new Deck[Data.ggd.ct];
            coloda = new Deck();
            coloda.IsStack = true;
            coloda3 = new Deck3();

            list = new Cards();
            list.Multiselect = true;

            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i] = new Deck2();
                deck[i].U0 = i;
                deck[i].DropZone = true;
                deck[i].Multiselect = true;
                deck[i].sort = ComparisonType.Suit;

                if (Data.ggd.NoBuild != null)
                    deck[i].NoBuild = Data.ggd.NoBuild[i];
                else
                    deck[i].NoBuild = 0;

                if (Data.ggd.TableauBase != null)
                    deck[i].TargetBase = Data.ggd.TableauBase[i];
                if (Data.ggd.TableauSuits != null)
                    deck[i].SuitFlag = Data.ggd.TableauSuits[i];

                if (Data.ggd.tableausequence != null)
                    deck[i].SEQ = Data.ggd.tableausequence[i];
                else
                    deck[i].SEQ = Data.ggd.sequence;

                if (Data.ggd.TableauBuild != null)
                    deck[i].Build = Data.ggd.TableauBuild[i];
                else
                    deck[i].Build = Data.ggd.Build;

                if (Data.ggd.Spec != null)
                    deck[i].Spec = Data.ggd.Spec[i];
                else
                    deck[i].Spec = Special.None;

                if (Data.ggd.tableauadder != null)
                {
                    if (i >= Data.ggd.tableauadder.Length)
                        deck[i].Adder = Data.ggd.tableauadder[0];
                    else
                        deck[i].Adder = Data.ggd.tableauadder[i];
                }
                else
                    deck[i].Adder = 0;

                main.AddView(deck[i].sw);

                deck[i].Active = true;
                deck[i].VisibleSelection = true;
                deck[i].Disabled = ((Data.ggd.all[i] != 0) ? false : true);
                deck[i].Storage = Data.ggd.all[i];
                if (Data.ggd.all[i] == -1000)
                {
                    deck[i].Disabled = true;
                    colodaf = i;
                }
                if (Data.ggd.all[i] == -1300)
                {
                    deck[i].Disabled = true;
                    wastef = i;
                }

                if (Data.ggd.all[i] >= 1300)
                {
                    wastef = i;
                    deck[i].Storage = Data.ggd.all[i] - 1300;
                }
                else if (Data.ggd.all[i] >= 1000)
                {
                    colodaf = i;
                    deck[i].Storage = Data.ggd.all[i] - 1000;
                }

                deck[i].cHandler += tableau_cHandler;
            }

            for (int i = 0; i < target.Length; i++)
            {
                target[i] = new Deck();
                target[i].Active = true;
                target[i].Back = false;
                target[i].U0 = i;
                target[i].DropZone = true;

                if (Data.ggd.targetorcell != null)
                    target[i].FreeCell = Data.ggd.targetorcell[i];
                else
                    target[i].FreeCell = 0;

                if (Data.ggd.TargetBuild != null)
                {
                    if (i >= Data.ggd.TargetBuild.Length)
                        target[i].Build = Data.ggd.TargetBuild[0];
                    else
                        target[i].Build = Data.ggd.TargetBuild[i];
                }

                if (i >= Data.ggd.targetsequence.Count())
                    target[i].SEQ = Data.ggd.targetsequence[0];
                else
                    target[i].SEQ = Data.ggd.targetsequence[i];

                if (Data.ggd.TargetSuits != null)
                    target[i].SuitFlag = Data.ggd.TargetSuits[i];

                if (Data.ggd.TSpec != null)
                    target[i].Spec = Data.ggd.TSpec[i];
                else
                    target[i].Spec = Special.None;

                if (Data.ggd.TargetBase != null)
                    target[i].TargetBase = Data.ggd.TargetBase[i];

                if (Data.ggd.targetadder != null)
                {
                    if (i >= Data.ggd.targetadder.Length)
                        target[i].Adder = Data.ggd.targetadder[0];
                    else
                        target[i].Adder = Data.ggd.targetadder[i];
                }
                else
                    target[i].Adder = 0;

                if (Data.ggd.targetcap != null)
                {
                    if (i >= Data.ggd.targetcap.Length)
                        target[i].Storage = Data.ggd.targetcap[0];
                    else
                        target[i].Storage = Data.ggd.targetcap[i];
                }
                else
                    target[i].Storage = 200;

                target[i].Type = DeckType.Foundation;

                main2.AddView(target[i].bsw);
                target[i].cHandler += target_cHandler;
            }

            if (Data.ggd.NoMainDeck == 0)
            {
                coloda.Back = true;
                coloda.Multiselect = true;
                coloda.DropZone = false;
                coloda.Active = true;

                coloda.cHandler += coloda_cHandler;

                if (Data.ggd.dealtowaste > 0)
                {
                    coloda3.Back = false;
                    coloda3.Multiselect = true;
                    coloda3.OneCard = false;
                    coloda3.Active = true;
                    coloda3.DropZone = true;

                    main2.AddView(coloda3.sw);

                    coloda3.cHandler += coloda3_cHandler;
                }

                main2.AddView(coloda.bsw);
            }

            allow = true;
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
                Data.s4et = (Data.ggd.gid == Games.CANFIELD) ? -50 : -52;
            else if (Data.score == 3)
                Data.s4et = -52 + Stat.vegas;
            Data.time = 0;
            Data.stop = 0;
            T_cont = false;

            undo.Clear();
            dm(BoardState.Undo);

            StopTimer();

            if (!regenerate)
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

            makecolumns();

            setbaseimages();

            if (Data.score == 2 || Data.score == 3)
                if (Data.VegasLimit == 1)
                    Data.ggd.redeal = Data.ggd.draw - 1;

            CColGen c = new CColGen();
            c.suits = Data.ggd.suits;
            c.Decs = Data.ggd.numdeck + 1;
            c.Back = (Data.ggd.allopen == 1) ? false : true;
            if (Data.ggd.cards != null)
                c.ranges = Data.ggd.cards;
            c.Generate(regenerate);

            if (Data.ggd.SetBase > 0)
            {
                int bc = 0;
                Card cb = (Data.ggd.SetBase < 200) ? c.Get() : new Card(0, 1);

                int tc = 0;
                int suit = cb.Suit;
                while (target[tc].FreeCell != 0)
                    tc++;

                if (tc < Data.ggd.ct)
                {
                    if (Data.ggd.SetBase < 200)
                    {
                        target[tc].Add(cb);
                        Data.ggd.basecard = cb.Range;
                        bc++;
                    }

                    setbaseimages();

                    for (int i = bc; i < Data.ggd.SetBase; i++)
                    {
                        tc = 0;
                        while (true)
                        {
                            if (target[tc].FreeCell == 0 && target[tc].Count == 0)
                                break;
                            tc++;
                            if (tc >= Data.ggd.ct)
                                break;
                        }

                        if (tc >= Data.ggd.ct)
                            break;

                        suit++;
                        if (suit >= 4)
                            suit = 0;

                        Card c1 = null;

                        if (Data.ggd.TargetBase != null)
                            c1 = c.Get(suit, target[tc].TargetBase);
                        else
                            c1 = c.Get(suit, Data.ggd.basecard);

                        if (c1 == null)
                            break;

                        target[tc].Add(c1);
                    }

                }
            }

            switch (Data.mode)
            {
                case Games.SUITYOURSELF:
                    Card csy = c.Get();
                    Data.User1 = csy.Suit;

                    target[csy.Range - 1].Add(csy);
                    break;
                case Games.VAJRA:
                    {
                        int i = 0;
                        Card cv = c.Get();
                        cv.Back = false;
                        deck[i].Add(cv);

                        while (i < Data.ggd.ca && c.Count > 0)
                        {
                            Card cv2 = c.Get();
                            cv2.Back = false;
                            if (cv2.Range == Card.RangeK)
                                i++;
                            deck[i].Add(cv2);
                        }
                    }
                    break;
                case Games.MAKARA:
                    {
                        int i = 0;
                        Card cv = c.Get();
                        cv.Back = false;
                        deck[i].Add(cv);

                        while (i < Data.ggd.ca && c.Count > 0)
                        {
                            Card cv2 = c.Get();
                            cv2.Back = false;
                            if (cv2.Range == Card.RangeJ)
                                i++;
                            deck[i].Add(cv2);
                        }
                    }
                    break;
                case Games.KHADGA:
                    {
                        int i = 0;
                        Card cv = c.Get();
                        cv.Back = false;
                        deck[i].Add(cv);

                        while (i < Data.ggd.ca && c.Count > 0)
                        {
                            Card cv2 = c.Get();
                            cv2.Back = false;
                            if (cv2.Range == Card.RangeA)
                                i++;
                            deck[i].Add(cv2);
                        }
                    }
                    break;
                case Games.WISTERIA:
                    {
                        int s = 3;
                        int i = 0;
                        while (i < Data.ggd.ca && c.Count > 0)
                        {
                            Card cv = c.Get();
                            cv.Back = false;

                            if (cv.Suit == s)
                                i++;

                            deck[i].Add(cv);
                        }
                    }
                    break;
                case Games.STRIPTEASEII:
                    for (int i = 0; i < 4; i++)
                    {
                        Card c1 = new Card(i, 12);
                        c1.Back = false;
                        deck[i].Add(c1);
                    }
                    for (int i = 0; i < Data.ggd.ca; i++)
                    {
                        Card c1 = c.Get();
                        c1.Back = true;
                        deck[i].Add(c1);
                    }
                    break;
                case Games.FOURSUP:
                    for (int i = 0; i < Data.ggd.ct; i++)
                        target[i].Insert(c.GetRange(4));
                    break;
                case Games.FREEKINGS:
                    for (int i = 0, kc = 0; i < Data.ggd.ct && kc < 4; i++)
                        if (target[i].FreeCell == 1)
                        {
                            target[i].Insert(c.GetRange(13));
                            kc++;
                        }
                    break;
                case Games.FIVES:
                    for (int i = 0; i < 4; i++)
                    {
                        target[i].Insert(c.Get(i, 5));
                        target[i + 4].Insert(c.Get(i, 5));
                    }
                    break;
                case Games.BIGBRAID:
                    for (int i = 0; i < Data.ggd.ct; i++) if (target[i].FreeCell > 0)
                            target[i].Insert(c.Get());
                    break;
                case Games.VENTURA:
                    for (int i = 0; i < Data.ggd.ct; i++)
                        target[i].Insert(c.Get());
                    break;
                case Games.TAYMYR:
                    target[0].Insert(c.Get(0, 1));
                    target[1].Insert(c.Get(1, 1));
                    target[2].Insert(c.Get(2, 13));
                    break;
                case Games.ODDSANDEVENS:
                    for (int i = 0; i < Data.ggd.ct; i++)
                        target[i].Insert(c.GetRange((i > 7) ? 1 : 2));
                    break;
                case Games.ROYALSOLITAIREII:
                    {
                        for (int i = 0; i < Data.ggd.ct; i++)
                            target[i].Insert(c.GetRange(1));

                        Card cv2 = c.GetRange(12);
                        int i2 = 0;

                        deck[i2].Add(cv2);

                        while (i2 < Data.ggd.ca && c.Count > 0)
                        {
                            Card cv = c.Get();
                            cv.Back = false;
                            if (cv.Range == 12)
                                i2++;
                            deck[i2].Add(cv);
                        }
                    }
                    break;
                case Games.ROYALSOLITAIRE:
                    {
                        for (int i = 0; i < Data.ggd.ct; i++)
                            target[i].Insert(c.GetRange(1));

                        Card cv2 = c.GetRange(12);
                        int i2 = 0;

                        deck[i2].Add(cv2);

                        while (i2 < Data.ggd.ca && c.Count > 0)
                        {
                            Card cv = c.Get();
                            cv.Back = false;
                            if (cv.Range == 12)
                                i2++;
                            deck[i2].Add(cv);
                        }
                    }
                    break;
                case Games.ALZAMIENTO:
                    {
                        int i = 0;

                        while (i < Data.ggd.ca && c.Count > 0)
                        {
                            Card cv = c.Get();
                            cv.Back = false;
                            if (cv.Range == 1)
                                i++;
                            deck[i].Add(cv);
                        }
                    }
                    break;
                case Games.HOGATZA:
                    for (int i = 0; i < Data.ggd.ct; i++)
                        target[i].Insert(c.GetRange(i + 1));
                    break;
                case Games.LEAPYEAR:
                    for (int i = 0; i < Data.ggd.ct; i++)
                        target[i].Insert(c.GetRange(1));
                    break;
                case Games.TWORINGS:
                    for (int i = 0; i < Data.ggd.ct; i++)
                        target[i].Insert(c.GetRange((i > 7) ? 6 : 7));
                    break;
                case Games.SIXESANDSEVENS:
                    for (int i = 0; i < Data.ggd.ct; i++)
                        target[i].Insert(c.GetRange((i > 7) ? 6 : 7));
                    break;
                case Games.ZEUS:
                    for (int i = 0; i < Data.ggd.ct; i++)
                        target[i].Insert(c.GetRange((i > 7) ? 2 : 1));
                    break;
                case Games.MOUNTOLYMPUS:
                    for (int i = 0; i < Data.ggd.ct; i++)
                        target[i].Insert(c.GetRange((i > 7) ? 2 : 1));
                    break;
                case Games.MOUNTOLYMPUSII:
                    for (int i = 0; i < Data.ggd.ct; i++)
                        target[i].Insert(c.GetRange((i > 7) ? 2 : 1));
                    break;
            }

            if (Data.ggd.Golf > 0)
            {
                if (Data.ggd.basecard > 0 && Data.ggd.ct == 1)
                    if (c.Count > 0)
                        target[0].Add(c.Get());
            }

            deal(c);
            Data.redeal2 = Data.ggd.redeal;
            coloda.State();
            infoupdate();
            resize();
        }

        int FindTarget(Card c, List<int> tl)
        {
            int k = 0;
            while (true)
            {
                if (c.Suit + k * 4 >= tl.Count)
                    return -1;
                if (target[tl[c.Suit + k * 4]].NextRange() == c.Range)
                    return tl[c.Suit + k * 4];
                k++;
            }
        }

        void deal(CColGen c)
        {
            Card c1 = null;
            int k = 1;
            int i;

            List<int> tl = new List<int>();

            int j = 0;

            if (Data.ggd.targetorcell != null)
            {
                for (j = 0; j < Data.ggd.ct; j++)
                    if (Data.ggd.targetorcell[j] == 0)
                        tl.Add(j);
            }
            else
            {
                for (j = 0; j < Data.ggd.ct; j++)
                    tl.Add(j);
            }

            int[] deal = Data.ggd.deal.Clone() as int[];

            while (k > 0)
            {
                k = 0;
                for (i = 0; i < Data.ggd.ca && c.Count > 0; i++)
                {
                    int kc = deck[i].Count;
                    if (deal[i] > kc)
                    {
                        c1 = c.Get();

                        if (Data.ggd.allopen > 0)
                            c1.Back = false;
                        else
                        {
                            if (Data.ggd.open[i] >= 0)
                            {
                                if (Data.ggd.open[i] < 100)
                                {
                                    int ooo = Data.ggd.deal[i] - Data.ggd.open[i];
                                    if (kc >= ooo)
                                        c1.Back = false;
                                    else
                                        c1.Back = true;
                                }
                                else
                                {
                                    int oo = Data.ggd.open[i] / 100;
                                    int oo2 = Data.ggd.open[i] - oo * 100;
                                    int oo3 = Data.ggd.deal[i] - oo2;
                                    if (kc >= oo3)
                                        c1.Back = false;
                                    else
                                    {
                                        if (kc < oo)
                                            c1.Back = false;
                                        else
                                            c1.Back = true;
                                    }
                                }
                            }
                            else if (Data.ggd.open[i] == -1)
                                c1.Back = ((kc % 2 == 0) ? false : true);
                            else if (Data.ggd.open[i] == -2)
                                c1.Back = ((kc % 2 == 0) ? true : false);
                            else if (Data.ggd.open[i] == -3)
                            {
                                c1.Back = ((kc % 2 == 0) ? false : true);
                                if (deal[i] == kc + 1)
                                    c1.Back = false;
                            }
                            else if (Data.ggd.open[i] == -4)
                            {
                                c1.Back = ((kc % 2 == 0) ? true : false);
                                if (deal[i] == kc + 1)
                                    c1.Back = false;
                            }
                        }

                        if (Data.ggd.firsttofoundation > 0)
                        {
                            int bb = FindTarget(c1, tl);
                            if (bb != -1)
                            {
                                target[bb].Insert(c1);
                                if (Data.ggd.firsttofoundation == 1)
                                    deal[i]--;
                            }
                            else
                                deck[i].Add(c1);
                        }
                        else
                            deck[i].Add(c1);

                        k++;
                    }
                }
            }

            if (Data.ggd.allcards == 1)
                while (c.Count > 0)
                {
                    for (i = 0; i < Data.ggd.ca && c.Count > 0; i++)
                        if (Data.ggd.all[i] > 0 && Data.ggd.deal[i] > 0)
                        {
                            c1 = c.Get();
                            c1.Back = false;
                            deck[i].Add(c1);
                        }
                }

            while ((c1 = c.Get()) != null)
            {
                c1.Back = true;
                coloda.Add(c1);
            }
        }

        static Deck2 DeckFromCard(Card c)
        {
            if (c.pd != null)
                if (c.pd is Deck2)
                    return c.pd as Deck2;
            return null;
        }

        static Deck TargetFromCard(Card c)
        {
            if (c.pd != null)
                if (c.pd is Deck)
                {
                    Deck d = c.pd as Deck;
                    if (!d.IsStack)
                        return d;
                }

            return null;
        }

        Card Selected()
        {
            Card c = null;

            if ((c = coloda3.FirstSelected()) != null)
                return c;

            for (int i = 0; i < Data.ggd.ca; i++)
                if ((c = deck[i].FirstSelected()) != null)
                    return c;

            return c;
        }

        int chkauto()
        {
            int r = 0;

            if (Data.ggd.Spider > 0)
                return 0;

            if (Data.ggd.Golf > 0)
                return 0;

            if (Data.ggd.TargetSync != null)
                return 0;

            if (coloda3.Count > 0)
                return 0;

            if (coloda.Count > 0)
                return 0;

            for (int i = 0; i < Data.ggd.ct; i++)
            {
                if ((target[i].Count == 0) && (target[i].FreeCell == 0))
                    return 0;
                else if ((target[i].Count > 0) && (target[i].FreeCell != 0))
                    return 0;
            }

            for (int i = 0; i < Data.ggd.ca; i++)
            {
                for (int j = 0; j < deck[i].Count; j++)
                {
                    if (deck[i][j].Back)
                        return 0;

                    if (j < deck[i].Count - 1)
                        if (IsNext(deck[i][j], deck[i][j + 1]) == false)
                            return 0;
                }

                r += deck[i].Count;
            }

            return r;
        }

        bool IsDecksEmpty()
        {
            for (int i = 0; i < Data.ggd.ca; i++)
                if (deck[i].Count > 0)
                    return false;

            return true;
        }

        void autofinish()
        {
            mSound.PlayEffect("/Sound/autofinish.mp3");

            Data.stop = 1;

            StopTimer();

            T_cont = true;
            dm(BoardState.AutoFinish);
        }

        Deck2 FirstReservNE()
        {
            for (int i = 0; i < Data.ggd.ca; i++)
                if (deck[i].Count > 0 && deck[i].NoBuild > 0)
                    return deck[i];
            return null;
        }

        void chkempty()
        {
            if (Data.ggd.ReShuffle == 4)
            {
                for (int i = 0; i < Data.ggd.ca; i++)
                    if (deck[i].Spec.HasBitFlag(Special.Duchess))
                    {
                        bool b = true;
                        if (coloda.Count == 0 && coloda3.Count == 0 && list.Count == 0)
                            b = false;
                        deck[i].Back = b;
                    }
            }

            if (Data.ggd.FillEmptySpaces >= 1)
            {
                Deck2 d;

                if (Data.ggd.FillEmptySpaces == 3 || Data.ggd.FillEmptySpaces == 4 || (Data.ggd.FillEmptySpaces == 5 && coloda.Count == 0 && coloda3.Count == 0))
                {
                    d = FirstReservNE();

                    for (int i = 0; i < Data.ggd.ca && d != null; i++)
                    {
                        if (Data.ggd.all[i] > deck[i].Count && deck[i].Count == 0 && deck[i].NoBuild == 0 && !deck[i].Spec.HasBitFlag(Special.NoDeal))
                        {
                            Card c = d[d.Count - 1];
                            c.Back = false;
                            c.Hidden = false;
                            d.DeselectAll();
                            d.Select(c);
                            d.Extract(deck[i]);

                            d = FirstReservNE();
                        }
                    }

                    if (Data.ggd.FillEmptySpaces == 3)
                        return;
                }

                if (Data.ggd.dealtowaste == 0)
                {
                    if (Card.SAnimation)
                    {
                        numdecks = new List<int>();
                        cardds = new List<Card>();

                        for (int i = 0; i < Data.ggd.ca && coloda.Count > 0; i++)
                            if (Data.ggd.all[i] > deck[i].Count && deck[i].Count == 0 && deck[i].NoBuild == 0 && !deck[i].Spec.HasBitFlag(Special.NoDeal))
                            {
                                Card c1 = coloda[0];
                                coloda.Remove(c1, false);
                                c1.Back = false;
                                c1.Hidden = true;

                                deck[i].Add(c1);

                                cardds.Add(c1);
                                numdecks.Add(i);
                            }
                        if (numdecks.Count > 0)
                        {
                            dm(BoardState.DealNext);
                            return;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Data.ggd.ca && coloda.Count > 0; i++)
                            if (Data.ggd.all[i] > deck[i].Count && deck[i].Count == 0 && deck[i].NoBuild == 0 && !deck[i].Spec.HasBitFlag(Special.NoDeal))
                            {
                                Card c1 = coloda[0];
                                coloda.Remove(c1, false);
                                c1.Back = false;
                                c1.Hidden = false;

                                deck[i].Add(c1);
                            }
                    }
                }
                else
                {
                    if (Card.SAnimation)
                    {
                        numdecks = new List<int>();
                        cardds = new List<Card>();

                        for (int i = 0; i < Data.ggd.ca && (coloda.Count > 0 || coloda3.Count > 0); i++)
                            if (Data.ggd.all[i] > deck[i].Count && deck[i].Count == 0 && deck[i].NoBuild == 0 && !deck[i].Spec.HasBitFlag(Special.NoDeal))
                            {
                                Card c1;

                                if (coloda3.Count > 0)
                                {
                                    c1 = coloda3[coloda3.Count - 1];
                                    coloda3Remove(c1);
                                }
                                else
                                {
                                    c1 = coloda[0];
                                    coloda.Remove(c1, false);
                                }
                                c1.Back = false;
                                c1.Hidden = true;

                                deck[i].Add(c1);

                                cardds.Add(c1);
                                numdecks.Add(i);
                            }

                        if (numdecks.Count > 0)
                        {
                            dm(BoardState.DealNext);
                            return;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Data.ggd.ca && (coloda.Count > 0 || coloda3.Count > 0); i++)
                            if (Data.ggd.all[i] > deck[i].Count && deck[i].Count == 0 && deck[i].NoBuild == 0 && !deck[i].Spec.HasBitFlag(Special.NoDeal))
                            {
                                Card c1;

                                if (coloda3.Count > 0)
                                {
                                    c1 = coloda3[coloda3.Count - 1];
                                    coloda3Remove(c1);
                                }
                                else
                                {
                                    c1 = coloda[0];
                                    coloda.Remove(c1, false);
                                }
                                c1.Back = false;
                                c1.Hidden = false;

                                deck[i].Add(c1);
                            }
                    }
                }
            }
        }

        public override void DealNext()
        {
            if (numdecks != null && numdecks.Count > 0)
            {
                int c0 = numdecks[0];
                T_sr = cardds[0];
                T_sd2 = coloda;
                T_td2 = deck[c0];

                numdecks.RemoveAt(0);
                cardds.RemoveAt(0);

                Data.stop = 1;

                T_sr.Hidden = true;

                fakecardmove(T_sd2.view.getRelativeLeft(canva), T_sd2.view.getRelativeTop(canva), T_td2.view.getRelativeLeft(canva), T_td2.view.getRelativeTop(canva), 200, T_sr);

                Card._Handler.PostDelayed(() =>
                {
                    T_sr.Hidden = false;
                    fakecardremove();
                    dm(BoardState.DealNext);
                },
                (350));
            }
            else
            {
                Data.stop = 0;
                if (Data.ggd.ReShuffle == 4)
                    chkempty();
            }
        }

        public override void DealGolf()
        {
            T_sr = target[0][0];
            T_sd2 = coloda;
            T_td = target[0];

            Data.stop = 1;
            T_sr.Hidden = true;
            fakecardmove(T_sd2.view.getRelativeLeft(canva), T_sd2.view.getRelativeTop(canva), T_td.view.getRelativeLeft(canva), T_td.view.getRelativeTop(canva), 200, T_sr);

            Card._Handler.PostDelayed(() =>
            {
                T_sr.Hidden = false;
                fakecardremove();
                chk();
                Data.stop = 0;
            },
            (350));
        }

        public override void autofinishStart()
        {
            while (!IsDecksEmpty() && T_cont)
            {
                T_cont = false;

                for (int i = 0; i < Data.ggd.ca && i < deck.Count(); i++)
                    if (deck[i].Count > 0)
                    {
                        T_sr = deck[i][deck[i].Count - 1];
                        for (int j = 0; j < Data.ggd.ct && j < target.Count(); j++)
                            if (target[j].FreeCell == 0)
                            {
                                Card c = target[j][0];

                                if (IsNext(T_sr, c, true, false))
                                    if (Data.IsTargetColor(c, T_sr, (coloda.Count == 0 && coloda3.Count == 0)))
                                    {
                                        T_sd = deck[i];
                                        T_td = target[j];
                                        T_cont = true;

                                        T_sr.Hidden = true;

                                        fakecardmove(T_sr.getRelativeLeft(canva), T_sr.getRelativeTop(canva), T_td.view.getRelativeLeft(canva), T_td.view.getRelativeTop(canva), 200, T_sr);

                                        Card._Handler.PostDelayed(() =>
                                        {
                                            T_sd.Remove(T_sr, false);
                                            T_sr.Hidden = false;
                                            T_td.Insert(T_sr);
                                            fakecardremove();

                                            if (chkend())
                                                dm(BoardState.Win);
                                            else
                                                dm(BoardState.AutoFinish);
                                        },
                                        (350));

                                        return;
                                    }
                            }
                    }
            }

            if (chkend())
                dm(BoardState.Win);

            Data.stop = 0;
        }

        bool chkend()
        {
            switch (Data.ggd.Endcondition)
            {
                case EndCondition.AllOnTableau:
                    if (coloda3.Count > 0)
                        return false;
                    if (coloda.Count > 0)
                        return false;

                    for (int i = 0; i < target.Length; i++)
                        if (target[i].Count > 0)
                            return false;
                    break;
                case EndCondition.AllOnTableauSpider:
                    if (coloda3.Count > 0)
                        return false;
                    if (coloda.Count > 0)
                        return false;
                    for (int i = 0; i < target.Length; i++)
                        if (target[i].Count > 0)
                            return false;
                    for (int i = 0; i < deck.Length; i++)
                        if (deck[i].Count > 0 && !IsRightSeq(deck[i][0]))
                            return false;
                    break;
                case EndCondition.EmptyDeckAndWaste:
                    if (coloda3.Count > 0)
                        return false;
                    if (coloda.Count > 0)
                        return false;
                    break;
                case EndCondition.NOnFundation:
                    int c = 0;
                    for (int i = 0; i < target.Length; i++)
                        if (target[i].FreeCell == 0)
                            c += target[i].Count;
                    if (c != Data.ggd.nOnFun)
                        return false;
                    break;
                case EndCondition.AllOnFundation:
                    if (coloda3.Count > 0)
                        return false;
                    if (coloda.Count > 0)
                        return false;

                    for (int i = 0; i < deck.Length; i++)
                        if (deck[i].Count > 0)
                            return false;

                    if (Data.ggd.HasSpecF(Special.ToWinOnly, true))
                    {
                        for (int i = 0; i < target.Length; i++)
                            if (target[i].Count > 0)
                                if (target[i].FreeCell != 0)
                                    return false;
                                else
                                if (target[i].FreeCell == 0 && !target[i].Spec.HasBitFlag(Special.ToWinOnly))
                                return false;
                    }
                    else
                        for (int i = 0; i < target.Length; i++)
                            if (target[i].Count > 0 && target[i].FreeCell != 0)
                                return false;
                    break;
                case EndCondition.AllOnFundationForceGolf:
                    if (coloda3.Count > 0)
                        return false;
                    for (int i = 0; i < deck.Length; i++)
                        if (deck[i].Count > 0)
                            return false;

                    for (int i = 0; i < target.Length; i++)
                        if (target[i].Count > 0 && target[i].FreeCell != 0)
                            return false;
                    break;
                case EndCondition.AllInOneOnTableau:
                    for (int i = 0; i < target.Length; i++)
                        if (target[i].Count > 0)
                            return false;
                    if (coloda3.Count > 0)
                        return false;
                    if (coloda.Count != 0)
                        return false;
                    int l = 0;
                    for (int i = 0; i < deck.Length; i++)
                    {
                        if (deck[i].Count > 0)
                        {
                            l++;
                            if (l > 1)
                                return false;
                        }
                    }
                    break;
            }

            return true;
        }

        Deck2 SelectedDeck()
        {
            Card c = null;

            for (int i = 0; i < Data.ggd.ca; i++)
                if ((c = deck[i].FirstSelected()) != null)
                    return deck[i];

            return null;
        }

        Deck SelectedTarget()
        {
            Card c = null;

            for (int i = 0; i < Data.ggd.ct; i++)
                if ((c = target[i].FirstSelected()) != null)
                    return target[i];

            return null;
        }

        Card SelectedFromColoda()
        {
            Card c = null;

            if ((c = coloda3.FirstSelected()) != null)
                return c;

            return null;
        }

        static bool IsLastInDeck(Card c)
        {
            Deck2 d = DeckFromCard(c);

            if (d == null)
                return false;

            if (c.posY + 1 == d.Count)
                return true;

            return false;
        }

        bool BlockedDeck(Deck2 d)
        {
            if (d != null)
                if (d.Spec.HasBitFlag(Special.BlockL) || d.Spec.HasBitFlag(Special.BlockR))
                {
                    int u = -1;
                    int v = -1;

                    for (int i = 0; i < deck.Count(); i++)
                        if (deck[i].Equals(d))
                        {
                            if (i < deck.Count() - 1)
                                v = i + 1;
                            if (i <= 0)
                                break;
                            u = i - 1;
                            break;
                        }

                    bool b1 = false;
                    if (u != -1 && deck[u].Count > 0)
                        b1 = true;
                    bool b2 = false;
                    if (v != -1 && deck[v].Count > 0)
                        b2 = true;

                    if (d.Spec.HasBitFlag(Special.BlockL) && d.Spec.HasBitFlag(Special.BlockR))
                        return b1 && b2;

                    if (d.Spec.HasBitFlag(Special.BlockL) && b1)
                        return true;

                    if (d.Spec.HasBitFlag(Special.BlockR) && b2)
                        return true;
                }

            return false;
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
                for (int i = 0; i < Data.ggd.ca; i++)
                    deck[i].DeselectAll();
                for (int i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();
                return true;
            }

            if (TargetFromCard(c) != null)
            {
                for (int i = 0; i < Data.ggd.ca; i++)
                    deck[i].DeselectAll();

                coloda3.DeselectAll();
                return true;
            }

            Deck2 d = DeckFromCard(c);

            if (d == null)
                return false;

            if (BlockedDeck(d))
                return false;

            for (int i = c.posY + 1; i < d.Count; i++)
            {
                if (d[i].Back && Data.ggd.xaoc != 3)
                    return false;

                if (!IsNext(d[i - 1], d[i], false, true))
                    return false;

                if (Data.IsColor(d[i], d[i - 1], true, false))
                    return false;
            }

            if (FreeCellRestrict() + 1 < d.Count - c.posY)
                return false;

            for (int i = 0; i < Data.ggd.ca; i++)
                deck[i].DeselectAll();

            for (int i = 0; i < Data.ggd.ct; i++)
                target[i].DeselectAll();

            coloda3.DeselectAll();

            return true;
        }

        bool MaxSelect(Card c)
        {
            Deck2 d2 = DeckFromCard(c);

            if (d2 == null)
                return false;

            Card ci = c;

            while (!Select(ci))
            {
                if (ci.posY >= d2.Count - 1)
                    return false;
                ci = d2[ci.posY + 1];
            }

            return true;
        }

        bool Select(Card c, bool spiderfullhouse = false)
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
                for (int i = 0; i < Data.ggd.ca; i++)
                    deck[i].DeselectAll();
                for (int i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();
                return true;
            }

            Deck d = TargetFromCard(c);

            if (d != null)
            {
                for (int i = 0; i < Data.ggd.ct; i++)
                    target[i].DeselectAll();

                d.Select(c);

                for (int i = 0; i < Data.ggd.ca; i++)
                    deck[i].DeselectAll();

                coloda3.DeselectAll();
                return true;
            }

            Deck2 d2 = DeckFromCard(c);

            if (d2 == null)
                return false;

            for (int i = c.posY + 1; i < d2.Count; i++)
            {
                if (d2[i].Back && Data.ggd.xaoc != 3)
                    return false;

                if (!IsNext(d2[i - 1], d2[i], false, true))
                    return false;

                if (Data.IsColor(d2[i], d2[i - 1], true, spiderfullhouse))
                    return false;
            }

            if (FreeCellRestrict() + 1 < d2.Count - c.posY)
                return false;

            for (int i = 0; i < Data.ggd.ca; i++)
                deck[i].DeselectAll();
            for (int i = 0; i < Data.ggd.ct; i++)
                target[i].DeselectAll();

            coloda3.DeselectAll();

            for (int i = c.posY; i < d2.Count; i++)
                d2[i].Select();

            return true;
        }

        void Deselect()
        {
            int i = 0;
            for (i = 0; i < Data.ggd.ca; i++)
                deck[i].DeselectAll();

            for (i = 0; i < Data.ggd.ct; i++)
                target[i].DeselectAll();

            for (i = 0; i < Data.ggd.ct; i++)
                target[i].DeselectAll();

            coloda3.DeselectAll();
        }

        void coloda3Remove(Card c)
        {
            coloda3.Remove(c, false);

            if (coloda3.Count == 0 && list.Count > 0)
            {
                int cd = CurrentDraw;
                for (int i = cd; list.Count > 0 && i > 0; i--)
                {
                    Card c1 = list[list.Count - 1];

                    list.Remove(c1);
                    coloda3.Insert(c1, 0);
                }
            }
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
                return false;

            Data.ToStream(stream);

            int i;

            for (i = 0; i < Data.ggd.ca && i < deck.Length; i++)
            {
                byte[] b = { 0xD3, 0xD3, 0xD3, (byte)i };
                deck[i].SaveToStream(b, stream);
            }

            for (i = 0; i < Data.ggd.ct && i < target.Length; i++)
            {
                byte[] b = { 0xD4, 0xD4, 0xD4, (byte)i };
                target[i].SaveToStream(b, stream);
            }

            {
                byte[] b = { 0xD5, 0xD5, 0xD5, 1 };
                coloda.SaveToStream(b, stream);
            }
            {
                byte[] b = { 0xD6, 0xD6, 0xD6, 1 };
                coloda3.SaveToStream(b, stream);
            }
            {
                byte[] b = { 0xD7, 0xD7, 0xD7, 1 };
                list.SaveToStream(b, stream);
            }

            if (isundo == false)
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
                if (isundo == false)
                    undo.Load();

                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);

                makecolumns();

                setbaseimages();

                int i;
                for (i = 0; i < Data.ggd.ca; i++)
                {
                    byte[] b = { 0xD3, 0xD3, 0xD3, (byte)i };
                    deck[i].clear(false);
                    deck[i].FromBytes(b, array);
                    deck[i].State();
                }

                for (i = 0; i < target.Length; i++)
                {
                    byte[] b = { 0xD4, 0xD4, 0xD4, (byte)i };
                    target[i].clear(false);
                    target[i].FromBytes(b, array);
                    target[i].State();
                }

                {
                    byte[] b = { 0xD5, 0xD5, 0xD5, 1 };
                    coloda.clear(false);
                    coloda.FromBytes(b, array);
                    coloda.State();
                }
                {
                    byte[] b = { 0xD6, 0xD6, 0xD6, 1 };
                    coloda3.clear(false);
                    coloda3.FromBytes(b, array);
                }
                {
                    byte[] b = { 0xD7, 0xD7, 0xD7, 1 };
                    list.clear(false);
                    list.FromBytes(b, array);
                }

                infoupdate();

                resize();

                StartTimer();
                Data.stop = 0;

                return true;
            }

            return false;
        }

        void setbaseimages(bool empty = false)
        {
            for (int i = 0; i < Data.ggd.ca; i++)
                deck[i].State();

            for (int i = 0; i < target.Length; i++)
                target[i].State();
        }

        public TRBoard(RelativeLayout cnv) : base(cnv)
        {
            main = new RowLayout(Card._Activity);
            main.horizontalSpacing = 0;
            main2 = new RowLayout(Card._Activity);

            canva.AddView(main);
            canva.AddView(main2);
        }

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }

        void coloda_cHandler(object sender, DeckArgs e)
        {
            if (e.Action == CardAction.Tap)
            {
                coloda_PointerPressed(sender);
            }
            else if (e.Action == CardAction.None)
            {
                coloda_PointerPressed(sender);
            }
        }

        void coloda3_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;

            if (Data.time == 0)
                StartTimer();

            switch (e.Action)
            {
                case CardAction.DTap:
                    if (coloda3[coloda3.Count - 1].Equals(e.Card))
                    {
                        e.Card.Deselect();

                        for (int j = 0; j < Data.ggd.ct; j++)
                        {
                            Deck d = target[j];

                            if (d.Count > 0 && d.FreeCell == 0)
                            {
                                Card ct = d[0];

                                if (IsNext(e.Card, ct, true, false))
                                    if (Data.IsTargetColor(ct, e.Card, (coloda.Count == 0 && coloda3.Count == 0)))
                                    {
                                        Card c2 = new Card(e.Card.Suit, e.Card.Range);

                                        makeundo();

                                        coloda3Remove(e.Card);

                                        d.Insert(c2, 0);
                                        Score(10);
                                        chk();
                                        return;
                                    }
                            }
                        }

                        for (int j = 0; j < Data.ggd.ct; j++)
                        {
                            Deck d = target[j];

                            if (d.Count == 0 && d.FreeCell == 0 && (e.Card.Range == Data.ggd.basecard || Data.ggd.TargetBase != null) && CanPutToEmptyTarget(e.Card, d))
                            {
                                Card c2 = new Card(e.Card.Suit, e.Card.Range);

                                makeundo();

                                coloda3Remove(e.Card);

                                d.Insert(c2, 0);
                                Score(10);
                                chk();
                                return;
                            }
                        }

                        for (int i = 0; i < deck.Count(); i++)
                        {
                            if (deck[i].Disabled == false)
                                if (deck[i].NoBuild == 0)
                                {
                                    if (deck[i].Count > 0)
                                    {
                                        if (IsNext(deck[i][deck[i].Count - 1], e.Card, false, false))
                                            if (!Data.IsColor(deck[i][deck[i].Count - 1], e.Card, false, false))
                                            {
                                                Card c = new Card(e.Card.Suit, e.Card.Range);

                                                makeundo();

                                                coloda3Remove(e.Card);

                                                deck[i].Add(c);
                                                chk();
                                                return;
                                            }
                                    }
                                    else if ((Data.ggd.anytoempty > 0 && deck[i].TargetBase <= 0) || CanMoveToEmpty(e.Card, deck[i]))
                                        if (CanMoveToTableau(deck[i], e.Card) && Data.ggd.NoMovesToEmpty == 0)
                                        {
                                            Card c = new Card(e.Card.Suit, e.Card.Range);
                                            makeundo();

                                            coloda3Remove(e.Card);

                                            deck[i].Add(c);
                                            chk();
                                            return;
                                        }
                                }
                        }
                    }
                    break;
                case CardAction.Tap:
                    coloda3_PointerPressed(sender);
                    break;
                case CardAction.Drop:
                    object o = e.obj;
                    if (o != null)
                    {
                        if (o is Deck2)
                        {
                            Deck2 d2 = o as Deck2;

                            if (d2.NoBuild > 0)
                            {
                                Deselect();
                                return;
                            }

                            if (d2.Count > 0)
                            {
                                Card c = e.Card;

                                Card c2 = d2[d2.Count - 1];
                                if (c2 != null)
                                    if ((IsNext(c2, c) && !Data.IsColor(c, c2, false, false) || Data.ggd.AnyFromWaste == 1))
                                    {
                                        makeundo();

                                        coloda3Remove(c);

                                        c.Deselect();
                                        d2.Add(c);
                                        Score(5);
                                    }
                                coloda3.Deselect();
                                break;
                            }
                            else if (Data.ggd.NoMovesToEmpty == 0 || Data.ggd.AnyFromWaste == 1)
                            {
                                Card c = e.Card;
                                if (CanMoveToEmpty(c, d2) && CanMoveToTableau(d2, c))
                                {
                                    makeundo();

                                    coloda3Remove(c);
                                    Score(5);
                                    c.Deselect();
                                    d2.Add(c);
                                }
                            }
                        }
                        else if (o is DeckUniversal)
                        {
                            DeckUniversal d = o as DeckUniversal;

                            if (d.Count < d.Storage)
                                if (Select(e.Card, false))
                                {
                                    makeundo();

                                    e.Card.Deselect();

                                    coloda3Remove(e.Card);

                                    d.Insert(e.Card);
                                    chk();
                                }
                            coloda3.Deselect();
                            return;
                        }
                        else if (o is Deck)
                        {
                            Deck d = o as Deck;

                            if (!Select(e.Card))
                                return;

                            if (d.FreeCell == 0)
                            {
                                if (d.Count > 0)
                                {
                                    Card c = e.Card;
                                    Card c2 = d[0];
                                    if (c != null)
                                    {
                                        if (Data.ggd.Joker)
                                        {
                                            Card j = d.WorkJoker(e.Card);

                                            if (j != null)
                                            {
                                                makeundo();

                                                coloda3Remove(e.Card);

                                                e.Card.Deselect();
                                                d.Insert(e.Card, j.posY);
                                                d.Remove(j, false);
                                                d.Insert(j, 0);
                                                chk();

                                                return;
                                            }
                                        }

                                        if (IsNext(c, c2, true, false))
                                            if (Data.IsTargetColor(c2, e.Card, (coloda.Count == 0 && coloda3.Count == 0)))
                                            {
                                                makeundo();

                                                coloda3Remove(c);

                                                c.Deselect();
                                                d.Insert(c, 0);
                                                Score(10);
                                                chk();
                                            }
                                    }
                                    coloda3.Deselect();
                                    return;
                                }
                                else
                                {
                                    Card c = e.Card;
                                    if (c != null)
                                        if (CanPutToEmptyTarget(c, d))
                                        {
                                            makeundo();

                                            coloda3Remove(c);

                                            c.Deselect();
                                            d.Add(c);
                                            Score(10);
                                            chk();
                                        }
                                }
                            }
                            else if (d.Count < d.FreeCell)
                            {
                                Card c = e.Card;
                                makeundo();

                                coloda3Remove(c);

                                c.Deselect();
                                d.Insert(c, 0);
                                chk();
                            }
                        }
                    }

                    coloda3.Deselect();
                    break;
            }
        }

        void desk_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;

            if (sender is Deck2)
            {
                Deck2 d = sender as Deck2;

                if (d != null)
                {
                    if (d.NoBuild > 0)
                        return;

                    if (d.Count == 0)
                    {
                        Card c = null;

                        Deck2 ds = SelectedDeck();
                        if (ds != null)
                        {
                            c = ds.FirstSelected();
                            if (c != null)
                                if (Data.ggd.NoMovesToEmpty == 0 && !ToFundationOnly(ds))
                                    if (!d.Spec.HasBitFlag(Special.DealNoBuild))
                                        if (CanMoveToEmpty(c, d) && CanMoveToTableau(d, c))
                                        {
                                            makeundo();

                                            ds.Extract(d);
                                            d.DeselectAll();
                                            chkempty();
                                        }
                        }
                        else
                        {
                            Deck dt = SelectedTarget();

                            if (dt != null && Data.ggd.NoMovesToEmpty == 0)
                            {
                                c = dt.FirstSelected();
                                if (c != null)
                                    if (CanMoveToEmpty(c, d) && CanMoveToTableau(d, c))
                                    {
                                        makeundo();
                                        dt.Extract(d, -1);
                                        d.DeselectAll();

                                        chkempty();
                                    }
                                return;
                            }

                            Card cs = SelectedFromColoda();

                            if (cs != null)
                            {
                                if (Data.ggd.NoMovesToEmpty == 0 || Data.ggd.AnyFromWaste == 1)
                                    if (CanMoveToEmpty(cs, d) && CanMoveToTableau(d, cs))
                                    {
                                        makeundo();

                                        coloda3Remove(cs);
                                        Score(5);

                                        cs.Deselect();
                                        d.Add(cs);
                                        chkempty();
                                    }
                            }
                        }
                    }
                }
            }
        }

        void ReShuffle()
        {
            dm(BoardState.SpecialThread);
        }

        public override int SpecialThread()
        {
            if (Data.ggd.ReShuffle == 1)
            {
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                makeundo();

                CColGen c = new CColGen();
                c.suits = Data.ggd.suits;
                c.Decs = Data.ggd.numdeck + 1;
                if (Data.ggd.cards != null)
                    c.ranges = Data.ggd.cards;
                c.Generate(false);

                for (int i = 0; i < Data.ggd.ct; i++)
                {
                    if (target[i].FreeCell == 0)
                    {
                        for (int j = 0; j < target[i].Count; j++)
                            c.Get(target[i][j].Suit, target[i][j].Range);
                    }
                }

                for (int i = 0; i < Data.ggd.ca; i++)
                    deck[i].clear(false);

                for (int i = 0; i < Data.ggd.ct; i++)
                    if (target[i].FreeCell != 0)
                        target[i].clear(false);

                deal(c);
                Data.redeal2--;
                coloda.State();
                return 1;
            }
            else if (Data.ggd.ReShuffle >= 100 && Data.ggd.ReShuffle < 200)
            {
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                makeundo();

                CColGen c = new CColGen();
                c.suits = Data.ggd.suits;
                c.Decs = Data.ggd.numdeck + 1;
                if (Data.ggd.cards != null)
                    c.ranges = Data.ggd.cards;
                c.Generate(false);

                for (int i = 0; i < Data.ggd.ct; i++)
                {
                    if (target[i].FreeCell == 0)
                    {
                        for (int j = 0; j < target[i].Count; j++)
                            c.Get(target[i][j].Suit, target[i][j].Range);
                    }
                }

                for (int i = 0; i < Data.ggd.ca; i++)
                {
                    if (deck[i].Spec.HasBitFlag(Special.DealNoBuild))
                        deck[i].clear(false);
                    else
                        for (int j = 0; j < deck[i].Count; j++)
                            c.Get(deck[i][j].Suit, deck[i][j].Range);
                }

                for (int i = 0; i < Data.ggd.ct; i++)
                    if (target[i].FreeCell != 0)
                        target[i].clear(false);

                while (c.Count > 0)
                    coloda.Add(c.Get());

                Data.redeal2--;
                coloda.State();
                return 1;
            }
            else if (Data.ggd.ReShuffle == 2)
            {
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

                makeundo();

                CColGen c = new CColGen();
                c.suits = Data.ggd.suits;
                c.Decs = Data.ggd.numdeck + 1;
                c.Generate(false);

                for (int i = 0; i < Data.ggd.ct; i++)
                {
                    if (target[i].FreeCell == 0)
                    {
                        for (int j = 0; j < target[i].Count; j++)
                            c.Get(target[i][j].Suit, target[i][j].Range);
                    }
                }

                for (int i = 0; i < Data.ggd.ca; i++)
                    deck[i].clear(false);

                for (int i = 0; i < Data.ggd.ct; i++)
                    if (target[i].FreeCell != 0)
                        target[i].clear(false);

                deal(c);
                Data.redeal2--;
                coloda.State();
                return 1;
            }
            else if (Data.ggd.ReShuffle == 3)
            {
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                makeundo();
                for (int i = 0; i < Data.ggd.ca; i++)
                    if (deck[i].Spec.HasBitFlag(Special.WorkAndWaste) || deck[i].Spec.HasBitFlag(Special.Waste) || deck[i].Spec.HasBitFlag(Special.DealNoBuild))
                        while (deck[i].Count > 0)
                        {
                            Card c = deck[i][0];
                            deck[i].Remove(c, false);

                            coloda.Add(c);
                        }
                Data.redeal2--;
                coloda.State();
                return 1;
            }
            else if (Data.ggd.ReShuffle == 4)
            {
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                makeundo();
                for (int i = 0; i < Data.ggd.ca; i++)
                    if (!deck[i].Spec.HasBitFlag(Special.Duchess))
                        while (deck[i].Count > 0)
                        {
                            Card c = deck[i][0];
                            deck[i].Remove(c, false);
                            coloda.Add(c);
                        }
                for (int i = 0; i < Data.ggd.ca; i++)
                    if (deck[i].Spec.HasBitFlag(Special.Duchess))
                        while (deck[i].Count > 0)
                        {
                            Card c = deck[i][0];
                            deck[i].Remove(c, false);
                            coloda.Add(c);
                        }

                Data.redeal2--;
                coloda.State();
                return 1;
            }

            return 0;
        }

        static int CurrentDraw
        {
            get
            {
                if (Data.ggd.tocoloda == null)
                    return Data.ggd.draw;

                return Data.ggd.tocoloda[Data.redeal2];
            }
        }

        void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;

            if (Data.time == 0)
                StartTimer();

            if (Data.ggd.gid == Games.COVERUP)
            {
                return;
            }
            else
            {
                if (Data.ggd.basecard == 0 && coloda.Count > 0)
                {
                    Data.ggd.basecard = coloda[0].Range;
                    setbaseimages();
                }

                if (Data.ggd.dealtowaste == -1)
                    return;

                if (Data.ggd.dealtowaste == 0 || (Data.ggd.dealtowaste == 2 && Data.redeal2 == 0))
                {
                    Deselect();

                    if (Data.ggd.ReShuffle > 0)
                    {
                        if (coloda.Count == 0)
                        {
                            if (Data.redeal2 > 0)
                                ReShuffle();
                            else
                                mSound.PlayEffect("/Sound/Error.mp3");
                            return;
                        }
                    }

                    if (coloda.Count > 0)
                    {
                        if (Data.ggd.NoDrawIfEmpty > 0)
                        {
                            for (int i = 0; i < Data.ggd.ca; i++)
                                if (Data.ggd.all[i] > 0 && deck[i].NoBuild == 0)
                                    if (deck[i].Count == 0 && !deck[i].Spec.HasBitFlag(Special.NoDeal))
                                    {
                                        mSound.PlayEffect("/Sound/Error.mp3");
                                        return;
                                    }
                        }

                        makeundo();

                        if (Data.ggd.Golf > 0)
                        {
                            bool b = false;

                            for (int i = 0; i < Data.ggd.ca; i++)
                                if (deck[i].Count > 0)
                                {
                                    b = true;
                                    break;
                                }

                            if (b)
                                Score(-5);

                            if (Card.SAnimation)
                            {
                                {
                                    Card c0 = coloda[0];

                                    coloda.Remove(c0, false);
                                    c0.Back = false;
                                    c0.Hidden = true;

                                    target[0].Insert(c0, 0);
                                }

                                mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                                dm(BoardState.DealGolf);
                            }
                            else
                            {
                                mSound.PlayEffect("/Sound/Dealing_Cards.mp3");

                                {
                                    Card c0 = coloda[0];

                                    coloda.Remove(c0, false);
                                    c0.Back = false;

                                    target[0].Insert(c0, 0);
                                }

                                chk();
                            }
                        }
                        else
                        {
                            int cur = (Data.ggd.draw == 0) ? 1 : Data.ggd.draw;

                            int reshuffle = (Data.ggd.ReShuffle >= 100 && Data.ggd.ReShuffle < 200) ? Data.ggd.redeal - Data.redeal2 - 1 + (Data.ggd.ReShuffle - 100) : 0;
                            if (reshuffle < 0)
                                reshuffle = 0;

                            if (Card.SAnimation)
                            {
                                numdecks = new List<int>();
                                cardds = new List<Card>();
                                for (int j = 0; j < cur; j++)
                                {
                                    for (int i = 0; i < Data.ggd.ca - reshuffle && coloda.Count > 0; i++)

                                        if (Data.ggd.all[i] > deck[i].Count && !deck[i].Spec.HasBitFlag(Special.NoDeal))
                                            if (deck[i].Count == 0 && Data.ggd.NoDrawToEmpty > 0)
                                                continue;
                                            else
                                                if ((deck[i].NoBuild > 0 && !deck[i].Spec.HasBitFlag(Special.Waste)) || (Data.redeal2 == 0 && Data.ggd.ReShuffle == 4 && deck[i].Spec.HasBitFlag(Special.Duchess)))
                                                continue;
                                            else
                                            {
                                                Card c0 = coloda[0];

                                                coloda.Remove(c0, false);
                                                c0.Back = (Data.ggd.ReShuffle == 4 && deck[i].Spec.HasBitFlag(Special.Duchess)) ? true : false;
                                                c0.Hidden = true;

                                                deck[i].Add(c0);

                                                numdecks.Add(i);
                                                cardds.Add(c0);
                                            }
                                }

                                mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                                dm(BoardState.DealNext);
                            }
                            else
                            {
                                mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                                for (int j = 0; j < cur; j++)
                                {
                                    for (int i = 0; i < Data.ggd.ca - reshuffle && coloda.Count > 0; i++)

                                        if (Data.ggd.all[i] > deck[i].Count && deck[i].NoBuild == 0 && !deck[i].Spec.HasBitFlag(Special.NoDeal))
                                            if (deck[i].Count == 0 && Data.ggd.NoDrawToEmpty > 0)
                                                continue;
                                            else
                                                if (Data.redeal2 == 0 && Data.ggd.ReShuffle == 4 && deck[i].Spec.HasBitFlag(Special.Duchess))
                                                continue;
                                            else
                                            {
                                                Card c0 = coloda[0];

                                                coloda.Remove(c0, false);
                                                c0.Back = (Data.ggd.ReShuffle == 4 && deck[i].Spec.HasBitFlag(Special.Duchess)) ? true : false;

                                                deck[i].Add(c0);
                                            }
                                }
                            }
                        }
                    }
                    else
                        mSound.PlayEffect("/Sound/Error.mp3");
                }
                else
                {
                    if (Data.ggd.BlockWaste > 0)
                        if (coloda3.Count > 0)
                        {
                            mSound.PlayEffect("/Sound/Error.mp3");
                            chkempty();
                            return;
                        }

                    if (coloda.Count > 0)
                    {
                        if (Data.ggd.WasteCapasity > coloda3.Count)
                        {
                            makeundo();

                            Card c = null;

                            while (coloda3.Count > 0)
                            {
                                c = coloda3[0];
                                coloda3.Remove(c, false);
                                list.Add(new Card(c));
                            }

                            int cd = CurrentDraw;

                            for (int i = coloda.Count - 1; i >= 0 && cd > 0; i--, cd--)
                            {
                                Card c1 = coloda[i];

                                coloda.Remove(c1, false);
                                coloda3.Add(c1);
                            }
                        }
                        else
                            mSound.PlayEffect("/Sound/Error.mp3");
                    }
                    else
                    {
                        if (Data.redeal2 > 0)
                            if (list.Count > 0 || coloda3.Count > 0)
                            {
                                mSound.PlayEffect("/Sound/Dealing_Cards.mp3");

                                makeundo();

                                Card c = null;
                                while (coloda3.Count > 0)
                                {
                                    c = coloda3[0];

                                    coloda3.Remove(c, false);

                                    list.Add(c);
                                }

                                while (list.Count > 0)
                                {
                                    c = list[list.Count - 1];
                                    list.Remove(c);

                                    coloda.Add(c);
                                }

                                if (Data.ggd.dealtowaste == 3)
                                {
                                    int cur = 1;
                                    int m = 0;

                                    if (Card.SAnimation)
                                    {
                                        numdecks = new List<int>();
                                        cardds = new List<Card>();
                                        for (int j = 0; j < cur; j++)
                                        {
                                            for (int i = 0; i < Data.ggd.ca - m && coloda.Count > 0; i++)
                                                if (Data.ggd.all[i] > deck[i].Count && !deck[i].Spec.HasBitFlag(Special.NoDeal))
                                                    if (deck[i].Count == 0 && Data.ggd.NoDrawToEmpty > 0)
                                                        continue;
                                                    else
                                                        if ((deck[i].NoBuild > 0 && !deck[i].Spec.HasBitFlag(Special.Waste)) || (Data.redeal2 == 0 && Data.ggd.ReShuffle == 4 && deck[i].Spec.HasBitFlag(Special.Duchess)))
                                                        continue;
                                                    else
                                                    {
                                                        c = coloda[0];

                                                        coloda.Remove(c, false);
                                                        c.Back = (Data.ggd.ReShuffle == 4 && deck[i].Spec.HasBitFlag(Special.Duchess)) ? true : false;
                                                        c.Hidden = true;

                                                        deck[i].Add(c);

                                                        numdecks.Add(i);
                                                        cardds.Add(c);
                                                    }
                                        }

                                        mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                                        dm(BoardState.DealNext);
                                    }
                                    else
                                    {
                                        mSound.PlayEffect("/Sound/Dealing_Cards.mp3");

                                        for (int j = 0; j < cur; j++)
                                        {
                                            for (int i = 0; i < Data.ggd.ca - m && coloda.Count > 0; i++)
                                                if (Data.ggd.all[i] > deck[i].Count && deck[i].NoBuild == 0 && !deck[i].Spec.HasBitFlag(Special.NoDeal))
                                                    if (deck[i].Count == 0 && Data.ggd.NoDrawToEmpty > 0)
                                                        continue;
                                                    else
                                                        if (Data.redeal2 == 0 && Data.ggd.ReShuffle == 4 && deck[i].Spec.HasBitFlag(Special.Duchess))
                                                        continue;
                                                    else
                                                    {
                                                        c = coloda[0];

                                                        coloda.Remove(c, false);
                                                        c.Back = (Data.ggd.ReShuffle == 4 && deck[i].Spec.HasBitFlag(Special.Duchess)) ? true : false;

                                                        deck[i].Add(c);
                                                    }
                                        }
                                    }
                                }

                                Data.redeal2--;
                                if (Data.score == 1)
                                {
                                    int sc = 0;
                                    if (Data.ggd.draw == 3 && Data.ggd.redeal - Data.redeal2 > 3)
                                        sc = -20;
                                    else if (Data.ggd.draw == 2 && Data.ggd.redeal - Data.redeal2 > 2)
                                        sc = -60;
                                    else if (Data.ggd.draw == 1 && Data.ggd.redeal - Data.redeal2 > 1) sc = -100;
                                    Score(sc);
                                }

                            }
                            else
                                mSound.PlayEffect("/Sound/Error.mp3");
                    }
                }
            }
            chkempty();
        }

        void coloda3_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;

            if (coloda3.Count > 0)
            {
                if (Data.time == 0)
                    StartTimer();

                if (coloda3[coloda3.Count - 1].IsSelected)
                {
                    coloda3[coloda3.Count - 1].Deselect();
                }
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

        void makeundo()
        {
            MemoryStream ms = new MemoryStream();
            SaveStateToStream(ms, true);

            undo.Add(new UndoItem(ms));

            dm(BoardState.Undo);
        }

        static bool TargetSuit(Card c, Deck target)
        {
            if (target.Spec.HasBitFlag(Special.S0) && c.Suit != 0)
                return false;
            if (target.Spec.HasBitFlag(Special.S1) && c.Suit != 1)
                return false;
            if (target.Spec.HasBitFlag(Special.S2) && c.Suit != 2)
                return false;
            if (target.Spec.HasBitFlag(Special.S3) && c.Suit != 3)
                return false;
            return true;
        }

        bool CanPutToEmptyTarget(Card c, Deck target)
        {
            if (Data.ggd.Spider > 0)
                return false;

            if (Data.ggd.gid == Games.SUITYOURSELF && target.Count == 0)
                if (c.Suit != Data.User1)
                    return false;

            if (!TargetSuit(c, target))
                return false;

            if (!target.ChkSuitFlag(c.Suit))
                return false;

            if (target.Spec.HasBitFlag(Special.NoBuildUntilColodaAndWaste))
                if (coloda.Count > 0 || coloda3.Count > 0)
                    return false;

            if (Data.ggd.targetanybysuit > 0 && !SuitTargets(c.Suit))
                return false;

            if (target.Storage <= target.Count)
                return false;

            if (Data.ggd.TargetSync != null && target.U0 > 0 && target.FreeCell == 0 && this.target[target.U0 - 1].FreeCell == 0)
                if (this.target[target.U0 - 1].Count < Data.ggd.TargetSync[target.U0 - 1])
                    return false;

            if (target.Build == Ranges.SameHanafuda)
            {
                if (target.SEQ == SequenceChk.SuitsUp)
                    if (c.Suit != 0)
                        return false;
                if (target.SEQ == SequenceChk.SuitsDown)
                    if (c.Suit != 3)
                        return false;
            }

            if (Data.ggd.AnyOnFoundation == 1)
                return true;
            else
            {
                if (c.Range == Card.Joker)
                    return true;

                if (target.TargetBase >= 0)
                {
                    if (target.TargetBase == c.Range)
                        return true;
                }
                else
                {
                    if (c.Range == Data.ggd.basecard)
                        return true;
                }
                return false;
            }
        }

        void target_PointerPressed(object sender)
        {
            if (Data.stop == 1)
                return;

            if (sender is Deck)
            {
                Deck d = sender as Deck;
                if (d != null)
                {
                    if (d.FreeCell == 0)
                    {
                        if (Data.ggd.Spider > 0)
                        {
                            if (d.Count == 0)
                            {
                                Deck2 d2 = SelectedDeck();

                                if (d2 != null)
                                {
                                    Card c = d2.FirstSelected();

                                    if (IsRightSeq(c))
                                        MoveToFoundation(c, d);
                                }
                            }
                            return;
                        }

                        if (d.Count == 0)
                        {
                            Deck2 d2 = SelectedDeck();
                            if (d2 != null)
                            {
                                Card c = d2.FirstSelected();

                                if (c != null)
                                    if (CanPutToEmptyTarget(c, d))
                                    {
                                        makeundo();

                                        if (d2.Extract(d))
                                            Score(5);

                                        d.DeselectAll();
                                        Score(10);
                                        chkempty();
                                    }
                            }
                            else
                            {
                                Deck dc = SelectedTarget();
                                if (dc != null)
                                {
                                    if (dc.FreeCell != 0)
                                    {
                                        Card c = dc.FirstSelected();

                                        if (c != null)
                                            if (CanPutToEmptyTarget(c, d))
                                            {
                                                makeundo();

                                                dc.Remove(c, false);

                                                c.Deselect();
                                                d.Insert(c, 0);
                                                Score(10);
                                            }
                                    }
                                    return;
                                }

                                Card c1 = SelectedFromColoda();
                                if (c1 != null)
                                    if (CanPutToEmptyTarget(c1, d))
                                    {
                                        makeundo();

                                        coloda3Remove(c1);
                                        Score(10);

                                        c1.Deselect();
                                        d.Add(c1);
                                    }
                            }
                        }
                    }
                    else
                    {
                        if (d.Count == 0)
                        {
                            Deck2 d2 = SelectedDeck();

                            if (d2 != null)
                            {
                                if (!ToFundationOnly(d2))
                                {
                                    Card c = d2.FirstSelected();

                                    if (d2.SelectedCount() == 1 && c != null && d.Count < d.FreeCell && TargetSuit(c, d))
                                    {
                                        makeundo();

                                        d2.Extract(d);
                                        d.DeselectAll();
                                    }
                                }
                            }
                            else
                            {
                                Card c = SelectedFromColoda();

                                if (c != null)
                                    if (d.Count < d.FreeCell && TargetSuit(c, d))
                                    {
                                        makeundo();

                                        coloda3Remove(c);
                                        c.Deselect();
                                        d.Add(c);
                                    }
                            }
                        }
                    }
                }
            }
        }

        bool CanMoveToTableau(Deck2 d2, Card c = null)
        {
            if (Data.ggd.TdF > 0)
                if (Data.ggd.TdF != 2 || coloda.Count != 0 || d2.Count != 0 || deck[deck.Count() - 1].Count != 0)
                {
                    if (c != null)
                        if (c.pd is Deck2)
                            if (!(c.pd as Deck2).Spec.HasBitFlag(Special.DealNoBuild))
                                return false;

                    if (d2.U0 < target.Count())
                    {
                        if (target[d2.U0].Count == 0)
                            return false;
                        if (d2.U0 < target.Count() - 1)
                            if (target[d2.U0 + 1].Count > 0)
                                return false;
                    }
                }

            if (d2.Storage != 200)
            {
                if (d2.Storage <= d2.Count)
                    return false;

                if (c != null)
                    if (c.pd is Deck2)
                    {
                        Deck2 d21 = c.pd as Deck2;
                        if (d2.Storage < (d2.Count + d21.Count - c.posY))
                            return false;
                    }
            }

            if (c != null)
            {
                if (!d2.ChkSuitFlag(c.Suit))
                    return false;

                if ((c.pd as Deck2) != null)
                    if ((c.pd as Deck2).Spec.HasBitFlag(Special.LeftToRight) && d2.Spec.HasBitFlag(Special.LeftToRight))
                        if ((c.pd as Deck2).U0 > d2.U0)
                            return false;

                if (c.pd is Deck2)
                {
                    if ((c.pd as Deck2).Spec.HasBitFlag(Special.Group1))
                        if (!d2.Spec.HasBitFlag(Special.Group1))
                            return false;

                    if ((c.pd as Deck2).Spec.HasBitFlag(Special.Group2))
                        if (!d2.Spec.HasBitFlag(Special.Group2))
                            return false;
                }
            }

            return true;
        }

        bool CanMoveToEmpty(Card c, Deck2 td = null)
        {
            if (td != null)
            {
                if (Data.ggd.TdF > 0)
                    if (Data.ggd.TdF != 2 || coloda.Count != 0 || deck[deck.Count() - 1].Count != 0)
                    {
                        if (td.Spec.HasBitFlag(Special.DealNoBuild))
                            return false;

                        if (td.U0 < target.Count())
                        {
                            if (target[td.U0].Count == 0)
                                return false;
                            if (td.U0 < target.Count() - 1)
                                if (target[td.U0 + 1].Count > 0)
                                    return false;
                        }
                    }

                if (c.pd is Deck2)
                {
                    if ((c.pd as Deck2).Spec.HasBitFlag(Special.LeftToRight) && td.Spec.HasBitFlag(Special.LeftToRight))
                        if ((c.pd as Deck2).U0 > td.U0)
                            return false;

                    if ((c.pd as Deck2).Spec.HasBitFlag(Special.Group1))
                        if (!td.Spec.HasBitFlag(Special.Group1))
                            return false;

                    if ((c.pd as Deck2).Spec.HasBitFlag(Special.Group2))
                        if (!td.Spec.HasBitFlag(Special.Group2))
                            return false;
                }

                if (td.TargetBase > 0)
                    return (td.TargetBase == c.Range);
            }

            if (c.pd.Spec.HasBitFlag(Special.ToNonEmptyOrFoundation))
                return false;

            if (Data.ggd.anytoempty == 0)
            {

                Ranges tdb = td.Build;

                if (Data.ggd.TableauBases != null)
                {
                    return (Data.ggd.TableauBases.Contains(c.Range));
                }
                else
                {
                    if (tdb == Ranges.SameHanafuda)
                        return c.Suit == 3;

                    if (tdb == Ranges.SameOrBigHanafuda)
                        return c.Suit == 3;

                    if (tdb == Ranges.Up)
                        return c.Range == Data.NextRange(Data.ggd.basecard, 1, null);

                    return c.Range == Data.NextRange(Data.ggd.basecard, -1, null);
                }
            }

            return true;
        }

        bool SuitTargets(int suit)
        {
            bool b = false;

            int k0 = 100;
            int k1 = 0;
            int i;

            for (i = 0; i < Data.ggd.ct; i++)
            {
                if (target[i].Count < k0)
                    k0 = target[i].Count;
                if (target[i].Count > k1)
                    k1 = target[i].Count;
            }

            if (k0 == k1)
                return true;

            for (i = 0; i < Data.ggd.ct; i++)
            {
                if (target[i].Count > k0)
                {
                    if (suit == target[i][0].Suit)
                        return true;
                    else
                        return false;
                }
            }

            return b;
        }

        bool IsNext(Card target, Card source, bool targ = false, bool sele = false)
        {
            if (Data.ggd.Build == Ranges.SameAndSuit)
            {
                return (target.Range == source.Range || target.Suit == source.Suit);
            }

            if (targ && Data.ggd.targetanybysuit > 0 && !SuitTargets(target.Suit))
                return false;

            if (target.pd is Deck2 && !sele && !targ)
            {
                Deck2 d = target.pd as Deck2;

                if (d.Spec.HasBitFlag(Special.AnyFromDiff))
                {
                    Deck2 d2 = source.pd as Deck2;

                    if (d2 != null)
                    {
                        if (!d2.Spec.HasBitFlag(Special.AnyFromDiff))
                            return true;
                    }
                    else
                        return true;
                }

                if (d.Storage != 200)
                {
                    if (d.Storage <= d.Count)
                        return false;

                    if (source.pd is Deck2)
                    {
                        Deck2 dsource = source.pd as Deck2;
                        if (d.Storage < (d.Count + dsource.Count - source.posY))
                            return false;
                    }
                }
            }

            if ((targ) && source.pd.Spec.HasBitFlag(Special.CompletedRow))
            {
                int c = -1;
                if (source.pd.Build == Ranges.Up)
                    c = Data.NextRange(target.Range, -1, null);
                else if (source.pd.Build == Ranges.Down)
                    c = Data.NextRange(target.Range, 1, null);

                for (int i = 0; i < Data.ggd.ct && c != -1; i++)
                    if (this.target[i].FreeCell == 0)
                        if (this.target[i].FirstByRange(c) == null)
                            return false;
            }

            if ((targ) && Data.ggd.TargetBuild != null && source.pd.Type == DeckType.Foundation)
            {
                if (source.pd.Build == Ranges.AnyButExist)
                {
                    if (source.pd.Equals(this.target[0]))
                    {
                        return true;
                    }

                    for (int i = 0; i < Data.ggd.ct; i++)
                    {
                        if (source.pd.Equals(this.target[i]))
                        {
                            if (i == 0)
                                return true;

                            if (this.target[i - 1].FreeCell == 0 && this.target[i - 1].FirstByRange(target.Range) != null)
                                return true;
                        }
                    }

                    return false;
                }
            }

            return Data.IsNext(target, source, targ, sele);
        }

        static bool ToFundationOnly(Deck2 d)
        {
            return (d.NoBuild == 3 || d.Spec.HasBitFlag(Special.ToFoundationOnly));
        }

        void ReturnToColoda(Deck2 d)
        {
            if (d.Count > 0)
            {
                d.SelectAll();
                d.Extract(coloda);
            }
        }

        void TapSelect(object sender, Card c)
        {
            if (c.IsSelected)
                (sender as Deck2).Deselect();
            else
            if (Select(c, false) == false)
            {
                if (Data.ggd.xaoc == 0)
                    MaxSelect(c);
            }
        }

        void tableau_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;

            if (Data.time == 0)
                StartTimer();

            if (Data.ggd.gid == Games.COVERUP)
            {
                if (e.Action == CardAction.Tap)
                {
                    int reshuffle = (Data.ggd.draw == 0) ? 1 : Data.ggd.draw;
                    int kc = 0;

                    for (int i = 0; i < Data.ggd.ca; i++)
                        if (deck[i].Count > 0 && deck[i][deck[i].Count - 1].Suit == e.Card.Suit)
                            kc++;

                    if (kc < 2)
                        return;

                    if (Card.SAnimation)
                    {
                        numdecks = new List<int>();
                        cardds = new List<Card>();
                        for (int j = 0; j < reshuffle; j++)
                        {
                            for (int i = 0; i < Data.ggd.ca && coloda.Count > 0; i++)
                                if (deck[i].Count > 0 && deck[i][deck[i].Count - 1].Suit == e.Card.Suit)
                                {
                                    Card c0 = coloda[0];

                                    coloda.Remove(c0, false);
                                    c0.Back = false;
                                    c0.Hidden = true;

                                    deck[i].Add(c0);

                                    numdecks.Add(i);
                                    cardds.Add(c0);
                                    Score(10);
                                }
                        }

                        mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                        dm(BoardState.DealNext);

                        chk();
                        return;
                    }
                    else
                    {
                        mSound.PlayEffect("/Sound/Dealing_Cards.mp3");

                        for (int j = 0; j < reshuffle; j++)
                            for (int i = 0; i < Data.ggd.ca && coloda.Count > 0; i++)
                            {
                                if (deck[i].Count > 0 && deck[i][deck[i].Count - 1].Suit == e.Card.Suit)
                                {
                                    Card c0 = coloda[0];

                                    coloda.Remove(c0, false);
                                    c0.Back = false;

                                    deck[i].Add(c0);
                                    Score(10);
                                }
                            }
                    }
                }
                chk();
                return;
            }

            bool b = false;

            switch (e.Action)
            {
                case CardAction.None:
                    if (e.Card == null)
                    {
                        desk_PointerPressed(sender);
                        return;
                    }
                    break;
                case CardAction.DTap:
                    if (BlockedDeck(e.Card.pd as Deck2))
                        return;

                    if (Data.ggd.Spider > 0)
                    {
                        if (IsRightSeq(e.Card) && Data.ggd.Endcondition != EndCondition.AllOnTableauSpider)
                            for (int i = 0; i < Data.ggd.ct; i++)
                                if (target[i].Count == 0 && target[i].FreeCell == 0)
                                {
                                    MoveToFoundation(e.Card, target[i]);
                                    return;
                                }
                    }
                    else if (IsLastInDeck(e.Card))
                    {
                        e.Card.Deselect();

                        int l = -1;

                        for (int j = 0; j < Data.ggd.ct; j++)
                        {
                            Deck d = target[j];
                            if (d.Count > 0 && d.FreeCell == 0)
                            {
                                Deck2 d2 = e.Card.pd as Deck2;
                                Card ct = d[0];

                                if (IsNext(e.Card, ct, true, false))
                                    if (Data.IsTargetColor(ct, e.Card, (coloda.Count == 0 && coloda3.Count == 0)))
                                    {
                                        Card c = new Card(e.Card.Suit, e.Card.Range);

                                        makeundo();

                                        d2.Remove(e.Card);

                                        if (d2.Count >= 1 && d2[d2.Count - 1].Back)
                                        {
                                            d2[d2.Count - 1].Back = false;
                                            Score(5);
                                        }

                                        d.Insert(c, 0);
                                        Score(10);
                                        chkempty();
                                        chk();
                                        return;
                                    }
                            }
                            else if (d.FreeCell == 0 && l == -1 && CanPutToEmptyTarget(e.Card, d))
                                l = j;
                        }

                        if (l != -1 )
                        {
                            Deck d = target[l];
                            Deck2 d2 = e.Card.pd as Deck2;
                            Card c = new Card(e.Card.Suit, e.Card.Range);

                            makeundo();

                            d2.Remove(e.Card);

                            if (d2.Count >= 1 && d2[d2.Count - 1].Back)
                            {
                                d2[d2.Count - 1].Back = false;
                                Score(5);
                            }

                            d.Insert(c, 0);
                            Score(10);
                            chkempty();
                            chk();
                            return;
                        }
                    }

                    if (Select(e.Card, false))
                    {
                        int id = deck.Count();
                        Deck2 d2 = DeckFromCard(e.Card);

                        if (d2 != null && !ToFundationOnly(d2))
                        {
                            for (int i = 0; i < id; i++)
                                if (d2 != deck[i])
                                    if (deck[i].Disabled == false)
                                        if (!deck[i].Spec.HasBitFlag(Special.DealNoBuild) && deck[i].NoBuild == 0)
                                        {
                                            if (deck[i].Count > 0 && CanMoveToTableau(deck[i], e.Card))
                                            {
                                                if (IsNext(deck[i][deck[i].Count - 1], e.Card))
                                                    if (!Data.IsColor(deck[i][deck[i].Count - 1], e.Card))
                                                    {
                                                        makeundo();

                                                        Deck dp = new Deck();

                                                        if (d2.Extract(dp))
                                                            Score(5);

                                                        for (int j = dp.Count - 1; j >= 0; j--)
                                                        {
                                                            Card c = new Card(dp[j].Suit, dp[j].Range);
                                                            deck[i].Add(c);
                                                        }

                                                        dp.clear(false);

                                                        if (Data.ggd.gid == Games.THREEWISEMEN)
                                                            if (deck[i].ChkSuitFlag(0) && deck[i].SuitFlag != 0)
                                                                ReturnToColoda(d2);

                                                        chkempty();
                                                        chk();
                                                        return;
                                                    }
                                            }
                                            else if ((Data.ggd.anytoempty > 0 && deck[i].TargetBase <= 0) || CanMoveToEmpty(e.Card, deck[i]))
                                                if (CanMoveToTableau(deck[i], e.Card) && Data.ggd.NoMovesToEmpty == 0)
                                                {
                                                    makeundo();

                                                    Deck dp = new Deck();

                                                    if (d2.Extract(dp))
                                                        Score(5);

                                                    for (int j = dp.Count - 1; j >= 0; j--)
                                                    {
                                                        Card c = new Card(dp[j].Suit, dp[j].Range);
                                                        deck[i].Add(c);
                                                    }

                                                    dp.clear(false);

                                                    if (Data.ggd.gid == Games.THREEWISEMEN)
                                                        if (deck[i].ChkSuitFlag(0) && deck[i].SuitFlag != 0)
                                                            ReturnToColoda(d2);

                                                    chkempty();
                                                    chk();
                                                    return;
                                                }
                                        }
                        }
                    }
                    break;
                case CardAction.Drop:
                    if (BlockedDeck(e.Card.pd as Deck2))
                        return;

                    object o = e.obj;
                    if (o != null)
                    {
                        if (o is Deck2)
                        {
                            Deck2 d = o as Deck2;

                            if (d.Contains(e.Card))
                            {
                                Deselect();
                                break;
                            }
                            if (d.NoBuild > 0 || d.Spec.HasBitFlag(Special.DealNoBuild))
                            {
                                Deselect();
                                break;
                            }

                            if (!Select(e.Card))
                                break;

                            Deck2 ds = SelectedDeck();
                            if (ToFundationOnly(ds))
                                break;

                            if (d.Count > 0 && CanMoveToTableau(d, e.Card))
                            {
                                Card c = d[d.Count - 1];
                                if (c != null)
                                    if (IsNext(c, e.Card) && !Data.IsColor(c, e.Card))
                                    {
                                        makeundo();

                                        if (ds.Extract(d, c))
                                            Score(5);
                                        d.DeselectAll();

                                        if (Data.ggd.gid == Games.THREEWISEMEN)
                                            if (d.ChkSuitFlag(0) && d.SuitFlag != 0)
                                                ReturnToColoda(ds);
                                    }
                            }
                            else
                            {
                                if (Data.ggd.NoMovesToEmpty == 0 && CanMoveToEmpty(e.Card, d) && CanMoveToTableau(d, e.Card))
                                {
                                    makeundo();

                                    ds.Extract(d);
                                    d.DeselectAll();

                                    if (Data.ggd.gid == Games.THREEWISEMEN)
                                        if (d.ChkSuitFlag(0) && d.SuitFlag != 0)
                                            ReturnToColoda(ds);
                                }
                            }
                        }
                        else if (o is DeckUniversal)
                        {
                            DeckUniversal d = o as DeckUniversal;

                            if (d.Count < d.Storage && IsLastInDeck(e.Card))
                            {
                                Deck2 d2 = e.Card.pd as Deck2;

                                makeundo();

                                d2.Remove(e.Card, false);

                                if (d2.Count >= 1 && d2[d2.Count - 1].Back)
                                {
                                    d2[d2.Count - 1].Back = false;
                                    Score(5);
                                }

                                e.Card.Deselect();
                                d.Insert(e.Card, 0);
                                chk();
                            }
                        }
                        else if (o is Deck)
                        {
                            Deck d = o as Deck;

                            bool cl = false;

                            b = IsLastInDeck(e.Card);
                            if (Data.ggd.Spider > 0)
                                cl = IsRightSeq(e.Card);

                            if (b || cl)
                            {
                                if (!Select(e.Card))
                                    break;

                                if (d.FreeCell == 0)
                                {
                                    if (Data.ggd.Spider > 0)
                                    {
                                        if (d.Count == 0)
                                        {
                                            if (!Select(e.Card))
                                                break;
                                            if (cl)
                                                MoveToFoundation(e.Card, d);
                                        }
                                    }
                                    else
                                    {
                                        if (d.Count > 0)
                                        {
                                            Deck2 d2 = SelectedDeck();

                                            Card c = d[0];

                                            if (Data.ggd.Joker && b)
                                            {
                                                Card j = d.WorkJoker(e.Card);
                                                if (j != null)
                                                {
                                                    makeundo();

                                                    d2.Remove(e.Card, false);

                                                    if (d2.Count >= 1 && d2[d2.Count - 1].Back)
                                                    {
                                                        d2[d2.Count - 1].Back = false;
                                                        Score(5);
                                                    }

                                                    e.Card.Deselect();
                                                    d.Insert(e.Card, j.posY);
                                                    d.Remove(j, false);
                                                    d.Insert(j, 0);
                                                    Score(10);

                                                    chkempty();
                                                    chk();
                                                    break;
                                                }
                                            }
                                            if (IsNext(e.Card, c, true, false))
                                            {
                                                if (Data.IsTargetColor(c, e.Card, (coloda.Count == 0 && coloda3.Count == 0)))
                                                    if (d2.SelectedCount() == 1)
                                                    {
                                                        makeundo();

                                                        d2.Remove(e.Card, false);

                                                        if (d2.Count >= 1 && d2[d2.Count - 1].Back)
                                                        {
                                                            d2[d2.Count - 1].Back = false;
                                                            Score(5);
                                                        }

                                                        e.Card.Deselect();
                                                        d.Insert(e.Card, 0);
                                                        Score(10);

                                                        chk();
                                                    }
                                            }
                                        }
                                        else
                                        {
                                            Deck2 d2 = SelectedDeck();

                                            if (d2.SelectedCount() == 1 && CanPutToEmptyTarget(e.Card, d))
                                            {
                                                makeundo();

                                                if (d2.Extract(d))
                                                    Score(5);

                                                d2.DeselectAll();
                                                Score(10);

                                                chk();
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    Deck2 d2 = SelectedDeck();
                                    if (d2.SelectedCount() == 1 && d.Count < d.FreeCell && TargetSuit(e.Card, d))
                                        if (!ToFundationOnly(d2))
                                        {
                                            makeundo();

                                            {
                                                Deck2 cd = e.Card.pd as Deck2;

                                                cd.Remove(e.Card, false);

                                                if (cd.Count >= 1 && cd[cd.Count - 1].Back)
                                                {
                                                    cd[cd.Count - 1].Back = false;
                                                    Score(5);
                                                }
                                            }

                                            d.Insert(e.Card, 0);
                                            d2.DeselectAll();

                                            chk();
                                        }
                                }
                            }
                        }
                    }

                    Deselect();
                    break;
                case CardAction.Tap:
                    Deck2 sd = sender as Deck2;

                    if (BlockedDeck(sd))
                        return;

                    b = IsLastInDeck(e.Card);
                    if (b && e.Card.Back == true)
                    {
                        if (!(((Data.ggd.ReShuffle == 4) && (coloda.Count > 0 || coloda3.Count > 0 || list.Count > 0))))
                        {
                            e.Card.Back = false;
                            Score(5);
                        }
                        break;
                    }

                    if (Data.ggd.Golf > 0 && e.Card.IsSelected == false)
                        if (Selected() == null)
                            if (IsLastInDeck(e.Card))
                            {
                                e.Card.Deselect();

                                for (int j = 0; j < Data.ggd.ct; j++)
                                {
                                    Deck d = target[j];
                                    if (d.Count > 0 && d.FreeCell == 0)
                                    {
                                        Deck2 d2 = e.Card.pd as Deck2;
                                        Card ct = d[0];

                                        if (IsNext(e.Card, ct, true, false))
                                            if (Data.IsTargetColor(ct, e.Card, (coloda.Count == 0 && coloda3.Count == 0)))
                                            {
                                                Card c = new Card(e.Card.Suit, e.Card.Range);

                                                makeundo();

                                                d2.Remove(e.Card, false);

                                                if (d2.Count >= 1 && d2[d2.Count - 1].Back)
                                                {
                                                    d2[d2.Count - 1].Back = false;
                                                    Score(5);
                                                }

                                                d.Insert(c, 0);
                                                Score(10);
                                                chkempty();
                                                chk();
                                                Deselect();
                                                return;
                                            }
                                    }
                                }

                                for (int j = 0; j < Data.ggd.ct; j++)
                                {
                                    Deck d = target[j];

                                    if (d.Count == 0 && d.FreeCell == 0 && (e.Card.Range == Data.ggd.basecard || Data.ggd.TargetBase != null) && CanPutToEmptyTarget(e.Card, d))
                                    {
                                        Deck2 d2 = e.Card.pd as Deck2;
                                        Card c = new Card(e.Card.Suit, e.Card.Range);

                                        makeundo();

                                        d2.Remove(e.Card, false);

                                        if (d2.Count >= 1 && d2[d2.Count - 1].Back)
                                        {
                                            d2[d2.Count - 1].Back = false;
                                            Score(5);
                                        }

                                        d.Insert(c, 0);
                                        Score(10);
                                        chkempty();
                                        chk();
                                        Deselect();
                                        return;
                                    }
                                }
                            }

                    if (sd.Spec.HasBitFlag(Special.Duchess))
                    {
                        if (b)
                        {
                            TapSelect(sender, e.Card);
                        }
                        else
                        {
                            Card c1 = e.Card;
                            sd.Remove(c1, false);
                            sd.Add(c1);
                            Deselect();
                        }
                    }
                    else if (sd.NoBuild > 0)
                    {
                        if (sd.NoBuild == 2 && !b)
                        {
                            Card c1 = e.Card;
                            sd.Remove(c1, false);
                            sd.Add(c1);
                            Deselect();
                        }
                        else
                            TapSelect(sender, e.Card);
                    }
                    else
                    {
                        Deck dt = SelectedTarget();
                        if (dt != null)
                        {
                            Card c = dt.FirstSelected();
                            if (c != null && b && IsNext(e.Card, c) && !Data.IsColor(c, e.Card))
                            {
                                makeundo();

                                dt.Remove(c, false);
                                sd.Add(c);
                                Score(-15);
                                sd.DeselectAll();
                            }
                        }
                        else
                        {
                            Deck2 d = SelectedDeck();
                            if (d != null && !d.Contains(e.Card) && !ToFundationOnly(d) && !sd.Spec.HasBitFlag(Special.DealNoBuild))
                            {
                                if (!b)
                                    break;
                                if (d.Contains(e.Card))
                                {
                                    if (e.Card.IsSelected)
                                        d.Deselect();
                                    else
                                        Select(e.Card, false);
                                    break;
                                }

                                Card c = d.FirstSelected();

                                if (c != null && IsNext(e.Card, c) && !Data.IsColor(e.Card, c) && CanMoveToTableau(sd, c))
                                {
                                    makeundo();

                                    if (d.Extract(sd, e.Card))
                                        Score(5);

                                    sd.DeselectAll();

                                    if (Data.ggd.gid == Games.THREEWISEMEN)
                                        if (sd.ChkSuitFlag(0) && sd.SuitFlag != 0)
                                            ReturnToColoda(d);
                                }
                            }
                            else
                            {
                                Card c = SelectedFromColoda();

                                if (c != null)
                                {
                                    if (b && ((CanMoveToTableau(sd) && IsNext(e.Card, c) && !Data.IsColor(e.Card, c)) || Data.ggd.AnyFromWaste == 1))
                                    {
                                        makeundo();

                                        coloda3Remove(c);
                                        c.Deselect();
                                        sd.Add(c);
                                        Score(5);
                                    }
                                }
                                else
                                {
                                    TapSelect(sender, e.Card);
                                }
                            }
                        }
                    }
                    break;
            }

            chkempty();
            if (Data.ggd.Endcondition == EndCondition.AllOnTableauSpider || Data.ggd.Endcondition == EndCondition.AllInOneOnTableau)
                if (Data.state == 0)
                    chk();
        }

        void target_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;

            if (Data.time == 0)
                StartTimer();

            Deck d = sender as Deck;

            if (e.Card == null)
            {
                target_PointerPressed(sender);
                return;
            }

            if (d.FreeCell != 0)
            {
                target_cHandlerF(sender, e);
                return;
            }

            if (Data.ggd.Spider > 0)
            {
                target_cHandlerS(sender, e);
                return;
            }

            target_cHandlerT(sender, e);
        }

        static bool IsRightSeq(Card c)
        {
            int seq = c.Suit;

            if (Data.ggd.SpiderBase > 0 && c.Range != Data.ggd.SpiderBase)
                return false;

            Deck2 d = DeckFromCard(c);

            if (d == null)
                return false;

            if (d.Count - c.posY != Data.ggd.FullHouse)
                return false;

            for (int k = c.posY; k < d.Count - 1; k++)
            {
                if (!Data.RangeNext(d[k], d[k + 1], (((Data.ggd.Build == Ranges.Down) || (Data.ggd.Build == Ranges.UpDown) || (Data.ggd.Build == Ranges.DownByAny) || (Data.ggd.Build == Ranges.SameAndDown))) ? 1 : -1, true))
                    return false;

                if (Data.ggd.Spider < 10)
                {
                    if (d[k + 1].Suit != seq)
                        return false;
                }
                else if (Data.ggd.Spider == 11)
                {
                    if (d[k + 1].Suit < 2 && d[k].Suit < 2)
                        return false;
                    if (d[k + 1].Suit > 1 && d[k].Suit > 1)
                        return false;
                }
                else if (Data.ggd.Spider == 12)
                {
                    if (d[k + 1].Suit == d[k].Suit)
                        return false;
                }
            }

            return true;
        }

        void MoveToFoundation(Card c, Deck target)
        {
            Deck2 d2 = DeckFromCard(c);

            if (d2 != null && target.Count == 0)
            {
                mSound.PlayEffect("/Sound/autofinish.mp3");
                makeundo();
                Select(c, true);

                Score(d2.SelectedCount() * 10);

                d2.Extract(target);

                chk();
                chkempty();
            }
        }

        void target_cHandlerS(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;

            switch (e.Action)
            {
                case CardAction.Drop:
                    Deselect();
                    break;
                case CardAction.DTap:
                    Deselect();
                    break;
                case CardAction.Tap:
                    Deck d = sender as Deck;
                    Deck2 d2 = SelectedDeck();
                    if (d2 != null)
                    {
                        Card c = d2.FirstSelected();
                        if (c != null)
                            if (IsRightSeq(c) && d.FreeCell == 0)
                                MoveToFoundation(c, d);
                    }
                    else if (Data.IsFromFund())
                    {
                        if (e.Card.IsSelected)
                            (sender as Deck).DeselectAll();
                        else
                            Select(e.Card, false);
                    }
                    break;
            }

            chk();
        }

        void target_cHandlerF(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;

            switch (e.Action)
            {
                case CardAction.DTap:
                    e.Card.Deselect();

                    for (int j = 0; j < Data.ggd.ct; j++)
                    {
                        Deck d = target[j];
                        if (d.Count > 0 && d.FreeCell == 0)
                        {
                            Deck d2 = e.Card.pd as Deck;
                            Card ct = d[0];

                            if (IsNext(e.Card, ct, true, false))
                                if (Data.IsTargetColor(ct, e.Card, (coloda.Count == 0 && coloda3.Count == 0)))
                                {
                                    Card c = new Card(e.Card.Suit, e.Card.Range);

                                    makeundo();

                                    d2.Remove(e.Card, false);
                                    d.Insert(c, 0);
                                    Score(10);
                                    chk();
                                    return;
                                }
                        }
                    }

                    for (int j = 0; j < Data.ggd.ct; j++)
                    {
                        Deck d = target[j];

                        if (d.Count == 0 && d.FreeCell == 0 && (e.Card.Range == Data.ggd.basecard || Data.ggd.TargetBase != null) && CanPutToEmptyTarget(e.Card, d))
                        {
                            Deck d2 = e.Card.pd as Deck;
                            Card c = new Card(e.Card.Suit, e.Card.Range);

                            makeundo();

                            d2.Remove(e.Card, false);
                            d.Insert(c, 0);
                            Score(10);
                            chk();
                            return;
                        }
                    }

                    if (Select(e.Card, false))
                    {
                        int id = deck.Count();
                        Deck d = TargetFromCard(e.Card);

                        for (int i = 0; i < id && d != null; i++)
                            if (deck[i].Disabled == false)
                                if (deck[i].NoBuild == 0)
                                {
                                    if (deck[i].Count > 0)
                                    {
                                        if (IsNext(deck[i][deck[i].Count - 1], e.Card))
                                            if (!Data.IsColor(deck[i][deck[i].Count - 1], e.Card))
                                            {
                                                makeundo();

                                                Deck dp = new Deck();

                                                d.Extract(dp, -1);

                                                for (int j = dp.Count - 1; j >= 0; j--)
                                                {
                                                    Card c = new Card(dp[j].Suit, dp[j].Range);
                                                    deck[i].Add(c);
                                                }

                                                dp.clear(false);
                                                chkempty();
                                                chk();
                                                return;
                                            }
                                    }
                                    else if ((Data.ggd.anytoempty > 0 && deck[i].TargetBase <= 0) || CanMoveToEmpty(e.Card, deck[i]))
                                        if (CanMoveToTableau(deck[i], e.Card) && Data.ggd.NoMovesToEmpty == 0)
                                        {
                                            makeundo();
                                            Deck dp = new Deck();

                                            d.Extract(dp, -1);

                                            for (int j = dp.Count - 1; j >= 0; j--)
                                            {
                                                Card c = new Card(dp[j].Suit, dp[j].Range);
                                                deck[i].Add(c);
                                            }

                                            dp.clear(false);
                                            chkempty();
                                            chk();
                                            return;
                                        }
                                }
                    }
                    break;
                case CardAction.Drop:
                    object o = e.obj;
                    if (o != null)
                    {
                        if (o is Deck2)
                        {
                            Deck2 d = o as Deck2;
                            if (d.NoBuild > 0)
                            {
                                Deselect();
                                break;
                            }

                            if (!Select(e.Card))
                                break;

                            if (d.Count > 0)
                            {
                                Deck ds = sender as Deck;

                                if (ds != null)
                                {
                                    Card c = d[d.Count - 1];
                                    if (c != null && IsNext(c, e.Card) && !Data.IsColor(c, e.Card))
                                    {
                                        makeundo();

                                        ds.Remove(e.Card, false);
                                        d.Add(e.Card);
                                        Score(-15);
                                        d.DeselectAll();
                                    }
                                    break;
                                }
                            }
                            else
                            {
                                Deck ds = sender as Deck;
                                if (ds != null)
                                {
                                    if (CanMoveToEmpty(e.Card, d) && CanMoveToTableau(d, e.Card))
                                    {
                                        makeundo();

                                        ds.Remove(e.Card, false);
                                        d.Add(e.Card);
                                        d.DeselectAll();
                                    }
                                    break;
                                }
                            }
                        }
                        else if (o is Deck)
                        {
                            Deck d = o as Deck;
                            if (d.FreeCell != 0)
                            {
                                e.Card.Deselect();
                                break;
                            }

                            if (!Select(e.Card))
                                break;

                            if (d.Count > 0)
                            {
                                Deck ds = sender as Deck;
                                Card c = d[0];

                                if (IsNext(e.Card, c, true, false))
                                    if (Data.IsTargetColor(c, e.Card, (coloda.Count == 0 && coloda3.Count == 0)))
                                    {
                                        makeundo();

                                        ds.Remove(e.Card, false);

                                        e.Card.Deselect();
                                        d.Insert(e.Card, 0);
                                        Score(10);
                                        chk();
                                    }
                            }
                            else
                            {
                                Deck ds = sender as Deck;
                                if (CanPutToEmptyTarget(e.Card, d))
                                {
                                    makeundo();

                                    {
                                        ds.Remove(e.Card, false);

                                    }

                                    e.Card.Deselect();
                                    d.Insert(e.Card, 0);
                                    Score(10);
                                    chk();
                                }
                            }
                        }
                    }

                    Deselect();
                    break;
                case CardAction.Tap:
                    Deck dt = sender as Deck;
                    Deck2 dsel = SelectedDeck();
                    if (dsel != null)
                    {
                        Card c = dsel.FirstSelected();
                        if (c != null)
                            if (dsel.SelectedCount() == 1)
                                if (dt.Count < dt.FreeCell)
                                {
                                    makeundo();

                                    dsel.Remove(c, false);
                                    if (dsel.Count >= 1 && dsel[dsel.Count - 1].Back)
                                        dsel[dsel.Count - 1].Back = false;

                                    c.Deselect();
                                    dt.Insert(c, 0);
                                }
                    }
                    else
                    {
                        Card c = SelectedFromColoda();
                        if (c != null)
                        {
                            if (dt.Count < dt.FreeCell)
                                if (TargetSuit(c, dt))
                                {
                                    makeundo();

                                    coloda3Remove(c);
                                    c.Deselect();
                                    dt.Insert(c, 0);
                                    Score(10);
                                }
                        }
                        else if (e.Card.IsSelected)
                            (sender as Deck).DeselectAll();
                        else
                            Select(e.Card, false);
                    }
                    break;
            }

            chk();
        }

        void target_cHandlerT(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;

            switch (e.Action)
            {
                case CardAction.Drop:
                    object oo = e.obj;
                    if (oo != null)
                    {
                        if (oo is Deck)
                        {
                            Deck d = oo as Deck;

                            if (Data.ggd.TargetWork > 0)
                            {
                                Deck ds = sender as Deck;
                                if (d.Count > 0)
                                {
                                    if (IsNext(e.Card, d[0], true, false))
                                        if (Data.IsTargetColor(d[0], e.Card, (coloda.Count == 0 && coloda3.Count == 0)))
                                        {
                                            makeundo();

                                            ds.Remove(e.Card, false);
                                            d.Insert(e.Card, 0);
                                        }
                                }
                                else
                                {
                                    if (CanPutToEmptyTarget(e.Card, d))
                                    {
                                        makeundo();

                                        ds.Remove(e.Card, false);

                                        d.Add(e.Card);
                                    }
                                }

                                Deselect();
                                break;
                            }
                        }
                        else if (oo is Deck2)
                        {

                            if (Data.IsFromFund())
                            {
                                Deck2 d = oo as Deck2;
                                if (d.NoBuild > 0)
                                {
                                    Deselect();
                                    break;
                                }

                                if (!Select(e.Card, false))
                                    break;

                                if (d.Count > 0)
                                {
                                    Deck ds = sender as Deck;
                                    if (ds != null)
                                    {
                                        Card c2 = d[d.Count - 1];
                                        if (c2 != null && IsNext(c2, e.Card, false, false) && !Data.IsColor(c2, e.Card, false, false))
                                        {
                                            makeundo();

                                            ds.Remove(e.Card, false);
                                            d.Add(e.Card);
                                            Score(-15);
                                            d.DeselectAll();
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    Deselect();
                    break;
                case CardAction.Tap:
                    Deck c = sender as Deck;
                    Deck2 d2 = SelectedDeck();
                    if (d2 != null)
                    {
                        Card ct = d2.FirstSelected();
                        if (ct != null)
                        {
                            if (Data.ggd.Joker)
                            {
                                Card j = c.WorkJoker(ct);

                                if (j != null)
                                {
                                    makeundo();


                                    d2.Remove(ct, false);
                                    if (d2.Count >= 1 && d2[d2.Count - 1].Back)
                                    {
                                        d2[d2.Count - 1].Back = false;
                                        Score(5);
                                    }

                                    ct.Deselect();
                                    c.Insert(ct, j.posY);
                                    c.Remove(j, false);
                                    c.Insert(j, 0);
                                    Score(10);

                                    chkempty();
                                    break;
                                }
                            }
                            if (IsNext(ct, e.Card, true, false))
                                if (Data.IsTargetColor(e.Card, ct, (coloda.Count == 0 && coloda3.Count == 0)) && d2.SelectedCount() == 1)
                                {
                                    makeundo();

                                    d2.Remove(ct, false);
                                    if (d2.Count >= 1 && d2[d2.Count - 1].Back)
                                    {
                                        d2[d2.Count - 1].Back = false;
                                        Score(5);
                                    }

                                    ct.Deselect();
                                    c.Insert(ct, 0);
                                    Score(10);

                                    chkempty();
                                }
                        }
                    }
                    else
                    {
                        Deck d = SelectedTarget();
                        if (d != null)
                        {
                            if (Data.ggd.Joker)
                            {
                                Card c1 = d[0];
                                Card j = c.WorkJoker(c1);

                                if (j != null)
                                {
                                    makeundo();

                                    d.Remove(c1, false);

                                    c1.Deselect();
                                    c.Insert(c1, j.posY);
                                    c.Remove(j, false);
                                    c.Insert(j, 0);

                                    chkempty();

                                    break;
                                }
                            }

                            if (d.FreeCell != 0 || Data.ggd.TargetWork == 1)
                            {
                                Card c1 = d.FirstSelected();
                                if (c1 != null)
                                    if (IsNext(c1, e.Card, true, false))
                                        if (Data.IsTargetColor(e.Card, c1, (coloda.Count == 0 && coloda3.Count == 0)) && d.SelectedCount() == 1)
                                        {
                                            makeundo();

                                            d.Remove(c1, false);
                                            c1.Deselect();
                                            c.Insert(c1, 0);
                                            Score(10);
                                        }
                            }
                            Deselect();
                        }
                        else
                        {
                            Card c1 = SelectedFromColoda();
                            if (c1 != null)
                            {
                                if (Data.ggd.Joker)
                                {
                                    Card j = c.WorkJoker(c1);

                                    if (j != null)
                                    {
                                        makeundo();

                                        coloda3Remove(c1);

                                        c1.Deselect();
                                        c.Insert(c1, j.posY);
                                        c.Remove(j, false);
                                        c.Insert(j, 0);

                                        Score(10);
                                        chkempty();
                                        break;
                                    }
                                }

                                if (IsNext(c1, e.Card, true, false))
                                    if (Data.IsTargetColor(e.Card, c1, (coloda.Count == 0 && coloda3.Count == 0)))
                                    {
                                        makeundo();

                                        coloda3Remove(c1);

                                        c1.Deselect();
                                        c.Insert(c1, 0);
                                        Score(10);
                                    }

                            }
                            else
                            {
                                if (Data.IsFromFund())
                                {
                                    if (e.Card.IsSelected)
                                        (sender as Deck).DeselectAll();
                                    else
                                        Select(e.Card, false);
                                }
                            }
                        }
                    }
                    break;
            }

            chk();
        }

        void chk()
        {
            if (Data.af == 1 && chkauto() > 0)
            {
                autofinish();
                return;
            }

            if (chkend())
            {
                Data.stop = 0;

                undo.Clear();

                dm(BoardState.Win);
            }
        }

        void size(double w, double h)
        {
            Width = w;
            Height = h;

            if (deck != null)
                resize();
        }

        void resize()
        {
            if (Width <= 0 || Height <= 0 || allow == false || double.IsNaN(Width) || double.IsNaN(Height) || double.IsInfinity(Width) || double.IsInfinity(Height))
                return;

            {
                int w = (int)Width;
                int h = (int)Height;

                int baseX = 0;
                int b2x = 2;
                int b2y = 2;
                int bw = 0;
                int x = 0;
                int y = 0;


                int dc = 0;

                int k1 = Data.ggd.ct + (Data.ggd.NoMainDeck == 0 ? 1 : 0) + ((Data.ggd.dealtowaste > 0) ? (Data.ggd.draw > 1 ? Data.ggd.draw : 1) : 0);

                int kc = (Data.ggd.ca == 0) ? k1 : Data.ggd.ca;

                tCalc t = new tCalc();

                if (w <= h)
                {
                    bw = w / kc;

                    t.Clear();

                    Cards._cw = bw;

                    baseX = w;
                    x = w;

                    if (Cards._cw > Data.MaxCardWidthW)
                        Cards._cw = Data.MaxCardWidthW;

                    Cards._ch = Card.shfromw(Cards._cw);
                    t.Width = x;

                    t.p(Cards._cw + b2x, Cards._ch + b2y, Data.ggd.ct);

                    if (Data.ggd.NoMainDeck == 0)
                        t.p(Cards._cw + b2x, Cards._ch + b2y, 1);

                    if (((Data.ggd.dealtowaste > 0) ? (Data.ggd.draw > 1 ? Data.ggd.draw : 1) : 0) > 0)
                        t.p((int)((Cards._cw + b2x) * ((Data.ggd.draw > 1) ? Data.ggd.draw * 0.6 : 1)),
                                            Cards._ch + b2y, 1);

                    t.Calc();

                    int d_2 = 0;

                    if (Data.BaseTop != 0)
                        d_2 = (int)(2 * Data.metrics.Density);

                    dc = h - t.point.Y - d_2;

                    y = dc;

                    if (Data.BaseTop == 0)
                    {
                        main.SetXY(0, 0);
                        main2.SetXY(0, y);
                        main.SetWH(baseX, y);
                        main2.LayoutParameters.Width = x;
                    }
                    else
                    {
                        main.SetXY(0, h - y);
                        main2.SetXY(0, 0);
                        main.SetWH(baseX, y);
                        main2.LayoutParameters.Width = x;
                    }
                }
                else
                {
                    int rw = 1;
                    int rl = 0;
                    bool fit = false;

                    while (!fit)
                    {
                        bw = w / (kc + rw);
                        Cards._cw = bw;
                        Cards._ch = Card.shfromw(bw);

                        x = Cards._cw * (kc - rl);

                        y = h;
                        dc = h;

                        t.Width = w - x;

                        bool error = false;

                        do
                        {
                            t.Clear();

                            Cards._cw = bw;

                            Cards._ch = Card.shfromw(bw);

                            t.p(Cards._cw + b2x, Cards._ch + b2y, Data.ggd.ct);

                            if (Data.ggd.NoMainDeck == 0)
                                t.p(Cards._cw + b2x, Cards._ch + b2y, 1);

                            if (((Data.ggd.dealtowaste > 0) ? (Data.ggd.draw > 1 ? Data.ggd.draw : 1) : 0) > 0)
                                t.p((int)((Cards._cw + b2x) * ((Data.ggd.draw > 1) ? Data.ggd.draw * 0.6 : 1)),
                                            Cards._ch + b2y, 1);

                            if (t.Error == true)
                            {
                                error = true;
                                break;
                            }

                            t.Calc();

                            bw -= bw / 12;
                        } while (t.point.Y > h);

                        if (error)
                        {
                            rw++;
                            continue;
                        }

                        if (x - Cards._cw * (kc + 3) > 0)
                            rl++;
                        else
                            fit = true;
                    }

                    {
                        while (x < Cards._cw * kc)
                            Cards._cw--;

                        Cards._ch = Card.shfromw(Cards._cw);

                        int hh = Cards._ch;
                        while (y < ((hh + b2y) * (t.Lines + 1)))
                            hh--;

                        int ww = Card.swfromh(hh);

                        Cards._ch = hh;
                        Cards._cw = ww;
                    }

                    main.SetXY(0, 0);
                    main2.SetXY(x, 0);
                    main.SetWH(x, y);
                    main2.LayoutParameters.Width = w - x;
                }

                ChkCardSize();

                var dd = deck.Count();

                for (int r = 0; r < dd; r++)
                {
                    deck[r].Size(Cards._cw, dc);
                }

                var tg = target.Count();

                for (int r = 0; r < tg; r++)
                {
                    target[r].Size(Cards._cw, Cards._ch, 0);
                }

                if (Data.ggd.NoMainDeck == 0)
                {
                    coloda.Size(Cards._cw + 1, Cards._ch + 1, 0);
                    if (Data.ggd.dealtowaste > 0)
                        coloda3.Size((int)((Cards._cw + b2x) * ((Data.ggd.draw > 1) ? Data.ggd.draw * 0.6 : 1)),
                                            Cards._ch);
                }
            }
        }

        public override bool IsTarget(Card e, Cards trgt)
        {
            if (trgt == e.pd)
                return false;

            if (trgt is Deck)
            {
                if (trgt.Count < (trgt as Deck).FreeCell)
                    return true;

                if (trgt.Count == 0)
                    return true;

                if (IsNext(e, trgt[0], true, false))
                    if (Data.IsTargetColor(trgt[0], e, (coloda.Count == 0 && coloda3.Count == 0)))
                        return true;

                if (Data.ggd.Joker && Data.ggd.Golf == 0)
                    if (trgt.WorkJoker(e) != null)
                        return true;
            }

            if (trgt is Deck2)
            {
                if ((trgt as Deck2).Disabled)
                    return false;

                if (trgt.NoBuild > 0)
                    return false;

                if (trgt.Count == 0)
                {
                    if (((Data.ggd.NoMovesToEmpty == 0) || (Data.ggd.AnyFromWaste == 1 && e.pd.Equals(coloda3))) && CanMoveToEmpty(e, trgt as Deck2))
                        return true;
                }
                else
                {
                    Card c = trgt[trgt.Count - 1];

                    if ((IsNext(c, e) && !Data.IsColor(c, e)) || (Data.ggd.AnyFromWaste == 1 && e.pd.Equals(coloda3)))
                        return true;
                }

                return false;
            }

            return false;
        }
    }
}
