using System;
using System.Linq;
using mUtils;
using System.Collections.Generic;

namespace fenmevan
{
	// доски
	public partial class Board : CGameEngine
	{
		#region private

		private bool CanMoveToEmpty(Card c, Deck2 td = null)
		{
			if (td != null)
			{
				if (Data.ggd.TdF > 0)
				{
					if (!(Data.ggd.TdF == 2 && coloda.Count == 0 && deck[deck.Count()-1].Count == 0))
					{
						if (td.Spec.HasBitFlag(Special.DealNoBuild)) return false;
						if (td.U0 < target.Count())
						{
							if (target[td.U0].Count == 0) return false;
							if (td.U0<target.Count()-1 && target[td.U0+1].Count>0)return false;
						}
					}
				}
				if (c.pd is Deck2)
				{
					if ((c.pd as Deck2).Spec.HasBitFlag(Special.LeftToRight) && td.Spec.HasBitFlag(Special.LeftToRight) && (c.pd as Deck2).U0 > td.U0) return false;
					if ((c.pd as Deck2).Spec.HasBitFlag(Special.Group1) && !td.Spec.HasBitFlag(Special.Group1)) return false;
					if ((c.pd as Deck2).Spec.HasBitFlag(Special.Group2) && !td.Spec.HasBitFlag(Special.Group2)) return false;
				}
				if (td.TargetBase > 0) return td.TargetBase == c.Range;
			}

            if (c.pd.Spec.HasBitFlag(Special.ToNonEmptyOrFoundation)) return false;

            if (Data.ggd.anytoempty==0)
			{
				if (Data.ggd.TableauBases!=null)
				{
					return Data.ggd.TableauBases.Contains(c.Range);
				}
				else
				if (Data.ggd.TargetBase!=null)
				{
					for(int i=0;i<Data.ggd.TargetBase.Count();i++)
					{
						int f=Data.ggd.TargetBase[i];
                        Ranges r=(Data.ggd.TargetBuild==null?Data.ggd.Build:Data.ggd.TargetBuild[i]);
						if (r == Ranges.Down)
						{
							if (c.Range == Data.NextRange(f,1))
								return true;
						}
						else if (r == Ranges.Up) {
							if (c.Range == Data.NextRange(f, -1))
								return true;
						} else if (r == Ranges.UpDown) {
							if (c.Range == Data.NextRange(f, 1))
								return true;
							if (c.Range == Data.NextRange(f, -1))
								return true;
						}
					}
					return false;
				}
				else
				if (td.Build == Ranges.SameHanafuda)
				{
					return c.Suit == 3;
				}
				else
				if (td.Build == Ranges.SameOrBigHanafuda)
				{
					return c.Suit == 3;
				}
				else
				if (Data.ggd.Build == Ranges.Up)
				{
					return c.Range == Data.NextRange(Data.ggd.basecard, 1);
				}
				else
				{
					return c.Range == Data.NextRange(Data.ggd.basecard, -1);
				}
			}
			else return true;
		}

		private bool SuitTargets(int suit)
		{
			bool res = false;
			int minc = 100;
			int maxc = 0;
			for (int i = 0; i < Data.ggd.ct; i++)
			{ 
				if (target[i].Count < minc)  minc = target[i].Count;
				if (target[i].Count > maxc) maxc = target[i].Count;
			}

			if(minc==maxc) return true;

            for (int i = 0; i < Data.ggd.ct; i++)
            {
                if (target[i].Count > minc)
                { 
                    if (suit == target[i][0].Suit) return true;
                    return false;
                }
            }
			return res;
        }

