using System;
using System.Collections.Generic;

namespace fenmevan
{
	// the shuffled card generator: one byte a card, read back by Card(byte)
	public class CColGen : List<byte>
	{
		public Random r = null;
		public int[] suits = null;	// suit of each pack part, negative: left out; null: 0..3
		public int[] ranges = null;	// ranges[k] > 0: range k is in the pack, Card.Joker: two jokers a deck (suit 0 red, suit 2 black); null: 1..13
		public int Decs = 1;
		public int From = 1;		// 0: range 0 cards (the gaps) are dealt too
		public bool Back = false;

		public CColGen() : base()
		{
		}

		public byte ToByte(int suit, int range)
		{
			return (byte)((range & 15) + ((suit & 7) << 4) + (Back ? 128 : 0));
		}

		public static int RangeFromByte(byte b)
		{
			return b & 15;
		}

		public static int SuitFromByte(byte b)
		{
			return (b & 112) >> 4;
		}

		//Seed: trial version cycles seeds 1..5, otherwise the current time is used
		public void rr(bool regenarate = false)
		{
			int s = mUtils.mSettings.LoadInt("rpos", 0);
			if (!regenarate)
			{
				if (mVersion.IsTrial && Data.ggd.No1 == 0)
				{
					s++;
					if (s > 5 || s < 1) s = 1;
				}
				else s = (int)DateTime.Now.Ticks;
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

		List<byte> OneDeck()
		{
			List<byte> l = new List<byte>();
			int[] ss = suits ?? new int[] { 0, 1, 2, 3 };
			bool joker = false;
			for (int j = 0; j < ss.Length; j++)
			{
				if (ss[j] < 0) continue;
				if (From == 0)
					l.Add(ToByte(ss[j], 0));
				if (ranges == null)
				{
					for (int k = 1; k <= 13; k++)
						l.Add(ToByte(ss[j], k));
					continue;
				}
				for (int k = 1; k < ranges.Length; k++)
				{
					if (ranges[k] == Card.Joker) joker = true;
					else if (ranges[k] > 0 && k < Card.Joker) l.Add(ToByte(ss[j], k));
				}
			}
			if (ranges != null && ranges.Length > 0 && ranges[0] == Card.Joker) joker = true;
			if (joker)
			{
				l.Add(ToByte(0, Card.Joker));
				l.Add(ToByte(2, Card.Joker));
			}
			return l;
		}

		void Shuffled(List<byte> lbt)
		{
			while (lbt.Count > 0)
			{
				int i = r.Next(0, lbt.Count);
				Add(lbt[i]);
				lbt.RemoveAt(i);
			}
		}

		public void Generate(bool regenerate = false)
		{
			Clear();
			rr(regenerate);
			List<byte> lbt = new List<byte>();
			for (int t = 0; t < Decs; t++)
				lbt.AddRange(OneDeck());
			Shuffled(lbt);
		}

		// one more shuffled deck into what is left
		public void NextDeck()
		{
			if (r == null) rr(true);
			Shuffled(OneDeck());
		}

		Card Take(int i)
		{
			Card c = new Card(this[i]);
			RemoveAt(i);
			return c;
		}

		public Card Get()
		{
			if (Count == 0) return null;
			return Take(r.Next(0, Count));
		}

		public Card Get(int suit, int range)
		{
			for (int i = 0; i < Count; i++)
				if (SuitFromByte(this[i]) == suit && RangeFromByte(this[i]) == range)
					return Take(i);
			return null;
		}

		public Card GetRange(int range)
		{
			for (int i = 0; i < Count; i++)
				if (RangeFromByte(this[i]) == range)
					return Take(i);
			return null;
		}

		public Card GetSuit(int suit)
		{
			for (int i = 0; i < Count; i++)
				if (SuitFromByte(this[i]) == suit)
					return Take(i);
			return null;
		}
	}
}
