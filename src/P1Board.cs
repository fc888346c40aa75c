using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Vending.Licensing;
using Java.Security.Spec;
using mUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using static mUtils.ViewExtensions;

namespace fenmevan
{
	public class P1Board : CGameEngine
	{
		public LinearLayout panel;
		public RowLayout main2 = null;
		private DeckH work;
		private Deck[] target = null;
		private DeckC coloda = null;
		private Cards[] list = null;
		private Deck3[] coloda3 = null;
		private Card T_sr = null;
		private Deck T_td = null;
		private List<Card> tomove = null;
		private List<View> tomovebase = null;
		private bool allow = false;
		private int dy = 0;
		private int Width, Height = 0;
		public override void Dispose()
		{

		}
		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			size(e.Right - e.Left, e.Bottom - e.Top);
		}
		public override void DealNext()
		{
			if (tomove != null && tomove.Count > 0)
			{
				T_sr = tomove[0];
				_fakecard = new Card(T_sr);
				if (!Card.SAnimation)
				{
					tomove.RemoveAt(0);
					tomovebase.RemoveAt(0);
					dm(BoardState.DealGolf);
					return;
				}
				Data.stop = 1;
				fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva),
				T_td.view.getRelativeLeft(canva), T_td.view.getRelativeTop(canva), 200);
				tomove.RemoveAt(0);
				tomovebase.RemoveAt(0);
				Card._Handler.PostDelayed(() => { dm(BoardState.DealGolf); }, 350);
				return;
			}
			Data.stop = 0;
			chk();
		}
		public override void DealGolf()
		{
			Card c = new Card(_fakecard);
			fakecardremove();
			T_td.Insert(c, 0);
			dm(BoardState.DealNext);
		}

		public override void autofinishStart()
		{
		}
		/// <summary>
		/// Проверка карты на свободу
		/// </summary>
		/// <param name="c"></param>
		/// <param name="chkback"></param>
		/// <returns></returns>
		bool IsCardFree(Card c, bool chkback = true)
		{
			if (c.pd is DeckH)
			{
				int i = 0;
				if (chkback && c.Back)
				{
					//Close
					return false;
				}
				DeckH baz = c.pd as DeckH;
				Rect rect = mRect.RectFromElement(c, work.cnv);
				if (Data.ggd.ZIndex == null)
				{
					i = c.posY;
				}
				for (; i < baz.Count; i++)
				{
					var v = baz[i];
					if (v.Disabled)
						continue;
					if (v.Equals(c))
						continue;
					Rect castro;
					castro = mRect.RectFromElement(v, work.cnv);
					if (mRect.IsIntersectRect(rect, castro))
					{
						if (v.zpos > c.zpos)
							return false;
						else if (Data.ggd.ZIndex == null && v.posY > c.posY)
							return false;
					}
				}
				return true;
			}
			return false;
		}
		//off
		public override bool ForMove(Card c)
		{
			if (c.Back)
			{
				return false;
			}
			if (Data.time == 0)
			{
				StartTimer();
			}

			return false;
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0)
			{
				return false;
			}
			Data.ToStream(stream);
			byte[] b = new byte[] { 211, 211, 211, 1 };
			work.SaveToStream(b, stream);

			for (int i = 0; i < target.Length; i++)
			{
				b = new byte[] { 212, 212, 212, (byte)i };
				target[i].SaveToStream(b, stream);
			}

			b = new byte[] { 213, 213, 213, 1 };
			coloda.SaveToStream(b, stream);

			if (coloda3 != null)
			{
				for (int i = 0; i < Data.ggd.Wastes; i++)
				{
					b = new byte[] { 214, 214, 214, (byte)(i + 1) };
					coloda3[i].SaveToStream(b, stream);
					b = new byte[] { 215, 215, 215, (byte)(i + 1) };
					list[i].SaveToStream(b, stream);

				}
			}
			if (!isundo)
			{
				undo.Save();
			}

			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null)
			{
				return false;
			}
			//clear
			allow = false;
			if (Data.FromBytes(array))
			{
				if (!isundo)
				{
					undo.Load();
				}

				dm(BoardState.Undo);
				dm(BoardState.SpecialButton);
				makecolumns();
				setbaseimages(false);

				byte[] b = new byte[] { 211, 211, 211, 1 };
				work.clear(false);
				work.FromBytes(b, array);
				renum();

				for (int i = 0; i < target.Length; i++)
				{
					b = new byte[] { 212, 212, 212, (byte)i };
					target[i].clear(false);
					target[i].FromBytes(b, array);
					target[i].State();
				}

				b = new byte[] { 213, 213, 213, 1 };
				coloda.clear(false);
				coloda.FromBytes(b, array);
				coloda.State();


				if (coloda3 != null)
				{
					for (int i = 0; i < coloda3.Length; i++)
					{
						b = new byte[] { 214, 214, 214, (byte)(i + 1) };
						coloda3[i].clear(false);
						coloda3[i].FromBytes(b, array);
						b = new byte[] { 215, 215, 215, (byte)(i + 1) };
						list[i].clear(false);
						list[i].FromBytes(b, array);
					}
				}
				resize();
				infoupdate();
				StartTimer();
				Data.stop = 0;
				return true;
			}
			return false;
		}
		public void PanelState()
		{
			panel.RemoveAllViews();
			if (Data.BaseTop == 0)
			{
				panel.AddView(work.cnv);
				panel.AddView(main2);
			}
			else
			{
				panel.AddView(work.cnv);
				panel.AddView(main2);
			}
		}
		public override void Update()
		{
			if (work != null)
			{
				work.Update();
			}
			if (target != null)
			{
				for (var i = 0; i < target.Length; i++)
				{
					target[i].Update();
				}
			}
			if (coloda != null && coloda != null)
			{
				coloda.Update();
			}
			if (coloda3 != null)
			{
				for (var i = 0; i < coloda3.Length; i++)
				{
					if (coloda3[i] != null)
					{
						coloda3[i].Update();
					}
				}
			}
		}

		public override void TimerProc()
		{
			Data.time++;
			if (Data.score == 1)
			{
				if ((Data.time % 10 == 0) && (Data.s4et - 2 >= 0))
				{
					Data.s4et -= 2;
				}
			}
			infoupdate();
		}

		private void Score(int s)
		{
			if (Data.score == 1)
			{
				Data.s4et += s;
				if (Data.s4et < 0)
				{
					Data.s4et = 0;
				}
				infoupdate();
			}
			else if (Data.score == 2 || Data.score == 3)
			{
				if (s == 10 || s == 20)
				{
					Data.s4et += s / 2;
					infoupdate();
				}
			}
		}

		void makecolumns()
		{
			main2.RemoveAllViews();
			work.clear(false);
			if (target != null)
			{
				for (int i = 0; i < target.Count(); i++)
				{
					if (target[i] != null)
					{
						target[i].cHandler -= target_cHandler;
						target[i].clear(true);
					}
				}

			}

			if (coloda != null)
			{
				coloda.cHandler -= coloda_cHandler;
				coloda.clear(true);

			}

			if (coloda3 != null)
			{
				for (int i = 0; i < coloda3.Count(); i++)
				{
					coloda3[i].cHandler -= coloda3_cHandler;
					coloda3[i].clear(true);

				}
			}

			target = new Deck[Data.ggd.ct];
			coloda = new DeckC();
			coloda.IsStack = true;
			for (int i = 0; i < target.Length; i++)
			{
				target[i] = new Deck();
				target[i].Active = true;
				target[i].Back = true;
				target[i].DropZone = true;
				if (Data.ggd.targetorcell != null)
				{
					target[i].FreeCell = Data.ggd.targetorcell[i];
				}
				else
				{
					target[i].FreeCell = 0;
				}
				main2.AddView(target[i].bsw);

				target[i].cHandler += target_cHandler;
			}

			if (Data.ggd.NoMainDeck == 0)
			{
				coloda3 = new Deck3[Data.ggd.Wastes];
				list = new Cards[Data.ggd.Wastes];
				coloda.OneCard = true;
				coloda.Back = Data.ggd.ActiveTalon > 0 ? false : true;
				coloda.Multiselect = true;

				coloda.DropZone = true;
				coloda.Active = true;
				coloda.cHandler += coloda_cHandler;
				for (int i = 0; i < Data.ggd.Wastes; i++)
				{
					list[i] = new Cards();
					list[i].Multiselect = true;
					coloda3[i] = new Deck3();
					coloda3[i].Back = false;
					coloda3[i].Multiselect = true;
					coloda3[i].OneCard = false;
					coloda3[i].U0 = i;
					coloda3[i].Active = true;

					coloda3[i].DropZone = true;
					main2.AddView(coloda3[i].sw);
					coloda3[i].cHandler += coloda3_cHandler;
				}
				main2.AddView(coloda.sw);
			}
			allow = true;
			resize();
		}
		private void coloda_cHandler(object sender, DeckArgs e)
		{
			switch (e.Action)
			{
				case CardAction.Tap:
					coloda_PointerPressed(sender);
					break;
				case CardAction.None:
					coloda_PointerPressed(sender);
					break;
			}
		}
		public override void newgame(bool regenerate = false)
		{
			Data.state = 0;
			if (Data.score == 1)
			{
				Data.s4et = 0;
			}
			else if (Data.score == 2)
			{
				Data.s4et = -52;
			}
			else if (Data.score == 3)
			{
				Data.s4et = -52 + mUtils.Stat.vegas;
			}

			Data.time = 0;
			Data.stop = 0;
			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();
			if (!regenerate)
			{
				mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			}

			makecolumns();

			setbaseimages(false);
			if (Data.score == 2 || Data.score == 3)
			{
				if (Data.VegasLimit == 1)
				{
					Data.ggd.redeal = Data.ggd.draw - 1;
				}
			}

			CColGen c = new CColGen();
			c.suits = Data.ggd.suits;
			c.Decs = Data.ggd.numdeck + 1;
			c.Back = !(Data.ggd.allopen == 1);
			if (Data.ggd.cards != null)
			{
				c.ranges = Data.ggd.cards;
			}
			c.Generate(regenerate);
			if (Data.ggd.SetBase > 0)
			{
				int j = 0;

				Card cb = c.Get();
				int s = 0;
				int f = cb.Suit;
				for (; target[s].FreeCell > 0; s++) ;
				if (s < Data.ggd.ct)
				{
					target[s].Add(cb);
					Data.ggd.basecard = cb.Range;
					setbaseimages(false);
					j++;
					for (; j < Data.ggd.SetBase; j++)
					{
						for (s = 0; s < Data.ggd.ct && (target[s].FreeCell > 0 || target[s].Count > 0); s++) ;
						if (s >= Data.ggd.ct)
						{
							break;
						}
						f++;
						if (f >= 4)
						{
							f = 0;
						}
						cb = c.Get(f, Data.ggd.basecard);
						if (cb == null)
						{
							break;
						}
						target[s].Add(cb);
					}
				}
			}
			deal(c);
			Data.redeal2 = Data.ggd.redeal;
			coloda.State();

			PanelState();
			resize();
			infoupdate();
			dm(BoardState.UnProgress);
		}

		void renum()
		{
			int i = 0;
			int j = 0;
			for (var t = 0; t < work.Count; t++)
			{
				work[t].row = i;
				j++;
				if (j >= Data.ggd.deal[i])
				{
					i++;
					j = 0;
				}
			}

		}

		void deal(CColGen c)
		{
			Card k = null;
			int i;
			int j = 0;
			while ((k = c.Get()) != null)
			{
				k.Back = true;
				coloda.Add(k);
			}
			int unum = 0; //Счетчик закрытых карточек
			for (i = 0; i < Data.ggd.ca && coloda.Count > 0; i++)
			{
				for (j = 0; j < Data.ggd.deal[i]; j++)
				{
					if (Data.ggd.tocoloda != null)
					{
						if (Data.ggd.tocoloda.Contains(unum))
						{//создаем закрытый конец стека с указанной высотой OSMOS
							k = new Card(0, 0);
							k.Disabled = true;
							work.Add(k);
							unum++;
							continue;
						}
					}
					k = coloda[0];
					if (Data.ggd.allopen > 0)
					{
						k.Back = false;
					}
					else if (Data.ggd.open[i] > 0)
					{
						k.Back = false;
					}
					else
					{
						k.Back = true;
					}
					coloda.Remove(k, false);
					work.Add(k);
					unum++;
				}
			}
			renum();
			if (Data.ggd.opened != null)
			{
				for (i = 0; i < Data.ggd.opened.Count(); i++)
				{
					work[Data.ggd.opened[i]].Back = false;
				}
			}
		}

		Cards Selected()
		{
			Cards list = new Cards();
			Card c = null;
			if (coloda3 != null)
			{
				for (var i = 0; i < coloda3.Length; i++)
				{
					if ((c = coloda3[i].FirstSelected()) != null)
					{
						list.Add(c);
					}
				}
			}
			for (var j = 0; j < work.Count; j++)
			{
				if (work[j].IsSelected && !work[j].Disabled)
				{
					list.Add(work[j]);
				}
			}
			if (coloda.Count > 0)
			{
				if (coloda[coloda.Count - 1].IsSelected)
				{
					list.Add(coloda[coloda.Count - 1]);
				}
			}
			return list;
		}

		bool chkend()
		{
			int i = 0;
			//раскрытие карт
			//если появились свободные закрытые карты - раскрываем
			for (int j = 0; j < work.Count; j++)
			{
				if (work[j].Back && IsCardFree(work[j], false))
				{
					work[j].Back = false;
				}
			}
			for (int x = 0; x < work.Count; x++)
			{
				if (!work[x].Disabled)
				{
					return false;
				}
			}
			if (Data.ggd.allcards == 1)
			{
				return true;
			}
			if (coloda3 != null)
			{
				for (int x = 0; x < coloda3.Length; x++)
				{
					if (coloda3[x].Count > 0)
					{
						return false;
					}
				}
			}
			if (coloda.Count > 0)
			{
				return false;
			}
			for (i = 0; i < Data.ggd.ct; i++)
			{
				if (target[i].Count > 0 && target[i].FreeCell > 0)
				{
					return false;
				}
			}

			return true;
		}

		void Deselect()
		{
			int i = 0;
			//Выделить все карты а колонках
			work.DeselectAll();
			for (i = 0; i < Data.ggd.ct; i++)
			{
				target[i].DeselectAll();
			}
			if (coloda3 != null)
			{
				for (i = 0; i < Data.ggd.Wastes; i++)
				{
					coloda3[i].DeselectAll();
				}
			}
			if (coloda.Count > 0)
			{
				if (coloda[coloda.Count - 1].IsSelected)
				{
					coloda[coloda.Count - 1].Deselect();
				}
			}
		}

		int coloda3count()
		{
			int i = 0;
			int s = 0;
			if (coloda3 != null)
			{
				for (i = 0; i < Data.ggd.Wastes; i++)
				{
					s += coloda3[i].Count;
					s += list[i].Count;
				}
			}
			return s;
		}

		void coloda3Remove(Card c)
		{
			int i = 0;
			Deck3 base0 = c.pd as Deck3;
			if (base0 != null)
			{
				if (coloda3 != null)
				{
					i = base0.U0;
					coloda3[i].Remove(c, false);
					if (coloda3[i].Count == 0 && list[i].Count > 0)
					{
						for (int j = Data.ggd.draw; list[i].Count > 0 && j > 0; j--)
						{
							Card c0 = list[i][list[i].Count - 1];
							list[i].Remove(c0);
							coloda3[i].Insert(c0, 0);
						}
					}
				}
			}
		}

		void setbaseimages(bool empty = false)
		{
			for (var j = 0; j < target.Length; j++)
			{
				target[j].State();
			}
		}

		public P1Board(Android.Widget.RelativeLayout cnv) : base(cnv)
		{
			panel = new LinearLayout(Card._Activity);
			main2 = new RowLayout(Card._Activity);
			panel.Orientation = Orientation.Vertical;
			//Рабочее поле
			work = new DeckH();

			work.Active = true;
			work.DropZone = true;
			work.cHandler += my_cHandler;

			canva.AddView(panel);
			PanelState();

			mUtils.Stat.Load();
		}

		#region Handlers

		/// <summary>
		/// Обработка нажатий на колоду 3\4 (раньше делил)
		/// </summary>
		private void coloda3_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop == 1)
			{
				return;
			}
			switch (e.Action)
			{
				case CardAction.Tap:
					coloda3_PointerPressed(sender);
					break;
			}
		}

		/// <summary>
		/// Имя функции говорит само за себя
		/// </summary>
		Card coloda3get()
		{
			int i = 0;
			Card c = null;
			if (coloda3 != null)
			{
				for (i = 0; i < Data.ggd.Wastes; i++)
				{
					if (coloda3[i].Count > 0)
					{
						c = coloda3[i][coloda3[i].Count - 1];
						coloda3Remove(c);
						break;
					}
				}
			}
			return c;
		}

		/// <summary>
		/// Возвраащет  одну карту из колоды (раньше делал)
		/// </summary>
		/// <returns></returns>
		Card getcard()
		{
			Card c = coloda3get();
			if (c == null)
			{
				c = coloda[coloda.Count - 1];
				coloda.Remove(c, false);
			}
			return c;
		}

		private void coloda_PointerPressed(object sender)
		{
			if (Data.stop == 1)
			{
				return;
			}
			if (Data.time == 0)
			{
				StartTimer();
			}
			if (Data.ggd.draw == 0)
			{
				return;
			}
			if (Data.ggd.Wastes > 0)
			{
				Fill();
			}
		}
		private void Fill()
		{
			if (coloda.Count > 0)
			{
				if (!coloda.Back)
				{
					if (coloda[coloda.Count - 1].IsSelected)
					{
						coloda[coloda.Count - 1].Deselect();
					}
					else
					{
						coloda[coloda.Count - 1].Select();
					}
					chkselected();
					return;
				}

				makeundo();
				if (Data.ggd.firsttofoundation > 0)
				{
					if (Data.ggd.firsttofoundation > 10 && Data.ggd.firsttofoundation < 20)
					{
						//10-19
						// 11 Заполняет резервы сразу сверху вниз
						int count0 = Data.ggd.firsttofoundation - 10;
						for (int j = work.Count - 1; j >= 0; j--)
						{
							if (count0 > 0 && coloda.Count > 0)
							{
								if (work[j].Disabled)
								{
									Card c0 = getcard();
									work[j].Disabled = false;
									work[j].@set(c0.Suit, c0.Range);
									work[j].Size();
									count0--;
									Deselect();
								}
							}
							else
							{
								break;
							}
						}
						return;
					}
					else if (Data.ggd.firsttofoundation > 20 && Data.ggd.firsttofoundation < 30)
					{
						//20-29
						//21 Заполняет резервы сразу снизу вверх, или те буквы которые выпали открываются вверх заполняются резервов
						int count0 = Data.ggd.firsttofoundation - 20;
						bool f = false;
						for (int j = work.Count - 1; j >= 0; j--)
						{
							if (count0 > 0 && coloda.Count > 0)
							{
								if (work[j].Disabled && !Data.ggd.tocoloda.Contains(j))
								{
									Card c0 = getcard();
									work[j].Disabled = false;
									work[j].@set(c0.Suit, c0.Range);
									work[j].Size();
									count0--;
									Deselect();
									f = true;
								}
							}
							else
							{
								if (f)
								{
									break;
								}
							}
						}
						if (f)
						{
							return;
						}
					}
					switch (Data.ggd.firsttofoundation)
					{
						case 1:
							//Откроет очередной стек.
							for (int j = 0; j < work.Count; j++)
							{
								if (work[j].Disabled)
								{
									Card c0 = getcard();
									work[j].Disabled = false;
									work[j].@set(c0.Suit, c0.Range);
									Deselect();
									return;
								}
							}
							break;
						case 2:
							// Открыват стеки с последней вскрытой стороны. (Клондайк-паук)
							for (int j = work.Count - 1; j >= 0; j--)
							{
								if (work[j].Disabled)
								{
									Card c0 = getcard();
									work[j].Disabled = false;
									work[j].@set(c0.Suit, c0.Range);
									Deselect();
									return;
								}
							}
							break;
						case 3:
							//Всегда открывает закрытые бонусные карты.
							for (int j = 0; j < work.Count && coloda.Count > 0; j++)
							{
								if (work[j].Disabled && Data.ggd.bonus.Contains(j))
								{
									Card c0 = getcard();
									work[j].Disabled = false;
									work[j].@set(c0.Suit, c0.Range);
									Deselect();
								}
							}
							return;
						case 4:
							//Откроет закрытые стеки,  исключая стеки для выкладывания букв с ETERNITY
							for (int j = 0; j < work.Count && coloda.Count > 0; j++)
							{
								if (work[j].Disabled && !Data.ggd.tocoloda.Contains(j))
								{
									Card c0 = getcard();
									work[j].Disabled = false;
									work[j].@set(c0.Suit, c0.Range);
									Deselect();
								}
							}
							return;
						case 8:
							//последний ряд 
							for (int j = work.Count - 1; j >= work.Count - Data.ggd.deal[Data.ggd.deal.Count() - 1] && coloda.Count > 0; j--)
							{
								if (work[j].Disabled)
								{
									Card c0 = getcard();
									work[j].Disabled = false;
									work[j].@set(c0.Suit, c0.Range);
									work[j].Size();
									Deselect();
									return;
								}
							}
							return;
						case 9:
							//предпоследний ряд 
							for (int j = work.Count - 1 - Data.ggd.deal[Data.ggd.deal.Count() - 1]; j >= work.Count - Data.ggd.deal[Data.ggd.deal.Count() - 1] - Data.ggd.deal[Data.ggd.deal.Count() - 2]; j--)
							{
								if (work[j].Disabled)
								{
									Card c0 = getcard();
									work[j].Disabled = false;
									work[j].@set(c0.Suit, c0.Range);
									work[j].Size();
									Deselect();
									return;
								}
							}
							break;
					}
				}
				Card c = null;
				if (coloda3 != null)
				{
					for (int j = 0; j < Data.ggd.Wastes; j++)
					{
						while (coloda3[j].Count > 0)
						{
							c = coloda3[j][0];
							coloda3[j].Remove(c, false);
							if (Data.ggd.xaoc == 0)
							{
								list[j].Add(c);
							}
						}
						int k = Data.ggd.draw;
						for (int i = coloda.Count - 1; i >= 0 && k > 0; i--, k--)
						{
							c = coloda[i];
							coloda.Remove(c, false);
							coloda3[j].Add(c);
						}
						if (coloda.Count <= 0)
						{
							break;
						}
					}
				}
				return;
			}
			else if (Data.redeal2 > 0 && coloda3count() > 0)
			{
				mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
				makeundo();
				if (coloda3 != null)
				{
					for (var i = 0; i < Data.ggd.Wastes; i++)
					{
						if ((list[i].Count > 0) || coloda3[i].Count > 0)
						{
							Card c = null;
							while (coloda3[i].Count > 0)
							{
								c = coloda3[i][0];
								coloda3[i].Remove(c, false);
								list[i].Add(c);
							}
							c = null;
							while (list[i].Count > 0)
							{
								c = list[i][list[i].Count - 1];
								list[i].Remove(c);
								coloda.Add(c);
							}
						}
					}
				}
				Data.redeal2--;
				if (Data.score == 1)
				{
					int s = 0;
					if (
						(Data.ggd.draw == 3 && Data.ggd.redeal - (Data.redeal2) > 3) ||
						(Data.ggd.draw == 2 && Data.ggd.redeal - (Data.redeal2) > 2) ||
						(Data.ggd.draw == 1 && Data.ggd.redeal - (Data.redeal2) > 1)
					)
					{
						if (Data.ggd.draw == 3)
						{
							s = -20;
						}
						else if (Data.ggd.draw == 2)
						{
							s = -60;
						}
						else if (Data.ggd.draw == 1)
						{
							s = -100;
						}
					}
					if (Data.ggd.NoTimeBonus == 0)
					{
						Score(s);
					}
				}
				return;
			}
			mUtils.mSound.PlayEffect("/Sound/Error.mp3");
		}

		private void coloda3_PointerPressed(object sender)
		{
			if (Data.stop == 1)
			{
				return;
			}
			Deck3 j = null;
			if (sender is Deck3)
			{
				j = sender as Deck3;
			}
			if (j == null)
			{
				return;
			}
			if (j.Count > 0)
			{
				if (Data.time == 0)
				{
					StartTimer();
				}
				if (j[j.Count - 1].IsSelected)
				{
					j[j.Count - 1].Deselect();
				}
				else
				{
					j[j.Count - 1].Select();
				}
				chkselected();
			}
		}

		void makeundo()
		{
			MemoryStream ms = new MemoryStream();
			SaveStateToStream(ms, true);
			undo.Add(new UndoItem(ms));
			dm(BoardState.Undo);
		}

		static int CSum(Cards list)
		{
			int i = 0;
			if (Data.ggd.rdeal[0] == 1010)
			{
				//Клондайк-сумма
				if (list.Count == 1)
				{
					return 0;
				}
				if (!list.IsSameSuit)
				{
					return 100010;
				}
				for (var j = 0; j < list.Count; j++)
				{
					i = i + ((list[j].Range > 10) ? 40 : list[j].Range);
				}
				if (i == 120 || i == 10)
				{
					return 1010;
				}
				return 0;
			}
			else if (Data.ggd.rdeal[0] == 1004)
			{
				//Клондайк-сумма
				for (var j = 0; j < list.Count; j++)
				{
					i = i + ((list[j].Range > 10) ? 10 : list[j].Range);
				}
				if (list.IsSameSuit & list.Count == 4)
				{
					if (i == 40)
					{
						return 1004;
					}
					else
					{
						return 1005;
					}
				}
				else
				{
					if (list.Count >= 2)
					{
						if (i != 10)
						{
							return 0;
						}
						return 1004;
					}
				}
			}
			else if (Data.ggd.rdeal[0] == 21)
			{
				return BJSolBoard.BJSum(list);
			}
			else
			{
				for (var j = 0; j < list.Count; j++)
				{
					i = i + list[j].Range;
				}
			}
			return i;
		}

		/// <summary>
		/// Возвращет 0 - если не пара, 1 - если пара, -1 если пара закрыта картами или сумма слишком большая
		/// </summary>
		static int IsPair(Cards list)
		{
			if (list != null && list.Count > 0)
			{
				int r = CSum(list);
				if (r == Data.ggd.rdeal[0])
				{
					return 1;
				}
				else if (r > Data.ggd.rdeal[0])
				{
					return -1;
				}
			}
			return 0;
		}

		void chkselected()
		{
			Cards r = Selected();
			int sch = IsPair(r);
			if (sch == 1)
			{
				removeselected(r);
			}
			else if (sch == -1)
			{
				Deselect();
			}
		}

		void removeselected(Cards l)
		{
			if (l.Count > 0)
			{
				makeundo();
				tomove = new List<Card>();
				tomovebase = new List<View>();
				for (int i = 0; i < l.Count; i++)
				{
					if (l[i].pd is DeckH)
					{
						//зануляем карту
						tomove.Add(l[i]);
						tomovebase.Add(l[i]);
						T_td = target[0];

						l[i].Disabled = true;
						Score(Data.ggd.allcards > 0 ? (6 - l[i].row) * 10 : 10);
					}
					else if (l[i].pd is DeckC)
					{
						tomove.Add(l[i]);
						tomovebase.Add(coloda.sw);
						T_td = target[0];
						Score(2);
						coloda.Remove(l[i], false);
					}
					else if (l[i].pd is Deck3)
					{
						tomove.Add(l[i]);
						tomovebase.Add((l[i].pd as Deck3).sw);
						T_td = target[0];
						l[i].Disabled = true;
						Score(2);
						coloda3Remove(l[i]);
					}
				}
				DealNext();
			}
		}

		void my_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop == 1)
			{
				return;
			}

			if (Data.time == 0)
			{
				StartTimer();
			}
			switch (e.Action)
			{
				case CardAction.DTap:
					Deselect();
					break;
				case CardAction.None:
					break;
				case CardAction.Tap:
					if (IsCardFree(e.Card))
					{
						if (e.Card.IsSelected)
						{
							e.Card.Deselect();
						}
						else
						{
							e.Card.Select();
						}
						chkselected();
					}
					break;
				case CardAction.Drop:
					break;
			}
		}

		void target_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop == 1)
			{
				return;
			}
			switch (e.Action)
			{
				case CardAction.None:
					Deselect();
					break;
				case CardAction.Tap:
					Deselect();
					break;
				case CardAction.DTap:
					Deselect();
					break;
				case CardAction.Drop:
					Deselect();
					break;

			}
			chk();
		}
		void chk()
		{

			if (Data.ggd.FillEmptySpaces > 0)
			{
				Fill();
			}
			if (chkend())
			{
				if (Data.ggd.allcards > 0)
				{
					if (coloda.Count > 20)
					{
						Score(800);
					}
					else if (coloda.Count > 16)
					{
						Score(500);
					}
				}

				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Win);
			}
		}
		#endregion

		#region Invalidate
		private void size(double w, double h)
		{
			Width = (int)w;
			Height = (int)h;
			if (work != null)
			{
				resize();
			}
		}

		//h символов
		//dzl прибавка
		static int lenh(int ch, int dz)
		{
			int x = 0;
			int no = 0;
			int o = (int)(2 * Data.metrics.Density);
			int d = 0;
			for (var j = 0; j < Data.ggd.ca; j++)
			{
				if (Data.ggd.NoBuild != null)
				{
					no += ch * Data.ggd.NoBuild[j];
				}

				x = ((dz) == 0 ? (ch + 1) : (dz + 1)) * (j + 1) + no + d;
				d += o;
			}
			return x + ch;
		}

		void resize()
		{
			var width = Width;
			var height = Height;
			if (width == 0 || height == 0 || !allow)
			{
				return;
			}
			int i, j;
			int d = 0;
			for (j = 0; j < Data.ggd.deal.Count(); j++)
			{
				if (Data.ggd.deal[j] > d)
				{
					d = Data.ggd.deal[j];
				}
			}
			if (d == 0)
			{
				return;
			}
			i = 0;
			j = 0;
			int ww = width / d;//максисум ширина
			int wh = 0;
			int dzl = 0;//прибавка
			int x = 0;
			int y = 0;
			int no = 0;//количество закрытых снизу
			for (int k = 0; k < Data.ggd.ca; k++)
			{
				if (Data.ggd.NoBuild != null)
				{
					no += Data.ggd.NoBuild[k];
				}
			}

			if (width > height)
			{
				wh = height / (Data.ggd.deal.Count() + 1 + no);//максимум высота
				if (Data.ggd.Spider == 1)
				{
					wh = (int)(wh * 1.3);
					dzl = wh / Data.ggd.dzl;
				}
				else
				{
					dzl = 0;
				}
				while (true)
				{
					i = Card.swfromh(wh);
					if (lenh(wh, dzl) < (height - wh) * 0.8 && i * d < width - d * 2)
					{//2+2=d
						wh++;
					}
					else
					{
						break;
					}
				}
				while (true)
				{
					if (Data.ggd.Spider == 1)
					{
						i = (int)(ww * 0.95);
						wh = Card.shfromw(i);
						dzl = wh / Data.ggd.dzp;
					}
					else
					{
						i = (int)(ww * 0.95);
						wh = Card.shfromw(i);
						dzl = 0;
					}
					if (lenh(wh, dzl) <= height - wh)
					{
						break;
					}
					ww--;
				}
			}
			else
			{
				while (true)
				{
					if (Data.ggd.Spider == 1)
					{
						i = (int)(ww * 0.95);
						wh = Card.shfromw(i);
						dzl = wh / Data.ggd.dzp;
					}
					else
					{
						i = (int)(ww * 0.95);
						wh = Card.shfromw(i);
						dzl = 0;
					}
					if (lenh(wh, dzl) <= height - wh)
					{
						break;
					}
					ww--;
				}
				while (true)
				{
					i = Card.swfromh(wh);
					if (lenh(wh, dzl) < (height - wh) * 0.8 && i * d < width - d * 2)
					{//2+2=d
						wh++;
					}
					else
					{
						break;
					}
				}
			}
			Cards._cw = i - 2;
			Cards._ch = wh - 2;
			Data.cw = i - 2;
			Data.ch = wh - 2;
			ChkCardSize();
			//h построчная высота, размер карт
			int h = wh;
			//вчя высота
			dy = height - h;
			panel.SetWH(width, height);
			work.Size(width, dy - 1);


			//p вычисляем Y отступ
			int tt = (int)(((height - wh) * 0.8 - lenh(wh, dzl)) / 2);
			//координаты
			x = 0;
			y = 0;
			no = tt > 1 ? tt : 0;
			int op = 0;
			int o = (int)(2 * Data.metrics.Density);
			no -= o * Data.ggd.ca;
			if (no < 0)
				no = 0;
			List<Point> p = new List<Point>();

			for (j = 0; j < Data.ggd.ca; j++)
			{
				if (Data.ggd.NoBuild != null)
				{
					no += wh * Data.ggd.NoBuild[j];
				}
				y = ((dzl) == 0 ? (wh + 1) : (dzl + 1)) * (j + 1) + no;
				op += o;
				x = (width - (Data.ggd.deal[j] * (1 + i))) / 2;

				for (var v = 0; v < Data.ggd.deal[j]; v++)
				{
					Point point = new Point();
					point.Y = y + op;
					point.X = x + v * i;
					p.Add(point);
				}
			}

			int z = 0;
			if (Data.ggd.ZIndex != null)
			{
				z = Data.ggd.ZIndex.Max();
			}
			if ((int)Build.VERSION.SdkInt < 21)
			{
				work.cnv.clear();
			}

			for (var t = 0; t < work.Count; t++)
			{
				work[t].Set(Cards._cw, Cards._ch, p[t].X, p[t].Y);
				if (Data.ggd.ZIndex != null)
				{
					if ((int)Build.VERSION.SdkInt < 21)
					{
						work.cnv.Add(Data.ggd.ZIndex[t], t);
					}
					work[t].SetZ(Data.ggd.ZIndex[t]);
					work[t].zpos = Data.ggd.ZIndex[t];
					if (work[t].zpos == z)
					{
						work[t].Back = false;
					}
				}
			}
			if ((int)Build.VERSION.SdkInt < 21)
			{
				work.cnv.sort();
			}

			main2.SetWH(width, h);

			//resizetargets
			for (var t = 0; t < target.Length; t++)
			{
				target[t].Size(i, wh);
			}

			if (Data.ggd.NoMainDeck == 0)
			{
				coloda.Size();
				if (coloda3 != null)
				{
					for (var t = 0; t < coloda3.Length; t++)
					{
						coloda3[t].Size((int)(Cards._cw * ((Data.ggd.draw > 1) ? 1.6 : 1.1)), Cards._ch);
					}
				}
			}
		}
		#endregion
	}
}
