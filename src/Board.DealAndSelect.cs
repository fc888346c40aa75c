using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.IO;
using Android.Graphics.Drawables.Shapes;
using mUtils;

namespace fenmevan {
	public partial class Board : CGameEngine {

		int FindTarget(Card c, List<int> tl) {
			for (int k = 0; c.Suit + k * 4 < tl.Count; k++) {
				if (target[tl[c.Suit + k*4]].NextRange() == c.Range)
					return tl[c.Suit + k*4];
			}
			return -1;
		}

		void deal(CColGen c) {
			Card d = null;
			int k = 1;
			List<int> tl = new List<int>();
			if (Data.ggd.targetorcell != null) {
				for (int i = 0; i < Data.ggd.ct; i++) {
					if (Data.ggd.targetorcell[i] == 0)
						tl.Add(i);
				}
			} else {
				for (int i = 0; i < Data.ggd.ct; i++)
					tl.Add(i);
			}
			int[] deal = (int[])Data.ggd.deal.Clone();
			while (k > 0) {
				k = 0;
				for (int i = 0; i < Data.ggd.ca; i++) {
					if (c.Count <= 0)
						break;
					int d1 = deck[i].Count;
					if (deal[i] > d1) {
						d = c.Get();
						if (Data.ggd.allopen > 0) {
							d.Back = false;
						} else if (Data.ggd.open[i] >= 0) {
							if (Data.ggd.open[i] < 100) {
								int dd = Data.ggd.deal[i] - Data.ggd.open[i];
								d.Back = d1 < dd;
							} else {
								int ex1 = Data.ggd.open[i] / 100;
								int rm = Data.ggd.open[i] - ex1 * 100;
								int dd = Data.ggd.deal[i] - rm;
								if (d1 >= dd)
									d.Back = false;
								else if (d1 < ex1)
									d.Back = false;
								else
									d.Back = true;
							}
						} else if (Data.ggd.open[i] == -1) {
							d.Back = (d1 % 2 == 0) ? false : true;
						} else if (Data.ggd.open[i] == -2) {
							d.Back = (d1 % 2 != 0) ? false : true;
						} else if (Data.ggd.open[i] == -3) {
							d.Back = (d1 % 2 == 0) ? false : true;
							if (deal[i] == d1 + 1)
								d.Back = false;
						} else if (Data.ggd.open[i] == -4) {
							d.Back = (d1 % 2 != 0) ? false : true;
							if (deal[i] == d1 + 1)
								d.Back = false;
						}

						if (Data.ggd.firsttofoundation > 0) {
							int ft = FindTarget(d, tl);
							if (ft != -1) {
								target[ft].Insert(d);
								if (Data.ggd.firsttofoundation == 1)
									deal[i]--;
							} else {
								deck[i].Add(d);
							}
						} else {
							deck[i].Add(d);
						}
						k++;
					}
				}
			}
			if (Data.ggd.Reserv > 0) {
				for (int i = Data.ggd.Reserv; c.Count > 0 && i > 0; i--) {
					reserv.Add(c.Get());
				}
			}
			if (Data.ggd.rdeal != null) {
				int rr = Data.ggd.rdeal.Count();
				for (int i = 0; i < rr && c.Count > 0; i++) {
					for (int j = 0; j < Data.ggd.rdeal[i] && c.Count > 0; j++) {
						reserve[i].Add(c.Get());
					}
				}
			}
			if (Data.ggd.allcards == 1) {
				while (c.Count > 0) {
					for (int i = 0; i < Data.ggd.ca && c.Count > 0; i++) {
						if (Data.ggd.all[i] > 0 && Data.ggd.deal[i] > 0) {
							d = c.Get();
							d.Back = false;
							deck[i].Add(d);
						}
					}
				}
			} else {
				while ((d = c.Get()) != null) {
					d.Back = true;
					coloda.Add(d);
				}
			}
		}

		static Deck2 DeckFromCard(Card c) {
			if (c.pd != null && c.pd is Deck2) {
				return (c.pd as Deck2);
			}
			return null;
		}

		static DeckUniversal DeckUniFromCard(Card c) {
			if (c.pd != null && c.pd is DeckUniversal) {
				return (c.pd as DeckUniversal);
			}
			return null;
		}

		static Deck TargetFromCard(Card c) {
			if (c.pd != null && c.pd is Deck) {
				Deck t = (c.pd as Deck);
				if (!t.IsStack)
					return t;
			}
			return null;
		}

