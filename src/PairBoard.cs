using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// engine pair (Data.RulesPair): free cards are removed in pairs by ggd.Pairs (Data.IsPair; a card that makes a pair
	// alone, such as the king for 13, goes alone). Free cards are the top cards of the ggd.ca tableau piles (deal/open,
	// all[i] == 0 leaves a pile out), the top of the waste and the free cells. Where Build (TableauBuild) is not None and
	// NoBuild allows it, a free card may be moved onto a tableau pile by Build and sequence (tableausequence); to an empty
	// pile unless NoMovesToEmpty. FreeCellNum cells hold one card each (any number with IgnoreFreeCellRestriction).
	// The stock deals draw cards to the waste (dealtowaste), else one card onto every tableau pile; the waste goes back
	// redeal times (10000 - always). FillEmptySpaces == 1 fills an emptied pile from the stock at once.
	public class PairBoard : CGameEngine
	{
		Deck2[] deck;
		Deck coloda, waste;
		Deck[] cell;
		int Width, Height;

		public PairBoard(RelativeLayout cnv) : base(cnv)
		{
			Stat.Load();
		}

		void makecolumns()
		{
			canva.RemoveAllViews();
			int ca = Data.ggd.ca;
			deck = new Deck2[ca];
			for (int i = 0; i < ca; i++)
			{
				deck[i] = new Deck2();
				deck[i].U0 = i;
				deck[i].Type = DeckType.Tableau;
				deck[i].Multiselect = false;
				deck[i].DropZone = true;
				deck[i].Active = true;
				deck[i].VisibleSelection = true;
				deck[i].NoBuild = Data.ggd.NoBuild != null && i < Data.ggd.NoBuild.Length ? Data.ggd.NoBuild[i] : 0;
				deck[i].SEQ = Data.ggd.tableausequence != null && i < Data.ggd.tableausequence.Length ? Data.ggd.tableausequence[i] : Data.ggd.sequence;
				deck[i].Build = Data.ggd.TableauBuild != null && i < Data.ggd.TableauBuild.Length ? Data.ggd.TableauBuild[i] : Data.ggd.Build;
				deck[i].Disabled = Data.ggd.all != null && i < Data.ggd.all.Length && Data.ggd.all[i] == 0;
				deck[i].cHandler += card_cHandler;
				canva.AddView(deck[i].sw);
			}
			coloda = new Deck();
			coloda.Type = DeckType.Stack;
			coloda.Back = true;
			coloda.Active = true;
			coloda.IsStack = true;
			coloda.cHandler += coloda_cHandler;
			canva.AddView(coloda.bsw);
			waste = new Deck();
			waste.Type = DeckType.Waste;
			waste.Active = true;
			waste.DropZone = true;
			waste.cHandler += card_cHandler;
			if (Data.ggd.dealtowaste > 0) canva.AddView(waste.bsw);
			cell = new Deck[Math.Max(0, Data.ggd.FreeCellNum)];
			for (int i = 0; i < cell.Length; i++)
			{
				cell[i] = new Deck();
				cell[i].FreeCell = 1;
				cell[i].U0 = i;
				cell[i].Active = true;
				cell[i].DropZone = true;
				cell[i].cHandler += card_cHandler;
				cell[i].State();
				canva.AddView(cell[i].bsw);
			}
		}

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			size(e.Right - e.Left, e.Bottom - e.Top);
		}

		void size(int w, int h)
		{
			Width = w;
			Height = h;
			resize();
		}

		void resize()
		{
			if (Width == 0 || Height == 0 || deck == null) return;
			int top = 1 + (Data.ggd.dealtowaste > 0 ? 1 : 0) + cell.Length;
			int cols = Math.Max(Math.Max(deck.Length, top), 1);
			int cw = Math.Min(Width / cols, Data.MaxCardWidthW);
			int ch = Card.shfromw(cw);
			if (ch * 3 > Height)
			{
				ch = Height / 3;
				cw = Card.swfromh(ch);
			}
			Cards._cw = Math.Max(cw - 4, 1);
			Cards._ch = Card.shfromw(Cards._cw);
			ChkCardSize();
			int x = 0;
			coloda.Size(cw, Cards._ch);
			coloda.bsw.SetXY(x, 0);
			x += cw;
			if (Data.ggd.dealtowaste > 0)
			{
				waste.Size(cw, Cards._ch);
				waste.bsw.SetXY(x, 0);
				x += cw;
			}
			for (int i = 0; i < cell.Length; i++)
			{
				cell[i].Size(cw, Cards._ch);
				cell[i].bsw.SetXY(Width - (cell.Length - i) * cw, 0);
			}
			int y = Cards._ch + Cards._ch / 8;
			int left = (Width - deck.Length * cw) / 2;
			for (int i = 0; i < deck.Length; i++)
			{
				deck[i].Size(cw, Height - y);
				deck[i].sw.SetXY(left + i * cw, y);
				deck[i].State();
			}
			Update();
		}

		public override void Update()
		{
			if (deck == null) return;
			foreach (Deck2 d in deck) d.Update();
			coloda.Update();
			waste.Update();
			foreach (Deck d in cell) d.Update();
		}

		public override void Dispose()
		{
		}

		public override void TimerProc()
		{
			Data.time++;
			if (Data.score == 1 && Data.time % 10 == 0 && Data.s4et - 2 >= 0) Data.s4et -= 2;
			infoupdate();
		}

		void Score(int s)
		{
			if (Data.score == 1)
			{
				Data.s4et += s;
				if (Data.s4et < 0) Data.s4et = 0;
			}
			else if (Data.score == 2 || Data.score == 3)
				Data.s4et += s / 2;
		}

		public override void infoupdate()
		{
			string si = string.Format("u {0}", coloda.Count);
			if (Data.ggd.dealtowaste > 0 && Data.ggd.redeal > 0 && Data.ggd.redeal != 10000)
				si += string.Format(" / R {0}", Math.Max(0, Data.ggd.redeal - Data.redeal2));
			dm(BoardState.UserInfo, si);
			dm(BoardState.InfoUpdate);
		}

		public override void newgame(bool regenerate = false)
		{
			Data.state = 0;
			Data.s4et = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.redeal2 = 0;
			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();
			if (!regenerate) mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			makecolumns();
			CColGen dealer = new CColGen();
			dealer.suits = Data.ggd.suits;
			dealer.Decs = Data.ggd.numdeck + 1;
			dealer.Back = true;
			if (Data.ggd.cards != null) dealer.ranges = Data.ggd.cards;
			dealer.Generate(regenerate);
			bool more = true;
			for (int row = 0; more; row++)
			{
				more = false;
				for (int i = 0; i < deck.Length && dealer.Count > 0; i++)
				{
					int n = Data.ggd.deal != null && i < Data.ggd.deal.Length ? Data.ggd.deal[i] : 0;
					if (deck[i].Disabled || row >= n) continue;
					Card c = dealer.Get();
					int open = Data.ggd.open != null && i < Data.ggd.open.Length ? Data.ggd.open[i] : 1;
					c.Back = !(Data.ggd.allopen > 0 || open < 0 || row >= n - open);
					deck[i].Add(c);
					more = true;
				}
			}
			while (dealer.Count > 0)
			{
				Card c = dealer.Get();
				c.Back = true;
				coloda.Add(c);
			}
			for (int i = 0; i < deck.Length; i++) deck[i].State();
			coloda.State();
			waste.State();
			infoupdate();
			resize();
			dm(BoardState.UnProgress);
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0) return false;
			Data.ToStream(stream);
			for (int i = 0; i < deck.Length; i++) deck[i].SaveToStream(new byte[] { 211, 211, 211, (byte)i }, stream);
			coloda.SaveToStream(new byte[] { 213, 213, 213, 0 }, stream);
			waste.SaveToStream(new byte[] { 213, 213, 213, 1 }, stream);
			for (int i = 0; i < cell.Length; i++) cell[i].SaveToStream(new byte[] { 212, 212, 212, (byte)i }, stream);
			if (!isundo) undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null) return false;
			if (!Data.FromBytes(array)) return false;
			if (!isundo) undo.Load();
			dm(BoardState.Undo);
			makecolumns();
			for (int i = 0; i < deck.Length; i++)
			{
				deck[i].clear(false);
				deck[i].FromBytes(new byte[] { 211, 211, 211, (byte)i }, array);
				deck[i].State();
			}
			coloda.clear(false);
			coloda.FromBytes(new byte[] { 213, 213, 213, 0 }, array);
			coloda.Back = true;
			coloda.State();
			waste.clear(false);
			waste.FromBytes(new byte[] { 213, 213, 213, 1 }, array);
			waste.State();
			for (int i = 0; i < cell.Length; i++)
			{
				cell[i].clear(false);
				cell[i].FromBytes(new byte[] { 212, 212, 212, (byte)i }, array);
				cell[i].State();
			}
			infoupdate();
			resize();
			StartTimer();
			Data.stop = 0;
			return true;
		}

		public override void DealNext()
		{
		}

		public override void DealGolf()
		{
		}

		public override void autofinishStart()
		{
		}

		void makeundo()
		{
			MemoryStream s = new MemoryStream();
			SaveStateToStream(s, true);
			undo.Add(new UndoItem(s));
			dm(BoardState.Undo);
		}

		static Card Top(Cards d)
		{
			return d.Count > 0 ? d[d.Count - 1] : null;
		}

		bool IsFree(Card c)
		{
			if (c == null || c.Back || c.pd == null || c.pd == coloda) return false;
			return Top(c.pd) == c;
		}

		List<Card> FreeCards()
		{
			var l = new List<Card>();
			foreach (Deck2 d in deck) if (!d.Disabled && Top(d) != null && !Top(d).Back) l.Add(Top(d));
			if (Top(waste) != null) l.Add(Top(waste));
			foreach (Deck d in cell) if (Top(d) != null) l.Add(Top(d));
			return l;
		}

		bool CanBuild(Card c, Deck2 d)
		{
			if (d.Disabled || c.pd == d || d.NoBuild != 0 || d.Build == Ranges.None) return false;
			if (d.Count == 0) return Data.ggd.NoMovesToEmpty == 0;
			Card t = Top(d);
			if (t.Back) return false;
			return Data.IsNext(t, c) && !Data.IsColor(t, c);
		}

		bool CanCell(Card c, Deck d)
		{
			if (c.pd == d || c.pd is Deck && (c.pd as Deck).FreeCell > 0 && Data.ggd.IgnoreFreeCellRestriction == 0) return false;
			return Data.ggd.IgnoreFreeCellRestriction != 0 || d.Count == 0;
		}

		void Take(Card c)
		{
			Cards p = c.pd;
			c.Deselect();
			if (p is Deck2) (p as Deck2).Remove(c, false);
			else if (p is Deck) (p as Deck).Remove(c, false);
		}

		void Put(Card c, Cards d)
		{
			c.Back = false;
			if (d is Deck2) (d as Deck2).Add(c);
			else if (d is Deck) (d as Deck).Add(c);
		}

		void Deselect()
		{
			foreach (Deck2 d in deck) d.DeselectAll();
			waste.DeselectAll();
			foreach (Deck d in cell) d.DeselectAll();
		}

		Card Selected()
		{
			foreach (Card c in FreeCards()) if (c.IsSelected) return c;
			return null;
		}

		void RemovePair(Card a, Card b)
		{
			makeundo();
			Deselect();
			Cards pa = a.pd, pb = b != null ? b.pd : null;
			Take(a);
			if (b != null) Take(b);
			Score(b != null ? 10 : 5);
			mSound.PlayEffect("/Sound/removepair.mp3");
			after(pa, pb);
		}

		void Move(Card c, Cards d)
		{
			makeundo();
			Deselect();
			Cards p = c.pd;
			Take(c);
			Put(c, d);
			after(p, null);
		}

		void after(Cards p1, Cards p2)
		{
			foreach (Cards p in new Cards[] { p1, p2 })
			{
				Deck2 d = p as Deck2;
				if (d == null) continue;
				if (d.Count > 0 && Top(d).Back) Top(d).Back = false;
				if (d.Count == 0 && Data.ggd.FillEmptySpaces == 1)
				{
					Card c = Top(coloda);
					if (c == null && Data.ggd.dealtowaste > 0) c = Top(waste);
					if (c != null)
					{
						Take(c);
						Put(c, d);
					}
				}
				d.State();
			}
			coloda.State();
			waste.State();
			foreach (Deck x in cell) x.State();
			infoupdate();
			chk();
		}

		void coloda_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop > 0 || Data.state != 0) return;
			if (Data.time == 0) StartTimer();
			if (e.Action == CardAction.Drop) return;
			Deal();
		}

		public void Deal()
		{
			Deselect();
			if (coloda.Count == 0)
			{
				if (Data.ggd.dealtowaste <= 0 || waste.Count == 0) return;
				if (Data.ggd.redeal != 10000 && Data.redeal2 >= Data.ggd.redeal) return;
				makeundo();
				Data.redeal2++;
				while (waste.Count > 0)
				{
					Card c = Top(waste);
					Take(c);
					c.Back = true;
					coloda.Add(c);
				}
				after(null, null);
				return;
			}
			makeundo();
			if (Data.ggd.dealtowaste > 0)
			{
				for (int i = 0; i < Math.Max(1, Data.ggd.draw) && coloda.Count > 0; i++)
				{
					Card c = Top(coloda);
					Take(c);
					Put(c, waste);
				}
			}
			else
			{
				for (int i = 0; i < deck.Length && coloda.Count > 0; i++)
				{
					if (deck[i].Disabled) continue;
					Card c = Top(coloda);
					Take(c);
					Put(c, deck[i]);
					deck[i].State();
				}
			}
			mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
			after(null, null);
		}

		public override bool ForMove(Card c)
		{
			if (Data.time == 0) StartTimer();
			return Data.stop == 0 && Data.state == 0 && IsFree(c);
		}

		public override bool IsTarget(Card c, Cards d)
		{
			if (d is Deck2) return CanBuild(c, d as Deck2) || (Top(d) != null && IsFree(Top(d)) && Data.IsPair(c, Top(d)));
			if (d is Deck && (d as Deck).FreeCell > 0) return CanCell(c, d as Deck) || (Top(d) != null && Data.IsPair(c, Top(d)));
			if (d == waste) return Top(d) != null && Data.IsPair(c, Top(d));
			return false;
		}

		public override bool IsTarget(Card c, Card d)
		{
			return d != null && (IsFree(d) && Data.IsPair(c, d) || IsTarget(c, d.pd));
		}

		void card_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop > 0 || Data.state != 0) return;
			if (Data.time == 0) StartTimer();
			switch (e.Action)
			{
				case CardAction.Drop:
					{
						if (e.Card == null || !IsFree(e.Card)) break;
						Card d = e.obj2 as Card;
						Cards to = d != null ? d.pd : e.obj as Cards;
						if (d == null && to != null) d = Top(to);
						if (d != null && d != e.Card && IsFree(d) && Data.IsPair(e.Card, d)) { RemovePair(e.Card, d); break; }
						if (to is Deck2 && CanBuild(e.Card, to as Deck2)) { Move(e.Card, to); break; }
						if (to is Deck && (to as Deck).FreeCell > 0 && CanCell(e.Card, to as Deck)) { Move(e.Card, to); break; }
						mSound.PlayEffect("/Sound/Error.mp3");
						break;
					}
				case CardAction.DTap:
					if (e.Card != null && IsFree(e.Card) && Data.IsPair(e.Card)) RemovePair(e.Card, null);
					break;
				case CardAction.Tap:
				case CardAction.None:
					{
						Card c = e.Card;
						if (c == null)
						{
							Card s0 = Selected();
							Cards to = sender as Cards;
							if (s0 != null && to is Deck2 && CanBuild(s0, to as Deck2)) Move(s0, to);
							else if (s0 != null && to is Deck && (to as Deck).FreeCell > 0 && CanCell(s0, to as Deck)) Move(s0, to);
							break;
						}
						if (c.Back && c.pd is Deck2 && Top(c.pd) == c)
						{
							makeundo();
							c.Back = false;
							(c.pd as Deck2).State();
							break;
						}
						if (!IsFree(c)) break;
						if (c.IsSelected) { Deselect(); break; }
						Card s = Selected();
						if (s != null)
						{
							if (Data.IsPair(s, c)) { RemovePair(s, c); break; }
							if (c.pd is Deck2 && CanBuild(s, c.pd as Deck2)) { Move(s, c.pd); break; }
							if (c.pd is Deck && (c.pd as Deck).FreeCell > 0 && CanCell(s, c.pd as Deck)) { Move(s, c.pd); break; }
						}
						Deselect();
						if (s == null && Data.IsPair(c)) { RemovePair(c, null); break; }
						c.Select();
						break;
					}
			}
			infoupdate();
		}

		bool Moves()
		{
			if (coloda.Count > 0) return true;
			if (Data.ggd.dealtowaste > 0 && waste.Count > 0 && (Data.ggd.redeal == 10000 || Data.redeal2 < Data.ggd.redeal)) return true;
			var free = FreeCards();
			for (int i = 0; i < free.Count; i++)
			{
				if (Data.IsPair(free[i])) return true;
				for (int j = i + 1; j < free.Count; j++) if (Data.IsPair(free[i], free[j])) return true;
			}
			foreach (Deck2 d in deck)
				foreach (Card c in free)
					if (CanBuild(c, d) && !(d.Count == 0 && c.pd is Deck2 && c.pd.Count == 1)) return true;
			foreach (Deck2 d in deck)
				if (Top(d) != null && Top(d).Back) return true;
			foreach (Deck d in cell)
				foreach (Card c in free)
					if (c.pd is Deck2 && CanCell(c, d)) return true;
			return false;
		}

		bool AllGone()
		{
			if (coloda.Count > 0 || waste.Count > 0) return false;
			foreach (Deck2 d in deck) if (d.Count > 0) return false;
			foreach (Deck d in cell) if (d.Count > 0) return false;
			return true;
		}

		void chk()
		{
			if (AllGone())
			{
				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Win);
			}
			else if (!Moves())
				dm(BoardState.None, Res.ByName("YOULOST"));
		}
	}
}
