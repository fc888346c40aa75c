using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Java.Lang;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	public class Sultan : CGameEngine
	{
		public GridLayout main;
		Deck[] deck;
		Deck[] target;
		Deck coloda;

		Cards list;
		Deck3 coloda3;

		bool allow = false;

		public override void OnLayoutChange (View.LayoutChangeEventArgs e)
		{ 
			size (e.Right - e.Left, e.Bottom - e.Top);
		}

		public override void Dispose ()
		{
		}

		private void SetRowCol (GridLayout grid, View view, int row, int col)
		{
			if (view.Parent == grid) grid.RemoveView (view);
			grid.AddView (view, new GridLayout.LayoutParams (GridLayout.InvokeSpec (row), GridLayout.InvokeSpec (col)));
		} 

		public override void TimerProc()
		{
			Data.time++;
			if (Data.score == 1 && Data.time%10==0) {
				if (Data.s4et - 2 >= 0) {
					Data.s4et -= 2;
				}
			}
			infoupdate();
		}

		private void Score(int s)
		{
			if (Data.score == 1) {
				if (Data.ggd.Golf > 0) {
					if (s == 10) {
						Data.s4et += 1 + Data.bonus;
						Data.bonus++;
					} else if (s == -5) {
						Data.bonus = 0;
						Data.s4et += s;
					}
					if (Data.s4et<0) Data.s4et = 0;
					infoupdate ();
				}
				else
				{
					Data.s4et += s;
					if (Data.s4et<0) Data.s4et = 0;
					infoupdate ();
				}
			}
			else if (Data.score == 2 || Data.score == 3) {
				if (s == 10) {
					Data.s4et += 5;
					infoupdate();
					return;
				}
			}
		}

		public override void Update ()
		{ 
			if (deck != null) {
				for (int i = 0; i < deck.Length; i++) {
					deck [i].Update ();
				}
			}
			if (target != null) {
				for (int i = 0; i < target.Length; i++) {
					target [i].Update ();
				}
			}
			if (coloda != null) {
				if (coloda != null) {
					coloda.Update ();
				}
			}
			if (coloda3 != null) {
				if (coloda3 != null) {
					coloda3.Update ();
				}
			}
		}

		public Sultan (RelativeLayout cnv) : base (cnv)
		{
			main = new GridLayout (Card._Activity);
			main.RowCount = 4;
			main.ColumnCount = 5;
			canva.AddView (main);
		}

		void coloda_cHandler (object sender, DeckArgs e)
		{
			coloda_PointerPressed (sender);
		}

		void makecolumns ()
		{
			main.RemoveAllViews ();
			if (deck != null) {
				for (int i = 0; i < deck.Count ();i++) {
					if (deck [i] != null) {
						deck [i].cHandler -= new Cards.CardHandler (tableau_cHandler);
						deck [i].clear (true);
					}
				}
			}
			if (target != null) {
				for (int i = 0; i < target.Count ();i++) {
					if (target [i] != null) {
						target [i].cHandler -= new Cards.CardHandler (target_cHandler);
						target [i].clear (true);
					}
				}
			}
			if (coloda != null) {
				coloda.cHandler -= new Cards.CardHandler (coloda_cHandler);
				coloda.clear (true);
			}
			if (coloda3 != null) {
				coloda3.cHandler -= new Cards.CardHandler (coloda3_cHandler);
				coloda3.clear (true);
			}

			deck = new Deck[Data.ggd.ca];
			target = new Deck[Data.ggd.ct];
			coloda = new Deck ();
			coloda.IsStack = true;
			coloda3 = new Deck3 ();
			list = new Cards ();
			list.Multiselect = true;

			int row = 0; 
			int col = 0; 

			for (int i = 0; i < Data.ggd.ca; i++) {
				deck [i] = new Deck ();
				deck [i].Active = true;
				deck [i].Back = false;
				deck [i].DropZone = true;
				deck [i].Type = DeckType.Tableau;
				deck [i].U0 = i;
				if (Data.ggd.tableausequence != null) {
					deck [i].SEQ = Data.ggd.tableausequence [i];
				} else {
					deck [i].SEQ = Data.ggd.sequence;
				}
				if (Data.ggd.TableauBase != null) {
					deck [i].TargetBase = Data.ggd.TableauBase [i];
				}
				if (Data.ggd.Spec != null) {
					deck [i].Spec = Data.ggd.Spec [i];
				}
				else
				{
					deck [i].Spec = Special.None;
				}
				deck [i].FreeCell = 1;
				deck [i].cHandler += new Cards.CardHandler (tableau_cHandler);
				if (row >= Data.ggd.ca / 2) {
					row = 0;
					col = 4;
				}
				SetRowCol (main, deck [i].bsw, row, col);
				row++;
			}
			for (int i = 0; i < target.Length; i++) {
				target [i] = new Deck ();
				target [i].Active = true;
				target [i].Back = false;
				target [i].DropZone = true;
				target [i].U0 = i;
				if (Data.ggd.targetorcell != null) {
					target [i].FreeCell = 0;
				}
				if (Data.ggd.TargetBuild != null) {
					target [i].Build = Data.ggd.TargetBuild [i];
				}
				target [i].Type = DeckType.Foundation;
				if (Data.ggd.TargetBase != null) {
					target [i].TargetBase = Data.ggd.TargetBase [i];
				}
				if (i >= Data.ggd.targetsequence.Count ()) {
					target [i].SEQ = Data.ggd.targetsequence [0];
				} else {
					target [i].SEQ = Data.ggd.targetsequence [i];
				}
				target [i].cHandler += new Cards.CardHandler (target_cHandler);
				SetRowCol (main, target [i].bsw, Data.ggd.deal [i], Data.ggd.open [i]);
			}

			coloda.Back = true;
			coloda.Multiselect = true;
			coloda.Active = true;
			coloda.cHandler += new Cards.CardHandler (coloda_cHandler);

			coloda3.Back = false;
			coloda3.Multiselect = true;
			coloda3.OneCard = false;
			coloda3.Active = true;
			coloda3.cHandler += new Cards.CardHandler (coloda3_cHandler);
			SetRowCol (main, coloda3.sw, 3, 1);

			SetRowCol (main, coloda.bsw, 3, 3);

			allow = true;
		}

		public override void newgame(bool regenerate = false)
		{
			Data.reset = 0;
			Data.bonus = 0;
			allow = false;

			Data.state = 0;

			if (Data.score == 1)
			{
				Data.s4et = 0;
			}
			if (Data.score == 2)
			{
				Data.s4et = -52;
			}
			if (Data.score == 3)
			{
				Data.s4et = -52+ mUtils.Stat.vegas;
			}
			Data.time = 0;

			Data.stop = 0;

			Data.setggd ();

			undo.Clear ();
			this.dm (BoardState.Undo);

			StopTimer ();

			if (!regenerate) {
				mSound.PlayEffect ("/Sound/Shuffle_Cards.mp3");
			}

			Data.setggd ();
			makecolumns ();

			this.setbaseimages (false);

			if (Data.score == 2 || Data.score == 3) {
				if (Data.VegasLimit == 1) {
					Data.ggd.redeal = Data.ggd.draw - 1;
				}
			}

			CColGen gen = new CColGen ();
			gen.suits = Data.ggd.suits;
			gen.Decs = Data.ggd.numdeck + 1;
			gen.Back = (Data.ggd.allopen != 1);
			if (Data.ggd.cards != null)
			{
				gen.ranges = Data.ggd.cards;
			}
			gen.Generate(regenerate);

			target [1].Insert (gen.Get (1, Card.RangeA), 0);
			target [4].Insert (gen.Get (1, Card.RangeK), 0);
			for (int i = 0; i < Data.ggd.ct; i++) {
				switch (i) {
				case 1:
					continue;
				case 4:
					continue;
				}
				target [i].Insert (gen.GetRange (Card.RangeK), 0);
			}

			for (int i = 0; i < Data.ggd.ca; i++) {
				deck [i].Insert (gen.Get (), 0);
			}

			Card cc;
			while ((cc = gen.Get ()) != null) {
				cc.Back = true;
				coloda.Add (cc);
			}

			Data.redeal2 = Data.ggd.redeal;

			coloda.State ();

			infoupdate ();

			resize ();
			this.dm(BoardState.UnProgress);
		}

		static Deck DeckFromCard (Card c)
		{
			if ((c.pd != null) && (c.pd is Deck)) {
				Deck d = c.pd as Deck;
				if (!d.IsStack && (d.FreeCell == 1)) {
					return d;
				}
			}
			return null;
		}

		static Deck TargetFromCard (Card c)
		{
			if ((c.pd != null) && (c.pd is Deck)) {
				Deck d = c.pd as Deck;
				if (!d.IsStack && (d.FreeCell == 0)) {
					return d;
				}
			}
			return null;
		}

		public override void DealNext ()
		{
		}

		public override void DealGolf ()
		{
		}

		public override void autofinishStart ()
		{
		}
			
		bool chkend ()
		{
			if (coloda3.Count > 0) { return false; }
			if (coloda.Count > 0) { return false; } 

			for (int i = 0; i < Data.ggd.ca; i++) {
				if (deck [i].Count > 0) { return false; }
			}

			return true;
		}

		Deck SelectedDeck ()
		{
			for (int i = 0; i < Data.ggd.ca; i++) {
				if (deck [i].FirstSelected () != null) {
					return deck [i];
				}
			}
			return null;
		}
			
		Card SelectedFromColoda ()
		{
			Card cfirst = null;
			if ((cfirst = coloda3.FirstSelected ()) != null) {
				return cfirst;
			}
			return null;
		}

		public override bool ForMove (Card c)
		{
			if (c.Back == true) {
				return false;
			}

			if (Data.time == 0) { 
				StartTimer (); 
			}
			if (Data.ggd.basecard == 0) {
				Data.ggd.basecard = c.Range;
				setbaseimages (false);
			}
			if (coloda3.Contains (c)) {
				coloda3.Select05 (c);
				for (int i = 0; i < Data.ggd.ca; i++) {
					deck [i].DeselectAll ();
				}
				for (int i = 0; i < Data.ggd.ct; i++) {
					target [i].DeselectAll ();
				}
				return true;
			}
			if (TargetFromCard (c) != null) {
				for (int i = 0; i < Data.ggd.ca; i++) {
					deck [i].DeselectAll ();
				}
				for (int i = 0; i < Data.ggd.ct; i++) {
					target [i].DeselectAll ();
				}
				coloda3.DeselectAll ();
				return false;
			}
			if (DeckFromCard (c) != null) {
				for (int i = 0; i < Data.ggd.ca; i++) {
					deck [i].DeselectAll ();
				}
				for (int i = 0; i < Data.ggd.ct; i++) {
					target [i].DeselectAll ();
				}
				coloda3.DeselectAll ();
				c.Select05 ();
				return true;
			}

			return false;
		}

		bool Select (Card c)
		{
			if (c.Back == true) {
				return false;
			}

			if (Data.time == 0) { 
				StartTimer (); 
			}
			if (Data.ggd.basecard == 0) {
				Data.ggd.basecard = c.Range;
				setbaseimages (false);
			}
			if (coloda3.Contains (c)) {
				coloda3.Select (c);
				for (int i = 0; i < Data.ggd.ca; i++) {
					deck [i].DeselectAll ();
				}
				for (int i = 0; i < Data.ggd.ct; i++) {
					target [i].DeselectAll ();
				}
				return true;
			}
			if (TargetFromCard (c) != null) {
				for (int i = 0; i < Data.ggd.ca; i++) {
					deck [i].DeselectAll ();
				}
				for (int i = 0; i < Data.ggd.ct; i++) {
					target [i].DeselectAll ();
				}
				coloda3.DeselectAll ();
				return false;
			}
			if (DeckFromCard (c) != null) {
				for (int i = 0; i < Data.ggd.ca; i++) {
					deck [i].DeselectAll ();
				}
				for (int i = 0; i < Data.ggd.ct; i++) {
					target [i].DeselectAll ();
				}
				coloda3.DeselectAll ();
				c.Select ();
				return true;
			}

			return false;
		}

		void Deselect ()
		{
			for (int i = 0; i < Data.ggd.ca; i++) {
				deck [i].DeselectAll ();
			}
			for (int i = 0; i < Data.ggd.ct; i++) {
				target [i].DeselectAll ();
			}
			coloda3.DeselectAll ();
		}

		public override bool SaveStateToStream (Stream stream, bool isundo)
		{
			if (Data.state != 0)
			{
				return false;
			}

			Data.ToStream (stream);

			byte[] extd;

			for (int i = 0; i < Data.ggd.ca && i < deck.Count (); i++) {
				extd = new byte[] { 211, 211, 211, (byte)i };
				deck [i].SaveToStream (extd, stream);
			}
			for (int i = 0; i < Data.ggd.ct && i < target.Count (); i++) {
				extd = new byte[] { 212, 212, 212, (byte)i };
				target [i].SaveToStream (extd, stream);
			}
			extd = new byte[] { 213, 213, 213, 1 };
			coloda.SaveToStream (extd, stream);

			extd = new byte[] { 214, 214, 214, 1 };
			coloda3.SaveToStream (extd, stream);

			extd = new byte[] { 215, 215, 215, 1 };
			list.SaveToStream (extd, stream);

			if (!isundo)
			{
				undo.Save();
			}

			return true;
		}

		void makeundo ()
		{
			MemoryStream stream = new MemoryStream ();
			SaveStateToStream (stream ,true);
			undo.Add (new UndoItem (stream));

			this.dm(BoardState.Undo);
		}

		void coloda3Remove (Card c)
		{
			coloda3.Remove (c, false);
			if (coloda3.Count == 0) {
				if (list.Count > 0) {
					for (int i = Data.ggd.draw; (list.Count > 0) && (i > 0); i--) {
						Card tmp = list [list.Count - 1];
						list.Remove (tmp);
						coloda3.Insert (tmp, 0);
					}
				}
			}
		}

		void desk_PointerPressed (object sender)
		{
			if (Data.stop == 1)
			{
				return;
			}
				
			if (sender is Deck)
			{
				Deck target = sender as Deck;
				if ((target != null) && (target.Count == 0) && (target.FreeCell == 1)) 
				{
					Deck ddf = SelectedDeck ();
					Card c;
					if (ddf != null) {
						c = ddf [0];

						Card cgg = new Card (c.Suit, c.Range);

						makeundo ();

						ddf.Remove (c, false);
						target.Insert (cgg, 0);
						chk ();
						return;
					}

					c = SelectedFromColoda ();
					if (c!= null) {
						Card cgg = new Card (c.Suit, c.Range);

						makeundo ();
						coloda3Remove(c);
						target.Insert (cgg, 0);
						chk ();
						return;
					}
				}
			}
		}

		bool SuitTargets (int suit)
		{
			int min = 100;
			int max = 0;
			for (int i = 0; i < Data.ggd.ct; i++) {
				if (target [i].Count < min) {
					min = target [i].Count;
				}
				if (target [i].Count > max) {
					max = target [i].Count;
				}
			}
			if (min == max) {
				return true;
			}
			for (int i = 0; i < Data.ggd.ct; i++) {
				if (target [i].Count > min) {
					return suit == target [i] [0].Suit;
				}
			}
			return false;
		}

		bool IsNext(Card target, Card source, bool targ = false, bool sele = false)
		{
			if (targ && Data.ggd.targetanybysuit > 0)
			{
				if (!SuitTargets(target.Suit))
				{
					return false;
				}
			}

			if (target.pd is Deck2 && !sele && !targ)
			{
				if ((target.pd as Deck2).Storage != 200)
				{
					if ((target.pd as Deck2).Storage <= (target.pd as Deck2).Count)
					{
						return false;
					}
					else
					{
						if (source.pd is Deck2)
						{
							if ((target.pd as Deck2).Storage < (target.pd as Deck2).Count + (source.pd as Deck2).Count - source.posY)
							{
								return false;
							}
						}
					}
				}
			}
			if (targ && Data.ggd.TargetBuild != null && source.pd.Type == DeckType.Foundation && source.pd.Build == Ranges.AnyButExist)
			{
				if (source.pd.Equals(this.target[0]))
				{
					return true;
				}
				for (int i = 0; i < Data.ggd.ct; i++)
				{
					if (source.pd.Equals(this.target[i]))
					{
						if (i == 0)
						{
							return true;
						}
						else
						{
							if (this.target[i - 1].FreeCell == 0)
							{
								if (this.target[i - 1].FirstByRange(target.Range) != null)
								{
									return true;
								}
							}
						}
					}
				}
				return false;
			}
			return Data.IsNext(target, source, targ, sele);
		}

		void tableau_cHandler (object sender, DeckArgs e)
		{
			if (Data.stop == 1)
			{
				return;
			}
			if (e.Card == null)
			{
				desk_PointerPressed (sender);
				return;
			}
			switch (e.Action)
			{
			case CardAction.DTap:
				{
					Deck t = sender as Deck;
					if (t[0].Equals(e.Card))
					{
						e.Card.Deselect();
						for (int i = 0; i < Data.ggd.ct; i++) {
							Deck d = target[i];
							if ((d.Count > 0) && (d.FreeCell == 0) && (i != 4)) {
								Card c = d[0];
								if (IsNext (e.Card, c, true, false)) {
									if (Data.IsTargetColor(c, e.Card, coloda.Count == 0 && coloda3.Count == 0)) {

										Card cgg = new Card (e.Card.Suit, e.Card.Range);

										makeundo ();

										t.Remove (e.Card, false);
										d.Insert (cgg, 0);
										Score (10);
										chk ();
										return;
									}
								}
							}
						}
						return;
					}
				}
				break;
			case CardAction.None:
				Deselect();
				break;
			case CardAction.Tap:
				if (e.Card.IsSelected == false)
				{
					Deselect();
					e.Card.Select();
				}
				else
				{
					Deselect();
				}
				break;
			case CardAction.Drop:
				if (e.obj != null)
				{
					Deck target = e.obj as Deck;
					Deck source = sender as Deck;
					if (target.FreeCell == 1)
					{
						if (target.Count == 0)
						{
							Card c = e.Card;

							makeundo ();

							source.Remove (c, false);
							c.Deselect();
							target.Add(c);
						}
					}
					else if (target.FreeCell == 0)
					{
						if (!Select (e.Card))
						{
							break;
						}
						Card my = e.Card;
						Card nt = target [0];
						if (my != null)
						{
							if (IsNext(my, nt, true, false)) {
								if (Data.IsTargetColor(nt, e.Card, coloda.Count == 0 && coloda3.Count == 0)) {

									makeundo ();

									source.Remove (my, false);
									my.Deselect ();
									target.Insert (my, 0);
									Score (10);
									chk ();
								}
							}
							coloda3.Deselect ();
							return;
						}
					}
				}
				Deselect();
				break;
			}
		}

		void target_cHandler (object sender, DeckArgs e)
		{
			if (Data.stop == 1)
			{
				return;
			}
			if (e.Card == null)
			{
				desk_PointerPressed (sender);
				return;
			}
			switch (e.Action)
			{
			case CardAction.None:
				Deselect();
				break;
			case CardAction.Drop:
				Deselect ();
				break;
			case CardAction.DTap:
				Deselect();
				break;
			case CardAction.Tap:
				Deck t = sender as Deck;

				if (t.Equals (target [4])) {
					return;
				}

				Card c = null;
				Deck d = SelectedDeck ();

				if (d != null) {
					c = d [0];
					if (IsNext (c, e.Card, true, false)) {
						if (Data.IsTargetColor (e.Card, c, coloda.Count == 0 && coloda3.Count == 0)) {

							Card cgg = new Card (c.Suit, c.Range);

							makeundo ();

							d.Remove (c, false);
							t.Insert (cgg, 0);
							Score (10);
							chk ();
							return;
						}
					}
				}

				c = SelectedFromColoda ();
				if (c != null) {
					if (IsNext (c, e.Card, true, false)) {
						if (Data.IsTargetColor (c, e.Card, coloda.Count == 0 && coloda3.Count == 0)) {

							Card cgg = new Card (c.Suit, c.Range);

							makeundo ();

							coloda3Remove(c);

							t.Insert (cgg, 0);
							Score (10);
							chk ();
							return;
						}
					}
				}
				break;
			}
			chk ();
		}

		void coloda_PointerPressed (object sender)
		{
			if (Data.stop == 1)
			{
				return;
			}

			if (Data.time == 0) { 
				StartTimer (); 
			}
			if (Data.ggd.basecard == 0) {
				if (coloda.Count > 0) {
					Data.ggd.basecard = coloda [0].Range;
					setbaseimages (false);
				}
			}
			if (coloda.Count > 0) {
				if (Data.ggd.WasteCapasity > coloda3.Count) {

					makeundo ();

					Card cc = null;

					while (coloda3.Count > 0)
					{
						cc = coloda3[0];
						coloda3.Remove (cc, false);
						list.Add (cc);
					}

					for (int i = Data.ggd.draw, j = coloda.Count - 1; (j >= 0) && (i > 0); i--) {
						Card cd = coloda [j];
						coloda.Remove (cd, false);
						coloda3.Add (cd);
						j--;
					}
				} else {
					mSound.PlayEffect ("/Sound/Error.mp3");
				}
			} else {
				if (Data.redeal2 > 0 && (list.Count > 0 || coloda3.Count > 0)) {

					mSound.PlayEffect ("/Sound/Dealing_Cards.mp3");

					makeundo ();

					Card cc = null;
					while (coloda3.Count > 0) {
						cc = coloda3 [0];
						coloda3.Remove (cc, false);
						list.Add (cc);
					}

					cc = null;

					while (list.Count > 0)
					{
						cc = list[list.Count - 1];
						list.Remove (cc);
						coloda.Add (cc);
					}

					Data.redeal2--;
				}
				else
				{
					mSound.PlayEffect ("/Sound/Error.mp3");
				}
			}
		}

		void coloda3_PointerPressed (object sender)
		{
			if (Data.stop == 1)
			{
				return;
			}
			if (coloda3.Count > 0) {
				if (Data.time == 0) { 
					StartTimer (); 
				}

				if (coloda3 [coloda3.Count - 1].IsSelected) {
					coloda3 [coloda3.Count - 1].Deselect ();
				} else {
					Deselect ();
					coloda3 [coloda3.Count - 1].Select ();
					if (Data.ggd.basecard == 0) {
						Data.ggd.basecard = coloda3 [coloda3.Count - 1].Range;
						setbaseimages (false);
					}
				}
			}
		}

		void coloda3_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop == 1)
			{
				return;
			}
			switch (e.Action)
			{
			case CardAction.DTap:
				if (coloda3[coloda3.Count - 1].Equals(e.Card))
				{
					e.Card.Deselect();
					for (int i = 0; i < Data.ggd.ct; i++)
					{
						Deck d = target[i];
						if ((d.Count > 0) && (d.FreeCell == 0) && (i != 4))
						{
							Card c = d[0];
							if (IsNext(e.Card, c, true, false))
							{
								if (Data.IsTargetColor(c, e.Card, coloda.Count == 0 && coloda3.Count == 0))
								{
									Card cgg = new Card(e.Card.Suit, e.Card.Range);

									makeundo ();

									coloda3Remove(e.Card);

									d.Insert(cgg, 0);
									Score(10);
									chk();
									return;
								}
							}
						}
					}
				}
				break;
			case CardAction.None:
				coloda3.Deselect();
				return;
			case CardAction.Tap:
				coloda3_PointerPressed(sender);
				return;
			case CardAction.Drop:
				if (e.obj != null)
				{
					Deck target = e.obj as Deck;
					if (target.FreeCell == 1)
					{
						if (target.Count == 0)
						{
							Card c = e.Card;

							makeundo ();

							coloda3Remove(c);

							c.Deselect();
							target.Add(c);

						}
					}
					else if (target.FreeCell == 0)
					{
						Card my;
						Card nt;
						if (!Select(e.Card))
						{
							break;
						}
						my = e.Card;
						nt = target[0];
						if (my != null)
						{
							if (IsNext(my, nt, true, false))
							{
								if (Data.IsTargetColor(nt, e.Card, coloda.Count == 0 && coloda3.Count == 0))
								{
									makeundo ();

									coloda3Remove(my);
									my.Deselect();
									target.Insert(my, 0);
									Score(10);
									chk();
								}
							}
							coloda3.Deselect();
							return;
						}
					}
				}
				coloda3.Deselect();
				break;
			}
		}

		void chk()
		{
			if (chkend())
			{
				Data.stop = 0;
				undo.Clear();
				this.dm(BoardState.Win);
			}
		}

		public override bool LoadState (byte[] array, bool isundo = false)
		{
			if (array == null) {
				return false;
			}

			allow = false;

			if (Data.FromBytes (array))
			{
				if (!isundo)
				{
					undo.Load();
				}

				this.dm(BoardState.Undo);
				this.dm (BoardState.SpecialButton);

				makecolumns();

				setbaseimages(false);

				byte[] extd; 

				for (int i = 0; i < Data.ggd.ca; i++) {
					extd = new byte[]{ 211, 211, 211, (byte)i };
					deck [i].clear (false);
					deck [i].FromBytes (extd, array);
					deck [i].State ();
				}
				for (int i = 0; i < target.Length; i++) {
					extd = new byte[]{ 212, 212, 212, (byte)i };
					target [i].clear (false);
					target [i].FromBytes (extd, array);
					target [i].State ();
				}

				extd = new byte[]{ 213, 213, 213, 1 };
				coloda.clear (false);
				coloda.FromBytes (extd, array);
				coloda.State ();

				extd = new byte[]{ 214, 214, 214, 1 }; 
				coloda3.clear (false);
				coloda3.FromBytes (extd, array);

				extd = new byte[]{ 215, 215, 215, 1 }; 
				list.clear (false);
				list.FromBytes (extd, array);

				infoupdate ();

				resize ();

				StartTimer ();

				Data.stop = 0;

				return true;
			}
			return false;
		}

		void setbaseimages(bool empty = false)
		{
			for (int i=0;i<Data.ggd.ca;i++) {
				deck[i].State();
			}
			for (int i=0;i<target.Length;i++) {
				target[i].State();
			}
		}

		int Width = 0;
		int Height = 0;

		void size (int w, int h)
		{
			Width = w;
			Height = h;
			if (deck != null)
			{
				resize();
			}
		}

		void resize ()
		{
			int w = Width;
			int h = Height;

			if (w == 0 || h == 0 || !allow) {
				return;
			}

			int col = w / 5;
			int row = h / 4;

			Cards._cw = Data.MaxCardWidthW;
			while (Cards._cw > col * 0.9) {
				Cards._cw--;
			}
			Cards._ch = Card.shfromw (Cards._cw);
			while (Cards._ch > row * 0.9) {
				Cards._ch--;
			}
			Cards._cw = Card.swfromh (Cards._ch);

			main.SetWH (w, h);
			ChkCardSize ();
			Data.cw = Cards._cw;
			Data.ch = Cards._ch;

			for (int i = 0; i < Data.ggd.ca; i++) {
				deck [i].Size (col, row, 0);
			}
			for (int i = 0; i < target.Length; i++) {
				target [i].Size (col, row, 0);
			}
			coloda.Size (col, row, 0);
			coloda3.Size (col, row);
		}

		public override bool IsTarget(Card e, Card s)
		{
			return false;
		}
		public override bool IsTarget(Card e, Cards d)
		{
			if (d is Deck)
			{
				Deck deck = d as Deck;

				if (deck.Contains(e))
				{
					return false;
				}

				if (deck.Type == DeckType.Foundation)
				{
					if (deck.U0 == 4)
					{
						return false;
					}
					if (deck.Count < deck.FreeCell)
					{
						return true;
					}
					if (deck.Count == 0)
					{
						return true;
					}
					if (IsNext(e, deck[0], true, false))
					{
						if (Data.IsTargetColor(deck[0], e, coloda.Count == 0 && coloda3.Count == 0))
						{
							return true;
						}
					}
				}
				else if (deck.Type == DeckType.Tableau)
				{
					if (deck.Count == 0)
					{
						if (Data.ggd.NoMovesToEmpty == 0 || (Data.ggd.AnyFromWaste == 1 && e.pd.Equals(coloda3)))
						{
							return true;
						}
					}
					return false;
				}
			}
			return false;
		}
	}
}
