namespace fenmevan;

using Android.Content;
using Android.Views;
using Android.Widget;
using mUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

class Hidato
{
    public static bool testmode = false;

    private struct step
    {
        public int r;
        public int c;
        public byte v;
        public step(int rr, int cc, int vv)
        {
            r = rr;
            c = cc;
            v = (byte)vv;
        }
        public step(step s)
        {
            r = s.r;
            c = s.c;
            v = s.v;
        }
    }
    public byte[,] H;

    public int From = 1;
    public int To = 13;

    public double percent = 0.6;

    public int Hole = 2;

    public bool Diagonal = true;

    public int C, R;

    Random rnd;

    List<step> steps;

    public Hidato(int rows, int cols)
    {
        R = rows;
        C = cols;
        H = new byte[R, C];
        for (int r = 0; r < R; r++)
        {
            for (int c = 0; c < C; c++)
            {
                H[r, c] = 0;
            }
        }
    }

    private bool isEmpty(int r, int c)
    {
        if (r >= 0 && r < R && c >= 0 && c < C && H[r, c] == 0)
        {
            return true;
        }
        return false;
    }

    public int Get(int r, int c)
    {
        if (r >= 0 && r < R && c >= 0 && c < C)
        {
            return H[r, c];
        }
        return -1;
    }

    public int Set(int r, int c, int v)
    {
        int p = -1;
        if (r >= 0 && r < R && c >= 0 && c < C)
        {
            p = H[r, c];
            H[r, c] = (byte)v;
        }
        return p;
    }

    private step nextstep(step ns)
    {
        int r, c;
        int n = 0, d;
        int[][] dd = new int[][] { new int[] { -1, 0 },
                            new int[] { 0, 1 },
                            new int[] { 1, 0 },
                            new int[] { 0, -1 },

                            new int[] { -1, -1 },
                            new int[] { -1, 1 },
                            new int[] { 1, 1 },
                            new int[] { 1, -1 } };

        do
        {
            d = rnd.Next(0, (Diagonal ? 8: 4));
            r = ns.r + dd[d][0];
            c = ns.c + dd[d][1];
            n++;
        }
        while (!isEmpty(r, c) && n < 100);

        return new step(r, c, n >= 100 ? 0 : ns.v + 1);
    }

    public override string ToString()
    {
        string str = "";
        for (int r = 0; r < R; r++)
        {
            string s = "";
            for (int c = 0; c < C; c++)
            {
                switch (H[r, c])
                {
                    case 0: s += "  "; break;
                    case 99: s += "[]"; break;
                    case 98: s += "  "; break;
                    default: s += H[r, c].ToString().PadLeft(2); break;
                }
            }
            str += s + "\n";
        }
        return str;
    }

    public byte[] Save()
    {
        byte offs = 10;
        byte[] d = new byte[(byte)(offs + R * C)];
        d[0] = 9;
        d[1] = 1;
        d[2] = 9;
        d[3] = 1;

        d[4] = 1;
        d[5] = offs;
        d[6] = (byte)R;
        d[7] = (byte)C;
        d[8] = (byte)(Hole);
        d[9] = (byte)(Diagonal ? 1 : 0);
        int n = offs;
        for (int r = 0; r < R; r++)
        {
            for (int c = 0; c < C; c++)
            {
                d[n++] = H[r, c];
            }
        }
        return d;
    }

    public bool Load(byte[] b)
    {
        if (b.Length < 4)
        {
            return false;
        }
        int off = mBA.BOff(b, new byte[] { 9, 1, 9, 1 });
        if (off >= 0)
        {
            if (b[off + 4] == 1)
            {
                R = b[off + 6];
                C = b[off + 7];
                Hole = b[off + 8];
                Diagonal = (b[off + 9] == 0 ? false : true);
                off = off + b[off + 5];
                for (int r = 0; r < R; r++)
                {
                    for (int c = 0; c < C; c++)
                    {
                        H[r, c] = b[off++];
                    }
                }
                return true;
            }
        }
        return false;
    }

    public int Test(int start = 1)
    {
        return test(start).v;
    }

    public int Find(int value)
    {
        int f = 0;
	    for (int r = 0; r < R; r++)
	    {
            for (int c = 0; c < C; c++)
            {
                if (H[r, c] == value)
                {
                    f++;
                }
            }
	    }
        return f;
}