		Card Selected() {
			Card c;
			if ((c = coloda3.FirstSelected()) != null)
				return c;
			for (int i = 0; i < Data.ggd.ca; i++)
				if ((c = deck[i].FirstSelected()) != null)
					return c;
			if (reserve != null)
				for (int i = 0; i < reserve.Count(); i++)
					if ((c = reserve[i].FirstSelected()) != null)
						return c;
			return c;
		}

		int chkauto() {
			int d = 0;
			if (Data.ggd.Spider > 0)
				return 0;
			if (Data.ggd.Golf > 0)
				return 0;
			if (Data.ggd.TargetSync != null)
				return 0;
			if (coloda3.Count > 0)
				return 0;
			if (coloda.Count > 0)
				return 0;
			for (int i = 0; i < Data.ggd.ct; i++)
				if ((target[i].Count == 0 && target[i].FreeCell == 0) || (target[i].Count > 0 && target[i].FreeCell != 0))
					return 0;
			for (int i = 0; i < Data.ggd.ca; i++) {
				for (int j = 0; j < deck[i].Count; j++) {
					if (deck[i][j].Back)
						return 0;
					if (j < deck[i].Count - 1) {
						if (!IsNext(deck[i][j], deck[i][j + 1], false, false))
							return 0;
					}
				}
				d += deck[i].Count;
			}
			return d;
		}

		bool IsDecksEmpty() {
			for (int i = 0; i < Data.ggd.ca; i++)
				if (deck[i].Count > 0) return false;
			return true;
		}

		void autofinish() {
			mSound.PlayEffect("/Sound/autofinish.mp3");
			Data.stop = 1;
			StopTimer();
			T_cont = true;
			dm(BoardState.AutoFinish);
		}

		Deck2 FirstReservNE() {
			int m = 0;
			Deck2 d = null;
			for (int i = 0; i < Data.ggd.ca; i++) {
				if (deck[i].Count > 0 && deck[i].NoBuild > 0 && m < deck[i].Count) {
					m = deck[i].Count;
					d = deck[i];
				}
			}
			return d;
		}

		void chkempty() {
			if (Data.ggd.ReShuffle == 4) {
				for (int i = 0; i < Data.ggd.ca; i++)
					if ((deck[i].Spec & Special.Duchess) != 0) {
						bool b = true;
						if (coloda.Count == 0 && coloda3.Count == 0 && list.Count == 0)
							b = false;
						deck[i].Back = b;
					}
			}
			if (Data.ggd.FillEmptySpaces >= 1) {
				if (Data.ggd.FillEmptySpaces == 3 || Data.ggd.FillEmptySpaces == 4) {
					Deck2 t1 = FirstReservNE();
					for (int i = 0; i < Data.ggd.ca && t1 != null; i++) {
						if (Data.ggd.all[i] > deck[i].Count && deck[i].Count == 0 && deck[i].NoBuild == 0 && (deck[i].Spec & Special.NoDeal) == 0) {
							Card c = t1[t1.Count - 1];
							c.Back = false;
							c.Hidden = false;
							t1.DeselectAll();
							t1.Select(c);
							t1.Extract(deck[i], null);
							t1 = FirstReservNE();
						}
					}
					if (Data.ggd.FillEmptySpaces == 3) {
						return;
					}
				}
				if (Data.ggd.dealtowaste == 0) {
					if (Card.SAnimation) {
						numdecks = new List<int>();
						cardds = new List<Card>();
						for (int i = 0; i < Data.ggd.ca && coloda.Count > 0; i++) {
							if (Data.ggd.all[i] > deck[i].Count && deck[i].Count == 0 && deck[i].NoBuild == 0 && (deck[i].Spec & Special.NoDeal) == 0) {
								Card c = coloda[0];
								coloda.Remove(c, false);
								c.Back = false;
								c.Hidden = true;
								deck[i].Add(c);
								cardds.Add(c);
								numdecks.Add(i);
							}
						}
						if (numdecks.Count > 0)
							dm(BoardState.DealNext);
					} else {
						for (int i = 0; i < Data.ggd.ca && coloda.Count > 0; i++) {
							if (Data.ggd.all[i] > deck[i].Count && deck[i].Count == 0 && deck[i].NoBuild == 0 && (deck[i].Spec & Special.NoDeal) == 0) {
								Card c = coloda[0];
								coloda.Remove(c, false);
								c.Back = false;
								c.Hidden = false;
								deck[i].Add(c);
							}
						}
					}
				} else {
					if (Card.SAnimation) {
						numdecks = new List<int>();
						cardds = new List<Card>();
						for (int i = 0; i < Data.ggd.ca && (coloda.Count > 0 || coloda3.Count > 0); i++) {
							if (Data.ggd.all[i] > deck[i].Count && deck[i].Count == 0 && deck[i].NoBuild == 0 && (deck[i].Spec & Special.NoDeal) == 0) {
								Card c;
								if (coloda3.Count > 0) {
									c = coloda3[coloda3.Count - 1];
									coloda3Remove(c);
								} else {
									c = coloda[0];
									coloda.Remove(c, false);
								}
								c.Back = false;
								c.Hidden = true;
								deck[i].Add(c);
								cardds.Add(c);
								numdecks.Add(i);
							}
						}
						if (numdecks.Count > 0)
							dm(BoardState.DealNext);
					} else {
						for (int i = 0; i < Data.ggd.ca && (coloda.Count > 0 || coloda3.Count > 0); i++) {
							if (Data.ggd.all[i] > deck[i].Count && deck[i].Count == 0 && deck[i].NoBuild == 0 && (deck[i].Spec & Special.NoDeal) == 0) {
								Card c;
								if (coloda3.Count > 0) {
									c = coloda3[coloda3.Count - 1];
									coloda3Remove(c);
								} else {
									c = coloda[0];
									coloda.Remove(c, false);
								}
								c.Back = false;
								c.Hidden = false;
								deck[i].Add(c);
							}
						}
					}
				}
			}
		}

