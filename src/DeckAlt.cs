/*
 * Places cards in a fixed grid of cols columns inside a RelativeLayout, filling each row left to
 * right. Size centres the grid in the given area and publishes the card size to Data, then renum
 * gives every card its index, row, column and position. DeckArgs carries a card, an action, a
 * point and two extra objects, set once at construction.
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
	public class DeckAlt : Cards
	{
		public Android.Widget.RelativeLayout sw;
		public int RowPos;
		public int rows;
		public int cols;
		public DeckAlt()
			: base()
		{
			sw = new Android.Widget.RelativeLayout(Card._Activity);
		}
		// ------STATIC-------------------------------------------------
		public static double hh(double h)
		{
			// Full height, unlike the fractions used by Deck2SL and Deck3.
			return h;
		}
		public void Add(Card card)
		{
			base.Add(card);
			// Every card in the grid is active, whatever the deck's own flag.
			card.active = true;
			card.pd = this;
			card.IsDropZone = DropZone;
			sw.AddView(card);
			card.stateupdated += card_stateupdated;
			renum();
		}
		public override void clear(bool real = false)
		{
			while (base.Count > 0)
				Remove(this[base.Count - 1], real);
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
		public void Remove(Card card, bool real = false)
		{
			base.Remove(card);
			card.stateupdated -= card_stateupdated;
			sw.RemoveView(card);
			if (real)
				card.Clear();
			renum();
		}
		public void Select(Card card)
		{
			if (!Contains(card))
				return;
			card.Select();
		}
		public void Select05(Card card)
		{
			if (!Contains(card))
				return;
			card.Select05();
		}
		public void Size(int w, int h)
		{
			// Without rows and columns no grid can be laid out, so nothing changes.
			if (rows == 0 || cols == 0)
				return;
			// Each cell takes two extra pixels; with cols 4, _cw 100 and w 500 the grid is 408
			// wide and starts at x 46.
			sw.SetWH((_cw + 2) * cols, (_ch + 2) * rows);
			sw.SetXY((w - (_cw + 2) * cols) / 2, (h - (_ch + 2) * rows) / 2);
			Data.cw = _cw;
			Data.ch = _ch;
			renum();
		}
		private void renum()
		{
			int lrow = 0;
			int lcol = 0;
			for (int i = 0; i < Count; i++)
			{
				this[i].posY = i;
				this[i].row = lrow;
				this[i].col = lcol;
				// Card 5 with cols 4 lands at row 1, col 1, position (_cw, _ch).
				this[i].Set(_cw, _ch, lcol * _cw, lrow * _ch);
				lcol++;
				if (lcol >= cols)
				{
					lcol = 0;
					lrow++;
				}
			}
		}
	}
	public class DeckArgs
	{
		public CardAction Action { get; private set; }
		public Card Card { get; private set; }
		public object obj { get; private set; }
		public object obj2 { get; private set; }
		public Android.Graphics.Point point { get; private set; }
		public DeckArgs(Card t, CardAction a, Android.Graphics.Point p, object o, object o2 = null)
		{
			Card = t;
			Action = a;
			point = p;
			obj = o;
			obj2 = o2;
		}
	}
}
