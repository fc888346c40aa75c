/*
 * Lays cards out as a grid in the RelativeLayout sw, filling row by row with cols cards per row.
 * Every Add or Remove calls renum, which stores each card's list index, row and column and places
 * it at column*_cw, row*_ch. GetYX maps a row and column back to a card. Cards added here are
 * always made active, whatever the deck's own flag.
 */
using System;
using Android.Content;
using Android.Widget;
using mUtils;

namespace fenmevan
{
  public class DeckCube : Cards
  {
    /// <summary>
    /// - Позиция активного ряда
    /// </summary>
    public int RowPos;

    /// <summary>
    /// rows and cols must be set before Size, which does nothing while either is zero.
    /// </summary>
    public int rows;
    public int cols;

    public RelativeLayout sw;

    public DeckCube() : base()
    {
      sw = new RelativeLayout(Card._Activity);
    }

    /// <summary>
    /// - Добавляем карту в массив
    /// </summary>
    public void Add(Card card)
    {
      base.Add(card);
      card.Back = this.back;
      // The card is made active no matter what the deck's active flag is.
      card.active = true;
      card.pd = this;
      this.sw.AddView(card);
      card.stateupdated += card_stateupdated;
      renum();


    }

    public override void clear(bool real = false)
    {
      // Removing from the end avoids index shifts, and real is passed on to every card.
      while (Count > 0)
        Remove(this[Count - 1], real);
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
    /// - Получаем карту для 4х4 для конкретной позиции
    /// </summary>
    public Card GetYX(int row, int col)
    {
      // Indexing is row-major. With cols=4, row 2, col 1 gives index 9; an index at or past Count
      // returns null.
      int i = row * cols + col;
      Card ret = null;
      if (i < Count)
        ret = this[i];
      return ret;
    }

    /// <summary>
    /// - Удаляем карту из массива
    /// </summary>
    public void Remove(Card card, bool real = false)
    {
      base.Remove(card);
      card.stateupdated -= card_stateupdated;
      this.sw.RemoveView(card);
      if (real)
        card.Clear();
      renum();


    }

    public void Select(Card card)
    {
      if (!Contains(card))
        return;
      // Only the given card is selected, and others stay selected.
      card.Select();


    }

    public void Select05(Card card)
    {
      if (!Contains(card))
        return;
      card.Select05();


    }

    public void Size(int cw, int ch)
    {
      if (cw == 0 || rows == 0 || cols == 0)
        return;
      // Each cell gets 2 extra pixels. Example: cw=50, cols=4 gives a width of 208.
      sw.SetWH((cw + 2) * cols, (ch + 2) * rows);
      renum();


    }

    private void renum()
    {
      int r = 0;
      int c = 0;
      for (int i = 0; i < Count; i++)
      {
        this[i].posY = i;
        this[i].row = r;
        this[i].col = c;
        // Positions use _cw and _ch without the 2-pixel gap that the container size includes.
        this[i].Size(_cw, _ch, c * _cw, r * _ch);
        c += 1;
        // Moves to the next row once a row holds cols cards.
        if (c >= cols)
        {
          c = 0;
          ++r;
        }
      }
    }
  }
}
