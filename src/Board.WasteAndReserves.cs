/*
 * Restores a saved game from bytes, arranges the board's layout views, and handles taps, double
 * taps and drops on the waste pile (coloda3), the reserve piles (reserve), the reserv pile and
 * empty columns. The three card handlers share one pattern: each does nothing while Data.stop is
 * 1, and each move calls makeundo before any pile changes and then chk after the change. A double
 * tap searches in a fixed order: started foundations first, then empty foundations, then tableau
 * piles, and it stops at the first pile that accepts the card. Drops branch on the type of e.obj,
 * and any path that moves no card ends by clearing the selection.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using mUtils;
namespace fenmevan
{
	public partial class Board : CGameEngine
	{
		/// <summary>
		/// Returns false when array is null or Data.FromBytes rejects it. Otherwise it rebuilds
		/// every pile from the same array and returns true. When isundo is true, undo.Load is
		/// skipped.
		/// </summary>
		public override bool LoadState (byte[] array, bool isundo = false)
		{
			if (array == null) {
				
				return false;
			}
				// allow is cleared before anything is rebuilt, and this method never sets it back.
				allow = false;
				if (Data.FromBytes (array)) {
					if (!isundo)	undo.Load ();
					dm (BoardState.Undo);
					dm (BoardState.SpecialButton);
					// Columns and base images are set up before any pile is refilled. The loops
					// below then index deck, target and reserve using the counts held in Data.ggd.
					makecolumns ();
					setbaseimages ();
					byte[] b=new byte[4];
					for (int i=0; i<Data.ggd.ca; i++) {

						// Each pile is found in the array by a four-byte key. The first three
						// bytes are a repeated marker that differs between pile groups, and the
						// fourth is the pile index. With ca of 8, the tableau keys therefore end
						// in 0 through 7.
						b = new byte[]{ 211, 211, 211, (byte)i };
						// Each pile is emptied before FromBytes so the restored cards replace its
						// old contents. State is then called to refresh how the pile looks.
						deck [i].     clear (false);
						deck [i].FromBytes (b, array);
						deck [i].     State ();

					}
				
					// Foundations are restored with their own marker, one pile per entry of
					// target.
					for (int i=0; i<target.Length; i++) {
						b = new byte[]{ 212, 212, 212, (byte)i };
						target [i].     clear (false);
						target [i].FromBytes (b, array);
						target [i].     State ();
					
					}
					// dealtbases runs only after both tableau and foundations hold their restored
					// cards.
					dealtbases ();
					// Reserves exist only when rdeal is set, and one reserve pile is read for each
					// entry in rdeal.
					if (Data.ggd.rdeal != null) {

						for (int i=0; i<Data.ggd.rdeal.Count(); i++) {
							b = new byte[]{ 217, 217, 217, (byte)i };
							reserve [i].     clear (false);
							reserve [i].	FromBytes (b, array);
							reserve [i].     State ();
						}
						// A third option value above zero turns the last reserve face down. The
						// length check keeps ropt[2] from being read when the option array is
						// shorter.
						if (Data.ggd.ropt.Length >= 3 && Data.ggd.ropt [2] > 0)
							reserve [reserve.Length - 1].Back = true;


					}

				// The single piles (stock, waste, list and reserv) all use index 1 as their fourth
				// key byte. Of these, only the stock gets a State refresh here.
				b = new byte[]{ 213, 213, 213, 1 };
				coloda.     clear (false);
				coloda.     FromBytes (b, array);
				coloda.     State ();
				b = new byte[]{ 214, 214, 214, 1 };
				coloda3.	clear (false);
				coloda3.	FromBytes (b, array);
				b = new byte[]{ 215, 215, 215, 1 };
				list.	clear (false);
				list.	FromBytes (b, array);
				b = new byte[]{ 216, 216, 216, 1 };
				reserv.	clear (false);
				reserv.	FromBytes (b, array);
					// After the piles are loaded, the board is shown, the panels are reordered and
					// the timer restarts. Setting Data.stop to 0 re-enables the card handlers,
					// which all return early while it is 1.
					main2.Visibility = ViewStates.Visible;
					infoupdate();
					setsp ();
					PanelState ();
					StartTimer ();
				Data.stop = 0;
					return true;
				}
				return false;
	
		}

		/// <summary>
		/// Refreshes the look of the first ca tableau piles and of every foundation.
		/// </summary>
		void setbaseimages (bool empty = false)
		{
			for (int i = 0; i < Data.ggd.ca; i++)
				deck [i].State ();
			for (int i = 0; i < target.Length; i++)
				target [i].State ();
		}
	
		/// <summary>
		/// Semi-opaque grey, with alpha 200 out of 255.
		/// </summary>
		Color tbclr = Color.Argb (200, 160, 160, 160);
		/// <summary>
		/// Builds the panel, two RowLayouts with zero spacing and the reserve scroll view. Only the
		/// panel is attached to the canvas here; PanelState decides what goes inside it.
		/// </summary>
		public Board (RelativeLayout cnv)
			: base (cnv)
		{
			panel = new LinearLayout (Card._Activity);
			main = new RowLayout (Card._Activity);
			main2 = new RowLayout (Card._Activity);
			main.horizontalSpacing = 0;
			main.verticalSpacing = 0;
			main2.horizontalSpacing = 0;
			main2.verticalSpacing = 0;
			rsw = new ScrollView (Card._Activity);
		

			main2.SetPadding (0, 0, 0, 0);



			canva.AddView (panel);

			// A vertical panel stacks the children that PanelState adds from top to bottom.
			panel.Orientation = Orientation.Vertical;
		}

		/// <summary>
		/// Refills the panel in an order set by Data.BaseTop. At 0 the order is the reserve scroll,
		/// then main, then main2. Any other value gives main2, then the reserve scroll, then main.
		/// The reserve scroll is added only when rdeal is set and ropt[0] is nonzero.
		/// </summary>
		public void PanelState ()
		{
			// Android views can have only one parent, so every child is removed before being added
			// again in the new order.
			panel.RemoveAllViews ();
			if (Data.BaseTop == 0) {
				if (Data.ggd.rdeal != null && Data.ggd.ropt [0] != 0) {
					
					rsp.Orientation = Orientation.Horizontal;
					panel.AddView (rsw);
				} 
					panel.AddView (main);
				panel.AddView (main2);
				



			} else {
				panel.AddView (main2);

				if (Data.ggd.rdeal != null && Data.ggd.ropt [0] != 0) {
					
					rsp.Orientation = Orientation.Horizontal;
					panel.AddView (rsw);
				} 
				panel.AddView (main);

			}

			// resize runs after the order is rebuilt, since the child order has changed.
			resize ();
		}

		
		
		/// <summary>
		/// Handles the waste pile. Double tap auto-plays the top card, Tap goes to
		/// coloda3_PointerPressed, and Drop moves the dragged card onto e.obj.
		/// </summary>
		void coloda3_cHandler (object sender, DeckArgs e)
		{
			if (Data.stop == 1)
				return;
			switch (e.Action) {
			case CardAction.DTap:
				// Only the top waste card, the last one in the pile, reacts to a double tap.
				if (coloda3[coloda3.Count-1].Equals (e.Card)) {
					
					e.Card.Deselect ();
					// First pass: foundations that already hold cards and have FreeCell 0. A
					// foundation's current card sits at index 0, because cards are inserted at the
					// front.
					for (int i = 0; i < Data.ggd.ct; i++) {
						Deck d = target [i];
						if (d.Count > 0 && d.FreeCell == 0) {
							Card c = d [0];
							
							if (IsNext (e.Card, c, true, false)) {

								// The last argument is true only when the stock and the waste are
								// both empty.
								if (Data.IsTargetColor (c, e.Card, coloda.Count == 0 && coloda3.Count == 0)) {
									// A new Card with the same suit and range goes onto the
									// foundation, while coloda3Remove takes the original out of
									// the waste. makeundo runs before both so the snapshot holds
									// the earlier position.
									Card cd = new Card (e.Card.Suit, e.Card.Range);
									makeundo ();
									coloda3Remove (e.Card);
									d.Insert (cd, 0);
									Score (10);
									chk();
									return;
								}


							}


						}
						
					}
					
					
					// Second pass: empty foundations. These are tried only for a card of the base
					// rank, or when TargetBase is set, in which case CanPutToEmptyTarget decides.
					for (int i = 0; i < Data.ggd.ct; i++) {
						Deck d = target [i];
						if (d.Count == 0 && d.FreeCell == 0 && (e.Card.Range == Data.ggd.basecard || Data.ggd.TargetBase != null)) {
							if (CanPutToEmptyTarget (e.Card, d)) {
								Card cd = new Card (e.Card.Suit, e.Card.Range);
								makeundo ();
								coloda3Remove (e.Card);
								d.Insert (cd, 0);
								Score (10);
								chk();
								return;
							}

						}
						
					}
					// Third pass: tableau piles that are enabled and have NoBuild 0. Because the
					// earlier passes return on success, a card that fits both a foundation and a
					// column always goes to the foundation.
					for (int i = 0; i < deck.Length; i++) {
						if (deck [i].Disabled == false && deck [i].NoBuild == 0) {
							if (deck [i].Count > 0) {
								// A non-empty column accepts the card when it follows the column's
								// last card and IsColor returns false for the pair. This move adds
								// no score.
								if (IsNext (deck [i] [deck [i].Count - 1], e.Card, false, false) &&
									Data.IsColor (deck [i] [deck [i].Count - 1], e.Card, false, false) == false) {
																			
										Card cd = new Card (e.Card.Suit, e.Card.Range);
										makeundo ();
										coloda3Remove (e.Card);
										deck [i].Add (cd);
									chk();
									return;
										
								}
							} else if ((Data.ggd.anytoempty > 0 && deck [i].TargetBase <= 0) || CanMoveToEmpty (e.Card, deck [i])) {

								// An empty column needs either anytoempty with no positive
								// TargetBase, or CanMoveToEmpty. After that, CanMoveToTableau must
								// pass and NoMovesToEmpty must be 0.
								if (CanMoveToTableau (deck [i], e.Card)) {
									
									if (Data.ggd.NoMovesToEmpty == 0) {
										Card cd = new Card (e.Card.Suit, e.Card.Range);
										makeundo ();
										coloda3Remove (e.Card);

										deck [i].Add (cd);
										chk();
										return;
									}
								}
							}
					}
					}
				
				
				}


				break;
			case CardAction.Tap:
				coloda3_PointerPressed (sender);
				return;
		

			// e.obj is the pile the card was dropped on. The dragged card object itself is moved,
			// whereas double tap inserts a copy.
			case CardAction.Drop:
				object o = e.obj;
				if (o != null) {
					
					
					
					if (o is Deck2) {
						Deck2 d = (o as Deck2);
						if (d.NoBuild > 0) {
							Deselect ();
							return;
						}
					

					if (d.Count > 0) {
							
							Card cd2 = e.Card;
							Card last = d [d.Count - 1];
							
							if (last != null) {
							
                                // AnyFromWaste set to 1 lets any waste card onto a non-empty
                                // column, skipping the sequence and colour checks.
                                if ((IsNext(last, cd2, false, false) && !Data.IsColor(cd2, last, false, false)) || Data.ggd.AnyFromWaste == 1)
                                {
									
									makeundo();
									coloda3Remove(cd2);
									cd2.Deselect();
									d.Add(cd2);
									Score(5);
								}

								coloda3.Deselect();
								return;
						}
						
					} else {
							Card cd = e.Card;
							// On an empty column, AnyFromWaste set to 1 also overrides
							// NoMovesToEmpty, but CanMoveToEmpty and CanMoveToTableau must still
							// pass.
							if (Data.ggd.NoMovesToEmpty == 0 || Data.ggd.AnyFromWaste == 1) {
								if (CanMoveToEmpty (cd, d) && CanMoveToTableau (d, cd)) {
									makeundo ();
									coloda3Remove (cd);
									Score (5);
									cd.Deselect ();
									d.Add (cd);
								}
							}
						}
				}
					else if (o is DeckUniversal) {
						// A waste pile flagged NoMoveToReserves refuses every drop onto a reserve.
						if (coloda3.Spec.HasBitFlag (Special.NoMoveToReserves)) {
							coloda3.Deselect ();
							return;
						}
						DeckUniversal d = o as DeckUniversal;
						// The reserve needs free room, meaning Count below Storage, and Select
						// must accept the card. The card goes in at index 0.
						if (d.Count < d.Storage && Select(e.Card,false)) {
							
							makeundo ();
						e.Card.Deselect ();
							coloda3Remove (e.Card);
						d.Insert (e.Card, 0);
							chk ();
						}
					coloda3.Deselect ();
						return;

					} else if (o is Deck) {
						Deck d = (o as Deck);
					
					// If Select refuses the card, the break falls through to the final waste
					// deselect.
					if (!Select(e.Card,false)) break;
					// FreeCell 0 marks a built foundation. A nonzero value makes the pile a cell
					// that holds up to FreeCell cards.
					if (d.FreeCell==0)
						if (d.Count > 0) {
							Card last = d [0];
														
							if (e.Card != null) {
							if (Data.ggd.Joker) {
								// With jokers on, WorkJoker returns a joker in d that this card
								// can stand in for. The card takes the joker's posY slot, and the
								// joker is then moved to index 0.
								Card jk = d.WorkJoker (e.Card);
								if (jk != null) {
									makeundo ();
									coloda3Remove (e.Card);
									e.Card.Deselect ();
							
									d.Insert (e.Card, jk.posY);
									d.Remove (jk,false);
									d.Insert (jk, 0);
									chk ();
									return;
								}



							}

							

                                if (IsNext(e.Card, last, true, false))
                                {

									// A normal foundation move places the card at index 0 and
									// scores 10.
									if (Data.IsTargetColor (last, e.Card, coloda.Count == 0 && coloda3.Count == 0)) {
										makeundo ();
										coloda3Remove (e.Card);
										e.Card.Deselect ();
										d.Insert (e.Card, 0);
										Score (10); chk ();
									}

		
									
								}
							
							coloda3.Deselect ();
								return;
							}
						} else {
							Card cd = e.Card;
							if (cd != null) {							
								if (CanPutToEmptyTarget (cd, d)) {
									
									makeundo ();
									coloda3Remove (cd);
									cd.Deselect ();
									d.Add (cd);
									Score (10); chk ();
								}
							}
						}
					else if (d.Count < d.FreeCell) {
						Card cd = e.Card;
						makeundo ();
						coloda3Remove (cd);
						cd.Deselect ();
						d.Insert (cd, 0);
						chk ();
					}
				} 
			}


			// Every path that did not return ends here, so the waste selection never outlives the
			// gesture.
			coloda3.Deselect ();
			break;
		}
	
	}

		/// <summary>
		/// Handles the reserve piles. The sender is the tapped DeckUniversal, and its card at index
		/// 0 is the one that gets played.
		/// </summary>
		void reserve_cHandler (object sender, DeckArgs e)
		{
			if (Data.stop == 1)
				return;

			

			Card selected = null;
			
			DeckUniversal o = sender as DeckUniversal;
			if (o == null)
				return;

			// An empty reserve with room, such as Storage 1 and Count 0 (1 minus 0 is 1), pulls in
			// the card currently selected on another pile. An empty reserve never selects itself.
			if (o.Count < 1) {
				if (o.Storage - o.Count > 0) {
					selected = Selected ();
					if (selected != null) {
						if (selected.pd is Deck2)
						{
							Deck2 uu = selected.pd as Deck2;
							// From a column, only its last card may come, and only when the column
							// is not foundation-only and not flagged NoMoveToReserves.
							if (!ToFundationOnly(uu) && !uu.Spec.HasBitFlag(Special.NoMoveToReserves) && IsLastInDeck(selected))
							{
								Card cd = new Card(selected.Suit, selected.Range);
								makeundo();
								uu.Remove(selected, false);
								// Taking a card from a column flips the newly exposed face-down
								// card and scores 5.
								if (uu.Count > 0 && uu[uu.Count - 1].Back)
								{
									uu[uu.Count - 1].Back = false;
									Score(5);
								}
								o.Add(cd);
								chkempty();

								chk();
								return;
							}
						}
						else if (selected.pd is DeckUniversal)
						{
							if (selected.pd.Spec.HasBitFlag(Special.NoMoveToReserves))return;
							Card cd = new Card(selected.Suit, selected.Range);
							makeundo();
							(selected.pd as DeckUniversal).Remove(selected, false);
							o.Add(cd);

							chk();

							return;
						}
						else if (selected.pd is Deck3)
						{
							if (selected.pd.Spec.HasBitFlag(Special.NoMoveToReserves)) return;
							   
							Card cd = new Card(selected.Suit, selected.Range);
							makeundo();
							coloda3Remove(selected);
							o.Add(cd);
							chk();

							return;
						}
					}
				}
				return;
			}

			// From here on the reserve is non-empty, so o[0] exists.
			selected = o [0];
			switch (e.Action) {
			case CardAction.DTap:
					// Double tap uses the same three-pass search as the waste pile, but on the
					// reserve's index-0 card.
					o.DeselectAll ();
					for (int i = 0; i < Data.ggd.ct; i++) {
						Deck d = target [i];
						if (d.Count > 0 && d.FreeCell == 0) {
							Card c = d [0];
							
							if (IsNext (selected, c, true, false)) {

								if (Data.IsTargetColor (c, selected, coloda.Count == 0 && coloda3.Count == 0)) {
									Card cd = new Card (selected.Suit, selected.Range);
									makeundo ();
									o.Remove (selected, false);
									d.Insert (cd, 0);
									Score (10);
									chk();
									return;
								}


							}


						}
						
					}
					
					
					for (int i = 0; i < Data.ggd.ct; i++) {
						Deck d = target [i];
						if (d.Count == 0 && d.FreeCell == 0 && (selected.Range == Data.ggd.basecard || Data.ggd.TargetBase != null)) {
							if (CanPutToEmptyTarget (selected, d)) {
								Card cd = new Card (selected.Suit, selected.Range);
								makeundo ();
								o.Remove (selected, false);
								d.Insert (cd, 0);
								Score (10);
								chk();
								return;
							}

						}
						
					}
					for (int i = 0; i < deck.Count(); i++) {
						if (deck [i].Disabled == false && deck [i].NoBuild == 0) {
							if (deck [i].Count > 0) {
								if (IsNext (deck [i] [deck [i].Count - 1], selected, false, false) &&
									Data.IsColor (deck [i] [deck [i].Count - 1], selected, false, false) == false) {
										Card cd = new Card (selected.Suit, selected.Range);
									makeundo ();
									o.Remove (selected, false);
										deck [i].Add (cd);
										// Moving a card from a cell reserve to a column scores
										// minus 15. A foundation move still scores 10.
										if (IsCell (o))
											Score (-15);
									chk();
									return;
										
								}
							} else if ((Data.ggd.anytoempty > 0 && deck [i].TargetBase <= 0) || CanMoveToEmpty (selected, deck [i])) {

								if (CanMoveToTableau (deck [i], selected)) {
									
									if (Data.ggd.NoMovesToEmpty == 0) {
										Card cd = new Card (selected.Suit, selected.Range);
										makeundo ();
										o.Remove(selected, false);
										
										deck [i].Add (cd);
										if (IsCell (o))
											Score (-15);
										chk();
										return;
									}
								}
							}
						}
					}
				return;
			case CardAction.Tap:
				// Tapping an already selected reserve card simply deselects it.
				if (selected.IsSelected) {
					o.DeselectAll ();
                    return;
				}

                // In Golf games with nothing selected, a tap plays straight to a foundation,
                // trying started foundations first and then empty ones.
                if (Data.ggd.Golf > 0 && Selected() == null)
                {
                    if (!selected.IsSelected)
                    {
                        selected.Deselect();
					for (int i = 0; i < Data.ggd.ct; i++)
					{
						Deck d = target[i];
						if (d.Count > 0 && d.FreeCell == 0)
						{
							Card c = d[0];

							if (IsNext(selected, c, true, false))
							{

								if (Data.IsTargetColor(c, selected, coloda.Count == 0 && coloda3.Count == 0))
								{
                                        Card cd = new Card(selected.Suit, selected.Range);
											makeundo();
                                        o.Remove(selected, false);
										d.Insert(cd, 0);
										Score(10);
										chkempty();
											
											chk();
										Deselect();



									return;
								}


							}


						}

					}


					for (int i = 0; i < Data.ggd.ct; i++)
					{
						Deck d = target[i];
						if (d.Count == 0 && d.FreeCell == 0 && (e.Card.Range == Data.ggd.basecard || Data.ggd.TargetBase != null))
						{
							if (CanPutToEmptyTarget(selected, d))
							{
                                    Card cd = new Card(selected.Suit, selected.Range);
										makeundo();
                                    o.Remove(selected, false);
										d.Insert(cd, 0);
										Score(10);
										chkempty();
									
									chk();
									Deselect();

									
									return;
							}

						}

					}
				            }
						}
					else if (o.Count < o.Storage)
						{
							Card se = Selected();
							if (se != null) {
							if (se.pd is Deck2)
							{
								Deck2 uu = se.pd as Deck2;
								if (!ToFundationOnly(uu) && !uu.Spec.HasBitFlag(Special.NoMoveToReserves))
								{
									if (IsLastInDeck(se))
									{
										Card cd = new Card(se.Suit, se.Range);
										makeundo();
										uu.Remove(se, false);
										if (uu.Count > 0 && uu[uu.Count - 1].Back)
										{
											uu[uu.Count - 1].Back = false;
											Score(5);
										}
										o.Insert(cd, 0);
										chkempty();

										chk();
										return;
									}
								}
							}
							else if (se.pd is DeckUniversal)
							{
								if (se.pd.Spec.HasBitFlag(Special.NoMoveToReserves))return;
								Card cd = new Card(se.Suit, se.Range);
								makeundo();
								(se.pd as DeckUniversal).Remove(se, false);
								o.Insert(cd, 0);

								chk();

								return;
							}
							else if (se.pd is Deck3)
							{
								if (se.pd.Spec.HasBitFlag(Special.NoMoveToReserves)) return;
								   
								Card cd = new Card(se.Suit, se.Range);
								makeundo();
								coloda3Remove(se);
								o.Insert(cd, 0);
								chk();

								return;
							}
						}
					}
				
				// When nothing moved, the reserve's top card becomes the only selection.
				selected = o[0];
				Deselect ();
				selected.Select();

				return;
			case CardAction.Drop:
				object o1 = e.obj;
			if (o1 != null) {
				
				
				
				if (o1 is Deck2) {
					Deck2 d = (o1 as Deck2);
					if (d.NoBuild > 0) {
						Deselect ();
						return;
						
					}
					if (d.Count > 0) {
						
						Card cd2 = e.Card;
						Card last = d [d.Count - 1];
						
						if (last != null) {
                                    if ((IsNext(last, cd2, false, false) && !Data.IsColor(cd2, last, false, false)) || Data.ggd.AnyFromWaste == 1)
                                    {


                                        makeundo();
										o.Remove (cd2, false);
                                        cd2.Deselect();
										
										d.Add (cd2);
										// A drop from a cell reserve onto a column scores minus
										// 15, and from any other reserve it scores 5.
										Score (IsCell (o) ? -15 : 5);
									}
								
									o.Deselect ();
									return;
								
						}
						
					} else {
						Card cd = e.Card;
						if (Data.ggd.NoMovesToEmpty == 0 || Data.ggd.AnyFromWaste == 1)
							if (CanMoveToEmpty (cd, d) && CanMoveToTableau (d, cd)) {
							    makeundo();
								o.Remove (cd, false);
								Score (IsCell (o) ? -15 : 5);
							cd.Deselect ();
							d.Add (cd);
						}
					}
						
				} else if (o1 is DeckUniversal) {
					DeckUniversal d = o1 as DeckUniversal;
					if (d.Count < d.Storage) {
						// Here NoMoveToReserves is checked on the pile the card came from. For the
						// waste pile, it was checked on coloda3.
						if (e.Card.pd.Spec.HasBitFlag (Special.NoMoveToReserves))
						{
							e.Card.Deselect();
							return;
						}
						Card cd = new Card (e.Card.Suit, e.Card.Range);
							makeundo ();
						(e.Card.pd as DeckUniversal).Remove (e.Card, false);
						d.Insert (cd, 0);
						chk ();
						return;

						
						}
					} else if (o1 is Deck) {
						Deck d = (o1 as Deck);
					if (!Select(e.Card,false)) return;

					if (d.FreeCell==0)
						if (d.Count > 0) {
							Card cd2 = e.Card;
							Card last = d [0];
							
							if (cd2 != null) {
								if (IsNext (cd2, last, true, false))
								{
									
									if (Data.IsTargetColor (last, e.Card, coloda.Count == 0 && coloda3.Count == 0)) {
											makeundo ();
										o.Remove (cd2, false);
										cd2.Deselect ();
											d.Insert (cd2, 0);
											Score (10);
											chk ();
									}
									
									
								}
								o.Deselect ();
									return;
								
							}
						} else {
							Card cd = e.Card;
							if (cd != null) {							
								if (CanPutToEmptyTarget (cd, d)) {
								
									makeundo ();
									o.Remove (cd, false);
									cd.Deselect ();
									d.Add (cd);
									Score (10);
									chk ();
								}
							}
						}
						else if (d.Count < d.FreeCell && TargetSuit(e.Card, d)) {
							Card cd = e.Card;

							makeundo ();
							o.Remove (cd, false);
							cd.Deselect ();
							d.Insert (cd, 0);
							chk ();
						}
					}
				}
					
			// Drops that move nothing end by deselecting the dragged card.
			e.Card.Deselect ();
			break;
			}
		
		}

		/// <summary>
		/// Handles the reserv pile. Only cards that reserv.IsFree reports as free react to a double
		/// tap or a tap.
		/// </summary>
		void reserv_cHandler (object sender, DeckArgs e)
		{
			if (Data.stop == 1)
				return;
			switch (e.Action) {
			case CardAction.DTap:
				// Double tap runs the same three passes as the other handlers: started
				// foundations, then empty foundations, then columns.
				if (reserv.IsFree (e.Card)) {
					e.Card.Deselect ();
					for (int i = 0; i < Data.ggd.ct; i++) {
						Deck d = target [i];
						if (d.Count > 0 && d.FreeCell == 0) {
							Card c = d [0];
							
							if (IsNext (e.Card, c, true, false)) {

								if (Data.IsTargetColor (c, e.Card, coloda.Count == 0 && coloda3.Count == 0)) {
									Card cd = new Card (e.Card.Suit, e.Card.Range);
									makeundo ();
									reserv.Remove (e.Card, false);
									d.Insert (cd, 0);
									Score (10);
									chk();
									return;
								}


							}


						}
						
					}
					
					
					for (int i = 0; i < Data.ggd.ct; i++) {
						Deck d = target [i];
						if (d.Count == 0 && d.FreeCell == 0 && (e.Card.Range == Data.ggd.basecard || Data.ggd.TargetBase != null)) {
							if (CanPutToEmptyTarget (e.Card, d)) {
								Card cd = new Card (e.Card.Suit, e.Card.Range);
								makeundo ();
								reserv.Remove (e.Card, false);
								d.Insert (cd, 0);
								Score (10);
								chk();
								return;
							}

						}
						
					}
					for (int i = 0; i < deck.Count(); i++) {
						if (deck [i].Disabled == false && deck [i].NoBuild == 0) {
							if (deck [i].Count > 0) {
								if (IsNext (deck [i] [deck [i].Count - 1], e.Card, false, false) &&
									Data.IsColor (deck [i] [deck [i].Count - 1], e.Card, false, false) == false) {
									Card cd = new Card (e.Card.Suit, e.Card.Range);
									makeundo ();
									reserv.Remove (e.Card, false);
									deck [i].Add (cd);
									chk();
									return;	
								}
							} else
							if ((Data.ggd.anytoempty > 0 && deck [i].TargetBase <= 0) || CanMoveToEmpty (e.Card, deck [i])) {

								if (CanMoveToTableau (deck [i], e.Card)) {
									
									if (Data.ggd.NoMovesToEmpty == 0) {
										Card cd = new Card (e.Card.Suit, e.Card.Range);
										makeundo ();
										reserv.Remove (e.Card, false);
										deck [i].Add (cd);
										chk();
										return;
									}
								}
							}
						}
					}
				
					return;
				}
				break;
			// A None action just clears the reserv selection.
			case CardAction.None:			
				reserv.Deselect ();
				return;
			case CardAction.Tap:
				// If reserv already has a selection, a tap clears it. Otherwise a free card is
				// either auto-played in Golf, or it becomes the sole selection.
				if (reserv.SelectedCount () > 0)	reserv.DeselectAll ();
				else if (reserv.IsFree (e.Card)) {
                    if (Data.ggd.Golf > 0 && Selected() == null && !e.Card.IsSelected)
                    {

                            e.Card.Deselect();
						for (int i = 0; i < Data.ggd.ct; i++) {
							Deck d = target [i];
							if (d.Count > 0 && d.FreeCell == 0) {
								Card c = d [0];
								
								if (IsNext (e.Card, c, true, false)) {

									if (Data.IsTargetColor (c, e.Card, coloda.Count == 0 && coloda3.Count == 0)) {
										Card cd = new Card (e.Card.Suit, e.Card.Range);
										makeundo ();
										reserv.Remove (e.Card, false);
										d.Insert (cd, 0);
										Score (10);
											chkempty();
											chk();
										Deselect();
										return;
									}

								}


							}
						
						}
						
						
						for (int i = 0; i < Data.ggd.ct; i++) {
							Deck d = target [i];
							if (d.Count == 0 && d.FreeCell == 0 && (e.Card.Range == Data.ggd.basecard || Data.ggd.TargetBase != null)) {
								if (CanPutToEmptyTarget (e.Card, d)) {
									Card cd = new Card (e.Card.Suit, e.Card.Range);
									makeundo ();
									reserv.Remove (e.Card, false);
									d.Insert (cd, 0);
									Score (10);
									chkempty();
									
									chk();
									Deselect();
									return;
								}

							}
						
						}
					}
				Deselect ();
				e.Card.Select ();
				return;
				}
				break;
			case CardAction.Drop:
				object o = e.obj;
			if (o != null) {
				
				
				// Columns flagged NoBuild reject the drop and clear all selections.
				if (o is Deck2) {
					Deck2 d = (o as Deck2);
					if (d.NoBuild > 0) {
						Deselect ();
						return;
						
					}
				}
				if (o is Deck2 && (o as Deck2).NoBuild == 0) {
					Deck2 d = (o as Deck2);
					if (d.Count > 0) {
						
							
						Card cd2 = e.Card;
						Card last = d [d.Count - 1];
						
						if (last != null) {
                                    if ((IsNext(last, cd2, false, false) && !Data.IsColor(cd2, last, false, false)) || Data.ggd.AnyFromWaste == 1)
                                    {
										
										makeundo ();
										reserv.Remove (cd2, false);
										cd2.Deselect ();
									
									d.Add (cd2);
									Score(5);
								}
								
								reserv.Deselect ();
								return;
								
						}
						
					} else {
						Card cd = e.Card;
						if (Data.ggd.NoMovesToEmpty == 0 || Data.ggd.AnyFromWaste == 1)
							if (CanMoveToEmpty (cd, d) && CanMoveToTableau (d, cd)) {
							    makeundo();
								reserv.Remove (cd, false);
								Score (5);
							cd.Deselect ();
							d.Add (cd);
						}
					}
						
				} else if (o is Deck) {
					Deck d = (o as Deck);
					if (!Select(e.Card,false)) break;
					// Foundations flagged Spider refuse cards dropped from reserv.
					if (d.Spec.HasBitFlag (Special.Spider)) {
						Deselect ();
						return;
					}

					
					
					if (d.FreeCell==0)
						if (d.Count > 0) {
							Card cd2 = e.Card;
							Card last = d [0];
							
							if (cd2 != null) {
								if (IsNext (cd2, last, true, false)) {
									
									
									if (Data.IsTargetColor(last, e.Card, coloda.Count==0 && coloda3.Count==0)) {
											makeundo ();
										reserv.Remove (cd2, false);
											cd2.Deselect ();
											d.Insert (cd2, 0);
											Score (10);
											chk ();
									}
									
									
								}
								reserv.Deselect ();
								return;
								
							}
						} else {
							Card cd = e.Card;
							if (cd != null) {							
								if (CanPutToEmptyTarget (cd, d)) {
									
									makeundo ();
									reserv.Remove (cd, false);
									cd.Deselect ();
									d.Add (cd);
									Score (10);
									chk ();
								}
							}
						}
						else if (d.Count < d.FreeCell && TargetSuit(e.Card,d)) {
							Card cd = e.Card;
							makeundo ();
						reserv.Remove (cd, false);
							cd.Deselect ();
							d.Insert (cd, 0);
							chk ();
						}
				}
			}
			
				
				// Drops that did not return clear the reserv selection.
				reserv.Deselect ();
			break;
			}
		}

		/// <summary>
		/// A tap on an empty column moves a selected card into it. The source is tried in this
		/// order: a selected column, then a selected foundation, then the waste, reserv and reserve
		/// piles.
		/// </summary>
		void desk_PointerPressed (object sender)
		{
			if (Data.stop == 1)
				return;

			if (sender is Deck2) {
				Deck2 d2 = sender as Deck2;
				if (d2 != null) {
					if (d2.NoBuild > 0)
						return;
					if (d2.Count == 0) {
						Card cd = null;
						Deck2 desk = SelectedDeck ();
						
						if (desk != null) {
							
							cd = desk.FirstSelected ();
							// A column's selection moves only if empty moves are allowed, the
							// source is not foundation-only and the target is not flagged
							// DealNoBuild. Extract then carries the selection from desk into d2.
							if (cd != null)
								if (Data.ggd.NoMovesToEmpty == 0 && !ToFundationOnly (desk) && 
								    !d2.Spec.HasBitFlag (Special.DealNoBuild)
                                    && CanMoveToEmpty (cd, d2) && CanMoveToTableau (d2, cd))
								{
								makeundo ();
								desk.Extract (d2, null);
									d2.DeselectAll ();
							chkempty ();
								return;
								}
						} else {
							// Pulling a card back from a foundation costs 15 points. When a
							// foundation is selected and empty moves are allowed, the method
							// returns here whether or not a card moved.
							Deck df = SelectedTarget ();
							if (df != null && Data.ggd.NoMovesToEmpty == 0) {
								cd = df.FirstSelected ();
								if (cd != null)
                                    if (CanMoveToEmpty (cd, d2) && CanMoveToTableau (d2, cd)) {
									makeundo ();
									df.Extract (d2, -1);
									Score (-15);
									d2.DeselectAll ();
							chkempty ();
								}
								return;
							}
						
							// A waste card may go to an empty column when NoMovesToEmpty is 0, or
							// when AnyFromWaste is 1 overrides it.
							cd = SelectedFromColoda ();
						if (cd != null)
							if (Data.ggd.NoMovesToEmpty == 0 || Data.ggd.AnyFromWaste==1)
							if (CanMoveToEmpty (cd, d2) && CanMoveToTableau (d2, cd)) {
								makeundo ();
							coloda3Remove (cd);
								Score (5);
							cd.Deselect ();
							d2.Add (cd);
							chkempty ();
						}
					
						cd = SelectedFromReserv ();
							if (cd != null && Data.ggd.NoMovesToEmpty == 0)
							if (CanMoveToEmpty (cd, d2) && CanMoveToTableau (d2, cd)) {
								makeundo ();
							reserv.Remove (cd, false);
								Score (5);
							cd.Deselect ();
							d2.Add (cd);
							chkempty ();
						}
						cd = SelectedFromReserve ();
						if (cd != null && Data.ggd.NoMovesToEmpty == 0)
							{
								// A reserve card moves only when its pile really is a
								// DeckUniversal. It scores minus 15 from a cell and 5 from any
								// other reserve.
								DeckUniversal du = cd.pd as DeckUniversal;
								if (du != null)

									
										if (CanMoveToEmpty (cd, d2) && CanMoveToTableau (d2, cd)) {
										makeundo ();
										du.Remove (cd, false);

										Score (IsCell (du) ? -15 : 5);
										cd.Deselect ();
										d2.Add (cd);
										chkempty ();
									}
								}
						}
					}
				}
			
		}
		}

		/// <summary>
		/// Reshuffling is only requested here, by passing BoardState.SpecialThread to dm.
		/// </summary>
		void ReShuffle ()
		{
			dm (BoardState.SpecialThread);
		}
		
	

}
}
