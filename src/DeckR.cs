/*
 * Holds a pile of cards in a RelativeLayout sw that is two card widths wide. renum places the
 * cards in rows of three, cascading down the layout. Add, Insert and Remove keep the list and the
 * view children in the same order, and each of them ends with renum. The Extract overloads move
 * every selected card to a Deck, Deck2 or Deck3, either appending it or inserting it at a given
 * position. IsFree uses the posY and col values that renum sets to decide whether a card can be
 * taken.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using mUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace fenmevan
{
    public class DeckR : Cards
    {
        public RelativeLayout sw;
        int Width;
        int Height;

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

        public DeckR() : base()
        {
            sw = new RelativeLayout(Card._Activity);
        }

        public void Add(Card card)
        {
            base.Add(card);
            card.pd = this;
            sw.AddView(card);
            card.Back = back;
            card.active = active;
            card.stateupdated += card_stateupdated;
            renum();
        }

        public void asort()
        {
            if (sort != ComparisonType.None)
            {
                Sort();
                sw.RemoveAllViews();

                for (int i = 0; i < this.Count; i++)
                {
                    sw.AddView(this[i]);
                }

                renum();
            }
        }

        public override void clear(bool real = false)
        {
            while (this.Count > 0)
            {
                this.Remove(this[Count - 1], real);
            }
        }

        public override void Deselect()
        {
            for (int i = 0; i < Count; i++)
            {
                // Cards that are faded (Alpha below 1) are also reset, not only cards marked as
                // selected.
                if (this[i].IsSelected || this[i].Alpha < 1)
                    this[i].Deselect();
            }
        }


        public void Extract(Deck desk, int pos = -1)
        {
            // The loop runs backward so that removing a card does not move any card still to be
            // checked. Remove also clears the card's pd before the target deck takes it.
            for (int i = Count - 1; i >= 0; i--)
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

        public void Extract(Deck2 desk, int pos = -1)
        {
            for (int i = Count - 1; i >= 0; i--)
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

        public void Extract(Deck3 desk, int pos = -1)
        {
            for (int i = Count - 1; i >= 0; i--)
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
            int p0 = mBA.BOff(source, pref);
            if (p0 >= 0)
            {
                p0 += pref.Length;
                int c = BitConverter.ToInt32(source, p0);
                p0 += 4;
                for (int i = 0; i < c; i++)
                {
                    Add(new Card(unchecked((ushort)BitConverter.ToInt16(source, p0))));
                    p0 += 2;
                }
            }
        }
        public void FromString(string s)
        {
            Card card = new Card(0, 0);
            if (card.FromString(s)) this.Add(card);
        }

        public void Insert(Card card, int pos = 0)
        {
            base.Insert(pos, card);
            card.pd = this;
            // Passing pos to AddView keeps view order equal to list order, which asort and renum
            // depend on.
            sw.AddView(card, pos);
            card.Back = back;
            card.active = active;
            card.stateupdated += card_stateupdated;
            renum();
        }

        public bool IsFree(Card c)
        {
            if (this.Contains(c))
            {
                // A card is free if it is the last card, or the second-to-last card when renum put
                // it in column 1, the left card of a pair.
                if (c.posY == Count - 1) return true;
                if (c.posY == Count - 2 && c.col == 1) return true;
            }
            return false;
        }

        public void Remove(Card card, bool real = false)
        {
            base.Remove(card);
            sw.RemoveView(card);
            card.stateupdated -= card_stateupdated;
            card.pd = null;
            if (real) card.Clear();
            renum();
        }

        public void Select(Card card)
        {
            if (!this.Contains(card)) return;
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].IsSelected) this[i].Deselect();
            }
            card.Select();
        }

        public void Select05(Card card)
        {
            if (!this.Contains(card)) return;
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].IsSelected) this[i].Deselect();
            }
            card.Select05();
        }

        public void Size(int y)
        {
            // The width depends only on the global card width: two cards plus one pixel each. The
            // y argument sets only the height.
            Width = (Cards._cw + 1) * 2;
            Height = y;
            sw.SetWH(Width, Height);
            renum();
        }

        private void renum()
        {
            int c = 0;
            int w = Width;
            // The vertical step between rows is a fifth of a card's height.
            int stackpitch = Cards._ch / 5;
            int Y = 0;
            for (int i = 0; i < this.Count; i++)
            {
                this[i].posY = i;
                // Until Size sets Width, cards get only their posY index, with no position or
                // column.
                if (w > 0)
                    switch (c)
                    {
                        // Position in each group of three: the first card is centred and advances
                        // Y by one step. The next two sit at the left and right edges of that
                        // lower row, and then Y advances again. For example, with _ch = 100 the
                        // step is 20, and cards 0 to 5 get Y values of 0, 20, 20, 40, 60, 60.
                        case 0:
                            this[i].Size(Cards._cw, Cards._ch, w / 2 - Cards._cw / 2, Y);
                            Y += stackpitch;
                            this[i].col = 0;
                            break;
                        case 1:
                            this[i].Size(Cards._cw, Cards._ch, 0, Y);
                            this[i].col = 1;
                            break;
                        case 2:
                            this[i].Size(Cards._cw, Cards._ch, w - Cards._cw - 1, Y);
                            this[i].col = 2;
                            break;
                    }
                c += 1;
                if (c > 2)
                {
                    c = 0;
                    Y += stackpitch;
                }
            }
        }
    }
}
