/*
 * Builds and deals a shuffled set of domino tiles, each packed into one byte, and defines an
 * immutable argument holder for card actions at a screen point. Generate seeds the shared Random
 * through rr, lists every tile in the configured value ranges into a scratch list, then moves them
 * into this list in random order. The Get methods then take tiles out one at a time, either at
 * random or by matching a half, and wrap each byte in a Domino. Generate must run before Get,
 * because r stays null until rr sets it.
 */
using System;
using System.Collections.Generic;

namespace fenmevan
{
   public class DColGen: List<byte>
   {
      public Random r=null;
      public int rFrom=0, sFrom=0,
                  rTo=7, sTo=7,
                  Decs=1;
      public bool Back=false;
      /// <summary>
      /// Bottom fills bits 0-2, Top bits 3-5 and Back sets bit 7, so Top 3 with Bottom 5 gives
      /// 24+5=29, or 157 with Back; a Bottom above 7 spills into the Top bits.
      /// </summary>
      public byte ToByte(int Top, int Bottom)
      {
         return ((byte)(((byte)Bottom) + (((byte)Top) << 3) + (Back ? (1 << 7) : 0)));
      }
      public static int BottomFromByte(byte b)
      {
         return (b & 7);
      }
      public static int TopFromByte(byte b)
      {
         // The shift binds tighter than the and, so the mask is 56; for 29 this gives 24 >> 3 = 3.
         return (b & 7 << 3) >> 3;
      }

      public int type = 0;

      //Seed: trial version cycles seeds 1..5, otherwise the current time is used
      private void rr(bool regenarate=false)
      {
         // The seed is kept in the "rpos" setting, so a regenerate call reuses it and rebuilds the
         // previous deal.
         int s=mUtils.mSettings.LoadInt("rpos", 0);
         if (!regenarate)
         {
            if (mVersion.IsTrial && Data.ggd.No1 == 0)
            {
               s++;
               if (s > 5 || s < 1) s = 1;
            }
            else s = (int)DateTime.Now.Ticks;
            // A fresh seed is saved so a later regenerate can replay it; casting Ticks to int
            // keeps only its low 32 bits.
            Data.curgen = s;
            r = new Random(s);
            mUtils.mSettings.SaveInt("rpos", s);
         }
         else
         {
            Data.curgen = s;
            r = new Random(s);
         }
      }

      public void Generate(bool regenerate = false)
      {
         List<byte> lbt = new List<byte>();
         Clear();
         rr(regenerate);
         int ri;
         // Each pass of t adds one full set. Because ri rises with j, i starts at rFrom plus (j -
         // sFrom); with the defaults j runs 0..6 and i runs j..6, giving 28 tiles with each pair
         // once.
         for (int t = 0; t < Decs; t++)
         {
            ri = rFrom;
            for (int j = sFrom; j < sTo; j++)
            {
               for (int i = ri; i < rTo; i++)
               {
                  byte b = 0;
                  if (type==0)
                  {
                     // r.Next(0, 11) yields 0..10, so 6 of the 11 values put j on top. Any other
                     // type always puts i on top.
                     if (r.Next(0, 11) % 2 == 0)
                        b = ToByte(j, i);
                     else
                        b = ToByte(i, j);
                  }
                  else
                     b = ToByte(i, j);
                  lbt.Add(b);
               }
               ri++;
            }
         }
         // Drawing a random remaining entry shuffles the deal. Remove drops the first equal byte,
         // which with several decks is an identical copy, so the result is the same.
         while (lbt.Count > 0)
         {
            byte b = lbt[r.Next(0,lbt.Count)];
            lbt.Remove(b);
            Add(b);
         }
      }
      public Domino Get()
      {
         Domino dd = null;
         if (Count > 0)
         {
            // Returns null once the list is empty, and the drawn tile is removed so it cannot be
            // dealt twice.
            byte b = this[r.Next(0, Count)];
            dd = new Domino(b);
            Remove(b);
         }
         return dd;
      }

      public Domino GetBottom(int Bottom)
      {
         Domino dd = null;
         for (int j = 0; j < Count; j++)
         {
            // The first match from the front is taken and null means none. Only the face bits are
            // compared, so Back does not affect matching. Remove deletes index j, since no earlier
            // byte matched.
            if (BottomFromByte(this[j]) == Bottom)
            {
               dd = new Domino(this[j]);
               Remove(this[j]);
               return dd;
            }
         }
         return dd;
      }

      public Domino Get(int Top, int Bottom)
      {
         Domino dd = null;
         for (int j = 0; j < Count; j++)
         {
            int b = BottomFromByte(this[j]);
            int t = TopFromByte(this[j]);
            if (b == Bottom && t == Top)
            {
               dd = new Domino(this[j]);
               Remove(this[j]);
               return dd;
            }
         }
         return dd;
      }

      public Domino GetTop(int Top)
      {
         Domino dd = null;
         for (int j = 0; j < Count; j++)
         {
            if (TopFromByte(this[j]) == Top)
            {
               dd = new Domino(this[j]);
               Remove(this[j]);
               return dd;
            }
         }
         return dd;
      }
   }

   public class CardArgs
   {
      public CardArgs(CardAction t, Android.Graphics.Point p, object o = null)
      {
         Type = t;
         point = p;
         data = o;
      }

      public CardAction Type
      {
         get;
         private set;
      }

      public Android.Graphics.Point point { get; private set; }

      public object data { get; private set; }
   }
}
