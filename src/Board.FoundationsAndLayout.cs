using System.Linq;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	public partial class Board : CGameEngine
	{
		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			size(e.Right - e.Left, e.Bottom - e.Top);
		}

		void target_cHandlerF(object sender, DeckArgs e)
		{
			if (Data.stop == 1)
				return;

			switch (e.Action)
			{
				case CardAction.DTap:
					e.Card.Deselect();

					for (int j = 0; j < Data.ggd.ct; j++)
					{
						Deck d = target[j];
						if (d.Count > 0 && d.FreeCell == 0)
						{
							Deck d2 = e.Card.pd as Deck;
							Card ct = d[0];

							if (IsNext(e.Card, ct, true, false))
								if (Data.IsTargetColor(ct, e.Card, (coloda.Count == 0 && coloda3.Count == 0)))
								{
									Card c = new Card(e.Card.Suit, e.Card.Range);

									makeundo();

									d2.Remove(e.Card, false);
									d.Insert(c, 0);
									Score(10);
									chk();
									return;
								}
						}
					}

					for (int j = 0; j < Data.ggd.ct; j++)
					{
						Deck d = target[j];

						if (d.Count == 0 && d.FreeCell == 0 && (e.Card.Range == Data.ggd.basecard || Data.ggd.TargetBase != null) && CanPutToEmptyTarget(e.Card, d))
						{
							Deck d2 = e.Card.pd as Deck;
							Card c = new Card(e.Card.Suit, e.Card.Range);

							makeundo();

							d2.Remove(e.Card, false);
							d.Insert(c, 0);
							Score(10);
							chk();
							return;
						}
					}

					if (Select(e.Card, false))
					{
						int id = deck.Count();
						Deck d = TargetFromCard(e.Card);

						for (int i = 0; i < id && d != null; i++)
							if (deck[i].Disabled == false)
								if (deck[i].NoBuild == 0)
								{
									if (deck[i].Count > 0)
									{
										if (IsNext(deck[i][deck[i].Count - 1], e.Card))
											if (!Data.IsColor(deck[i][deck[i].Count - 1], e.Card))
											{
												makeundo();

												Deck dp = new Deck();

												d.Extract(dp, -1);

												for (int j = dp.Count - 1; j >= 0; j--)
												{
													Card c = new Card(dp[j].Suit, dp[j].Range);
													deck[i].Add(c);
												}

												dp.clear(false);
												Score(-15);
												chkempty();
												chk();
												return;
											}
									}
									else if ((Data.ggd.anytoempty > 0 && deck[i].TargetBase <= 0) || CanMoveToEmpty(e.Card, deck[i]))
										if (CanMoveToTableau(deck[i], e.Card) && Data.ggd.NoMovesToEmpty == 0)
										{
											makeundo();
											Deck dp = new Deck();

											d.Extract(dp, -1);

											for (int j = dp.Count - 1; j >= 0; j--)
											{
												Card c = new Card(dp[j].Suit, dp[j].Range);
												deck[i].Add(c);
											}

											dp.clear(false);
											Score(-15);
											chkempty();
											chk();
											return;
										}
								}
					}
					break;
				case CardAction.Drop:
					object o = e.obj;
					if (o != null)
					{
						if (o is Deck2)
						{
							Deck2 d = o as Deck2;
							if (d.NoBuild > 0)
							{
								Deselect();
								break;
							}

							if (!Select(e.Card))
								break;

							if (d.Count > 0)
							{
								Deck ds = sender as Deck;

								if (ds != null)
								{
									Card c = d[d.Count - 1];
									if (c != null && IsNext(c, e.Card) && !Data.IsColor(c, e.Card))
									{
										makeundo();

										ds.Remove(e.Card, false);
										d.Add(e.Card);
										Score(-15);
										d.DeselectAll();
									}
									break;
								}
							}
							else
							{
								Deck ds = sender as Deck;
								if (ds != null)
								{
									if (Data.ggd.NoMovesToEmpty == 0 && CanMoveToEmpty(e.Card, d) && CanMoveToTableau(d, e.Card))
									{
										makeundo();

										ds.Remove(e.Card, false);
										d.Add(e.Card);
										Score(-15);
										d.DeselectAll();
									}
									break;
								}
							}
						}
						else if (o is Deck)
						{
							Deck d = o as Deck;
							if (d.FreeCell != 0)
							{
								e.Card.Deselect();
								break;
							}

							if (!Select(e.Card))
								break;

							if (d.Count > 0)
							{
								Deck ds = sender as Deck;
								Card c = d[0];

								if (IsNext(e.Card, c, true, false))
									if (Data.IsTargetColor(c, e.Card, (coloda.Count == 0 && coloda3.Count == 0)))
									{
										makeundo();

										ds.Remove(e.Card, false);

										e.Card.Deselect();
										d.Insert(e.Card, 0);
										Score(10);
									}
							}
							else
							{
								Deck ds = sender as Deck;
								if (CanPutToEmptyTarget(e.Card, d))
								{
									makeundo();

									ds.Remove(e.Card, false);

									e.Card.Deselect();
									d.Insert(e.Card, 0);
									Score(10);
								}
							}
						}
					}

					Deselect();
					break;
				case CardAction.Tap:
					Deck dt = sender as Deck;
					Deck2 dsel = SelectedDeck();
					if (dsel != null)
					{
						Card c = dsel.FirstSelected();
						if (c != null)
							if (dsel.SelectedCount() == 1)
								if (dt.Count < dt.FreeCell && TargetSuit(c, dt))
								{
									makeundo();

									dsel.Remove(c, false);
									if (dsel.Count >= 1 && dsel[dsel.Count - 1].Back)
										dsel[dsel.Count - 1].Back = false;

									c.Deselect();
									dt.Insert(c, 0);
								}
					}
					else
					{
						Card c = SelectedFromColoda();
						if (c != null)
						{
							if (dt.Count < dt.FreeCell)
								if (TargetSuit(c, dt))
								{
									makeundo();

									coloda3Remove(c);
									c.Deselect();
									dt.Insert(c, 0);
									Score(10);
								}
						}
						else if ((c = SelectedFromReserv()) != null)
						{
							if (dt.Count < dt.FreeCell)
								if (TargetSuit(c, dt))
								{
									makeundo();

									reserv.Remove(c, false);
									c.Deselect();
									dt.Insert(c, 0);
									Score(10);
								}
						}
						else if ((c = SelectedFromReserve()) != null)
						{
							DeckUniversal du = c.pd as DeckUniversal;
							if (du != null && dt.Count < dt.FreeCell)
								if (TargetSuit(c, dt))
								{
									makeundo();

									du.Remove(c, false);
									c.Deselect();
									dt.Insert(c, 0);
									Score(10);
								}
						}
						else if (e.Card.IsSelected)
							(sender as Deck).DeselectAll();
						else
							Select(e.Card, false);
					}
					break;
			}

			chk();
		}

		void target_cHandlerT(object sender, DeckArgs e)
		{
			if (Data.stop == 1)
				return;

			switch (e.Action)
			{
				case CardAction.Drop:
					object oo = e.obj;
					if (oo != null)
					{
						if (oo is Deck)
						{
							Deck d = oo as Deck;

							if (Data.ggd.TargetWork > 0)
							{
								Deck ds = sender as Deck;
								if (d.Count > 0)
								{
									if (IsNext(e.Card, d[0], true, false))
										if (Data.IsTargetColor(d[0], e.Card, (coloda.Count == 0 && coloda3.Count == 0)))
										{
											makeundo();

											ds.Remove(e.Card, false);
											d.Insert(e.Card, 0);
										}
								}
								else
								{
									if (CanPutToEmptyTarget(e.Card, d))
									{
										makeundo();

										ds.Remove(e.Card, false);

										d.Add(e.Card);
									}
								}

								Deselect();
								break;
							}
						}
						else if (oo is Deck2)
						{
							if (Data.IsFromFund())
							{
								Deck2 d = oo as Deck2;
								if (d.NoBuild > 0)
								{
									Deselect();
									break;
								}

								if (!Select(e.Card, false))
									break;

								if (d.Count > 0)
								{
									Deck ds = sender as Deck;
									if (ds != null)
									{
										Card c2 = d[d.Count - 1];
										if (c2 != null && IsNext(c2, e.Card, false, false) && !Data.IsColor(c2, e.Card, false, false))
										{
											makeundo();

											ds.Remove(e.Card, false);
											d.Add(e.Card);
											Score(-15);
											d.DeselectAll();
										}
										break;
									}
								}
								else if (Data.ggd.NoMovesToEmpty == 0 && CanMoveToEmpty(e.Card, d) && CanMoveToTableau(d, e.Card))
								{
									makeundo();

									(sender as Deck).Remove(e.Card, false);
									d.Add(e.Card);
									Score(-15);
									d.DeselectAll();
									break;
								}
							}
						}
					}
					Deselect();
					break;
				case CardAction.Tap:
					Deck c = sender as Deck;
					Deck2 d2 = SelectedDeck();
					if (d2 != null)
					{
						Card ct = d2.FirstSelected();
						if (ct != null)
						{
							if (Data.ggd.Joker)
							{
								Card j = c.WorkJoker(ct);

								if (j != null)
								{
									makeundo();

									d2.Remove(ct, false);
									if (d2.Count >= 1 && d2[d2.Count - 1].Back)
									{
										d2[d2.Count - 1].Back = false;
										Score(5);
									}

									ct.Deselect();
									c.Insert(ct, j.posY);
									c.Remove(j, false);
									c.Insert(j, 0);
									Score(10);

									chkempty();
									break;
								}
							}
							if (IsNext(ct, e.Card, true, false))
								if (Data.IsTargetColor(e.Card, ct, (coloda.Count == 0 && coloda3.Count == 0)) && d2.SelectedCount() == 1)
								{
									makeundo();

									d2.Remove(ct, false);
									if (d2.Count >= 1 && d2[d2.Count - 1].Back)
									{
										d2[d2.Count - 1].Back = false;
										Score(5);
									}

									ct.Deselect();
									c.Insert(ct, 0);
									Score(10);

									chkempty();
								}
						}
					}
					else
					{
						Deck d = SelectedTarget();
						if (d != null)
						{
							if (Data.ggd.Joker)
							{
								Card c1 = d[0];
								Card j = c.WorkJoker(c1);

								if (j != null)
								{
									makeundo();

									d.Remove(c1, false);

									c1.Deselect();
									c.Insert(c1, j.posY);
									c.Remove(j, false);
									c.Insert(j, 0);

									chkempty();

									break;
								}
							}

							if (d.FreeCell != 0 || Data.ggd.TargetWork == 1)
							{
								Card c1 = d.FirstSelected();
								if (c1 != null)
									if (IsNext(c1, e.Card, true, false))
										if (Data.IsTargetColor(e.Card, c1, (coloda.Count == 0 && coloda3.Count == 0)) && d.SelectedCount() == 1)
										{
											makeundo();

											d.Remove(c1, false);
											c1.Deselect();
											c.Insert(c1, 0);
											Score(10);
										}
							}
							Deselect();
						}
						else
						{
							Card c1 = SelectedFromColoda();
							if (c1 != null)
							{
								if (Data.ggd.Joker)
								{
									Card j = c.WorkJoker(c1);

									if (j != null)
									{
										makeundo();

										coloda3Remove(c1);

										c1.Deselect();
										c.Insert(c1, j.posY);
										c.Remove(j, false);
										c.Insert(j, 0);

										Score(10);
										chkempty();
										break;
									}
								}

								if (IsNext(c1, e.Card, true, false))
									if (Data.IsTargetColor(e.Card, c1, (coloda.Count == 0 && coloda3.Count == 0)))
									{
										makeundo();

										coloda3Remove(c1);

										c1.Deselect();
										c.Insert(c1, 0);
										Score(10);
									}

							}
							else if ((c1 = SelectedFromReserv()) != null)
							{
								if (IsNext(c1, e.Card, true, false))
									if (Data.IsTargetColor(e.Card, c1, (coloda.Count == 0 && coloda3.Count == 0)))
									{
										makeundo();

										reserv.Remove(c1, false);

										c1.Deselect();
										c.Insert(c1, 0);
										Score(10);
										chkempty();
									}
							}
							else if ((c1 = SelectedFromReserve()) != null)
							{
								DeckUniversal du = c1.pd as DeckUniversal;
								if (du != null && IsNext(c1, e.Card, true, false))
									if (Data.IsTargetColor(e.Card, c1, (coloda.Count == 0 && coloda3.Count == 0)))
									{
										makeundo();

										du.Remove(c1, false);

										c1.Deselect();
										c.Insert(c1, 0);
										Score(10);
										chkempty();
									}
							}
							else
							{
								if (Data.IsFromFund())
								{
									if (e.Card.IsSelected)
										(sender as Deck).DeselectAll();
									else
										Select(e.Card, false);
								}
							}
						}
					}
					break;
			}

			chk();
		}

		// the reserve piles and foundations, for the engines built on this one (RPBoard's layout columns, PKRNBoard's base rank)
		protected DeckUniversal[] Reserves => reserve;
		protected Deck[] Targets => target;

		// a reserve that takes a card back (rhold, King Albert and Sign) serves as a free cell: a card moved from it to the tableau costs 15, as from a free cell
		static bool IsCell(DeckUniversal d) => d.Storage > 0 && d.Storage < 200;

		protected virtual void chk()
		{
			if (Data.af == 1 && chkauto() > 0)
			{
				autofinish();
				return;
			}

			if (chkend())
			{
				Data.stop = 0;

				undo.Clear();

				dm(BoardState.Win);
			}
		}

		void size(double w, double h)
		{
			Width = w;
			Height = h;

			if (deck != null)
				resize();
		}

		protected void resize()
		{
			if (Width <= 0 || Height <= 0 || allow == false || double.IsNaN(Width) || double.IsNaN(Height) || double.IsInfinity(Width) || double.IsInfinity(Height))
				return;

			{
				int w = (int)Width;
				int h = (int)Height;

				int b2x = 2;
				int b2y = 2;
				int bw = 0;
				int x = 0;
				int y = 0;

				// labels under the foundations (Osmosis, Joker)
				int lh = spinfo ? Deck.lsize : 0;

				// reserves: a column in main (ropt[0] == 0, or landscape), else a row in the panel
				bool rv = Data.ggd.rdeal != null && reserve != null && reserve.Length > 0;
				bool rcol = rv && (Data.ggd.ropt[0] == 0 || w > h);
				double isrc = rv ? reserve[0].ISRC : 1;
				int rw = 0;
				int rh = 0;

				int k1 = Data.ggd.ct + (Data.ggd.NoMainDeck == 0 ? 1 : 0) + ((Data.ggd.dealtowaste > 0) ? (Data.ggd.draw > 1 ? Data.ggd.draw : 1) : 0);

				int kc = (Data.ggd.ca == 0) ? k1 : Data.ggd.ca;

				// DeckR is two cards wide
				double kx = kc + (Data.ggd.Reserv > 0 ? 2 : 0) + (rcol ? isrc : 0);
				int rx = (Data.ggd.Reserv > 0 ? 2 : 0) + (rcol ? 1 : 0);

				tCalc t = new tCalc();

				if (w <= h)
				{
					bw = (int)((w - rx) / kx);

					t.Clear();

					Cards._cw = bw;

					x = w;

					if (Cards._cw > Data.MaxCardWidthW)
						Cards._cw = Data.MaxCardWidthW;

					Cards._ch = Card.shfromw(Cards._cw);
					t.Width = x;

					t.p(Cards._cw + b2x, Cards._ch + b2y + lh, Data.ggd.ct);

					if (Data.ggd.NoMainDeck == 0)
						t.p(Cards._cw + b2x, Cards._ch + b2y, 1);

					if (((Data.ggd.dealtowaste > 0) ? (Data.ggd.draw > 1 ? Data.ggd.draw : 1) : 0) > 0)
						t.p((int)((Cards._cw + b2x) * ((Data.ggd.draw > 1) ? Data.ggd.draw * 0.6 : 1)),
											Cards._ch + b2y, 1);

					t.Calc();

					int d_2 = 0;

					if (Data.BaseTop != 0)
						d_2 = (int)(2 * Data.metrics.Density);

					if (rv && !rcol)
						rh = (int)(Cards._ch * isrc) + 1;

					dy = h - t.point.Y - d_2 - rh;

					y = dy;

					panel.Orientation = Orientation.Vertical;
					main.SetWH(w, y);
					main2.SetWH(w, t.point.Y + d_2);
				}
				else
				{
					int rl = 0;
					int rw1 = 1;
					bool fit = false;

					while (!fit)
					{
						bw = (int)(w / (kx + rw1));
						Cards._cw = bw;
						Cards._ch = Card.shfromw(bw);

						x = (int)(Cards._cw * (kx - rl)) + rx;

						y = h;
						dy = h;

						t.Width = w - x;

						bool error = false;

						do
						{
							t.Clear();

							Cards._cw = bw;

							Cards._ch = Card.shfromw(bw);

							t.p(Cards._cw + b2x, Cards._ch + b2y + lh, Data.ggd.ct);

							if (Data.ggd.NoMainDeck == 0)
								t.p(Cards._cw + b2x, Cards._ch + b2y, 1);

							if (((Data.ggd.dealtowaste > 0) ? (Data.ggd.draw > 1 ? Data.ggd.draw : 1) : 0) > 0)
								t.p((int)((Cards._cw + b2x) * ((Data.ggd.draw > 1) ? Data.ggd.draw * 0.6 : 1)),
											Cards._ch + b2y, 1);

							if (t.Error == true)
							{
								error = true;
								break;
							}

							t.Calc();

							bw -= bw / 12;
						} while (t.point.Y > h);

						if (error)
						{
							rw1++;
							continue;
						}

						if (x - Cards._cw * (kc + 3) > 0)
							rl++;
						else
							fit = true;
					}

					{
						while (x < (int)(Cards._cw * kx) + rx)
							Cards._cw--;

						Cards._ch = Card.shfromw(Cards._cw);

						int hh = Cards._ch;
						while (y < ((hh + b2y + lh) * (t.Lines + 1)))
							hh--;

						int ww = Card.swfromh(hh);

						Cards._ch = hh;
						Cards._cw = ww;
					}

					panel.Orientation = Orientation.Horizontal;
					if (rv && Data.ggd.ropt[0] != 0)
						main.SetWH(x - (int)(Cards._cw * isrc) - 1, y);
					else
						main.SetWH(x, y);
					main2.SetWH(w - x, y);
				}

				panel.SetWH(w, h);

				ChkCardSize();

				var dd = deck.Count();

				for (int r = 0; r < dd; r++)
				{
					deck[r].Size(Cards._cw, dy);
				}

				var tg = target.Count();

				for (int r = 0; r < tg; r++)
				{
					target[r].Size(Cards._cw, Cards._ch + lh, 0);
				}

				if (Data.ggd.NoMainDeck == 0)
				{
					coloda.Size(Cards._cw + 1, Cards._ch + 1, 0);
					if (Data.ggd.dealtowaste > 0)
						coloda3.Size((int)((Cards._cw + b2x) * ((Data.ggd.draw > 1) ? Data.ggd.draw * 0.6 : 1)),
											Cards._ch);
				}

				if (Data.ggd.Reserv > 0)
					reserv.Size(dy);

				if (rv)
				{
					for (int r = 0; r < reserve.Length; r++)
						reserve[r].Size(rcol ? 0 : System.Math.Min((int)(Cards._cw * isrc), w / reserve.Length));

					if (rcol)
					{
						rw = (int)(Cards._cw * isrc) + 1;
						rsp.Orientation = Orientation.Vertical;
						rsw.SetWH(rw, dy);
					}
					else
					{
						rsp.Orientation = Orientation.Horizontal;
						rsw.SetWH(w, rh);
					}
				}
			}
		}

		public override bool IsTarget(Card e, Cards trgt)
		{
			if (trgt == e.pd)
				return false;

			if (trgt is Deck)
			{
				if (trgt.Count < (trgt as Deck).FreeCell)
					return TargetSuit(e, trgt as Deck);

				if (trgt.Count == 0)
					return true;

				if (IsNext(e, trgt[0], true, false))
					if (Data.IsTargetColor(trgt[0], e, (coloda.Count == 0 && coloda3.Count == 0)))
						return true;

				if (Data.ggd.Joker && Data.ggd.Golf == 0)
					if (trgt.WorkJoker(e) != null)
						return true;
			}

			if (trgt is Deck2)
			{
				if ((trgt as Deck2).Disabled)
					return false;

				if (trgt.NoBuild > 0 || trgt.Spec.HasBitFlag(Special.DealNoBuild))
					return false;

				// the waste, the reserve and the reserves may ignore the build (AnyFromWaste)
				bool any = Data.ggd.AnyFromWaste == 1 && (e.pd.Equals(coloda3) || e.pd.Equals(reserv) || e.pd is DeckUniversal);

				if (trgt.Count == 0)
				{
					if (((Data.ggd.NoMovesToEmpty == 0) || any) && CanMoveToEmpty(e, trgt as Deck2) && CanMoveToTableau(trgt as Deck2, e))
						return true;
				}
				else
				{
					Card c = trgt[trgt.Count - 1];

					if ((IsNext(c, e) && !Data.IsColor(c, e)) || any)
						return true;
				}

				return false;
			}

			if (trgt is DeckUniversal)
			{
				if (trgt.Count >= (trgt as DeckUniversal).Storage || e.pd.Spec.HasBitFlag(Special.NoMoveToReserves))
					return false;

				if (e.pd is Deck2)
					return IsLastInDeck(e) && !ToFundationOnly(e.pd as Deck2);

				return e.pd is Deck3 || e.pd is DeckUniversal;
			}

			return false;
		}
	}
}
