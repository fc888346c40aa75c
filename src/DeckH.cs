/*
 * Holds cards in the OrdRelativeLayout cnv, giving each the card size _cw by _ch with -1 offsets.
 * Add and Remove keep the card list, the views in cnv and the stateupdated handlers in step, and
 * renum only renumbers posY. Select and Deselect without arguments act on every card, while
 * Select(card) follows the mslct multi-select flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.Content;
using Android.Views;

using mUtils;

namespace fenmevan
{
  public class DeckH : Cards
  {
    public OrdRelativeLayout cnv;

    /// <summary>
    /// - Порядковый номер
    /// </summary>
    public int index;

    public DeckH() : base()
    {
      cnv = new OrdRelativeLayout(Card._Activity);
    }

    /// <summary>
    /// - Добавляем карту в колоду
    /// </summary>
    public void Add(Card card)
    {
      base.Add(card);
      card.pd = this;
      card.IsDropZone = this.DropZone;
      card.active = this.active;
      this.cnv.AddView(card);
      // The card is sized as soon as it is added, since renum here does not set sizes.
      card.Size(_cw, _ch, -1, -1);
      card.stateupdated += card_stateupdated;
      renum();
    }

    public override void clear(bool real = false)
    {
      // cnv is cleared first, then every card goes through Remove so that handlers are detached
      // and real is applied.
      cnv.clear();
      while (Count > 0)
        Remove(this[Count - 1], real);
    }

    /// <summary>
    /// Clears the selection on every selected card.
    /// </summary>
    public override void Deselect()
    {
      for (int i = 0; i < Count; i++)
        if (this[i].IsSelected)
          this[i].Deselect();
    }

    /// <summary>
    /// - Извлечение выбранного диапазона карт в определённую колоду
    /// </summary>
    public void Extract(DeckH desk)
    {
      // Walking from the top and appending to desk reverses the run: X under Y arrives as Y,X.
      for (int i = Count - 1; i >= 0; i += -1)
        if (this[i].IsSelected)
        {
          Card card = this[i];
          card.Deselect();
          Remove(card);
          card.stateupdated -= card_stateupdated;
          desk.Add(card);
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
    /// - Удаляем карту из массива
    /// </summary>
    public void Remove(Card card, bool real = false)
    {
      base.Remove(card);
      this.cnv.RemoveView(card);
      card.stateupdated -= card_stateupdated;
      if (real)
        card.Clear();
      renum();
    }

    /// <summary>
    /// Selects every card not yet selected.
    /// </summary>
    public override void Select()
    {
      for (int i = 0; i < Count; i++)
        if (!this[i].IsSelected)
          this[i].Select();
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

    public void Size(int x, int y)
    {
      if (double.IsNaN(x))
        return;
      // The container is resized first, then every card is given the current card size.
      cnv.SetWH(x, y);
      for (int i = 0; i < Count; i++)
        this[i].Size(_cw, _ch, -1, -1);
      renum();


    }

    /// <summary>
    /// - Пересчитываем обёрнутые карты
    /// </summary>
    private void renum()
    {
      // Only the list index is refreshed; position and size are not touched.
      for (int i = 0; i < Count; i++)
      {
        this[i].posY = i;
      }
    }
  }
}
