using System;
using System.Collections.Generic;
using System.Text;
using Android.Graphics;
using Android.Views;

namespace fenmevan
{
	public class Cards : List<Card>, IComparable
	{
		public Ranges Build = Ranges.Up;
		public int TargetBase = -1;
		public ComparisonType sort;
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
		public int SuitFlag = 0;

		static int __cw = 0, __ch = 0;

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

		public Cards() : base()
		{
		}

		protected bool disabled;
		protected bool visibleselection;

		public delegate void CardHandler(object sender, DeckArgs e);
		public event CardHandler cHandler = (a, b) => { };

		public virtual View view { get { return null; } }

		protected bool onecard;
		public bool OneCard
		{
			get { return onecard; }
			set { onecard = value; }
		}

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

		protected bool active = true;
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

		protected bool mslct = true;
		public bool Multiselect { get { return mslct; } set { mslct = value; } }

		public void StartDropEvent(Card card, Point p, object sender, object o2)
		{
			if (cHandler != null)
				cHandler(this, new DeckArgs(card, CardAction.Drop, p, sender, o2));
		}

		protected void card_stateupdated(object sender, CardArgs e)
		{
			Card c = (e.Type == CardAction.Drop) ? (e.data as Card) : (sender as Card);
			if (cHandler != null)
				cHandler(this, new DeckArgs(c, e.Type, e.point, (e.Type != CardAction.Drop) ? e.data : null, null));
		}

		protected void none_event(object sender, EventArgs e)
		{
			if (cHandler != null)
				cHandler(this, new DeckArgs(null, CardAction.None, new Point(0, 0), null, null));
		}

		protected void Card_Drag(object sender, View.DragEventArgs e)
		{
			if (!dropzone)
				return;

			Card card = e.Event.LocalState as Card;
			if (card == null && Card.GestureListener.CurrentDrag != null)
				card = Card.GestureListener.CurrentDrag;

			switch (e.Event.Action)
			{
				case DragAction.Started:
					e.Handled = Data.board != null && card != null && Data.board.IsTarget(card, this);
					break;
				case DragAction.Drop:
					e.Handled = true;
					if (card != null && card.pd != null)
						card.pd.StartDropEvent(card, new Point((int)e.Event.GetX(), (int)e.Event.GetY()), this, null);
					Card.GestureListener.CurrentDrag = null;
					break;
				case DragAction.Ended:
					e.Handled = true;
					break;
			}
		}

		#region selection

		public virtual void Deselect()
		{
			for (int i = 0; i < Count; i++)
				if (this[i].IsSelected)
					this[i].Deselect();
		}

		public virtual void Select()
		{
			for (int i = 0; i < Count; i++)
				if (!this[i].IsSelected)
					this[i].Select();
		}

		public void SelectAll()
		{
			for (int i = 0; i < Count; i++)
				this[i].Select();
		}

		public void DeselectAll()
		{
			for (int i = 0; i < Count; i++)
				this[i].Deselect();
		}

		public Card FirstSelected()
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

		public virtual bool IsSimpleMoveEnabled
		{
			get { return true; }
		}

		#endregion

		#region cards operations

		public void Sort()
		{
			CardComparer p = new CardComparer();
			p.ComparisonMethod = sort;
			p.Direction = dsort;
			Sort(p);
		}

		public void Shuffle(Random r)
		{
			if (r == null) r = new Random();
			for (int i = Count - 1; i > 0; i--)
			{
				int j = r.Next(0, i + 1);
				Card c = this[i];
				this[i] = this[j];
				this[j] = c;
			}
		}

		public virtual void clear(bool real = false)
		{
			while (Count > 0)
			{
				Card c = this[Count - 1];
				RemoveAt(Count - 1);
				if (real)
					c.Clear();
			}
		}

		public int CopyAll(Cards d)
		{
			int r = 0;
			for (int i = 0; i < Count; i++)
			{
				d.Add(new Card(this[i].Suit, this[i].Range));
				r++;
			}
			return r;
		}

		public int Sum(int limit = 15)
		{
			int s = 0;
			for (int i = 0; i < Count; i++)
				s += (this[i].Range > limit) ? limit : this[i].Range;
			return s;
		}

