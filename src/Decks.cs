/*
 * Three pile containers built on Cards, each keeping its card list and its Android views in step.
 * Deck stacks cards in a DeckRelativeLayout, shows only the first two, and can show a text label
 * under the pile. Deck2 fans cards down a column inside a ScrollView; the vertical offsets come
 * from face-down state and interval settings. Deck2MC flows cards through a RowLayout and works
 * out the card width from the available width. Add, Insert and Remove change the list and the view
 * tree together, then call renum or State to redo positions and the empty-pile placeholder.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using System.Linq;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Graphics;
using mUtils;

namespace fenmevan
{
	/// <summary>
	/// A pile in which index 0 is the top card: renum gives it the highest Z, Insert defaults to
	/// position 0, and NextRange reads this[0].
	/// </summary>
	public class Deck : Cards
	{
		/// <summary>
		/// Height in pixels of the label's layout params, used both when the label is enabled and
		/// when Size re-lays it out.
		/// </summary>
		public static int lsize = 96;
		public DeckRelativeLayout bsw; // frame
		public bool IsStack;
		/// <summary>
		/// The label counts as enabled when it is a child of bsw. Both branches check the current
		/// parent, so setting the same value twice does nothing.
		/// </summary>
		public bool IsLabelEnabled
		{
			get
			{
				return label.Parent == bsw;
			}

			set
			{
				if (label.Parent == bsw && value == false)
				{
					((ViewGroup)bsw).RemoveView(label);
				}

				if (label.Parent != bsw && value == true)
				{
					((ViewGroup)bsw).AddView(label);
					// The typeface is held in a static field, so the font asset is loaded once and
					// shared by every label.
					if (TextControl._typeface == null)
					{
						TextControl._typeface = Typeface.CreateFromAsset(Card._Activity.Assets, "font/skcnormal.ttf");
					}
					label.Typeface = TextControl._typeface;
					label.TextSize = 12;
					// The width uses _w, which Size sets. If the label is enabled before Size
					// runs, Size applies these params again later because it checks label.Parent.
					RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(_w-1, lsize);
					lp.TopMargin = _ch;
					lp.LeftMargin = 0;
					label.LayoutParameters = lp;
				}

			}
		}
		public string Label
		{
			get
			{
				return label.Text;
			}
			set
			{
				label.Text = value;
			}
		}
		public Android.Graphics.Color LabelForeground
		{
			get
			{
				return Android.Graphics.Color.Black;
			}
			set
			{
				label.SetTextColor(value);
			}
		}
		int _w;
		BaseStack B_Stack;
		Android.Widget.TextView label;
		/// <summary>
		/// Always returns the placeholder, never a card, unlike Deck2.view.
		/// </summary>
		public override View view
		{
			get
			{
				return B_Stack;
			}
		}
		/// <summary>
		/// Needs Card._Activity to be set before it runs. The label is created here but only
		/// attached when IsLabelEnabled is set to true.
		/// </summary>
		public Deck() : base()
		{
			bsw = new DeckRelativeLayout(Card._Activity);
			B_Stack = new BaseStack(Card._Activity);
			bsw.AddView(B_Stack);
			label = new TextView(Card._Activity);
			label.SetBackgroundColor(Android.Graphics.Color.LightGray);
			label.SetTextColor(Android.Graphics.Color.Black);
			bsw.Drag += Card_Drag;
			B_Stack.Click += none_event;
			State();
		}
		/// <summary>
		/// Appends at the end of the list, which is the bottom of the pile. Unsubscribing before
		/// subscribing keeps a re-added card from getting the handler twice. The card takes the
		/// deck's back, active and drop-zone flags.
		/// </summary>
		public void Add(Card card)
		{
			base.Add(card);
			bsw.AddView(card);
			card.stateupdated -= card_stateupdated;
			card.stateupdated += card_stateupdated;
			card.pd = this;
			card.Size(Cards._cw, Cards._ch, 0, 0);
			card.Back = back;
			card.active = active;
			card.IsDropZone = dropzone;
			State();
		}
		/// <summary>
		/// Does nothing when sort is None. Otherwise renum runs after sorting because visibility
		/// and Z depend on list position.
		/// </summary>
		public void asort()
		{
			if (sort != ComparisonType.None)
			{
				Sort();
				renum();
			}
		}
		/// <summary>
		/// Removes from the last index so the indices still to be visited stay valid. With real
		/// set, Remove also calls Clear on each card.
		/// </summary>
		public override void clear(bool real=false)
		{
			while (Count > 0)
			{
				Remove(this[Count - 1],real);
			}
			State();
		}
		/// <summary>
		/// Only acts when mslct is false. With mslct true, existing selections are left in place.
		/// </summary>
		public override void Deselect()
		{
			if (mslct == false)
			{
				for (int i = 0; i < Count; i++)
				{
					if (this[i].IsSelected)
					{
						this[i].Deselect();
					}
				}
			}
		}
		/// <summary>
		/// Walks backwards so that removals do not shift indices still to be visited. With pos -1,
		/// the selected cards at indices 1 and 3 end up on desk as c3 then c1. With an explicit
		/// pos, each later insert pushes the earlier one down, so desk gets c1 before c3, which is
		/// their original order.
		/// </summary>
		public void Extract(Deck desk, int pos = -1)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].IsSelected)
				{
					Card c = this[i];
					c.Deselect();
					this.Remove(c,false);
					if (pos == -1)
					{
						desk.Add(c);
					}
					else
					{
						desk.Insert(c,pos);
					}						
				}
			}
		}
		/// <summary>
		/// Same moves as the Deck overload, with a Deck2 as the target.
		/// </summary>
		public void Extract(Deck2 desk, int pos = -1)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].IsSelected)
				{
					Card c = this[i];
					c.Deselect();
					this.Remove(c,false);
					if (pos == -1)
					{
						desk.Add(c);
					}
					else
					{
						desk.Insert(c, pos);
					}
				}
			}
		}
		/// <summary>
		/// Same moves as the Deck overload, with a Deck3 as the target.
		/// </summary>
		public void Extract(Deck3 desk, int pos = -1)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].IsSelected)
				{
					Card c = this[i];
					c.Deselect();
					this.Remove(c,false);
					if (pos == -1)
					{
						desk.Add(c);
					}
					else
					{
						desk.Insert(c, pos);
					}
				}
			}		
		}
		/// <summary>
		/// mBA.BOff finds pref in source, and a negative result leaves the deck unchanged. After
		/// the prefix comes a 4-byte count and then that many 2-byte card codes, read in
		/// BitConverter's machine byte order. For example, a 3-byte prefix at offset 10 puts the
		/// count at 13 and the cards at 17, 19 and so on. Cards are appended to the existing
		/// contents.
		/// </summary>
		public override void FromBytes(byte[] pref, byte[] source)
		{
			int pos = mUtils.mBA.BOff(source, pref);
			if (pos >= 0)
			{
				pos = pos + pref.Length;
				int len = BitConverter.ToInt32(source, pos);
				pos =pos+4;
				for (int i = 0; i < len; i++)
				{
					// The cast to ushort turns the signed value back into the full unsigned code;
					// bytes that read as -1 become 65535.
					this.Add(new Card((ushort)BitConverter.ToInt16(source, pos)));
					pos = pos + 2;
				}
			}
		}
		/// <summary>
		/// The parsed card is added only when FromString reports success.
		/// </summary>
		public void FromString(string s)
		{
			Card c = new Card(0,0);
			if (c.FromString(s))
			{
				this.Add(c);
			}			
		}
		/// <summary>
		/// Inserts into the list and into bsw at the same index. The default of 0 places the card
		/// on top of the pile.
		/// </summary>
		public void Insert(Card card, int pos = 0)
		{
			base.Insert(pos, card);
			bsw.AddView(card,pos);
			card.pd = this;
			card.stateupdated -= card_stateupdated;
			card.stateupdated += card_stateupdated;
			card.Size(Cards._cw, Cards._ch, 0, 0);
			card.Back = back;
			card.active = active;
			card.IsDropZone = dropzone;
			State();
		}
		/// <summary>
		/// An empty deck returns TargetBase, or the game's basecard when TargetBase is -1.
		/// Otherwise it steps from the top card's rank: +1 when Build is Up, -1 for every other
		/// build.
		/// </summary>
		public int NextRange()
		{
			if (Count == 0)
			{
				if (TargetBase == -1)
				{
					return Data.ggd.basecard;
				}
				else
				{
					return TargetBase;
				}
			}
			return Data.NextRange(this[0].Range, Build == Ranges.Up ? 1 : -1);
		}
		/// <summary>
		/// renum may have set the card to Gone, so the card is made visible again unless it is
		/// Hidden; this way it shows up wherever it moves next.
		/// </summary>
		public void Remove(Card card, bool real = false)
		{
			base.Remove(card);
			bsw.RemoveView(card);
			if (card.Visibility != ViewStates.Visible && card.Hidden == false)
			{
				card.Visibility = ViewStates.Visible;
			}
			card.stateupdated -= card_stateupdated;
			card.pd = null;
			if (real == true)
			{
				card.Clear();
			}
			State();
		}
		/// <summary>
		/// Ignores cards that belong to another deck. In single-select mode it clears any other
		/// selection first.
		/// </summary>
		public void Select(Card card)
		{
			if (!Contains(card))
			{
				return;
			}

			if (mslct == false)
			{
				for (int i = 0; i < Count; i++)
				{
					if (this[i].IsSelected)
					{
						this[i].Deselect();
					}
				}
			}
			card.Select();
		}
		/// <summary>
		/// Same flow as Select, but ends with the card's Select05 variant.
		/// </summary>
		public void Select05(Card card)
		{
			if (!Contains(card))
			{
				return;
			}
			if (mslct == false)
			{
				for (int i = 0; i < Count; i++)
				{
					if (this[i].IsSelected)
					{
						this[i].Deselect();
					}
				}
			}
			card.Select05();
		}
		/// <summary>
		/// x and y size the frame, and a nonzero sww replaces x as the stored width. The
		/// placeholder and the cards take the global card size, not x or y.
		/// </summary>
		public void Size(int x, int y,int sww=0)
		{
			if (double.IsNaN(x))
			{
				return;
			}
			_w = sww==0? x: sww;
			bsw.SetWH(_w, y);
			B_Stack.Set(Cards._cw, Cards._ch);
			if (label.Parent == bsw) {
				RelativeLayout.LayoutParams lp = new RelativeLayout.LayoutParams(_w - 1, lsize);
				lp.TopMargin = _ch;
				lp.LeftMargin = 0;
				label.LayoutParameters = lp;
			}
			for (int i = 0; i < Count; i++)
			{
				this[i].Size(Cards._cw, Cards._ch);
			}
			State();
		}
		/// <summary>
		/// With cards present, the placeholder is made Invisible, so it keeps its layout space.
		/// With no cards, its text is picked by priority: first the sign of FreeCell, then
		/// TargetBase, then whether the deck is a stack.
		/// </summary>
		public void State()
		{
			renum();
			if (Count == 0)
			{
				B_Stack.Visibility = Android.Views.ViewStates.Visible;
				if (FreeCell > 0)
				{
					// The Special flags are tested in the order S0, S1, S2, S3, and the first one
					// set wins.
					if (Spec.HasBitFlag(Special.S0))
					{
						B_Stack.Text = "h";
					}
					else if (Spec.HasBitFlag(Special.S1))
					{
						B_Stack.Text = "i";
					}
					else if (Spec.HasBitFlag(Special.S2))
					{
						B_Stack.Text = "j";
					}
					else if (Spec.HasBitFlag(Special.S3))
					{
						B_Stack.Text = "k";
					}
					else if (Data.ggd.NoMovesToEmpty == 1 && Type != DeckType.Foundation)
					{
						B_Stack.Text = "<";
					}
					else
					{
						B_Stack.Text = "=";
					}
				}
				else if (FreeCell < 0)
				{
					B_Stack.Text = "<";
				}
				else
				{
					if (TargetBase > 0)
					{
						// Spanish and hanafuda decks show the rank as a number; other decks use
						// Card.getRange.
						if (Card.IsSSpanish || Card.GetSCardType() == CardType.hanafuda)
						{
							B_Stack.Text = TargetBase.ToString();
						}
						else
						{
							B_Stack.Text = Card.getRange(TargetBase);
						}
					}
					else
					{
						if (IsStack == false)
						{
							if (Data.ggd.Spider > 0 || Data.ggd.AnyOnFoundation == 1)
							{
								B_Stack.Text = " ";
							}
							else
							{
								if (Card.IsSSpanish || Card.GetSCardType() == CardType.hanafuda)
								{
									B_Stack.Text = Data.ggd.basecard == 0 ? ";" : Data.ggd.basecard.ToString();
								}
								else
								{
									B_Stack.Text = Data.ggd.basecard == 0 ? ";" : Card.getRange(Data.ggd.basecard);
								}
							}
						}
						else
						{
							// redeal2 above 100 shows "∞", 1 to 100 shows the number (for example
							// 3 shows "3"), and 0 or less shows "<".
							B_Stack.Text = Data.redeal2 > 0 ? (Data.redeal2 > 100 ? "∞" : Data.redeal2.ToString()) : "<";
						}
					}
				}
			}
			else
			{
				if (B_Stack.Visibility == ViewStates.Visible)
				{
					B_Stack.Visibility = Android.Views.ViewStates.Invisible;
				}
			}
		}
		/// <summary>
		/// posY mirrors the list index. Only indices 0 and 1 stay visible, with Z values Count+1
		/// and Count; with 5 cards that is 6 and 5. The rest are Gone with Z 0, so they neither
		/// draw nor take layout space.
		/// </summary>
		void renum()
		{
			for (int i = 0; i < Count; i++)
			{
				this[i].posY = i;
				if (i < 2)
				{
					if (this[i].Hidden == false)
					{
						this[i].Visibility = Android.Views.ViewStates.Visible;
					}
					this[i].SetZ(Count + 1 - i);
				}
				else
				{
					this[i].Visibility = Android.Views.ViewStates.Gone;
					this[i].SetZ(0);
				}
			}
		}
	}
	/// <summary>
	/// A fanned column: cards later in the list sit lower and are drawn above earlier ones, so the
	/// last card is the top.
	/// </summary>
	public class Deck2 : Cards
	{
		/// <summary>
		/// Usable height, y-1 from Size, which the Adaptation spacing divides among the face-up
		/// cards.
		/// </summary>
		public int _hh;
		public RelativeLayout sp;
		public ScrollView sw;
		int Width, Height, spHeight;

		public bool FirstRow=true;

		/// <summary>
		/// A change is pushed to every card and followed by renum, because face-down cards use a
		/// smaller offset.
		/// </summary>
		public override bool Back
		{
			get
			{
				return back;
			}

			set
			{
				if (back != value)
				{
					back = value;
					for (int i=0;i<this.Count;i++)
					{
						this[i].Back = back;
					}
					renum();
				}
			}
		}

		/// <summary>
		/// Uses Invisible rather than Gone, so the column keeps its space while disabled.
		/// </summary>
		public bool Disabled
		{
			get
			{
				return disabled;
			}
			set
			{
				disabled = value;
				if (disabled == true)
				{
					sp.Visibility = ViewStates.Invisible;
				}
				else
				{
					sp.Visibility = ViewStates.Visible;
				}
			}
		}
		/// <summary>
		/// False when the laid-out column (spHeight) is taller than the visible scroll area.
		/// </summary>
		public override bool IsSimpleMoveEnabled
		{
			get
			{
				if (Height < spHeight)
				{
					return false;
				}
				return true;
			}
		}
		BaseStack B_Stack;
		public override View view
		{
			get
			{
				if (Count != 0)
				{
					// визуал возвращает верхнюю карту!
					return this[Count - 1];
				}
				else
				{
					return B_Stack;
				}
			}
		}
		public bool VisibleSelection
		{
			get
			{
				return visibleselection;
			}
			set
			{
				visibleselection = value;
				renum();
			}
		}

		/// <summary>
		/// B_Stack is not attached here; StateTrue adds it to sp only while the deck is empty.
		/// </summary>
		public Deck2() : base()
		{
			sp = new RelativeLayout(Card._Activity);
			B_Stack = new BaseStack(Card._Activity);
			sw = new ScrollView(Card._Activity);
			sw.AddView(sp);
			sw.Drag += Card_Drag;
			B_Stack.Click += none_event;
			State();
		}
		/// <summary>
		/// Appends at the end of the list, which is the top of the column.
		/// </summary>
		public  void Add(Card card)
		{
			base.Add(card);
			card.pd = this;
			sp.AddView(card);
			card.active = active;
			card.IsDropZone = dropzone;
			card.stateupdated -= card_stateupdated;
			card.stateupdated += card_stateupdated; renum();
		}
		/// <summary>
		/// Rebuilds sp's children in the sorted list order so that view order and list order match.
		/// This also removes the placeholder, which State adds back if the deck is empty.
		/// </summary>
		public virtual void asort()
		{
			if (sort != ComparisonType.None)
			{
				Sort();
				sp.RemoveAllViews();
				for (int i = 0; i < base.Count; i++)
				{
					sp.AddView(this[i]);
				}
				renum();
			}
		}
		/// <summary>
		/// Compares each card i, from the end, with cards i-1 and i-3; a pair matches on equal
		/// Range or equal Suit. The match kept is the one whose earlier card has the highest Range;
		/// because the test is strict and rang starts at 0, ties keep the higher i. Example: ranks
		/// 9,4,4,3 with suits A,B,C,A. At i=3, the pair with index 0 matches on suit, giving par 0,
		/// ret 3 and rang 9. At i=2, the pair with index 1 matches on rank 4, but 4 is not above 9,
		/// so the result stays.
		/// </summary>
		public bool chkdalee(out RET ret)
		{
			int i;
			int rang = 0;
			ret.par = -1;
			ret.ret = -1;
			for (i = this.Count - 1; i > 0; i--)
			{
				if (i - 1 >= 0)
				{
					if (this[i].Range == this[i - 1].Range || this[i].Suit == this[i - 1].Suit)
					{
						if (this[i - 1].Range > rang)
						{
							rang = this[i - 1].Range;
							ret.par = i - 1;
							ret.ret = i;
						}
					}
				}
				if (i - 3 >= 0)
				{
					if (this[i].Range == this[i - 3].Range || this[i].Suit == this[i - 3].Suit)
					{
						if (this[i - 3].Range > rang)
						{
							rang = this[i - 3].Range;
							ret.par = i - 3;
							ret.ret = i;
						}
					}
				}
			}
			return (ret.ret != -1);
		}
		public override void clear(bool real = false)
		{
			while (Count > 0)
			{
				Remove(this[Count - 1],real);
			}
		}
		public void Deselect(Card card)
		{
			if (!this.Contains(card))
			{
				return;
			}
			card.Deselect();
		}
		/// <summary>
		/// With cc null, cards go to desk index 0; otherwise they go just after cc. Inserting each
		/// card at the same spot while walking backwards keeps their relative order. If the new
		/// last card is face-down it is turned up, and true reports that a card was revealed.
		/// </summary>
		public bool Extract(Deck2 desk, Card cc = null)
		{
			bool r = false;
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].IsSelected)
				{
					Card c = this[i];
					c.Deselect();
					sp.RemoveView(c);
					base.Remove(c);
					c.pd = null;
					c.stateupdated -= card_stateupdated;
					if (cc == null)
					{
						desk.Insert(c,0);
					}
					else
					{
						desk.Insert(c, cc.posY + 1);
					}
				}
			}
			renum();
			if (Count >= 1)
			{
				if (this[Count - 1].Back)
				{
					this[Count - 1].Back = false;
					r = true;
				}
			}
			return r;
		}
		/// <summary>
		/// Cards are appended to desk in reverse source order. The return value is true when a
		/// hidden card was revealed, as in the Deck2 overload.
		/// </summary>
		public bool Extract(Deck desk)
		{
			bool r = false;
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].IsSelected)
				{
					Card c = this[i];
					c.Deselect();
					sp.RemoveView(c);
					base.Remove(c);
					c.pd = null;
					c.stateupdated -= card_stateupdated;
					desk.Add(c);
				}
			}
			renum();
			if (Count >= 1)
			{
				if (this[Count - 1].Back)
				{
					this[Count - 1].Back = false;
					r = true;
				}
			}
			return r;
		}
		/// <summary>
		/// Same flow as the Deck overload, with a Deck3 as the target.
		/// </summary>
		public bool Extract(Deck3 desk)
		{
			bool r = false;
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].IsSelected)
				{
					Card c = this[i];
					c.Deselect();
					sp.RemoveView(c);
					base.Remove(c);
					c.pd = null;
					c.stateupdated -= card_stateupdated;
					desk.Add(c);
				}
			}
			renum();
			if (Count >= 1)
			{
				if (this[Count - 1].Back)
				{
					this[Count - 1].Back = false;
					r = true;
				}
			}
			return r;
		}
		/// <summary>
		/// Reads the same prefix, count and card-code layout as Deck.FromBytes.
		/// </summary>
		public override void FromBytes(byte[] pref, byte[] source)
		{
			int pos = mUtils.mBA.BOff(source, pref);
			if (pos >= 0)
			{
				pos = pos + pref.Length;
				int len = BitConverter.ToInt32(source, pos);
				pos=pos + 4;
				for (int i = 0; i < len; i++)
				{
					this.Add(new Card((ushort)BitConverter.ToInt16(source, pos)));
					pos = pos + 2;
				}

			}
		}
		public void Insert(Card card, int pos = 0)
		{
			base.Insert(pos, card);
			card.pd = this;
			sp.AddView(card,pos);
			card.active = active;
			card.IsDropZone = dropzone;
			card.stateupdated += card_stateupdated;
			renum();
		}
		public void Remove(Card card, bool real = false)
		{
			sp.RemoveView(card);
			base.Remove(card);
			card.pd = null;
			card.stateupdated -= card_stateupdated;
			if (real == true)
			{
				card.Clear();
			}
			renum();
		}
		/// <summary>
		/// Nothing is laid out while the card height _vv is 0 or less, that is, before any size is
		/// known. The base step chhh is 16. A face-down card moves the next card down by _vv/10,
		/// and a face-up card by chhh.
		/// </summary>
		public void renum()
		{
			int _vv = Cards._ch;
			int ch = 0, chhh, i;
			int sum = 0, fir = 0, handLayoutWidth = 0;
			chhh = (chhh = 16) > ch ? chhh : ch;
			if (_vv <= 0)
			{
				return;
			}

			// DefInterval values 0 to 3 cap the face-up step at 50%, 40%, 30% or 20% of the card
			// height; any other value uses 40%.
			switch (Data.DefInterval)
			{
				case 0:
					handLayoutWidth = (int)(_vv * 0.5f);
					break;
				case 1:
					handLayoutWidth = (int)(_vv * 0.4f);
					break;
				case 2:
					handLayoutWidth = (int)(_vv * 0.3f);
					break;
				case 3:
					handLayoutWidth = (int)(_vv * 0.2f);
					break;
				default:
					handLayoutWidth = (int)(_vv * 0.4f);
					break;

			}

			// Adaptation spreads the height left over after the face-down offsets across the
			// face-up cards, up to the cap. Example: _vv 100, _hh 399, two face-down then three
			// face-up cards, DefInterval 1. Then sum is 20 and chhh is 379/3 = 126, capped to 40.
			// The offsets come out as 0, 10, 20, 60 and 100.
			if (Data.Adaptation == 1)
			{
				for (i = 0; i < Count; i++)
				{
					if (this[i].Back)
					{
						sum += (_vv / 10);
					}
					else
					{
						fir += 1;
					}
				}
				if (fir > 0)
				{
					chhh = (_hh - sum) / fir;
				}
				if (chhh > handLayoutWidth)
				{
					chhh = handLayoutWidth;
				}
			}
			int len = Count;
			for (i = 0; i < len; i++)
			{
				this[i].posY = i;
				if (i > 0)
				{
					if (this[i - 1].Back)
					{
						ch = ch + (_vv / 10);
					}
					else
					{
						ch = ch + chhh;
					}
				}
				// Passes the running vertical offset ch as the last argument.
				this[i].Size(Cards._cw, Cards._ch, 0, ch);
				this[i].SetZ(i);
			}
			// Adds one full card height below the last offset so that the last card fits. In the
			// example, spHeight is 200.
			spHeight = _vv + ch;
			sp.SetWH(Width, spHeight);
			sp.SetXY(0, 0);
			State();
		}
		public void Select(Card card)
		{
			if (!Contains(card))
			{
				return;
			}

			if (mslct == false)
			{
				for (int i = 0; i < Count; i++)
				{
					if (this[i].IsSelected)
					{
						this[i].Deselect();
					}
				}
			}
			card.Select();
		}
		public void Select05(Card card)
		{
			if (!Contains(card))
			{
				return;
			}
			if (mslct == false)
			{
				for (int i = 0; i < Count; i++)
				{
					if (this[i].IsSelected)
					{
						this[i].Deselect();
					}
				}
			}
			card.Select05();
		}
		/// <summary>
		/// Ignores zero dimensions. It also publishes the card size to Data.cw and Data.ch for use
		/// elsewhere.
		/// </summary>
		public void Size(int x, int y)
		{
			if (double.IsNaN(x))
			{
				return;
			}
			if (double.IsNaN(y))
			{
				return;
			}
			if (x == 0 || y == 0)
			{
				return;
			}
			_hh = y - 1;
			Width = x;
			Height = y;
			sw.SetWH(Width, Height);
			Data.cw = Cards._cw;
			Data.ch = Cards._ch;
			B_Stack.Set(Cards._cw, Cards._ch);
			renum();
		}
		public void State()
		{
			if (FirstRow)
			{
				StateTrue();
			}
			else
			{
				StateFalse();
			}
		}
		/// <summary>
		/// No placeholder is used here. An empty deck shrinks the scroll view to card size and
		/// hides it with Gone.
		/// </summary>
		public void StateFalse()
		{
			if (sp == B_Stack.Parent)
			{
				sp.RemoveView(B_Stack);
			}
			if (Count == 0)
			{
				sw.SetWH(_cw, _ch);
				sw.Visibility = ViewStates.Gone;
			}
			else
			{
				sw.Visibility = ViewStates.Visible;
			}
		}
		/// <summary>
		/// The placeholder is removed first and added back only when the deck is empty, so it never
		/// sits among the cards. Its text is picked by priority: NoBuild, then the DealNoBuild
		/// flag, then TargetBase, then NoMovesToEmpty values 1 or 7, then anytoempty.
		/// </summary>
		public void StateTrue()
		{
			if (sp == B_Stack.Parent)
			{
				sp.RemoveView(B_Stack);
			}
			if (sw.Visibility != Android.Views.ViewStates.Visible)
			{
				sw.Visibility = Android.Views.ViewStates.Visible;
			}
			if (Count == 0)
			{
				if (sp != B_Stack.Parent)
				{
					sp.AddView(B_Stack);
					B_Stack.Set(_cw, _ch);
				}
				if (NoBuild > 0)
				{
					B_Stack.Text = "<";
				}
				else
				{
					if (Spec.HasBitFlag(Special.DealNoBuild))
					{
						B_Stack.Text = " ";
					}
					else
					{
						if (TargetBase > 0)
						{
							if (Card.IsSSpanish || Card.GetSCardType() == CardType.hanafuda)
							{
								B_Stack.Text = TargetBase.ToString();
							}
							else
							{
								B_Stack.Text = Card.getRange(TargetBase);
							}
						}
						else
						{
							if (Data.ggd.NoMovesToEmpty == 1)
							{
								B_Stack.Text = " ";
							}
							else
							{
								if (Data.ggd.NoMovesToEmpty == 7)
								{
									B_Stack.Text = " ";
								}
								else
								{
									if (Data.ggd.anytoempty == 1)
									{
										B_Stack.Text = "=";
									}
									else
									{
										if(Data.ggd.anytoempty == 0)
										{
											// Build SameHanafuda takes priority; only other builds
											// reach the Spanish/hanafuda test below.
											if(Build == Ranges.SameHanafuda) {
												B_Stack.Text = "4";
											}
										else
											if (Card.IsSSpanish || Card.GetSCardType() == CardType.hanafuda)
											{
												B_Stack.Text = Data.ggd.basecard == 0 ? ";" : Data.Base2Range(null).ToString();
											}
											else
											{
												// With a game TargetBase set and an UpDown build, a
												// fixed "◌" is shown instead of a rank.
												if (Data.ggd.TargetBase != null && Data.ggd.Build == Ranges.UpDown)
												{
													B_Stack.Text = Data.ggd.basecard == 0 ? ";" : "◌";
												}
												else
												{													
													B_Stack.Text = Data.ggd.basecard == 0 ? ";" : Card.getRange(Data.Base2Range(null));
												}
											}
										}
										else
										{
											B_Stack.Text = " ";
										}
									}
								}
							}
						}

					}
				}
				sp.SetWH(_cw, _ch);
			}
		}
		/// <summary>
		/// The constructor's first argument goes to ret (the later index) and its second to par
		/// (the earlier index).
		/// </summary>
		public struct RET {
				public RET(int i, int j)
				{
					ret = i;
					par = j;
				}
				public int par;
				public int ret;
		}
	}
	/// <summary>
	/// Cards flow into rows of a RowLayout inside a ScrollView. The column count comes from
	/// SetBase.
	/// </summary>
	public class Deck2MC : Cards
	{
		public RowLayout sp;
		public ScrollView sw;
		int Width, Height;
		public Deck2MC() : base()
		{
			sw = new ScrollView(Card._Activity);
			sp = new RowLayout(Card._Activity);
			sw.AddView(sp);
		}
		/// <summary>
		/// Integer quarter of h, for example 250 gives 62.
		/// </summary>
		public static int hh(int h)
		{
			return (h / 4);
		}

		/// <summary>
		/// Appends the card and copies the deck's back, active and drop-zone flags onto it.
		/// </summary>
		public void Add(Card card)
		{
			base.Add(card);
			sp.AddView(card);
			card.Back = back;
			card.active = active;
			card.IsDropZone = dropzone;
			card.stateupdated += card_stateupdated;
			renum();
		}
		/// <summary>
		/// Same pair search as Deck2.chkdalee.
		/// </summary>
		public bool chkdalee(out RET ret)
		{
			int i;
			int rang = 0;
			ret.par = -1;
			ret.ret = -1;
			for (i = this.Count - 1; i > 0; i--)
			{
				if (i - 1 >= 0)
				{
					if (this[i].Range == this[i - 1].Range || this[i].Suit == this[i - 1].Suit)
					{
						if (this[i - 1].Range > rang)
						{
							rang = this[i - 1].Range;
							ret.par = i - 1;
							ret.ret = i;
						}
					}
				}
				if (i - 3 >= 0)
				{
					if (this[i].Range == this[i - 3].Range || this[i].Suit == this[i - 3].Suit)
					{
						if (this[i - 3].Range > rang)
						{
							rang = this[i - 3].Range;
							ret.par = i - 3;
							ret.ret = i;
						}
					}
				}
			}
			return (ret.ret != -1);
		}
		/// <summary>
		/// Always takes index 0, and each Remove renumbers the cards that are left.
		/// </summary>
		public void clear()
		{
			while (Count > 0)
			{
				Remove(this[0]);
			}
		}
		public void Deselect(Card card)
		{
			if (!this.Contains(card))
			{
				return;
			}
			card.Deselect();
		}
		/// <summary>
		/// Walks backwards, so the selected cards are appended to desk in reverse source order.
		/// </summary>
		public void Extract(Deck desk)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (this[i].IsSelected)
				{
					Card c = this[i];
					c.Deselect();
					Remove(c);
					desk.Add(c);
				}
			}
		}
		/// <summary>
		/// Same layout as Deck.FromBytes. Codes whose Range is Card.EmptyRange or -1 become empty
		/// cards but are still added, so the slot keeps its position.
		/// </summary>
		public override void FromBytes(byte[] pref, byte[] source)
		{
			int pos = mUtils.mBA.BOff(source, pref);
			if (pos >= 0)
			{
				pos = pos +pref.Length;
				int len = BitConverter.ToInt32(source, pos);
				pos = pos +4;
				for (int i = 0; i < len; i++)
				{
					Card c = new Card((ushort)BitConverter.ToInt16(source, pos));
					if (c.Range == Card.EmptyRange || c.Range == -1)
					{
						c.MakeEmpty();
					}
					this.Add(c);
					pos = pos+2;
				}
			}
		}
		public void FromString(string s)
		{
			Card c = new Card(0,0);
			if (c.FromString(s))
			{
				this.Add(c);
			}
		}
		public void Remove(Card card)
		{
			base.Remove(card);
			card.stateupdated -= card_stateupdated;
			sp.RemoveView(card);
			renum();
		}
		/// <summary>
		/// Passes -1 for the last two Size arguments, unlike the explicit offsets used by Deck2.
		/// </summary>
		public void renum()
		{
			for (int i = 0; i < Count; i++)
			{
				this[i].posY = i;
				this[i].Size(Cards._cw, Cards._ch,-1,-1);
			}
		}
		public void Select(Card card)
		{
			if (!Contains(card))
			{
				return;
			}

			if (mslct == false)
			{
				for (int i = 0; i < Count; i++)
				{
					if (this[i].IsSelected)
					{
						this[i].Deselect();
					}
				}
			}
			card.Select();
		}
		/// <summary>
		/// s is the column count, SetBase or 5 when SetBase is 0. The width subtracts one spacing
		/// per column; for example, x 1000 with spacing 10 and 5 columns gives (1000-50)/5 = 190.
		/// The result goes to the card size that renum reads through Cards._cw and Cards._ch.
		/// </summary>
		public void Size(int x, int y)
		{
			if (x <= 0)
			{
				return;
			}
			int s = Data.ggd.SetBase == 0 ? 5 : Data.ggd.SetBase;
			Width = x;
			Height = y;
			sp.SetWH(x, -1);
			sw.SetWH(x, y);
			_cw = (x - sp.horizontalSpacing * s) / s;
			_ch = Card.shfromw(_cw);
			Data.cw = _cw;
			Data.ch = _ch;
			renum();
		}
		/// <summary>
		/// Scrolls the view to its bottom edge.
		/// </summary>
		public void ToRight()
		{
			sw.FullScroll(Android.Views.FocusSearchDirection.Down);
		}
		/// <summary>
		/// As in Deck2.RET, the constructor's first argument goes to ret and its second to par.
		/// </summary>
		public struct RET {
				public RET(int i, int j)
				{
					ret = i;
					par = j;
				}
				public int par;
				public int ret;
		}
	}
}
