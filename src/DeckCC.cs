/*
 * Keeps a pile of cards in the mRelativeLayout sp, stacking them downward and optionally rotating
 * them in turn by the Angle table. Add, Insert and Remove each set or clear the card's pd owner,
 * attach or detach its stateupdated handler and its view in sp, then call renum. renum sets each
 * card's size, offset and z-order, resizes sp and ends in State, which shows the BaseStack
 * placeholder with a hint text only while the deck is empty. The Extract overloads move selected
 * cards to another deck, and chkdalee looks for a pair of cards one or three places apart that
 * share rank or suit.
 */
using System.Collections.Generic;
using System;
using Android.Widget;
using Android.Views;
using mUtils;
using Android.Util;

namespace fenmevan
{
  public class DeckCC : Cards
  {
    /// <summary>
    /// In renum, when Angle has more than one entry, level*2 pixels are added to both the x and y
    /// offset of every card.
    /// </summary>
    public int level;

    /// <summary>
    /// - Порядковый номер
    /// </summary>
    public int Num;

    /// <summary>
    /// Container for the card views and, while the deck is empty, the BaseStack placeholder;
    /// Disabled toggles its visibility.
    /// </summary>
    public mRelativeLayout sp;

    /// <summary>
    /// - Скрываем или показываем контейнер колоды
    /// </summary>
    public bool Disabled
    {
      get
      {
        return disabled;
      }
      set
      {
        disabled = value;
        // Invisible, unlike Gone, keeps the container's space in the Android layout, so
        // neighbouring views do not shift.
        if (disabled)
          sp.Visibility = ViewStates.Invisible;
        else
          sp.Visibility = ViewStates.Visible;
      }
    }

    /// <summary>
    /// Placeholder view for an empty deck; Size gives it the card size and State sets its label.
    /// </summary>
    private BaseStack B_Stack;

    /// <summary>
    /// Container width, set by Size and applied to sp in renum.
    /// </summary>
    private int Width;
    private int Height;
    /// <summary>
    /// With a single entry, renum applies no rotation and no offsets; with more, the cards take the
    /// angles in turn, wrapping back to the first entry.
    /// </summary>
    public float[] Angle = new float[1];

    /// <summary>
    /// Card._Activity must already be set, because both views are created from it.
    /// </summary>
    public DeckCC() : base()
    {
      sp = new mRelativeLayout(Card._Activity);

      B_Stack = new BaseStack(Card._Activity);
      {
        sp.Drag += Card_Drag;
        B_Stack.Click += none_event;
        // Called at once so that a new, empty deck shows its placeholder.
        State();
      }
    }

    /// <summary>
    /// - Добавляем карту в колоду
    /// </summary>
    public void Add(Card card)
    {
      // The card takes over this deck's active and drop-zone flags; renum runs last so that the
      // layout includes the new card.
      base.Add(card);
      card.pd = this;
      this.sp.AddView(card);
      card.active = this.active;
      card.IsDropZone = this.DropZone;
      card.stateupdated += card_stateupdated;
      renum();
    }

    /// <summary>
    /// - Проверяем можно ли построить "Далее"
    /// Идём с Дна колоды, ищем карманы
    /// </summary>
    /// <returns>
    /// True/False
    /// </returns>
    public bool chkdalee(out RET ret)
    {
      // An out parameter must be assigned on every path, and -1 in both fields means no pair was
      // found.
      ret.par = -1;
      ret.ret = -1;

      // j is the highest rank of a matched lower card found so far, and a later match replaces it
      // only with a strictly higher rank. Example with ranks 5,7,7,9 at indexes 0..3 and all suits
      // different: i=3 matches neither 2 nor 0, i=2 matches 1 (7 = 7), so par=1 and ret=2, and i=1
      // finds nothing.
      int i, j = 0;
      for (i = Count - 1; i > 0; i += -1)
      {
        if (i - 1 >= 0)
        {
          if (this[i].Range == this[i - 1].Range || this[i].Suit == this[i - 1].Suit)
          {
            if (this[i - 1].Range > j)
            {
              j = this[i - 1].Range;
              ret.par = i - 1;
              ret.ret = i;
            }

          }
        }
        // The comparison with the card three places lower applies only from the fourth card on.
        if (i - 3 >= 0)
        {
          if (this[i].Range == this[i - 3].Range || this[i].Suit == this[i - 3].Suit)
          {
            if (this[i - 3].Range > j)
            {
              j = this[i - 3].Range;
              ret.par = i - 3;
              ret.ret = i;
            }
          }
        }
      }
      // The result is true exactly when some pair was recorded in ret.
      return ret.ret != -1;
    }

