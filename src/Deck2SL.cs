/*
 * Keeps a vertically scrolling column of cards: each Card is held both in the inherited list and
 * as a child view of the RowLayout inside the ScrollView, and every Add or Remove renumbers the
 * cards so posY matches the list index. The chkdalee family searches the column for a pair of
 * cards that match by Range or Suit under one of six rule variants, picked by Data.ggd.ca, and
 * reports positions through RET. FromBytes and FromString rebuild the column through Add, so
 * loaded cards get the same owner, flags and event hook as dealt ones.
 */
using System;
using Android.Content;
using Android.Views;
using mUtils;
using Android.Widget;
using Java.Nio;
using Android.Graphics;
using Android.Text;


namespace fenmevan
{
	public class Deck2SL : Cards
	{
		public RowLayout sp;
		public Android.Widget.ScrollView sw;
		public Deck2SL()
			: base()
		{
			sw = new Android.Widget.ScrollView(Card._Activity);
			sp = new RowLayout(Card._Activity);
			sp.CenterHorizontal = false;
			sw.AddView(sp);
		}
		// ------STATIC-------------------------------------------------
		public static double hh(double h)
		{
			// Gives a quarter of the height passed in, e.g. 200 becomes 50.
			return h / 4.0;
		}
		public void Add(Card card)
		{
			base.Add(card);
			card.pd = this;
			sp.AddView(card);
			card.Back = back;
			card.active = active;
			card.IsDropZone = dropzone;
			card.stateupdated += card_stateupdated;
			renum();
		}
		public bool chkdalee(out RET ret)
		{
			// Any ca value outside 1 to 6 falls back to chkdalee01.
			switch (Data.ggd.ca)
			{
				case 1:
					return chkdalee01(out ret);
				case 2:
					return chkdalee2(out ret);
				case 3:
					return chkdalee3(out ret);
				case 4:
					return chkdalee4(out ret);
				case 5:
					return chkdalee5(out ret);
				case 6:
					return chkdalee6(out ret);
			}
			return chkdalee01(out ret);
		}
		public bool chkdalee01(out RET ret)
		{
			ret.par = -1;//позиция списком всех
			ret.ret = -1;//позиция списком всех
			int i;
			// rr holds the Range of the best earlier card so far; starting at 0 means a match is
			// kept only when that card's Range is above 0, and the strict > keeps the first such
			// pair met while scanning from the end.
			int rr = 0;
			// Example: if card 3 matches card 2 of Range 4 and card 1 matches card 0 of Range 7,
			// the result is par 0, ret 1.
			for (i = Count - 1; i > 0; i--)
			{
				if (i - 1 >= 0)
				{
					if (this[i].Range == this[i - 1].Range || this[i].Suit == this[i - 1].Suit)
					{
						if (this[i - 1].Range > rr)
						{
							rr = this[i - 1].Range;
							ret.par = i - 1;
							ret.ret = i;
						}
					}
				}
				if (i - 3 >= 0)
				{
					if (this[i].Range == this[i - 3].Range || this[i].Suit == this[i - 3].Suit)
					{
						if (this[i - 3].Range > rr)
						{
							rr = this[i - 3].Range;
							ret.par = i - 3;
							ret.ret = i;
						}
					}
				}
			}
			return ret.ret != -1;
		}

