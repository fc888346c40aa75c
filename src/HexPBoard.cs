namespace fenmevan;

using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using mUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public class HexPBoard : CGameEngine
{
    public LinearLayout panel;
    public RowLayout main;

    public hexmap hm;

    string hh = "";

    Cards work;

    List<byte> help = new List<byte>();

    public HexPBoard(RelativeLayout cnv)
        : base(cnv)
    {
        panel = new LinearLayout(Card._Activity);
        canva.AddView(panel);
        
        main = new RowLayout(Card._Activity);
        panel.AddView(main);

        panel.Orientation = Orientation.Vertical;

        Card.DisableMode = 1;

        Stat.Load();
    }

    bool allow = false;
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
        infoupdate();
    }

    public override void Update()
    {
        if (work != null)
        {
            work.Update();
        }
    }
    private void makecolumns()
    {
        main.RemoveAllViews();
        if (hm != null)
        {
            hm.ClearContent();
            hm.Tap-=Hm_Tap;
        }

        if (work != null)
        {
            work.Clear();
        }

        work = new Cards();

        hm = new hexmap(Data.ggd.ca, Data.ggd.basecard, Color.White, Color.Transparent);
        hm.Tap+= Hm_Tap;
        hm.SetBackgroundColor(Color.Transparent);
        main.AddView(hm);

        allow = true;
    }

    private void makeundo()
    {
        MemoryStream a = new MemoryStream();
        SaveStateToStream(a, true);
        undo.Add(new UndoItem(a));
        dm(BoardState.Undo);
    }

    public override void newgame(bool regenerate = false)
    {
        Data.reset = 0;
        Data.bonus = 0;
        allow = false;
        Data.state = 0;

        Data.s4et = 0;

        Data.time = 0;
        Data.stop = 0;

        Data.setggd();

        undo.Clear();
        dm(BoardState.Undo);

        StopTimer();

        if (!regenerate)
        {
            mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
        }
        makecolumns();

        CColGen en = new CColGen();
        en.suits = Data.ggd.suits;
        en.Decs = Data.ggd.numdeck + 1;
        en.Back = Data.ggd.allopen != 1;
        if (Data.ggd.cards != null)
        {
            en.ranges = Data.ggd.cards;
        }
        en.Generate(regenerate);

        deal(en);

        resize();
        infoupdate();
        dm(BoardState.UnProgress);
    }

    private void deal(CColGen c)
    {
        Data.User1 = 0;
        Data.User2 = 0;
        Data.User3 = 0;
        Data.User4 = 0;

        int fy = 0;
        int i = 0;
        int Val = c.r.Next(1, 13);

        Card _c;

        for (i = 0; i < Data.ggd.ca; i++)
        {
            for (int col = 0; col < Data.ggd.basecard; col++)
            {
                _c = new Card(c.r.Next(0, 4), Val);
                _c.row = i;
                _c.col = col;
                _c.posY = fy;
                _c.EmptySuit = false;

                _c.active = true;
                _c.Back = false;
                _c.stateupdated += LGHexBoard_stateupdated;

                if (Data.ggd.NoBuild != null && Data.ggd.NoBuild.Contains(fy))
                {
                    _c.Disabled = true;
                }

                work.Add(_c);

                hm.SetContent(fy, _c);
                fy++;

            }
        }

        Data.User1 = c.r.Next(Data.ggd.deal[0], Data.ggd.deal[1]+1);

        help = new List<byte>();

        for (i = 0; i < Data.User1; i++)
        {
            do
            {
                Val = c.r.Next(0, work.Count);
            } while (Data.ggd.NoBuild!=null && Data.ggd.NoBuild.Contains(Val));

            help.Add((byte)Val);
            minus(work[Val]);
        }

        dm(BoardState.Info, hh);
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

    bool chkend()
    {
        if (work.Count > 0)
        {
            int col = -1;

            for (int ca = 0; ca < work.Count; ca++)
            {
                if (work[ca].Disabled == false)
                {
                    if (col == -1)
                    {
                        col = work[ca].Range;
                    }

                    if (work[ca].Range != col)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        return false;
    }

    private void chk()
    {
        if (chkend())
        {
            Data.stop = 0;
            undo.Clear();
            Data.s4et = (Data.User1 - Data.User2 + 1) * 100 + 100 + (Data.time > 360 ? -Data.time / 360 : (360 - Data.time) * 100);
            if (Data.s4et < 0)
            {
                Data.s4et = 0;
            }

            infoupdate();
            dm(BoardState.Win);
        }
    }

    public override bool ForMove(Card c)
    {
        if (Data.time == 0)
        {
            StartTimer();
        }
        return false;
    }

    private void SaveHelp(Stream stream)
    {
        int i = 0;
        byte[] H = new byte[] { 0xD3, 0xD3, 0xD3, 33 };
        if (H != null)
        {
            for (i = 0; i < H.Length; i++)
            {
                stream.WriteByte(H[i]);
            }
        }

        BinaryWriter wb = new BinaryWriter(stream);

        wb.Write(help.Count);
        for (i = 0; i < help.Count; i++)
        {
            stream.WriteByte(help[i]);
        }
    }

    public override bool SaveStateToStream(Stream stream, bool isundo)
    {
        if (Data.state != 0)
        {
            return false;
        }

        Data.ToStream(stream);

        byte[] X = new byte[] { 0xD3, 0xD3, 0xD3, 0x00 };
        work.SaveToStream(X, stream);

        SaveHelp(stream);

        if (!isundo)
        {
            undo.Save();
        }

        return true;
    }

    public void LoadHelp(byte[] source)
    {
        byte[] hme = new byte[] { 0xD3, 0xD3, 0xD3, 33 };
        int ss = mBA.BOff(source, hme);
        help = new List<byte>();
        if (ss >= 0)
        {
            ss += hme.Length;

            int hcount = BitConverter.ToInt32(source, ss);
            ss += 4;

            for (int i=0;i<hcount;i++)
            { 
                help.Add(source[ss+i]);
            }
        }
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
            else
            {
                Data.User2 = Data.User2 + 4;
            }

            dm(BoardState.Undo);
            dm(BoardState.SpecialButton);
            makecolumns();

            int k, i, j;
            byte[] X = new byte[] { 0xD3, 0xD3, 0xD3, 0x00 };

            work.FromBytes(X, array);

            j = 0;
            if (work.Count == Data.ggd.ca * Data.ggd.basecard)
            {
                for (i = 0; i < Data.ggd.ca; i++)
                {
                    for (k = 0; k < Data.ggd.basecard; k++)
                    {
                        work[j].active = true;
                        work[j].row = i;
                        work[j].col = k;
                        work[j].posY = j;

                        work[j].stateupdated += LGHexBoard_stateupdated;

                        hm.SetContent(j, work[j]);

                        j++;
                    }
                }
            }
            
            resize();
            infoupdate();
            StartTimer();
            Data.stop = 0;
            return true;
        }
        return false;
    }

    void hexaction(Card ce)
    {
        if (Data.time == 0)
        {
            StartTimer();
        }
 
        if (ce.Range != Data.ggd.draw && !ce.EmptySuit && !ce.Disabled)
        {
            if (Card.SAnimation)
            {
                Data.stop = 1;
            }
            makeundo();
            plus(ce);
            Data.User2++;
        }

        if (!Card.SAnimation)
        {
            chk();
        }
    }

    void plus(Card ce)
    {
        List<hexmap.hexcell> list = hm.Neighbors(ce.posY);
        if (!Card.SAnimation)
        {
            ce.Range = Data.NextRange(ce.Range, 1);
        }
        else
        {
            ce.Flip(300);
            Card._Handler.PostDelayed(() => { ce.Range = Data.NextRange(ce.Range, 1); ce.Back = false; }, 350);
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].content.Suit != ce.Suit && !list[i].content.Disabled)
            {
                if (!Card.SAnimation)
                {
                    list[i].content.Range = Data.NextRange(list[i].content.Range, -1);
                }
                else
                {
                    Card x = list[i].content;
                    x.Flip(300);
                    Card._Handler.PostDelayed(() => { x.Range = Data.NextRange(x.Range, -1); x.Back = false; }, 350);
                }
            }
        }

        if (Card.SAnimation)
        {
            Card._Handler.PostDelayed(() => { Data.stop = 0; chk(); }, 400);
        }
    }
    void minus(Card ce)
    {
        if (ce.Range != Data.ggd.draw && !ce.EmptySuit && !ce.Disabled)
        {
            List<hexmap.hexcell> list = hm.Neighbors(ce.posY);
            ce.Range = Data.NextRange(ce.Range, -1);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].content.Suit != ce.Suit && !list[i].content.Disabled)
                {
                    list[i].content.Range = Data.NextRange(list[i].content.Range, 1);
                }
            }
        }
    }

    void plus2(Card ce)
    {
        if (ce.Range != Data.ggd.draw && !ce.EmptySuit && !ce.Disabled)
        {
            List<hexmap.hexcell> list = hm.Neighbors(ce.posY);
            ce.Range = Data.NextRange(ce.Range, 1);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].content.Suit != ce.Suit && !list[i].content.Disabled)
                {
                    list[i].content.Range = Data.NextRange(list[i].content.Range, -1);
                }
            }
        }
    }

    private void LGHexBoard_stateupdated(object sender, CardArgs e)
    {
        if (Data.stop == 1)
        {
            return;
        }

        if (e.Type == CardAction.Tap)
        {
            hexaction(sender as Card);
        }

    }

    private void Hm_Tap(hexmap sender, hexmap.hexcell inf)
    {
        if (Data.stop == 1)
        {
            return;
        }
        hexaction(inf.content);
    }

    void size(int w, int h)
    {
        panelWidth = w;
        panelHeight = h;
        if (work != null)
        {
            resize();
        }
    }

    void resize()
    {
        int w = panelWidth, h = panelHeight;

        if (w == 0 || h == 0 || !allow)
        {
            return;
        }

        int rows = Data.ggd.ca + 1, cols = Data.ggd.basecard;
        int w45 = w / cols;
        int by = (int)(w45 * 0.8);
        int h2 = Card.shfromw(by);
        while (h2 * (rows + 1) >= h) h2--;

        Cards._cw = Card.swfromh(h2);
        Cards._ch = h2;

        int ch = h2;

        dy = h - ch;

        int pw = w, ph = dy -1 >= 0 ? dy - 1 : 0;
        mUtils.ViewGroupExtensions.SetWH(panel, panelWidth, panelHeight);
        mUtils.ViewGroupExtensions.SetWH(main, pw, ph);

        mUtils.ViewGroupExtensions.SetXY(hm, 0, 0);
        mUtils.ViewGroupExtensions.SetWH(hm, w, ph);
        hm.ReDraw(w, ph);

        ChkCardSize();
    }

}
