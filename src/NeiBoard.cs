namespace fenmevan
{
	using System;
	using Android.Widget;
	using System.IO;
	using Java.Lang.Reflect;
	using Android.Views;
	using mUtils;
	using System.Linq;

	public class NeiBoard:CGameEngine
	{
		int NumRows=7;
		RowLayout main;
		DominoDeckMT[] desk;
		int mainWidth;
		int mainHeight;
		int BackRow=5;

		public NeiBoard(RelativeLayout cnv) : base (cnv)
		{

			main=new RowLayout (Card._Activity);
			main.horizontalSpacing=0;
			main.verticalSpacing=0;
			(canva as ViewGroup).AddView (main);

			Stat.Load ();
		}

		public override void Dispose ()
		{

		}

		public override void OnLayoutChange (View.LayoutChangeEventArgs e)
		{
			Size (e.Right - e.Left, e.Bottom - e.Top);
		}


		#region setup opeartions

		void makeundo ()
		{
			MemoryStream stream = new MemoryStream ();
			SaveStateToStream (stream, true);
			undo.Add (new UndoItem (stream));
			dm (BoardState.Undo);
		}

		#endregion

		public override void autofinishStart ()
		{
		}

		void Score(int s)
		{
			Data.s4et+=s;
			infoupdate ();
		}

		public override void TimerProc ()
		{

			Data.time++;
			if (Data.score == 1 && Data.time % 2 == 0) {
				if (Data.s4et - 20 >= 0)
					Data.s4et -= 20;
			}

			infoupdate ();
		}


		#region api calls

		public  override bool ForMove (Domino c)
		{
			return false;
		}


		public override bool SaveStateToStream (Stream stream, bool isundo)
		{
			if (Data.state != (int)BoardState.None) {
				return false;
			}

			Data.ToStream (stream);

			for (int i = 0; i < NumRows; i++) {
				var seek = new byte[] { 211, 211, 211,(byte)i };
				desk [i].SaveToStream (seek, stream);
			}

			if (!isundo) {
				undo.Save ();
			}

			return true;
		}


		public override bool LoadState (byte[] array, bool isundo=false)
		{
			if (array == null) {
				return false;
			}

			if (Data.FromBytes (array)) {

				makecolumns ();

				for (int i = 0; i < NumRows; i++) {

					var seek = new byte[] {211, 211, 211,(byte)i};

					desk [i].clear ();
					desk [i].FromBytes (seek, array);
				}

				if (!isundo) {
					undo.Load ();
				}

				dm (BoardState.Undo);
				StartTimer ();
				resize ();
				return true;
			}

			return false;
		}

		#endregion

		#region private methods

		void chk ()
		{
			if (chkend ()) {
				Data.stop = 0;
				undo.Clear ();
				dm (BoardState.Win);
			}
		}

		bool chkend ()
		{
			return rest (0, NumRows - 1) == 0;
		}

		public override void newgame (bool restart=false)
		{
			DColGen dcg = new DColGen ();

			Data.reset = 0;

			Data.bonus = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.bonus = 0;
			Data.User1 = 0;
			Data.s4et = 0;

			Data.setggd ();

			undo.Clear ();
			dm (BoardState.Undo);

			StopTimer ();
			mSound.PlayEffect ("/DSound/Shuffle.mp3");	


			dcg.Decs = Data.ggd.numdeck+1;
			dcg.Generate (restart);
			makecolumns ();
			int col = 0;
			int row = 0;

			while (dcg.Count > 6) {
				Domino c = dcg.Get ();
				desk [row].Add (c);
				col++;
				if (col >= 7) {
					col = 0;
					row++;
				}
			}
			row+=2;
			col = 0;

			while (dcg.Count > 0) {
				Domino c = dcg.Get ();
				desk [row].Add (c);
				col++;
				if (col >= 3) {
					col = 0;
					row++;
				}
			}


			resize ();

			infoupdate ();
					
			dm (BoardState.UnProgress);

		}


		Domino Selected ()
		{
			Domino c = null;
			for (int i = 0; i < NumRows; i++) {
				if ((c = desk [i].FirstSelected ()) != null) {
					break;
				}
			}
			return c;
		}

		void Deselect ()
		{				
			for (int i = 0; i < NumRows; i++) {
				desk [i].Deselect ();
			}
		}	

		void makecolumns ()
		{
			int i = 0;

			NumRows = 7;
			main.RemoveAllViews ();

			if (desk != null) {
				for (i = 0; i < desk.Count (); i++) {
					if (desk [i] != null) {
						desk [i].cHandler -= my_cHandler;
						desk [i].clear (true);
					}
				}
			}
			desk = new DominoDeckMT[NumRows];

			for (i = 0; i < NumRows+1; i++) {
				for (i = 0; i < NumRows; i++) {
					desk [i] = new DominoDeckMT ();
					desk [i].Active = true;
					desk [i].sp.CenterHorizontal = false;
					main.AddView (desk [i].sp);
					desk [i].cHandler += my_cHandler;

					desk [i].RowPos = i;

					if (i < BackRow) {
						desk [i].Back = true;
					}
				}
			}
		}

		static bool IsNei(Domino c1, Domino c2)
		{
			var d1=c1.pd as DominoDeckMT;
			var d2 = c2.pd as DominoDeckMT;

			int row1 = d1.RowPos;
			int row2 = d2.RowPos;

			int col1 = c1.posY;
			int col2 = c2.posY;

			if (Math.Abs (row1 - row2) > 1)
				return false;

			if (Math.Abs (col1 - col2) > 1)
				return false;

			return true;
		}

		static bool HasSame(Domino c1,Domino c2)
		{
			return c1.BOTTOM==c2.BOTTOM||
				c1.TOP==c2.TOP||
				c1.BOTTOM==c2.TOP||
				c1.TOP==c2.BOTTOM;
		}

		int rest(int from,int to)
		{
			int res = 0;
			for (int i = from; i <= to; i++) {
				for (int k = 0; k < desk [i].Count; k++) {
					Domino c = desk [i] [k];

					if (c.BOTTOM != Domino.HiddenRange)
						res++;
				}
			}
			return res;
		}

		Dominos Collapse(int from,int to)
		{
			Dominos col = new Dominos ();

			for (int i = from; i <= to; i++) {
				for (int k = 0; k < desk [i].Count; k++) {
					Domino c = desk [i] [k];

					if (c.BOTTOM != Domino.HiddenRange)
						col.Add (c);
					
				}			
				desk [i].clear ();
			}
			return col;
		}

		void Add()
		{
			int c=0;
			int r=NumRows - 2;
			var col=Collapse (NumRows - 2, NumRows - 1);

			int need = 6 - col.Count;

			if (need > 0) {
				mSound.PlayEffect ("/DSound/SmallShuffle.mp3");

				Dominos _col = Collapse (0, NumRows - 3);

				for (; need > 0 && _col.Count > 0; need--) {
					Domino c1 = _col [0];
					_col.Remove (c1);
					col.Add (c1);
				}

				c = 0;
				r = 0;
				while (_col.Count > 0) {
					Domino c1 = _col [0];
					_col.Remove (c1);
					desk [r].Add (c1);
					c++;
					if (c >= 7) {
						c = 0;
						r++;
					}
				}
			}


			Data.User1 = 0;

			c = 0;
			r = NumRows - 2;
			while (col.Count > 0) {
				Domino c1 = col [0];
				col.Remove (c1);
				desk [r].Add (c1);
				c++;
				if (c >= 3) {
					c = 0;
					r++;
				}
			}
		}
		#endregion

		#region handles

		void my_cHandler(object sender, DominosArgs e)
		{

			if (Data.stop>0) {
				return;
			}

			if (Data.state!=(int)BoardState.None) {
				return;
			}

			if (Data.time == 0) {
				StartTimer ();
			}
			switch (e.Action) {
			case DominoAction.Tap:
				{


					if (e.Card.Back) {
						Add ();
					} else {

						var selected = Selected ();

							if (selected == null) {
								if (e.Card.BOTTOM != Domino.HiddenRange) {
									e.Card.Select ();
								} else {
									mSound.PlayEffect ("/DSound/removepair.mp3");
									if (rest (0, NumRows - 3) == 0) {
										Add ();
									}
								}
							} else {

								if (selected.Equals (e.Card)) {
									mSound.PlayEffect ("/DSound/removepair.mp3");
									Deselect ();
								} else {
									if (IsNei (e.Card, selected)) {
										if (HasSame (e.Card, selected)) {
											makeundo ();

											Data.User1++;

											Score (50 * Data.User1);

											mSound.PlayEffect ("/DSound/Move.mp3");	


											Deselect ();
											e.Card.set (Domino.HiddenRange, Domino.HiddenRange);
											selected.set (Domino.HiddenRange, Domino.HiddenRange);

										}
									}
								}
							}

					}	

				}

				break;
			case DominoAction.DTap:
				{


				}

				break;
			}
			chk ();
		}
		#endregion
		#region public methods

		public override void DealNext ()
		{
		}


		public override void DealGolf ()
		{
		}

		public void Size(int w, int h)
		{
			mainWidth = w;
			mainHeight = h;

			resize ();
		}

		public override void Update ()
		{
			if (desk != null) {
				for (int i=0; i<desk.Count(); i++) {
					desk [i].Update ();
				}
			}

			resize ();
		}

		public void resize()
		{

			if (mainWidth == 0 || Data.ggd.ca<=0)
				return;

			int num = Data.ggd.ca;

			int width = mainWidth / num - 1;

			int height = (int)(width * 1.2 + 2);
			int T = 0;
			int L = 0;

			for (int f = 0; f < 2; f++) {		

				if (mainHeight >= mainWidth) {

					while ((width + 2) * num >= mainWidth) {
						width--;
						height = Domino.hw (width);
					}
					while ((height + 4) * NumRows >= mainHeight) {
						height--;
						width = Domino.wh (height);
					}
				} else {

					while ((height + 4) * NumRows >= mainHeight) {
						height--;
						width = Domino.wh (height);
					}
					while ((width + 2)* num >= mainWidth) {
						width--;
						height = Domino.hw (width);
					}
				}
			}
			T = (mainHeight - (height+4) * NumRows) / 2;
			L = (mainWidth - (width + 2) * num) / 2; 
			Dominos._cw = width;
			Dominos._ch = height;

			main.SetWH (mainWidth-L*2 , mainHeight-T);
			main.SetXY (L, T);

			for (int i = 0; i < NumRows; i++) {
				desk [i].Size ((width+2)*num,height-1);
			}
		}

		#endregion


	}
}
