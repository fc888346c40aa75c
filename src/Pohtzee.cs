using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Yahtzee with cards: five cards a turn, two redraws of the cards not held, then one free score line is filled
	public class Pohtzee : CardPuzzleBoard
	{
		const int HandSize = 5;
		const int Rolls = 3;
		const int Lines = (int)PohtzeeItems.PH_GRANDTOTAL + 1;

		Card[] hand = new Card[HandSize];
		TextView[] line = new TextView[Lines];
		TextView info;

		Cards stock;
		int[] sc = new int[Lines];
		int rollsleft;
		int turn;

		// the six ranks in score order, as the faces 1..6 of a die
		int[] faces;

		static readonly PohtzeeItems[] upper = { PohtzeeItems.PH_NINES, PohtzeeItems.PH_TENS, PohtzeeItems.PH_JACKS, PohtzeeItems.PH_QUEENS, PohtzeeItems.PH_KINGS, PohtzeeItems.PH_ACES };

		public Pohtzee(RelativeLayout cnv) : base(cnv)
		{
			deals = true;
			for (int i = 0; i < HandSize; i++)
				hand[i] = tapcard(i, HandClick);
			for (int i = 0; i < Lines; i++)
			{
				line[i] = text(14, GravityFlags.CenterVertical | GravityFlags.Left);
				line[i].Tag = i;
				line[i].Click += LineClick;
			}
			info = text(14, GravityFlags.Center);
		}

		static bool Scoring(int i)
		{
			return i != (int)PohtzeeItems.PH_SUBTOTAL && i != (int)PohtzeeItems.PH_BONUS && i != (int)PohtzeeItems.PH_SUBTOTAL2 && i != (int)PohtzeeItems.PH_GRANDTOTAL;
		}

		public override void infocolor(Color clr)
		{
			info.SetTextColor(clr);
			for (int i = 0; i < Lines; i++)
				line[i].SetTextColor(Scoring(i) && sc[i] < 0 ? Color.Gray : clr);
		}

		void SetFaces()
		{
			List<int> r = ranks();
			if (r.Count != 6)
				r = new List<int> { 9, 10, 11, 12, 13, 1 };
			else if (r[0] == 1)
			{
				r.RemoveAt(0);
				r.Add(1);
			}
			faces = r.ToArray();
		}

		int[] RangesPresent()
		{
			int[] rr = new int[Card.Joker + 1];
			for (int i = 0; i < faces.Length; i++)
				rr[faces[i]] = 1;
			return rr;
		}

		int Face(int range)
		{
			int f = Array.IndexOf(faces, range);
			return f + 1;
		}

		// the value the current hand would give on line i
		int Value(int i)
		{
			int[] cnt = new int[7];
			int sum = 0;
			for (int k = 0; k < HandSize; k++)
			{
				int f = Face(hand[k].Range);
				if (f <= 0)
					continue;
				cnt[f]++;
				sum += f;
			}
			int max = cnt.Max();
			switch ((PohtzeeItems)i)
			{
				case PohtzeeItems.PH_NINES:
				case PohtzeeItems.PH_TENS:
				case PohtzeeItems.PH_JACKS:
				case PohtzeeItems.PH_QUEENS:
				case PohtzeeItems.PH_KINGS:
				case PohtzeeItems.PH_ACES:
					return cnt[i + 1] * (i + 1);
				case PohtzeeItems.PH_2OFKIND:
					return max >= 2 ? sum : 0;
				case PohtzeeItems.PH_3OFKIND:
					return max >= 3 ? sum : 0;
				case PohtzeeItems.PH_SHORTRUN:
					return Run(cnt) >= 4 ? 30 : 0;
				case PohtzeeItems.PH_LONGRUN:
					return Run(cnt) >= 5 ? 40 : 0;
				case PohtzeeItems.PH_FULLHOUSE:
					return cnt.Contains(3) && cnt.Contains(2) ? 25 : 0;
				case PohtzeeItems.PH_POHTZEE:
					return max == 5 ? 50 : 0;
				case PohtzeeItems.PH_CHANCE:
					return sum;
			}
			return 0;
		}

		static int Run(int[] cnt)
		{
			int best = 0, cur = 0;
			for (int f = 1; f <= 6; f++)
			{
				cur = cnt[f] > 0 ? cur + 1 : 0;
				best = Math.Max(best, cur);
			}
			return best;
		}

		void Totals()
		{
			int up = 0, low = 0;
			foreach (PohtzeeItems u in upper)
				if (sc[(int)u] > 0)
					up += sc[(int)u];
			for (int i = (int)PohtzeeItems.PH_2OFKIND; i <= (int)PohtzeeItems.PH_CHANCE; i++)
				if (sc[i] > 0)
					low += sc[i];
			sc[(int)PohtzeeItems.PH_SUBTOTAL] = up;
			sc[(int)PohtzeeItems.PH_BONUS] = up >= 63 ? 35 : 0;
			sc[(int)PohtzeeItems.PH_SUBTOTAL2] = low;
			sc[(int)PohtzeeItems.PH_GRANDTOTAL] = up + sc[(int)PohtzeeItems.PH_BONUS] + low;
			Data.s4et = sc[(int)PohtzeeItems.PH_GRANDTOTAL];
		}

		int Target()
		{
			if (Data.ggd.deal != null && Data.ggd.deal.Length > 1 && Data.ggd.deal[1] > 0)
				return Data.ggd.deal[1];
			return 200;
		}

		protected override void Show()
		{
			Totals();
			string[] names = Res.ByName("CARDSNAMES").Split(',');
			for (int i = 0; i < Lines; i++)
			{
				string n = Res.ByName(((PohtzeeItems)i).ToString());
				string v;
				if (!Scoring(i))
					v = sc[i].ToString();
				else if (sc[i] >= 0)
					v = sc[i].ToString();
				else
					v = rollsleft < Rolls ? "(" + Value(i) + ")" : "";
				line[i].Text = n + ": " + v;
				line[i].SetTextColor(Scoring(i) && sc[i] < 0 ? Color.Gray : Color.White);
				line[i].SetBackgroundColor(Scoring(i) && sc[i] < 0 ? Color.Argb(60, 255, 255, 255) : Color.Transparent);
			}
			info.Text = string.Format("{0} {1}/13   {2} {3}   {4} {5}", Res.ByName("PHTURN"), Math.Min(turn, 13), Res.ByName("PHDRAWS"), rollsleft, Res.ByName("PHTARGET"), Target());
			infoupdate();
		}

		void Draw()
		{
			for (int i = 0; i < HandSize; i++)
			{
				if (hand[i].IsSelected && hand[i].Range != 0)
					continue;
				if (hand[i].Range != 0)
					stock.Add(new Card(hand[i].Suit, hand[i].Range));
				Card c = stock[0];
				stock.RemoveAt(0);
				hand[i].set(c.Suit, c.Range);
				hand[i].Back = false;
			}
			rollsleft--;
		}

		void NewTurn()
		{
			for (int i = 0; i < HandSize; i++)
			{
				hand[i].Deselect();
				if (hand[i].Range != 0)
					stock.Add(new Card(hand[i].Suit, hand[i].Range));
				hand[i].set(0, 0);
			}
			stock.Shuffle(new Random(Data.curgen + turn * 7919));
			turn++;
			rollsleft = Rolls;
			Draw();
		}

		protected override void newdeal(bool regenerate)
		{
			Card.DisableMode = 1;
			SetFaces();
			stock = drain(shuffle(regenerate, RangesPresent()));
			for (int i = 0; i < Lines; i++)
				sc[i] = Scoring(i) ? -1 : 0;
			for (int i = 0; i < HandSize; i++)
				hand[i].set(0, 0);
			turn = 0;
			NewTurn();
			allow = true;
		}

		public override void SpecialButton()
		{
			if (Data.stop == 1 || Data.state != 0 || stock == null)
				return;
			if (Data.time == 0)
				StartTimer();
			bool any = false;
			for (int i = 0; i < HandSize; i++)
				if (!hand[i].IsSelected)
					any = true;
			if (rollsleft <= 0 || !any)
			{
				mSound.PlayEffect("/Sound/Error.mp3");
				return;
			}
			makeundo();
			mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
			Draw();
			Show();
		}

		void HandClick(object sender, EventArgs e)
		{
			if (Data.stop == 1 || Data.state != 0 || !allow)
				return;
			Card c = sender as Card;
			if (c == null || c.Range == 0)
				return;
			if (Data.time == 0)
				StartTimer();
			if (c.IsSelected)
				c.Deselect();
			else
				c.Select();
		}

		void LineClick(object sender, EventArgs e)
		{
			if (Data.stop == 1 || Data.state != 0 || !allow)
				return;
			int i = (int)(sender as View).Tag;
			if (!Scoring(i) || sc[i] >= 0)
			{
				mSound.PlayEffect("/Sound/Error.mp3");
				return;
			}
			if (Data.time == 0)
				StartTimer();
			makeundo();
			sc[i] = Value(i);
			mSound.PlayEffect(sc[i] > 0 ? "/Sound/pick.mp3" : "/Sound/Error.mp3");
			dm(BoardState.None, "{0} +{1}", Res.ByName(((PohtzeeItems)i).ToString()), sc[i]);
			if (!Over())
				NewTurn();
			Show();
			chk();
		}

		bool Over()
		{
			for (int i = 0; i < Lines; i++)
				if (Scoring(i) && sc[i] < 0)
					return false;
			return true;
		}

		void chk()
		{
			if (!Over())
				return;
			ended();
			if (sc[(int)PohtzeeItems.PH_GRANDTOTAL] >= Target())
			{
				dm(BoardState.Win);
				return;
			}
			StopTimer();
			dm(BoardState.None, Res.ByName("YOULOST") + " " + sc[(int)PohtzeeItems.PH_GRANDTOTAL] + " / " + Target());
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0 || stock == null)
				return false;
			Data.ToStream(stream);
			stock.SaveToStream(new byte[] { 211, 211, 211, 0 }, stream);
			savecards(stream, 1, hand);
			BinaryWriter bw = block(stream, 2);
			bw.Write(turn);
			bw.Write(rollsleft);
			for (int i = 0; i < HandSize; i++)
				bw.Write(hand[i].IsSelected ? 1 : 0);
			for (int i = 0; i < Lines; i++)
				bw.Write(sc[i]);
			bw.Flush();
			return saved(isundo);
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null || !Data.FromBytes(array))
				return false;
			allow = false;
			SetFaces();
			stock = loadcards(array, 0);
			Cards h = loadcards(array, 1);
			for (int i = 0; i < HandSize; i++)
			{
				hand[i].Deselect();
				if (i < h.Count)
					hand[i].set(h[i].Suit, h[i].Range);
			}
			BinaryReader br = block(array, 2);
			if (br != null)
			{
				turn = br.ReadInt32();
				rollsleft = br.ReadInt32();
				for (int i = 0; i < HandSize; i++)
					if (br.ReadInt32() == 1)
						hand[i].Select();
				for (int i = 0; i < Lines; i++)
					sc[i] = br.ReadInt32();
			}
			allow = true;
			return loaded(isundo);
		}

		public override void Update()
		{
			for (int i = 0; i < HandSize; i++)
				hand[i].Invalidate();
		}

		protected override void resize()
		{
			int w = Width, h = Height;
			if (w == 0 || h == 0)
				return;
			int gap = (int)(4 * Data.metrics.Density);
			int lh = (int)(28 * Data.metrics.Density);
			int cols = w > h ? 4 : 2;
			int rows = (Lines + cols - 1) / cols;
			while (lh > 8 && (lh * (rows + 1) > h / 2))
				lh--;
			int ch = h - lh * (rows + 1) - gap * 3;
			int cw = fit(ref ch, HandSize, gap, w);
			int x0 = (w - (cw + gap) * HandSize) / 2;
			for (int i = 0; i < HandSize; i++)
				hand[i].Size(cw, ch, x0 + i * (cw + gap), gap);
			int y0 = ch + gap * 2;
			Place(info, 0, y0, w, lh);
			y0 += lh;
			int colw = w / cols;
			for (int i = 0; i < Lines; i++)
			{
				int c = i < 8 ? (i * cols / 2) / 8 : cols / 2 + ((i - 8) * (cols - cols / 2)) / 9;
				int r = i < 8 ? i % ((8 + cols / 2 - 1) / (cols / 2)) : (i - 8) % ((9 + (cols - cols / 2) - 1) / (cols - cols / 2));
				Place(line[i], c * colw + gap, y0 + r * lh, colw - gap * 2, lh);
			}
		}
	}
}
