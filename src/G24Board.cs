using System;
using System.Collections.Generic;
using System.IO;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
	// Game 24: the cards of each hand are combined with + - x / into one number, the target ggd.ca;
	// a hand without a solution (checked with gsolver) is thrown away, giving up a hand that has one loses
	public class G24Board : CardPuzzleBoard
	{
		Card[] card;
		TextView[] label;
		TextView[] op = new TextView[4];
		TextView info;

		Cards stock;
		long[] num, den;
		string[] expr;
		bool[] alive;
		int first = -1, oper = -1;
		int handsize = 4;
		int solved;

		static readonly string[] ops = { "+", "−", "×", "÷" };

		public G24Board(RelativeLayout cnv) : base(cnv)
		{
			deals = true;
			for (int i = 0; i < 4; i++)
			{
				op[i] = text(28, GravityFlags.Center);
				op[i].Text = ops[i];
				op[i].Tag = i;
				op[i].Click += OpClick;
			}
			info = text(16, GravityFlags.Center);
		}

		int Target
		{
			get { return Data.ggd.ca; }
		}

		public override void infocolor(Color clr)
		{
			info.SetTextColor(clr);
			for (int i = 0; i < 4; i++)
				op[i].SetTextColor(i == oper ? Color.Yellow : clr);
			if (label != null)
				for (int i = 0; i < label.Length; i++)
					label[i].SetTextColor(clr);
		}

		void makecolumns()
		{
			if (card != null)
				for (int i = 0; i < card.Length; i++)
				{
					card[i].Click -= CardClick;
					canva.RemoveView(card[i]);
					canva.RemoveView(label[i]);
				}
			handsize = Data.ggd.ct >= 2 && Data.ggd.ct <= 6 ? Data.ggd.ct : 4;
			card = new Card[handsize];
			label = new TextView[handsize];
			num = new long[handsize];
			den = new long[handsize];
			expr = new string[handsize];
			alive = new bool[handsize];
			for (int i = 0; i < handsize; i++)
			{
				card[i] = tapcard(i, CardClick);
				label[i] = text(14, GravityFlags.Center);
			}
			gsolver.SetNeed(new int[] { Target });
			allow = true;
		}

		// puts the hand's cards back to their own values
		void ResetHand()
		{
			for (int i = 0; i < handsize; i++)
			{
				alive[i] = card[i].Range != 0;
				num[i] = card[i].Range;
				den[i] = 1;
				expr[i] = card[i].Range.ToString();
			}
			first = -1;
			oper = -1;
		}

		bool Deal()
		{
			for (int i = 0; i < handsize; i++)
				card[i].set(0, 0);
			if (stock.Count < handsize)
			{
				for (int i = 0; i < handsize; i++)
					alive[i] = false;
				return false;
			}
			for (int i = 0; i < handsize; i++)
			{
				Card c = stock[0];
				stock.RemoveAt(0);
				card[i].set(c.Suit, c.Range);
				card[i].Back = false;
			}
			ResetHand();
			return true;
		}

		string[] Ranks()
		{
			string[] r = new string[handsize];
			for (int i = 0; i < handsize; i++)
				r[i] = card[i].Range.ToString();
			return r;
		}

		static string Val(long n, long d)
		{
			return d == 1 ? n.ToString() : n + "/" + d;
		}

		protected override void Show()
		{
			for (int i = 0; i < handsize; i++)
			{
				card[i].Visibility = alive[i] ? ViewStates.Visible : ViewStates.Invisible;
				card[i].Gray = alive[i] && expr[i] != card[i].Range.ToString();
				if (i == first)
					card[i].Select();
				else
					card[i].Deselect();
				label[i].Text = alive[i] ? Val(num[i], den[i]) : "";
			}
			for (int i = 0; i < 4; i++)
				op[i].SetBackgroundColor(i == oper ? Color.Argb(90, 255, 255, 255) : Color.Argb(30, 255, 255, 255));
			info.Text = string.Format("{0} {1}   {2} {3}   {4} {5}", Res.ByName("G24TARGET"), Target, Res.ByName("G24LEFT"), stock == null ? 0 : stock.Count, Res.ByName("G24SOLVED"), solved);
			infoupdate();
		}

		protected override void newdeal(bool regenerate)
		{
			makecolumns();
			stock = drain(shuffle(regenerate, Data.ggd.cards));
			solved = 0;
			Deal();
		}

		// gives up the hand: free when it has no solution, otherwise the game is lost
		public override void SpecialButton()
		{
			if (Data.stop == 1 || Data.state != 0 || stock == null || !Any())
				return;
			if (Data.time == 0)
				StartTimer();
			string s = gsolver.solve(Ranks());
			if (s.Length > 0)
			{
				mSound.PlayEffect("/Sound/Error.mp3");
				lost(s + " = " + Target + ". " + Res.ByName("YOULOST"));
				return;
			}
			makeundo();
			mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
			dm(BoardState.None, Res.ByName("G24NOSOLUTION") + ": " + string.Join(" ", Ranks()));
			Next();
		}

		bool Any()
		{
			for (int i = 0; i < handsize; i++)
				if (alive[i])
					return true;
			return false;
		}

		void Next()
		{
			Deal();
			Show();
			chk();
		}

		void CardClick(object sender, EventArgs e)
		{
			if (Data.stop == 1 || Data.state != 0 || !allow)
				return;
			int i = (int)(sender as View).Tag;
			if (!alive[i])
				return;
			if (Data.time == 0)
				StartTimer();
			dm(BoardState.ClearMsg);
			if (first < 0 || i == first)
			{
				first = i == first ? -1 : i;
				oper = -1;
				Show();
				return;
			}
			if (oper < 0)
			{
				first = i;
				Show();
				return;
			}
			long n, d;
			long an = num[first], ad = den[first], bn = num[i], bd = den[i];
			switch (oper)
			{
				case 0: n = an * bd + bn * ad; d = ad * bd; break;
				case 1: n = an * bd - bn * ad; d = ad * bd; break;
				case 2: n = an * bn; d = ad * bd; break;
				default:
					if (bn == 0)
					{
						mSound.PlayEffect("/Sound/Error.mp3");
						return;
					}
					n = an * bd; d = ad * bn; break;
			}
			if (d < 0)
			{
				n = -n;
				d = -d;
			}
			long g = Gcd(Math.Abs(n), d);
			makeundo();
			num[i] = n / g;
			den[i] = d / g;
			expr[i] = "(" + expr[first] + ops[oper] + expr[i] + ")";
			alive[first] = false;
			first = -1;
			oper = -1;
			mSound.PlayEffect("/Sound/pick.mp3");
			int left = 0, last = -1;
			for (int k = 0; k < handsize; k++)
				if (alive[k])
				{
					left++;
					last = k;
				}
			if (left == 1)
			{
				string ex = expr[last].Substring(1, expr[last].Length - 2);
				if (den[last] == 1 && num[last] == Target)
				{
					solved++;
					Score(10);
					dm(BoardState.None, ex + " = " + Target);
					Next();
					return;
				}
				dm(BoardState.None, ex + " = " + Val(num[last], den[last]) + " ≠ " + Target);
				ResetHand();
			}
			Show();
		}

		static long Gcd(long a, long b)
		{
			while (b != 0)
			{
				long t = a % b;
				a = b;
				b = t;
			}
			return a == 0 ? 1 : a;
		}

		void OpClick(object sender, EventArgs e)
		{
			if (Data.stop == 1 || Data.state != 0 || !allow)
				return;
			int i = (int)(sender as View).Tag;
			if (first < 0)
			{
				mSound.PlayEffect("/Sound/Error.mp3");
				return;
			}
			oper = oper == i ? -1 : i;
			Show();
		}

		void Score(int s)
		{
			Data.s4et += s;
			infoupdate();
		}

		void chk()
		{
			if (!Any())
				win();
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0 || stock == null)
				return false;
			Data.ToStream(stream);
			stock.SaveToStream(new byte[] { 211, 211, 211, 0 }, stream);
			savecards(stream, 1, card);
			BinaryWriter bw = block(stream, 2);
			bw.Write(solved);
			for (int i = 0; i < handsize; i++)
			{
				bw.Write(alive[i]);
				bw.Write(num[i]);
				bw.Write(den[i]);
				bw.Write(expr[i]);
			}
			bw.Flush();
			return saved(isundo);
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null || !Data.FromBytes(array))
				return false;
			makecolumns();
			stock = loadcards(array, 0);
			Cards h = loadcards(array, 1);
			for (int i = 0; i < handsize && i < h.Count; i++)
				card[i].set(h[i].Suit, h[i].Range);
			ResetHand();
			BinaryReader br = block(array, 2);
			if (br != null)
			{
				solved = br.ReadInt32();
				for (int i = 0; i < handsize; i++)
				{
					alive[i] = br.ReadBoolean();
					num[i] = br.ReadInt64();
					den[i] = br.ReadInt64();
					expr[i] = br.ReadString();
				}
			}
			return loaded(isundo);
		}

		public override void Update()
		{
			if (card != null)
				for (int i = 0; i < card.Length; i++)
					card[i].Invalidate();
		}

		protected override void resize()
		{
			int w = Width, h = Height;
			if (w == 0 || h == 0 || card == null)
				return;
			int gap = (int)(6 * Data.metrics.Density);
			int lh = (int)(30 * Data.metrics.Density);
			int bh = (int)(56 * Data.metrics.Density);
			int ch = (h - lh * 2 - bh - gap * 5) / 2;
			int cw = fit(ref ch, handsize, gap, w);
			int y = gap;
			Place(info, 0, y, w, lh);
			y += lh + gap;
			int x0 = (w - (cw + gap) * handsize) / 2;
			for (int i = 0; i < handsize; i++)
			{
				card[i].Size(cw, ch, x0 + i * (cw + gap), y);
				Place(label[i], x0 + i * (cw + gap), y + ch, cw, lh);
			}
			y += ch + lh + gap * 2;
			int bw = Math.Min(bh * 2, (w - gap * 5) / 4);
			x0 = (w - (bw + gap) * 4) / 2;
			for (int i = 0; i < 4; i++)
				Place(op[i], x0 + i * (bw + gap), y, bw, bh);
		}
	}
}
