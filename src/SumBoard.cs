using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	public class SumBoard : CGameEngine
	{
		public RowLayout main;

		public TextView[] rtb;

		public TextView[] ctb;

		private byte[] brtb;

		private byte[] bctb;

		private byte[] nrtb;

		private byte[] nctb;

		private DeckMT[] deck;

		private bool allow;

		private int panelWidth;

		private int panelHeight;

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			size(e.Right - e.Left, e.Bottom - e.Top);
		}

		public override void Dispose()
		{
		}

		public override void TimerProc()
		{
			Data.time++;
			infoupdate();
		}

		public void score(bool first = false)
		{
			int i;
			Cards c = new Cards();
			for (i = 0; i < Data.ggd.ca; i++)
			{
				c.Clear();
				for (int j = 0; j < deck[i].Count; j++)
				{
					if (deck[i][j].Range != Data.ggd.draw)
					{
						c.Add(deck[i][j]);
					}
				}
				if (first)
				{
					nrtb[i] = (byte)c.Sum(15);
				}
				else
				{
					brtb[i] = (byte)c.Sum(15);
				}
				rtb[i].Text = nrtb[i].ToString();
			}
			for (i = 0; i < Data.ggd.basecard; i++)
			{
				c.Clear();
				for (int k = 0; k < Data.ggd.ca; k++)
				{
					if (deck[k][i].Range != Data.ggd.draw)
					{
						c.Add(deck[k][i]);
					}
				}
				if (first)
				{
					nctb[i] = (byte)c.Sum(15);
				}
				else
				{
					bctb[i] = (byte)c.Sum(15);
				}
				ctb[i].Text = nctb[i].ToString();
			}
		}

		private void Score(bool first = false)
		{
			score(first);
			setcolors();
			infoupdate();
		}

		private void setcolors()
		{
			int i = 0;
			if (ctb != null)
			{
				for (i = 0; i < ctb.Length; i++)
				{
					ctb[i].SetTextColor((nctb[i] == bctb[i]) ? Color.Blue : Color.Red);
					ctb[i].SetBackgroundColor(Color.WhiteSmoke);
				}
			}
			if (rtb != null)
			{
				for (i = 0; i < rtb.Length; i++)
				{
					rtb[i].SetTextColor((nrtb[i] == brtb[i]) ? Color.Blue : Color.Red);
					rtb[i].SetBackgroundColor(Color.WhiteSmoke);
				}
			}
		}

		private void makecolumns()
		{
			main.RemoveAllViews();
			if (deck != null)
			{
				int index = 0;
				while (index < deck.Count())
				{
					if (deck[index] != null)
					{
						deck[index].cHandler-=new Cards.CardHandler(tableau_cHandler);
						deck[index].clear(true);
					}
					index++;
				}
			}
			deck = new DeckMT[Data.ggd.ca];
			brtb = new byte[Data.ggd.ca];
			bctb = new byte[Data.ggd.basecard];
			nrtb = new byte[Data.ggd.ca];
			nctb = new byte[Data.ggd.basecard];
			rtb = new TextView[Data.ggd.ca];
			ctb = new TextView[Data.ggd.basecard];
			for (int i = 0; i < Data.ggd.basecard; i++)
			{
				ctb[i] = new TextView(Card._Activity);
				nctb[i] = 0;
				bctb[i] = 0;
				ctb[i].Text = "0";
				ctb[i].SetTextSize(ComplexUnitType.Sp, 14f);
				ctb[i].TextAlignment = TextAlignment.Gravity;
				ctb[i].Gravity = GravityFlags.Center;
				main.AddView(ctb[i]);
			}
			for (int j = 0; j < Data.ggd.ca; j++)
			{
				deck[j] = new DeckMT();
				deck[j].Multiselect = true;
				deck[j].sort = ComparisonType.Suit;
				main.AddView(deck[j].sp);
				deck[j].DropZone = true;
				deck[j].Active = true;
				deck[j].VisibleSelection = true;
				deck[j].cHandler+=new Cards.CardHandler(tableau_cHandler);
				nrtb[j] = 0;
				brtb[j] = 0;
				rtb[j] = new TextView(Card._Activity);
				rtb[j].Text = "0";
				rtb[j].SetTextSize(ComplexUnitType.Sp, 14f);
				rtb[j].TextAlignment = TextAlignment.Gravity;
				rtb[j].Gravity = GravityFlags.Center;
				main.AddView(rtb[j]);
			}
			allow = true;
		}

		public override void Update()
		{
			if (deck != null)
			{
				for (int i = 0; i < deck.Length; i++)
				{
					deck[i].Update();
				}
			}
		}

		public override void newgame(bool regenerate = false)
		{
			Data.reset = 0;
			Data.bonus = 0;
			allow = false;
			Data.state = 0;
			Data.s4et = 0;
			Data.User1 = 0;
			Data.show = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.setggd();
			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();
			if (!regenerate)
			{
				mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			}
			Data.setggd();
			makecolumns();
			if ((Data.score == 2 || Data.score == 3) && Data.VegasLimit == 1)
			{
				Data.ggd.redeal = Data.ggd.draw - 1;
			}
			CColGen c = new CColGen();
			c.suits = Data.ggd.suits;
			c.Decs = Data.ggd.numdeck + 1;
			c.Back = ((Data.ggd.allopen != 1) ? true : false);
			if (Data.ggd.cards != null)
			{
				c.ranges = Data.ggd.cards;
			}
			c.Generate(regenerate);
			deal(c);
			Score(true);
			Cards pool = new Cards();
			for (int i = 0; i < Data.ggd.ca; i++)
			{
				deck[i].CopyAll(pool);
			}
			pool.ShuffleCards(c.r);
			for (int j = 0; j < Data.ggd.ca; j++)
			{
				for (int k = 0; k < Data.ggd.basecard; k++)
				{
					Card card = pool[0];
					pool.Remove(card);
					deck[j][k].set(card.Suit, card.Range);
				}
			}
			Score();
			Data.redeal2 = Data.ggd.redeal;
			Score();
			infoupdate();
			resize();
			SpecialButtonState();
			dm(BoardState.UnProgress);
		}

		private void deal(CColGen c)
		{
			for (int i = 0; i < Data.ggd.ca; i++)
			{
				for (int j = 0; j < Data.ggd.basecard; j++)
				{
					int blankSuit = Data.ggd.draw;
					int blankRange = Data.ggd.draw;
					deck[i].Add(new Card(blankSuit, blankRange));
					deck[i][j].row = i;
					deck[i][j].col = j;
					Card card = c.Get();
					deck[i][j].set(card.Suit, card.Range);
				}
			}
		}

		private static DeckMT DeckFromCard(Card c)
		{
			if (c.pd != null && c.pd is DeckMT)
			{
				return c.pd as DeckMT;
			}
			return null;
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

		private int chkend()
		{
			Score();
			for (int i = 0; i < nctb.Length; i++)
			{
				if (nctb[i] != bctb[i])
				{
					return 0;
				}
			}
			for (int j = 0; j < nrtb.Length; j++)
			{
				if (nrtb[j] != brtb[j])
				{
					return 0;
				}
			}
			return 1;
		}

		private Card Selected()
		{
			Card c = null;
			for (int i = 0; i < Data.ggd.ca; i++)
			{
				if ((c = deck[i].FirstSelected()) != null)
				{
					return c;
				}
			}
			return null;
		}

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
			DeckMT deckMT = DeckFromCard(c);
			if (deckMT != null)
			{
				for (int i = 0; i < Data.ggd.ca; i++)
				{
					deck[i].DeselectAll();
				}
				deckMT.Select05(c);
				return true;
			}
			return false;
		}

		private bool Select(Card c)
		{
			if (c.Back)
			{
				return false;
			}
			if (Data.time == 0)
			{
				StartTimer();
			}
			DeckMT deckMT = DeckFromCard(c);
			if (deckMT != null)
			{
				for (int i = 0; i < Data.ggd.ca; i++)
				{
					deck[i].DeselectAll();
				}
				deckMT.Select(c);
				return true;
			}
			return false;
		}

		private void Deselect()
		{
			int i = 0;
			i = 0;
			while (i < Data.ggd.ca)
			{
				deck[i].DeselectAll();
				i++;
			}
		}

		private static void SaveToStream(byte[] pref, byte[] data, Stream stream)
		{
			int i = 0;
			if (pref != null)
			{
				for (i = 0; i < pref.Length; i++)
				{
					stream.WriteByte(pref[i]);
				}
			}
			new BinaryWriter(stream).Write(data.Length);
			i = 0;
			while (i < data.Length)
			{
				stream.WriteByte(data[i]);
				i++;
			}
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0)
			{
				return false;
			}
			Data.ToStream(stream);
			for (int i = 0; i < Data.ggd.ca; i++)
			{
				byte[] pref = new byte[4]
				{
					211,
					211,
					211,
					(byte)i
				};
				deck[i].SaveToStream(pref, stream);
			}
			byte[] pref2 = new byte[4]
			{
				211,
				211,
				211,
				111
			};
			SaveToStream(pref2, nrtb, stream);
			pref2 = new byte[4]
			{
				211,
				211,
				211,
				112
			};
			SaveToStream(pref2, nctb, stream);
			if (!isundo)
			{
				undo.Save();
			}
			return true;
		}

		private static void FromBytes(byte[] pref, byte[] data, byte[] source)
		{
			int offset = mUtils.mBA.BOff(source, pref);
			if (offset >= 0)
			{
				offset += pref.Length;
				int length = BitConverter.ToInt32(source, offset);
				offset += 4;
				for (int i = 0; i < length && i < data.Length; i++)
				{
					data[i] = source[offset + i];
				}
			}
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null)
			{
				return false;
			}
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
				for (int i = 0; i < Data.ggd.ca; i++)
				{
					byte[] pref = new byte[4]
					{
						211,
						211,
						211,
						(byte)i
					};
					deck[i].clear(real: false);
					deck[i].FromBytes(pref, array);
					for (int j = 0; j < Data.ggd.basecard; j++)
					{
						deck[i][j].row = i;
						deck[i][j].col = j;
					}
				}
				byte[] pref2 = new byte[4]
				{
					211,
					211,
					211,
					111
				};
				FromBytes(pref2, nrtb, array);
				pref2 = new byte[4]
				{
					211,
					211,
					211,
					112
				};
				FromBytes(pref2, nctb, array);
				Score();
				infoupdate();
				StartTimer();
				resize();
				Data.stop = 0;
				return true;
			}
			return false;
		}

		public SumBoard(RelativeLayout cnc)
			: base(cnc)
		{
			main = new RowLayout(Card._Activity);
			Card.DisableMode = 1;
			canva.AddView(main);
			mUtils.Stat.Load();
		}

		private static bool CanDrop(Card card, Card to)
		{
			if (to.Equals(card))
			{
				return false;
			}
			if (to.Disabled)
			{
				return false;
			}
			return true;
		}

		private void tableau_cHandler(object sender, DeckArgs e)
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
			case CardAction.None:
				Deselect();
				break;
			case CardAction.Drop:
			{
				Card target = e.obj2 as Card;
				if (target != null)
				{
					Card temp = new Card(target.Suit, target.Range);
					target.set(e.Card.Suit, e.Card.Range);
					e.Card.set(temp.Suit, temp.Range);
					Data.s4et--;
				}
				Deselect();
				chk();
				break;
			}
			case CardAction.Tap:
			{
				dm(BoardState.ClearMsg);
				Card selected;
				if ((selected = Selected()) == null)
				{
					Select(e.Card);
				}
				if (selected != null)
				{
					if (CanDrop(e.Card, selected))
					{
						Card temp = new Card(e.Card.Suit, e.Card.Range);
						e.Card.set(selected.Suit, selected.Range);
						selected.set(temp.Suit, temp.Range);
						Deselect();
						Data.s4et--;
					}
					else
					{
						Deselect();
					}
				}
				chk();
				break;
			}
			}
		}

		public override bool IsTarget(Card c, Card d)
		{
			return CanDrop(c, d);
		}

		public override bool IsTarget(Card c, Cards d)
		{
			return false;
		}

		private void chk()
		{
			int result = chkend();
			if (result != 0)
			{
				Data.stop = 0;
				undo.Clear();
				if (result == 1)
				{
					int points = 10000 + Data.s4et * Data.time;
					if (points < 0)
					{
						points = 0;
					}
					Data.s4et = points;
					dm(BoardState.Win);
				}
			}
		}

		private void size(int w, int h)
		{
			panelWidth = w;
			panelHeight = h;
			if (deck != null)
			{
				resize();
			}
		}

		private void resize()
		{
			int width = panelWidth;
			int height = panelHeight;
			int rowLabelWidth = (int)(20f * Data.metrics.Density);
			int colLabelHeight = (int)(40f * Data.metrics.Density);
			if (width == 0 || height == 0 || !allow)
			{
				return;
			}
			if (Data.ggd.ca == 0)
			{
				return;
			}
			int ca = Data.ggd.ca;
			int basecard = Data.ggd.basecard;
			int val = width / (basecard + 1);
			int cardWidth = (int)((double)val * 0.8);
			int cardHeight = Card.shfromw(cardWidth);
			while ((cardWidth + main.horizontalSpacing * 2) * basecard + rowLabelWidth >= width)
			{
				cardWidth--;
			}
			cardHeight = Card.shfromw(cardWidth);
			while ((cardHeight + main.verticalSpacing * 2) * ca >= height - colLabelHeight)
			{
				cardHeight--;
			}
			cardWidth = Card.swfromh(cardHeight);
			Cards._cw = cardWidth;
			Cards._ch = cardHeight;
			main.SetWH(width, height);
			for (int i = 0; i < basecard; i++)
			{
				ctb[i].SetWidth(cardWidth);
				ctb[i].SetHeight(colLabelHeight);
			}
			for (int j = 0; j < Data.ggd.ca; j++)
			{
				deck[j].Size(val * basecard, cardHeight);
				rtb[j].SetWidth(rowLabelWidth);
				rtb[j].SetHeight(cardHeight);
			}
		}
	}
}
