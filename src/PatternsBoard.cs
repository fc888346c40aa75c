using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Util;
using Android.Views;
using mUtils;

using Android.Widget;
using Android.Runtime;
using Android.Content;
using System.IO;
using Application = Android.App.Application;

namespace fenmevan
{
    public class PatternsBoard : CGameEngine
    {
        public LinearLayout panel;
        public RowLayout main, main2;
        private DeckMT[] deck;
        private Deck[] target;
        private Deck coloda;
        bool allow;

        Card T_sr;
        Card T_cd;
        Deck T_sd2, T_td;

        List<int> numdecks;
        List<Card> m_cards;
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
            if ((Data.score == 1) && (Data.time % 30 == 0))
                if ((Data.s4et - 1) >= 0)
                    Data.s4et -= 1;
            infoupdate();
        }

        public override void Update()
        {
            int i;
            if (deck != null)
                for (i = 0; i < deck.Length; i++)
                    deck[i].Update();
            if (target != null)
                for (i = 0; i < target.Length; i++)
                    target[i].Update();
            if (coloda != null)
                if (coloda != null)
                    coloda.Update();


        }
        
        private void makecolumns()
        {
            main.RemoveAllViews();
            main2.RemoveAllViews();
            int i;
            if (deck != null)
                for (i = 0; i < deck.Count(); i++)
                    if (deck[i] != null) {
                        deck[i].cHandler -= tableau_cHandler;                        
                        deck[i].clear();
                    }
            if (target != null)
                for (i = 0; i < target.Count(); i++)
                    if (target[i] != null) {
                        target[i].cHandler -= target_cHandler;                        
                        target[i].clear();
                    }
            if (coloda != null) {
                coloda.cHandler -= Coloda_cHandler;                
                coloda.clear();
            }
            
            deck = new DeckMT[Data.ggd.ca];
            target = new Deck[Data.ggd.ct];
            coloda = new Deck();
            coloda.IsStack = true;
            for (i = 0; i < Data.ggd.ca; i++) {
                deck[i] = new DeckMT() { Multiselect = true, sort = ComparisonType.Suit , RowPos = i};
                main.AddView(deck[i].sp);
                deck[i].Active = true;
                deck[i].DropZone = true;
                deck[i].VisibleSelection = true;                
                deck[i].cHandler += tableau_cHandler;
            }
            for (i = 0; i < target.Length; i++)
            {
                target[i] = new Deck();
                target[i].Active = true;
                target[i].Back = false;
                if (Data.ggd.targetorcell != null) {
                    target[i].FreeCell = Data.ggd.targetorcell[i];
                }
                else {
                    target[i].FreeCell = 0;
                }
                if (Data.ggd.TargetBuild != null) {
                    target[i].Build = Data.ggd.TargetBuild[i];
                }
                if (Data.ggd.TargetBase != null) {
                    target[i].TargetBase = Data.ggd.TargetBase[i];
                }
                main2.AddView(target[i].bsw);
                target[i].cHandler += target_cHandler;
            }
            coloda.Active = true;
            coloda.Back = true;
            coloda.Multiselect = true;            
            
            coloda.cHandler += Coloda_cHandler;
            main2.AddView(coloda.bsw);
            allow = true;
        }

        private void Coloda_cHandler(object sender, DeckArgs e) {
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
                Data.s4et = -52 + Stat.vegas;

            Data.User1 = 0;
            Data.show = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            undo.Clear();
            dm(BoardState.Undo);
            StopTimer();
            if (!regenerate)
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            Data.setggd();
            makecolumns();
            setbaseimages();
            CColGen c = new CColGen();

            c.suits = Data.ggd.suits;
            c.Decs = Data.ggd.numdeck+1;
            c.Back = (Data.ggd.allopen!=1);
            if (Data.ggd.cards != null)
                c.ranges = Data.ggd.cards;

            c.Generate(regenerate);
            deal(c);
            Data.redeal2 = Data.ggd.redeal;
            coloda.State();
            infoupdate();
            SpecialButtonState();
            dm(BoardState.SpecialButton);
            dm(BoardState.UnProgress);
            PanelState();
            fromcoloda(true);
            Score(-104);
        }