    private step nexttest(step s)
    {
        for (int r = s.r - 1; r <= s.r + 1; r++)
        {
            for (int c = s.c - 1; c <= s.c + 1; c++)
            {
                if (r != s.r || c != s.c)
                {
                    if (Get(r, c) == s.v + 1)
                    {
                        return new step(r, c, s.v + 1);
                    }
                }
            }
        }
        return new step(0, 0, 0);
    }

    public bool Test(int r, int c, int value)
    {
        for (int rr = r - 1; rr <= r + 1; rr++)
        {
            for (int cc = c - 1; cc <= c + 1; cc++)
            {
                if (rr != r || cc != c)
                {
                    if (Get(rr, cc) == value - 1)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    private step test(int start = 1)
    {
        step c = new step(0, 0, 0);
        step t;
        for (int r = 0; r < R && c.v == 0; r++)
        {
            for (int cc = 0; cc < C && c.v == 0; cc++)
            {
                if (H[r, cc] == start)
                {
                    c.r = r;
                    c.c = cc;
                    c.v = H[r, cc];
                }
            }
        }
        while (true)
        {
            t = nexttest(c);
            if (t.v <= 0)
                break;
            else
            {
                c.r = t.r;
                c.c = t.c;
                c.v = t.v;
            }
        }
        return c;
    }

    public void Generate(Random trnd = null)
    {
        while (true)
        {
            int r, c;
            step s;
            bool nograph = false;

            for (r = 0; r < R; r++)
            {
                for (c = 0; c < C; c++)
                {
                    H[r, c] = 0;
                }
            }
            rnd = trnd ?? new Random((int)DateTime.Now.Ticks);
            steps = new List<step>();
            for (int i = 0; i < Hole;)
            {
                r = rnd.Next(0, R);
                c = rnd.Next(0, C);
                if (!isEmpty(r, c)) continue;
                H[r, c] = (byte)98;
                i++;
            }
            do
            {
                r = rnd.Next(0, R);
                c = rnd.Next(0, C);
            }
            while (!isEmpty(r, c));
            s = new step(r, c, From);
            H[r, c] = s.v;

            steps.Add(s);

            do
            {
                s = nextstep(s);
                if (s.v == 0)
                {
                    nograph = true;
                    break;
                }
                H[s.r, s.c] = s.v;
                steps.Add(s);

            } while (s.v < To);

            if (!nograph && test(1).v == To)
            {
                break;
            }
        }

        if (testmode == false)
        {
            int cc = (int)(To * percent);
            int i, r, c;
            for (i = 0; i < cc; i++)
            {
                r = rnd.Next(2, steps.Count - 1);
                H[steps[r].r, steps[r].c] = 99;
                steps.RemoveAt(r);
            }
        }

        steps.Clear();
    }
}

public class HidatoBoard : CGameEngine
{
    public LinearLayout panel;
    public RowLayout main;
    public RowLayout main2;

    DeckMT[] deck;
    Card info;

    Hidato hidato;
    
    public HidatoBoard(RelativeLayout cnv)
        : base(cnv)
    {
        panel = new LinearLayout(Card._Activity);
        Hidato.testmode = false;
        main = new RowLayout(Card._Activity);
        main2 = new RowLayout(Card._Activity);

        Card.DisableMode = 1;

        info = new Card(0, 0);
        info.Disabled = true;

        main2.CenterHorizontal = true;

        canva.AddView(panel);
        PanelState();

        panel.Orientation = Orientation.Vertical;

        Stat.Load();
    }

    public void PanelState()
    {
        panel.RemoveAllViews();
        panel.AddView(main);
        panel.AddView(main2);
    }

    bool allow = false;
    int numcards;
    int numsuits;
    int firstsuit;

    int dy;

    int panelWidth, panelHeight;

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

        if (Data.score == 1)
        {
            if ((Data.time % 10)==0)
            {
                if ((Data.s4et-10)>=0)
                {
                    Data.s4et -= 10;
                }
            }
        }

        infoupdate();
    }

    void Score(int s)
    {
        if (Data.score == 1)
        {
            Data.s4et += s;
            Data.s4et += Data.bonus;
            Data.bonus += 5;
            if (Data.s4et< 0)
            {
                Data.s4et = 0;
            }

            infoupdate();
        }
        else if (Data.score == 2)
        {
            if (s == 100)
            {
                Data.s4et += 5;
                infoupdate();
            }
        }
        else if (Data.score == 3)
        {
            if (s == 100)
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
            {
                deck[i].Update();
            }
        }
    }
    private void makecolumns()
    {
        main.RemoveAllViews();
        main2.RemoveAllViews();

        if (Data.ggd.PrefCT == 3)
        {
            info.typeoverride = CardType.hanafuda;
        }
        else
        {
            info.typeoverride = Card.GetSCardType();
        }
        info.set(0, 0);
        info.Disabled = true;
        
        main2.AddView(info);

        if (deck != null)
        {
            for (int i = 0; i < deck.Count(); i++)
            {
                if (deck[i] != null)
                {
                    deck[i].cHandler -= tableau_cHandler;
                    deck[i].clear(true);
                }
            }
        }

        deck = new DeckMT[Data.ggd.ca];
        for (int i = 0; i < Data.ggd.ca; i++)
        {
            deck[i] = new DeckMT();
            deck[i].Multiselect = true;
            deck[i].sort = ComparisonType.Suit;
            main.AddView(deck[i].sp);
            deck[i].Active = true;
            deck[i].DropZone = true;
            deck[i].VisibleSelection = true;
            deck[i].cHandler += tableau_cHandler;
        }

        numcards = Data.ggd.NumCards;
        numsuits = Data.ggd.NumSuits;
        firstsuit = Data.ggd.FirstSuit;

        allow = true;
    }

    public override void newgame(bool regenerate = false)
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
            Data.s4et = -52;
        }
        else if (Data.score == 3)
        {
            Data.s4et = -52 + Stat.vegas;
        }

        Data.time = 0;
        Data.stop = 0;

        Data.setggd();

        undo.Clear();
        dm(BoardState.Undo);

        StopTimer();

        if (!regenerate)
        {
            mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
        }
        makecolumns();
        
        if (Data.score == 2 || Data.score == 3)
        {
            if (Data.VegasLimit == 1)
            {
                Data.ggd.redeal = Data.ggd.draw - 1;
            }
        }
        Random rnd;

        int rp = mUtils.mSettings.LoadInt("rpos", 0);

        if (!regenerate)
        {
            if (mVersion.IsTrial)
            {
                rp++;
                if (rp > 10 || rp < 1)
                {
                    rp = 1;
                }
            }
            else
            {
                rp = (int)DateTime.Now.Ticks;
            }
            Data.curgen = rp;
            rnd = new Random(rp);
            mSettings.SaveInt("rpos", rp);
        }
        else
        {
            Data.curgen = rp;
            rnd = new Random(rp);
        }


        hidato = new Hidato(Data.ggd.ca, Data.ggd.basecard);

        hidato.Hole = Data.ggd.dzx;
        hidato.From = Data.ggd.FirstRange;
        hidato.To = Data.ggd.NumCards;

        if (Data.ggd.bonus != null) hidato.percent = (double)Data.ggd.bonus[0] / 100.0;
        
        hidato.Generate(rnd);
        deal();
        
        Data.redeal2 = Data.ggd.redeal;
        PanelState();
        infoupdate();
        dm(BoardState.UnProgress);
    }

    int HanafudaToInt(int range, int suit)
    {
        return Data.ggd.RangeIndex(range) * (numsuits - 1) + suit;
    }

    Card IntToHanafuda(int n)
    {
        int colnum = (int)Math.Ceiling((double)n / numsuits);
        return new Card(n - ((colnum - 1) * numsuits) - 1, colnum);
    }


    int FrToInt(int range, int suit)
    {
        suit = suit - firstsuit;
        return suit * (numcards / numsuits) + Data.ggd.RangeIndex(range);
    }

    Card IntToFr(int n)
    {
        int numcols = (numcards / numsuits);
        int rows = (int)Math.Ceiling((double)n / numcols);
        int suit = n - (rows - 1) * numcols;
        return new Card(rows - 1 + firstsuit, suit);
    }

    int CardToInt(int range, int suit)
    {
        if (Data.ggd.PrefCT == 3)
            return HanafudaToInt(range, suit);
        else
            return FrToInt(range, suit);
    }

    Card IntToCard(int v)
    {
        if (Data.ggd.PrefCT == 3)
            return IntToHanafuda(v);
        else
            return IntToFr(v);
    }

    private void deal()
    {
        Card c = null;

        Data.User1 = Data.User2 = Data.User3 = Data.User4 = -1;

        for (int r = 0; r < hidato.R; r++)
        {
            for (int cc = 0; cc < hidato.C; cc++)
            {
                int suit = Data.ggd.draw;
                int range = Data.ggd.draw;
                int p = hidato.Get(r, cc);

                if (p > 0 && p < 98)
                {
                    c = IntToCard(p);
                }
                else
                {
                    c = new Card(suit, range);
                    if (p != 99)
                    {
                        c.Disabled = true;
                    }
                }
                deck[r].Add(c);
                deck[r][cc].row = r;
                deck[r][cc].col = cc;
                deck[r][cc].EmptySuit = false;
            }
        }
        chk();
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
    public override bool ForMove(Card c)
    {
        return false;
    }

    public override bool SaveStateToStream(Stream stream, bool isundo)
    {
        if (Data.state != 0)
        {
            return false;
        }

        Data.ToStream(stream);
        byte[] X = new byte[] { 0xD3, 0xD3, 0xD3, 0x01 };
        for (int i = 0; i < X.Length; i++)
        {
            stream.WriteByte(X[i]);
        }
        X = hidato.Save();
        for (int i = 0; i < X.Length; i++)
        {
            stream.WriteByte(X[i]);
        }
        if (!isundo)
        {
            undo.Save();
        }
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
            {
                undo.Load();
            }

            dm(BoardState.Undo);
            dm(BoardState.SpecialButton);

            hidato = new Hidato(Data.ggd.ca, Data.ggd.basecard);
            byte[] X = new byte[] { 0xD3, 0xD3, 0xD3, 0x01 };
            if (hidato.Load(array))
            {
                makecolumns();
                deal();
                PanelState();
                resize();
                infoupdate();
                StartTimer();
                chk();
                return true;
            }
        }
        return false;
    }

    void tableau_cHandler(object sender, DeckArgs e)
    {
        if (Data.stop == 1)
        {
            return;
        }

        switch (e.Action)
        {
            case CardAction.Tap:
                {
                        if (e.Card.Range == Data.ggd.draw && hidato.Test(e.Card.row, e.Card.col, Data.User4 + 1)==true)
                        {
                            mSound.PlayEffect("/Sound/pick.mp3");

                            Card c = IntToCard(Data.User4 + 1);
                            e.Card.set(c.Suit, c.Range);

                            hidato.Set(e.Card.row, e.Card.col, Data.User4 + 1);

                            if (hidato.Find(Data.User4 + 1)>1)
                            {
                                Data.stop = 1;
                                StopTimer();

                                dm(BoardState.None, Res.ByName("YOULOST"));
                                break;
                            }

                            Score(100);
                            chk();
                        }
                        break;
                    }
            case CardAction.None:
            case CardAction.Drop:
            case CardAction.DTap:
                break;
            default:
                break;
        }
    }

    private void chk()
    {
        Data.User4 = hidato.Test(1);

        if (Data.User4 > 0)
        {
            if (Data.User4 == hidato.To && Hidato.testmode == false)
            {
                info.set(0, 0);
                info.Disabled = true;
                dm(BoardState.Win);
            }
            else
            {
                Card c = IntToCard(Data.User4 + 1);
                info.set(c.Suit, c.Range);
                info.Disabled = false;
            }
        }
    }

    void size(int w, int h)
    {
        panelWidth = w;
        panelHeight = h;

        if (deck != null)
        {
            resize();
        }
    }

    void resize()
    {
        int w = panelWidth, h = panelHeight;

        if (w == 0 || h == 0 || allow == false)
        {
            return;
        }

        int rows = Data.ggd.ca+1, cols = Data.ggd.basecard;
        int w45 = w / cols;
        int by = (int)(w45 * 0.8);
        int h2 = Card.shfromw(by);
        while (h2 * (rows+1) >= h) h2--;

        Cards._cw = Card.swfromh(h2);
        Cards._ch = h2;

        int ch = h2;

        int _cw4 = Card.swfromh(h2);
        dy = h - (int)(h2 * 1.5);

        int pw = w, ph = dy - 1 >= 0 ? dy - 1 : 0;

        mUtils.ViewGroupExtensions.SetWH(panel, panelWidth, panelHeight);
        mUtils.ViewGroupExtensions.SetWH(main, pw, ph);
        mUtils.ViewGroupExtensions.SetWH(main2, pw, h2);

        ChkCardSize();

        for (int i=0;i< Data.ggd.ca;i++)
        {
            deck[i].Size((int)(w45 * cols), ch);
        }

        info.Size(_cw4, ch, -1, -1);
    }
}
