/*
 * Holds dominoes in a list mirrored by the children of the RelativeLayout cnv, with no scrolling
 * or stacking. Add and Remove keep the list, the layout and the card_stateupdated subscription in
 * step. renum only renumbers posY and passes the cell size _cw by _ch to each card's Set.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using Android.Content;
using mUtils;
using Android.Graphics;

namespace fenmevan
{
	
	public class DominoDeckH : Dominos
	{
    
		public RelativeLayout cnv;        
		public int index;

        /// <summary>
        /// Reads the same layout as DominoDeck2.FromBytes: pref, a 4-byte count, then one byte per
        /// domino, decoded through FromByte.
        /// </summary>
        public override void FromBytes(byte[] pref, byte[] source)
        {
            int _cp = mUtils.mBA.BOff(source, pref); if (_cp < 0) return;

            _cp += pref.Length;
            int _l = BitConverter.ToInt32(source, _cp);

            _cp += 4;
            for (int i = 0; i < _l; i++)
            {
                Domino d = new Domino(0, 0);
                d.FromByte(source[_cp + i]);
                Add(d);
            }

        }
        public void FromString(string s)
        {
            Domino d = new Domino(0, 0);

            if (d.FromString(s))
                Add(d);
        }

        public DominoDeckH()
		{       
			cnv = new RelativeLayout(Card._Activity);
		}

		#region overrides
		public void Add(Domino card)
		{
			base.Add(card);
			card.pd = this;

			card.active = active;
            card.activeback = bactive;
			card.IsDropZone = (dropzone);
			cnv.AddView(card);
			
			card.stateupdated	+= card_stateupdated;

			renum();
		}

		public void Extract(DominoDeckH desk)
		{
			// Walks backward so that removals do not shift unchecked cards; since each moved card
			// is appended to desk, the selection arrives there in reverse order.
			for (int i = Count-1; i>=0; i--)
				if (this[i].IsSelected)
				{
					Domino c = this[i];
					c.Deselect();
					Remove(c,false);
					
					c.stateupdated	-= card_stateupdated;
					desk.Add(c);
				}
		}

		public override void clear(bool real = false)
		{
			while (Count > 0)
				Remove(this[Count - 1],real);
		}

		//	remove the card
		
		public void Remove(Domino card, bool real = false)
		{
			base.Remove(card);
			
			card.stateupdated	-= card_stateupdated;
			
			cnv.RemoveView(card);
			// When real is set, the card is also cleared after it leaves the layout.
			if (real) card.Clear();
			renum();
		}

		#endregion

		
		//	replave all cards to actual position
		
		private void renum()
		{
			for (int i = 0; i < Count; i++)
			{
				this[i].posY = i;
				this[i].Set(_cw,_ch);
			}
		}

		public void Select(Domino card)
		{
			if (!Contains(card)) return;
			// Unless mslct is set, other selected cards are deselected first.
			if (!mslct)
				for (int i = 0; i < Count; i++)
					if (this[i].IsSelected) this[i].Deselect();

            card.Select();
		}

		public void Size(int x, int y)
		{
			if (x == 0) return;
			cnv.SetWH(x, y);
			renum();
		}

	}

}
