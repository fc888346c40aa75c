/*
 * Shows cards as a wrapping RowLayout inside a vertical ScrollView and works out a card size so
 * that a grid of Rows by Cols fits the given area. Size writes the result to _cw, _ch and Data and
 * resizes the cards through renum. Add and Remove keep the list, the views and the stateupdated
 * handlers in step. FromBytes turns empty-rank codes into empty cards. chkdalee scans for a pair
 * one or three places apart that shares rank or suit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Widget;
using Android.Views;

using mUtils;

namespace fenmevan
{
  /// <summary>
  /// - Колода рассыпной массив
  /// </summary>
  public class DeckMaze : Cards
  {
    /// <summary>
    /// Zero means the default for the orientation: 6 rows by 9 columns in landscape, 9 by 6 in
    /// portrait.
    /// </summary>
    public int Rows;
    public int Cols;

    public RowLayout sp;
    public ScrollView sw;

    public DeckMaze() : base()
    {
      sw = new ScrollView(Card._Activity);
      sp = new RowLayout(Card._Activity);
      sp.CenterHorizontal = false;
      sw.AddView(sp);
    }

    /// <summary>
    /// Returns a quarter of h; for example, 100 gives 25.
    /// </summary>
    public static double hh(double h)
    {
      return h / 4;
    }

    /// <summary>
    /// - Добавляем карту в колоду
    /// </summary>
    public void Add(Card card)
    {
      base.Add(card);
      this.sp.AddView(card);
      card.Back = this.back;
      card.IsDropZone = this.dropzone;
      card.active = this.active;
      checksizes();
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
      // The scan matches DeckCC.chkdalee. Example with ranks 3,8,2,4 at indexes 0..3 and suits
      // 0..3 all different: only i=3 against 0 shares nothing, so no pair is found, both fields
      // stay -1, and the result is false.
      ret.par = -1;
      ret.ret = -1;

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
        if (i - 3 >= 0)
        {
          // When a gap-three match has a higher rank than the current best, it replaces the
          // earlier gap-one match.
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
      return ret.ret != -1;
    }

    /// <summary>
    /// - Очищаем колоду
    /// </summary>
    public void clear()
    {
      // Removes from the bottom, with a relayout after every card.
      while (Count > 0)
        Remove(this[0]);
    }

    public void Deselect(Card card)
    {

      if (!Contains(card))
        return;
      card.Deselect();

    }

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
          Card card = new Card((ushort)BitConverter.ToInt16(source, pos));
          // Codes whose rank is EmptyRange or -1 become empty cards but still take their slot.
          if (card.Range == Card.EmptyRange || card.Range == -1)
          {
            card.MakeEmpty();
          }
          Add(card);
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
    /// - Удаляем карту из массива
    /// </summary>
    public void Remove(Card card)
    {
      base.Remove(card);
      card.stateupdated -= card_stateupdated;
      this.sp.RemoveView(card);
      checksizes();
      renum();
    }

    public void Select(Card card)
    {
      if (!Contains(card))
        return;
      if (!mslct)
        for (int i = 0; i < Count; i++)
          if (this[i].IsSelected)
            this[i].Deselect();
      card.Select();


    }

    public void Size(int x, int y)
    {
      if (double.IsNaN(x))
        return;
      int rows = 0, cols = 0;
      sw.SetWH(x, y);
      // Landscape starts from the height. _cw is cut by one until cols*_cw is strictly below x;
      // then _ch is derived from _cw and cut until rows*_ch is below y; then _cw is derived again
      // from the final _ch. Example: with cols=9 and x=900, a width of 100 drops to 99.
      if (x > y)
      {
        rows = Rows == 0 ? 6 : Rows;
        cols = Cols == 0 ? 9 : Cols;
        _ch = y / rows;
        _cw = Card.swfromh(_ch);

        while ((_cw * cols) >= x)
          _cw--;

        _ch = Card.shfromw(_cw);
        while ((_ch * rows) >= y)
          _ch--;

        _cw = Card.swfromh(_ch);
      }
      else
      {
        // Portrait uses the same squeeze but starts from the width. Example: x=600 with 6 columns
        // starts at _cw=100, then drops to 99.
        rows = Rows == 0 ? 9 : Rows;
        cols = Cols == 0 ? 6 : Cols;

        _cw = x / cols;
        _ch = Card.shfromw(_cw);
        while ((_ch * rows) >= y)
          _ch--;
        _cw = Card.swfromh(_ch);

        while ((_cw * cols) >= x)
          _cw--;
        _ch = Card.shfromw(_cw);
      }
      // Passing -1 as the height of sp is left to SetWH.
      sp.SetWH(x, -1);
      Data.cw = _cw;
      Data.ch = _ch;
      renum();
      checksizes();


    }

    public void ToRight()
    {
      // Scrolls the view to its end in the downward direction.
      sw.FullScroll(FocusSearchDirection.Down);
    }

    private static void checksizes()
    {
    }

    /// <summary>
    /// - Пересчитываем обёрнутые карты
    /// </summary>
    private void renum()
    {
      // Only the index and the card size are refreshed; the row layout does the placing.
      for (int i = 0; i < Count; i++)
      {
        this[i].posY = i;
        this[i].Size(_cw, _ch, -1, -1);
      }
    }

    /// <summary>
    /// - Описание параметров матрицы просмотра вариантов "Далее"
    /// </summary>
    public struct RET
    {
      /// <summary>
      /// par is the lower card's index and ret the upper card's index; the constructor takes ret
      /// first.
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
