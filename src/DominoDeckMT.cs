/*
 * Row of dominoes laid out in a RowLayout with no spacing. Each domino in the list is also a child
 * view at the same index, takes the deck's Back, active and back-active flags, and forwards its
 * state events to the deck's handler. Add and Insert wire a domino in and Remove unwires it. renum
 * then gives every domino its index and the shared card size. Extract moves selected dominoes into
 * another deck.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using Android.Content;
using mUtils;
using Android.Graphics;
using Android.Graphics.Drawables;
using static Android.Views.View;

namespace fenmevan
{	
	public class DominoDeckMT : Dominos,IComparable
	{
        public RowLayout sp;
		public int RowPos;

        /// <summary>
        /// Length of the leading run that shares the first TOP and whose BOTTOMs go HiddenRange +
        /// 1, + 2, and so on. Returns 0 when the deck is empty.
        /// </summary>
        public int checkstate()
        {
            int z = 0;
            int t = (Count > 0) ? this[0].TOP : -1;
            for (int i = 0; i < Count; i++)
            {
                if (this[i].BOTTOM != i + (Domino.HiddenRange + 1) || this[i].TOP != t)
                    break;
                z++;
            }
            return z;
        }

        public override void FromBytes(byte[] pref, byte[] source)
        {
            int _cp = mUtils.mBA.BOff(source, pref); if (_cp < 0) return;

            _cp += pref.Length;
            int _l = BitConverter.ToInt32(source, _cp);

            _cp += 4;
            for (int i = 0; i < _l; i++)
            {
                Domino d = new Domino(0,0);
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

        public DominoDeckMT()
		{        
            sp = new RowLayout(Card._Activity);
            sp.horizontalSpacing = 0;
            sp.verticalSpacing = 0;
        }

        #region overrides
        public void Add(Domino card)
		{
			base.Add(card);
            sp.AddView(card);

            card.Back = back;
            card.active = active;
            card.activeback = bactive;
			card.pd = this;
            card.stateupdated += card_stateupdated;
			
			renum();
		}

        /// <summary>
        /// The same index p is used for the list and the view, so their orders stay aligned; p = 0
        /// puts the domino first.
        /// </summary>
        public void Insert(Domino card, int p=0)
        {
            base.Insert(p, card);
            sp.AddView(card,p);

            card.Back = back;
            card.active = active;
            card.activeback = bactive;
            card.pd = this;
            card.stateupdated += card_stateupdated;
 
            renum();
        }

		/// <summary>
		/// Walks from the end so that removing an item never shifts one not yet visited. Moved
		/// dominoes are appended to desk in reverse of their order here.
		/// </summary>
		public void Extract(DominoDeckMT desk)
		{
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

        /// <summary>
        /// Here desk is a plain Dominos, so Insert is List.Insert: the domino enters the list only,
        /// with no view or event wiring. Inserting each one at 0 while walking backwards keeps the
        /// moved dominoes in their original order at the front.
        /// </summary>
        public void Extract(Dominos desk)
        {
            for (int i = Count - 1; i >= 0; i--)
                if (this[i].IsSelected)
                {
                    Domino c = this[i];
                    c.Deselect();
                    Remove(c, false);

                    c.stateupdated -= card_stateupdated;
                    desk.Insert(0, c);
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
			
            sp.RemoveView(card);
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
			if (!mslct)
				for (int i = 0; i < Count; i++)
					if (this[i].IsSelected) this[i].Deselect();

            card.Select();
		}

        public void Select05(Domino card)
        {
            if (!Contains(card)) return;
            if (!mslct)
                for (int i = 0; i < Count; i++)
                    if (this[i].IsSelected) this[i].Deselect();

            card.Select05();
        }

		public void Size(int x, int y)
		{
			if (x == 0) return;
			sp.SetWH(x, y);
			renum();
		}

	}

}
