using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using mUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using static Android.Views.ViewGroup;

namespace fenmevan
{
 public class EXBoard : CGameEngine
 {
  public RowLayout main2;
  public LinearLayout panel;
  private bool allow;
  private DeckC coloda;
  private Deck3 coloda3;
  private int dy;

  private Cards list;
  private Card T_sr;
  private Deck T_td;
  private Deck[] target;
  private List<Card> tomove;
  private List<View> tomovebase;
  private int Width;
  private int Height;

  private DeckH work;

  public EXBoard(RelativeLayout cnv) : base(cnv)
  {
   panel = new Android.Widget.LinearLayout(Card._Activity);
   main2 = new RowLayout(Card._Activity);
   panel.Orientation = Android.Widget.Orientation.Vertical;
   work = new DeckH();
   work.Active = true;
   work.DropZone = true;
   work.cHandler += my_cHandler;

   canva.AddView(panel);
   PanelState();
   Stat.Load();
  }

  public override void autofinishStart()
  {
  }

  public override void DealGolf()
  {
   Card c = T_td[0];
   c.Back = false;
   c.Hidden = false;
   fakecardremove();
   dm(BoardState.DealNext);
  }

  public override void DealNext()
  {
   if (tomove != null && tomove.Count > 0)
   {
    T_sr = tomove[0];
    _fakecard = new Card(T_sr);
    if (Card.SAnimation == false)
    {
     tomove.RemoveAt(0);
     tomovebase.RemoveAt(0);
     dm(BoardState.DealGolf);
    }
    else
    {
     Data.stop = 1;
     fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva), T_td.view.getRelativeLeft(canva), T_td.view.getRelativeTop(canva), 200, null);

     tomove.RemoveAt(0);
     tomovebase.RemoveAt(0);
     Card._Handler.PostDelayed(() => { dm(BoardState.DealGolf); }, 350);
    }
   }
   else
   {
    Data.stop = 0;
    chk();
   }
  }

  public override void Dispose()
  {
  }

  public override bool ForMove(Card c)
  {
   if (c.Back == true)
    return false;
   if (Data.time == 0)
   {
    StartTimer();
   }

   int x;
   if (coloda3.Contains(c) == true)
   {
    work.DeselectAll();
    for (x = 0; x < Data.ggd.ct; x++)
    {
     target[x].DeselectAll();
    }
    return true;
   }

   if (!IsCardFree(c))
    return false;

   work.DeselectAll();
   for (x = 0; x < Data.ggd.ct; x++)
   {
    target[x].DeselectAll();
   }
   coloda3.DeselectAll();
   return true;
  }

  public override bool LoadState(byte[] array, bool isundo = false)
  {
   if (array == null)
    return false;
   allow = false;
   if (Data.FromBytes(array) == true)
   {
    if (!isundo)
     undo.Load();
    dm(BoardState.Undo);
    dm(BoardState.SpecialButton);
    makecolumns();
    setbaseimages();
    byte[] bzon = new byte[] { 211, 211, 211, 1 };
    work.clear(false);
    work.FromBytes(bzon, array);
    for (int i = 0; i < target.Length; i++)
    {
     bzon = new byte[] { 212, 212, 212, (byte)i };
     target[i].clear(false);
     target[i].FromBytes(bzon, array);
     target[i].State();
    }
    bzon = new byte[] { 213, 213, 213, 1 };
    coloda.clear(false);
    coloda.FromBytes(bzon, array);
    coloda.State();

    bzon = new byte[] { 214, 214, 214, 1 };
    coloda3.clear(false);
    coloda3.FromBytes(bzon, array);

    bzon = new byte[] { 215, 215, 215, 1 };
    list.clear(false);
    list.FromBytes(bzon, array);

    resize();

    infoupdate();

    StartTimer();
    Data.stop = 0;
    return true;
   }
   return false;
  }

  public override void newgame(bool regenerate = false)
  {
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
   undo.Clear();
   dm(BoardState.Undo);
   StopTimer();
   if (!regenerate)
   {
    mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
   }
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
   c.Decs = Data.ggd.numdeck + 1;
   c.Back = Data.ggd.allopen == 1 ? false : true;
   if (Data.ggd.cards != null)
    c.ranges = Data.ggd.cards;
   c.Generate(regenerate);
   if (Data.ggd.SetBase > 0)
   {
    int cb = 0;
    Card cc = c.Get();
    int xx = 0;
    int sc = cc.Suit;
    for (; xx < Data.ggd.ct && target[xx].FreeCell > 0; xx++)
    {
    }
    if (xx < Data.ggd.ct)
    {
     target[xx].Add(cc);
     Data.ggd.basecard = cc.Range;
     setbaseimages();
     cb++;
     for (; cb < Data.ggd.SetBase; cb++)
     {
      xx = 0;
      for (; xx < Data.ggd.ct && (target[xx].FreeCell > 0 || target[xx].Count > 0); xx++)
      {
      }
      if (xx >= Data.ggd.ct)
      {
       break;
      }
      sc++;
      if (sc >= 4)
      {
       sc = 0;
      }
      cc = c.Get(sc, Data.ggd.basecard);
      if (cc == null)
      {
       break;
      }
      target[xx].Add(cc);
     }
    }
   }
   deal(c);
   Data.redeal2 = Data.ggd.redeal;
   coloda.State();
   PanelState();
   resize();
   infoupdate();
   dm(BoardState.UnProgress);
  }

  public override void OnLayoutChange(View.LayoutChangeEventArgs e)
  {
   size(e.Right - e.Left, e.Bottom - e.Top);
  }

  public void PanelState()
  {
   panel.RemoveAllViews();
   if (Data.BaseTop == 0)
   {
    panel.AddView(work.cnv);
    panel.AddView(main2);
   }
   else
   {
    panel.AddView(work.cnv);
    panel.AddView(main2);
   }
  }

  public override bool SaveStateToStream(System.IO.Stream stream, bool isundo)
  {
   if (Data.state != 0)
    return false;

   Data.ToStream(stream);
   byte[] bzon = new byte[] { 211, 211, 211, 1 };
   work.SaveToStream(bzon, stream);
   for (int i = 0; i < target.Length; i++)
   {
    bzon = new byte[] { 212, 212, 212, (byte)i };
    target[i].SaveToStream(bzon, stream);
   }
   bzon = new byte[] { 213, 213, 213, 1 };
   coloda.SaveToStream(bzon, stream);
   bzon = new byte[] { 214, 214, 214, 1 };
   coloda3.SaveToStream(bzon, stream);
   bzon = new byte[] { 215, 215, 215, 1 };
   list.SaveToStream(bzon, stream);

   if (!isundo)
    undo.Save();
   return true;
  }

  public override void TimerProc()
  {
   Data.time++;
   if (Data.score == 1)
   {
    if ((Data.time % 10) == 0)
    {
     if ((Data.s4et - 2) >= 0)
      Data.s4et = Data.s4et - 2;
    }
   }
   infoupdate();
  }

  public override void Update()
  {
   if (work != null)
    work.Update();
   if (target != null)
    for (int ii = 0; ii < target.Length; ii++)
     target[ii].Update();
   if (coloda != null && coloda != null)
    coloda.Update();
   if (coloda3 != null && coloda3 != null)
    coloda3.Update();
  }

  private static int lenh(int ch, int dz)
  {
   int height = 0;
   int height2 = 0;
   int v = (int)(2 * Data.metrics.Density);
   int gr = 0;
   for (int i = 0; i < Data.ggd.ca; i++)
   {
    if (Data.ggd.NoBuild != null)
     height2 = height2 + (ch * Data.ggd.NoBuild[i]);
    height = ((dz == 0 ? ch : dz) * (i + (dz == 0 ? 0 : 1))) + height2 + gr;
    gr += v;
   }
   return height + ch;
  }

  private void chk()
  {
   if (chkend() == true)
   {
    Data.stop = 0;
    undo.Clear();
    dm(BoardState.Win);
   }
  }

  private bool chkend()
  {
   bool result = true;
   for (int i = 0; i < work.Count; i++)
   {
    if (work[i].Back == true)
     if (IsCardFree(work[i], false) == true)
      work[i].Back = false;
    if (work[i].Disabled == false)
     result = false;
   }
   return result;
  }

  private void coloda_cHandler(object sender, DeckArgs e)
  {
   switch (e.Action)
   {
    case CardAction.Tap:
     coloda_PointerPressed(sender);
     break;

    case CardAction.None:
     coloda_PointerPressed(sender);
     break;

    default:
     break;
   }
  }

  private void coloda_PointerPressed(object sender)
  {
   if (Data.stop == 1)
    return;
   if (Data.time == 0)
   {
    StartTimer();
   }

   if (coloda.Count > 0)
   {
    makeundo();
    if (work.Count > 0)
     Score(-5);

    if (Card.SAnimation == true)
    {
     tomove = new List<Card>();
     tomovebase = new List<View>();
     Card c = coloda[0];
     tomove.Add(c);
     tomovebase.Add(coloda.sw);
     coloda.Remove(c, false);
     c.Back = false;
     c.Hidden = true;
     target[0].Insert(c);
     T_td = target[0];
     DealNext();
    }
    else
    {
     Card c = coloda[0];
     coloda.Remove(c, false);
     c.Back = false;
     target[0].Insert(c);
     chk();
    }
   }
   else
   {
    mSound.PlayEffect("/Sound/Error.mp3");
   }
  }

  private void coloda3_cHandler(object sender, DeckArgs e)
  {
   if (Data.stop == 1)
    return;
   switch (e.Action)
   {
    case CardAction.Tap:
     coloda3_PointerPressed(sender);
     break;

    case CardAction.None:
     break;

    case CardAction.Drop:
     break;

    case CardAction.DTap:
     break;
   }
  }

  private void coloda3_PointerPressed(object sender)
  {
   if (Data.stop == 1)
    return;
  }

  private void deal(CColGen c)
  {
   Card cc = null;
   int J;
   int deal = 0;
   target[0].Add(c.Get());
   while ((cc = c.Get()) != null)
   {
    cc.Back = true;
    coloda.Add(cc);
   }

   int gg = 0;
   for (J = 0; J < Data.ggd.ca && coloda.Count > 0; J++)
   {
    for (deal = 0; deal < Data.ggd.deal[J]; deal++)
    {
     if (Data.ggd.tocoloda != null && Data.ggd.tocoloda.Contains(gg))
     {
      cc = new Card(0, 0);
      cc.Disabled = true;
      work.Add(cc);
      gg++;
     }
     else
     {
      cc = coloda[0];
      if (Data.ggd.allopen > 0)
      {
       cc.Back = false;
      }
      else if (Data.ggd.open[J] > 0)
      {
       cc.Back = false;
      }
      else
       cc.Back = true;
      coloda.Remove(cc, false);
      work.Add(cc);
      gg++;
     }
    }
   }
   if (Data.ggd.bonus != null)
   {
    for (J = 0; J < Data.ggd.bonus.Count(); J++)
    {
     work[Data.ggd.bonus[J]].Bonus = 15;
    }
   }

   if (Data.ggd.opened != null)
   {
    for (J = 0; J < Data.ggd.opened.Count(); J++)
    {
     work[Data.ggd.opened[J]].Back = false;
    }
   }
  }

  private void Deselect()
  {
   int x = 0;
   work.DeselectAll();
   for (x = 0; x < Data.ggd.ct; x++)
   {
    target[x].DeselectAll();
   }
   coloda3.DeselectAll();
  }

  private bool IsCardFree(Card c, bool chkback = true)
  {
   if (c.pd is DeckH)
   {
    int j;
    if (chkback && c.Back)
     return false;
    DeckH arr = c.pd as DeckH;
    Rect r = mRect.RectFromElement(c, work.cnv);
    if (Data.ggd.ZIndex == null)
     j = c.posY;
    else j = 0;
    for (; j < arr.Count; j++)
    {
     Card cc = arr[j];
     if (cc.Disabled == false && !cc.Equals(c))
     {
      Rect rr = mRect.RectFromElement(cc, work.cnv);
      if (mRect.IsIntersectRect(r, rr) == true)
      {
       if (cc.zpos > c.zpos)
       {
        return false;
       }
       else if (Data.ggd.ZIndex == null && cc.posY > c.posY)
       {
        return false;
       }
      }
     }
    }
    return true;
   }
   return false;
  }

  private void makecolumns()
  {
   main2.RemoveAllViews();
   work.clear(false);
   if (target != null)
    for (int oo = 0; oo < target.Length; oo++)
    {
     if (target[oo] != null)
     {
      target[oo].cHandler -= target_cHandler;
      target[oo].clear(true);
     }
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
   target = new Deck[Data.ggd.ct];
   coloda = new DeckC();
   coloda.IsStack = true;
   coloda3 = new Deck3();
   list = new Deck();
   list.Multiselect = true;
   for (int g = 0; g < target.Length; g++)
   {
    target[g] = new Deck();
    target[g].Active = true;
    target[g].Back = false;
    target[g].DropZone = true;
    if (Data.ggd.targetorcell != null)
     target[g].FreeCell = Data.ggd.targetorcell[g];
    else
     target[g].FreeCell = 0;
    main2.AddView(target[g].bsw);
    target[g].cHandler += new Deck.CardHandler(target_cHandler);
   }
   if (Data.ggd.NoMainDeck == 0)
   {
    coloda.OneCard = true;
    coloda.Back = true;
    coloda.Multiselect = true;
    coloda.DropZone = true;
    coloda.Active = true;
    coloda.cHandler += new DeckC.CardHandler(coloda_cHandler);

    coloda3.Back = false;
    coloda3.Multiselect = true;
    coloda3.OneCard = false;
    coloda3.Active = true;
    coloda3.DropZone = true;
    main2.AddView(coloda3.sw);
    coloda3.cHandler += new Deck3.CardHandler(coloda3_cHandler);

    main2.AddView(coloda.sw);
   }
   allow = true;
   resize();
  }

  private void makeundo()
  {
   System.IO.MemoryStream ms = new System.IO.MemoryStream();
   SaveStateToStream(ms, true);
   undo.Add(new UndoItem(ms));
   dm(BoardState.Undo);
  }

  private void my_cHandler(object sender, DeckArgs e)
  {
   if (Data.stop == 1)
    return;
   if (Data.time == 0)
   {
    StartTimer();
   }

   Card b = null;
   switch (e.Action)
   {
    case CardAction.DTap:
     Deselect();
     break;

    case CardAction.None:
     Deselect();
     break;

    case CardAction.Drop:
     b = e.obj2 != null ? e.obj2 as Card : null;
     if (b == null)
     {
      Deselect();
      return;
     }
     if (Data.IsNext(e.Card, b) && (b).pd is Deck)
     {
      Card c;
      makeundo();
      c = new Card(e.Card.Suit, e.Card.Range);

      target[0].Insert(c);
      e.Card.Disabled = true;

      Score(10);
      Score(e.Card.Bonus);
      Deselect();
      chk();
     }
     else
     {
      Deselect();
     }
     break;

    case CardAction.Tap:
     if (IsCardFree(e.Card, true))
     {
      if (target[0].Count > 0)
       b = target[0][0];

      if (Data.IsNext(e.Card, b))
      {
       Card c;
       makeundo();

       if (Card.SAnimation == true)
       {
        tomove = new List<Card>();
        tomovebase = new List<View>();
        tomove.Add(e.Card);
        tomovebase.Add(e.Card);

        c = new Card(e.Card.Suit, e.Card.Range);
        c.Hidden = true;
        target[0].Insert(c);
        T_td = target[0];

        e.Card.Disabled = true;

        Score(10);
        Score(e.Card.Bonus);
        Deselect();
        DealNext();
       }
       else
       {
        c = new Card(e.Card.Suit, e.Card.Range);

        target[0].Insert(c);
        e.Card.Disabled = true;

        Score(10);
        Score(e.Card.Bonus);
        Deselect();
        chk();
       }
      }
     }
     break;
   }
  }

  private void resize()
  {
   int w = Width;
   int h = Height;
   if (w == 0 || h == 0 || allow == false)
    return;
   int mxx = 0;
   for (int q = 0; q < Data.ggd.deal.Count(); q++)
   {
    if (Data.ggd.deal[q] > mxx)
     mxx = Data.ggd.deal[q];
   }
   if (mxx == 0)
    return;
   int cw = 0;
   int rw = w / mxx;
   int ch = 0;
   int xk;
   int xxk;
   int sh = 0;
   int ab = 0;
   int cd = 0;
   int nocolloda = 0;
   if (Data.ggd.NoBuild != null)
   {
    for (xk = 0; xk < Data.ggd.ca; xk++)
    {
     nocolloda += Data.ggd.NoBuild[xk];
    }
   }
   do
   {
    rw -= 1;
    cw = rw;
    ch = Card.shfromw(cw);
    if (Data.ggd.Spider == 1)
     sh = ch / (w > h ? Data.ggd.dzl : Data.ggd.dzp);
    else
     sh = 0;
   } while ((lenh(ch, sh)) > h - ch);

   Cards._cw = (int)(cw * 0.9);
   Cards._ch = Card.shfromw(Cards._cw);

   Data.cw = Cards._cw;
   Data.ch = Cards._ch;
   ChkCardSize();
   dy = (h - ch);
   panel.SetWH(w, h);
   work.Size(w, dy - 1);
   int v = (h - ch - 1 - (lenh(ch, sh))) / 2;
   xk = 0;
   ab = 0;
   cd = v > 1 ? v : 0;
   int nn = 0;
   int v2 = (int)(2 * Data.metrics.Density);
   cd -= (v2 * Data.ggd.ca);
   if (cd < 0) cd = 0;
   var ccc = new List<Android.Graphics.Point>();
   for (int cc = 0; cc < Data.ggd.ca; cc++)
   {
    if (Data.ggd.NoBuild != null)
     cd += (ch * Data.ggd.NoBuild[cc]);
    xk = ((sh == 0 ? ch : sh) * (cc + (sh == 0 ? 0 : 1))) + cd;
    nn += v2;
    ab = (w - (Data.ggd.deal[cc] * rw)) / 2;
    for (xxk = 0; xxk < Data.ggd.deal[cc]; xxk++)
    {
     Android.Graphics.Point ccc1 = new Android.Graphics.Point();
     ccc1.Y = (xk + nn);
     ccc1.X = (ab + (xxk * rw));
     ccc.Add(ccc1);
    }
   }
   int rft = 0;
   if (Data.ggd.ZIndex != null)
   {
    rft = Data.ggd.ZIndex.Max();
   }
   if ((int)Build.VERSION.SdkInt < 21)
   {
    work.cnv.clear();
   }
   for (int ct = 0; ct < work.Count; ct++)
   {
    work[ct].Set(Cards._cw, Cards._ch, ccc[ct].X, ccc[ct].Y);
    if (Data.ggd.ZIndex != null)
    {
     if ((int)Build.VERSION.SdkInt < 21)
      work.cnv.Add(Data.ggd.ZIndex[ct], ct);
     work[ct].SetZ(Data.ggd.ZIndex[ct]);
     work[ct].zpos = Data.ggd.ZIndex[ct];
     if (work[ct].zpos == rft)
      work[ct].Back = false;
    }
   }
   if ((int)Build.VERSION.SdkInt < 21)
   {
    work.cnv.sort();
   }
   main2.SetWH(w, ch);
   for (int ctt = 0; ctt < target.Length; ctt++)
   {
    target[ctt].Size(rw, ch, 0);
   }

   if (Data.ggd.NoMainDeck == 0)
   {
    coloda.Size();
    coloda3.Size(w / (target.Length + 2), Cards._ch);
   }
  }

  private void Score(int s)
  {
   if (Data.score == 1)
   {
    if (s == 10)
    {
     Data.s4et = (Data.s4et + 1 + Data.bonus);
     Data.bonus++;
    }
    else if (s == -5) //-5 за каждый открытый запас
    {
     Data.bonus = 0;
     Data.s4et = Data.s4et + s;
    }
    else if (s == 15 || s == 30) //бонус 15 и 30
    {
     Data.s4et = (Data.s4et + s);
    }
    if (Data.s4et < 0)
    {
     Data.s4et = 0;
    }
    infoupdate();
   }
   else
    if (Data.score == 2 || Data.score == 3)
   {
    if (s == 10 || s == 20)
    {
     Data.s4et = (Data.s4et + s / 2);
     infoupdate();
    }
   }
  }

  private void setbaseimages(bool empty = false)
  {
   for (int J = 0; J < target.Length; J++)
   {
    target[J].State();
   }
  }

  private void size(double w, double h)
  {
   Width = (int)w;
   Height = (int)h;
   if (work != null)
   {
    resize();
   }
  }

  private void target_cHandler(object sender, DeckArgs e)
  {
   if (Data.stop == 1)
    return;

   switch (e.Action)
   {
    case CardAction.None:
     Deselect();
     break;

    case CardAction.Drop:
     Deselect();
     break;

    case CardAction.DTap:
     Deselect();
     break;

    case CardAction.Tap:
     Deselect();
     break;
   }
   chk();
  }
 };
}