		public bool chkdalee2(out RET ret)
		{
			ret.par = -1;
			ret.ret = -1;

			// Card i sits between the compared cards; the first i from the end whose neighbours
			// match returns at once with both fields set to i.
			for (int i = Count - 2; i > 0; i--)
			{
				if (this[i - 1].Range == this[i + 1].Range || this[i - 1].Suit == this[i + 1].Suit)
				{
					ret.par = i;
					ret.ret = i;
					return true;
				}
				if (i > 1)
				{
					if (this[i - 2].Suit == this[i + 1].Suit || this[i - 2].Range == this[i + 1].Range)
					{
						ret.par = i;
						ret.ret = i;
						return true;

					}
				}
				if (i < Count - 3)
				{
					if (this[i - 1].Suit == this[i + 2].Suit || this[i - 1].Range == this[i + 2].Range)
					{
						ret.par = i;
						ret.ret = i;
						return true;

					}
				}
			}
			return false;
		}
		public bool chkdalee3(out RET ret)
		{
			ret.par = -1;
			ret.ret = -1;

			for (int i = Count - 2; i > 0; i--)
			{
				if (this[i - 1].Range == this[i + 1].Range || this[i - 1].Suit == this[i + 1].Suit)
				{
					ret.par = i;
					ret.ret = i;
					return true;
				}
			}
			return false;
		}
		public bool chkdalee4(out RET ret)
		{
			ret.par = -1;//позиция списком всех
			ret.ret = -1;//позиция списком всех
			for (int i = Count - 1; i > 0; i--)
			{
				// Adjacent Ranges of the same parity match, e.g. 3 and 7 sum to 10; the later
				// card's index is returned.
				if ((this[i].Range + this[i - 1].Range) % 2 == 0)
				{
					ret.par = i;
					ret.ret = i;
					return true;
				}

			}
			return false;
		}
		public bool chkdalee5(out RET ret)
		{
			for (int i = Count - 1; i > 0; i--)
			{
				Card nc = this[i];
				// Both fields are set before the checks so a true return already carries i; each
				// card is compared with up to two neighbours on each side.
				ret.par = i;//позиция списком всех
				ret.ret = i;//позиция списком всех
				if (i > 0)
					if (this[i - 1].Suit == nc.Suit)
						return true;
				if (i > 0)
					if (this[i - 1].Range == nc.Range)
						return true;
				if (i > 1)
					if (this[i - 2].Suit == nc.Suit)
						return true;
				if (i > 1)
					if (this[i - 2].Range == nc.Range)
						return true;
				if (i + 1 < Count)
					if (this[i + 1].Suit == nc.Suit)
						return true;
				if (i + 1 < Count)
					if (this[i + 1].Range == nc.Range)
						return true;

				if (i + 2 < Count)
					if (this[i + 2].Suit == nc.Suit)
						return true;
				if (i + 2 < Count)
					if (this[i + 2].Range == nc.Range)
						return true;
			}
			ret.par = -1;//позиция списком всех
			ret.ret = -1;//позиция списком всех
			return false;
		}
		public bool chkdalee6(out RET ret)
		{
			ret.par = -1;//позиция списком всех
			ret.ret = -1;//позиция списком всех
			// Only the last card and the one three places before it are compared, so fewer than
			// four cards never match.
			int i = Count - 1;
			if (i >= 3)
			{
				if (this[i].Range == this[i - 3].Range || this[i].Suit == this[i - 3].Suit
					|| (this[i].Range >= 10 && this[i - 3].Range >= 10))
				{
					ret.par = i;
					ret.ret = i;
					return true;
				}

			}
			return false;
		}
		public override void clear(bool real = false)
		{
			// Removes from the end so each index stays valid while the list shrinks.
			while (base.Count > 0)
				Remove(this[base.Count - 1], real);
		}
		public void Deselect(Card card)
		{
			if (!Contains(card))
				return;
			card.Deselect();
		}
		public override void FromBytes(byte[] pref, byte[] source)
		{
			var pos = mBA.BOff(source, pref);
			if (pos >= 0)
			{
				pos += pref.Length;
				// After the prefix come a 4-byte count and that many 16-bit card codes, so a count
				// of 3 takes 10 bytes; BitConverter reads them in the platform's byte order.
				var len = BitConverter.ToInt32(source, pos);
				pos += 4;
				for (var i = 0; i < len; i++)
				{
					var cr = new Card((ushort)BitConverter.ToInt16(source, pos));
					// Codes whose Range is EmptyRange or -1 become empty cards before they are
					// added.
					if (cr.Range == Card.EmptyRange || cr.Range == -1)
						cr.MakeEmpty();
					Add(cr);
					pos += 2;
				}
			}
		}
		public void FromString(string s)
		{
			var c = new Card(0, 0);
			if (c.FromString(s))
				Add(c);
		}
		public void Remove(Card card, bool real = false)
		{
			base.Remove(card);
			card.stateupdated -= card_stateupdated;
			sp.RemoveView(card);
			renum();
		}
		public void Select(Card card)
		{
			if (!Contains(card))
				return;
			// Unless mslct is set, other selected cards are cleared first, so only one stays
			// selected.
			if (!mslct)
				foreach (Card c in this)
					if (c.IsSelected)
						c.Deselect();
			card.Select();
		}
		public void Size(int x, int y)
		{
			if (x == 0 || y == 0)
				return;
			sw.SetWH(x, y);
			sp.SetWH(x, -1);
			renum();
		}
		public void ToRight()
		{
			sw.FullScroll(FocusSearchDirection.Down);
		}
		private void renum()
		{
			for (int i = 0; i < Count; i++)
			{
				this[i].posY = i;
				this[i].Size(_cw, _ch, -1, -1);
			}
		}
		public struct RET
		{
			public int par;
			public int ret;
			/// <summary>
			/// The first argument goes to ret and the second to par.
			/// </summary>
			public RET(int i, int j)
			{
				ret = i;
				par = j;
			}
		}
	}
}
