/*
 * Keeps a pile of cards in a DeckURelativeLayout that points back to the deck through mTag. Add
 * and Insert copy the deck's back, active and drop-zone flags onto the card, set its owner,
 * subscribe to it and call renum. renum gives every card the same size with -1 offsets and
 * reverses z-order so the first card is on top. Extract moves selected cards into another deck of
 * this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Util;
using mUtils;

namespace fenmevan
{
  public class DeckCP : Cards
  {
    public int _hh;

    /// <summary>
    /// - Колода основания
    /// </summary>
    public int Base;

    public int Num;

    public DeckURelativeLayout sp;

    public DeckCP()
    {
      sp = new DeckURelativeLayout(Card._Activity);
      // The layout keeps a reference to its owning deck in mTag.
      sp.mTag = this;
    }

    /// <summary>
    /// - Добавляем карту в колоду
    /// </summary>
    public void Add(Card card)
    {
      // The view is added before the flags are copied; renum runs last.
      base.Add(card);
      this.sp.AddView(card);
      card.Back = this.back;
      card.active = this.active;
      card.IsDropZone = this.dropzone;
      card.pd = this;
      card.stateupdated += card_stateupdated;
      renum();
    }

    public void clear()
    {
      while (Count > 0)
        Remove(this[Count - 1]);
    }

    /// <summary>
    /// - Извлечение выбранных карт в определённую колоду
    /// </summary>
    public void Extract(DeckCP desk, int pos = -1)
    {
      // Walking from the top, pos -1 appends through Add, which reverses the run: X under Y
      // arrives as Y,X. A fixed pos inserts each card at that same index, which keeps the run as
      // X,Y.
      for (int i = Count - 1; i >= 0; i += -1)
      {
        if (this[i].IsSelected)
        {
          Card card = this[i];
          card.Deselect();
          Remove(card);
          if (pos == -1)
            desk.Add(card);
          else
            desk.Insert(card, pos);
        }
      }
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
    /// - Вставляем карту в колоду
    /// </summary>
    public void Insert(Card card, int pos = 0)
    {
      base.Insert(pos, card);
      // Passing pos keeps the view order the same as the list order.
      this.sp.AddView(card, pos);
      card.Back = this.back;
      card.IsDropZone = this.dropzone;
      card.active = this.active;
      card.pd = this;
      card.stateupdated += card_stateupdated;
      renum();
    }

    public void Remove(Card card)
    {
      base.Remove(card);
      card.stateupdated -= card_stateupdated;
      this.sp.RemoveView(card);
      renum();
    }

    public void Select(Card card)
    {
      if (!Contains(card))
        return;
      // Selection is always single here; no mslct check is made.
      for (int i = 0; i < Count; i++)
        if (this[i].IsSelected)
          this[i].Deselect();
      card.Select();
    }

    /// <summary>
    /// A non-positive x is ignored. The container is one card wide plus 2 pixels and y high.
    /// </summary>
    public void Size(int x, int y, int sww = 0)
    {
      if (x <= 0)
        return;
      sp.SetWH(_cw + 2, y);
      renum();
    }

    private void renum()
    {
      for (int i = 0; i < Count; i++)
      {
        this[i].posY = i;
        this[i].Size(_cw, _ch, -1, -1);
        // The z value falls as the index rises, so index 0 is drawn above all the others.
        this[i].SetZ(Count - i);
      }
    }
  }
}