		public override void DealNext() {
			if (numdecks != null && numdecks.Count > 0) {
				int n = numdecks[0];
				T_sr = cardds[0];
				T_sd2 = coloda;
				T_td2 = deck[n];
				numdecks.RemoveAt(0);
				cardds.RemoveAt(0);
				Data.stop = 1;
				T_sr.Hidden = true;
				fakecardmove(T_sd2.view.getRelativeLeft(canva), T_sd2.view.getRelativeTop(canva), T_td2.view.getRelativeLeft(canva), T_td2.view.getRelativeTop(canva), 200, T_sr);
				Card._Handler.PostDelayed(() => {
					T_sr.Hidden = false;
					fakecardremove();
					dm(BoardState.DealNext);
				}, 350);
			} else {
				Data.stop = 0;
				if (Data.ggd.ReShuffle == 4)
					chkempty();
			}
		}

		public override void DealGolf() {
			T_sr = target[0][0];
			T_sd2 = coloda;
			T_td = target[0];
			Data.stop = 1;
			T_sr.Hidden = true;
			fakecardmove(T_sd2.view.getRelativeLeft(canva), T_sd2.view.getRelativeTop(canva), T_td.view.getRelativeLeft(canva), T_td.view.getRelativeTop(canva), 200, T_sr);
			Card._Handler.PostDelayed(() => {
				T_sr.Hidden = false;
				fakecardremove();
				chk();
				Data.stop = 0;
			}, 350);
		}

		public override void autofinishStart() {
			if (Data.ggd.HasSpecF(Special.CheckAllPile)) {
				for (int k = 0; k < target.Length; k++)
					if (target[k].Spec.HasBitFlag(Special.CheckAllPile) && !IsRightSeq(target[k])) {
						T_cont = false;
						break;
					}
			}
			while (!IsDecksEmpty() && T_cont) {
				T_cont = false;
				for (int i = 0; i < Data.ggd.ca && i < deck.Count(); i++)
					if (deck[i].Count > 0) {
						T_sr = deck[i][deck[i].Count - 1];
						for (int j = 0; j < Data.ggd.ct && j < target.Count(); j++) {
							if (target[j].FreeCell == 0) {
								Card tf = target[j][0];
								Card jk = Data.ggd.Joker ? target[j].WorkJoker(T_sr) : null;
								if (jk != null || IsNext(T_sr, tf, true, false)) {
									if (jk != null || Data.IsTargetColor(tf, T_sr, coloda.Count == 0 && coloda3.Count == 0)) {
										T_sd = deck[i];
										T_td = target[j];
										T_cont = true;
										T_sr.Hidden = true;
										fakecardmove(T_sr.getRelativeLeft(canva), T_sr.getRelativeTop(canva), T_td.view.getRelativeLeft(canva), T_td.view.getRelativeTop(canva), 200, T_sr);
										Card._Handler.PostDelayed(() => {
											T_sd.Remove(T_sr, false);
											T_sr.Hidden = false;
											if (jk != null) {
												T_td.Insert(T_sr, jk.posY);
												T_td.Remove(jk, false);
												T_td.Insert(jk, 0);
											} else
												T_td.Insert(T_sr);
											fakecardremove();
											if (chkend()) {
												dm(BoardState.Win);
											} else {
												dm(BoardState.AutoFinish);
											}
										}, 350);
										return;
									}
								}
							}
						}
					}
			}
			if (chkend()) {
				dm(BoardState.Win);
			} else {
				Data.stop = 0;
			}
		}

