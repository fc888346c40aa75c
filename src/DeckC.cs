/*
 * Holds a single stacked pile where every card sits at the same spot in a RelativeLayout, and
 * shows a BaseStack placeholder with a text label while the pile is empty. Add, Insert, Remove,
 * clear and Size all end by calling State, so the placeholder appears or goes as the count crosses
 * zero. Extract moves the selected cards into a Deck, Deck2 or Deck3, appending them or inserting
 * them at a given position.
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
	public class DeckC : Cards
	{
		public bool IsStack;
		public Android.Widget.RelativeLayout sw;
		/// <summary>
		/// Placeholder shown only while the pile is empty.
		/// </summary>
		private BaseStack B_Stack;
		public override View view { get { return sw; } }
		public DeckC()
			: base()
		{
			sw = new Android.Widget.RelativeLayout(Card._Activity);
			B_Stack = new BaseStack(Card._Activity);
			sw.Drag += Card_Drag;
			B_Stack.Click += none_event;
			// Called once here so a new empty pile already shows its placeholder.
			State();
		}
		public void Add(Card card)
		{
			base.Add(card);
			card.pd = this;
			sw.AddView(card);
			card.Back = back;
			card.active = active;
			card.IsDropZone = DropZone;
			card.stateupdated += card_stateupdated;
			renum();
			State();

		}
		public override void clear(bool real = false)
		{
			while (base.Count > 0)
				Remove(this[base.Count - 1], real);
			State();
		}
		public override void Deselect()
		{
			if (!mslct)
				foreach (Card c in this)
					if (c.IsSelected)
						c.Deselect();
		}
		public void Extract(Deck desk, int pos = -1)
		{
			// With pos -1 each card is appended, so several selected cards arrive in reverse
			// order; with a fixed pos, inserting at the same index keeps their order.
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].IsSelected)
				{
					Card c = this[i];
					c.Deselect();
					Remove(c, false);
					c.stateupdated -= card_stateupdated;
					if (pos == -1)
						desk.Add(c);
					else
						desk.Insert(c, pos);
				}
			}
		}
		public void Extract(Deck2 desk, int pos = -1)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].IsSelected)
				{
					Card c = this[i];
					c.Deselect();
					Remove(c, false);
					c.stateupdated -= card_stateupdated;
					if (pos == -1)
						desk.Add(c);
					else
						desk.Insert(c, pos);
				}
			}

		}
		public void Extract(Deck3 desk, int pos = -1)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].IsSelected)
				{
					Card c = this[i];
					c.Deselect();
					Remove(c, false);
					c.stateupdated -= card_stateupdated;
					if (pos == -1)
						desk.Add(c);
					else
						desk.Insert(c, pos);
				}
			}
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
			sw.AddView(card, pos);
			card.Back = back;
			card.active = active;
			card.IsDropZone = DropZone;
			card.stateupdated += card_stateupdated;
			renum();
			State();

		}
		public void Remove(Card card, bool real = false)
		{
			base.Remove(card);
			sw.RemoveView(card);
			card.pd = null;
			if (real)
				card.Clear();
			card.stateupdated -= card_stateupdated;
			renum();
			State();

		}
		public void Select(Card card)
		{
			if (!Contains(card))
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
			if (!mslct)
				foreach (Card c in this)
					if (c.IsSelected)
						c.Deselect();
			card.Select05();
		}
		public void Size()
		{
			if (_cw <= 0)
				return;
			// The container is one pixel larger than a card each way.
			sw.SetWH(_cw + 1, _ch + 1);
			B_Stack.Set(_cw, _ch);
			renum();
			State();
		}
		public void State()
		{
			if (Count == 0)
			{
				// Android lets a view have only one parent, so the placeholder is added only when
				// not already attached.
				if (sw != B_Stack.Parent)
					sw.AddView(B_Stack);
				B_Stack.Set(_cw, _ch);
				// Label choice: = when FreeCell is positive; otherwise, for a non-stack pile,
				// empty under Spider or AnyOnFoundation 1, else the base card's number or Range
				// text, with ; when basecard is 0; for a stack pile the redeal2 count, ∞ above
				// 100, or < when redeal2 is 0 or less.
				if (FreeCell > 0)
				{
					B_Stack.Text = "=";
				}
				else
					if (!IsStack)
				{
					if (Data.ggd.Spider > 0 || Data.ggd.AnyOnFoundation == 1)
						B_Stack.Text = "";
					else
						if (Card.IsSSpanish || Card.GetSCardType() == CardType.hanafuda)
						B_Stack.Text = Data.ggd.basecard == 0 ? ";" : Data.ggd.basecard.ToString();
					else
						B_Stack.Text = Data.ggd.basecard == 0 ? ";" : Card.getRange(Data.ggd.basecard);
				}
				else
					B_Stack.Text = Data.redeal2 > 0 ? (Data.redeal2 > 100 ? "∞" : Data.redeal2.ToString()) : "<";
			}
			else
			{
				if (sw == B_Stack.Parent)
					sw.RemoveView(B_Stack);
			}
		}
		private void renum()
		{
			for (int i = 0; i < Count; i++)
			{
				this[i].posY = i;
				// Every card gets offset 0, so the cards overlap and the last child view is drawn
				// on top.
				this[i].Set(_cw, _ch, 0, -1);
			}
		}
	}
}
