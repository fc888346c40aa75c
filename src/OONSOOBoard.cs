using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Webkit;

using mUtils;

namespace fenmevan
{
	public class OONSOOBoard : CGameEngine
	{
		public RelativeLayout cnv;
		DeckFan[] work;
		Card T_sr;
		DeckFan D_tr;
		bool allow;

		List<Card> tomove;
		List<View> tomovebase;
		List<View> tomovetarget;

		public OONSOOBoard(RelativeLayout ccc) : base(ccc)
		{
			cnv = new RelativeLayout(Card._Activity);
			canva.AddView(cnv);
			mUtils.Stat.Load();
		}

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			size(e.Right - e.Left, e.Bottom - e.Top);
		}
		public override void Dispose()
		{

		}
		public override void DealNext()
		{
			if (tomove != null && tomove.Count > 0)
			{
				T_sr = tomove[0];
				D_tr = T_sr.pd as DeckFan;

				Data.stop = 1;
				fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva), tomovetarget[0].getRelativeLeft(canva), tomovetarget[0].getRelativeTop(canva), 250, T_sr);
				tomove.RemoveAt(0);
				tomovebase.RemoveAt(0);
				tomovetarget.RemoveAt(0);
				Card._Handler.PostDelayed(() =>
				{
					fakecardremove();
					if (D_tr != null)
					{
						for (int i = 0; i < D_tr.Count; i++)
						{
							D_tr[i].Hidden = false;
						}
					}
					dm(BoardState.DealNext);
				}, 350);
				return;
			}
			Data.stop = 0;
			chk();
		}
		public override void DealGolf()
		{

		}
		public override void autofinishStart()
		{

		}


		public override bool ForMove(Card c)
		{
			if (c.Back)
			{
				return false;
			}
			if (Data.time == 0) StartTimer();
			return false;
		}
		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0)
				return false;

			Data.ToStream(stream);
			for (int i = 0; i < Data.ggd.ca; i++)
			{
				byte[] b = new byte[] {211, 211, 211, (byte)i};
				work[i].SaveToStream(b, stream);
			}
			if (!isundo)
				undo.Save();
			return true;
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
					undo.Load();
				dm(BoardState.Undo);
				makecolumns();
				for (int i = 0; i < Data.ggd.ca; i++)
				{
					byte[] b = new byte[] {211, 211, 211, (byte)i};
					work[i].clear(false);
					work[i].FromBytes(b, array);
				}
				resize();
				infoupdate();
				StartTimer();
				Data.stop = 0;
				return true;
			}
			return false;
		}
		public override void Update()
		{
			if (work != null)
			{
				for (int i = 0; i < work.Length; i++)
				{
					work[i].Update();
				}
			}
		}
		public override void TimerProc()
		{
			Data.time++;
			if (Data.score == 1 && Data.time % 30 == 0 && Data.s4et - 2 >= 0)
			{
				Data.s4et -= 2;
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
			else if( (Data.score == 2 )||   (Data.score == 3))
            {
				if (s == 10)
				{
					Data.s4et += s / 2;
					infoupdate();
				}
				else
					Data.s4et += s;
			}
		}

		void makecolumns()
		{
			int i = 0;
			cnv.RemoveAllViews();
			if (work != null)
			{
				for (i = 0; i < work.Count(); i++)
				{
					if (work[i] != null)
					{
						work[i].cHandler -= OONSOOBoard_cHandler;
						work[i].clear(false);
					}
				}
			}
			work = new DeckFan[Data.ggd.ca];
			for (i = 0; i < Data.ggd.ca; i++)
			{
				work[i] = new DeckFan();
				work[i].OneCard = true;
				work[i].FreeCell = Data.ggd.deal[i];
				work[i].Active = true;
				work[i].Multiselect = false;
				work[i].U0 = i;
				work[i].Type = DeckType.Tableau;

				if ((Data.ggd.Spec != null) && (Data.ggd.Spec.Length > i)
					&& (Data.ggd.Spec[i] == Special.Waste))
				{
					work[i].Type = DeckType.Foundation;
				}
				work[i].cHandler += OONSOOBoard_cHandler;
				cnv.AddView(work[i].sw);
			}
			allow = true;
			resize();
		}
		private void OONSOOBoard_cHandler(object sender, DeckArgs e)
		{
			deck_PointerPressed(sender);
		}
		public override void newgame(bool regenerate = false)
		{
			dm(BoardState.ClearMsg);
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
			Data.setggd();
			Data.User1 = 0;

			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();
			if (!regenerate)
			{
				mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			}

			Data.setggd();
			makecolumns();

			if ((Data.score == 2)||(Data.score==3))
			{
				if (Data.VegasLimit == 1)
				{
					Data.ggd.redeal = Data.ggd.draw - 1;
				}
			}

			CColGen cg = new CColGen();
			cg.suits = Data.ggd.suits;
			cg.Decs = Data.ggd.numdeck + 1;
			cg.Back = !(Data.ggd.allopen == 1);
			if (Data.ggd.cards != null)
			{
				cg.ranges = Data.ggd.cards;
			}
			cg.Generate(regenerate);
			deal(cg);
			Data.redeal2 = Data.ggd.redeal;
            resize();
			infoupdate();
			dm(BoardState.UnProgress);
		}

		private void deal(CColGen c)
		{
			Card r = null;
			int j;
			int k;
			for (j = 0; (j < Data.ggd.ca) && (c.Count > 0); j++)
			{
				if ((j > 0) && Data.ggd.open[j - 1] == -3 && (work[j-1]).Count>0)
				{
					work[j - 1][work[j - 1].Count - 1].Back = false;
				}
				for (k = 0; (k < Data.ggd.all[j]) && (c.Count > 0); k++)
				{
					int pos = work[j].Count;
					r = c.Get();
					if (Data.ggd.allopen > 0)
					{
						r.Back = false;
					}
					else if (Data.ggd.open[j] >= 0)
					{
						int op = Data.ggd.open[j];
						int cot = Data.ggd.all[j] - op;
						if ( pos < cot) r.Back = true; else r.Back = false;
					}
					else if (Data.ggd.open[j] == -1)
					{
						if (pos % 2 == 0) r.Back = false;
						else r.Back = true;
					}
					else if (Data.ggd.open[j] == -2)
					{
						r.Back = !(pos % 2 != 0);
					}
					else if (Data.ggd.open[j] == -3)
					{
						r.Back = true;
					}
					work[j].Add(r);
				}
			}
			if ((j > 0) && Data.ggd.open[j - 1] == -3 && (work[j-1]).Count>0)
				work[j - 1][work[j - 1].Count - 1].Back = false;

		}

		private int chkend()
		{
			bool bIsLast = true;
			for (int i = 0; i < work.Count(); i++)
			{
				if (work[i].Type == DeckType.Tableau)
				{
					if ((work[i].Count > 0) && ((!IsSeq(work[i])) || (work[i].Count != 4)))
					{
						bIsLast = false;
					}
				}
				else if (work[i].Type == DeckType.Foundation)
				{
					if (work[i].Count > 0)
					{
						return 0;
					}
				}
			}

			if (bIsLast)
			{
				return 1;
			}
			else
			{
				for (int i = 0; i < work.Count(); i++)
				{
					if (work[i].Count > 0 && work[i].Type == DeckType.Tableau)
					{
						Cards o = null;
						if (FindDestination(work[i], out o) != null)
						{
							return 0;
						}
					}
				}
				return -1;
			}
		}

		private static bool IsNext(Card c1, Card c2)
		{
			return (c1.Range == c2.Range) && (c1.Suit == (c2.Suit + 1));
		}
		private static bool IsSeq(Cards d)
		{
			for (int i = 0; i < d.Count - 1; i++)
			{
				if (d[i].Back)
					return false;
				if (!IsNext(d[i], d[i + 1]))
				{
					return false;
				}
			}
			return true;
		}

		private static Cards Seq(DeckFan d)
		{
			Cards sc = new Cards();

			for (int i = 0; i < d.Count; i++)
			{
				sc.Add(d[i]);
			}
			while ((sc.Count > 1) && (!IsSeq(sc)))
			{
				sc.Remove(sc[0]);
			}
			return sc;
		}

		private DeckFan FindDestination(DeckFan s, out Cards o)
		{
			o = null;
			Cards sq = Seq(s);
			if (sq.Count > 0)
			{
				Card c = sq[0];
				for (int i = 0; i < work.Count(); i++)
				{
					if (work[i].Type == DeckType.Tableau)
					{
						if (!s.Equals(work[i]) && work[i].Count>0 && IsNext(work[i][work[i].Count - 1], c))
						{
							if (work[i].FreeCell>=(work[i].Count+sq.Count))
							{
								o = sq;
								return work[i];
							}
						}
					}
				}

				for (int i = 0; i < work.Count(); i++)
				{
					if (work[i].Type == DeckType.Tableau)
					{
						if (!s.Equals(work[i]) && (work[i].Count == 0))
						{
							if (work[i].FreeCell>=(work[i].Count+sq.Count))
							{
								o = sq;
								return work[i];
							}
						}
					}
				}
			}
			return null;
		}

		private void deck_PointerPressed(Object sender)
		{
			dm(BoardState.ClearMsg);
			if (Data.stop == 1)
				return;
			if (Data.time == 0) StartTimer();
			if (sender is DeckFan)
			{
				DeckFan s = sender as DeckFan;
				if (s.Type == DeckType.Tableau)
				{
					if (s.Count>0)
					{
						Cards d = null;
						DeckFan f = FindDestination(s, out d);
						if (f != null)
						{
							makeundo();
							if (Card.SAnimation)
							{
								for (int j = 0; j < d.Count; j++)
								{
									var _c = d[j];
									s.Remove(_c, false);
									f.Add(_c);
									_c.Hidden = true;
									Score(10);
								}
								tomove = new List<Card>();
								tomovebase = new List<View>();
								tomovetarget = new List<View>();
								tomove.Add(d[0]);
								tomovebase.Add(s.sw);
								tomovetarget.Add(f.sw);
								DealNext();
								return;
							}
							else
							{
								for (int j = 0; j < d.Count; j++)
								{
									var _c = d[j];
									s.Remove(_c, false);
									f.Add(_c);
									Score(10);
								}
							}
						}
						else
						{
							Score(-2);
						}
					}
				}
				else if (s.Type == DeckType.Foundation)
				{
					mUtils.mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
					makeundo();
					for (int i = 0; (i < work.Length) && (s.Count > 0); i++)
					{
						if (work[i].FreeCell > work[i].Count)
						{
							var _c = s[0];
							s.Remove(_c, false);
							_c.Back = false;
							work[i].Add(_c);
						}
					}
				}
				chk();
			}
		}

		void makeundo()
		{
			MemoryStream s = new MemoryStream();
			SaveStateToStream(s, true);
			undo.Add(new UndoItem(s));
			dm(BoardState.Undo);
		}

		void chk()
		{
			int chkstate = chkend();

			if (chkstate == 1)
			{
				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Win);
			}
			else if (chkstate == -1)
			{
				dm(BoardState.None, mUtils.Res.ByName("YOULOST"));
			}
		}
		int panelWidth = 0, panelHeight = 0;
		private void size(int w, int h)
		{
			panelWidth = w;
			panelHeight = h;
			if (work != null)
			{
				resize();
			}
		}
		private void resize()
		{
			int w = panelWidth;
			int h = panelHeight;

			if ((w == 0) || (h == 0)
				|| !allow)
			{
				return;
			}

			int rows = 0;
			int i;
			int k = 2;
			int x = Data.ggd.dzx;
			int m = 0;
			int m1 = 0;
			int col = 0;
			int row = 0;
			int cc = 0;
			int ch = 0;

			if (w > h)
			{
				col = Data.ggd.dzl;
			}
			else
			{
				col = Data.ggd.dzp;
			}
			rows = (int)Math.Ceiling((double)Data.ggd.ca / (double)col);
			m = (3 * (((int)(w / col)) - k)) / (x + 3);
			m1 = Card.shfromw(m);
            while (h <= rows * m1)
            {
				m1--;
			}
			m = Card.swfromh(m1);
			Cards._cw = m - 2;
			Cards._ch = m1 - 2;
			Data.cw = m - 2;
			Data.ch = m1 - 2;
			cnv.SetWH(w, h);
			int colcurr = 0;
			int rowcurr = 0;
			List<Android.Graphics.Point> rcl = new List<Android.Graphics.Point>();
			ch = ((int)(h - ((rows + Data.show) * m1))) / 2;
			if (ch < 0)
			{
				ch = 0;
			}
			else
			{
				ch = ch / rows;
			}
			for (i = 0; i < Data.ggd.ca; i++)
			{
				row = colcurr * (m + (int)(m / 3) * x + k);
				cc = rowcurr * (m1 + ch);
				var p = new Android.Graphics.Point();
				p.Y = cc;
				p.X = row;
				rcl.Add(p);
				colcurr++;
				if (colcurr >= col)
				{
					colcurr = 0;
					rowcurr++;
				}
			}

			var ds = m + (int)(m / 3) * x;
			for (i = 0; i < work.Length; i++)
			{
				work[i].Size(Cards._cw, Cards._ch, ds);
				work[i].sw.SetXY(rcl[i].X, rcl[i].Y);
			}
		}

		
	}
}
