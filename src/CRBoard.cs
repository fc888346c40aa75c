using System;
using Android.Widget;
using System.Linq;
using Android.Views;
using mUtils;
using System.Collections.Generic;
using System.IO;

namespace fenmevan
{
	public class CRBoard : CGameEngine
	{
		LinearLayout m_panel;
		DominoDeckW work;
		DominoDeckW deck;

		Domino T_sr;
		List<Domino> tomove;
		List<View> tomovebase;

		public CRBoard(RelativeLayout cc) : base(cc)
		{
			m_panel = new LinearLayout (Card._Activity);
			canva.AddView (m_panel);
			mUtils.Stat.Load ();
		}

		public override void OnLayoutChange (View.LayoutChangeEventArgs e)
		{
			Size (e.Right - e.Left, e.Bottom - e.Top);

		}
		public override void Dispose ()
		{
		}

		void makeundo()
		{
			MemoryStream ms = new MemoryStream ();
			SaveStateToStream (ms, true);
			undo.Add (new UndoItem (ms));
			dm (BoardState.Undo);

		}

		public override void autofinishStart()
		{
		}

		void Score(int s)
		{
			Data.s4et += s;
			infoupdate ();
		}


		public override void TimerProc()
		{
			Data.time++;
			if (Data.score == 1 && (Data.time % 60) == 0) {
				Data.s4et -= 20;
			}	
			infoupdate();
		}

		static int HasSame(Domino c1, Domino c2) {
			if (c1.BOTTOM == c2.BOTTOM)
				return c1.BOTTOM;
			if (c1.TOP == c2.TOP)
				return c1.TOP;
			if (c1.TOP == c2.BOTTOM)
				return c1.TOP;
			if (c2.TOP == c1.BOTTOM)
				return c2.TOP;
			return -1;
		}

		static bool HasSame(Domino c1, Domino c2, Domino c3) {
			int m = HasSame (c1, c2);
			return (m == HasSame (c2, c3) && m != -1);
		}

		public override void SpecialButton()
		{
			Dominos selected = work.Selected ();
			if (selected.Count > 0) {
				selected.sort = DominoComparisonType.Pos;
				selected.Sort ();
				if (selected.Count == 1) {
					if ((selected [0].posY > 0) && (selected [0].posY < work.Count - 1)) {
						if (HasSame (work [selected [0].posY - 1], work [selected [0].posY + 1]) != -1) {
							makeundo ();
							tomove = new List<Domino> ();
							tomovebase = new List<View>();
							tomove.Add (selected [0]);
							tomovebase.Add (selected [0]);
							Deselect ();
							Score (10);
							DealNext ();
							return;
						}
					}
				} else if (selected.Count == 3) {
					if (selected [0].posY + 1 == selected [1].posY && selected [1].posY + 1 == selected [2].posY) {
						if (HasSame (selected [0], selected [1], selected [2])) {
							makeundo ();
							tomove = new List<Domino> ();
							tomovebase = new List<View>();
							tomove.Add (selected [0]);
							tomovebase.Add (selected [0]);
							tomove.Add (selected [1]);
							tomovebase.Add (selected [1]);
							tomove.Add (selected [2]);
							tomovebase.Add (selected [2]);
							Score (30);
							Deselect ();
							DealNext ();
							return;
						}
					}
				}
			}
			Deselect ();
			chk ();
		}

		public override bool SpecialButtonState()
		{
			Data.show = 0;

			Data.spbuttoni = new string[]{ "|" };
			Data.spbuttont = new string[]{ mUtils.Res.ByName ("REMOVE") };

			return true;
		}

		public override bool ForMove(Domino c)
		{
			return false;
		}

		public override bool SaveStateToStream(Stream stream, bool isundo)
		{
			if (Data.state != 0)
				return false;
			Data.ToStream (stream);
			byte[] row = new byte[4]{ 211, 211, 211, 0 };
			deck.SaveToStream (row, stream);
			row = new byte[4]{ 211, 211, 211, 1 };
			work.SaveToStream (row, stream);
			if (!isundo)
				undo.Save ();

			return true;
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			if (array == null)
				return false;
			if (Data.FromBytes(array)) {
				makecolumns ();
				byte[] row = new byte[4]{ 211, 211, 211, 0 };
				deck.clear (false);
				deck.FromBytes (row, array);
				row = new byte[4]{ 211, 211, 211, 1 };
				work.clear (false);
				work.FromBytes (row, array);
				if (!isundo)
					undo.Load ();
				dm (BoardState.Undo);
				StartTimer ();
				resize ();
				return true;
			}
			return false;
		}

		void chk()
		{
			if (chkend ()) {
				Data.stop = 0;
				undo.Clear ();
				dm (BoardState.Win);
			}
		}

		bool chkend()
		{
			if (work.Count == 0 && deck.Count == 0)
			{
				return true;
			}
			return false;
		}

