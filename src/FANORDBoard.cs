using System;
using System.Linq;
using mUtils;
using Android.Views;
using Android.Widget;
using Android.Content;
using Java.Lang;
using Object = Java.Lang.Object;
using System.Collections.Generic;
using Android.Graphics;
using Android.App;
using System.IO;
using Android.OS;

namespace fenmevan
{
	public class FANORDBoard : CGameEngine
	{
		public RelativeLayout cnv;
		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			size(e.Right - e.Left, e.Bottom - e.Top);
		}
		public override void Dispose()
		{
		}
		DeckFan[] work;
		List<View> __items;
		public override List<View> GetItems(){ return __items; }
		public override int URet(int answer)
		{
			__items = null;
            if (answer >= 0 && __fb != null && __fb.Count > answer)
            {
                Card cw = __fb[answer];
                mSound.PlayEffect("/Sound/removepair.mp3");
                makeundo();
                Data.User1++;
                __fb.Remove(cw, false);
                __fb.Add(new Card(cw));
            }
            __fb = null;
            return 0;
        }
		DeckFan __fb;
	
		#region Animation
		Card T_sr;
		List<Card> tomove;
		List<Cards> tomovebase;
		List<Cards> tomovetarget;
		public override void DealNext()
		{
			if (tomove != null && tomove.Count > 0)
			{
				T_sr = tomove[0];
				T_sr.Hidden = true;
				fakecardmove(tomovebase[0].view.getRelativeLeft(canva), tomovebase[0].view.getRelativeTop(canva), tomovetarget[0].view.getRelativeLeft(canva), tomovetarget[0].view.getRelativeTop(canva), 200, T_sr);
				tomove.RemoveAt(0);
				tomovebase.RemoveAt(0);
				tomovetarget.RemoveAt(0);
				global::fenmevan.Card._Handler.PostDelayed(() =>
				{
					T_sr.Hidden = false;
					fakecardremove();
					dm(BoardState.DealNext);
				}, 350);
			}
			else
			{
				Data.stop = 0;
				chk();
			}
		}
		#endregion

		public override void DealGolf()
		{
		}
		public override void autofinishStart()
		{
		}

		#region moves & animations
		static bool CanMoveTo(Card c, object tr){
			if (tr is Card)
			{
				Card cw = tr as Card;
				if (cw.pd is DeckFan)
				{
					return FANORDBoard.CanDrop(cw.pd as DeckFan, c);
				}
				return false;
			}
			else if (tr is DeckFan)
			{
				DeckFan c2 = tr as DeckFan;
				return FANORDBoard.CanDrop(c2, c);
			}
			return false;
		}
		#endregion
		#region Implementation of CGameEngine

		public override bool ForMove(Card c)
		{
			if(c.Back)
				return false;
			if (Data.time == 0)
				StartTimer();
			if (c.pd is DeckFan) { 
				if (!IsLastInDeck(c))
					return false;
			}
			int i;
			for (i = 0; i < Data.ggd.ca; i++)
				work[i].DeselectAll();
			c.Select05();
			return true;
		}

