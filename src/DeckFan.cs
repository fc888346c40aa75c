/*
 * Shows cards as a horizontal fan inside the RelativeLayout sp, held in the HorizontalScrollView
 * sw so a wide fan can scroll. renum shifts each card right by a fraction of the card width, using
 * ceiling before face-up cards and ceilingb before face-down ones. It also stores the fan width in
 * spWidth, which IsSimpleMoveEnabled compares with the container Width. While the deck is empty,
 * view returns the BaseStack placeholder and State labels it from FreeCell and the Data.ggd rules.
 * Removing cards can turn the new top card face up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
  /// <summary>
  /// - Колода рассыпной массив
  /// </summary>
  public class DeckFan : Cards
  {
    /// <summary>
    /// - True для сплошного Stacka у 2х колод.
    /// </summary>
    public bool IsStack;

    /// <summary>
    /// Holds the card views and, while the deck is empty, the placeholder.
    /// </summary>
    public RelativeLayout sp;


    public HorizontalScrollView sw;
    private BaseStack B_Stack;

    /// <summary>
    /// - Ширина контейнера
    /// </summary>
    private int Width;

    /// <summary>
    /// Applied as the height of sp in renum.
    /// </summary>
    private int Height;
    /// <summary>
    /// Full width of the fanned cards as computed by renum.
    /// </summary>
    private int spWidth;

    /// <summary>
    /// - Простой перенос возможен, если развёрнутые карты умещаются в ширину контейнера
    /// </summary>
    public override bool IsSimpleMoveEnabled
    {
      // Example: K=19, 10 cards, _cw=60 gives spWidth=9*19+60=231, so a Width of 200 returns
      // false.
      get
      {
        if (spWidth > Width)
        {
          return false;
        }
        return true;
      }
    }

    public override View view
    {
      get
      {
        // An empty deck exposes the placeholder, otherwise the top card.
        if (Count == 0)
        {
          return B_Stack;
        }
        return this[Count - 1];
      }
    }

    public bool VisibleSelection
    {
      get
      {
        return visibleselection;
      }
      set
      {
        visibleselection = value;
      }
    }
    /// <summary>
    /// ceiling is the fraction of card width before a face-up card, and ceilingb the fraction
    /// before a face-down card.
    /// </summary>
    public double ceiling = 0.333333333333333;
    public double ceilingb = 0.333333333333333;

    //В некоторых играх после удаления карт последняя не должна переворачиваться
    public bool ReBack = true;

    public DeckFan()
    {
      sw = new HorizontalScrollView(Card._Activity);
      sp = new RelativeLayout(Card._Activity);
      B_Stack = new BaseStack(Card._Activity);
      {
        // sp goes inside the scroll view, and drags are taken on the scroll view, not on the
        // cards' container.
        sw.AddView(sp);
        sw.Drag += Card_Drag;
        B_Stack.Click += none_event;
        State();
      }
    }

    /// <summary>
    /// - Добавляем карту в колоду
    /// </summary>
    public void Add(Card card)
    {
      base.Add(card);
      card.pd = this;
      this.sp.AddView(card);
      card.active = this.active;
      card.IsDropZone = this.dropzone;
      // Removing the handler first means a card that was already subscribed does not end up with
      // two handlers.
      card.stateupdated -= card_stateupdated;
      card.stateupdated += card_stateupdated;
      renum();
    }

    public void asort()
    {
      // Nothing happens when sort is 0. After sorting, the views are re-added in list order so
      // that view order matches the list.
      if (sort != 0)
      {
        Sort();
        sp.RemoveAllViews();
        for (int i = 0; i < Count; i++)
          sp.AddView(this[i]);
        renum();
      }
    }

    public override void clear(bool real = false)
    {
      // Removing from the end, with real passed on; each Remove may flip the next top card.
      while (Count > 0)
        Remove(this[Count - 1], real);
    }

    /// <summary>
    /// - Извлечение выбранных карт в определённую колоду
    /// </summary>
    public void Extract(Deck desk, int pos = -1)
    {
      // Walking from the top, pos -1 appends each card, which reverses the run, while a fixed pos
      // inserts each at that index and keeps the order. The other Extract overloads repeat this
      // for other target types.
      for (int i = Count - 1; i >= 0; i += -1)
        if (this[i].IsSelected)
        {
          Card card = this[i];
          card.Deselect();
          Remove(card);
          card.stateupdated -= card_stateupdated;
          if (pos == -1)
            desk.Add(card);
          else
            desk.Insert(card, pos);
        }
    }

    public void Extract(DeckFan desk, int pos = -1)
    {
      for (int i = Count - 1; i >= 0; i += -1)
        if (this[i].IsSelected)
        {
          Card card = this[i];
          card.Deselect();
          Remove(card);
          card.stateupdated -= card_stateupdated;
          if (pos == -1)
            desk.Add(card);
          else
            desk.Insert(card, pos);
        }
    }

    public void Extract(Deck2 desk, int pos = -1)
    {
      for (int i = Count - 1; i >= 0; i += -1)
        if (this[i].IsSelected)
        {
          Card card = this[i];
          card.Deselect();
          Remove(card);
          card.stateupdated -= card_stateupdated;
          if (pos == -1)
            desk.Add(card);
          else
            desk.Insert(card, pos);
        }
    }

    public void Extract(Deck3 desk, int pos = -1)
    {
      for (int i = Count - 1; i >= 0; i += -1)
        if (this[i].IsSelected)
        {
          Card card = this[i];
          card.Deselect();
          Remove(card);
          card.stateupdated -= card_stateupdated;
          if (pos == -1)
            desk.Add(card);
          else
            desk.Insert(card, pos);
        }
    }

    public override void FromBytes(byte[] pref, byte[] source)
    {
      // Searches source for the prefix pref; a 4-byte count follows, then that many 2-byte card
      // codes. Nothing is read when the prefix is absent.
      int pos = mBA.BOff(source, pref);
      if (pos >= 0)
      {
        pos += pref.Length;
        int cnt = BitConverter.ToInt32(source, pos);
        pos += 4;
        for (int i = 0; i < cnt; i++)
        {
          Add(new Card((ushort)BitConverter.ToInt16(source, pos)));
          pos += 2;
        }
      }
    }

    public void FromString(string s)
    {
      Card card = new Card(0, 0);
      if (card.FromString(s))
        Add(card);
    }

    /// <summary>
    /// - Вставляем карту в колоду
    /// </summary>
    public void Insert(Card card, int pos = 0)
    {
      base.Insert(pos, card);
      card.pd = this;
      // Inserting the view at pos keeps the view order the same as the list order.
      this.sp.AddView(card, pos);
      card.active = this.active;
      card.IsDropZone = this.dropzone;
      card.stateupdated += card_stateupdated;
      renum();
    }

    public void Remove(Card card, bool real = false)
    {
      // Once the card is gone, and only if ReBack is set, a face-down new top card is turned face
      // up before the relayout.
      this.sp.RemoveView(card);
      base.Remove(card);
      if (real)
        card.Clear();
      card.pd = null;
      card.stateupdated -= card_stateupdated;
      if (Count > 0 && ReBack && this[Count - 1].Back)
        this[Count - 1].Back = false;
      renum();
    }

    public void Select(Card card)
    {
      if (!Contains(card))
        return;
      // Unless mslct is set, earlier selections are cleared.
      if (!mslct)
        for (int i = 0; i < Count; i++)
          if (this[i].IsSelected)
            this[i].Deselect();
      card.Select();
    }

    public void Select05(Card card)
    {
      if (!Contains(card))
        return;
      if (!mslct)
        for (int i = 0; i < Count; i++)
          if (this[i].IsSelected)
            this[i].Deselect();
      card.Select05();
    }

    public void Size(int x, int y, int sww = 0)
    {
      if (x == 0 || y == 0)
        return;
      // A nonzero sww overrides x as the visible width. Example: Size(300, 120, 500) makes the
      // scroll view 500 wide.
      Width = sww == 0 ? x : sww;
      Height = y;
      sw.SetWH(Width, Height);
      // The current card size is copied into Data.cw and Data.ch before the placeholder and cards
      // are resized.
      Data.cw = _cw;
      Data.ch = _ch;
      B_Stack.Set(_cw, _ch);
      renum();
    }

    public void State()
    {
      // The placeholder is added once, only when the deck is empty. A positive FreeCell picks the
      // label from the rules, a negative one gives "<" and zero gives a blank.
      if (Count == 0)
      {
        if (sp != B_Stack.Parent)
          sp.AddView(B_Stack);
        if (FreeCell > 0)
          if (Spec.HasBitFlag(Special.Free))
            B_Stack.Text = (FreeCell <= 0) ? "<" : (FreeCell >= 10) ? "=" : FreeCell.ToString();
          else
          {
            if (Data.ggd.NoBuild != null)
            {
              // A negative getNoBuild result gives "<", zero gives "=", and anything else is shown
              // as a rank.
              int nb = Data.ggd.getNoBuild(this.U0);
              B_Stack.Text = (nb < 0) ? "<" : (nb == 0) ? "=" : Card.getRange(nb);
            }
            else
            {
              if (Data.ggd.NoMovesToEmpty == 1)
                B_Stack.Text = " ";
              else
              {
                if (Data.ggd.anytoempty == 1)
                {
                  B_Stack.Text = "=";
                }
                else if (Data.ggd.anytoempty == 0)
                {
                  if (Card.IsSSpanish || Card.GetSCardType() == CardType.hanafuda)
                    B_Stack.Text = (Data.ggd.basecard == 0) ? ";" : Data.Base2Range().ToString();
                  else
                  {
                    // A tableau base shows the rank of TargetBase. A foundation target with UpDown
                    // building shows ";" or "◌", depending on basecard.
                    if (Data.ggd.TableauBase != null)
                      B_Stack.Text = Card.getRange(TargetBase);
                    else if (Data.ggd.TargetBase != null && Data.ggd.Build == Ranges.UpDown)
                      B_Stack.Text = (Data.ggd.basecard == 0) ? ";" : "◌";
                    else
                      B_Stack.Text = (Data.ggd.basecard == 0) ? ";" : Card.getRange(Data.Base2Range());
                  }
                }
                else
                  B_Stack.Text = " ";
              }
            }
          }
        else if (FreeCell < 0)
          B_Stack.Text = "<";
        else
          B_Stack.Text = " ";
      }
      else if (sp == B_Stack.Parent)
        sp.RemoveView(B_Stack);
    }

    public override void Update()
    {
      base.Update();
    }

    public void UpdateLayout()
    {

    }

    /// <summary>
    /// - Пересчитываем обёрнутые карты
    /// </summary>
    private void renum()
    {
      // Example: _cw=60 and ceiling 0.333333333333333 give 19.99…, which truncates to K=19. Three
      // cards then give spWidth=2*19+60=98, with face-up offsets 0, 19 and 38. spWidth uses K for
      // every gap, even before face-down cards.
      int K = (int)(_cw * ceiling);
      int l = (int)(_cw * ceilingb);
      if (Count > 0)
        spWidth = (Count - 1) * K + _cw;
      else
        spWidth = _cw;
      int j = 0;
      for (int i = 0; i < Count; i++)
      {
        this[i].posY = i;
        if (i > 0)
          j += this[i].Back ? l : K;
        this[i].Set(_cw, _ch, j, 0);
      }
      // sp is resized to the fan, and State then adds or removes the placeholder.
      sp.SetWH(spWidth, Height);
      State();
    }
  }
}
