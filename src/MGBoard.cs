using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using mUtils;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace fenmevan
{
	public class MGBoard : CGameEngine
	{
		public RowLayout main;

		private brView br;
		private DeckUniversal[] deck = null;
		private DeckUniversal coloda = null;

		private Card T_sr;
		private List<Card> tomove = null;
		private List<View> tomovebase = null;
		private List<View> tomovetarget = null;

		private bool allow;

		int panelWidth, panelHeight;

		public override void Dispose()
		{
		}

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			size(e.Right-e.Left, e.Bottom-e.Top);
		}

		public override void TimerProc()
		{
			Data.time++;
			infoupdate();
		}

		private void Score(int s)
		{
			Data.User4 += s;
			infoupdate();
		}

		private int chkend()
		{
			int count = 0;
			int num = 0;
			for (int i = 0; i < deck.Length; i++)
				if (deck[i][0].Marker.Length == 0)
					continue;
				else
				{
					count++;
					num += deck[i][0].Range;
				}

			if (count == deck.Length)
			{
				if (num > 18)
					return 100;
				else
					return num;
			}
			return 0;
		}

		public override void DealNext()
		{
			if (tomove != null)
				if (tomove.Count > 0)
				{
					T_sr = tomove[0];
					Data.stop = 1;
					//==
					fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva), tomovetarget[0].getRelativeLeft(canva), tomovetarget[0].getRelativeTop(canva), 200, T_sr);
					tomove.RemoveAt(0);
					tomovebase.RemoveAt(0);
					tomovetarget.RemoveAt(0);
					Card._Handler.PostDelayed(() =>
					{
						T_sr.Hidden = false;
						fakecardremove();
						dm(BoardState.DealNext);
					}, 350);
					return;
				}
				else
				{
					Data.stop = 0;
					chk();
					return;
				}
			Data.stop = 0;
		}

		private void chk()
		{
			int e = chkend();
			if (e == 100)
			{
				dm(BoardState.None, Res.ByName("YOULOST"));
				Data.stop = 1;
			}
			else if (e != 0)
			{
				Data.s4et = (18 - e) * 100 + Data.User3 * 10;
				dm(BoardState.Win);
			}
		}

		//====
		public override void DealGolf()
		{
		}

		public override void autofinishStart()
		{
		}

		public override void SpecialButton()
		{
			coloda_PointerPressed(coloda);
		}

		//=== /////////////////////////////////////////

		public override void Update()
		{
			if (deck != null)
				for (int counter = 0; counter < deck.Count(); counter++)
					deck[counter].Update();
			if (coloda != null)
				if (coloda != null)
					coloda.Update();
		}

		public override bool ForMove(Card c)
		{
			return false;
		}

		public static void BytesToStream(byte[] pref, List<byte> data, Stream stream)
		{
			int c = 0;
			if (pref != null)
				for (c = 0; c < pref.Length; c++)
					stream.WriteByte(pref[c]);
			new BinaryWriter(stream).Write(data.Count);
			for (c = 0; c < data.Count; c++)
				stream.WriteByte(data[c]);
		}

		public static List<byte> BytesFromStream(byte[] pref, byte[] source)
		{
			List<byte> re = new List<byte>();
			int c = mBA.BOff(source, pref);
			if (c >= 0)
			{
				c += pref.Length;
				int b = BitConverter.ToInt32(source, c);
				c += 4;
				for (int i = 0; i < b; i++)
					re.Add(source[c + i]);
			}
			return re;
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0)
				return false;

			byte[] p;
			Data.ToStream(stream);
			List<byte> cardmark = new List<byte>();
			for (int c = 0; c < deck.Length; c++)
			{
				p = new byte[] { 0xd3, 0xd3, 0xd3, (byte)(c) };
				deck[c].SaveToStream(p, stream);
				cardmark.Add((byte)((deck[c].Count <= 0) ? 0 : ((deck[c][0].Marker.Length == 0) ? 0 : 1)));
			}
			p = new byte[] { 0x7a, 0x7a, 0x7a, 0x7a };
			BytesToStream(p, cardmark, stream);
			p = new byte[] { 0xd5, 0xd5, 0xd5, 1 };
			coloda.SaveToStream(p, stream);
			if (!isundo)
				undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null)
				return false;
			allow = false;
			if (Data.FromBytes(array))
			{
				if (!isundo)
					undo.Load();
				dm(BoardState.Undo);
				dm(BoardState.SpecialButton);
				makecolumns();
				byte[] p = new byte[] { 0x7a, 0x7a, 0x7a, 0x7a };
				List<byte> cardmark = BytesFromStream(p, array);
				if (cardmark.Count != deck.Length)
					return false;
				for (int c = 0; c < deck.Length; c++)
				{
					p = new byte[] { 0xd3, 0xd3, 0xd3, (byte)(c) };
					deck[c].clear(false);
					deck[c].FromBytes(p, array);
					if ((cardmark[c] == 1) && (deck[c].Count > 0))
						Mark(deck[c][0]);
					deck[c].State();
				}//for
				p = new byte[] { 0xd5, 0xd5, 0xd5, 1 };
				coloda.clear(false);
				coloda.FromBytes(p, array);
				coloda.State();
				setbaseimages(false);
				infoupdate();
				resize();
				StartTimer();
				Data.stop = 0;
				return true;
			}
			return false;
		}

		public override void infoupdate()
		{
			dm(BoardState.InfoUpdateSpecial, Data.User4.ToString());
		}

		public override bool SpecialButtonState()
		{
			Data.show = 0;
			Data.spbuttoni = new string[] { "Ђ" };
			Data.spbuttont = new string[] { Res.ByName("DEAL") };
			return true;
		}

		public override void newgame(bool regenerate = false)
		{
			Data.state = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.User1 = 0;
			Data.User2 = 0;
			Data.User3 = 0;
			Data.User4 = 0;
			undo.Clear();
			dm(BoardState.ClearMsg);
			dm(BoardState.Undo);
			StopTimer();
			if (!regenerate)
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			Data.setggd();
			makecolumns();

			setbaseimages(false);

			int counter;
			CColGen cg = new CColGen();
			cg.suits = Data.ggd.suits;
			cg.ranges = Data.ggd.cards;
			cg.Generate(regenerate);

			cg.Back = true;
			Card c = null;
			for (counter = 0; counter < 9; counter++)
			{
				c = cg.Get();
				c.Back = false;
				deck[counter].Add(c);
			}
			setbaseimages(true);

			while ((c = cg.Get()) != null)
				coloda.Add(c);

			Data.redeal2 = Data.ggd.redeal;
			coloda.State();

			infoupdate();
			resize();
			dm(BoardState.UnProgress);
		}

		private void setbaseimages(bool empty = false)
		{
			for (int i = 0; i < deck.Length; i++)
				deck[i].State();
		}

		public MGBoard(RelativeLayout cnv)
			: base(cnv)
		{
			main = new RowLayout(Card._Activity);
			main.AllowBr = true;
			br = new brView(Card._Activity);
			canva.AddView(main);
			Stat.Load();
		}

		private void makecolumns()
		{
			main.RemoveAllViews();
			if (deck != null)
				for (int i = 0; i < deck.Count(); i++)
					if (deck[i] != null)
					{
						deck[i].cHandler -= my_cHandler;
						deck[i].clear(true);
					}
			if (coloda != null)
			{
				coloda.cHandler -= Coloda_cHandler;
				coloda.clear(true);
			}
			//--
			deck = new DeckUniversal[9];
			//--
			coloda = new DeckUniversal();
			for (int i = 0; i < 9; i++)
			{
				deck[i] = new DeckUniversal();
				deck[i].Type = DeckType.Tableau;
				deck[i].Active = true;
				deck[i].Back = false;
				deck[i].Multiselect = false;
				main.AddView(deck[i].sp);
				deck[i].cHandler += my_cHandler;
			}
			//==
			coloda.OneCard = true;
			coloda.Back = true;
			coloda.Multiselect = true;
			coloda.Active = true;
			coloda.Type = DeckType.Stack;
			main.AddView(br);
			main.AddView(coloda.sp);
			coloda.cHandler += Coloda_cHandler;
			allow = true;
			resize();
		}

		private void Coloda_cHandler(object sender, DeckArgs e)
		{
			coloda_PointerPressed(sender);
		}

		private void Mark(Card c)
		{
			c.Marker = "☚";
		}

		private void coloda_PointerPressed(object sender)
		{
			if (Data.stop == 1)
				return;
			if (Data.time == 0)
				StartTimer();
			dm(BoardState.ClearMsg);
			if (Data.User2 == 0)
			{
				mSound.PlayEffect("/Sound/Error.mp3");
				dm(BoardState.None, Res.ByName("SELECT"));
			}
			else
			{
				if (coloda.Count > 0)
				{
					int c = 0;
					for (int i = 0; (i < deck.Length) && (coloda.Count > 0); i++)
						if (deck[i][0].Marker.Length != 0)
							c++;
					if (c <= Data.User1)
					{
						mSound.PlayEffect("/Sound/Error.mp3");
						return;
					}
					makeundo();
					Data.User1++;
					Data.User2 = 0;
					tomove = new List<Card>();
					tomovebase = new List<View>();
					tomovetarget = new List<View>();
					coloda.Shuffle(null);
					for (int i = 0; (i < deck.Length) && (coloda.Count > 0); i++)
						if (deck[i][0].Marker.Length == 0)
						{
							Card d = new Card(deck[i][0].Suit, deck[i][0].Range);
							deck[i].clear(true);
							coloda.Add(d);
							if (Card.SAnimation)
							{
								Card moveable = coloda[0];
								tomove.Add(moveable);
								tomovebase.Add(coloda.sp);
								tomovetarget.Add(deck[i].sp);
								coloda.Remove(moveable, false);
								moveable.Back = false;
								moveable.Hidden = true;
								deck[i].Insert(moveable, 0);
							}
							else
							{
								Card moveable = coloda[0];
								coloda.Remove(moveable, false);
								moveable.Back = false;
								deck[i].Insert(moveable, 0);
							}
						}
					if (Card.SAnimation)
						dm(BoardState.DealNext);
					else
						chk();
				}
			}
		}

		private void makeundo()
		{
			MemoryStream stream = new MemoryStream();
			SaveStateToStream(stream, true);
			undo.Add(new UndoItem(stream));
			dm(BoardState.Undo);
		}

		private void my_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop == 1)
				return;
			if (Data.time == 0)
				StartTimer();
			dm(BoardState.ClearMsg);
			switch (e.Action)
			{
				case CardAction.None:
				case CardAction.Drop:
					break;
				case CardAction.Tap:
				{
					if (e.Card.Marker.Length == 0)
					{
						Mark(e.Card);
						Data.User2++;
						Data.User3 += Data.User2;
						Score(e.Card.Range);
						chk();
					}//if
					break;
				}
				default:
					break;
			}//switch
		}

		private void size(int w, int h)
		{
			panelWidth = w;
			panelHeight = h;
			if (deck != null)
				resize();
		}

		private void resize()
		{
			int w = panelWidth, h = panelHeight;
			if ((w == 0) || (h == 0) || (!allow))
				return;
			int hh, ww;
			int count = 0;

			// ============================

			hh = h / 3;
			main.SetWH(w, h);
			tCalc row = new tCalc();
			do
			{
				row.Clear();
				row.Width = w;
				hh -= 8;
				ww = Card.swfromh(hh);
				row.p((int)(ww * 1.15 + main.horizontalSpacing), (int)(hh * 1.15 + main.verticalSpacing), 10);
				row.Calc();
			} while (row.point.Y > (h - hh * 1.15 - main.verticalSpacing));
			Data.cw = ww;
			Data.ch = hh;
			Cards._cw = ww;
			Cards._ch = hh;

			// ============================

			count = 0;
			for (; count < 9; count++)
				deck[count].Size(0);
			coloda.Size(0);
		}
	}//MGBoard
}