		public Card FirstByRange(int range)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].Range == range) return this[i];
			return null;
		}

		public Card FirstBySuite(int suit)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].Suit == suit) return this[i];
			return null;
		}

		public Card FirstBySuiteEx(int suit, int exceptRange)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].Suit == suit && this[i].Range != exceptRange) return this[i];
			return null;
		}

		public Cards AllBySuiteEx(int suit, int exceptRange)
		{
			Cards d = new Cards();
			for (int i = 0; i < Count; i++)
				if (this[i].Suit == suit && this[i].Range != exceptRange) d.Add(this[i]);
			return d;
		}

		public Card Get(int suit, int range)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].Suit == suit && this[i].Range == range) return this[i];
			return null;
		}

		// empty places (cards taken away from a fixed grid) and real cards
		public int ECount()
		{
			int r = 0;
			for (int i = 0; i < Count; i++)
				if (this[i].EmptySuit || this[i].Range == Card.EmptyRange) r++;
			return r;
		}

		public int RCount()
		{
			return Count - ECount();
		}

		public bool ChkSuitFlag(int suit)
		{
			return SuitFlag == 0 || (SuitFlag & (1 << suit)) != 0;
		}

		// what each card of a pile built from its bottom (last index) to its top (index 0) stands for:
		// X = range, Y = suit (-1 when only jokers lie below)
		Point[] Represented()
		{
			Point[] res = new Point[Count];
			int r = 0, s = -1;
			for (int i = Count - 1; i >= 0; i--)
			{
				Card c = this[i];
				if (c.Range != Card.Joker)
				{
					r = c.Range;
					s = c.Suit;
				}
				else if (i == Count - 1)
				{
					r = TargetBase > 0 ? TargetBase : Data.ggd.basecard;
					s = -1;
				}
				else
					r = Data.NextRange(r, Build == Ranges.Down ? -1 : 1);
				res[i] = new Point(r, s);
			}
			return res;
		}

		public Point JokerRange()
		{
			if (Count == 0 || this[0].Range != Card.Joker)
				return new Point(0, 0);
			Point p = Represented()[0];
			return new Point(p.X, p.Y < 0 ? 0 : p.Y);
		}

		// the joker of this pile that stands for card c, if any
		public Card WorkJoker(Card c)
		{
			if (c == null || c.Range == Card.Joker)
				return null;
			Point[] rp = Represented();
			for (int i = 0; i < Count; i++)
				if (this[i].Range == Card.Joker && rp[i].X == c.Range && (rp[i].Y < 0 || rp[i].Y == c.Suit))
					return this[i];
			return null;
		}

		#endregion

		#region validation

		public bool IsSameSuit
		{
			get
			{
				if (Count == 0) return false;
				int s = this[0].Suit;
				for (int i = 1; i < Count; i++)
					if (this[i].Suit != s) return false;
				return true;
			}
		}

		public bool IsSameRange
		{
			get
			{
				if (Count == 0) return false;
				int r = this[0].Range;
				for (int i = 1; i < Count; i++)
					if (this[i].Range != r) return false;
				return true;
			}
		}

		public bool IsRuns
		{
			get
			{
				sort = ComparisonType.Range;
				Sort();
				for (int i = 1; i < Count; i++)
					if (this[i].Range != this[i - 1].Range + 1)
						return false;
				return true;
			}
		}

		public bool IsSeq
		{
			get
			{
				for (int i = 1; i < Count; i++)
					if (this[i].Range != Data.NextRange(this[i - 1].Range))
						return false;
				return true;
			}
		}

		public bool IsSeq2
		{
			get
			{
				if (IsSeq) return true;
				for (int i = Count - 1; i > 0; i--)
					if (this[i].Range != Data.NextRange(this[i - 1].Range, -1))
						return false;
				return true;
			}
		}

		// contains a sequence when turned round (K-A-2 counts)
		public bool IsSeqC
		{
			get
			{
				int cnt = Count;
				sort = ComparisonType.Range;
				Sort();
				if (IsSeq) return true;
				for (; cnt > 0; cnt--)
				{
					Card c = this[0];
					RemoveAt(0);
					Add(c);
					if (IsSeq) return true;
				}
				return false;
			}
		}

		public bool IsContainRange(params int[] ranges)
		{
			for (int i = 0; i < Count; i++)
				for (int j = 0; j < ranges.Length; j++)
					if (ranges[j] == this[i].Range) return true;
			return false;
		}

		public int SuitCount()
		{
			List<int> l = new List<int>();
			for (int i = 0; i < Count; i++)
				if (!l.Contains(this[i].Suit) && this[i].Range != Card.HiddenRange)
					l.Add(this[i].Suit);
			return l.Count;
		}

		#endregion

		public virtual void Update()
		{
			for (int i = 0; i < Count; i++)
				this[i].Invalidate();
		}

		public virtual int CompareTo(object o)
		{
			Cards d = o as Cards;
			if (d == null)
				return 0;
			if (Count != d.Count)
				return Count.CompareTo(d.Count);
			for (int i = 0; i < Count; i++)
			{
				int r = this[i].CompareTo(d[i]);
				if (r != 0) return r;
			}
			return 0;
		}

		#region save/load

		public string SaveToString(string pref)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < Count; i++)
				sb.AppendFormat("{0}({1})\n", pref, this[i].ToString());
			return sb.ToString();
		}

		// pref, an int32 count, then 2 bytes a card (Card.Save), as every FromBytes reads them
		public void SaveToStream(byte[] pref, System.IO.Stream stream)
		{
			if (pref != null)
				stream.Write(pref, 0, pref.Length);

			System.IO.BinaryWriter bw = new System.IO.BinaryWriter(stream);
			bw.Write(Count);
			for (int i = 0; i < Count; i++)
				bw.Write(this[i].Save());
			bw.Flush();
		}

		public virtual void FromBytes(byte[] pref, byte[] source)
		{
			int pos = mUtils.mBA.BOff(source, pref);
			if (pos < 0) return;
			pos += pref.Length;
			int len = BitConverter.ToInt32(source, pos);
			pos += 4;
			for (int i = 0; i < len; i++, pos += 2)
				Add(new Card((ushort)BitConverter.ToInt16(source, pos)));
		}

		#endregion
	}
}
