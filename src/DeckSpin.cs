/*
 * Builds a fixed ring of four cards around a round background inside the RelativeLayout sp, with a
 * text control rt in the centre. The constructor creates exactly four blank cards. Size places
 * them on the left, top, right and bottom sides and rotates them to face outward. Size also writes
 * the global card size to Cards._ch, Cards._cw, Data.cw and Data.ch, so calling it changes the
 * size that other decks use. FromBytes, rotate and Swap change what the four existing cards show,
 * not which card objects exist.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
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
    public class DeckSpin : Cards
    {
        public Point pt;
        public int row;
        public int col;
        public int num;

        public TextControl rt;
        public RelativeLayout sp;

        public DeckSpin() : base()
        {
            this.sp = new RelativeLayout(Card._Activity);
            rt = new TextControl(Card._Activity);
            // The control shows the single character "z" in the font from the sccontrol.ttf asset.
            // Setting _tag to this lets code holding the control find its deck.
            rt.Typeface = Typeface.CreateFromAsset(Card._Activity.Assets, "font/sccontrol.ttf");
            rt.SetTextColor(Color.Black);
            rt.Text = "z";
            rt._tag = this;
            sp.AddView(rt);

            pt = new Point(0, 0);
            for (int i = 0; i < 4; i++)
            {
                Card card = new Card(0, 0);
                // Cards go in through the base Add, so no sizing happens yet. posY is set by hand
                // to 0 to 3, which fixes each card's side in Size.
                base.Add(card);
                card.pd = this;
                card.Back = back;
                card.active = active;
                card.posY = i;
                card.stateupdated += card_stateupdated;
                sp.AddView(card);
            }
        }

        public void clear()
        {
            while (this.Count > 0)
            {
                this[Count - 1].pd = null;
                this[Count - 1].stateupdated -= card_stateupdated;
                this[Count - 1].Clear();
                this.Remove(this[Count - 1]);
            }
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


        public override void FromBytes(byte[] pref, byte[] source)
        {
            int p0 = mBA.BOff(source, pref);
            if (p0 >= 0)
            {
                p0 += pref.Length;
                int c = BitConverter.ToInt32(source, p0);
                p0 += 4;
                // At most four codes are applied, even if the stored count is larger. If fewer
                // than four are stored, the remaining cards keep their current faces.
                for (int i = 0; i < c && i < 4; i++)
                {
                    Card card = new Card(unchecked((ushort)BitConverter.ToInt16(source, p0))); p0 += 2; ;
                    // The temporary card only decodes the code into a suit and a rank. These are
                    // set on the existing card at the same position.
                    this[i].set(card.Suit, card.Range);
                }
            }
        }
        public void FromString(string s)
        {
            Card card = new Card(0, 0);
            if (card.FromString(s)) this.Add(card);
        }

        public void Move(float x, float y, float x1, float y1, int duration)
        {
            // The whole ring fades out while sliding by (x1 - x, y1 - y). FillAfter is true only
            // for the fade, so after the animation the layout is back in its place but stays
            // transparent.
            AlphaAnimation t1 = new AlphaAnimation(1, 0);
            TranslateAnimation t2 = new TranslateAnimation(0, x1 - x, 0, y1 - y);
            t2.Duration = duration;
            t2.FillAfter = false;
            t1.Duration = duration;
            t1.FillAfter = true;

            AnimationSet set = new AnimationSet(true);
            set.AddAnimation(t1);
            set.AddAnimation(t2);
            sp.StartAnimation(set);
        }

        public void rotate()
        {
            // The copy keeps position 0's card before it is overwritten. Each position then takes
            // its predecessor's card, so A, B, C, D becomes D, A, B, C.
            Card Card1 = this[0].Copy();
            this[0].From(this[3]);
            this[3].From(this[2]);
            this[2].From(this[1]);
            this[1].From(Card1);
        }

        public void Select(Card card)
        {
            if (!this.Contains(card)) return;
            if (mslct == null || mslct == false)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].IsSelected) this[i].Deselect();
                }
            }
            card.Select();
        }

        public void Size(int x)
        {
            if (0 >= x) return;

            ViewGroupExtensions.SetWH(sp, x - 2, x - 2);

            // The card height is a third of the side, and the width comes from Card.swfromh. For
            // example, x = 300 gives _ch = 100.
            Cards._ch = x / 3;
            Cards._cw = Card.swfromh(Cards._ch);
            Data.cw = Cards._cw;
            Data.ch = Cards._ch;

            // The centre text box is a quarter of the side, with text sized to a third of the
            // side, centred in the parent.
            rt.SetWidth(x / 4);
            rt.SetHeight(x / 4);
            rt.SetTextSize(Android.Util.ComplexUnitType.Px, x / 3);
            rt.TextAlignment = TextAlignment.Gravity;
            rt.Gravity = GravityFlags.Center;
            rt.ChangeParameters(new LayoutRules[] { LayoutRules.CenterInParent }, null);

            ShapeDrawable circle = new ShapeDrawable(new OvalShape());
            circle.Paint.Color = Color.Argb(255, 245, 245, 245);
            sp.Background = circle;

            for (int i = 0; i < this.Count; i++)
                switch (i)
                {
                    case 0:
                        this[i].Rotation = 270;
                        // Rotation turns the card about its centre, so its footprint becomes _ch
                        // wide. This shift moves the rotated card's left edge back to 0, keeping
                        // it flush with the left side.
                        this[i].TranslationX = (Cards._ch - Cards._cw) / 2;
                        this[i].Size(Cards._cw, Cards._ch, 0, x / 2 - Cards._ch / 2);
                        break;
                    case 1:
                        this[i].Size(Cards._cw, Cards._ch, x / 2 - Cards._cw / 2, 0);
                        break;
                    case 2:
                        this[i].Rotation = 90;
                        this[i].TranslationX = (Cards._cw - Cards._ch) / 2;
                        this[i].TranslationY = (Cards._cw - Cards._ch) / 2;
                        this[i].Size(Cards._cw, Cards._ch, x - Cards._cw, x / 2 - Cards._cw / 2);
                        break;
                    case 3:
                        this[i].Rotation = 180;
                        // A 180-degree turn keeps the footprint, but the shift still applies. The
                        // final left edge is x/2 - _ch/2 + (_ch - _cw)/2 = x/2 - _cw/2, which
                        // centres the card on the bottom side.
                        this[i].TranslationX = (Cards._ch - Cards._cw) / 2;
                        this[i].Size(Cards._cw, Cards._ch, x / 2 - Cards._ch / 2, x - Cards._ch);
                        break;
                }
        }

        public void Swap(DeckSpin to)
        {
            // Cards are paired by position, so to must hold at least as many cards as this deck.
            for(int i = 0; i < Count; i++)
            {
                this[i].Swap(to[i]);
            }
        }

    }
}