    /// <summary>
    /// - Очищаем колоду
    /// </summary>
    public override void clear(bool real = false)
    {
      // Removing from the top passes real on to every card, and each Remove runs renum again.
      while (Count > 0)
        Remove(this[Count - 1], real: real);
    }

    /// <summary>
    /// Cards that do not belong to this deck are ignored.
    /// </summary>
    public void Deselect(Card card)
    {

      if (!Contains(card))
        return;
      card.Deselect();
    }

    /// <summary>
    /// Walking from the top down means removing index i never shifts an index the loop has still to
    /// visit. Selected cards are added to desk top card first.
    /// </summary>
    public bool Extract(Deck desk)
    {
      bool bool4 = true;
      for (int i = Count - 1; i >= 0; i += -1)
      {
        if (this[i].IsSelected)
        {
          Card card = this[i];
          card.Deselect();
          Remove(card);
          card.stateupdated -= card_stateupdated;
          desk.Add(card);
        }
      }

      // The chained assignment sets bool4 to false, so the method returns true only when the new
      // top card was face down and has just been turned face up.
      if (Count >= 1)
      {
        if (this[Count - 1].Back)
          bool4 = this[Count - 1].Back = false;
      }
      return !bool4;
    }

    /// <summary>
    /// With no cc, each card goes to desk.Insert's default position; otherwise it goes just after
    /// cc, at cc.posY + 1.
    /// </summary>
    public bool Extract(Deck2 desk, Card cc = null)
    {
      bool bool4 = true;
      for (int i = Count - 1; i >= 0; i += -1)
      {
        if (this[i].IsSelected)
        {
          Card card = this[i];
          card.Deselect();
          Remove(card);
          card.stateupdated -= card_stateupdated;
          if (cc == null)
            desk.Insert(card);
          else
            desk.Insert(card, cc.posY + 1);
        }
      }

      if (Count >= 1)
      {
        if (this[Count - 1].Back)
          bool4 = this[Count - 1].Back = false;
      }
      return !bool4;
    }

    /// <summary>
    /// Every card goes to the same index, top card first, so the moved run keeps its order.
    /// Example: selected X under Y, inserted at 0: Y lands at 0, then X at 0 pushes Y to 1, giving
    /// X,Y.
    /// </summary>
    public bool Extract(DeckCC desk, Card cc = null)
    {
      bool bool4 = true;
      for (int i = Count - 1; i >= 0; i += -1)
      {
        if (this[i].IsSelected)
        {
          Card card = this[i];
          card.Deselect();
          Remove(card);
          card.stateupdated -= card_stateupdated;
          if (cc == null)
            desk.Insert(card);
          else
            desk.Insert(card, cc.posY + 1);
        }
      }

      if (Count >= 1)
      {
        if (this[Count - 1].Back)
          bool4 = this[Count - 1].Back = false;
      }
      return !bool4;
    }

    /// <summary>
    /// The data is located by searching source for the prefix pref. After the prefix come a 4-byte
    /// count and then that many 2-byte card codes, each added through Add. If the prefix is not
    /// found, the deck is left unchanged.
    /// </summary>
    public override void FromBytes(byte[] pref, byte[] source)
    {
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

    /// <summary>
    /// The card is added only when the text parses.
    /// </summary>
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
      // The view is appended to sp without an index, so drawing order comes from the SetZ calls in
      // renum rather than from view order.
      base.Insert(pos, card);
      card.pd = this;
      this.sp.AddView(card);
      card.active = this.active;
      card.stateupdated += card_stateupdated;
      renum();
    }

    /// <summary>
    /// The view is detached before card.Clear runs for a real removal.
    /// </summary>
    public void Remove(Card card, bool real = false)
    {
      base.Remove(card);
      card.pd = null;
      card.stateupdated -= card_stateupdated;
      this.sp.RemoveView(card);
      if (real)
        card.Clear();
      renum();
    }