		// проверка возможности перетащить карту на другую карту в целевом столике. targ=true когда проверяется взятие карты в табло на целевую карту. sele=true - true можно поставить только туда где расположены карты по-умолчанию (не в динамическое место появляющееся при наведении на карту)
		private bool IsNext(Card target, Card source, bool targ = false, bool sele = false)
		{
			if (Data.ggd.Build == Ranges.SameAndSuit)
			{
				return target.Range == source.Range || target.Suit == source.Suit;
			}
			if(targ && Data.ggd.targetanybysuit>0 && !SuitTargets(target.Suit)) return false;
			if (target.pd is Deck2 && !sele && !targ) // если перетаскиваем карту на динамическое поле
			{
				Deck2 d = target.pd as Deck2;
				if (d.Spec.HasBitFlag(Special.AnyFromDiff))
				{
					Deck2 e = source.pd as Deck2;
					if (e != null) { if (!e.Spec.HasBitFlag(Special.AnyFromDiff)) return true; }
					else return true;
				}
				if (d.Storage != 200)
				{
					if (d.Storage <= d.Count) return false;
					if (source.pd is Deck2) 
					{
						Deck2 e = source.pd as Deck2;
						if (d.Storage < d.Count + e.Count - source.posY) return false;
					}
				}
			}
			if (targ && source.pd is Deck && source.pd.Spec.HasBitFlag(Special.CheckAllPile))	
			{
				if (!IsRightSeq(source.pd as Deck)) return false;
			}
			if (targ && source.pd.Spec.HasBitFlag(Special.CompletedRow))
            {
				int tpi = -1;
				if(source.pd.Build==Ranges.Up) tpi = Data.NextRange(target.Range, -1);
				if(source.pd.Build==Ranges.Down) tpi = Data.NextRange(target.Range, 1);
				for (int i = 0; i < Data.ggd.ct && tpi!=-1; i++)
				{ 
					if (this.target[i].FreeCell == 0 && this.target[i].FirstByRange(tpi) == null) return false;
				}
			}
			if (targ && Data.ggd.TargetBuild != null && source.pd.Type == DeckType.Foundation && source.pd.Build==Ranges.AnyButExist)
			{ 
				if(source.pd.Equals(this.target[0])) return true;
				for (int i = 0; i < Data.ggd.ct; i++)
				{
					if (source.pd.Equals(this.target[i]))
					{ 
						if (i == 0) return true;
						if (this.target[i - 1].FreeCell == 0 && this.target[i - 1].FirstByRange(target.Range) != null) return true;
					}
				}
				return false;
			}
			return Data.IsNext(target, source, targ, sele);
		}

        static bool ToFundationOnly(Deck2 d)
        { 
            return d.NoBuild == 3 || d.Spec.HasBitFlag(Special.ToFoundationOnly);
		}
		private void tableau_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop == 1) return;
			if (e.Card == null)
			{ 
				desk_PointerPressed(sender); return;
			}
			
