using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Android.Widget;
using Android.Content;
using Android.Views;
using Android.App;
using Android.Graphics;
using Android.Media;
using mUtils;

namespace fenmevan
{
	public class MatBoard:CGameEngine   //Master
	{
		public LinearLayout panel;
		public RelativeLayout cnv;
		public RowLayout main2;
		private DeckFan[] work;
		private Deck[] target;
		private Deck coloda;
		private Cards list;
		private Deck3 coloda3;
		Cards selected = new Cards();
		double[] xysi = new double[4];

		public MatBoard(RelativeLayout ccc) : base(ccc)
		{
			this.panel = new LinearLayout(Card._Activity);
			cnv=new RelativeLayout(Card._Activity);
			main2 = new RowLayout(Card._Activity);
			this.canva.AddView(panel);
			PanelState();
			this.panel.Orientation=Orientation.Vertical;
			Stat.Load();
		}

		//--------------
		public override void Dispose()
		{

		}
		//--------------
		public override void OnLayoutChange(Android.Views.View.LayoutChangeEventArgs e)
		{
			size(e.Right - e.Left, e.Bottom - e.Top);
		}
		//--------------
		private void coloda3_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop == 1)
				return;
			switch (e.Action)
			{
				case CardAction.Tap:
					SelectAndChk(e.Card);
					break;
			}
		}
		public void ReShuffle()
		{
			this.dm(BoardState.SpecialThread);
		}
		public override int SpecialThread()
		{
			if (Data.ggd.ReShuffle == 1 || Data.ggd.ReShuffle == 3)
			{
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
				makeundo();
				var g = new CColGen();
				g.suits = Data.ggd.suits;
				g.Decs = Data.ggd.numdeck + 1;
				if (Data.ggd.cards != null)
					g.ranges = Data.ggd.cards;
				g.Generate();
				for (int i = 0; i < Data.ggd.ct; i++)
				{
					if (target[i].FreeCell == 0)
					{
						for (int j = 0; j < target[i].Count; j++)
						{
							g.Get(target[i][j].Suit, target[i][j].Range);
						}
					}
				}
				for (int i = 0; i < Data.ggd.ca; i++)
					work[i].clear(false);
				for (int i = 0; i < Data.ggd.ct; i++)
				{ 
					if (target[i].FreeCell != 0)
						target[i].clear(false); 
				}

				deal(g);
				for (int i = 0; i < Data.ggd.ca; i++)
				{ 
					if (work[i].Count > 0 && work[i][work[i].Count-1].Back)
						work[i][work[i].Count-1].Back=false;
				}
				if (Data.ggd.ReShuffle == 3)
				{
					for (int i = 0; i < Data.ggd.ca; i++)
					{
						if(work[i].Count == 0 && i > 0)
						{
							if(work[i-1].Count == Data.ggd.all[i-1])
							{
								Card c=work[i - 1][0];
								work[i-1].Remove(c);
								work[i].Add(c);
							}
						}
					}
				}
				Data.redeal2--;
				this.coloda.State();
				return 1;
			}
			else if (Data.ggd.ReShuffle == 2)
			{
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
				makeundo();
				var g = new CColGen();
				g.suits = Data.ggd.suits;
				g.Decs = Data.ggd.numdeck + 1;
				if (Data.ggd.cards != null)
					g.ranges = Data.ggd.cards;
				g.Generate();
				//cards in target try check it
				for (int i = 0; i < Data.ggd.ct; i++)
				{
					if (target[i].FreeCell == 0)
					{
						for (int j = 0; j < target[i].Count; j++)
						{
							g.Get(target[i][j].Suit, target[i][j].Range);
						}
					}
				}
				for (int i = 0; i < Data.ggd.ca; i++)
					work[i].clear(false);
				for (int i = 0; i < Data.ggd.ct; i++)
				{ 
					if (target[i].FreeCell != 0)
						target[i].clear(false); 
				}

				deal(g);
				for (int i = 0; i < Data.ggd.ca; i++)
				{ 
					if (work[i].Count > 0 && work[i][work[i].Count-1].Back)
						work[i][work[i].Count-1].Back=false;
				}
				Data.redeal2--;
				this.coloda.State();
				return 1;
			}
			return 0;
		}
		//--------------
		private void coloda_PointerPressed(object sender)
		{
			if (Data.stop == 1)
				return;
			if (Data.time == 0)
				this.StartTimer();
			if (Data.ggd.FillEmptySpaces == 2)
				return;
			if (Data.ggd.dealtowaste < 1)
			{
				if (Data.ggd.dealtowaste == -2)
				{
					if (coloda.Count > 0)
					{
						for (int i = 0; i < work.Length; i++)
						{
							if (work[i].Count < work[i].FreeCell)
							{
								Card c = coloda[0];
								makeundo();
								if (Card.SAnimation)
								{
									this.tomove = new List<Card>();
									this.tomovebase = new List<Cards>();
									this.tomovetarget = new List<Cards>();
									this.tomove.Add(c);
									this.tomovebase.Add(coloda);
									this.tomovetarget.Add(work[i]);
									c.Hidden = true;
									coloda.Remove(c);
									c.Back = false;
									work[i].Add(c);
									chkempty();
									Deselect();
									DealNext();
									return;
								}
								coloda.Remove(c);
								c.Back = false;
								work[i].Add(c);
								chkempty();
								Deselect();
								chk();
								return;
							}
						}
					}
					return;
				}
				if (Data.ggd.ReShuffle > 0)
				{
					if (coloda.Count == 0 || Data.ggd.dealtowaste == -1)
					{
						if (Data.redeal2 > 0)
						{
							ReShuffle();
							return;
						}
						else
						{
							mSound.PlayEffect("/Sound/Error.mp3");
							return;
						}
					}
				}
				return;
			}
			if (coloda.Count > 0)
			{
				if (Data.ggd.HasSpecF(Special.Waste, true))
				{
					makeundo();
					for (int j = 0; j < target.Count(); j++)
					{
						if (target[j].Spec.HasBitFlag(Special.Waste) && coloda.Count > 0)
						{
							Card c = coloda[0];
							coloda.Remove(c);
							target[j].Insert(c);
						}
					}
					return;
				}
				if (Data.ggd.WasteCapasity > this.coloda3.Count)
				{
					makeundo();
					Card c = null;
					while (coloda3.Count > 0)
					{
						c = coloda3[0];
						coloda3.Remove(c);
						list.Add(c);
					}

					for (int j = coloda.Count - 1, l = Data.ggd.draw; j >= 0; j--)
					{
						//detect cards to deal
						if (l <= 0)
							break;
						Card c2 = coloda[j];
						coloda.Remove(c2);
						coloda3.Add(c2);
						l--;
					}
					return;
				}
				else
				{
					mSound.PlayEffect("/Sound/Error.mp3");
					return;
				}
			}
			else
			{
				if (Data.redeal2 > 0)
				{
					if (list.Count > 0 || coloda3.Count > 0)
					{
						mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
						makeundo();
						Card c = null;
						while (coloda3.Count > 0)
						{
							c = coloda3[0];
							coloda3.Remove(c);
							list.Add(c);
						}
						c = null;
						while (list.Count > 0)
						{
							c = list[list.Count - 1];
							list.Remove(c);
							coloda.Add(c);
						}
						Data.redeal2--;
						if (Data.score == 1)
						{
							int sc = 0;
							if (Data.ggd.draw == 3)
							{
								if (Data.ggd.redeal - Data.redeal2 > 3)
									sc = -20;
							}
							else if (Data.ggd.draw == 2)
							{
								if (Data.ggd.redeal - Data.redeal2 > 2)
									sc = -60;
							}
							else if (Data.ggd.draw == 1)
							{
								if (Data.ggd.redeal - Data.redeal2 > 1)
									sc = -100;
							}
							if (Data.ggd.NoTimeBonus == 0)
								Score(sc);
						}
						chkempty(true);
						return;
					}
				}
				mSound.PlayEffect("/Sound/Error.mp3");
			}
		}
		public override int URet(int answer)
		{
			__items = null;
			if (answer >= 0 && __fb != null && __fb.Count > answer)
			{
				Card c = __fb[answer];
				mSound.PlayEffect("/Sound/removepair.mp3");
				makeundo();
				Data.User1++;
				__fb.Remove(c, false);
				__fb.Add(new Card(c));
			}
			__fb = null;
			return 0;
		}
		//---------------
		void makeundo()
		{
			MemoryStream ms = new MemoryStream();
			this.SaveStateToStream(ms, true);
			this.undo.Add(new UndoItem(ms));
			dm(BoardState.Undo);
		}
		//---------------
		public override void DealNext()
		{
			if (this.tomove != null)
			{
				if (tomove.Count > 0)
				{
					T_sr = tomove[0];
					T_sr.Hidden = true;
					fakecardmove(tomovebase[0].view.getRelativeLeft(canva), tomovebase[0].view.getRelativeTop(canva), tomovetarget[0].view.getRelativeLeft(canva), tomovetarget[0].view.getRelativeTop(canva), 200, T_sr);
					tomove.RemoveAt(0);
					tomovebase.RemoveAt(0);
					tomovetarget.RemoveAt(0);
					Action f2 = (() =>
					{
						T_sr.Hidden = false;
						fakecardremove();
						dm(BoardState.DealNext);
					});
					Card._Handler.PostDelayed(f2, 350);
					return;
				}
				else
				{
					chk();
				}
			}
			Data.stop = 0;
		}
		public override void DealGolf()
		{
			if (this.selected != null)
			{
				if (selected.Count > 0)
				{
					Card c = selected[0];
					Data.stop = 1;
					selected[0].Hidden = true;
					var rnd = new Random(DateTime.Now.Millisecond);
					fakecardmove(c.getRelativeLeft(canva), c.getRelativeTop(canva), (float)xysi[rnd.Next(0, 4)], (float)xysi[rnd.Next(0, 4)], 200, c);
					Action f2 = (() =>
					{
						fakecardremove();
						DelGolf(selected[0]);
						if (this.selected.Contains<Card>(selected[0]))
							this.selected.Remove(selected[0]);
						dm(BoardState.DealGolf);
					});
					Card._Handler.PostDelayed(f2, 350);
					return;
				}
				else
				{
					chk();
					chkempty(true);
				}
			}
			Data.stop = 0;
		}
		private void DelGolf(Card c){
			if (c.pd is Deck)
				(c.pd as Deck).Remove(c, true);
			else if (c.pd is DeckFan)
				(c.pd as DeckFan).Remove(c, true);
			else if (c.pd is Deck3)
				this.coloda3Remove(c);
		}
		private List<View> __items;
		private DeckFan __fb;
		public override List<View> GetItems()
		{
			return this.__items;
		}
		private void chkempty(bool generateevent=false)
		{
			if (Data.ggd.FillEmptySpaces >= 1)
			{
				int count = Data.ggd.FillEmptySpaces > 100 ? Data.ggd.FillEmptySpaces - 100 : 1;
				if (Card.SAnimation)
				{
					if (this.tomove == null)
					{
						this.tomove = new List<Card>();
						this.tomovebase = new List<Cards>();
						this.tomovetarget = new List<Cards>();
					}
					for (int i = 0; i < Data.ggd.ca; i++)
					{
						if (coloda.Count > 0 || coloda3.Count > 0)
						{
							//detect cards to deal
							int dealcount = work[i].Count == 0 ? count : 0;
							while (dealcount > 0)
							{
								//detect cards to deal
								if (Data.ggd.deal[i] <= work[i].Count || work[i].Spec.HasBitFlag(Special.NoDeal)) { break; }
								if ((coloda.Count <= 0) && (coloda3.Count <= 0)) { break; }
								Card c;
								if (coloda3.Count > 0)
								{
									c = coloda3[0];
									this.coloda3Remove(c);
								}
								else
								{
									if ((coloda.Count <= 0)) break;
									c = coloda[0];
									coloda.Remove(c, false);
								}

								c.Back = false;
								c.Hidden = true;
								work[i].Add(c);
								dealcount--;//deal from one			
								this.tomove.Add(c);
								this.tomovebase.Add(coloda);
								this.tomovetarget.Add(work[i]);
							}
						}
					}
					if (this.tomove.Count > 0&&generateevent)
					{
						dm(BoardState.DealNext);
					}
				}
				else
				{
					for (int i = 0; i < Data.ggd.ca; i++)
					{
						if (coloda.Count > 0 || coloda3.Count > 0)
						{
							//detect cards to deal
							int dealcount = work[i].Count == 0 ? count : 0;
							while (dealcount > 0)
							{
								//detect cards to deal
								if (Data.ggd.deal[i] <= work[i].Count || work[i].Spec.HasBitFlag(Special.NoDeal)) break;
								if ((coloda.Count <= 0) && (coloda3.Count <= 0)) break;
								Card c;
								if (coloda3.Count > 0)
								{
									c = coloda3[0];
									this.coloda3Remove(c);
								}
								else
								{
									c = coloda[0];
									coloda.Remove(c, false);
								}
								c.Back = false;
								c.Hidden = false;
								work[i].Add(c);
								dealcount--;//deal from one			
							}
						}

					}
				}
			}
		}
		//---------------
		public override void autofinishStart()
		{
		}
		//-------------------
		public override bool ForMove(Card c)
		{
			if (c.Back) return false;
			if (Data.time == 0)
				StartTimer();
			return false;
		}
		//-------------------
		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0)
			{
				return false;
			}
			Data.ToStream(stream);
			for (int i = 0; i < Data.ggd.ca; i++)
			{
				//work
				Byte[] d = new byte[4] { 211, 211, 211, (Byte)i };
				work[i].SaveToStream(d, stream);
			}
			for (int i = 0; i < target.Length; i++)
			{
				//target
				Byte[] d = new byte[4] { 212, 212, 212, (Byte)i };
				target[i].SaveToStream(d, stream);
			}
			//stack
			Byte[] d2 = new byte[4] { 213, 213, 213, (Byte)1 };
			this.coloda.SaveToStream(d2, stream);
			//3stack
			d2 = new byte[4] { 214, 214, 214, (Byte)1 };
			this.coloda3.SaveToStream(d2, stream);
			//list
			d2 = new byte[4] { 215, 215, 215, (Byte)1 };
			this.list.SaveToStream(d2, stream);
			if (!isundo)
				undo.Save();
			return true;
		}
		//-------------------
		public override bool LoadState(Byte[] array, bool isundo = false)
		{
			if (array == null)
				return false;
			this.allow = false;
			if (Data.FromBytes(array))
			{	
				if (!isundo)
					undo.Load();
				dm(BoardState.Undo);
				dm(BoardState.SpecialButton);
				makecolumns();
				setbaseimages();
				//work
				for (int i = 0; i < Data.ggd.ca; i++)
				{
					Byte[] d = new byte[4] { 211, 211, 211, (Byte)i };
					work[i].clear(false);
					work[i].FromBytes(d, array);
				}
				for (int i = 0; i < target.Length; i++)
				{
					//target
					Byte[] d = new byte[4] { 212, 212, 212, (Byte)i };
					target[i].clear(false);
					target[i].FromBytes(d, array);
					target[i].State();
				}
				Byte[] d2 = new byte[4] { 213, 213, 213, (Byte)1 };
				this.coloda.clear(false);
				this.coloda.FromBytes(d2, array);
				this.coloda.State();
				d2 = new byte[4] { 214, 214, 214, (Byte)1 };
				this.coloda3.clear(false);
				this.coloda3.FromBytes(d2, array);
				//list
				d2 = new byte[4] { 215, 215, 215, (Byte)1 };
				this.list.clear(false);
				this.list.FromBytes(d2, array);
				this.PanelState();
				infoupdate();
				StartTimer();
				Data.stop = 0;
				return true;
			}
			return false;
		}
		public void PanelState()
		{
			this.panel.RemoveAllViews();
			if (Data.BaseTop == 0)
			{
				this.panel.AddView(this.cnv);
				this.panel.AddView(this.main2);
			}
			else
			{
				this.panel.AddView(this.main2);
				this.panel.AddView(this.cnv);
			}
			resize();
		}
		public override void Update()
		{
			if (this.work != null)
			{
				for (int i = 0; i < this.work.Length; i++)
				{
					this.work[i].Update();
				}
			}
			if (this.target != null)
			{
				for (int i = 0; i < this.target.Length; i++)
				{
					this.target[i].Update();
				}
			}
			if (this.coloda != null && this.coloda != null)
				this.coloda.Update();
			if (this.coloda3 != null && this.coloda3 != null)
				this.coloda3.Update();
		}
		public override void TimerProc()
		{
			Data.time++;
			if (Data.score == 1 && Data.time % 10 == 0 && Data.s4et - 2 >= 0)
				Data.s4et -= 2;
			infoupdate();
		}
		private void Score(int s)
		{
			if (Data.score == 1)
			{
				Data.s4et += s * 100;
				if (Data.s4et < 0)
					Data.s4et = 0;
				infoupdate();
			}
			else if (Data.score == 2 || Data.score == 3)
			{
				Data.s4et += s * 5;
				infoupdate();
			}
		}
		//-------------------
		private void makecolumns()
		{
			main2.RemoveAllViews();
			cnv.RemoveAllViews();
			if (this.selected != null)
				selected.Clear();
			this.selected = new Cards();
			if (this.work != null)
			{
				for (int i = 0; i < work.Count(); i++)
				{
					if (work[i] != null)
					{
						this.work[i].cHandler -= my_cHandler;	
						this.work[i].clear(false);
					}
				}
			}
			if (this.target != null)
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
			if (this.coloda != null)
			{
				coloda.cHandler -= coloda_cHandler;
				this.coloda.clear(true);
			}
			if (this.coloda3 != null)
			{
				coloda3.cHandler -= coloda3_cHandler;
				this.coloda3.clear(true);
			}
			work = new DeckFan[Data.ggd.ca];
			target = new Deck[Data.ggd.ct];
			coloda = new Deck();
			coloda.IsStack = true;
			coloda3 = new Deck3();
			list = new Cards();
			list.Multiselect = true;
			// create 
			for (int i = 0; i < Data.ggd.ca; i++)
			{
				this.work[i] = new DeckFan();
				this.work[i].OneCard = true;
				this.work[i].FreeCell = Data.ggd.deal[i];
				this.work[i].Active = true;
				this.work[i].Multiselect = false;
				this.work[i].DropZone = true;
				this.work[i].U0=i;
				this.work[i].Type = DeckType.Tableau;
				if (Data.ggd.tableausequence != null)
					this.work[i].SEQ = Data.ggd.tableausequence[i];
				else
					this.work[i].SEQ = Data.ggd.sequence;
				if (Data.ggd.Spec != null)
				{
					if (i < Data.ggd.Spec.Count())
						work[i].Spec = Data.ggd.Spec[i];
					else
						work[i].Spec = Data.ggd.Spec[0];
				}
				else
					work[i].Spec = Special.None;
				this.work[i].cHandler += my_cHandler;
				this.cnv.AddView(work[i].sw);
			}
			for (int i = 0; i < target.Length; i++)
			{
				this.target[i] = new Deck();
				this.target[i].Active = true;
				this.target[i].Back = false;
				this.target[i].DropZone = true;
				this.target[i].Type = DeckType.Foundation;
				if (Data.ggd.targetorcell != null)
					target[i].FreeCell = Data.ggd.targetorcell[i];
				else
					target[i].FreeCell = 0;
				if (Data.ggd.TargetBuild != null)
					target[i].Build = Data.ggd.TargetBuild[i];
				if(Data.ggd.TargetBase!=null)
					target[i].TargetBase=Data.ggd.TargetBase[i];
				if(Data.ggd.TSpec!=null)
					target[i].Spec=Data.ggd.TSpec[i];
				else
					target[i].Spec=Special.None;
				if (i < Data.ggd.targetsequence.Count())
					this.target[i].SEQ = Data.ggd.targetsequence[i];
				else
					this.target[i].SEQ = Data.ggd.targetsequence[0];
				if (Data.ggd.targetadder != null)
					this.target[i].Adder = Data.ggd.targetadder[i];
				else
					this.target[i].Adder = 0;
				main2.AddView(this.target[i].bsw);
				this.target[i].cHandler += target_cHandler;
			}
			if (Data.ggd.NoMainDeck == 0)
			{
				this.coloda.Back = true;
				this.coloda.Multiselect = true;
				this.coloda.Type = DeckType.Stack;
				this.coloda.Active = true;
				this.coloda.cHandler += coloda_cHandler;
				if (Data.ggd.dealtowaste > 0)
				{
					this.coloda3.Back = false;
					this.coloda3.Multiselect = true;
					this.coloda3.OneCard = false;
					this.coloda3.Active = true;
					main2.AddView(this.coloda3.sw);
					coloda3.cHandler += coloda3_cHandler;
				}
				main2.AddView(this.coloda.bsw);
			}
			this.allow=true;
		}
		private void coloda_cHandler(object sender, DeckArgs e)
		{
			coloda_PointerPressed(sender);
		}
		public override void newgame(bool regenerate = false)
		{
			Data.state = 0;
			if (Data.score == 1)
				Data.s4et = 0;
			else if (Data.score == 2)
				Data.s4et = -52;
			else if (Data.score == 3)
				Data.s4et = -52 + Stat.vegas;
			Data.time = 0;
			Data.stop = 0;
			Data.setggd();
			Data.User1 = 0;
			this.undo.Clear();
			this.dm(BoardState.Undo);
			StopTimer();
			if (!regenerate)
			{
				mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			}
			//setup
			Data.setggd();//update cards

			makecolumns();

			setbaseimages();
			if (Data.score == 2 || Data.score == 3)
			{
				if (Data.VegasLimit == 1)
					Data.ggd.redeal = Data.ggd.draw - 1;
			}
			var g = new CColGen();
			g.suits = Data.ggd.suits;
			g.Decs = Data.ggd.numdeck + 1;
			g.Back = !(Data.ggd.allopen == 1);
			if (Data.ggd.cards != null)
				g.ranges = Data.ggd.cards;
			g.Generate(regenerate);
			if (Data.ggd.SetBase > 0)
			{
				int cnt = 0;
				var c = g.Get();
				int i2 = 0;
				int suit = c.Suit;
				while (target[i2].FreeCell > 0)
					i2++;
				if (i2 < Data.ggd.ct)
				{
					target[i2].Add(c);
					Data.ggd.basecard = c.Range;
					this.setbaseimages();
					cnt++;
					while (cnt < Data.ggd.SetBase)
					{
						i2 = 0;
						while ((i2 < Data.ggd.ct) && (target[i2].FreeCell > 0 || target[i2].Count > 0))
							i2++;
						if (i2 >= Data.ggd.ct)
							break;
						suit++;
						if (suit >= 4)
							suit = 0;
						c = g.Get(suit, Data.ggd.basecard);
						if (c == null)
							break;
						target[i2].Add(c);
						cnt++;
					}
				}
			}
			var gid = Data.ggd.gid;
			if (gid == Games.HADEN)
			{
				for (int i = 0; i < Data.ggd.ct; i++)
				{
					target[i].Add(g.Get());
				}
			}
			deal(g);
			Data.redeal2 = Data.ggd.redeal;
			this.coloda.State();
			this.PanelState();
			infoupdate();
			this.dm(BoardState.UnProgress);
		}
		private bool allow = false;
		private Card T_sr;
		private List<Card> tomove;
		private List<Cards> tomovebase;
		private List<Cards> tomovetarget;
		//---------------
		int FindTarget(Card c, List<int> tl)
		{
			for (int i = 0; ; i++)
			{
				if (c.Suit + i * 4 >= tl.Count)
					break;
				if (target[tl[c.Suit + i * 4]].NextRange() == c.Range)
					return tl[c.Suit + i * 4];
			}
			return -1;
		}
		void deal(CColGen c)
		{
			Card c2 = null;
			List<int> tl = new List<int>();
			int i5;
			if (Data.ggd.targetorcell != null)
			{
				for (i5 = 0; i5 < Data.ggd.ct; i5++)
				{
					if (Data.ggd.targetorcell[i5] == 0)
						//targetorcell
						tl.Add(i5);
				}
			}
			else
			{
				for (i5 = 0; i5 < Data.ggd.ct; i5++)
				{
					tl.Add(i5);
				}
			}
			int i4;
			for (i4 = 0; i4 < Data.ggd.ca && c.Count > 0; i4++)
			{
				if (i4 > 0 && Data.ggd.open[i4 - 1] == -3)
				{
					if (work[i4 - 1].Count > 0)
						work[i4 - 1][work[i4 - 1].Count - 1].Back = false;
				}
				for (int i3 = 0; i3 < Data.ggd.all[i4] && c.Count > 0; i3++)
				{
					int posV = work[i4].Count;
					c2 = c.Get();
					if (Data.ggd.allopen > 0)
						c2.Back = false;
					else if (Data.ggd.open[i4] >= 0)
					{
						int k = Data.ggd.all[i4] - Data.ggd.open[i4];
						c2.Back = posV < k;
					}
					else if (Data.ggd.open[i4] == -1)
					{
						c2.Back = !(posV % 2 == 0);
					}
					else if (Data.ggd.open[i4] == -2)
					{
						c2.Back = !(posV % 2 != 0);
					}
					else if (Data.ggd.open[i4] == -3)
					{
						c2.Back = true;
					}
					if (Data.ggd.firsttofoundation > 0)
					{
						int ffr = FindTarget(c2, tl);
						if (Data.ggd.firsttofoundation == 11 && c2.Range != Card.RangeA)
							ffr = -1;
						if (ffr != -1)
							target[ffr].Insert(c2);
						else
							this.work[i4].Add(c2);
					}
					else
						this.work[i4].Add(c2);
				}
			}
			if (i4 > 0 && Data.ggd.open[i4 - 1] == -3)
			{
				if (work[i4 - 1].Count > 0)
					work[i4 - 1][work[i4 - 1].Count - 1].Back = false;
			}
			while (true)
			{
				c2 = c.Get();
				if (c2 == null) break;
				c2.Back = true;
				this.coloda.Add(c2);
			}
		}
		//---------------
		static DeckFan DeckFromCard(Card c)
		{
			if (c.pd != null && c.pd is DeckFan && ((c.pd as DeckFan).Type == DeckType.Tableau))
				return c.pd as DeckFan;
			else
				return null;
		}
		static Deck TargetFromCard(Card c)
		{
			if (c.pd != null && c.pd is Deck)
			{
				var pt = c.pd as Deck;
				if (!pt.IsStack && pt.Type == DeckType.Foundation)
					return pt;
			}
			return null;
		}
		//
		private bool chkend()
		{
			int i4 = 0;
			int i3 = 0;
			if (coloda3.Count > 0) return false;
			if (coloda.Count > 0) return false;
			for (int i = 0; i < (Data.ggd.ct); ++i)
			{
				if (target[i].Count > 0)
					return false;
			}
			for (int i = 0; i < work.Count(); ++i)
			{
				i4 += work[i].Count;
				if (Data.ggd.gid == Games.FIGURES)
				{
					for (int j = 0; j < work[i].Count; j++)
					{
						if (work[i][j].Range >= 10)
							i3++;
					}
				}
			}
			if (Data.ggd.gid == Games.FIGURES)
			{
				if (i3 == 0)
					return true;
				else
					return false;

			}
			return i4 <= Data.ggd.bonus[2];
		}
		//
		private static bool IsLastInDeck(Card c)
		{
			DeckFan d = DeckFromCard(c);
			if (d == null)
				return false;
			if (c.posY + 1 == d.Count)
				return true;
			else
				return false;
		}
		private bool Select(Card c)
		{
			if (c.Back) return false;
			if (Data.time == 0)
				StartTimer();
			if (Data.ggd.basecard == 0)
			{
				Data.ggd.basecard = c.Range;
				this.setbaseimages();
			}
			//
			Deck t = TargetFromCard(c);
			DeckFan d = DeckFromCard(c);
			if (c.IsSelected)
			{
				c.Deselect();
				if (this.selected.Contains<Card>(c))
					this.selected.Remove(c);
			}
			else if (coloda3.Contains(c))
			{
				coloda3.Select(c);
				if (!this.selected.Contains<Card>(c))
					this.selected.Add(c);
			}
			else if (t != null)
			{
				t.Select(c);
				if (!this.selected.Contains<Card>(c))
					this.selected.Add(c);
			}
			else if (d != null)
			{
				c.Select();
				if (!this.selected.Contains<Card>(c))
					this.selected.Add(c);
			}
			if (this.selected.Count >= Data.ggd.bonus[0] && this.selected.Count <= Data.ggd.bonus[1])
			{
				if (Data.ggd.Pairs == PairsChk.Golf)
				{
					selected.sort = ComparisonType.Range;
					selected.Sort();
					if (selected.IsSeqC) { return true; }
					else
						return false;
				}
				else if (Data.ggd.Pairs == PairsChk.Pairs17_123)
				{
					selected.sort = ComparisonType.Range;
					selected.Sort();
					if (selected.Count == 2)
					{
						if (selected[0].Range + selected[1].Range == 17)
							return true;
					}
					else if (selected.Count == 3)
					{
						if (selected[0].Range == 1 && selected[1].Range == 2 && selected[2].Range == 3)
							return true;
					}
				}
				else if (Data.ggd.Pairs == PairsChk.Pairs15)
				{
					if (!selected.IsSameSuit)
						return false;
					selected.sort = ComparisonType.Range;
					selected.Sort();
					if (selected.Count == 3)
					{
						if (selected[0].Range == 11 && selected[1].Range == 12 && selected[2].Range == 13)
							return true;
					}
					if (selected.FirstByRange(11) != null || selected.FirstByRange(12) != null || selected.FirstByRange(13) != null)
						return false;
					if (selected.Sum(16) == 15)
						return true;
				}
				else if (Data.ggd.Pairs == PairsChk.Pairs8)
				{
					if (this.selected.Count == 2)
					{
						if ((this.selected[0].Range + this.selected[1].Range) == 8)
							return true;
					}
				}
				else if (Data.ggd.Pairs == PairsChk.Pairs131517)
				{
					int s = this.selected.Sum(100);
					if (s == 13 || s == 15 || s == 17)
						return true;
				}
				else if (Data.ggd.Pairs == PairsChk.Pairs11)
				{
					if (this.selected.Count == 2)
					{
						if ((this.selected[0].Range + this.selected[1].Range) == 11)
							return true;
					}
				}
				else if (Data.ggd.Pairs == PairsChk.Pairs9_10JQK)
				{
					selected.sort = ComparisonType.Range;
					selected.Sort();
					if (selected.Count == 1 && selected[0].Range == 9)
						return true;
					else if (selected.Count == 2 && (selected[0].Range + selected[1].Range == 9))
						return true;
					else if (selected.Count == 4 && selected[0].Range == 10 && selected[1].Range == 11 && selected[2].Range == 12 && selected[3].Range == 13)
						return true;
				}
				else if (Data.ggd.Pairs == PairsChk.Pairs11_JQK)
				{
					selected.sort = ComparisonType.Range;
					selected.Sort();
					if (selected.Count == 2 && (selected[0].Range + selected[1].Range == 11))
						return true;
					else if (selected.Count == 3 && selected[0].Range == 11 && selected[1].Range == 12 && selected[2].Range == 13)
						return true;
				}
				else if (Data.ggd.Pairs == PairsChk.Pairs10)
				{
					if (this.selected.Sum(100) == 10)
						return true;
				}
				else if (Data.ggd.Pairs == PairsChk.Any89)
				{
					if (this.selected.Count == 1)
					{
						if (this.selected[0].Range == 10 || this.selected[0].Range == 11 || this.selected[0].Range == 12 || this.selected[0].Range == 13)
							return true;
					}
					int s = this.selected.Sum(100);
					if (s == 8 || s == 9)
						return true;
				}
				else if (Data.ggd.Pairs == PairsChk.War)
				{
					if (this.selected.Count == 2)
					{
						if (this.selected[0].Range == this.selected[1].Range)
							return false;
						if (this.selected[0].Suit == this.selected[1].Suit)
							return false;
						return true;
					}
				}
				else if (Data.ggd.Pairs == PairsChk.Durak)
				{
					if (this.selected.Count == 2)
					{
						if (this.selected[0].Range == this.selected[1].Range)
							return false;
						if (this.selected[0].Suit != this.selected[1].Suit)
							return false;
						return true;
					}
				}
			}
			return false;
		}
		private void SelectAndChk(Card c)
		{
			if (Select(c))
			{
				makeundo();
				Score(selected.Count);
				dm(BoardState.DealGolf);
			}
		}
		private void Deselect()
		{
			int i = 0;
			for (i = 0; i < Data.ggd.ca; i++)
			{
				work[i].DeselectAll();
			}
			for (i = 0; i < Data.ggd.ct; i++)
			{
				target[i].DeselectAll();
			}
			this.coloda3.DeselectAll();
			//
			this.selected.Clear();
		}
		void coloda3Remove(Card c)
		{
			coloda3.Remove(c, false);
			int wc = Data.ggd.draw;
			if (this.coloda3.Count == 0 && this.list.Count > 0)
			{
				while (this.list.Count > 0 && wc > 0)
				{
					Card c2 = this.list[this.list.Count - 1];
					this.list.Remove(c2);
					this.coloda3.Insert(c2);
					wc--;
				}
			}
		}
		//
		private void setbaseimages(bool empty=false)
		{
			for (int i = 0; i < target.Length; i++)
			{
				target[i].State();
			}
		}
		//
		private void my_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop == 1)
				return;
			if (Data.time == 0)
				this.StartTimer();
			switch (e.Action)
			{
				case CardAction.Tap:
					if (IsLastInDeck(e.Card))
						SelectAndChk(e.Card);
					break;
			}
		}
		private void target_cHandler(object sender, DeckArgs e)
		{
			if (Data.stop == 1)
				return;
			switch (e.Action)
			{
				case CardAction.Tap:
					SelectAndChk(e.Card);
					break;
			}
		}
		private void chk()
		{
			if (this.chkend())
			{
				Data.stop = 0;
				undo.Clear();
				dm(BoardState.Win);
			}
		}
		//---------------
		private int panelWidth, panelHeight;

		//---------------
		private void size(int w, int h)
		{
			this.panelWidth = w;
			this.panelHeight = h;
			if (this.work != null)
				this.resize();
		}
		//---------------
		private void resize()
		{
			int w = this.panelWidth, h = this.panelHeight;
			if (w == 0 || h == 0 || !allow)
				return;
			int t;
			int i;
			int targetgap = 2;
			int hstep = Data.ggd.dzx;
			int cardw = 0, cardh = 0;
			int wa = 0;
			if (Data.ggd.ct == 0 && Data.ggd.NoMainDeck > 0)
				wa = 0;
			else
				wa = 1;
			int potax = 0, potay = 0;
			int numrows = 0, numcols = 0;
			if (w > h)
			{
				numcols = Data.ggd.dzl;
			}
			else
			{
				numcols = Data.ggd.dzp;
			}
			int results = this.work.Count();
			numrows = (int)Math.Ceiling(((decimal)results / numcols));

			cardw = 3 * (w / numcols - targetgap) / (hstep + 3);
			cardh = Card.shfromw(cardw);
			while (h <= (numrows + wa) * cardh)
				cardh--;
			cardw = Card.swfromh(cardh);
			Cards._cw = cardw - 2;
			Cards._ch = cardh - 2;
			Data.cw = cardw - 2;
			Data.ch = cardh - 2;
			int cdx=wa > 0 ? cardh : 1;
			
			xysi [2] = w + Cards._cw;
			xysi[3]=h+Cards._ch;
			xysi [0] = -Cards._cw;
			xysi[1]=-Cards._ch;
			this.cnv.SetWH(w, h - cdx);
			this.main2.SetWH(w, cdx);
			ChkCardSize();
			//rows
			int potau = 0;
			int potay2 = 0;
			List<Android.Graphics.Point> pots = new List<Android.Graphics.Point>();
			potay = (h - (numrows + wa) * cardh) / 2;
			if (potay < 0)
				potay = 0;
			else
				potay = potay / (numrows);
			for (int i2 = 0; i2 < Data.ggd.ca; i2++)
			{
				potax = potau * (cardw + ((cardw / 3) * hstep) + targetgap);
				int rowy = potay2 * (cardh + potay);
				Android.Graphics.Point tp = new Android.Graphics.Point();
				tp.Y = rowy;
				tp.X = potax;
				pots.Add(tp);
				potau += 1;
				if (potau >= numcols)
				{
					potau = 0;
					potay2 += 1;
				}
			}
			//
			t = cardw + (cardw / 3 * hstep);
			for (i = 0; i < this.work.Length; i++)
			{
				this.work[i].Size(Cards._cw, Cards._ch,t);
				this.work[i].sw.SetXY(pots[i].X, pots[i].Y);
			}
			for (i = 0; i < target.Length; i++)
			{
				this.target[i].Size(Cards._cw, Cards._ch,0);
			}
			if (Data.ggd.NoMainDeck == 0)
			{
				this.coloda.Size(Cards._cw, Cards._ch, 0);
				if (Data.ggd.dealtowaste > 0)
					this.coloda3.Size(w / this.main2.ChildCount, Cards._ch);
			}
		}
	}
}
