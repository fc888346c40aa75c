using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
  public class BHBoard : CGameEngine
  {
    //Variants

    public LinearLayout panel;
    public RowLayout main2;
    DeckH work;
    Deck[] target;

    Card T_sr;
    Deck T_td;
    List<Card> tomove;
    List<View> tomovebase;
    bool allow = false;
    int dy;

    int Width;
    int Height;
    public override void Dispose()
    {
    }
    public override void OnLayoutChange(View.LayoutChangeEventArgs e)
    {
      size(e.Right - e.Left, e.Bottom - e.Top);
    }
    #region //--------------------  special   Golf ------------------------
    public override void DealNext()
    {
      if (tomove != null && tomove.Count > 0)
      {
        T_sr = tomove[0];
        _fakecard = new Card(T_sr);
        if (!Card.SAnimation)
        {
          tomove.RemoveAt(0);
          tomovebase.RemoveAt(0);
          dm(BoardState.DealGolf);
        }
        else
        {
          Data.stop = 1;
          fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva), T_td.view.getRelativeLeft(canva), T_td.view.getRelativeTop(canva), 200);

          tomove.RemoveAt(0);
          tomovebase.RemoveAt(0);
          Card._Handler.PostDelayed(() =>
          {
            dm(BoardState.DealGolf);
          }, 350);
        }
      }
      else { Data.stop = 0; chk(); }
    }
    public override void DealGolf()
    {
      Card c = new Card(_fakecard);
      c.Back = false; fakecardremove(); T_td.Insert(c, 0);
      dm(BoardState.DealNext);
    }
    public override void autofinishStart()
    {
    }

    #endregion
    //Routine

    bool IsCardFree(Card c)
    {
      if (c.pd is DeckH) //рабочая колода
      {
        int i = 0;
        if (c.Back){ return false; }
        DeckH d = c.pd as DeckH;
        Rect r1 = mRect.RectFromElement(c, work.cnv);
        for (i = 0; i < d.Count; i++) //проверяем нижние карты и не перемещаемые
        {
          Card c2 = d[i];
          if ((c2.Disabled == false) && (Equals(c2, c) == false))//это не перемещаемая
          {
            Rect r2 = mRect.RectFromElement(c2, work.cnv);
            if (mRect.IsIntersectRect(r1, r2) == true)
            {
              if (c2.posY > c.posY) {  return false; }//есть нижняя карта
            }
          }
        }
        return true;
      }
      return false;
    }

    public override bool ForMove(Card c)
    {
      if (c.Back) { return false; } //нельзя двигать перевернутую
      if (Data.time == 0) { StartTimer(); }
      if (IsCardFree(c) == false) { return false; }
      work.DeselectAll();
      for (int i = 0; i < Data.ggd.ct; i++)
      {
        target[i].DeselectAll();
      }
      return true;
    }
    public override bool SaveStateToStream(Stream stream, bool isundo)
    {
      if (Data.state != 0) { return false; }
      Data.ToStream(stream);
      //рабочая колода      
      byte[] header = new byte[] { 211, 211, 211, 1 };
      work.SaveToStream(header, stream);



      //отбои
      for (int i = 0; i < target.Length; i++)
      {
        {
          header = new byte[] { 212, 212, 212, (byte)(i) };
          target[i].SaveToStream(header, stream);
        }
      }

      if (isundo == false) { undo.Save(); }
      return true;
    }

    public override bool LoadState(byte[] array,bool isundo=false)
    {
      if (array == null) { return false; }
      allow = false;
      if (Data.FromBytes(array))
      {
        if (isundo == false)
        {
          undo.Load();
        }
        dm(BoardState.Undo);
        dm(BoardState.SpecialButton);
        makecolumns();
        setbaseimages(false);

        //рабочая колода      
        byte[] header = new byte[] { 211, 211, 211, 1 };
        work.clear(false);
        work.FromBytes(header, array);
        for (int i = 0; i < target.Length; i++)
        {
          header = new byte[] { 212, 212, 212, (byte)(i) };
          target[i].clear(false);
          target[i].FromBytes(header, array);          
          target[i].State();
        }

        PanelState();
        resize();
        infoupdate();
        StartTimer();
        Data.stop = 0;
        return true;
      }
      return false;
    }
    public void PanelState()
    {
      panel.RemoveAllViews();
      if (Data.BaseTop == 0) { panel.AddView(work.cnv); panel.AddView(main2); }
      else { panel.AddView(work.cnv); panel.AddView(main2); }      
    }
    #region // ------------------- timer -------------------
    public override void Update()
    {
      if (work != null) { work.Update(); }
      if (target != null)
      {
        for (int i = 0; i < target.Length; i++)
        {
          target[i].Update();
        }
      }
    }
    public override void TimerProc()
    {
      Data.time++;
      if (Data.score == 1)
      {
        if (Data.time % 10 == 0 && Data.s4et - 2 >= 0) { Data.s4et = Data.s4et - 2; }
      }
      infoupdate();
    }


    void Score(int s)
    {
      if (Data.score == 1)
      {
        Data.s4et = Data.s4et + s;
        if (Data.s4et < 0) { Data.s4et = 0; }
        infoupdate();
      }
      else if (Data.score == 2 || Data.score == 3)
      {
        if (s == 10 || s == 20)
        {
          Data.s4et = Data.s4et + s / 2;
          infoupdate();
        }
      }
    }
    #endregion

    void makecolumns()
    {
      //дополнительные ячейки
      main2.RemoveAllViews();

      //основная рабочая колода
      work.clear(false);

      //удаляем отбои если есть
      if (target != null)
      {
        for (int i = 0; i < target.Count(); i++)
        {
          if (target[i] != null)
          {
            target[i].cHandler -= target_cHandler;
            target[i].clear();
          }
        }
      }
      //создание отбоев
      target = new Deck[Data.ggd.ct];
      for (int i = 0; i < target.Length; i++)
      {
        target[i] = new Deck();
        target[i].Active = true;
        target[i].Back = false;
        target[i].DropZone = true;

        if (Data.ggd.targetorcell != null)
        { target[i].FreeCell = Data.ggd.targetorcell[i]; }
        else
        { target[i].FreeCell = 0; }
        main2.AddView(target[i].bsw);
        target[i].cHandler += target_cHandler;
      }

      allow = true;
      resize();      

    }
    void coloda_cHandler(object sender, DeckArgs e)
    {
      if (e.Action == CardAction.Tap) { coloda_PointerPressed(sender); }
      else if (e.Action == CardAction.None) { coloda_PointerPressed(sender); }
    }
    public override void newgame(bool regenerate = false)
    {
      Data.reset = 0;
      Data.state = 0;//0 в игре
      if (Data.score == 1) { Data.s4et = 0; }
      else if (Data.score == 2) { Data.s4et = -52; }
      else if (Data.score == 3) { Data.s4et = -52 + Stat.vegas; }/*Стоимость ставки кому уже хватило счета она засчитывается.*/
      Data.time = 0; //засекаем время
      Data.stop = 0;
      undo.Clear();

      dm(BoardState.Undo);
      StopTimer();      
      if (!regenerate) { mSound.PlayEffect("/Sound/Shuffle_Cards.mp3"); }
      makecolumns();
      setbaseimages();

      //vegas возможность ограничить повторы колоды
      if (Data.score == 2 || Data.score == 3)
      {
        if (Data.VegasLimit == 1) { Data.ggd.redeal = Data.ggd.draw - 1; }
      }

      CColGen c = new CColGen();
      c.suits = Data.ggd.suits;
      c.Decs = Data.ggd.numdeck + 1;
      c.Back = (Data.ggd.allopen != 1);
      if (Data.ggd.cards != null) { c.ranges = Data.ggd.cards; }
      c.Generate(regenerate);

      if (Data.ggd.SetBase > 0)
      {
        int q = 0;
        Card cc = c.Get();
        int t = 0; int s;
        s = cc.Suit;
        //поиск свободной ячейки
        for (; t < Data.ggd.ct && target[t].FreeCell > 0;) { t++; }
        if (t < Data.ggd.ct)
        {
          target[t].Add(cc);
          Data.ggd.basecard = cc.Range;
          setbaseimages();
          q++;
          for (; q < Data.ggd.SetBase; q++)
          {
            t = 0;
            for (; t < Data.ggd.ct && (target[t].FreeCell > 0 || target[t].Count > 0);) { t++; }
            if (t >= Data.ggd.ct) { break; }
            s++;
            if (s >= 4) { s = 0; }
            cc = c.Get(s, Data.ggd.basecard);
            if (cc == null) { break; }
            target[t].Add(cc);
          }
        }
      }
      deal(c);

      Data.redeal2 = Data.ggd.redeal;
      PanelState();
      resize();
      infoupdate();
      dm(BoardState.UnProgress);
    }
    void deal(CColGen c)
    {
      Card card = null;
      if (Data.ggd.open[6] == 1) { target[0].Add(c.GetRange(1)); } //раздаем отбой

      while ( (card = c.Get()) != null)
      {
        card.Back = false;
        work.Add(card);
      }

    }




    bool chkend()
    {
      for (int i = 0; i < work.Count; i++)
      {
        if (work[i].Disabled == false) { return false; }
      }

      if (Data.ggd.allcards == 1) { return true; }
      for (int i = 0; i < Data.ggd.ct; i++)
      {
        if (target[i].Count > 0)
        {
          if (target[i].FreeCell > 0) { return false; }
        }
      }
      return true;
    }
    void Deselect()
    {
      int i = 0;
      work.DeselectAll();
      for (i = 0; i < Data.ggd.ct; i++)
        target[i].DeselectAll();
    }


    void setbaseimages(bool empty = false)
    {
      for (int i = 0; i < target.Length; i++)
      {        
        target[i].State();
      }

    }
    public BHBoard(RelativeLayout cnv) : base(cnv)
    {
      panel = new LinearLayout(Card._Activity);
      main2 = new RowLayout(Card._Activity);


      panel.Orientation = Orientation.Vertical;
      work = new DeckH();//основная рабочая часть поля
      work.Active = true; work.DropZone = true;
      work.cHandler += my_cHandler;
      canva.AddView(panel);
      PanelState();
      Stat.Load();

    }
    void coloda3_cHandler(object sender, DeckArgs e)
    {
      if (Data.stop == 1) { return; }
      switch (e.Action)
      {
        case CardAction.Tap: coloda3_PointerPressed(sender); break;
        default: Deselect(); break; ;
      };

    }
    void coloda_PointerPressed(object sender) //отбой карт
    {
      if (Data.stop == 1) { return; }
      if (Data.time == 0) { StartTimer(); }
    }
    void coloda3_PointerPressed(object sender)
    {
      if (Data.stop == 1) { return; }
    }

    void makeundo()
    {
      MemoryStream s = new MemoryStream();
      SaveStateToStream(s,true);
      undo.Add(new UndoItem(s));
      dm(BoardState.Undo);
    }


    bool IsPair(Card source)
    {
      if (target[0].Count == 0) { return true; }
      Card t_card = target[0][0];
      if (Data.ggd.Golf == 3 && t_card.Range == 13) { return false; }
      else {
        if (Data.ggd.Golf == 2)
        {
          if (t_card.Range == 13 && source.Range == 1 || t_card.Range == 1 && source.Range == 13) { return false; }
        }
      }
      if (source.Range == t_card.Range + 1 || source.Range == t_card.Range - 1) { return true; }
      else if (source.Range == 13 && t_card.Range == 1 || source.Range == 1 && t_card.Range == 13) { return true; }
      return false;
    }
    void my_cHandler(object sender, DeckArgs e)
    {
      if (Data.stop == 1) { return; }
      if (Data.time == 0) {StartTimer(); }
      switch (e.Action)
      {
        case CardAction.DTap: Deselect(); break;
        case CardAction.None: Deselect(); break;
        case CardAction.Drop: Deselect(); break;
        case CardAction.Tap:
          {
            if (IsCardFree(e.Card) && IsPair(e.Card))
            {

              makeundo();
              if(Card.SAnimation)
              {
                tomove = new List<Card>();
                tomovebase = new List<View>();
                tomove.Add(e.Card);
                tomovebase.Add(e.Card);
                T_td = target[0];
                e.Card.Disabled = true;//перемещаемая
                Score(10);
                DealNext();
              }
              else
              {
                e.Card.Disabled = true;//перемещаемая
                target[0].Insert(new Card(e.Card.Suit, e.Card.Range), 0);
                Score(10);
                chk();
              }        
               
            }
            break;
          }
      };
    }
    void target_cHandler(object sender, DeckArgs e)
    {
      if (Data.stop == 1) { return; }


      switch (e.Action)
      {
        case CardAction.None: Deselect(); break;
        case CardAction.Drop: Deselect(); break;
        case CardAction.DTap: Deselect(); break;
        case CardAction.Tap: Deselect(); break;
      };
      chk();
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
    #region // ------------------------resize---------------------------

    void size(double w, double h)
    {
      Width = (int)w;
      Height = (int)h;
      if (work != null) { resize(); }
    }
    void resize()
    {
      int w = this.Width;
      int h = this.Height;
      if (w == 0 || h == 0 || allow == false) { return; }
      int x, y;



      int maxdpy;
      int g, g1, s, s1;

      {
        maxdpy = 0;
        for (y = 0; y < Data.ggd.deal.Count(); y++)
          if (Data.ggd.deal[y] > maxdpy)
            maxdpy = Data.ggd.deal[y];
      }

      int dp, dpx, cw, ch;

      g = 3; //3 колоды в колоде
      y = 6; //6 карт на колоде
      s = 3;//в колоде 1 слово по умолчанию, зависит от top open
      dp = 4;//расстояние между колодами в  колоде
      //инициализируем 0, для первого присвоения 
      cw = 0; ch = 0;

      //определяем размеры
      if (w > h)
      {
        g = Data.ggd.open[4]; y = Data.ggd.open[3];
        s = Data.ggd.open[5];
        ch = (h - 2 * y) / (y + 1); //ширина карты вычисляем по заданнной высоте
        cw = Card.swfromh(ch);
        //уточняем размеры
        for (; (3 * g * s - 1) * cw / 4 + g * (s - 1) * dp >= w;)
        {
          ch = ch - 1; cw = Card.swfromh(ch);
        }
      }
      else
      {
        g = Data.ggd.open[1]; y = Data.ggd.open[0];
        s = Data.ggd.open[2];
        cw = 4 * (w - g * (s - 1) * dp) / (g * s * 3 - 1);
        ch = Card.shfromw(cw);
        for (; ch * y >= h - ch;)
        {
          cw = cw - 1; ch = Card.shfromw(cw);
        }
      }
      //adjust size
      Cards._cw = cw - 2; Cards._ch = ch - 2;
      Data.cw = cw - 2; Data.ch = ch - 2; //adjust size
      int dch = ch;

      //размеры для рабочего пространства


      //обязательно
      dy = h - dch;

      panel.SetWH(w, h);
      work.Size(w, dy - 1);

      main2.SetWH(w, dch);
      #region // ----------- position for gens ---------

      ChkCardSize();
      x = 0; dpx = dp * 3;
      int stl = 0; g1 = 0;
      List<Point> b_d = new List<Point>();
      for (y = 0; y < Data.ggd.ca; y++)
      {
        x = ch * g1 + 1;
        if (stl > 0)
        {
          dpx = dpx + (cw / 2 * ((stl % s == 0) ? 1 : 0) + dp);
        }
        s1 = cw / 2 * stl + dpx;
        if (++stl >= g * s)
        {
          stl = 0; dpx = dp * 3; g1++;
        }

        Point B1 = new Point(s1, x);
        b_d.Add(B1);
      };
      #endregion

      for (y = 0; y < work.Count; y++)
      {
        work[y].Set(Cards._cw, Cards._ch, b_d[y].X, b_d[y].Y);
      }

      for (x = 0; x < target.Length; x++)
      {
        target[x].Size(cw, ch);
      }


      //dch == height of card      


    }
    #endregion

  }
}
