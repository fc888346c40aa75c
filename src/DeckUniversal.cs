/*
 * A general card pile kept in a DeckURelativeLayout sp, with a BaseStack placeholder that is shown
 * only while the pile is empty. Add, Insert, Remove and clear update the list and the views, then
 * reach State, either through renum or directly. State hides or labels the placeholder according
 * to the deck Type and the game settings in Data.ggd. renum gives only a share of the cards a
 * cascading offset, sized by AllCP out of AllCA, and sets z-order so that lower list indices are
 * drawn higher. The Extract overloads move selected cards to another deck.
 */
using Android.App;
using Android.Content;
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
    public class DeckUniversal : Cards
    {
        public delegate string StackChar(DeckUniversal t);
        /// <summary>
        /// An empty Tableau asks this handler for its placeholder text first. A null result falls
        /// through to the built-in rules.
        /// </summary>
        public event StackChar cStack;

        /// <summary>
        /// AllCA is the total card count, replaced in the constructor by Data.ggd.NumCards. AllCP
        /// is how many offset steps a full pile of AllCA cards would get.
        /// </summary>
        public int AllCA = 52;
        public int AllCP = 20;
        public int AllSTl = 1;
        public int AllSTt = 1;

        public double SRC = 0.85;
        public double _hh = 0;
        public bool IgnoreBack = false;

        /// <summary>
        /// With SRC = 0.85, ISRC is 1.15, so Size makes the layout 15% larger than a card in each
        /// direction.
        /// </summary>
        public double ISRC { get { return (2 - SRC); } }

        public DeckURelativeLayout sp;

        BaseStack B_Stack;

        public override View view
        { get { return sp; } }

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

        public DeckUniversal() : base()
        {
            sp = new DeckURelativeLayout(Card._Activity);
            B_Stack = new BaseStack(Card._Activity);
            sp.AddView(B_Stack);
            B_Stack.Click += none_event;
            sp.Drag += Card_Drag;
            AllCA = Data.ggd.NumCards;
        }

        public void Add(Card card)
        {
            base.Add(card);
            card.pd = this;
            sp.AddView(card);
            // When IgnoreBack is set, the card keeps its own back instead of taking the deck's.
            if (!IgnoreBack)
                card.Back = back;
            card.active = active;
            card.IsDropZone = dropzone;
            card.stateupdated += card_stateupdated;
            renum();
        }

        public void asort()
        {
            if (sort != ComparisonType.None)
            {
                Sort();
                sp.RemoveAllViews();

                for (int i = 0; i < this.Count; i++)
                {
                    sp.AddView(this[i]);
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
            State();
        }

        public override void Deselect()
        {
            if (mslct == null || mslct == false)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].IsSelected)
                        this[i].Deselect();
                }
            }
        }
        /// <summary>
        /// Cards are removed from the top down. Appending with pos = -1 therefore reverses their
        /// order. Inserting each at the same pos keeps their order, because each earlier card
        /// pushes the later one right.
        /// </summary>
        public void Extract(DeckUniversal desk, int pos = -1)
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

        public void Extract(Deck desk, int pos = -1)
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

        /// <summary>
        /// The visibleselection flag scales by 0.8, so h = 100 becomes 80. Without the flag, h is
        /// returned unchanged.
        /// </summary>
        public double hh(double h)
        {
            return (visibleselection ? 0.8 : 1) * h;
        }

        public void Insert(Card card, int pos = 0)
        {
            base.Insert(pos, card);
            // The view index matches the list index, so drawing order follows list order.
            sp.AddView(card, pos);
            if (!IgnoreBack)
                card.Back = back;
            card.IsDropZone = dropzone;
            card.active = active;
            card.pd = this;
            card.stateupdated += card_stateupdated;
            renum();
        }

        public void Remove(Card card, bool real = false)
        {
            base.Remove(card);
            card.stateupdated -= card_stateupdated;
            sp.RemoveView(card);
            card.pd = null;
            if (real) card.Clear();
            renum();
        }

        public void Select(Card card)
        {
            if (!this.Contains(card)) return;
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

        public void Size(int sww = 0)
        {
            // When sww is 0, the width comes from the card width. For example, _cw = 100 gives
            // 115.
            sp.SetWH(sww == 0 ? (int)(Cards._cw * ISRC) : sww, (int)(Cards._ch * ISRC));
            renum();
        }

        public void State()
        {
            if (Count == 0)
            {
                // A Null-type deck shows no placeholder. Any other type puts the placeholder back
                // if it was removed.
                if (B_Stack.Parent == sp && Type == DeckType.Null) sp.RemoveView(B_Stack);
                if (B_Stack.Parent != sp && Type != DeckType.Null) sp.AddView(B_Stack);
                B_Stack.Set(Cards._cw, Cards._ch);

                switch (Type)
                {
                    case DeckType.Tableau:
                        if (cStack != null)
                        {
                            // A non-null result from the handler is used, and the break skips the
                            // remaining rules. A null result falls through to the checks below.
                            string x = cStack(this);
                            if (x != null)
                            {
                                B_Stack.Text = x;
                                break;
                            }
                        }

                        // The checks run in priority order, and the first that matches sets the
                        // text. Deck Text comes first, then NoBuild, then TargetBase, then the
                        // global empty-column settings.
                        if (Text.Length > 0)
                            B_Stack.Text = Text;
                        else if (NoBuild > 0)
                            B_Stack.Text = "<";
                        else if (TargetBase > 0)
                            B_Stack.Text = Card.IsSSpanish || Card.GetSCardType() == CardType.hanafuda ? TargetBase.ToString() : Card.getRange(TargetBase);
                        else if (Data.ggd.NoMovesToEmpty == 1 || Data.ggd.NoMovesToEmpty == 7)
                            B_Stack.Text = " ";
                        else if (Data.ggd.engine == GameEngine.fs)
                            B_Stack.Text = "=";
                        else if (Data.ggd.anytoempty == 1)
                            B_Stack.Text = "=";
                        else if (Data.ggd.anytoempty == 0)
                            B_Stack.Text = Data.ggd.basecard == 0 ? ";" : Card.IsSSpanish || Card.GetSCardType() == CardType.hanafuda ? Data.Base2Range().ToString() : Card.getRange(Data.Base2Range());
                        else
                            B_Stack.Text = " ";
                        break;

                    case DeckType.Foundation:
                        if (FreeCell > 0)
                        {
                            if (Data.ggd.NoMovesToEmpty == 1 && Type != DeckType.Foundation)
                                B_Stack.Text = "<";
                            else
                                B_Stack.Text = "=";
                        }
                        else if (FreeCell < 0)
                            B_Stack.Text = "<";
                        else if (TargetBase > 0)
                            B_Stack.Text = Card.IsSSpanish || Card.GetSCardType() == CardType.hanafuda ? TargetBase.ToString() : Card.getRange(TargetBase);
                        else if (Data.ggd.Spider > 0 || Data.ggd.AnyOnFoundation == 1)
                            B_Stack.Text = "";
                        else
                            B_Stack.Text = Card.IsSSpanish || Card.GetSCardType() == CardType.hanafuda ? (Data.ggd.basecard == 0 ? ";" : Data.ggd.basecard.ToString()) : (Data.ggd.basecard == 0 ? ";" : Card.getRange(Data.ggd.basecard));
                        break;
                    case DeckType.Reserve:
                        // For example, Storage 3 shows "3". Values below 0 show a blank, values
                        // below 1 show "<", and values of 10 or more show "=".
                        if (Storage < 0)
                            B_Stack.Text = " ";
                        else if (Storage < 1)
                            B_Stack.Text = "<";
                        else if (Storage < 10)
                            B_Stack.Text = Storage.ToString();
                        else B_Stack.Text = "=";
                        break;

                    case DeckType.Waste:
                        B_Stack.Text = " ";
                        break;
                    case DeckType.Stack:
                        // A redeal2 value over 100 shows ∞, values from 1 to 100 show the number,
                        // and values of 0 or less show "<".
                        B_Stack.Text = Data.redeal2 > 0 ? (Data.redeal2 > 100 ? "∞" : Data.redeal2.ToString()) : "<";
                        break;
                }
            }
            else if (B_Stack.Parent == sp) sp.RemoveView(B_Stack);
        }

        private void renum()
        {
            // This is integer division. With AllCP 20, AllCA 52 and 13 cards, STp = 260 / 52 = 5.
            // Cards 0 to 4 then land at offsets 0 to 4, and every later card stays on card 4's
            // spot. With 2 cards, STp is 0 and both sit at (0, 0).
            int STp = (AllCP * Count) / AllCA;
            int s = 0;
            int t = 0;
            // Only a negative AllCP or AllCA can make STp negative. A negative value is raised to
            // 1.
            if (STp < 0) STp = 1;
            for (int i = 0; i < Count; i++)
            {
                this[i].posY = i;
                this[i].Size(Cards._cw, Cards._ch, s, t);
                // Earlier cards get a higher z value, so card 0 is drawn above the ones after it.
                this[i].SetZ(Count - i);
                STp--;
                if (STp > 0)
                {
                    s += AllSTl;
                    t += AllSTt;
                }
            }
            // Every layout change ends here, so the placeholder tracks whether the pile is empty.
            State();
        }
    }
}
