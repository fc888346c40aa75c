/*
 * Keeps a column of dominoes in a list that mirrors a scrollable view, where every card in the
 * list is also a child of the RelativeLayout sp inside the ScrollView sw. Add, Insert, Remove and
 * Extract change the list and the layout together and hook or unhook card_stateupdated. Each of
 * them ends with renum, which stacks the cards from top to bottom and sizes sp.
 * IsSimpleMoveEnabled compares the viewport height set by Size with the stacked height that renum
 * records.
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
	
	public class DominoDeck2 : Dominos
	{
    
		public RelativeLayout sp;        
		public ScrollView sw;
        
		int Width;
		int Height;

        /// <summary>
        /// Stacked content height from the last renum, or one card cell when the deck is empty.
        /// </summary>
        int sHeight;

        public void FromString(string s)
        {
            Domino d = new Domino(0, 0);

            if (d.FromString(s))
                Add(d);
        }
        /// <summary>
        /// Finds pref inside source and reads the 4-byte count just after it, then one byte per
        /// domino, and returns with no change when pref is absent. For example, pref at offset 10
        /// with length 3 puts the count at 13 and the first domino byte at 17.
        /// </summary>
        public override void FromBytes(byte[] pref, byte[] source)
        {
            int _cp = mUtils.mBA.BOff(source, pref); if (_cp < 0) return;

            _cp += pref.Length;
            int _l = BitConverter.ToInt32(source, _cp);

            _cp += 4;
            for (int i = 0; i < _l; i++)
            {
                Add(new Domino(source[_cp + i]));
            }

        }

        public void Insert(Domino card, int pos = 0)
        {
            base.Insert(pos, card);

            card.pd = this;
            // The view goes in at the same index as the list entry, so the layout children stay in
            // list order.
            sp.AddView(card, pos);
            card.active = active;
            card.activeback = bactive;
            card.IsDropZone = (DropZone);
            card.stateupdated += new Domino.StateUpdatedHandler(card_stateupdated);
            renum();
        }

        public DominoDeck2()
		{       
			sw = new ScrollView(Card._Activity);
			sp = new RelativeLayout(Card._Activity);
			sw.AddView(sp);

			sp.Click += Sw_Click;
			sw.Drag += new EventHandler<View.DragEventArgs>(Card_Drag);


		}

		private void Sw_Click(object sender, EventArgs e)
		{
			// Clicks on the panel raise none_event only when the deck holds no cards.
			if (Count == 0)
				none_event(sender, e);
		}

		

		#region overrides
		public void Add(Domino card)
		{
			base.Add(card);
			card.pd = this;
			sp.AddView(card);
			card.active = active;
            card.activeback = bactive;
			card.IsDropZone = (DropZone);
			
			card.stateupdated	+= card_stateupdated;

			renum();
		}

		public bool Extract(DominoDeck2 desk, Domino cc = null)
		{
			bool ret = false;
			
			// Walks backward so that removing a card does not shift the cards still to be checked.
			// With cc null each card goes in at 0, and with cc each lands at cc.posY+1, which
			// inserting after cc does not move, so in both cases the moved cards keep their order
			// in desk.
			for (int i = Count-1; i>=0; i--)
				if (this[i].IsSelected)
				{
					Domino c = this[i];
					c.Deselect();
					sp.RemoveView(c);
					base.Remove(c);

					c.pd = null;

                    c.stateupdated -= card_stateupdated;
                    if (cc == null)
                        desk.Insert(c, 0);
                    else desk.Insert(c, cc.posY+1);
				}

			renum();
			// After the move, a face-down card left last is turned face up and the method returns
			// true.
			if (Count >= 1 && this[Count-1].Back)
			{
				this[Count-1].Back = false;
				ret = true;
			}	
			
			return ret;
		}

		public override void clear(bool real = false)
		{
			while (Count > 0)
				Remove(this[Count - 1],real);
		}

		//	remove the card
		
		public void Remove(Domino card, bool real = false)
		{
			sp.RemoveView(card);
			base.Remove(card);
			
			if (real) card.Clear();			
			card.pd = null;
			card.stateupdated	-= card_stateupdated;
			
			renum();
		}

		public void Select(Domino c)
		{			
			bool stch = false;

            // Selects c and every card after it and clears the ones before it; if c is absent, no
            // card stays selected.
            for (int i = 0; i < Count; i++)
			{
                if (!stch && this[i].Equals(c))
                    stch = true;

                this[i].IsSelected = stch;
			}
		}

		#endregion

		
		//	replave all cards to actual position
		
		public void renum()
		{
			// Cards are placed at vertical steps of max(_ch,16)+1. For example, _ch of 40 with
			// three cards gives tops of 0, 41 and 82 and a panel height of 123, while _ch of 10
			// gives a step of 17.
			int w = _ch;
			int i = 0, curH = 0;
            int mh = (w>16)?w:16;

			for (i = 0; i < Count; i++)
			{
				this[i].posY = i;

				int fH = this[i].Height;
				
				if (i > 0) curH += (mh+1);
				
                if (double.IsNaN(fH)) return;
				
				this[i].Size(_cw, _ch, 0, curH);
                this[i].SetZ(i);
			}
			
			curH += (mh+1);

			if (Count == 0)
			{
				sp.SetWH(_cw, _ch);
				sHeight = _ch;
				return;
			}
			
			sp.SetWH(_cw,curH);
			sHeight = curH;
		}

		//	select only one card
		
		public void SelectOne(Domino card)
		{
			if (!Contains(card)) return;
			// Unless mslct is set, other selected cards are cleared first, so only this card stays
			// selected.
			if (!mslct)
				for (int i = 0; i < Count; i++)
                {
                    if (this[i].IsSelected)
                        this[i].Deselect();
                }

            card.Select();
		}

		public void Select05(Domino card)
		{
			if (!Contains(card)) return;
			if (!mslct)
				for (int i = 0; i < Count; i++)
                {
                    if (this[i].IsSelected)
                        this[i].Deselect();
                }

            card.Select05();
		}

        public struct RET
        {
            public int ret, par;
            public RET(int i, int j)
            {
                ret = i;
                par = j;
            }
        }

        /// <summary>
        /// Pairs each card, from the last down to index 1, with the cards 1 and 3 places earlier
        /// when their BOTTOM or TOP values match. It keeps the pair whose earlier card has the
        /// largest BOTTOM. Because mx starts at 0 and the test is strict, a BOTTOM of 0 never
        /// counts, and on a tie the pair nearest the end wins. ret is the later index and par the
        /// earlier one.
        /// </summary>
        public bool chkdalee(out RET ret)
        {
            RET lv;

            lv.par = -1;
            lv.ret = -1;

            int i;

            int mx = 0;

            for (i = Count - 1; i > 0; i--)
            {

                if (i - 1 >= 0)
                    if (this[i].BOTTOM == this[i - 1].BOTTOM || this[i].TOP == this[i - 1].TOP)
                    {
                        if (this[i - 1].BOTTOM > mx)
                        {
                            mx = this[i - 1].BOTTOM;
                            lv.par = i - 1;
                            lv.ret = i;
                        }
                    }
                if (i - 3 >= 0)
                    if (this[i].BOTTOM == this[i - 3].BOTTOM || this[i].TOP == this[i - 3].TOP)
                    {
                        if (this[i - 3].BOTTOM > mx)
                        {
                            mx = this[i - 3].BOTTOM;
                            lv.par = i - 3;
                            lv.ret = i;
                        }
                    }



            }

            ret = lv;
            return lv.ret != -1;

        }

		public void Deselect(Domino card)
		{
			if (!Contains(card)) return;
	     
            card.Deselect();
		}

        public override bool IsSimpleMoveEnabled
        {
            get
            {
                // Returns false when the viewport is shorter than the stacked cards, that is, when
                // the content must scroll.
                if (Height<sHeight) return false;

                return true;
            }
        }

		public void Size(int x, int y)
		{
			if (double.IsNaN(x) || double.IsNaN(y)) return;
			// Zero sizes are ignored, so Width, Height and the layout keep their last values.
			if (x == 0 || y == 0) return;
			sw.SetWH(x, y);
			
			Width = x; Height = y;

            renum();
		}

	}

}