    /// <summary>
    /// sch is the larger card side, and l grows by sch for every card after the first. m is half of
    /// (_ch - _cw), with values below 1 set to 0. Example: _cw=60, _ch=90, level 0, Angle {0,90}:
    /// m=15. Card 0 gets x=15, y=0. Card 1 has l=90, is rotated by 90 with translations 15 and -15,
    /// and gets x=0, y=105.
    /// </summary>
    public void renum()
    {
      int sch = _ch;
      int l = 0;
      int j = 0;
      int m = (_ch - _cw) / 2;
      if (m < 1)
        m = 0;
      for (int i = 0; i < Count; i++)
      {
        this[i].posY = i;
        sch = _ch > _cw ? _ch : _cw;
        if (sch > 0)
        {
          if (Angle.Length > 1)
          {
            this[i].Rotation = Angle[j];
            if (Angle[j] == 90)
            {
              this[i].TranslationX = (_ch - _cw) / 2;
              this[i].TranslationY = (_cw - _ch) / 2;
            }
          }
          if (i > 0)
            l += sch;
          // When Angle has one entry, both offsets are 0, so every card sits at the same spot.
          this[i].Size(
              _cw, _ch,
              (Angle.Length > 1) ? (Angle[j] != 0 ? 0 : m) + (this.level * 2) : 0,
              (Angle.Length > 1) ? (Angle[j] == 0 ? l : m + l) + (this.level * 2) : 0);
          // A higher index draws above a lower one.
          this[i].SetZ(i);
          j = j + 1 < Angle.Length ? j + 1 : 0;
        }
      }
      // The height covers the last card's offset plus one card; an empty deck keeps sch=_ch and
      // l=0.
      sp.SetWH(Width, sch + l);
      State();
    }

    public void Select(Card card)
    {
      if (!Contains(card))
        return;
      // Unless mslct is set, any other selected card is cleared first, so only one stays selected.
      if (!mslct)
        for (int i = 0; i < Count; i++)
          if (this[i].IsSelected)
            this[i].Deselect();
      card.SelectNA();


    }

    /// <summary>
    /// - Устанавливаем колоде и картам размеры в зависимости от размеров колоды
    /// </summary>
    public void Size(int x, int y)
    {
      // A zero dimension is ignored. Height is stored as y - 1.
      if (x == 0 || y == 0)
        return;
      Width = x;
      Height = y - 1;
      // The current card size is copied into Data.cw and Data.ch before the placeholder and cards
      // are resized.
      Data.cw = _cw;
      Data.ch = _ch;
      B_Stack.Set(_cw, _ch);
      renum();
    }

    /// <summary>
    /// State
    /// Для пустой колоды показываем базу с подписью, что на неё можно положить
    /// </summary>
    public void State()
    {
      // The parent check keeps B_Stack from being added twice. The label is chosen in priority
      // order: NoBuild greater than 0, then NoMovesToEmpty equal to 1, then the anytoempty value.
      if (Count == 0)
      {
        if (sp != B_Stack.Parent)
          sp.AddView(B_Stack);
        //если нельзя строить ничего -
        if (NoBuild > 0)
          B_Stack.Text = "<";
        else if (Data.ggd.NoMovesToEmpty == 1)
          B_Stack.Text = " ";
        else
        {
          if (Data.ggd.anytoempty == 1)
          {
            B_Stack.Text = "=";
          }
          else if (Data.ggd.anytoempty == 0)
          {
            // Spanish and hanafuda decks show the base rank as a plain number; other decks show it
            // through Card.getRange.
            if (Card.IsSSpanish || Card.GetSCardType() == CardType.hanafuda)
              B_Stack.Text = (Data.ggd.basecard == 0) ? ";" : Data.Base2Range().ToString();
            else
              B_Stack.Text = (Data.ggd.basecard == 0) ? ";" : Card.getRange(Data.Base2Range());
          }
          else
          {
            B_Stack.Text = " ";
          }
        }
        // An empty deck shrinks to the size of one card.
        sp.SetWH(_cw, _ch);
      }
      else if (sp == B_Stack.Parent)
        sp.RemoveView(B_Stack);
    }

    /// <summary>
    /// - Описание параметров матрицы просмотра вариантов "Далее"
    /// </summary>
    public struct RET
    {
      /// <summary>
      /// par is the index of the lower card of the pair and ret the index of the upper one. The
      /// constructor takes ret first and par second.
      /// </summary>
      public int par;
      public int ret;

      public RET(int i, int j)
      {
        ret = i;
        par = j;
      }
    }
  }
}
