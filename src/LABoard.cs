using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
    // engines la and la8: Aces Up (la8: with the 8-suit Ganjifa deck, ggd.Ganjifa). ggd.ca piles get one card each
    // from the stock; a top card goes to the discard pile when another top card (of a pile or a cell) has the same suit
    // and a higher rank (the ace is highest, with Ganjifa the king). A top card may be moved to an empty pile or to one
    // of the FreeCellNum cells; a joker may be discarded at once or put on any pile. Every tap on the stock deals one card
    // onto each pile. Won when only the highest cards are left; lost when the stock is empty and nothing can move.
    public class LABoard : CGameEngine
    {
        LinearLayout panel;
        RowLayout main;
        RowLayout main2;
        Deck2[] deck;
        Deck[] cell;
        Deck coloda;
        Deck discard;

        Card T_sr;
        List<Card> tomove;
        List<View> tomovebase;
        bool allow = false;

        int Width;
        int Height;

        public LABoard(RelativeLayout cnv) : base(cnv)
        {
            panel = new LinearLayout(Card._Activity);
            panel.Orientation = Orientation.Vertical;
            main2 = new RowLayout(Card._Activity);
            main = new RowLayout(Card._Activity);
            panel.AddView(main2);
            panel.AddView(main);
            canva.AddView(panel);

            Stat.Load();
        }

        public override void Dispose()
        {
        }

        public override void OnLayoutChange(View.LayoutChangeEventArgs e)
        {
            size(e.Right - e.Left, e.Bottom - e.Top);
        }

        void makecolumns()
        {
            if (Data.ggd.Ganjifa)
            {
                Data.ggd.PrefCT = 16;
                Card.staticoverride = CardType.ganjifa;
            }

            main.RemoveAllViews();
            main2.RemoveAllViews();

            if (deck != null)
                for (int i = 0; i < deck.Length; i++)
                {
                    deck[i].cHandler -= my_cHandler;
                    deck[i].clear(true);
                }
            if (cell != null)
                for (int i = 0; i < cell.Length; i++)
                {
                    cell[i].cHandler -= my_cHandler;
                    cell[i].clear(true);
                }
            if (coloda != null)
            {
                coloda.cHandler -= coloda_cHandler;
                coloda.clear(true);
            }
            if (discard != null)
            {
                discard.cHandler -= discard_cHandler;
                discard.clear(true);
            }

            coloda = new Deck();
            coloda.Type = DeckType.Stack;
            coloda.IsStack = true;
            coloda.Back = true;
            coloda.Active = true;
            coloda.cHandler += coloda_cHandler;
            main2.AddView(coloda.bsw);

            cell = new Deck[Math.Max(0, Data.ggd.FreeCellNum)];
            for (int i = 0; i < cell.Length; i++)
            {
                cell[i] = new Deck();
                cell[i].Type = DeckType.Reserve;
                cell[i].FreeCell = 1;
                cell[i].U0 = i;
                cell[i].Active = true;
                cell[i].Back = false;
                cell[i].DropZone = true;
                cell[i].cHandler += my_cHandler;
                main2.AddView(cell[i].bsw);
            }

            discard = new Deck();
            discard.Type = DeckType.Foundation;
            discard.Active = true;
            discard.Back = false;
            discard.DropZone = true;
            discard.cHandler += discard_cHandler;
            main2.AddView(discard.bsw);

            int ca = Math.Max(1, Data.ggd.ca);
            deck = new Deck2[ca];
            for (int i = 0; i < ca; i++)
            {
                deck[i] = new Deck2();
                deck[i].Type = DeckType.Tableau;
                deck[i].U0 = i;
                deck[i].Active = true;
                deck[i].DropZone = true;
                deck[i].VisibleSelection = true;
                deck[i].cHandler += my_cHandler;
                main.AddView(deck[i].sw);
            }

            allow = true;
        }

        public override void newgame(bool regenerate = false)
        {
            Data.reset = 0;
            Data.state = 0;
            Data.s4et = 0;
            Data.time = 0;
            Data.stop = 0;
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            if (!regenerate) mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");

            makecolumns();

            CColGen c = new CColGen();
            c.suits = Data.ggd.suits;
            c.Decs = Data.ggd.numdeck + 1;
            c.Back = true;
            if (Data.ggd.cards != null) c.ranges = Data.ggd.cards;
            c.Generate(regenerate);

            Data.User1 = 0;
            Card card;
            while ((card = c.Get()) != null)
            {
                card.Back = true;
                coloda.Add(card);
                if (Value(card) > Data.User1) Data.User1 = Value(card);
            }

            dealrow();

            Data.redeal2 = Data.ggd.redeal;
            resize();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        // the ace ranks above the king, in Ganjifa the king (Shah) is highest
        static int Value(Card c)
        {
            if (c.Range == Card.Joker) return 0;
            if (!Data.ggd.Ganjifa && c.Range == Card.RangeA) return 14;
            return c.Range;
        }

        void dealrow()
        {
            for (int i = 0; i < deck.Length && coloda.Count > 0; i++)
            {
                Card c = coloda[0];
                coloda.Remove(c);
                c.Back = false;
                deck[i].Add(c);
            }
        }

        static Card Top(Cards d)
        {
            if (d == null || d.Count == 0) return null;
            if (d is Deck2) return d[d.Count - 1];
            return d[0];
        }

        IEnumerable<Cards> Open()
        {
            foreach (Deck2 d in deck) yield return d;
            foreach (Deck d in cell) yield return d;
        }

        bool IsFree(Card c)
        {
            return c != null && !c.Back && (c.pd is Deck2 || c.pd is Deck && (c.pd as Deck).FreeCell > 0) && Top(c.pd) == c;
        }

        bool CanDiscard(Card c)
        {
            if (!IsFree(c)) return false;
            if (c.Range == Card.Joker) return true;
            foreach (Cards d in Open())
            {
                Card t = Top(d);
                if (t != null && t != c && t.Suit == c.Suit && Value(t) > Value(c)) return true;
            }
            return false;
        }

        static bool CanPut(Card c, Cards to)
        {
            if (to == null || to == c.pd || to.Count > 0 && !(to is Deck2 && c.Range == Card.Joker)) return false;
            if (to is Deck2) return true;
            return to is Deck && (to as Deck).FreeCell > 0;
        }

        Cards EmptyPlace(Card c)
        {
            foreach (Deck2 d in deck)
                if (CanPut(c, d) && !(c.pd is Deck2 && c.pd.Count == 1)) return d;
            if (c.pd is Deck2)
                foreach (Deck d in cell)
                    if (CanPut(c, d)) return d;
            return null;
        }

        public override bool ForMove(Card c)
        {
            if (Data.stop == 1 || Data.state != 0) return false;
            if (Data.time == 0) StartTimer();
            if (!IsFree(c)) return false;
            Deselect();
            return true;
        }

        public override bool IsTarget(Card c, Cards d)
        {
            if (d == discard) return CanDiscard(c);
            return CanPut(c, d);
        }

        public override bool IsTarget(Card c, Card d)
        {
            return d != null && IsTarget(c, d.pd);
        }

        void Discard(Card c)
        {
            makeundo();
            Score(10);
            View from = c.pd is Deck2 ? (c.pd as Deck2).sw : (View)(c.pd as Deck).bsw;
            if (Card.SAnimation)
            {
                tomove = new List<Card>() { c };
                tomovebase = new List<View>() { from };
                Take(c);
                DealNext();
            }
            else
            {
                Take(c);
                discard.Insert(c, 0);
                chk();
            }
        }

        void Move(Card c, Cards to)
        {
            makeundo();
            Take(c);
            if (to is Deck2) (to as Deck2).Add(c);
            else (to as Deck).Insert(c, 0);
            chk();
        }

        static void Take(Card c)
        {
            c.Deselect();
            if (c.pd is Deck2) (c.pd as Deck2).Remove(c);
            else if (c.pd is Deck) (c.pd as Deck).Remove(c);
        }

        public override void DealNext()
        {
            if (tomove != null && tomove.Count > 0)
            {
                T_sr = tomove[0];
                _fakecard = new Card(T_sr);
                Data.stop = 1;
                fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva), discard.bsw.getRelativeLeft(canva), discard.bsw.getRelativeTop(canva), 200);
                tomove.RemoveAt(0);
                tomovebase.RemoveAt(0);
                Card._Handler.PostDelayed(() =>
                {
                    dm(BoardState.DealGolf);
                }, 300);
            }
            else
            {
                Data.stop = 0;
                chk();
            }
        }

        public override void DealGolf()
        {
            Card c = new Card(_fakecard);
            c.Back = false;
            fakecardremove();
            discard.Insert(c, 0);
            dm(BoardState.DealNext);
        }

        public override void autofinishStart()
        {
        }

        void coloda_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1 || Data.state != 0) return;
            if (e.Action == CardAction.Drop) return;
            if (Data.time == 0) StartTimer();
            Deselect();
            if (coloda.Count == 0) return;
            makeundo();
            mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
            dealrow();
            chk();
        }

        void discard_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1 || Data.state != 0) return;
            if (e.Action == CardAction.Drop && e.Card != null && e.Card.pd != discard)
            {
                if (CanDiscard(e.Card)) Discard(e.Card);
                return;
            }
            Card s = Selected();
            if (s != null && CanDiscard(s)) Discard(s);
            else Deselect();
        }

        Card Selected()
        {
            foreach (Cards d in Open())
            {
                Card c = d.FirstSelected();
                if (c != null) return c;
            }
            return null;
        }

        void my_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1 || Data.state != 0) return;
            if (Data.time == 0) StartTimer();
            switch (e.Action)
            {
                case CardAction.Drop:
                    {
                        if (e.Card == null || !IsFree(e.Card)) break;
                        Cards to = e.obj as Cards;
                        if (to == null && sender != e.Card.pd) to = sender as Cards;
                        if (to == discard && CanDiscard(e.Card)) Discard(e.Card);
                        else if (CanPut(e.Card, to)) Move(e.Card, to);
                        else Deselect();
                        break;
                    }
                case CardAction.Tap:
                case CardAction.DTap:
                    {
                        Card c = e.Card;
                        Card s = Selected();
                        if (c == null)
                        {
                            Cards to = sender as Cards;
                            if (s != null && CanPut(s, to)) Move(s, to);
                            else Deselect();
                            break;
                        }
                        if (!IsFree(c))
                        {
                            Deselect();
                            break;
                        }
                        if (CanDiscard(c))
                        {
                            Deselect();
                            Discard(c);
                            break;
                        }
                        Cards place = EmptyPlace(c);
                        if (place != null)
                        {
                            Deselect();
                            Move(c, place);
                            break;
                        }
                        if (c.IsSelected) Deselect();
                        else
                        {
                            Deselect();
                            c.Select();
                        }
                        mSound.PlayEffect("/Sound/Error.mp3");
                        break;
                    }
                case CardAction.None:
                    {
                        Card s = Selected();
                        Cards to = sender as Cards;
                        if (s != null && CanPut(s, to)) Move(s, to);
                        else Deselect();
                        break;
                    }
                default:
                    Deselect();
                    break;
            }
        }

        void Deselect()
        {
            foreach (Cards d in Open()) d.DeselectAll();
            discard.DeselectAll();
        }

        bool AnyMove()
        {
            bool empty = false, spare = false;
            foreach (Cards d in Open())
            {
                Card t = Top(d);
                if (t != null && CanDiscard(t)) return true;
                if (d.Count == 0) empty = true;
            }
            foreach (Deck2 d in deck)
                if (d.Count > 1) spare = true;
            foreach (Deck d in cell)
                if (d.Count > 0 && deck.Any(x => x.Count == 0)) return true;
            return empty && spare;
        }

        int chkend()
        {
            if (coloda.Count == 0)
            {
                bool won = true;
                foreach (Cards d in Open())
                    for (int i = 0; i < d.Count; i++)
                        if (Value(d[i]) < Data.User1) won = false;
                if (won) return 1;
                if (!AnyMove()) return -1;
            }
            return 0;
        }

        void chk()
        {
            int k = chkend();
            if (k == 1)
            {
                Data.stop = 0;
                undo.Clear();
                dm(BoardState.Win);
            }
            else if (k == -1)
            {
                dm(BoardState.None, Res.ByName("YOULOST"));
            }
        }

        void makeundo()
        {
            MemoryStream s = new MemoryStream();
            SaveStateToStream(s, true);
            undo.Add(new UndoItem(s));
            dm(BoardState.Undo);
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0) return false;
            Data.ToStream(stream);
            for (int i = 0; i < deck.Length; i++)
                deck[i].SaveToStream(new byte[] { 211, 211, 211, (byte)i }, stream);
            for (int i = 0; i < cell.Length; i++)
                cell[i].SaveToStream(new byte[] { 212, 212, 212, (byte)i }, stream);
            coloda.SaveToStream(new byte[] { 213, 213, 213, 1 }, stream);
            discard.SaveToStream(new byte[] { 213, 213, 213, 2 }, stream);
            if (!isundo) undo.Save();
            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null) return false;
            allow = false;
            if (Data.FromBytes(array))
            {
                if (!isundo) undo.Load();
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);
                makecolumns();

                for (int i = 0; i < deck.Length; i++)
                {
                    deck[i].FromBytes(new byte[] { 211, 211, 211, (byte)i }, array);
                    for (int j = 0; j < deck[i].Count; j++) deck[i][j].Back = false;
                }
                for (int i = 0; i < cell.Length; i++)
                {
                    cell[i].FromBytes(new byte[] { 212, 212, 212, (byte)i }, array);
                    cell[i].State();
                }
                coloda.FromBytes(new byte[] { 213, 213, 213, 1 }, array);
                discard.FromBytes(new byte[] { 213, 213, 213, 2 }, array);

                resize();
                infoupdate();
                StartTimer();
                Data.stop = 0;
                return true;
            }
            return false;
        }

        public override void Update()
        {
            if (deck != null)
                for (int i = 0; i < deck.Length; i++) deck[i].Update();
            if (cell != null)
                for (int i = 0; i < cell.Length; i++) cell[i].Update();
            if (coloda != null) coloda.Update();
            if (discard != null) discard.Update();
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
                Data.s4et += s;
                if (Data.s4et < 0) Data.s4et = 0;
                infoupdate();
            }
            else if (Data.score == 2 || Data.score == 3)
            {
                Data.s4et += s / 2;
                infoupdate();
            }
        }

        void size(double w, double h)
        {
            Width = (int)w;
            Height = (int)h;
            resize();
        }

        void resize()
        {
            int w = Width;
            int h = Height;
            if (w == 0 || h == 0 || !allow || deck == null) return;

            int top = 2 + cell.Length;
            int across = Math.Max(deck.Length, top);

            int cw = w / across - 4;
            int ch = Card.shfromw(cw);
            while (ch * 3 > h && cw > 4)
            {
                cw--;
                ch = Card.shfromw(cw);
            }

            Cards._cw = cw - 2;
            Cards._ch = ch - 2;
            Data.cw = Cards._cw;
            Data.ch = Cards._ch;
            ChkCardSize();

            panel.SetWH(w, h);
            main2.SetWH(w, ch + 4);
            main.SetWH(w, h - ch - 4);

            coloda.Size(cw, ch);
            for (int i = 0; i < cell.Length; i++) cell[i].Size(cw, ch);
            discard.Size(cw, ch);
            for (int i = 0; i < deck.Length; i++) deck[i].Size(cw, h - ch - 8);
        }
    }
}