		bool chkend() {
			switch (Data.ggd.Endcondition) {
				case EndCondition.AllOnTableau:
					if (reserv.Count > 0) return false;
					if (coloda3.Count > 0) return false;
					if (coloda.Count > 0) return false;
					if (reserve != null)
						for (int i = 0; i < reserve.Length; i++) if (reserve[i].Count > 0) return false;
					for (int i = 0; i < target.Length; i++) if (target[i].Count > 0) return false;
					break;
				case EndCondition.AllOnTableauSpider:
					if (reserv.Count > 0) return false;
					if (coloda3.Count > 0) return false;
					if (coloda.Count > 0) return false;
					if (reserve != null)
						for (int i = 0; i < reserve.Length; i++) if (reserve[i].Count > 0) return false;
					for (int i = 0; i < target.Length; i++) if (target[i].Count > 0) return false;
					for (int i = 0; i < deck.Length; i++) if (deck[i].Count > 0)
							if (!IsRightSeq(deck[i][0])) return false;
					break;
				case EndCondition.EmptyDeckAndWaste:
					if (coloda3.Count > 0) return false;
					if (coloda.Count > 0) return false;
					break;
				case EndCondition.FullFundation:
					for (int i = 0; i < target.Length; i++) if (target[i].Count != target[i].Storage && target[i].FreeCell == 0) return false;
					break;
				case EndCondition.NOnFundation:
					int c = 0;
					for (int i = 0; i < target.Length; i++) {
						if (target[i].FreeCell == 0) {
							c += target[i].Count;
						}
					}
					if (c != Data.ggd.nOnFun) return false;
					break;
				case EndCondition.AllOnFundation:
					if (reserv.Count > 0) return false;
					if (coloda3.Count > 0) return false;
					if (coloda.Count > 0) return false;
					if (reserve != null)
						for (int i = 0; i < reserve.Length; i++) if (reserve[i].Count > 0) return false;
					for (int i = 0; i < deck.Length; i++) if (deck[i].Count > 0) return false;
					if (Data.ggd.HasSpecF(Special.ToWinOnly)) {
						for (int i = 0; i < target.Length; i++) {
							if (target[i].Count > 0) {
								if (target[i].FreeCell != 0) {
									return false;
								} else {
									if (!target[i].Spec.HasBitFlag(Special.ToWinOnly)) {
										return false;
									}
								}
							}
						}
					} else {
						for (int i = 0; i < target.Length; i++)
							if (target[i].Count > 0 && target[i].FreeCell != 0) return false;
					}
					break;
				case EndCondition.AllOnFundationForceGolf:
					if (reserv.Count > 0) return false;
					if (coloda3.Count > 0) return false;
					if (reserve != null)
						for (int i = 0; i < reserve.Length; i++) if (reserve[i].Count > 0) return false;
					for (int i = 0; i < deck.Length; i++) if (deck[i].Count > 0) return false;
					for (int i = 0; i < target.Length; i++) if (target[i].Count > 0 && target[i].FreeCell != 0) return false;
					break;
				case EndCondition.AllInOneOnTableau:
					for (int i = 0; i < target.Length; i++) if (target[i].Count > 0) return false;
					if (coloda3.Count > 0) return false;
					if (coloda.Count != 0) return false;
					int n = 0;
					for (int i = 0; i < deck.Length; i++) if (deck[i].Count > 0) {
							n++;
							if (n > 1)
								return false;
						}
					break;
			}
			return true;
		}

