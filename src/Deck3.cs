/*
 * Lays cards out as an overlapping horizontal fan inside a HorizontalScrollView, with only the
 * last card active and selectable. Cards live both in the inherited list and as child views of the
 * RelativeLayout; Add, Insert and Remove keep the two in step and call renum, which assigns posY
 * and each card's horizontal offset from the spare width computed in Size. Extract moves selected
 * cards into a Deck or Deck2 and turns the new top card face up, and chkdalee searches for a
 * matching pair the same way as chkdalee01 in Deck2SL.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using mUtils;
using System.Linq;
using Android.Graphics;
using Android.Util;
using Android.Runtime;


namespace fenmevan
{
	public class Deck3 : Cards
	{
		public Android.Widget.RelativeLayout sp;
		public Android.Widget.HorizontalScrollView sw;
		/// <summary>
		/// Returns the top card, or the layout itself when the deck is empty.
		/// </summary>
		public override Android.Views.View view { get { return Count > 0 ? this[this.Count - 1] : (View)sp; } }
		/// <summary>
		/// Width left over after one full card, shared out between the overlaps in renum.
		/// </summary>
		private double _ddx;
		public bool VisibleSelection { get { return visibleselection; } set { visibleselection = value; } }
		public Deck3()
			: base()
		{
			sw = new Android.Widget.HorizontalScrollView(Card._Activity);
			sp = new Android.Widget.RelativeLayout(Card._Activity);
			sw.AddView(sp);
			sw.Drag += Card_Drag;
		}
		// ------STATIC-------------------------------------------------
		public static double hh(double h)
		{
			// Four fifths of h, e.g. 200 becomes 160.
			return h / 5.0 * 4.0;
		}
		public void Add(Card card)
		{
			base.Add(card);
			card.pd = this;
			sp.AddView(card);
			card.Back = back;
			card.active = active;
			card.IsDropZone = dropzone;
			// Unsubscribing first keeps a card that already carries this handler from getting it
			// twice.
			card.stateupdated -= card_stateupdated;
			card.stateupdated += card_stateupdated;
			renum();
		}
		public void asort()
		{
			if (sort == ComparisonType.None)
				return;
			Sort();
			// Views are re-added in sorted order so the drawing order matches the list.
			sp.RemoveAllViews();
			for (int i = 0; i < Count; i++)
				sp.AddView(this[i]);
			renum();
		}
		public bool chkdalee(out RET ret)
		{
			ret.par = -1;//позиция списком всех
			ret.ret = -1;//позиция списком всех
			int i;
			int rr = 0;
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
		public override void clear(bool real = false)
		{
			while (base.Count > 0)
				Remove(this[base.Count - 1], real);
		}
		public override void Deselect()
		{
			for (int i = 0; i < base.Count; i++)
				if (base[i].IsSelected)
					base[i].Deselect();

		}
		public void Deselect(Card card)
		{
			if (!Contains(card))
				return;
			card.Deselect();
		}
		public void Extract(Deck2 desk, Card cc = null)
		{
			// Walking backwards lets removals happen without skipping cards; each selected card is
			// inserted at 0, or at one fixed index after cc, so their order is kept.
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].IsSelected)
				{
					Card c = this[i];
					c.Deselect();
					Remove(c, false);
					c.stateupdated -= card_stateupdated;
					if (cc == null)
						desk.Insert(c, 0);
					else //добавление по правилу 3х СН
						desk.Insert(c, cc.posY + 1);
				}
			}
			// The card left on top is turned face up.
			if (Count >= 1 && this[Count - 1].Back)
				this[Count - 1].Back = false;

		}
		public void Extract(Deck desk, Card cc = null)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].IsSelected)
				{
					Card c = this[i];
					c.Deselect();
					Remove(c, false);
					c.stateupdated -= card_stateupdated;
					if (cc == null)
						desk.Insert(c, 0);
					else //добавление по правилу 3х СН
						desk.Insert(c, cc.posY + 1);
				}
			}
			if (Count >= 1 && this[Count - 1].Back)
				this[Count - 1].Back = false;

		}
		public override void FromBytes(byte[] pref, byte[] source)
		{
			var pos = mBA.BOff(source, pref);
			if (pos >= 0)
			{
				pos += pref.Length;
				var len = BitConverter.ToInt32(source, pos);
				pos += 4;
				for (var i = 0; i < len; i++)
				{
					Add(new Card((ushort)BitConverter.ToInt16(source, pos)));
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
		public void Insert(Card card, int pos = 0)
		{
			base.Insert(pos, card);
			card.pd = this;
			sp.AddView(card, pos);
			card.Back = back;
			card.active = active;
			card.IsDropZone = dropzone;
			card.stateupdated -= card_stateupdated;
			card.stateupdated += card_stateupdated;
			renum();
		}
		public void Remove(Card card, bool real = false)
		{
			base.Remove(card);
			card.pd = null;
			card.stateupdated -= card_stateupdated;
			sp.RemoveView(card);
			
			if (real)
				card.Clear();
			renum();
		}
		public override void Select()
		{
			for (int i = 0; i < base.Count; i++)
				if (!base[i].IsSelected)
					base[i].Select();
		}
		public void Select(Card card)
		{
			if (!Contains(card))
				return;
			// Only the top card can be selected; posY comes from renum.
			if (card.posY != Count - 1)
				return;
			if (!mslct)
				foreach (Card c in this)
					if (c.IsSelected)
						c.Deselect();
			card.Select();
		}
		public void Select05(Card card)
		{
			if (!Contains(card))
				return;
			if (card.posY != Count - 1)
				return;
			if (!mslct)
				foreach (Card c in this)
					if (c.IsSelected)
						c.Deselect();
			card.Select05();
		}
		public void Size(int x, int y)
		{
			if (x <= 0)
				return;
			// -2 is WRAP_CONTENT, so the inner layout grows with the fan and can scroll.
			var w = new Android.Widget.FrameLayout.LayoutParams(-2, -2);
			sp.LayoutParameters = w;
			sw.SetWH(x, y);
			_ddx = (x - _cw) >= 0 ? (x - _cw) : 0;
			renum();

		}
		private void renum()
		{
			int cwID = _cw;
			int dx = 0;
			int shft = 3;
			if (_ddx > 0 & Count > 1)
			{
				// Example: x 400 and _cw 100 give _ddx 300; with 4 cards shft is 100, which
				// reaches the card width, so each card moves on by 50, giving offsets 0, 50, 100,
				// 150.
				shft = (int)(_ddx / (Count - 1));
				if (shft < 3)
					shft = 3;

			}
			for (int i = 0; i < Count; i++)
			{
				this[i].posY = i;
				cwID = _cw;
				if (i > 0)
				{
					if (this[i - 1].Back)
						dx += (shft >= cwID) ? cwID / 2 : shft;
					else
						dx += (shft >= cwID) ? cwID / 2 : shft;
				}
				// Only the last card takes input.
				this[i].active = i == Count - 1;
				this[i].Size(_cw, _ch, dx, 0);
			}
		}
		public struct RET
		{
			public int par;
			public int ret;
			public RET(int i, int j)
			{
				// As in Deck2SL, the first argument goes to ret and the second to par.
				ret = i;
				par = j;
			}
		}
	}
}
