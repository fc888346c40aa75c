using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using Android.Content.Res;
using mUtils;
using System.Collections.Generic;
using Android.Content;
using Android.Media;
using Android.Animation;
using Android.Views.Animations;
using System.Linq;
using System;
using System.IO;

namespace fenmevan
{
    public class KB9Board : CGameEngine
    {
        public LinearLayout panel;
        public RowLayout main;
        public RowLayout main2;

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }
        public override void Dispose()
        {
        }
        public override void TimerProc()
        {
            Data.time++;
            if(Data.score==1 && (Data.time % 10) == 0)
            {
                if(Data.s4et-5>=0)
                    Data.s4et -= 5;
            }
            infoupdate();
        }
        void Score(int s)
        {
            Data.s4et += s;
            infoupdate();
        }

        public override void Update()
        {
            if (deck != null)
            {
                for(int i = 0; i < deck.Length; i++)
                {
                    deck[i].Update();
                }
            }
            if (coloda != null && coloda != null)
            {
                coloda.Update();
            }
            if (coloda3 != null && coloda3 != null)
            {
                coloda3.Update();
            }
        }

        Deck2[] deck;
        Deck coloda;
        Cards list;
        Deck3 coloda3;
        private void makecolumns()
        {
            colodaf = 0;
            wastef = 0;
            main.RemoveAllViews();
            main2.RemoveAllViews();
            if (deck != null)
            {
                for (int i = 0; i < deck.Count(); i++)
                {
                    if (deck[i] != null)
                    {
                        deck[i].cHandler -= deck_cHandler;
                        deck[i].clear(true);
                    }
                }
            }
            if (coloda != null) {
                coloda.cHandler -= Coloda_cHandler;
                coloda.clear(true);
            }
            if (coloda3 != null) {
                coloda3.cHandler -= coloda3_cHandler;
                coloda3.clear(true);
            }
            deck = new Deck2[Data.ggd.ca];
            coloda = new Deck();
            coloda.IsStack = true;
            coloda3 = new Deck3();
            list = new Cards();
            list.Multiselect = true;
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i] = new Deck2();
                deck[i].U0 = i;
                deck[i].Multiselect = true;
                deck[i].sort = ComparisonType.Suit;
                if (Data.ggd.NoBuild != null)
                {
                    deck[i].NoBuild = Data.ggd.NoBuild[i];
                }
                else {
                    deck[i].NoBuild = 0;
                }
                if (Data.ggd.TableauBase != null)
                {
                    deck[i].TargetBase = Data.ggd.TableauBase[i];
                }
                if (Data.ggd.tableausequence != null)
                {
                    deck[i].SEQ = Data.ggd.tableausequence[i];
                }
                else {
                    deck[i].SEQ = Data.ggd.sequence;
                }
                if (Data.ggd.TableauBuild != null)
                {
                    deck[i].Build = Data.ggd.TableauBuild[i];
                }
                else {
                    deck[i].Build = Data.ggd.Build;
                }
                if (Data.ggd.Spec != null)
                {
                    deck[i].Spec = Data.ggd.Spec[i];
                }
                else {
                    deck[i].Spec = Special.None;
                }
                if (Data.ggd.tableauadder != null)
                {
                    if (i >= Data.ggd.tableauadder.Length)
                    {
                        deck[i].Adder = Data.ggd.tableauadder[0];
                    }
                    else {
                        deck[i].Adder = Data.ggd.tableauadder[i];
                    }
                }
                else {
                    deck[i].Adder = 0;
                }
				main.AddView(deck[i].sw);
                deck[i].Active = true;
                deck[i].DropZone = true;
                deck[i].VisibleSelection = true;
                deck[i].Disabled = Data.ggd.all[i] == 0 ? true : false;
                deck[i].Storage = Data.ggd.all[i];
                if (Data.ggd.all[i] == -1000) { deck[i].Disabled = true; colodaf = i;}
                if (Data.ggd.all[i] == -1300) { deck[i].Disabled = true; wastef = i;}
                if(Data.ggd.all[i]>=1300) { wastef = i; deck[i].Storage = Data.ggd.all[i] -1300; }
                else if (Data.ggd.all[i] >= 1000) { colodaf = i; deck[i].Storage = Data.ggd.all[i] - 1000; }
                deck[i].cHandler += deck_cHandler;
            }
            if (Data.ggd.NoMainDeck == 0)
            {
                coloda.Back = true;
                coloda.Multiselect = true;
                coloda.Active = true;
				coloda.cHandler += Coloda_cHandler;
                if (Data.ggd.dealtowaste > 0)
                {
                    coloda3.Back = false;
					coloda3.Active = true; coloda3.Multiselect = true;
					coloda3.OneCard = false;
                    main2.AddView(coloda3.sw);
					coloda3.cHandler += coloda3_cHandler;
                }
                
                main2.AddView(coloda.bsw);
            }

            allow = true;
            resize();
        }

		private void Coloda_cHandler(object sender, DeckArgs e)
		{
            coloda_PointerPressed(sender);
		}

		private void deck_cHandler(object sender, DeckArgs e)
		{
            desk_PointerPressed(sender);
		}

		public override void newgame(bool regenerate=false)
        {
            Data.reset = 0;
            Data.bonus = 0;
            allow = false;
            Data.state = 0;
            if (Data.score == 1)
            {
                Data.s4et = 0;
            }
            else if (Data.score == 2)
            {
                Data.s4et = Data.ggd.gid == Games.CANFIELD ? -50 : -52;
            }
            else if (Data.score == 3)
            {
                Data.s4et = -52 + mUtils.Stat.vegas;
            }
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            if(!regenerate)
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            Data.setggd();
            makecolumns();
            setbaseimages();
            if (Data.score == 2 || Data.score == 3)
            {
                if (Data.VegasLimit == 1)
                {
                    Data.ggd.redeal = Data.ggd.draw - 1;
                }
            }
            CColGen c = new CColGen();
            c.suits = Data.ggd.suits;
            c.Decs = Data.ggd.numdeck+1;
            if (Data.ggd.allopen == 1)
            {
                c.Back = false;
            }
            else
            {
                c.Back = true;
            }
            if (Data.ggd.cards != null) //not null
                c.ranges = Data.ggd.cards;

            c.Generate(regenerate);
            deal(c);
            Data.redeal2 = Data.ggd.redeal; 
            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }
        void deal(CColGen c)
        {
            Card p = null;
            int cardsdeal = 1, i, k;
            int[] deal = Data.ggd.deal.Clone() as int[];
            while (cardsdeal > 0)
            {
                cardsdeal = 0;
                for (i = 0; i < Data.ggd.ca && (c.Count > 0); i++)
                {
                    int ii = deck[i].Count;
                    if ((deal[i] - ii) > 0)
                    {
                        p = c.Get();
                        if (Data.ggd.allopen > 0)
                        {
                            p.Back = false;
                        }
                        else if (Data.ggd.open[i] >= 0)
                        {
                            if (Data.ggd.open[i] < 100)
                            {
                                int o1 = Data.ggd.deal[i] - Data.ggd.open[i];
                                p.Back = ii < o1;
                            }
                            else {
                                int o3 = Data.ggd.open[i] / 100;
                                int o1 = Data.ggd.open[i] - (o3 * 100);
                                int o2 = Data.ggd.deal[i] - o1;
                                if (ii >= o2)
                                {
                                    p.Back = false;
                                }
                                else if (ii < o3)
                                {
                                    p.Back = false;
                                }
                                else {
                                    p.Back = true;
                                }
                            }
                        }
                        else if (Data.ggd.open[i] == -1)
                        {
                            p.Back = (ii % 2 == 0) ? false : true;
                        }
                        else if (Data.ggd.open[i] == -2)
                        {
                            p.Back = (ii % 2 == 0) ? true : false;
                        }
                        else if (Data.ggd.open[i] == -3)
                        {
                            p.Back = (ii % 2 == 0) ? false : true;
                            if (deal[i] == (ii+1))
                            {
                                p.Back = false;
                            }
                        }
                        else if (Data.ggd.open[i] == -4)
                        {
                            p.Back = (ii % 2 == 0) ? true : false;
                            if (deal[i] == (ii+1))
                            {
                                p.Back = false;
                            }
                        }
                        deck[i].Add(p);
                        cardsdeal++;
                    }
                }
            }
            if (Data.ggd.allcards == 1)
            {
                while (c.Count > 0)
                {
                    for (i = 0; i < Data.ggd.ca && (c.Count > 0); i++)
                    {
                        if ((Data.ggd.all[i] > 0) && ((Data.ggd.deal[i]) > 0))
                        {
                            p = c.Get();
                            p.Back = false;
                            deck[i].Add(p);
                        }
                    }
                }
                return;
            }
            while ((p = c.Get()) != null)
            { p.Back = true; coloda.Add(p); }
        }

        List<Card> cardds;
        List<View> sfrom;
        List<View> sto;
        public override void DealNext()
        {
            if (cardds != null)
            {
                if (cardds.Count > 0)
                {
                    T_sr = cardds[0];
                    Data.stop = 1;

                    fakecardmove( sfrom[0].getRelativeLeft(canva), sfrom[0].getRelativeTop(canva), sto[0].getRelativeLeft(canva), sto[0].getRelativeTop(canva), 250, T_sr);
                    sfrom.RemoveAt(0);
                    sto.RemoveAt(0);

                    cardds.RemoveAt(0);
                    Card._Handler.PostDelayed(() =>
                    {
                        fakecardremove();
                        T_sr.Hidden = false;
                        dm(BoardState.DealNext);
                    }, 350);
                    return;
                }
                else
                    chk();
            }
            Data.stop = 0;
        }
        public override void DealGolf()
        {
        }
        public override void autofinishStart()
        {
        }

        private static int Test(Cards cc)
        {
            int r = 0;
            for (int i = 0; i < cc.Count; i++)
            {
                r += cc[i].Range;
            }
            return Math.Abs(r % 10);
        }
        bool chkend()
        {
            for (int i = 0; i < deck.Length; i++)
            {
                if (Test(deck[i]) != 9)
                {
                    return false;
                }
            }
            return true;
        }
        Card SelectedFromColoda()
        {
            Card r = null;
            if (coloda3.Count > 0)
            {
                r = coloda3[coloda3.Count - 1];
            }
            return r;
        }
        public override bool ForMove(Card c)
        {
            if (c.Back)
            {
                return false;
            }
            if (Data.time == 0)
            {
                StartTimer();
            }
            if (Data.ggd.basecard == 0)
            {
                Data.ggd.basecard = c.Range;
                setbaseimages();
            }
          
            if (coloda3.Contains(c))
            {
                coloda3.Select05(c);
                for (int a = 0; a < Data.ggd.ca; a++)
                {
                    deck[a].DeselectAll();
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        void Deselect()
        {
            int i = 0;
            {
                for (i = 0; i < Data.ggd.ca; i++)
                {
                    deck[i].DeselectAll();
                }
            }
            {
                coloda3.DeselectAll();
            }
        }
        void coloda3Remove(Card c)
        {
            coloda3.Remove(c, false);
            if (coloda3.Count == 0 && list.Count > 0)
            {
                for (int i = CurrentDraw; list.Count > 0 && i > 0; i--)
                {
                    Card cx = list[list.Count - 1];
                    list.Remove(cx);
                    coloda3.Insert(cx, 0);
                }
            }
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
            {
                return false;
            }
            Data.ToStream(stream);
            int i;
            for (i = 0; (i < Data.ggd.ca) && (i < deck.Count()); i++)
            {
                byte[] stec = new byte[] { 0xd3, 0xd3, 0xd3, (byte)i };
                deck[i].SaveToStream(stec, stream);
            }
            byte[] stecc = new byte[] { 0xd5, 0xd5, 0xd5, 1 };
            coloda.SaveToStream(stecc, stream);

            byte[] d6 = new byte[] { 0xd6, 0xd6, 0xd6, 1 };
            coloda3.SaveToStream(d6, stream);
            byte[] d7 = new byte[] { 0xd7, 0xd7, 0xd7, 1 };
            list.SaveToStream(d7, stream);
            if (!isundo)
                undo.Save();
            return true;
        }
        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null)
            {
                return false;
            }
            allow = false;
            if (Data.FromBytes(array))
            {
                if (!isundo)
                    undo.Load();
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);

                makecolumns();
                setbaseimages();
                int i;
                for (i = 0; i < Data.ggd.ca; i++)
                {
                    byte[] stec = new byte[] { 0xd3, 0xd3, 0xd3, (byte)i };
                    deck[i].clear(false);
                    deck[i].FromBytes(stec, array);
                    deck[i].State();
                }
                byte[] stecc = new byte[] { 0xd5, 0xd5, 0xd5, 1 };
                coloda.clear(false);
                coloda.FromBytes(stecc, array);
                coloda.State();
                byte[] d6 = new byte[] { 0xd6, 0xd6, 0xd6, 1 };
                coloda3.clear(false);
                coloda3.FromBytes(d6, array);
                byte[] d7 = new byte[] { 0xd7, 0xd7, 0xd7, 1 };
                list.clear(false);
                list.FromBytes(d7, array);
                resize();
                infoupdate();
                StartTimer();
                Data.stop = 0;
                return true;
            }
            return false;
        }
            
        void setbaseimages(bool empty= false)
        {
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i].State();
            }
        }
        private int colodaf = 0, wastef = 0;
        private bool allow;
        public KB9Board(RelativeLayout cnv) : base(cnv)
        {
            panel = new LinearLayout(Card._Activity);
            main = new RowLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity);
            canva.AddView(panel);
            panel.Orientation = Orientation.Vertical;
        }
        public override bool IsTarget(Card c, Card d)
        {
            return false;
        }

        public override bool IsTarget(Card c, Cards d)
        {
            return CanMoveToTableau(d as Deck2, c);
        }

        private Card T_sr;
        void coloda3_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;
            switch (e.Action)
            {
                case CardAction.None:

                    coloda3.Deselect();
                    break;

                case CardAction.Drop:
                    if (e.obj != null)
                    {
                        if (e.obj is Deck2)
                        {
                            Deck2 td = e.obj as Deck2;
                            if (td.NoBuild > 0)
                            {
                                Deselect();
                                break;
                            }
                            if (td.Count > 0)
                            {
                                Card c = e.Card;
                                if (CanMoveToTableau(td, c))
                                {
                                    coloda3Remove(c);
                                    c.Deselect();
                                    td.Add(c);
                                    if (Test(td) == 9) {
                                        Score(50);
                                    }
                                    chk();
                                    break;
                                }

                            }
                            else
                            {
                                Card c = e.Card;
                                if (CanMoveToEmpty(c, td) && CanMoveToTableau(td, c))
                                {
                                    coloda3Remove(c);
                                    c.Deselect();
                                    td.Add(c);
                                    if (Test(td) == 9) {
                                        Score(50);
                                    }
                                    chk();

                                }
                            }
                        }
                    }
                    coloda3.Deselect();
                    break;
                case CardAction.Tap:
                    break;
                case CardAction.DTap:
                    break;

            }

            Deselect();

        }

        void desk_PointerPressed(object sender)
        {
            if (Data.stop == 1) return;
            if (sender is Deck2)
            {
                Deck2 td = sender as Deck2;
                if (td != null)
                {
                    if (td.NoBuild > 0)
                    { return; }
                    Card cardsource = SelectedFromColoda();
                    if (cardsource != null)
                    {
                        if ((CanMoveToEmpty(cardsource, td) || (td.Count > 0)) && CanMoveToTableau(td, cardsource))
                        {
                            if (Card.SAnimation == true)
                            {
                                cardds = new List<Card>();
                                sfrom = new List<View>();
                                sto = new List<View>();
                                coloda3Remove(cardsource);
                                cardsource.Hidden = true;
                                sto.Add(td.Count > 0 ? td[td.Count - 1] : td.sw);
                                td.Add(cardsource);
                                if (Test(td) == 9)
                                {
                                    Score(50);
                                }
                                cardsource.Hidden = true;
                                cardds.Add(cardsource);
                                sfrom.Add(coloda3.sw);
                                dm(BoardState.DealNext);
                            }
                            else
                            {
                                coloda3Remove(cardsource);
                                Score(1);
                                cardsource.Deselect();
                                td.Add(cardsource);
                                if (Test(td) == 9)
                                {
                                    Score(50);
                                }
                                chk();
                            }
                        }
                    }
                }
            }
        }

        static int CurrentDraw
        {
            get
            {
                if (Data.ggd.tocoloda == null)
                {
                    return Data.ggd.draw;
                }
                else
                {
                    return Data.ggd.tocoloda[Data.redeal2];
                }
            }
        }
        void coloda_PointerPressed(object sender)
        {
            if (Data.stop == 1) return;
            if (Data.time == 0) { StartTimer(); }
            if (Data.ggd.basecard == 0)
            {
                if (coloda.Count > 0)
                {
                    Data.ggd.basecard = coloda[0].Range;
                    setbaseimages();
                }
            }
            if (Data.ggd.BlockWaste > 0)
            {
                if (coloda3.Count > 0)
                {
                    mSound.PlayEffect("/Sound/Error.mp3");
                    return;
                }
            }
            if (coloda.Count > 0)
            {

                if (Data.ggd.WasteCapasity > coloda3.Count)
                {
                    Card c = null;
                    while (coloda3.Count > 0) { c = coloda3[0]; coloda3.Remove(c, false); list.Add(c); }
                    int p = CurrentDraw;
                    for (int i = coloda.Count-1; i >= 0; i--)
                    {
                        if (p > 0)
                        {
                            Card c1 = coloda[i];
                            coloda.Remove(c1, false);
                            coloda3.Add(c1);
                        }
                        p--;
                    }
                }
                else
                {
                    mSound.PlayEffect("/Sound/Error.mp3");
                }
            }
            else
            {
                if (Data.redeal2 > 0)
                {
                    if (list.Count > 0 || coloda3.Count > 0)
                    {
                        mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                        Card p = null;
                        while (coloda3.Count > 0) { p = coloda3[0]; coloda3.Remove(p, false); list.Add(p); }
                        p = null;
                        while (list.Count > 0) { p = list[list.Count - 1]; list.Remove(p); coloda.Add(p); }
                        Data.redeal2--;
                        if (Data.score == 1)
                        {
                            int q = 0;
                            if (Data.ggd.draw == 3)
                            {
                                if ((Data.ggd.redeal - Data.redeal2) > 3) q = -20;
                            }
                            else if (Data.ggd.draw == 2)
                            {
                                if ((Data.ggd.redeal - Data.redeal2) > 2) q = -60;
                            }
                            else if (Data.ggd.draw == 1)
                            {
                                if ((Data.ggd.redeal - Data.redeal2) > 1) q = -100;
                            }
                            Score(q);
                        }

                        return;
                    }
                }
                mSound.PlayEffect("/Sound/Error.mp3");
            }
        }
        static bool CanMoveToTableau(Deck2 d2, Card c = null)
        {
            if (d2 == null) return false;
            if (d2.Storage != 200)
            {
                if (d2.Storage <= d2.Count)
                    return false;
                if(c != null)
                {
                    if(c.pd is Deck2) {
                        var ddx = c.pd as Deck2;
                        if (d2.Storage < d2.Count + ddx.Count - c.posY)
                            return false;
                        
                    }
                }
            }
            if (c != null)
            {
                if (c.pd is Deck2)
                {
                    if ((c.pd as Deck2).Spec.HasBitFlag(Special.LeftToRight) && d2.Spec.HasBitFlag(Special.LeftToRight))
                        if ((c.pd as Deck2).U0 > d2.U0)
                            return false;

                    if ((c.pd as Deck2).Spec.HasBitFlag(Special.Group1) && !d2.Spec.HasBitFlag(Special.Group1))
                        return false;
                    if ((c.pd as Deck2).Spec.HasBitFlag(Special.Group2) && !d2.Spec.HasBitFlag(Special.Group2))
                        return false;

                }
            }
            return true;
        }

        static bool CanMoveToEmpty(Card c, Deck2 td)
        {
            return true;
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

            if (deck != null)
            { resize(); }
        }
        private int dy;
        private int panelWidth;
        private int panelHeight;
        void resize()
        {
            int w = panelWidth;
            int h = panelHeight;
            float k = 0.9f;
            if (w <= 0 || h <= 0 || allow == false || Data.ggd.ca == 0) { return; }
            int padding = 0;
            int bottompadding = 0;
            int vertpadding = 2;
            int horizpadding = 2;
            int bonuscardsperrow = 1;
            int bonusrows = 1;
            if (w <= h)
            {
                padding = w / Data.ggd.ca - horizpadding * Data.ggd.ca;
                int bb =(Data.ggd.NoMainDeck == 0 ? 1 : 0) + (Data.ggd.dealtowaste > 0 ? 4 : 0);
                Cards._cw = (int)(padding * k);
                if (Cards._cw > Data.MaxCardWidthW) Cards._cw = Data.MaxCardWidthW;
                bonuscardsperrow = w / (Cards._cw + horizpadding);
                if (bonuscardsperrow == 0)
                {
                    bonuscardsperrow = 1;
                }
                if (bb > bonuscardsperrow)
                {
                    bonusrows = (int)Math.Ceiling((double)bb / (double)bonuscardsperrow);
                }
                Cards._ch = fenmevan.Card.shfromw(Cards._cw);
                bottompadding = ((Cards._ch + vertpadding) * (bonusrows));
                dy = h - bottompadding;
                panel.SetWH(w, h);
                main.SetWH(w, dy);
                main2.SetWH(w, bottompadding);
            }
            else
            {
                int m0 = 3;
                int m1 = 2;
                if (Data.ggd.bonus != null)
                {
                    if (Data.ggd.bonus.Length >= 2)
                    {
                        m0 = Data.ggd.bonus[0];
                        m1 = Data.ggd.bonus[1];
                    }
                }
                padding = w / m0 * m1 / Data.ggd.ca - horizpadding * Data.ggd.ca;
                int bb =(Data.ggd.NoMainDeck == 0 ? 1 : 0) + (Data.ggd.dealtowaste > 0 ? Data.ggd.draw > 1 ? Data.ggd.draw : 1 : 0);
                Cards._cw = (int)(padding * k);
                if (Cards._cw > Data.MaxCardWidthW) Cards._cw = Data.MaxCardWidthW;
                int ww = w / m0 * m1;
                int ww2 = w - ww;
                do
                {
                    bonuscardsperrow = (int)Math.Floor((double)ww2 / (double)(Cards._cw + 2 + horizpadding)) - 1;
                    if (bonuscardsperrow == 0)
                    {
                        bonuscardsperrow = 1;
                    }
                    if (bb > bonuscardsperrow)
                    {
                        bonusrows = (int)Math.Ceiling((double)bb / (double)bonuscardsperrow)+1;
                    }
                    Cards._cw--;
                    Cards._ch = fenmevan.Card.shfromw(Cards._cw);
                } while (h < bonusrows * (Cards._ch + 2 + vertpadding));
                dy = h;
                panel.SetWH(w, h);
                main.SetWH(ww, h);
                main2.SetWH(ww2, h);
            }
            main2.horizontalSpacing = horizpadding;
            main2.verticalSpacing = vertpadding;
            int dc = deck.Count();
            for (int a = 0; a < dc; a++)
            {
                deck[a].Size(padding, dy);
            }
            if (Data.ggd.NoMainDeck == 0)
            {
                coloda.Size(Cards._cw, Cards._ch);
                if (Data.ggd.dealtowaste > 0)
                {
                    coloda3.Size((int)((Cards._cw + horizpadding) * (Data.ggd.draw > 1?Data.ggd.draw*0.6:1)), Cards._ch);
                }
            }
            repos();
        }
        void repos()
        {
            panel.RemoveAllViews();
            if (panelWidth <= panelHeight)
            {
                panel.Orientation = Android.Widget.Orientation.Vertical;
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
                panel.Orientation = Android.Widget.Orientation.Horizontal;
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