		public override void newgame(bool restart = false)
		{
			
			DColGen dcg = new DColGen ();
			Data.reset = 0;
			Data.bonus = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.bonus = 0;
			Data.User1 = 0;
			Data.s4et = 0;
			Data.setggd();

			undo.Clear ();
			dm (BoardState.Undo);
			StopTimer ();
			mUtils.mSound.PlayEffect ("/DSound/Shuffle.mp3");

			dcg.Decs = Data.ggd.numdeck + 1;
			dcg.Generate (restart);
			makecolumns ();
			for(int i=0; i < 3; i++)
			{
				Domino d = dcg.Get ();
				d.Back = false;
				work.Add (d);
			}
			while(dcg.Count > 0)
			{
				Domino d = dcg.Get ();
				d.Back = true;
				deck.Add (d);
			}
			resize ();
			infoupdate ();
			dm (BoardState.UnProgress);
		}

		void Deselect()
		{
			work.Deselect ();
		}

		void makecolumns()
		{
			m_panel.RemoveAllViews ();
			if (work != null){
				work.cHandler -= my_cHandler;
				work.clear (true);
			}
			work = new DominoDeckW (); 

			if (deck != null){
				deck.cHandler -= my_cHandler;
				deck.clear (true);
			}

			deck = new DominoDeckW (); 
			deck.Active = true;
			m_panel.AddView (deck.cnv);
			deck.cHandler += my_cHandler;
			work.Active = true;
			work.cnv.CenterHorizontal = false;
			m_panel.AddView (work.cnv);
			work.cHandler += my_cHandler;
		}

		void my_cHandler(object sender, DominosArgs e)
		{
			if (Data.stop > 0)
				return;
			if (Data.state != 0)
				return;
			if (Data.time == 0)
				StartTimer ();

			switch (e.Action)
			{
			case DominoAction.Tap:
		
				if (e.Card.Back == true)
				{
					if (deck.Contains(e.Card))
					{
						mSound.PlayEffect ("/DSound/Move.mp3");
						makeundo ();
						Deselect ();
						e.Card.Back = false;
						deck.Remove (e.Card, false);
						work.Add (e.Card);
						Score (-2);
						return;
					}

				}
				else
				{
					if (e.Card.IsSelected == true)
						e.Card.Deselect ();
					else
					{
						e.Card.Select ();
					}
				}
				return;
			case DominoAction.DTap:
				if (e.Card.Back == false)
				{
					if (work.Contains(e.Card))
					{
						Deselect ();
						e.Card.Select ();
						SpecialButton ();
						return;
					}
				}
				break;
			}

		}


		public override void DealNext()
		{
			if (tomove != null) {
				if (tomove.Count > 0) {
					mSound.PlayEffect ("/DSound/removepair.mp3");
					T_sr = tomove [0];
					Data.stop = 1;
					if (Card.SAnimation)
					{
						fakedominomove(tomovebase[0].getRelativeLeft(canva),tomovebase[0].getRelativeTop(canva), -Cards._cw, -Cards._ch, 250, T_sr);
					}
					if (work.Contains (tomove [0]))
						work.Remove (tomove[0], false);
					tomove.RemoveAt (0);
					tomovebase.RemoveAt (0);
					if (Card.SAnimation)
					{
						Card._Handler.PostDelayed(()=>
							{
								T_sr.Hidden = false;
								fakedominoremove();
								dm(BoardState.DealNext);
							}
							,350);
					}
					else
						dm(BoardState.DealGolf);

				} else {
					Data.stop = 0;
					chk ();
				}
			} else {
				Data.stop = 0;
				chk();
			}
		}

		public override void DealGolf()
		{
			dm(BoardState.DealNext);
		}

		public override void Update()
		{
			deck.Update ();
			work.Update ();
			resize();
		}

		int panelWidth=0, panelHeight=0;

		public void Size(int w, int h)
		{
			panelWidth = w;
			panelHeight = h;
			resize ();
		}

		public void resize()
		{
			if (panelWidth == 0)
				return;
			if(deck == null || work == null)
				return;

			int W, H;

			if (panelWidth >= panelHeight) {
				m_panel.Orientation = Orientation.Horizontal;
				W = this.panelWidth / 2;
				H = panelHeight;
			} else {
				m_panel.Orientation = Orientation.Vertical;
				W = panelWidth;
				H = panelHeight / 2;
			}

			if (W < 7)
				return;
			int s_width = W / 7;
			int s_height = Domino.hw(s_width);
			while (Domino.wh (s_height - 1) > 0 && (s_height + 4) * ((28 / (W / s_width)) + 1) >= H) {
				s_height--;
				s_width = Domino.wh (s_height);
			}
			Dominos._ch = s_height;
			Dominos._cw = s_width;
			m_panel.SetWH (panelWidth, panelHeight);
			deck.Size (W, H);
			work.Size (W, H);
		}
	}
}