		Deck2 SelectedDeck() {
			for (int i = 0; i < Data.ggd.ca; i++)
				if (deck[i].FirstSelected() != null)
					return deck[i];
			return null;
		}

		Deck SelectedTarget() {
			for (int i = 0; i < Data.ggd.ct; i++)
				if (target[i].FirstSelected() != null)
					return target[i];
			return null;
		}

		Card SelectedFromColoda() {
			Card c;
			if ((c = coloda3.FirstSelected()) != null)
				return c;
			return null;
		}

		Card SelectedFromReserv() {
			Card c;
			if ((c = reserv.FirstSelected()) != null)
				return c;
			return null;
		}

		Card SelectedFromReserve() {
			Card c;
			if (reserve != null)
				for (int i = 0; i < reserve.Count(); i++)
					if ((c = reserve[i].FirstSelected()) != null)
						return c;
			return null;
		}

		static bool IsLastInDeck(Card c) {
			Deck2 d = DeckFromCard(c);
			if (d == null)
				return false;
			if (c.posY + 1 == d.Count) {
				return true;
			}
			return false;
		}

		bool BlockedDeck(Deck2 d) {
			if (d != null) {
				if ((d.Spec.HasBitFlag(Special.BlockL) || d.Spec.HasBitFlag(Special.BlockR))) {
					int l = -1;
					int r = -1;
					bool lx = false;
					bool rx = false;
					for (int i = 0; i < deck.Count(); i++) {
						if (deck[i].Equals(d)) {
							if (i < deck.Count() - 1) r = i + 1;
							if (i > 0) l = i - 1;
							break;
						}
					}
					if (l != -1 && deck[l].Count > 0)
						lx = true;
					if (r != -1 && deck[r].Count > 0)
						rx = true;
					if (d.Spec.HasBitFlag(Special.BlockL) && d.Spec.HasBitFlag(Special.BlockR)) {
						return lx && rx;
					} else if (d.Spec.HasBitFlag(Special.BlockL) && lx) {
						return true;
					} else if (d.Spec.HasBitFlag(Special.BlockR) && rx) {
						return true;
					}
				}
			}
			return false;
		}

		public override bool ForMove(Card c) {
			if (c.Back)
				return false;
			if (Data.time == 0)
				StartTimer();
			if (Data.ggd.basecard == 0 && Data.ggd.TargetBase == null) {
				Data.ggd.basecard = c.Range;
				setbaseimages();
			}

			if (reserv.Contains(c)) {
				bool b = reserv.IsFree(c);
				coloda3.DeselectAll();
				for (int i = 0; i < Data.ggd.ca; i++) deck[i].DeselectAll();
				for (int i = 0; i < Data.ggd.ct; i++) target[i].DeselectAll();
				return b;
			}
			if (coloda3.Contains(c)) {
				for (int i = 0; i < Data.ggd.ca; i++) deck[i].DeselectAll();
				for (int i = 0; i < Data.ggd.ct; i++) target[i].DeselectAll();
				return true;
			}
			if (reserve != null) {
				DeckUniversal dr = DeckUniFromCard(c);
				if (dr != null) {
					if (dr[0].Equals(c)) {
						Deselect();
						return true;
					}
				}
			}
			if (TargetFromCard(c) != null) {
				for (int i = 0; i < Data.ggd.ca; i++) deck[i].DeselectAll();
				coloda3.DeselectAll();
				return true;
			}
			Deck2 d = DeckFromCard(c);
			if (d == null) return false;
			if (BlockedDeck(d)) return false;
			for (int i = c.posY + 1; i < d.Count; i++) {
				if (d[i].Back && Data.ggd.xaoc != 3)
					return false;
				if (!IsNext(d[i - 1], d[i], false, true))
					return false;
				if (Data.IsColor(d[i], d[i - 1], true))
					return false;
			}
			if (FreeCellRestrict() + 1 < d.Count - c.posY)
				return false;
			for (int i = 0; i < Data.ggd.ca; i++) deck[i].DeselectAll();
			for (int i = 0; i < Data.ggd.ct; i++) target[i].DeselectAll();
			coloda3.DeselectAll();
			return true;
		}

		bool MaxSelect(Card c) {
			Deck2 p = DeckFromCard(c);
			if (p == null)
				return false;
			Card c1 = c;
			while (!Select(c1, false)) {
				if (c1.posY >= p.Count - 1)
					return false;
				c1 = p[c1.posY + 1];
			}
			return true;
		}

