/*
 * Holds twelve dominoes drawn inside an Android RelativeLayout. The constructor adds them
 * face-hidden, and Size places them in a square grid, turning some by 270 degrees. FromBytes
 * overwrites their faces from a byte stream. Remove and clear detach each domino from the layout
 * and from its state event.
 */
using mUtils;
using System;
using System.Collections.Generic;
namespace fenmevan
{
   public class NobelDeck:Dominos
   {
      public Android.Widget.RelativeLayout sp;

      //Restore Deck From Bytes Stream
      public override void FromBytes(Byte[] pref, Byte[] source)
      {
         // Nothing is restored unless BOff gives a non-negative offset; a 4-byte count follows the
         // prefix.
         int OS = mBA.BOff(source, pref);
         if (OS >= 0)
         {
            OS += pref.Length;
            int c = BitConverter.ToInt32(source, OS);
            // The stored count must equal the current deck size. Each domino is then read from one
            // byte after the count, and only its faces are copied into the existing domino.
            if (c == Count)
            {
               OS += 4;
               for (int i = 0; i < c; i++)
               {
                  Domino dd = new Domino(0, 0);
                  dd.FromByte(source[OS + i]);
                  this[i].set(dd.TOP, dd.BOTTOM);
               }
            }
         }
      }

      public NobelDeck():base()
      {
         sp = new Android.Widget.RelativeLayout(Card._Activity);

         //First 12 is main cards
         for (int i = 0; i < 12; i++)
         {
            Addd(new Domino(Domino.HiddenRange, Domino.HiddenRange));
         }
      }
      void Addd(Domino card)
      {
         Add(card); card.pd=this;
         card.posY = Count - 1;
         // The domino gets -1, -1 as its position until Size assigns a slot.
         card.Size(_cw, _ch, -1, -1);
         
         sp.AddView(card);
         card.active = true;
         card.activeback = true;
         card.stateupdated += card_stateupdated;
      }

      public override void clear(bool real=false)
      {
         while (Count > 0)
         {
            // Takes from the end so the index stays valid; real also calls Clear on each domino.
            Remove(this[Count - 1],real);
         }
      }

      public void Remove(Domino card, bool real=false)
      {
         base.Remove(card);
         card.pd = null;
         card.stateupdated -= card_stateupdated;
         sp.RemoveView(card);
         if (real)
            card.Clear();
      }

      //For HD Select
      public void Select(Domino c)
      {
         // Selects c and every domino after it, and deselects those before it; if c is absent, all
         // are deselected.
         bool b = false;
         for (int i = 0; i < Count; i++)
         {
            if (!b && this[i].Equals(c))
            {
               b = true;
            }
            this[i].IsSelected = b;
         }
      }

      //Simple Toggle Deselect Card
      public void Deselect(Domino card)
      {
         if (!Contains(card)) return;
         card.Deselect();
      }

      //Resize and Reposition
      public void Size(int x)
      {
         if (x == 0) return;
         sp.SetWH(x, x);
         // Height starts at x/3 and width is derived from it. Width then shrinks until six widths
         // fit in x, and height is recomputed from that width.
         Dominos._ch = x / 3;
         Dominos._cw = Domino.wh(Dominos._ch);
         for (; Dominos._cw * 6 > x; )
            Dominos._cw--;
         Dominos._ch = Domino.hw(Dominos._cw);

         Data.cw = Dominos._cw;
         Data.ch = Dominos._ch;

         // Each of the three arrays has one entry for each of the 12 slots, indexed by deck
         // position: xy and rect are the offset arguments to Domino.Size, and rot is the rotation.
         int[] xy = new int[12]
            {
               Dominos._cw,            2*Dominos._cw,     Dominos._cw+Dominos._ch, Dominos._ch+2*Dominos._cw, 0,            Dominos._cw,
               2*Dominos._ch+Dominos._cw, Dominos._ch,    Dominos._cw+Dominos._ch, 0,                         Dominos._ch+Dominos._ch, Dominos._ch
            },
            rect = new int[12]
            {
               0,0,
               Dominos._cw, Dominos._cw,
               Dominos._ch, Dominos._ch,
               Dominos._cw+Dominos._cw, Dominos._ch+Dominos._cw,
               Dominos._ch+Dominos._cw, Dominos._ch+Dominos._ch,
               Dominos._ch+Dominos._cw+Dominos._cw, Dominos._ch+Dominos._ch+Dominos._cw
            },
            rot = new int[12] { 0, 270, 0, 270, 0, 270, 0, 0, 270, 270, 0, 270 };
         for (int i = 0; i < Count; i++)
         {
            this[i].Size(_cw, _ch, xy[i], rect[i]);
            if (rot[i] == 0)
            {
               this[i].Shadow = 0;
               this[i].Rotation = rot[i];
            }
            else
            {
               this[i].Shadow = 1;
               this[i].Rotation = rot[i];
               // A turned view is shifted by half the width–height difference, so it fills its
               // unturned slot; with _cw 20 and _ch 40 it moves 10 right and 10 up.
               this[i].TranslationX = (_ch - _cw) / 2;
               this[i].TranslationY = (_cw - _ch) / 2;
            }
         }
      }
   }
}