		#region Storing & Restoring State

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0)
				return false;
            Data.ToStream(stream);
            int i;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                byte[] b = { 0xd3, 0xd3, 0xd3, (byte)i };
                work[i].SaveToStream(b, stream);
            }
			if (!isundo)
				undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if(array == null)
				return false;
			allow = false;
			if ((Data.FromBytes(array)))
			{
				if (!isundo)
					undo.Load();
				dm(BoardState.Undo);
				makecolumns();
                for (int i = 0; i < Data.ggd.ca; i++)
                {
                    byte[] b = { 0xd3, 0xd3, 0xd3, (byte)i };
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

		#endregion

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

		#region scoring & time
		public override void TimerProc()
		{
			Data.time++;
			if (Data.score == 1 && Data.time % 30 == 0 && Data.s4et - 2 >= 0)
				Data.s4et -= 2;
			infoupdate();
		}
		void Score(int s)
		{
			if (Data.score == 1)
			{
				Data.s4et += s;
				if (Data.s4et < 0)
					Data.s4et = 0;
				infoupdate();
			}
			else if (Data.score == 2 || Data.score == 3)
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
		#endregion

		void makecolumns()
		{
            cnv.RemoveAllViews();


            if (work != null)
			{
				for (int i = 0; i < work.Count(); i++)
				{
					if (work[i] != null)
					{
						work[i].cHandler -= new Cards.CardHandler(my_cHandler);
                        work[i].clear(false);
					}
				}
			}

            work = new DeckFan[Data.ggd.ca];
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                work[i] = new DeckFan();
                work[i].OneCard = true;
                work[i].FreeCell = Data.ggd.deal[i];
                work[i].Active = true;
                work[i].Multiselect = false;
                work[i].DropZone = true;
                work[i].U0 = i;
                work[i].Type = DeckType.Tableau;
                work[i].cHandler += new Cards.CardHandler(my_cHandler);
                cnv.AddView(work[i].sw);
            }
            allow = true;
            resize();
		}
		public override void newgame(bool regenerate = false)
		{
            Data.state = 0;
            if (Data.score == 1)
                Data.s4et = 0;
            else if (Data.score == 2)
                Data.s4et = -52;
            else if (Data.score == 3)
                Data.s4et = -52 + mUtils.Stat.vegas;
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
			Data.User1 = 0;
			undo.Clear();
			dm(BoardState.Undo);
			StopTimer();
			if (!regenerate)
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			Data.setggd();
			makecolumns();
			if (Data.score == 2 || Data.score == 3)
			{
				if (Data.VegasLimit == 1)
					Data.ggd.redeal = Data.ggd.draw - 1;
			}

			CColGen cdg = new CColGen();
			cdg.suits = Data.ggd.suits;
			cdg.Decs = Data.ggd.numdeck + 1;
			cdg.Back = !(Data.ggd.allopen == 1);
			if(Data.ggd.cards != null)
				cdg.ranges= Data.ggd.cards;
			cdg.Generate(regenerate);
			deal(cdg);
			Data.redeal2 = Data.ggd.redeal;
			resize();
			infoupdate();
			dm(BoardState.UnProgress);
		}
		void deal(CColGen c)
		{
			Card z = null;
			int i, k = 0;
			for (i = 0; i < Data.ggd.ca & c.Count > 0; i++)
			{
				if (i > 0 && Data.ggd.open[i - 1] == -3 && work[i - 1].Count > 0)
					work[i - 1][work[i - 1].Count - 1].Back = false;
				for (k = 0; k < Data.ggd.all[i] & c.Count > 0; k++)
				{
					int pc = work[i].Count;
					z = c.Get();
					if (Data.ggd.allopen > 0)
					{
						z.Back = false;
					}
					else if (Data.ggd.open[i] >= 0)
					{
                        int a = Data.ggd.all[i] - Data.ggd.open[i];
                        z.Back = pc < a;
					}
                    else if (Data.ggd.open[i] == -1)
                    {
                        z.Back = pc % 2 == 0 ? false : true;
                    }
                    else if (Data.ggd.open[i] == -2)
                    {
                        z.Back = pc % 2 == 0 ? true : false;
                    }
                    else if (Data.ggd.open[i] == -3)
                    {
                        z.Back = true;
                    }
					work[i].Add(z);
				}
			}
            if (i > 0 && Data.ggd.open[i - 1] == -3 && work[i - 1].Count > 0)
                work[i - 1][work[i - 1].Count - 1].Back = false;
		}
		#region Find
        static DeckFan DeckFromCard(Card c)
        {
            if (c.pd != null && c.pd is DeckFan && (c.pd as DeckFan).Type == DeckType.Tableau)
                return c.pd as DeckFan;
            return null;
        }

        Card Selected()
        {
            Card z = null;
            int i = 0;
            for (i = 0; i < work.Count(); i++)
            {
                if ((z = work[i].FirstSelected()) != null)
                {
                    return z;
                }
            }
            return z;
        }
        static bool IsBase2Range(Card c)
		{
			if (Data.ggd.anytoempty == 0)
			{
				if (Data.ggd.TargetBase != null)
				{
					for (int i = 0; i < Data.ggd.TargetBase.Count(); i++)
					{
						int b = Data.ggd.TargetBase[i];
						Ranges br = Data.ggd.TargetBuild == null ? Data.ggd.Build : Data.ggd.TargetBuild[i];
						if (br == Ranges.Any)
						{
							if (c.Range == Data.NextRange(b, 1))
								return true;
						}
						else if (br == Ranges.Up)
						{
							if (c.Range == Data.NextRange(b, -1))
								return true;
						}
						else if (br == Ranges.UpDown)
						{
							if (c.Range == Data.NextRange(b, 1))
								return true;
							if (c.Range == Data.NextRange(b, -1))
								return true;
						}
					}
					return false;
				}
				else
				{
					if (Data.ggd.Build == Ranges.Up)
						return c.Range == Data.NextRange(Data.ggd.basecard, 1);
					return c.Range == Data.NextRange(Data.ggd.basecard, -1);
				}
			}
			return true;
		}
		#endregion
		bool chkend()
		{
			for (int i = 0; i < work.Count(); i++)
			{
				if (work[i].Count > 0)
				{
					if (work[i].Count != Data.ggd.draw)
						return false;
					if (!work[i].IsSameRange)
						return false;
				}
			}
			return true;
		}
		static bool IsLastInDeck(Card c)
		{
			DeckFan d = DeckFromCard(c);
			if (d == null)
				return false;
			if (c.posY + 1 == d.Count)
				return true;
			return false;
		}
		bool Select(Card c)
		{
			if(c.Back)
				return false;
			if (Data.time == 0)
				StartTimer();
			if (Data.ggd.basecard == 0)
				Data.ggd.basecard = c.Range;
			DeckFan prevd;
			if ((prevd = DeckFromCard(c)) == null)
				return false;
			int i;
			for (i = 0; i < Data.ggd.ca; i++)
				work[i].DeselectAll();
			c.Select();
			return true;
		}
		void Deselect()
		{
			int i;
			for (i = 0; i < Data.ggd.ca; i++)
				work[i].DeselectAll();
		}
        #endregion


        public FANORDBoard(RelativeLayout cn) : base(cn)
        {
            cnv = new RelativeLayout(Card._Activity);
            canva.AddView(cnv);
            mUtils.Stat.Load();
        }

        #region Handlers

        void deck_PointerPressed(object sender)
		{
            if (Data.stop == 1)
                return;
            if (sender is DeckFan)
			{
				DeckFan ds = sender as DeckFan;
                if (ds.Type == DeckType.Tableau && ds.Count == 0)
                {
                    Card c = Selected();
                    if (c == null)
                        return;
                    if (CanMoveTo(c, ds))
                    {
                        makeundo();
                        if (Card.SAnimation)
                        {
                            if (c.pd is DeckFan)
                            {
                                DeckFan df = c.pd as DeckFan;
                                tomove = new List<Card>();
                                tomovebase = new List<Cards>();
                                tomovetarget = new List<Cards>();
                                tomove.Add(c);
                                tomovebase.Add(df);
                                tomovetarget.Add(ds);
                                df.Remove(c, false);
                                ds.Insert(c);
                                c.Hidden = true;
                                Deselect();
                                DealNext();
                            }
                        }
                        else
                        {
                            if (c.pd is DeckFan)
                            {
                                (c.pd as DeckFan).Remove(c, false);
                                ds.Insert(c);
                                Deselect();
                                chk();
                            }
                        }
                    }
                }
			}
        }

        void makeundo()
        {
            MemoryStream s = new MemoryStream();
            SaveStateToStream(s, true);
            undo.Add(new UndoItem(s));
            dm(BoardState.Undo);
        }
        static bool IsNext(Card target, Card source, bool sele = false)
		{
			return Data.IsNext(target, source, sele);
		}

        #endregion

        static bool CanDrop(DeckFan d, Card c)
        {
            if (d.Contains(c))
                return false;
            if (d.Type == DeckType.Tableau)
            {
                if (d.FreeCell > d.Count)
                {
                    if (d.Count == 0)
                    {
                        if (Data.ggd.NoMovesToEmpty == 1)
                            return false;
                        if (Data.ggd.NoBuild != null)
                        {
                            if (Data.ggd.NoBuild[d.U0] == -1)
                                return false;
                            if (Data.ggd.NoBuild[d.U0] == 0)
                                return true;
                            if (Data.ggd.NoBuild[d.U0] == c.Range)
                                return true;
                            return false;
                        }
                        if (Data.ggd.anytoempty == 1)
                            return true;
                        if (FANORDBoard.IsBase2Range(c))
                            return true;
                        return false;
                    }
                    Card d2 = d[d.Count - 1];
                    return IsNext(d2, c) && !Data.IsColor(d2, c);
                }
                return false;
            }
            return false;
        }
        #region Event Handlers

        void my_cHandler(object sender, DeckArgs e)
		{
			if(Data.stop == 1)
				return;
			if (Data.time == 0)
				StartTimer();
			switch (e.Action)
			{
				case CardAction.DTap:
					Deselect();
					break;
				case CardAction.None:
					Deselect();
					break;
				case CardAction.Drop:
					object o = e.obj;
					if (o == null)
                    {
						Deselect();
                        return;
                    }
                    if (o is DeckFan)
                    {
                        DeckFan ds = o as DeckFan;
                        if (CanMoveTo(e.Card, ds))
                        {
                            makeundo();

                            (e.Card.pd as DeckFan).Remove(e.Card, false);
                            ds.Add(e.Card);
                            if(ds.IsSameRange && ds.Count == Data.ggd.draw)
                                Score(10);
                            Deselect();
                            chk();
                        }

                    }
                    Deselect();
					break;
				case CardAction.Tap:
					if (IsLastInDeck(e.Card))
					{
						Card c = Selected();
						if (c == null)
						{
							Select(e.Card);
						}
						else if (c.Equals(e.Card))
						{
							c.Deselect();
						}
						else
						{
                            DeckFan ds = e.Card.pd as DeckFan;
							if (CanMoveTo(c, ds))
							{
								makeundo();
							    if (Card.SAnimation)
							    {
							        if (c.pd is DeckFan)
							        {
							            DeckFan df = c.pd as DeckFan;
							            tomove = new List<Card>();
							            tomovebase = new List<Cards>();
							            tomovetarget = new List<Cards>();
							            tomove.Add(c);
							            tomovebase.Add(df);
							            tomovetarget.Add(ds);
							            df.Remove(c, false);
							            ds.Add(c);
							            c.Hidden = true;
							            if (ds.IsSameRange && ds.Count == Data.ggd.draw)
							                Score(10);
							            Deselect();
							            DealNext();
							        }
							    }
							    else
							    {
							        if (c.pd is DeckFan)
							        {
							            (c.pd as DeckFan).Remove(c, false);
							            ds.Add(c);
							            if (ds.IsSameRange && ds.Count == Data.ggd.draw)
							                Score(10);
							            Deselect();
							            chk();
							        }
							    }
							}
						}
					}
					break;
			}
		}
		void chk()
		{
			if (chkend())
			{
				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Win);
			}
		}

		#region Size
		void size(int w, int h)
		{
			panelWidth = w;
			panelHeight = h;
            if (work != null)
                resize();
		}
		bool allow = false;
		int panelWidth;
		int panelHeight;
		void resize()
		{
			int w = panelWidth, h = panelHeight;
            if (w == 0 || h == 0 || !allow)
                return;
            int i;
            int offset = 2;
            int over = Data.ggd.dzx;
            int cw = 0, ch = 0, ow = 0, oh = 0, x = 0, y = 0;
            int cpl = 0;
            if (w > h)
                cpl = Data.ggd.dzl;
            else
                cpl = Data.ggd.dzp;

            int rows = (int)System.Math.Ceiling((double)Data.ggd.ca / cpl);
            cw = 3 * (w / cpl - offset) / (over + 3);
            ch = Card.shfromw(cw);
            while (h <= rows * ch)
                ch--;

            cw = Card.swfromh(ch);
            Cards._cw = cw - 2;
            Cards._ch = ch - 2;
            Data.cw = cw - 2;
            Data.ch = ch - 2;

            cnv.SetWH(w, h);

            int xc = 0;
            int yc = 0;
            List<Point> points = new List<Point>();
            oh = (h - (rows + Data.show) * ch) / 2;
            if (oh < 0)
                oh = 0;
            else
                oh /= rows;
            for (i = 0; i < Data.ggd.ca; i++)
            {
                ow = xc * (cw + (cw / 3 * over) + offset);
                y = yc * (ch + oh);

                points.Add(new Point { Y = y, X = ow });

                xc++;
                if (xc >= cpl)
                {
                    xc = 0;
                    yc++;
                }
            }

            int spacing = cw + (cw / 3 * over);
            for (i = 0; i < work.Length; i++)
            {
				work[i].Size(Cards._cw, Cards._ch, spacing);
                work[i].sw.SetXY(points[i].X, points[i].Y);
            }
		}

        #endregion

		public override bool IsTarget(Card c, Card d)
		{
			return false;
		}
		public override bool IsTarget(Card c, Cards d)
		{
            return CanDrop(d as DeckFan, c);
		}
		#endregion
	}
}
