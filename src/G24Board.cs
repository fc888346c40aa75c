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
	public class G24Board : CGameEngine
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
		bool allow;

		int Width, Height;

		static readonly string[] ops = { "+", "−", "×", "÷" };

		public G24Board(RelativeLayout cnv) : base(cnv)
		{
			Card.DisableMode = 1;
			Card.shift = false;
			for (int i = 0; i < 4; i++)
			{
				op[i] = new TextView(Card._Activity);
				op[i].Text = ops[i];
				op[i].SetTextSize(Android.Util.ComplexUnitType.Sp, 28);
				op[i].Gravity = GravityFlags.Center;
				op[i].Tag = i;
				op[i].Click += OpClick;
				canva.AddView(op[i]);
			}
			info = new TextView(Card._Activity);
			info.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
			info.Gravity = GravityFlags.Center;
			canva.AddView(info);
			Stat.Load();
		}

		int Target
		{
			get { return Data.ggd.ca; }
		}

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

		public override void DealGolf()
		{
		}

		public override void DealNext()
		{
		}

		public override void autofinishStart()
		{
		}

		public override bool ForMove(Card c)
		{
			return false;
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
				card[i] = new Card(0, 0);
				card[i].active = true;
				card[i].Tag = i;
				card[i].Click += CardClick;
				canva.AddView(card[i]);
				label[i] = new TextView(Card._Activity);
				label[i].SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
				label[i].Gravity = GravityFlags.Center;
				canva.AddView(label[i]);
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

		void Show()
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
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			makecolumns();

			CColGen gen = new CColGen();
			gen.suits = Data.ggd.suits;
			gen.Decs = Data.ggd.numdeck + 1;
			if (Data.ggd.cards != null)
				gen.ranges = Data.ggd.cards;
			gen.Generate(regenerate);
			stock = new Cards();
			while (gen.Count > 0)
				stock.Add(gen.Get());
			solved = 0;
			Deal();
			Show();
			resize();
			SpecialButtonState();
			dm(BoardState.SpecialButton);
			dm(BoardState.UnProgress);
			dm(BoardState.ClearMsg);
		}

		public override bool SpecialButtonState()
		{
			Data.show = 0;
			Data.spbuttoni = new string[] { "Ђ" };
			Data.spbuttont = new string[] { Res.ByName("DEAL") };
			return true;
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
				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Undo);
				StopTimer();
				Data.state = 1;
				mSound.PlayEffect("/Sound/Error.mp3");
				dm(BoardState.None, s + " = " + Target + ". " + Res.ByName("YOULOST"));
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
			if (Any())
				return;
			Data.stop = 0;
			undo.Clear();
			dm(BoardState.Undo);
			dm(BoardState.Win);
		}

		void makeundo()
		{
			MemoryStream stream = new MemoryStream();
			SaveStateToStream(stream, true);
			undo.Add(new UndoItem(stream));
			dm(BoardState.Undo);
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0 || stock == null)
				return false;
			Data.ToStream(stream);
			stock.SaveToStream(new byte[] { 211, 211, 211, 0 }, stream);
			Cards h = new Cards();
			for (int i = 0; i < handsize; i++)
				h.Add(new Card(card[i].Suit, card[i].Range));
			h.SaveToStream(new byte[] { 211, 211, 211, 1 }, stream);
			stream.Write(new byte[] { 217, 217, 217, 2 }, 0, 4);
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write(solved);
			for (int i = 0; i < handsize; i++)
			{
				bw.Write(alive[i]);
				bw.Write(num[i]);
				bw.Write(den[i]);
				bw.Write(expr[i]);
			}
			bw.Flush();
			if (!isundo)
				undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null || !Data.FromBytes(array))
				return false;
			makecolumns();
			stock = new Cards();
			stock.FromBytes(new byte[] { 211, 211, 211, 0 }, array);
			Cards h = new Cards();
			h.FromBytes(new byte[] { 211, 211, 211, 1 }, array);
			for (int i = 0; i < handsize && i < h.Count; i++)
				card[i].set(h[i].Suit, h[i].Range);
			ResetHand();
			int pos = mBA.BOff(array, new byte[] { 217, 217, 217, 2 });
			if (pos >= 0)
			{
				BinaryReader br = new BinaryReader(new MemoryStream(array, pos + 4, array.Length - pos - 4));
				solved = br.ReadInt32();
				for (int i = 0; i < handsize; i++)
				{
					alive[i] = br.ReadBoolean();
					num[i] = br.ReadInt64();
					den[i] = br.ReadInt64();
					expr[i] = br.ReadString();
				}
			}
			if (!isundo)
				undo.Load();
			dm(BoardState.Undo);
			SpecialButtonState();
			dm(BoardState.SpecialButton);
			Show();
			resize();
			StartTimer();
			Data.stop = 0;
			return true;
		}

		public override void Update()
		{
			if (card != null)
				for (int i = 0; i < card.Length; i++)
					card[i].Invalidate();
		}

		void size(int w, int h)
		{
			Width = w;
			Height = h;
			resize();
		}

		static void Place(View v, int x, int y, int w, int h)
		{
			RelativeLayout.LayoutParams l = new RelativeLayout.LayoutParams(w, h);
			l.AddRule(LayoutRules.AlignParentLeft);
			l.AddRule(LayoutRules.AlignParentTop);
			l.LeftMargin = x;
			l.TopMargin = y;
			v.LayoutParameters = l;
		}

		void resize()
		{
			int w = Width, h = Height;
			if (w == 0 || h == 0 || card == null)
				return;
			int gap = (int)(6 * Data.metrics.Density);
			int lh = (int)(30 * Data.metrics.Density);
			int bh = (int)(56 * Data.metrics.Density);
			int ch = (h - lh * 2 - bh - gap * 5) / 2;
			int cw = Card.swfromh(ch);
			while ((cw + gap) * handsize > w)
				cw--;
			ch = Card.shfromw(cw);
			Cards._cw = cw;
			Cards._ch = ch;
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
