/*
 * Base list of dominoes shared by the deck views. It holds the settings that rules read (build
 * direction, sort, sequence check, slots), the static card size, and flags whose setters push onto
 * every domino. Domino state events and drag-and-drop on the deck become DominosArgs raised
 * through cHandler. It also offers selection helpers, queries on TOP and BOTTOM values, sequence
 * tests that reorder the list, a comparison between two decks, and saving to text or a byte stream
 * that the FromBytes methods read back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace fenmevan
{   
	public class Dominos : List<Domino>, IComparable
	{       
		
        public Ranges Build = Ranges.Up;

        public int TargetBase = -1;
        public DominoComparisonType sort;
        public int dsort;
        public int Storage = 200;
        public SequenceChk SEQ = SequenceChk.Any;

        //  slots
        public int U0, U1, U2;
        public int FreeCell;
        public string Text = "";
        public DeckType Type;
        public Special Spec;
        public int Adder = 0;
        public int NoBuild = 0;
        static public int __ch = 0;
        static public int __cw = 0;

        /// <summary>
        /// Shared by all decks; a negative value is ignored and the old one kept. renum in the
        /// derived decks sizes every domino with these.
        /// </summary>
        static public int _cw
        {
            get { return __cw; }
            set
            {
                if (value < 0) return;
                __cw = value;
            }
        }

        static public int _ch
        {
            get { return __ch; }
            set
            {
                if (value < 0) return;
                __ch = value;
            }
        }

        protected bool disabled;
        public bool Disabled
        {
            get { return disabled; }
            set { disabled = value; }
        }

        protected bool visibleselection;

        public delegate void DominoHandler(object sender, DominosArgs e);
		public event DominoHandler cHandler = (a, b) => { };

        public virtual View view { get { return null; } }

        protected bool onecard;
        public virtual bool OneCard
        {
            get { return onecard; }
            set { onecard = value; }
        }

        /// <summary>
        /// Setting the flag pushes it to every domino now in the deck. Some derived Add methods
        /// copy it to dominoes added later.
        /// </summary>
        protected bool back;
        public virtual bool Back
        {
            get { return back; }
            set
            {
                back = value;
                for (int i = 0; i < Count; i++)
                    this[i].Back = back;
            }
        }

        protected bool active;
        protected bool bactive;

        public bool BackActive
        {
            get { return bactive; }
            set
            {
                bactive = value;
                for (int i = 0; i < Count; i++)
                    this[i].activeback = bactive;
            }
        }

        public bool Active
        {
            get { return active; }
            set
            {
                active = value;
                for (int i = 0; i < Count; i++)
                    this[i].active = active;
            }
        }

        protected bool dropzone;
        public bool DropZone
        {
            get { return dropzone; }
            set
            {
                dropzone = value;
                for (int i = 0; i < Count; i++)
                    this[i].IsDropZone = dropzone;
            }
        }

        public void StartDropEvent(Domino card, Point p, object sender, object o2)
        {
            if (cHandler != null)
                cHandler(this, new DominosArgs(card, DominoAction.Drop, p, sender, o2));
        }

        /// <summary>
        /// For a Drop, e.data holds the dropped domino, which becomes the event's domino with no
        /// extra data. For any other action, the sending domino is reported along with e.data.
        /// </summary>
        protected void card_stateupdated(object sender, DominoArgs e)
		{
			Domino c = (e.Type == DominoAction.Drop) ? (e.data as Domino) : (sender as Domino);
			if (cHandler != null)
				cHandler(this, new DominosArgs(c, e.Type, e.point, (e.Type != DominoAction.Drop) ? e.data : null, null));
		}

		protected void none_event(object sender, object e)
		{
			if (cHandler != null)
				cHandler(this, new DominosArgs(null, DominoAction.None, new Point(0, 0), null, null));
		}

		protected bool mslct = true;
		public bool Multiselect { get { return mslct; } set { mslct = value; } }


		/// <summary>
		/// Does nothing unless DropZone is set. The dragged domino comes from the drag's local
		/// state, or else from GestureListener.CurrentDrag.
		/// </summary>
		protected void Card_Drag(object sender, View.DragEventArgs e)
		{           
			if (!dropzone)
				return;
			
			Domino card = e.Event.LocalState as Domino;
			if (card == null && Domino.GestureListener.CurrentDrag != null)
				card = Domino.GestureListener.CurrentDrag;
			
			switch (e.Event.Action)
			{
				case DragAction.Started:
					{
						// The deck accepts the drag only if the board names it a target for this
						// domino. On Android, a view that does not handle Started gets no further
						// events for that drag.
						bool r = false;

                        if (Data.board != null && card != null && Data.board.IsTarget(card, this))
                            r = true;
						
						e.Handled = r;
						break;
					}
				case DragAction.Drop:
					{
						//drop event handling   
						e.Handled = true;
						
						// The drop is raised on the domino's own deck, with this deck as sender,
						// so the source deck's handler learns where it landed.
						if (card != null && card.pd != null)
						{
							card.pd.StartDropEvent(card, new Point((int)e.Event.GetX(), (int)e.Event.GetY()), this, null);
						}
						
						Domino.GestureListener.CurrentDrag = null;
						break;
					}
				case DragAction.Ended:			//	drag action finished
					e.Handled = true;
					break;
			}
		}

		#region cards operation - select,move,copy,extract ...

		public virtual void Deselect()
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].IsSelected)				
					this[i].Deselect();
			}
		}

		public virtual void Select()
		{
			for (int i = 0; i < Count; i++)
			{
				if (!this[i].IsSelected)
					this[i].Select();
			}
			
		}

		public void Sort()
		{
			DominoComparer p = new DominoComparer();
			p.ComparisonMethod = sort;
			p.Direction = dsort;
			
			Sort(p);
		}

		/// <summary>
		/// In this base class Remove is List.Remove, so no views or handlers are touched; derived
		/// decks override this method.
		/// </summary>
		public virtual void clear(bool real = false)
		{
			while (Count > 0)
			{
				Domino c = this[Count - 1];
				Remove(c);
				
				if (real)
					c.Clear();
			}
		}

        /// <summary>
        /// Same layout as SaveToStream writes, but each domino is built directly from its byte and
        /// added with List.Add.
        /// </summary>
        public virtual void FromBytes(byte[] pref, byte[] source)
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

        /// <summary>
        /// Returns 0 when every domino here has a match in d that beats it, 1 when one does not,
        /// and -1 when either deck is empty or this one is larger. A match shares this domino's TOP
        /// with a higher BOTTOM, or has TOP Data.koz; a koz domino is beaten only by a higher koz.
        /// Both decks are sorted by Suit for the scan, then their sort modes are restored and both
        /// are re-sorted.
        /// </summary>
        public virtual int CompareTo(object o)
		{
			if (!(o is Dominos))
				return 0;

			Dominos d = (o as Dominos);
            DominoComparisonType t0 = sort, t1 = d.sort;
			
			sort = d.sort = DominoComparisonType.Suit; Sort(); d.Sort();
		
			int r = -1, t = 0;
			// A match in d is not used up, so one strong domino in d may beat several here.
			if (d.Count > 0 && Count > 0 && Count <= d.Count)
			{
				for (int i = 0; i < Count; i++)
					for (int j = 0; j < d.Count; j++)
					{                        
						if (this[i].TOP == d[j].TOP || d[j].TOP == Data.koz)
						{
							if (this[i].TOP == Data.koz)
							{
								if (this[i].BOTTOM >= d[j].BOTTOM) continue;
								t++;
								break;
							}
							else
							{	
								if (d[j].TOP == Data.koz || this[i].BOTTOM < d[j].BOTTOM)
								{
									t++;
									break;
								}
							}
						}
					}
				r = (t == Count ? 0 : 1);
			}
            sort = t0;
            d.sort = t1;
			Sort(); d.Sort();
			return r;
		}

		public void Set(int s = -1, int r = -1)
		{
			for (int i = 0; i < Count; i++)
				this[i].set(s, r);
		}

		/// <summary>
		/// Each BOTTOM counts for at most limit: BOTTOMs 3, 20 and 15 with limit 15 give 3 + 15 +
		/// 15 = 33.
		/// </summary>
		public int Sum(int limit = 15)
		{
			int s = 0;
			for (int i = 0; i < Count; i++)
				s += (this[i].BOTTOM > limit) ? limit : this[i].BOTTOM;
			return s;
		}

		public Domino FirstByRange(int range)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].BOTTOM == range) return this[i];
			
			return null;
		}

		public Domino FirstBySuite(int suite)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].TOP == suite) return this[i];

            return null;
		}

		public Domino Get(int suite, int range)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].TOP == suite && this[i].BOTTOM == range) return this[i];
			return null;
		}

		public void SelectAll()
		{
			for (int i = 0; i < Count; i++)
				this[i].Select();
		}

		public void SelectSuit(int suit)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].TOP == suit)
					this[i].Select();
		}

		public int CopySelected(Dominos d)
		{
			int r = 0;
			for (int i = 0; i < Count; i++)            
				if (this[i].IsSelected)
				{
					d.Add(new Domino(this[i].TOP, this[i].BOTTOM));
					r++;
				}

			return r;
		}

		/// <summary>
		/// Adds the same domino objects to d, unlike CopySelected, which adds new ones built from
		/// TOP and BOTTOM.
		/// </summary>
		public int Selected(Dominos d)
		{
            int r = 0;
            for (int i = 0; i < Count; i++)
                if (this[i].IsSelected)
                {
                    d.Add(this[i]);
                    r++;
                }

            return r;
		}

		public Dominos Selected()
		{
			Dominos d = new Dominos();
			for (int i = 0; i < Count; i++)
				if (this[i].IsSelected) d.Add(this[i]);

			return d;
		}

		public int CopyAll(Dominos d)
		{
			int r = 0;
			for (int i = 0; i < Count; i++)
			{
				d.Add(new Domino(this[i].TOP, this[i].BOTTOM));
				r++;
			}

			return r;        
		}

		public void DeselectAll()
		{
			for (int i = 0; i < Count; i++)
				this[i].Deselect();
		}

		public Domino FirstSelected()
		{
			for (int i = 0; i < Count; i++)
				if (this[i].IsSelected) return this[i];
			
			return null;
		}

		public int SelectedCount()
		{
			int r = 0;
			for (int i = 0; i < Count; i++)
				if (this[i].IsSelected) r++;
			
			return r;
		}

		public int RangeCount(int range)
		{
			int r = 0;
			for (int i = 0; i < Count; i++)
				if (this[i].BOTTOM == range) r++;
			
			return r;
		}

		public virtual bool IsSimpleMoveEnabled
		{
			get { return true; }
		}

		#endregion

		#region validation funcs

		public bool IsSameSuit
		{
			get
			{
				if (Count == 0) return false;
				int s = this[0].TOP;
				for (int i = 1; i < Count; i++)
					if (this[i].TOP != s) return false;
				
				return true;
			}
		}

		public bool IsSameRange
		{
			get
			{
				if (Count == 0) return false;
				int r = this[0].BOTTOM;
				for (int i = 1; i < Count; i++)
					if (this[i].BOTTOM != r) return false;

				return true;
			}
		}
		
		/// <summary>
		/// Leaves the list sorted by Range and sort set to Range. True when each BOTTOM is one more
		/// than the one before it, and also for zero or one domino.
		/// </summary>
		public bool IsRuns
		{
			get
			{
				sort = DominoComparisonType.Range;
				Sort();
				for (int i = 1; i < Count; i++)
					if (this[i].BOTTOM != this[i-1].BOTTOM+1)
						return false;
				
				return true;
			}
		}

		/// <summary>
		/// After a Range sort, rotates the first domino to the end up to Count times and tests
		/// IsSeq after each step, so a run that starts partway through the list can still be found.
		/// On true, the list stays in the rotated order.
		/// </summary>
		public bool IsSeqC  // Is contain any sequence
		{
			get
			{
				int cnt = Count;
				sort = DominoComparisonType.Range;
				Sort();
				if (IsSeq) return true;
				for (;cnt>0;cnt--)
				{
					Domino d = this[0];
					RemoveAt(0);
					Add(d);
					
					if (IsSeq) return true;
				}
				return false;
			}
		}

		public bool IsSeq
		{
			get
			{
				for (int i = 1; i < Count; i++)
					if (this[i].BOTTOM != Data.NextRange(this[i-1].BOTTOM))
						return false;
				
				return true;
			}
		}

		/// <summary>
		/// Also true when each BOTTOM, checked from the end, is the value Data.NextRange gives for
		/// the one before it with step -1.
		/// </summary>
		public bool IsSeq2
		{
			get
			{
				if (IsSeq) return true;
				for (int i = Count-1; i > 0; i--)
					if (this[i].BOTTOM != Data.NextRange(this[i-1].BOTTOM,-1))
						return false;
				
				return true;
			}
		}
	
		public bool IsContainRange(params int[] ranges)
		{
			for (int i = 0; i < Count; i++)
				for (int j = 0; j < ranges.Length; j++)
					if (ranges[j] == this[i].BOTTOM) return true;
			return false;
		}
		
		public int SuitCount(int suit)
		{
			int r = 0;
			for (int i = 0; i < Count; i++)
			{
				if (this[i].TOP == suit) r++;
			}
			return r;
		}

        /// <summary>
        /// Counts distinct TOP values, skipping dominoes whose BOTTOM equals Domino.HiddenRange.
        /// </summary>
        public int SuitCount()
        {
            List<int> l = new List<int>();
            for (int i = 0; i < Count; i++)
            {
                if (!l.Contains(this[i].TOP) && this[i].BOTTOM != Domino.HiddenRange)
                    l.Add(this[i].TOP);
            }
            return l.Count;
        }

		#endregion
		
		public virtual void Update()
		{
			for (int i = 0; i < Count; i++)
				this[i].Invalidate();
		}

		//	save/load
		
		public string SaveToString(string pref)
		{
			// Writes one line per domino as pref(text), where text is the domino's ToString.
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < Count; i++)
				sb.AppendFormat("{0}({1})\n", pref, this[i].ToString());
			
			return sb.ToString();
		}
		
		/// <summary>
		/// Layout: the prefix bytes if any, then the count as four little-endian bytes from
		/// BinaryWriter, then one byte per domino from ToByte.
		/// </summary>
		public void SaveToStream(byte[] pref, System.IO.Stream stream)
        {
            int i = 0;
            if (pref != null)
                for (i = 0; i < pref.Length; i++)
                {
                    stream.WriteByte(pref[i]);
                }
			
			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(stream);
			bw.Write(Count);

			for (i = 0; i < Count; i++)
				stream.WriteByte(this[i].ToByte());
		}

	}
	
	
}