        private void deal(CColGen c)
        {
            for (int i = 0; i < Data.ggd.ca; i++)
                for (int j = 0; j < Data.ggd.basecard; j++) {
                    int a = Data.ggd.draw;
                    int b = Data.ggd.draw;
                    deck[i].Add(new Card(a, b));
                    deck[i][j].row = i;
                    deck[i][j].col = j;
                    if (Data.ggd.deal[2] == 1){
                       int aa = i * Data.ggd.basecard + j;
                       if (Data.ggd.open[aa] == 1)
                          deck[i][j].Disabled = true;
                    }
                    }
            Card card;
            while ((card = c.Get()) != null) {
                card.Back = true;
                coloda.Add(card);
            }

        }
        private static Deck TargetFromCard(Card c)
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
        public override void DealNext()
        {

            if (numdecks != null && numdecks.Count > 0) {
                int nd = numdecks[0];

                T_sr = m_cards[0];
                T_sd2 = coloda; // coloda
                T_td = target[nd];

                Data.stop = 1;

                fakecardmove(mUtils.ViewExtensions.getRelativeLeft(coloda.bsw, canva), mUtils.ViewExtensions.getRelativeTop(coloda.bsw, canva), 
                    mUtils.ViewExtensions.getRelativeLeft(T_td.bsw, canva), mUtils.ViewExtensions.getRelativeTop(T_td.bsw, canva), 250, T_sr);
                numdecks.RemoveAt(0);
                m_cards.RemoveAt(0);

                Card._Handler.PostDelayed(() =>
                {
                    T_sr.Hidden = false;
                    fakecardremove();
                    dm(BoardState.DealNext);
                }, 350);

            }
            else {
                Data.stop = 0;
                chk();
            }

        }



        public override void DealGolf()
        {

            Data.stop = 1;

            fakecardmove(mUtils.ViewExtensions.getRelativeLeft(T_td.bsw, canva), mUtils.ViewExtensions.getRelativeTop(T_td.bsw, canva), 
                mUtils.ViewExtensions.getRelativeLeft(T_cd, canva), mUtils.ViewExtensions.getRelativeTop(T_cd, canva), 250, T_sr);

            Card._Handler.PostDelayed(() =>
            {
                fakecardremove();
                T_cd.Hidden = (false);
                Data.stop = 0;
                chk();

            }, 350);


        }



        public override void autofinishStart()
        {

        }

        int chkend()
        {
            bool pl = false;
            int end = 0;
            for (int i = 0; i < Data.ggd.ca; i++) { 
             for (int j = 0; j < Data.ggd.basecard; j++)
                if (j < deck[i].Count)
                    if ((deck[i][j].Range != Data.ggd.draw) && deck[i][j].Disabled)
                        pl = true;
            }
            if (pl && coloda.Count == 0 && target.All(t => t.Count == 0)) end = 1;
            return end;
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

        public override bool ForMove(Card c)
        {
            if (c.Back)
                return false;
            if (Data.time == 0)
                StartTimer();
            if (TargetFromCard(c) != null) {
                for (int j = 0; j < Data.ggd.ca; j++)
                    deck[j].DeselectAll();
                return true;
            }
            else
                return false;
        }



        private void Deselect()
        {
            int i;
            for (i = 0; i < Data.ggd.ca; i++)
                deck[i].DeselectAll();
            for (i = 0; i < Data.ggd.ct; i++)
                target[i].DeselectAll();
        }

        public override bool SaveStateToStream(Stream stream, bool isundo)
        {
            if (Data.state != 0)
                return false;

            Data.ToStream(stream);
            int i;
            for (i=0;i<Data.ggd.ca;i++)
            {
                byte [] row = new byte[]{211,211,211, (byte)i};
                deck[i].SaveToStream(row, stream);    
            }

            
            for (i = 0; i < target.Length; i++)
            {
                byte[] row = new byte[] { 212, 212, 212, (byte)i };
                target[i].SaveToStream(row, stream);
            }
            {
                byte[] row = new byte[] { 213, 213, 213, 1 };
                coloda.SaveToStream(row, stream);
            }
            if (!isundo ) {                 
                undo.Save();
            }
            return true;

        }

        public override bool LoadState(byte[] array, bool isundo = false)
        {
            if (array == null) {                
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
                    byte[] row = new byte[] { 211, 211, 211, (byte)i };                    
                    deck[i].clear(false);
                    deck[i].FromBytes(row, array);
                    for (int j=0;j<Data.ggd.basecard && j<deck[i].Count;j++)
                    {
                        deck[i][j].row=i;
                        deck[i][j].col=j;
                    }

                }
                for (i = 0; i < target.Length; i++) {
                    byte[] row = new byte[] { 212, 212, 212, (byte)i };
                    target[i].clear(false);
                    target[i].FromBytes(row, array);
                    target[i].State();
                }
                {
                    byte[] row = new byte[] { 213, 213, 213, 1 };
                    coloda.clear(false);
                    coloda.FromBytes(row, array);
                    coloda.State();
                }

                PanelState();
                infoupdate();
                
                SpecialButtonState();
                dm(BoardState.SpecialButton);
                StartTimer();
                Data.stop = 0;
                return true;
            }
            return false;
        }
        

        private void setbaseimages(bool empty = false)
        {
            for (int i = 0; i < target.Length; i++)
            {
                target[i].State();
            }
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

        }

