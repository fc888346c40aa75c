namespace fenmevan
{
	using System;
	using Android.Widget;
	using System.Collections.Generic;
	using System.IO;
	using Java.Lang.Reflect;
	using System.Linq;
	using mUtils;
	using Android.Views;
	using Android.Content;

	public class NJBoard:CGameEngine
	{

		public LinearLayout main;
		RowLayout[] five;
		DeckCP[] deck;
		Card T_sr;

		List<Card> tomove;
		List<DeckCP> tomove2;

		List<int[]> list;

		int cardh;
		int cardw;

		int _h;
		int _w;

		public override void OnLayoutChange (View.LayoutChangeEventArgs e)
		{
			Size (e.Right - e.Left, e.Bottom - e.Top);
		}


		#region score
		int[] PScore1=new int[9];
		int[] PScore2=new int[9];

		int[] PScoreC=new int[]{2,4,3,5,5,5,4,5,5};
		string[] PScoreT=new string[]{ Res.ByName("PAIR"),Res.ByName("TWOPAIR"),Res.ByName("THREEOFAKIND"),Res.ByName("STRAIGHT"),Res.ByName("FLUSH"),Res.ByName("FULLHOUSE"),Res.ByName("FOUROFAKIND"),Res.ByName("STRAIGHTFLUSH"),Res.ByName("ROYALFLUSH") };

		int lastPJ;

		string ScorePJ (Cards cc)
		{
		
			string[] rs=new string[cc.Count];
			int r1 = 0;
		
			for (int i = 0;i<cc.Count; i++) {
				rs [i] = cc [i].Range.ToString ();
				r1 += cc [i].Range;
			}

			string s=gsolver.solve (rs);
			if (s.Length > 0) {
				int mul = 1;
				int sc = 0;

				if (s.Contains ("/"))
					mul += 3;
				if (s.Contains ("-"))
					mul += 2;
				if (s.Contains ("*"))
					mul += 1;

				sc = r1 * cc.Count * mul;

				lastPJ = sc;

				s = sc.ToString () + " (" + s + ") = " + gsolver.Current.ToString ();
			}
			return s;
		}

		void PScoreClear()
		{
			for (int i = 0; i < PScore1.Count (); i++) {
				PScore1 [i] = 0;
				PScore2 [i] = 0;
			}
		}

		int FlushAndStraight(HandCombinations hand)
		{
			int sc = 0;
			foreach (Cards c in hand) {
				if (c.Count == 5) {
					if (c.IsSameSuit) {
						if (Royal (c)) {
							sc += 100;
							PScore1 [8]++;
							PScore2 [8] += 100;
						} else if (c.IsRuns) {
							sc += 75;
							PScore1 [7]++;
							PScore2 [7] += 75;
						} else {
							sc += 20;
							PScore1 [4]++;
							PScore2 [4] += 20;
						}
					} else {
						if (c.IsRuns || Royal (c)) {
							sc += 15;
							PScore1 [3]++;
							PScore2 [3] += 15;
						} else {
							
							c.sort = ComparisonType.Range;

							c.Sort ();
							var ss = new List<int> ();
							int cnt = 1;
							int l = c [0].Range;
							for (int i = 1; i < 5; i++) {
								if (c [i].Range == l) {
									cnt++;
								} else {
									l = c [i].Range;
									if (cnt > 1) {
										ss.Add (cnt);
										cnt = 1;
									}
								}
							}
							if (cnt > 1) {
								ss.Add (cnt);
							}
	

							if (ss.Count == 2 && ss.Contains (2) && ss.Contains (3)) {
								sc += 25;
								PScore1 [5]++;
								PScore2 [5] += 25;
							}

						}
					} 
				}
			}
			return sc;
		}

		int FourOfAKind(HandCombinations hand)
		{
			int sc = 0;
			foreach (Cards c in hand) {
				if ((c.Count == 4) && (c.IsSameRange)) {
					sc += 50;
					PScore1 [6]++;
					PScore2 [6] += 50;
				}
			}
			return sc;
		}

		int Pair(HandCombinations hand)
		{
			int sc = 0;

			int k = 0;

			foreach (Cards c in hand) {
				if ((c.Count == 2) && (c.IsSameRange)) {
					k++;
				}
			}

			if (k >= 2) {
				sc += 5;
				PScore1 [1]++;
				PScore2 [1] += 5;
			} else if (k == 1) {
				sc += 2;
				PScore1 [0]++;
				PScore2 [0] += 2;
			}

			return sc;
		}

		int ThreeOfAKind(HandCombinations hand)
		{
			int sc = 0;
			foreach (Cards c in hand) {
				if ((c.Count == 3) && (c.IsSameRange)) {
					sc += 10;
					PScore1 [2]++;
					PScore2 [2] += 10;
				}
			}
			return sc;
		}

		public int scorePoker(Cards hand)
		{
			int sc = 0;
			int s = 0;
			HandCombinations result = new HandCombinations();
			PScoreClear ();	
			result.Set (hand);
			s = FourOfAKind (result);
			if (s == 0) {
				s = FlushAndStraight (result);
			}	
			if (s == 0) {
				s = ThreeOfAKind (result);
			}
			if (s == 0) {
				s = Pair (result);
			}
			sc += s;
			result.Clear ();
			return sc;
		}

		static bool Royal(Cards c)
		{
			return ((c.FirstByRange(Card.RangeA) != null) 
				&& (c.FirstByRange(Card.Range10)!= null) 
				&& (c.FirstByRange(Card.RangeK) != null) 
				&& (c.FirstByRange(Card.RangeQ) != null)	
				&& (c.FirstByRange(Card.RangeJ)!= null));
		}

		string SetTextScore()
		{
			string s = "";
			for (var i = 0; i < PScore1.Count (); i++) {
				if (PScore1 [i] > 0) {
					s += PScoreT [i] + " " + PScore2 [i];
				}
			}
			return s;
		}

		#endregion

		#region special button

		public override void SpecialButton ()
		{
			var cards=gethand ();
			if ((cards.Count>=Data.ggd.dzl)&&(cards.Count<=Data.ggd.dzp)) {
				var s=ScorePJ(cards);
				if (s.Length>0) {
					dm (BoardState.None, s);


					mSound.PlayEffect ("/Sound/Dealing_Cards.mp3");								
					makeundo ();
					Score (lastPJ);

					if (Card.SAnimation) {
						tomove = new List<Card> ();	
						tomove2 = new List<DeckCP> ();

						for (int i = 0; i < cards.Count; i++) {
							tomove.Add (cards [i]);
							tomove2.Add (cards [i].pd as DeckCP);

							Remove (cards [i]);
						}

						dm (BoardState.DealNext);

					} else {
						for (int i = 0; i < cards.Count; i++) {
							Remove (cards [i]);
						}
						chk ();
					}
					return;
				}
			}

			Deselect ();
			Score (-100);
			dm (BoardState.None,  " -100");
			mSound.PlayEffect ("/Sound/Error.mp3");	

		}

		public override bool SpecialButtonState ()
		{
			Data.show = 0;


			Data.spbuttoni = new string[]{ "<" };
			Data.spbuttont = new string[]{ Res.ByName("TAKE") };

			return true;
		}
		#endregion


		public override void Dispose ()
		{

		}

		protected override void StartTimer ()
		{
			if (Data.state == (int)BoardState.None && Data.timer != 0) {
				dm (BoardState.TimerStart);
			}
		}
		public override void TimerProc ()
		{
			Data.time++;
			if (Data.score > 0 && Data.time % 30 == 0) {
				Data.s4et--;
			}
			infoupdate ();
		}

		void Score(int s)
		{
			if (Data.score == 1) {
				Data.s4et += s;
				infoupdate ();
			}
		}

		public override void autofinishStart ()
		{
		}
		#region move cards

		public override void DealNext ()
		{
			if (tomove!=null) {
				if (tomove.Count > 0) {
					T_sr = tomove [0];
					Data.stop = 1;
					fakecardmove (tomove2 [0].sp.getRelativeLeft (canva), tomove2 [0].sp.getRelativeTop (canva), -Data.cw, -Data.ch, 250,  T_sr); 	
					tomove.RemoveAt (0);
					tomove2.RemoveAt (0);

					Card._Handler.PostDelayed (() => {				
						fakecardremove ();
						Data.stop = 0;
						dm (BoardState.DealNext);
					}, 350);
					return;
				} else {
					chk ();
				}
			}
			Data.stop = 0;
		}

		#endregion

		#region setup opeartions

		public override void DealGolf ()
		{

		}

		public override void newgame (bool regenerate=false)
		{

			Data.state = 0;
			if (Data.score == 1)
				Data.s4et = -52;
			Data.time = 0;
			Data.stop = 0;

			Data.User1 = Data.ggd.ca;

			gsolver.SetNeed (Data.ggd.bonus);

			undo.Clear ();

			dm (BoardState.Undo);

			StopTimer ();
			if (!regenerate)
				mSound.PlayEffect ("/Sound/Shuffle_Cards.mp3");	

			Setup ();

			var dcg=new CColGen ();

			if (Data.ggd.cards != null) {
				dcg.ranges = Data.ggd.cards;
			}
			dcg.Decs = 2;
			dcg.Back = false;
			dcg.suits = Data.ggd.suits;
			dcg.Generate (regenerate);

			int k = 0;

			for (int i = 0; i < Data.User2; i++) {
				foreach (var t in list[i]) {
					for (int j = 0; j < t; j++) {
						deck [k].Add (dcg.Get ());	
					}
					k++;
				}
			}

			setbaseimages (true);

			infoupdate ();

			dm (BoardState.UnProgress);
			freecards ();
		}

		#endregion

		#region private methods
		DeckCP DeckFromCard(Card c)
		{
			for (int i = 0; i < deck.Length; i++) {
				if (deck [i].Contains (c)) {
					return deck [i];
				}
			}
			return null;
		}

		Cards gethand()
		{
			Cards c = new Cards ();
			for (int i = 0; i < deck.Length; i++) {
				if (deck [i].Count>0) {
					var k = deck [i].FirstSelected ();
					if (k != null) {
						c.Add (k);
					}
				}
			}
			return c;
		}

		Cards freecards()
		{
			Cards r = new Cards ();
			for (int i = 0; i< deck.Length;i++) {
				if (deck [i].Count > 0) {
					var c = deck [i] [0];
					if (IsFree (c)) {
						r.Add (c);
						c.Gray = false;
					} else {
						c.Gray = true;
					}
				}
			}
			return r;
		}

		int chkend ()
		{
			int empty = 1;
			for (int i = 0; i < deck.Length; i++) {
				if (deck [i].Count > 0) {
					empty = 0;
					break;
				}
			}

			if (empty == 1) {
				if (Data.s4et >= 0) {
					return 1;
				} else {
					return -1;
				}
			} else {
				var cc = freecards ();
				if (cc.Count <= Data.ggd.dzp && cc.Count >= Data.ggd.dzl) {
					if (ScorePJ (cc).Length > 0) {
						return 0;
					}else{
						return -1;
					}
				}
			}

			return 0;
		}


		bool Select (Card c)
		{
			if (c.Back) {
				return false;
			}
			if (Data.time == 0) {
				StartTimer ();														
			}


			if (DeckFromCard (c) == null) {
				return false;
			}
			c.Select ();
			return true;
		}

		void Deselect ()
		{
			
			for (int i = 0; i< deck.Length; i++) {
				
				deck [i].DeselectAll ();
			}

		}

		#region undo related
		public override bool SaveStateToStream (Stream stream, bool isundo)
		{
			if (Data.state != (int)BoardState.None) {
				return false;
			}

			Data.ToStream (stream);

			for (int i = 0; i < Data.User4; i++) {
				var seek = new byte[] {211, 211, 211,(byte)i};
				deck [i].SaveToStream (seek, stream);
			}

			if (!isundo) {
				undo.Save ();
			}

			return true;
		}

		public override bool LoadState (byte[] array , bool isundo=false)
		{
			if (Data.FromBytes (array)) {

				Setup ();
				setbaseimages ();		

				gsolver.SetNeed (Data.ggd.bonus);

				for (int i = 0; i < Data.User4; i++) {

					var seek = new byte[] {211, 211, 211,(byte)i};
					deck [i].clear ();
					deck [i].FromBytes (seek, array);
				}

				if (!isundo) {
					undo.Load ();
				}
				dm (BoardState.Undo);
				infoupdate ();
				resize ();

				StartTimer ();
				Data.stop = 0;
				return true;
			}
			return false;
		}

		#endregion


		void setbaseimages (bool empty=false)
		{					
			
		}

		#endregion

		#region api calls

		public override void Update ()
		{
			if (deck != null) {
				for (int i = 0; i < deck.Length; i++) {					
						deck [i].Update ();					
				}	
			}
		}

		#endregion

		#region handles

		public NJBoard (RelativeLayout cnv) : base (cnv)
		{


			main=new LinearLayout (Card._Activity);
			main.Orientation = Android.Widget.Orientation.Vertical;
			(canva as ViewGroup).AddView (main);

			Stat.Load ();
		}

		void Setup()
		{
			list = new List<int[]> ();

			(main as ViewGroup).RemoveAllViews ();



			switch (Data.User1) {
			case 0:
				{
					list.Add(new int[]{2,2,2,2,2,2,2,2,2,2});
					list.Add(new int[]{2,4,4,4,4,2});
					list.Add(new int[]{2, 2, 4, 4, 4, 4, 2,2});
					list.Add(new int[]{2,4,4,4,4,2});
					list.Add(new int[]{2,2,2,2,2,2,2,2,2,2});
				}
				break;
			case 1:
				{
					list.Add(new int[]{2, 2, 2,0, 2, 2, 2 });
					list.Add(new int[]{2, 2,2,2, 2, 2, 2});
					list.Add(new int[]{2, 2, 2,0, 2, 2, 2});
					list.Add(new int[]{0, 2, 0,0, 0, 2, 0});
					list.Add(new int[]{2, 2, 2,0, 2, 2, 2});
					list.Add(new int[]{2, 2,2,2, 2, 2, 2});
					list.Add(new int[]{2, 2, 2,0, 2, 2, 2});
				}
				break;


			}

			int i;

			Data.User2 = list.Count;

			Data.User3 = 0;
			Data.User4 = 0;

			for (int k = 0; k < Data.User2; k++) {				
				Data.User4 += list [k].Length;
				if (Data.User3 < list [k].Length) {
					Data.User3 = list [k].Length; 
				}
			}

			five = new RowLayout[Data.User2];
			deck = new DeckCP[Data.User4];


			for (i = 0; i < Data.User4; i++) {
				deck [i] = new DeckCP ();
				deck [i].Type = DeckType.Tableau;
				deck [i].Active = true;
				deck [i].Back = false;

				deck [i].Num = i;

				deck [i].cHandler += my_cHandler;

			}

			i = 0;

			for (int k = 0; k < Data.User2; k++) {
				five [k] = new RowLayout (Card._Activity);
				(main as ViewGroup).AddView (five [k]);

				for (int j = 0; j < list[k].Length; j++) {				
					five [k].AddView (deck [i].sp);
					i++;
				}
			}
			resize ();
		}


		void sw_PointerPressed (object sender)
		{
			var deck = sender as DeckCP;
			if (deck != null) {
				if (deck.Count > 0) {
					
					bool canmove = false;

					var panel = deck.sp.Parent as RowLayout;
					var cc = panel.ChildCount;
					var index = panel.IndexOfChild (deck.sp);

					if (index == 0 || index == (cc - 1)) {
						canmove = true;
					} else {
						var prev = (panel.GetChildAt (index - 1) as DeckURelativeLayout).mTag as DeckCP;
						var next = (panel.GetChildAt (index + 1) as DeckURelativeLayout).mTag as DeckCP;

						if (next.Count < deck.Count || prev.Count < deck.Count) {
							canmove = true;
						}
					}

					if (canmove) {
						dm (BoardState.None, "{0}", deck.Count);
					} else {					
						dm (BoardState.None, "{0} {1}", deck.Count,Res.ByName("LOCKED"));
					}
				}
			}
		}

		void makeundo ()
		{
			MemoryStream stream = new MemoryStream ();
			SaveStateToStream (stream, true);
			undo.Add (new UndoItem (stream));
			dm (BoardState.Undo);
		}
		static bool IsFree (Card c)
		{
			var deck = c.pd as DeckCP;

			var panel = deck.sp.Parent as RowLayout;
			var cc = panel.ChildCount;
			var index = panel.IndexOfChild (deck.sp);

			if (index == 0 || index == (cc - 1)) {
				return true;
			} else {
				var prev=(panel.GetChildAt (index-1) as DeckURelativeLayout).mTag as DeckCP;
				var next=(panel.GetChildAt (index+1) as DeckURelativeLayout).mTag as DeckCP;

				if (next.Count < deck.Count || prev.Count < deck.Count) {
					return true;
				}
			}

			return false;
		}

		static void Remove (Card c)
		{
			var deck = c.pd as DeckCP;

			deck.Remove (c);
		}

		void my_cHandler (object sender, DeckArgs e)
		{

			if (Data.stop==1||Data.state!=(int)BoardState.None) {
				return;
			}

			switch (e.Action) {
			case CardAction.LongTap:
				{
					dm (BoardState.ClearMsg);
					sw_PointerPressed (sender);
				}
				break;
			case CardAction.Tap:
				{

					if (e.Card.IsSelected) {
						e.Card.Deselect ();
					} else {

						if (IsFree (e.Card)) {
							if (gethand ().Count < 5) {
								Select (e.Card);
							}
						}
					}
					chk ();
				}
				break;

			case CardAction.None:
				{
					if (e.Card != null) {
						Deselect ();
					}
				}
				break;
			case CardAction.Drop:
				{
					Deselect ();				
				}
				break;
			}
		}


		void chk ()
		{
			var res = chkend ();
			if (res == 1) { 
				dm (BoardState.Win);
			} else if (res == -1) {
				dm (BoardState.None, Res.ByName ("YOULOST"));
			}
		}

		#endregion

		#region public methods

		public  override bool ForMove (Card c)
		{
			return false;
		}

		public void Size(int w, int h)
		{
			if (w == 0)
				return;
			
			_h = h;
			_w = w;
			resize ();
		}
		void resize()
		{

			int i;

			if (_w == 0 || Data.User2<=0||Data.User3<=0)
				return;

			cardh = _h / Data.User2;


			while (cardh * Data.User2 >= _h) {
				cardh--;
			}
			cardw = Card.swfromh (cardh);

			while ((cardw+2) * Data.User3 >= _w) {
				cardw--;
			}

			cardh = Card.shfromw (cardw);

			(main as ViewGroup).SetWH (_w, _h);
			(main as ViewGroup).SetXY (0, _h / 2 - cardh * Data.User2 / 2);


			for (i = 0; i < Data.User2; i++) {
				(five [i] as ViewGroup).SetWH (_w, cardh);
			}
			cardh -= 2;

			cardw = Card.swfromh (cardh);
			Cards._ch = cardh;
			Cards._cw = Card.swfromh(Cards._ch);

			Data.cw = Cards._cw;
			Data.ch = Cards._ch;

			ChkCardSize ();

			for (i = 0; i < deck.Length; i++) {
				deck [i].Size (cardw, cardh, 0);

			}
			freecards ();
		}

		#endregion

	}



}