			bool j = false; // переменная для всякой лабуды
			switch (e.Action)
			{
				case CardAction.DTap: // двойное нажатие
					if (BlockedDeck(e.Card.pd as Deck2)) return; // заблокированое поле
					if (Data.ggd.Spider > 0)
					{ 
						if(IsRightSeq(e.Card) && Data.ggd.Endcondition!=EndCondition.AllOnTableauSpider)
						for (int i = 0; i < Data.ggd.ct; i++)
						{
							if (target[i].Count == 0 && target[i].FreeCell==0)
							{
								MoveToFoundation(e.Card, target[i]);
								return;
							}
						}
					}
					else if (IsLastInDeck(e.Card)) // если это последняя карта в поле
					{ 
						e.Card.Deselect(); // вот так вот извращенно, на самом деле просто убрать выделение
						int toDeckIndex = -1; // индекс целевого столика для последующего перемещения
						for (int i = 0; i < Data.ggd.ct; i++)
						{
							Deck target1 = target[i];
							if (target1.Count > 0 && target1.FreeCell == 0 && !target1.Spec.HasBitFlag(Special.Spider))
							{
								Deck2 source = e.Card.pd as Deck2;
								Card sourceCard = target1[0];
								if (IsNext(e.Card, sourceCard, true))
								{
									if (Data.IsTargetColor(sourceCard, e.Card, (coloda.Count == 0) && (coloda3.Count == 0)))
									{
										// идентификатор карты
										Card undoCard = new Card(e.Card.Suit, e.Card.Range);
										makeundo(); // делаем отмену
													// присоединяем к целевому
										source.Remove(e.Card, true);
										if (source.Count >= 1)
										{
											if (source[source.Count - 1].Back) { source[source.Count - 1].Back = false; Score(5); }
										}
										target1.Insert(undoCard, 0);
										Score(10);
										chkempty();
										chk();
										return;
									}
								}
							}
							else if (target1.FreeCell == 0 && toDeckIndex==-1 && !target1.Spec.HasBitFlag(Special.Spider) && CanPutToEmptyTarget(e.Card, target1))
                            { 
								toDeckIndex = i;
							}

						}
						if (toDeckIndex != -1)
                        {
							Deck target1 = target[toDeckIndex];
							Deck2 source = e.Card.pd as Deck2;
							Card undoCard = new Card(e.Card.Suit, e.Card.Range);
							makeundo();
							source.Remove(e.Card, true);
							if (source.Count >= 1)
							{
								if (source[source.Count - 1].Back) { source[source.Count - 1].Back = false; Score(5); }
							}
							target1.Insert(undoCard, 0);
							Score(10);
							chkempty();
							chk();
							return;
						}
					}
					if (Select(e.Card, false)) // выделяем карту под курсором и дальше если она кстати выделилась
					{
						int desksc = deck.Count(); // количество полей базовой раскладки
						Deck2 sd0=DeckFromCard(e.Card);
						if (sd0 != null)
						{ 
							if(!ToFundationOnly(sd0))
							{ 
								for (int i = 0; i < desksc; i++) // просматриваем все поля
								{
									if (sd0 != deck[i] && !deck[i].Disabled && deck[i].NoBuild==0 && !deck[i].Spec.HasBitFlag(Special.DealNoBuild))
									{
										if (deck[i].Count > 0 && CanMoveToTableau(deck[i], e.Card))
										{
											if (IsNext(deck[i][deck[i].Count - 1], e.Card) && !Data.IsColor(deck[i][deck[i].Count - 1], e.Card))
											{
												makeundo(); // создание идентификатора для отмены
												Deck stack1 = new Deck(); // буфер для временного хранения карт
																		  // если извлечение карт успешно выполнено то прибавляем 5 баллов
												if (sd0.Extract(stack1)) Score(5);
												// перебираем карты в буфере, вставляем их в двойное поле выделения
												for (int k = stack1.Count - 1; k >= 0; k--)
												{
													Card card1 = new Card(stack1[k].Suit, stack1[k].Range);
													deck[i].Add(card1);
												}
												stack1.clear(false); // осторожно, очистка кучи
												chkempty();
												chk();
												return;
											}
										}
										else if ((Data.ggd.anytoempty>0 && deck[i].TargetBase<=0) || CanMoveToEmpty(e.Card, deck[i])) // если в поля можно переносить только одну карту
										{
											if (CanMoveToTableau(deck[i], e.Card) && Data.ggd.NoMovesToEmpty==0)
											{
												makeundo(); // создание идентификатора для отмены
												Deck stack2 = new Deck(); // буфер для временного хранения карт
																		  // если извлечение карт успешно выполнено то прибавляем 5 баллов
												if (sd0.Extract(stack2)) Score(5);
												// перебираем карты в буфере, вставляем их в двойное поле выделения
												for (int k = stack2.Count - 1; k >= 0; k--)
												{
													Card card2 = new Card(stack2[k].Suit, stack2[k].Range);
													deck[i].Add(card2);
												}
												stack2.clear(false); // осторожно, очистка кучи
												chkempty();
												chk();
												return;
											}
										}
									}
								}
							}
						}
					}
					break;
				case CardAction.None: // нажатие убрано
					Deselect(); // снять выделение со всех карт
					break;
				case CardAction.Drop: // нажатие убрано
					{
						// дополнительная проверка
						if (BlockedDeck(e.Card.pd as Deck2)) return;

						// перенос карты с одного двойного поля на другое
						Object obj = e.obj;
						if (obj != null)
						{
							if (obj is Deck2) // если карту перетащили на карту
							{
								Deck2 d = (obj as Deck2);
								if (!d.Contains(e.Card))
								{
									if (d.NoBuild > 0 || d.Spec.HasBitFlag(Special.DealNoBuild))
									{
										Deselect();
										break;
									}
										if (Select(e.Card, false)) // выделяем карту под курсором и дальше если она кстати выделилась
										{
											Deck2 td = SelectedDeck();
											if (ToFundationOnly(td))break;
											if (d.Count > 0 && CanMoveToTableau(d, e.Card))
											{
												Card destCard = d[d.Count - 1];
												if (IsNext(destCard, e.Card) && !Data.IsColor(destCard, e.Card))
												{
													makeundo(); // создание идентификатора для отмены
																// если извлечение карт успешно выполнено то прибавляем 5 баллов
													if (td.Extract(d, destCard)) Score(5);
													d.DeselectAll(); // снимаем выделение со всех карт
												}
											}
											else if (Data.ggd.NoMovesToEmpty==0 && CanMoveToEmpty(e.Card, d) && CanMoveToTableau(d, e.Card))
											{
												makeundo(); // создание идентификатора для отмены
												td.Extract(d);
												d.DeselectAll(); // снимаем выделение со всех карт
											}
										}
										else break;
								}

							}
							else if (obj is DeckUniversal)
							{ 
								DeckUniversal d= (obj as DeckUniversal);
								if(d.Count < d.Storage && IsLastInDeck(e.Card))
                                {
									Deck2 source = (e.Card.pd as Deck2);
									if(!ToFundationOnly(source) && !source.Spec.HasBitFlag(Special.NoMoveToReserves))
                                    { 
										makeundo();
										// сохранение карт и идентификаторов
										source.Remove(e.Card, false);
										if (source.Count >= 1)
										{
											if (source[source.Count - 1].Back) { source[source.Count - 1].Back = false; Score(5); }
										}
										e.Card.Deselect();
										d.Insert(e.Card, 0);
										chk();
									}
								}
							}
							else if (obj is Deck) // если карту перетащили на поле
							{
								Deck d = (obj as Deck);

								bool isLastInDeck = false; // находится ли карта в различных специально идентифицированных проверках
								bool isRightSeq = false;
								isLastInDeck = IsLastInDeck(e.Card); // карта последняя в двойном поле выделения
								if (Data.ggd.Spider > 0)
									isRightSeq = IsRightSeq(e.Card); // правильная цепочка карт
								if (Data.ggd.Spider == 0 && d.Spec.HasBitFlag(Special.Spider))
								{ 
									isRightSeq = IsRightSeq(e.Card,d);
									j = true;
									isLastInDeck = false;
								}
								if (isLastInDeck || isRightSeq) // если карта 
								{
									if (Select(e.Card, false))// выделяем карту под курсором и дальше если она кстати выделилась
									{
										if (d.FreeCell == 0)
										{
											if (Data.ggd.Spider > 0 | j)
											{
												if (d.Count == 0)
												{
													if (Select(e.Card, false)) // выделяем карту под курсором и дальше если она кстати выделилась
													{
														if (isRightSeq) MoveToFoundation(e.Card, d);
													}
													else break;
												}
											}
											else
											{
												if (d.Count > 0) // если столик не пуст
												{
													Deck2 td = SelectedDeck();
													Card destCard = d[0];
													if (Data.ggd.Joker && isLastInDeck)
													{
														Card j1 = d.WorkJoker(e.Card);
														if (j1 != null)
														{
															makeundo(); // создание идентификатора для отмены
																		// сохранение карт и идентификаторов
															td.Remove(e.Card,false);
															if (td.Count >= 1)
															{
																if (td[td.Count - 1].Back) { td[td.Count - 1].Back = false; Score(5); }
															}
															e.Card.Deselect();
															d.Insert(e.Card, j1.posY);
															d.Remove(j1,false);
															d.Insert(j1, 0);
															Score(10); chkempty(); chk();
															break;
														}
													}
													if (IsNext(e.Card, destCard, true))
													{
														if (Data.IsTargetColor(destCard, e.Card, (coloda.Count == 0) && (coloda3.Count == 0)) && td.SelectedCount()==1)
														{
															makeundo(); // создание идентификатора для отмены
																		// сохранение карт и идентификаторов
															td.Remove(e.Card,false);
															if (td.Count >= 1)
															{
																if (td[td.Count - 1].Back) { td[td.Count - 1].Back = false; Score(5); }
															}
															e.Card.Deselect();
															d.Insert(e.Card, 0);
															Score(10); chk();
														}
													}
												}
												else
												{ // если столик пуст
													Deck2 td = SelectedDeck();
													if (td.SelectedCount()==1 && CanPutToEmptyTarget(e.Card, d))
													{
														makeundo();
														if (td.Extract(d)) Score(5);
														td.DeselectAll();
														Score(10); chk();
													}
												}
											}
										}
										else
                                        {
											// если открытая ячейка
											Deck2 td = SelectedDeck();
											if (td.SelectedCount()==1 && d.Count < d.FreeCell && TargetSuit(e.Card, d))
											{
												makeundo(); // создание идентификатора для отмены
															// сохранение карт и идентификаторов
												td.Remove(e.Card, false);
												if (td.Count > 0)
												{
													if (td[td.Count - 1].Back) { td[td.Count - 1].Back = false;  Score(5); }
												}
												d.Insert(e.Card, 0);
												td.DeselectAll();
												chk();
											}
										}
									}
									else break;
								}
							}
						}
						Deselect();
					}
					break;
				case CardAction.Tap: // одиночное нажатие
					{
						Deck2 d = (sender as Deck2);

						// если нажали на последнюю закрытую карту поля, открываем её, прибавляем 5 баллов
						if(BlockedDeck(d)) return;

						j = IsLastInDeck(e.Card);
						if (j && e.Card.Back)
						{
							if (!(Data.ggd.ReShuffle == 4 && (coloda.Count > 0 || coloda3.Count > 0 || list.Count > 0)))
							{
								e.Card.Back = false;
								Score(5);
							}
						}
						else
                        {
							// Флудемия специализация
							if (Data.ggd.Golf > 0 && !e.Card.IsSelected && Selected()==null && IsLastInDeck(e.Card))
                            { 
								e.Card.Deselect(); // вот так вот извращенно, на самом деле просто убрать выделение
								for (int i = 0; i < Data.ggd.ct; i++)
								{
									Deck target1 = target[i];
									if (target1.Count > 0 && target1.FreeCell == 0)
									{
										Deck2 source = e.Card.pd as Deck2;
										Card sourceCard = target1[0];
										if (IsNext(e.Card, sourceCard, true))
										{
											if (Data.IsTargetColor(sourceCard, e.Card, (coloda.Count == 0) && (coloda3.Count == 0)))
											{
												// идентификатор карты
												Card undoCard = new Card(e.Card.Suit, e.Card.Range);
												makeundo(); // делаем отмену
															// присоединяем к целевому
												source.Remove(e.Card, false);
												if (source.Count >= 1)
												{
													if (source[source.Count - 1].Back) { source[source.Count - 1].Back = false; Score(5); }
												}
												target1.Insert(undoCard, 0);
												Score(10);
												chkempty();
												chk();
												Deselect();
												return;
											}
										}
									}
								}
								for (int i = 0; i < Data.ggd.ct && (e.Card.Range == Data.ggd.basecard || Data.ggd.TargetBase!=null); i++)
                                {
									Deck target1 = target[i];
									if (target1.Count == 0 && target1.FreeCell == 0 && CanPutToEmptyTarget(e.Card, target1))
                                    {
										{
											Deck2 source = e.Card.pd as Deck2;
											Card undoCard = new Card(e.Card.Suit, e.Card.Range);
											makeundo();
											// сохранение карт и идентификаторов
											source.Remove(e.Card,false);
											if (source.Count >= 1)
											{
												if (source[source.Count - 1].Back) { source[source.Count - 1].Back = false; Score(5); }
											}
											target1.Insert(undoCard, 0);
											Score(10);
											chkempty();
											chk();
											Deselect();
											return;
										}
									}
								}
							}
							if (d.Spec.HasBitFlag(Special.Duchess))
							{ 
								if (!j)
								{
									Card card3 = e.Card;
									d.Remove(card3, false);
									d.Add(card3);
									Deselect();
									break;
								}
							}
							else if(d.NoBuild>0)
							{ 
								if (d.NoBuild == 2 && !j)
								{
									Card card3 = e.Card;
									d.Remove(card3, false);
									d.Add(card3);
									Deselect();
									break;
								}
							}
							else
							{
								Deck selTarget = SelectedTarget(); // список выделенных целевых карт
								if (selTarget != null) // если хоть одна карта выделена
								{
									Card selectedCard = selTarget.FirstSelected(); // берем самую первую выделенную карту
									if (selectedCard != null) // если карта не пуста
									{
										if (j && IsNext(e.Card, selectedCard) && !Data.IsColor(selectedCard, e.Card)) // проверяем совпадает ли масть и цвет карт
										{
											makeundo(); // создание идентификатора для отмены
											selTarget.Remove(selectedCard, false); // удаляем выбранную карту из рабочей кучи
											d.Add(selectedCard); // добавляем выбранную карту к полю
											Score(-15); // отнимаем 15 очков, перенос карты из целевой кучи
											d.DeselectAll(); // снимаем выделение со всех карт 
										}
									}
									break;
								}
								else
								{
									Deck2 td = SelectedDeck(); // выделенные карты из заполненных колонок
									if (td != null && !td.Contains(e.Card) && !ToFundationOnly(td) && !d.Spec.HasBitFlag(Special.DealNoBuild)) // берем самую первую выбранную карту, исключая карты того же поля
									{
										if (j) 
										{ 
											Card selectedCard = td.FirstSelected(); // берем самую первую выбранную карту
											if (selectedCard != null)
											{
												if (IsNext(e.Card, selectedCard) && !Data.IsColor(e.Card, selectedCard) && CanMoveToTableau(d, selectedCard))
												{
													makeundo(); // создание идентификатора для отмены

													// если извлечение карт успешно выполнено то прибавляем 5 баллов
													if (td.Extract(d, e.Card)) Score(5);
													d.DeselectAll(); // убираем выделение со всех карт
												}
											}
										}
										break;
									}
									else {
										Card selectedCard = SelectedFromColoda(); // берем самую первую выбранную карту с резервной колоды
										if (selectedCard != null)
										{
											if (j && (CanMoveToTableau(d, null) && IsNext(e.Card, selectedCard) && !Data.IsColor(e.Card, selectedCard) || Data.ggd.AnyFromWaste == 1))
											{
												makeundo(); // создание идентификатора для отмены
												coloda3Remove(selectedCard); // удаляем выбранную карту из рабочей кучи
												selectedCard.Deselect(); // убираем выбор с карты
												d.Add(selectedCard); // добавляем выбранную карту к полю
												Score(5); // прибавляем 5 очков, заход карты из колоды на поле
											}
											break;
										}
										else
										{
											selectedCard = SelectedFromReserv();
											if (selectedCard != null)
											{
												if (j && CanMoveToTableau(d, selectedCard) && IsNext(e.Card, selectedCard) && !Data.IsColor(e.Card, selectedCard))
												{
													makeundo(); // создание идентификатора для отмены
													reserv.Remove(selectedCard, false); // удаляем выбранную карту из рабочей кучи
													selectedCard.Deselect(); // убираем выбор с карты
													d.Add(selectedCard); // добавляем выбранную карту к полю
													Score(5); // прибавляем 5 очков, заход карты из колоды на поле
												}
												break;
											}
											else
											{
												selectedCard = SelectedFromReserve();
												if (selectedCard != null)
												{
													DeckUniversal d1 = (selectedCard.pd as DeckUniversal);
													if (d1 != null && j && CanMoveToTableau(d, selectedCard) && IsNext(e.Card, selectedCard) && !Data.IsColor(e.Card, selectedCard))
													{
														makeundo(); // создание идентификатора для отмены
														d1.Remove(selectedCard, false); // удаляем выбранную карту из рабочей кучи
														selectedCard.Deselect(); // убираем выбор с карты
														d.Add(selectedCard); // добавляем выбранную карту к полю
														Score(IsCell(d1) ? -15 : 5); // прибавляем 5 очков, заход карты из колоды на поле
													}
													break;
												}
											}
										}
									}
								}
							}
							if (e.Card.IsSelected) 
								{ 
									(sender as Deck2).Deselect(); // снимаем выделение, как выяснилось что карта выбрана и дальнейшие совпадения по обстоятельствам не устроили, выделение все-равно уходит, а когда на наведении не снимается
								} 
								else if (!Select(e.Card, false))
													{
														if (Data.ggd.xaoc==0)
														{
															MaxSelect(e.Card);
														}
													}
						}

					}
					break;
			}
			chkempty();
			if (Data.ggd.Endcondition == EndCondition.AllOnTableauSpider && Data.state == 0) chk();
		}

		private void target_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop == 1) return;
			if (e.Card == null)
			{
				target_PointerPressed(sender); return;
			}
			if ((sender as Deck).FreeCell != 0)
			{
				target_cHandlerF(sender, e); return;
			}
			if (Data.ggd.Spider > 0)
			{
				target_cHandlerS(sender, e); return;
			}
			target_cHandlerT(sender, e);
		}

        static bool IsRightSeq(Deck d)
        { 
            for(int i=0;i<d.Count-1;i++)
            {
                if (!Data.IsNext(d[i], d[i+1], true)) return false;
                if (!Data.IsTargetColor(d[i], d[i+1], true)) return false;
            }
            return true;
        }
        static bool IsRightSeq(Card c)
        { 
            int suit=c.Suit;
            if(Data.ggd.SpiderBase>0 && c.Range!=Data.ggd.SpiderBase) return false;


            Deck2 d0 = DeckFromCard(c);
            if (d0 == null) return false;
            if(d0.Count - c.posY != Data.ggd.FullHouse) return false;
            int i;
            for (i = c.posY; i < d0.Count - 1; i++)
            {
                if (!Data.RangeNext(d0[i], d0[i + 1],Data.ggd.Build == Ranges.Down || Data.ggd.Build == Ranges.UpDown  || Data.ggd.Build == Ranges.DownByAny || Data.ggd.Build == Ranges.SameAndDown ?1:-1, true)) return false;
                if(Data.ggd.Spider<10) // масть
                { 
                    if (d0[i + 1].Suit != suit) return false;
                }
                else if(Data.ggd.Spider==11) // чередование цвета
                { 
                    if (d0[i + 1].Suit <2 && d0[i].Suit <2) return false;
                    if (d0[i + 1].Suit >1 && d0[i].Suit >1) return false;
                }
                else if(Data.ggd.Spider==12) // масть может быть любой, но не та же
                { 
                    if (d0[i + 1].Suit == d0[i].Suit) return false;
                }
            }
            return true;
        }

        static bool IsRightSeq(Card c, Deck dt)
        {
            int suit = c.Suit;
            if (Data.ggd.SpiderBase > 0 && c.Range != Data.ggd.SpiderBase) return false;


            Deck2 d0 = DeckFromCard(c);
            if (d0 == null) return false;
            if (d0.Count - c.posY != Data.ggd.FullHouse) return false;
            int i, sp = 0;
            switch (dt.SEQ)
            {
                case SequenceChk.SameSuit: { sp = 0; break; }
                case SequenceChk.AlternateColor: { sp = 11; break; }
                case SequenceChk.NoSuit: { sp = 12; break; }
            }
            for (i = c.posY; i < d0.Count - 1; i++)
            {
                if (!Data.RangeNext(d0[i], d0[i + 1], Data.ggd.Build == Ranges.Down || Data.ggd.Build == Ranges.UpDown || Data.ggd.Build == Ranges.DownByAny || Data.ggd.Build == Ranges.SameAndDown ? 1 : -1, true)) return false;
                if (sp < 10) // масть
                {
                    if (d0[i + 1].Suit != suit) return false;
                }
                else if (sp == 11) // чередование цвета
                {
                    if (d0[i + 1].Suit < 2 && d0[i].Suit < 2) return false;
                    if (d0[i + 1].Suit > 1 && d0[i].Suit > 1) return false;
                }
                else if (sp == 12) // масть может быть любой, но не та же
                {
                    if (d0[i + 1].Suit == d0[i].Suit) return false;
                }
            }
            return true;
        }
        private void MoveToFoundation(Card c, Deck target)
        { 
            Deck2 d=DeckFromCard(c);
            if(d!=null)
            {
                if(target.Count==0)
                {
                    // попробуем добавить автомувы к фундаментам
                    mUtils.mSound.PlayEffect("/Sound/autofinish.mp3");
                    makeundo();
                    Select(c, true);
                    Score(d.SelectedCount()*10);
                    d.Extract(target);
                    chk();
                    chkempty();
                    // конец попытки
                }
            }
        }

		void target_cHandlerS(object sender, DeckArgs e)
        {
            if (Data.stop == 1) return;
            switch (e.Action)
            { 
                case CardAction.None: // нажатие убрано
                    Deselect();
                    break;
                case CardAction.Drop: // нажатие убрано
                    Deselect();
                    break;
                case CardAction.DTap: // двойное нажатие
                    Deselect();
                    break;
                case CardAction.Tap:  // одиночное нажатие
                    {
                        Deck d = sender as Deck;

                        Deck2 td = SelectedDeck(); // выбранные карты или null
                        if (td != null)
                        {
                            Card selectedCard = td.FirstSelected();
                            if (selectedCard != null)
                            {
                                if (IsRightSeq(selectedCard) && d.FreeCell == 0)
                                    MoveToFoundation(selectedCard, d);
                            }
                        }
                        else if(Data.IsFromFund())
                        { 
                            if (e.Card.IsSelected) (sender as Deck).DeselectAll();
                            else Select(e.Card, false); // ставим настоящего, та которая выбрана на наведении обнуляется
                        }
                    }
                    break;
            }
            chk();
        }

		#endregion
	}
}