        public PatternsBoard(RelativeLayout cnv) : base(cnv)
        {

            panel = new LinearLayout(Card._Activity);
            main = new RowLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity);
            Card.DisableMode = 1;
            canva.AddView(panel);
            panel.Orientation = Android.Widget.Orientation.Vertical;
            mUtils.Stat.Load();            
        }

        private bool fromcoloda(bool noany=false)
        {
            Data.bonus = 0;
            bool okAnim = false;
            if (coloda.Count > 0)
            {
                if (m_cards == null || numdecks == null)
                {
                    m_cards = new List<Card>();


                    numdecks = new List<int>();
                }
                else
                {
                    m_cards.Clear();
                    numdecks.Clear();
                }
                for (int i = 0; i < Data.ggd.ct && coloda.Count > 0 && i < target.Count(); i++)
                {
                    if (Card.SAnimation && !noany)
                    {
                        Card c = coloda[0];
                        coloda.Remove(c, false);
                        c.Back = false;
                        c.Hidden = true;
                        target[i].Insert(c, 0);
                        m_cards.Add(c);
                        numdecks.Add(i);
                    }
                    else
                    {
                        Card c = coloda[0];
                        coloda.Remove(c, false);
                        c.Back = false;
                        target[i].Insert(c, 0);
                    }
                }
                if (Card.SAnimation && !noany)
                {
                     okAnim = true;
                     dm(BoardState.DealNext);
                }
            }
            return okAnim;
        }
        private void coloda_PointerPressed(Object sender)
        {
            if (Data.stop == 1)
                return;
            if (Data.time == 0)
                StartTimer();
            Data.bonus = 0;
            dm(BoardState.ClearMsg);
            if (coloda.Count == 0)
            {
                if (Data.redeal2 > 0)
                {
                    mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                    Data.redeal2--;
                    Score(-104);
                    for (int i = 0; i < target.Count(); i++)
                    {
                        target[i].SelectAll();
                        target[i].Extract(coloda, -1);
                    }
                }
                else
                {
                    mSound.PlayEffect("/Sound/Error.mp3");
                }
                return;
            }else 
            {
                fromcoloda();
            }

        }
        

        private bool CanDrop(Card card, Card to)
        {
            if (Data.ggd.deal[4] > 0) {
                DeckMT m = to.pd as DeckMT;
                if (m.RowPos != Data.ggd.ca - 1)
                    if (!deck[m.RowPos + 1][to.posY].Disabled)
                        if (deck[m.RowPos + 1][to.posY].Range == Data.ggd.draw)
                            return false;
            }

            if (to.Range != Data.ggd.draw || to.Disabled)
                return false;
            return true;
        }
        private void tableau_cHandler(Object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;
            CardAction a = e.Action;
            if (Data.time == 0)
                StartTimer();
            switch (a)
            {
                case CardAction.None:
                    Deselect();
                    break;

                case CardAction.Drop:
                case CardAction.DTap:
                    break;

                case CardAction.Tap:
                    dm(BoardState.ClearMsg);
                    if (e.Card.Range == Data.ggd.draw || e.Card.EmptySuit)
                    {
                        Deck tc = SelectedTarget();
                        if (tc == null && Data.ggd.ct == 1 && target[0].Count > 0)
                            tc = target[0];
                        if (tc != null && CanDrop(tc[0], e.Card))
                        {
                            if (Card.SAnimation) {
                                Card sd = tc[0];                                
                                T_sr = sd;
                                T_cd = e.Card;
                                T_td = tc;
                                 e.Card.set(sd.Suit, sd.Range);
                                tc.Remove(sd, false);
                                sd.Back = false;
                                sd.Hidden = true;
                                e.Card.Hidden = true;
                                dm(BoardState.DealGolf);
                            }
                            else {
                                Card sd = tc[0];                               
                                e.Card.set(sd.Suit, sd.Range);
                                tc.Remove(sd, false);
                                chk();
                            }
                            Score(1);
                        }

                    }
                    else
                    {
                        var hands = findhands();
                        int pc = 0;
                        bool bMakeUndo = true;
                        if (hands.Count > 0)
                        {
                            for (int i = 0; i < hands.Count; i++)
                            {
                                if (hands[i].Contains(e.Card))
                                {
                                    if (bMakeUndo)
                                    {
                                        makeundo();
                                        bMakeUndo = false;
                                    }
                                    for (int j = 0; j < hands[i].Count; j++)
                                    {
                                        hands[i][j].set(0, 0);
                                        pc += 5;
                                    }
                                }
                            }



                        }

                        if (pc > 0)
                        {
                            mSound.PlayEffect("/Sound/removepair.mp3");
                            dm(BoardState.None, pc.ToString());
                        }
                        Score(pc);
                        chk();


                    }

                    break;
            }

        }

        void makeundo()
        {
            MemoryStream m = new MemoryStream();
            SaveStateToStream(m, true);
            undo.Add(new UndoItem(m));
            dm(BoardState.Undo);
        }

        void Score(int s)
        {            
            Data.s4et += s;
            infoupdate();
        }


        static bool chkhand(Cards h)
        {
            if (h.Count == Data.ggd.ca)
            {
                if (h.IsSameRange ||
                    h.IsSeq2)
                    return true;
            }
            return false;
        }


        List<Cards> findhands() {
            int i, j;
            List<Cards> hands = new List<Cards>();
            for (i = 0; i < Data.ggd.ca; i++) {
                Cards h = new Cards();
                for (j = 0; j < deck[i].Count; j++)
                    if (deck[i][j].Range != Data.ggd.draw)
                        h.Add(deck[i][j]);
                if (chkhand(h))
                    hands.Add(h);
            }
            for (i = 0; i < Data.ggd.basecard; i++) {
                Cards h = new Cards();
                for (j = 0; j < Data.ggd.ca; j++)
                    if (deck[j][i].Range != Data.ggd.draw)
                        h.Add(deck[j][i]);
                if (chkhand(h))
                    hands.Add(h);
            }
            if (Data.ggd.basecard == Data.ggd.ca) {
                Cards h = new Cards();
                for (i = 0; i < Data.ggd.basecard; i++) {
                    if (deck[i][i].Range != Data.ggd.draw)
                        h.Add(deck[i][i]);
                }
                if (chkhand(h))
                    hands.Add(h);

                h = new Cards();
                for (i = 0; i < Data.ggd.basecard; i++) {
                    if (deck[i][(Data.ggd.basecard - i - 1)].Range != Data.ggd.draw)
                        h.Add(deck[i][(Data.ggd.basecard - i - 1)]);
                }
                if (chkhand(h))
                    hands.Add(h);
            }
            return hands;
        }
        public override bool IsTarget(Card c, Card d)
        {
            return CanDrop(c, d);
        }
        public override bool IsTarget(Card c, Cards d)
        {
            return false;
        }
        
        private void target_cHandler(object sender, DeckArgs e)
        {
            if (Data.stop == 1)
                return;
            CardAction a = e.Action;
            if (Data.time == 0)
                    StartTimer();
                                    
            switch (a)
            {
                case CardAction.None:
                    Deselect();
                    break;
                
                case CardAction.Drop:
                    Card c = e.obj2 as Card;
                    if (c != null)
                    {
                        Deck d = sender as Deck;
                        c.set(e.Card.Suit, e.Card.Range);
                        d.Remove(e.Card, false);
                        Score(1);
                        break;
                    }else
                        Deselect();
                    break;

                case CardAction.DTap:                    
                    Deselect();
                    break;

                case CardAction.Tap:
                    if (e.Card.IsSelected)
                        e.Card.Deselect();
                    else {
                        Deselect();
                        e.Card.Select();
                    }
                    break;
            }
            chk();
        }

        private void chk() {
            int end = chkend();
            if (end > 0) {
                Data.stop = 0;                
                undo.Clear();                
                if (end == 1)
                    dm(BoardState.Win);
                else {
                    StopTimer();
                    dm(BoardState.None, Res.ByName("YOULOST"));
                }

            }   
        }
        int dy;
        int panelWidth, panelHeight;
        private void size(int w, int h)
        {
            panelWidth = w;
            panelHeight = h;
            if (deck != null)
                resize();
        }

        void resize() {
            int panelWidth = this.panelWidth;
            int panelHeight = this.panelHeight;
            if (panelWidth == 0 || panelHeight == 0)
                return;
            if (!allow) return;
            if (Data.ggd.basecard == 0)
                return;

            int baseCardsCount = Data.ggd.ca+1;

            int dc = Data.ggd.basecard;
            int w = panelWidth / dc;            
            int wf = (int)(w * 0.8);
            int hf = Card.shfromw(wf);
            for (; hf * (baseCardsCount + 1) >= panelHeight;) hf--;
            wf = Card.swfromh(hf);

            Cards._cw = wf;
            Cards._ch = hf;
            int h = hf;

            dy = panelHeight - h;

            panel.SetWH(panelWidth,
                panelHeight);
            
            if (dy - 1 >= 0)
                main.SetWH(panelWidth,
                dy - 1);
            else
                main.SetWH(panelWidth,
                0);
            main2.SetWH(panelWidth, h);

            ChkCardSize();

            for (int i = 0; i < Data.ggd.ca; i++)
                deck[i].Size(w * dc, hf);
            
            for (int i = 0; i < target.Length; i++)
                target[i].Size(wf, hf, wf+1);
            
            coloda.Size(wf, hf, 0);
        }

    }
}