		bool Select(Card c, bool spiderfullhouse = false) {
			if (c.Back)
				return false;
			if (Data.time == 0)
				StartTimer();
			if (Data.ggd.basecard == 0 && Data.ggd.TargetBase == null) {
				Data.ggd.basecard = c.Range;
				setbaseimages();
			}
			if (reserv.Contains(c)) {
				reserv.Select(c);
				for (int i = 0; i < Data.ggd.ca; i++) deck[i].DeselectAll();
				for (int i = 0; i < Data.ggd.ct; i++) target[i].DeselectAll();
				coloda3.DeselectAll();
				return true;
			}
			if (coloda3.Contains(c)) {
				coloda3.Select(c);
				for (int i = 0; i < Data.ggd.ca; i++) deck[i].DeselectAll();
				for (int i = 0; i < Data.ggd.ct; i++) target[i].DeselectAll();
				return true;
			}
			if (reserve != null) {
				DeckUniversal dr = DeckUniFromCard(c);
				if (dr != null) {
					if (dr[0].Equals(c)) {
						Deselect();
						c.Select();
						return true;
					}
				}
			}
			Deck d = TargetFromCard(c);
			if (d != null) {
				for (int i = 0; i < Data.ggd.ct; i++) target[i].DeselectAll();
				d.Select(c);
				for (int i = 0; i < Data.ggd.ca; i++) deck[i].DeselectAll();
				coloda3.DeselectAll();
				return true;
			}
			Deck2 p = DeckFromCard(c);
			if (p == null) return false;
			for (int i = c.posY + 1; i < p.Count; i++) {
				if (p[i].Back && Data.ggd.xaoc != 3)
					return false;
				if (!IsNext(p[i - 1], p[i], false, true))
					return false;
				if (Data.IsColor(p[i], p[i - 1], true, spiderfullhouse))
					return false;
			}
			if (FreeCellRestrict() + 1 < p.Count - c.posY)
				return false;
			for (int i = 0; i < Data.ggd.ca; i++) deck[i].DeselectAll();
			for (int i = 0; i < Data.ggd.ct; i++) target[i].DeselectAll();
			coloda3.DeselectAll();
			for (int i = c.posY; i < p.Count; i++)
				p[i].Select();
			return true;
		}

		void Deselect() {
			for (int i = 0; i < Data.ggd.ca; i++) deck[i].DeselectAll();
			for (int i = 0; i < Data.ggd.ct; i++) target[i].DeselectAll();
			for (int i = 0; i < Data.ggd.ct; i++) target[i].DeselectAll();
			if (reserve != null)
				for (int i = 0; i < reserve.Count(); i++) reserve[i].DeselectAll();
			reserv.DeselectAll();
			coloda3.DeselectAll();
		}

		void coloda3Remove(Card c) {
			coloda3.Remove(c, false);
			if (coloda3.Count == 0 && list.Count > 0) {
				for (int i = CurrentDraw; list.Count > 0 && i > 0; i--) {
					Card d = list[list.Count - 1];
					list.Remove(d);
					coloda3.Insert(d);
				}
			}
		}

		public override bool SaveStateToStream(Stream stream, bool isundo) {
			if (Data.state != (int)BoardState.Select) return false;
			Data.ToStream(stream);
			byte[] s;
			for (int i = 0; i < Data.ggd.ca && i < deck.Count(); i++) {
				s = new byte[] { 211, 211, 211, (byte)i };
				deck[i].SaveToStream(s, stream);
			}
			for (int i = 0; i < Data.ggd.ct && i < target.Count(); i++) {
				s = new byte[] { 212, 212, 212, (byte)i };
				target[i].SaveToStream(s, stream);
			}
			s = new byte[] { 213, 213, 213, 1 };
			coloda.SaveToStream(s, stream);
			s = new byte[] { 214, 214, 214, 1 };
			coloda3.SaveToStream(s, stream);
			s = new byte[] { 215, 215, 215, 1 };
			list.SaveToStream(s, stream);
			s = new byte[] { 216, 216, 216, 1 };
			reserv.SaveToStream(s, stream);
			if (reserve != null)
				for (int i = 0; i < reserve.Count(); i++) {
					s = new byte[] { 217, 217, 217, (byte)i };
					reserve[i].SaveToStream(s, stream);
				}
			if (!isundo) undo.Save();
			return true;
		}
	}
}
