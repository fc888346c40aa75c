/*
 * Keeps a pile of cards in two forms that must match: the list kept by the Cards base and the card
 * views inside the RowLayout sp. Add, Remove and asort change both, then call renum, which gives
 * each card its list index as posY and resets its size. An added card takes on the deck's back,
 * active and drop-zone settings and the deck's state handler. Remove and Extract detach that
 * handler again. checkstate counts how many leading cards form a same-suit sequence, using the
 * rule chosen by Data.ggd.anytoempty.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables.Shapes;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Util;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using mUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace fenmevan
{
    public class DeckMT : Cards
    {
        public int RowPos = 0;

        public RowLayout sp;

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

        public DeckMT() : base()
        {
            this.sp = new RowLayout(Card._Activity);
        }

        public void Add(Card card)
        {
            base.Add(card);
            sp.AddView(card);
            card.Back = back;
            card.pd = this;
            card.active = active;
            card.IsDropZone = dropzone;
            // Removing the handler before adding it means a card added twice still has
            // card_stateupdated attached only once, because removing a handler that is not
            // attached does nothing.
            card.stateupdated -= card_stateupdated;
            card.stateupdated += card_stateupdated;
            renum();
        }

        public void asort()
        {
            if (sort != ComparisonType.None)
            {
                Sort();
                // The views are removed and added again in sorted order, so the layout's child
                // order matches the reordered list.
                sp.RemoveAllViews();

                for (int i = 0; i < this.Count; i++)
                {
                    sp.AddView(this[i]);
                }

                renum();
            }
        }

        public int checkstate()
        {
            int H = 0;
            // S is the first card's suit, or -1 for an empty deck. Each loop stops at the first
            // card whose suit differs from S.
            int S = 0 < this.Count ? this[0].Suit : -1;
            // In mode 2 the count is the number of linked neighbour pairs. For example, three
            // same-suit cards that each follow the previous by Data.NextRange(range, 1, 1) give H
            // = 2.
            if (Data.ggd.anytoempty == 2)
                for (int i = 0; i < this.Count - 1; i++)
                {
                    if (this[i + 1].Range != Data.NextRange(this[i].Range, 1, 1) || this[i].Suit != S) break;
                    H++;
                }
            else if (Data.ggd.anytoempty == 1)
            {
                for (int i = 0; i < this.Count - 1; i++)
                {
                    if (this[i + 1].Range != Data.NextRange(this[i].Range, 1, 3) || this[i].Range == Card.HiddenRange || this[i + 1].Range == Card.HiddenRange || this[i].Suit != S) break;
                    H++;
                }
                // Mode 1 adds one to the pair count, so the result is the number of cards in the
                // run. This also means an empty deck returns 1 in this mode.
                H++;
            }
            else
            {
                for (int i = 0; i < this.Count; i++)
                {
                    // In the default mode, card i must have rank HiddenRange + i + 1, counted from
                    // the bottom of the list. The result is the length of that exact prefix.
                    if (this[i].Range != i + 1 + Card.HiddenRange || this[i].Suit != S) break;
                    H++;
                }
            }
            return H;
        }

        public override void clear(bool real = false)
        {
            // Removing from the end keeps index Count - 1 valid on every pass. real is passed on
            // so that Remove also calls Clear on each card.
            while (this.Count > 0)
            {
                this.Remove(this[Count - 1], real);
            }
        }

        public void Extract(DeckMT desk)
        {
            // Walking backward lets Remove shift only the indices already visited. Selected cards
            // reach desk in reverse order, because each one is appended in turn.
            for (int i = Count - 1; i >= 0; i--)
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
        }
        public override void FromBytes(byte[] pref, byte[] source)
        {
            // When pref is found, the data after it is a 4-byte card count followed by that many
            // 2-byte card codes. Both are read in the machine's byte order. For example, a count
            // of 3 uses 4 + 6 = 10 bytes after the prefix.
            int p0 = mBA.BOff(source, pref);
            if (p0 >= 0)
            {
                p0 += pref.Length;
                int c = BitConverter.ToInt32(source, p0);
                p0 += 4;
                for (int i = 0; i < c; i++)
                {
                    // The unchecked cast keeps the 16 bits of codes above 32767 as they are,
                    // instead of turning them negative.
                    Add(new Card(unchecked((ushort)BitConverter.ToInt16(source, p0))));
                    p0 += 2;
                }
            }
        }

        public void FromString(string s)
        {
            Card card = new Card(0, 0);
            // The card is added only when it parses successfully.
            if (card.FromString(s)) Add(card);
        }

        public void Remove(Card card, bool real = false)
        {
            base.Remove(card);
            card.stateupdated -= card_stateupdated;
            sp.RemoveView(card);
            if (real) card.Clear();
            renum();
        }

        public void Select(Card card)
        {
            if (!this.Contains(card)) return;
            // When mslct is null or false, selection is single: every other selected card is
            // cleared first. Otherwise earlier selections stay in place.
            if (mslct == null || mslct == false)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].IsSelected) this[i].Deselect();
                }
            }
            card.Select();
        }
        public void Select05(Card card)
        {
            if (!this.Contains(card)) return;
            if (mslct == null || mslct == false)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].IsSelected) this[i].Deselect();
                }
            }
            card.Select05();
        }

        public void Size(int x, int y)
        {
            // A width of zero leaves the layout and cards as they are.
            if (0 == x) return;

            sp.SetWH(x, y);
            renum();
        }

        private void renum()
        {
            for (int i = 0; i < Count; i++)
            {
                // posY always equals the list index. Select and IsFree-style checks elsewhere
                // depend on that.
                this[i].posY = i;
                this[i].Set(Cards._cw, Cards._ch, -1, -1);
            }
        }
    }
}
