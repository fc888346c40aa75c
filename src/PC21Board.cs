using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using mUtils;
using System.IO;
using Android.OS;

namespace fenmevan
{
	public class PC21Board : CGameEngine
	{
		public RowLayout main;
		public TextView TextScore;
		public TextView[] rtb;
		public TextView[] ctb;
		DeckMT[] deck;
		Deck[] target;
		Deck coloda;
		brView br;
		bool allow;
		Card T_sr;
		Card T_cd;
		Deck T_sd2;
		Deck T_td;
		List<int> numdecks;
		List<Card> m_cards;
		int panelWidth;
		int panelHeight;
		public PC21Board (RelativeLayout cnc) : base (cnc)
		{
			main = new RowLayout (Card._Activity);
			main.AllowBr = true;
			br = new brView (Card._Activity);
			TextScore = new TextView (Card._Activity);
			TextScore.SetTextSize (ComplexUnitType.Sp, 14f);
			TextScore.TextAlignment = TextAlignment.Gravity;
			TextScore.Gravity = GravityFlags.Center;
			Card.DisableMode = 1;
			canva.AddView (main);
			canva.AddView (TextScore);
			mUtils.Stat.Load ();
		}
		public override void OnLayoutChange (View.LayoutChangeEventArgs e)
		{
			size (e.Right - e.Left, e.Bottom - e.Top);
		}
		public override void Dispose ()
		{
		}
		public override void TimerProc ()
		{
			Data.time++;
			infoupdate ();
		}
		int[] Score1 = new int[8];
		int[] Score2 = new int[8];
		string[] ScoreT = new string[] {
			Res.ByName ("CSDPR"),
			Res.ByName ("CSPR"),
			Res.ByName ("CSP"),
			Res.ByName ("CSR"),
			Res.ByName ("CSF"),
			Res.ByName ("CSSN"),
			Res.ByName ("CSN"),
			Res.ByName ("CS15")
		};
		void ScoreClear ()
		{
			for (int i = 0; i < Score1.Count(); i++) {
				Score1 [i] = 0;
				Score2 [i] = 0;
			}
		}
		int PairsRoyal (Cards hand)
		{
			int[] t = new int[14];
			int v = 0;
			int n = hand.Count;
			for (int i = 0; i < n; i++) {
				t [hand [i].Range]++;
			}
			foreach (int k in t) {
				if (k == 4) {
					v += 12;
					Score1 [0]++;
					Score2 [0] += 12;
				} else if (k == 3) {
					v += 6;
					Score1 [1]++;
					Score2 [1] += 6;
				}
			}
			return v;
		}
		int Pairs (HandCombinations hand)
		{
			int n = 0;
			int[] t = new int[14];
			foreach (Cards cc in hand) {
				if (cc.Count == 2 && cc [0].Range == cc [1].Range) {
					t [cc [0].Range]++;
				}
			}
			foreach (Cards cc in hand) {
				if (cc.Count == 2 && cc [0].Range == cc [1].Range && t [cc [0].Range] == 1) {
					n++;
					Score1 [2]++;
					Score2 [2] += 2;
				}
			}
			return n * 2;
		}
		int Runs (HandCombinations hand)
		{
			int r = 0;
			int m = 0;
			int n = 0;
			foreach (Cards cc in hand) {
				if (cc.Count >= 3) {
					if (cc.IsRuns) {
						if (m < cc.Count) {
							m = cc.Count;
							n = 1;
						} else if (m == cc.Count) {
							n++;
						}
					}
				}
			}
			if (m > 0) {
				r += m * n;
				Score1 [3] += n;
				Score2 [3] += m * n;
			}
			return r;
		}
		int Flush (HandCombinations hand)
		{
			int f = 0;
			int m = 0;
			foreach (Cards cc in hand) {
				if (cc.Count >= 4 && cc.IsSameSuit) {
					if (m < cc.Count) {
						m = cc.Count;
					}
				}
			}
			if (m > 0) {
				f += m;
				Score1 [4]++;
				Score2 [4] += m;
			}
			return f;
		}
		int Fifteens (HandCombinations hand)
		{
			int v = 0;
			foreach (Cards cc in hand) {
				if (cc.Sum (10) == 15) {
					v += 2;
					Score1 [7]++;
					Score2 [7] += 2;
				}
			}
			return v;      
		}
		int dscore;
		int scoreCribbedg ()
		{
			int s = 0;
			if (target == null) {
				return 0;
			}
			if (target [0].Count == 0) {
				return 0;
			}
			ScoreClear ();
			for (int z = 0; z < Data.ggd.ca; z++) {
				Cards hand = new Cards ();
				dscore = 0;
				for (int i = 0; i < deck [z].Count; i++) {
					if (deck [z] [i].Range != Data.ggd.draw) {
						hand.Add (deck [z] [i]);
					}
				}
				if (hand.Get (target [0] [0].Suit, Card.RangeJ) != null) {
					dscore++;
					Score1 [6] += 1;
					Score2 [6] += 1;
				}
				hand.Add (target [0] [0]);
				HandCombinations handc = new HandCombinations ();
				handc.Set (hand);
				dscore += PairsRoyal (hand);
				dscore += Pairs (handc);
				dscore += Fifteens (handc);
				dscore += Runs (handc);
				dscore += Flush (handc);
				if (target [0] [0].Range == Card.RangeJ) {
					dscore += 2;
					Score1 [5] += 1;
					Score2 [5] += 2;
				}
				rtb [z].Text = dscore.ToString ();
				s += dscore;
			}
			for (int z = 0; z < Data.ggd.basecard; z++) {
				Cards hand = new Cards ();
				dscore = 0;
				for (int i = 0; i < Data.ggd.ca; i++) {
					if (deck [i] [z].Range != Data.ggd.draw) {
						hand.Add (deck [i] [z]);
					}
				}
				if (hand.Get (target [0] [0].Suit, Card.RangeJ) != null) {
					dscore++;
					Score1 [6] += 1;
					Score2 [6] += 1;
				}
				hand.Add (target [0] [0]);
				HandCombinations handc = new HandCombinations ();
				handc.Set (hand);
				dscore += PairsRoyal (hand);
				dscore += Pairs (handc);
				dscore += Fifteens (handc);
				dscore += Runs (handc);
				dscore += Flush (handc);
				if (target [0] [0].Range == Card.RangeJ) {
					dscore += 2;
					Score1 [5] += 1;
					Score2 [5] += 2;
				}
				ctb [z].Text = dscore.ToString ();
				s += dscore;
			}
			return s;
		}
		static bool Royal (Cards c)
		{
			return c.FirstByRange (Card.RangeA) != null
			&& c.FirstByRange (Card.Range10) != null
			&& c.FirstByRange (Card.RangeK) != null
			&& c.FirstByRange (Card.RangeQ) != null
			&& c.FirstByRange (Card.RangeJ)
		!= null;        
		}
		string[] GBPScoreT = new string[] {
			Res.ByName ("PAIR"),
			Res.ByName ("TWOPAIR"),
			Res.ByName ("THREEOFAKIND"),
			Res.ByName ("STRAIGHT"),
			Res.ByName ("FLUSH"),
			Res.ByName ("FULLHOUSE"),
			Res.ByName ("FOUROFAKIND"),
			Res.ByName ("STRAIGHTFLUSH"),
			Res.ByName ("ROYALFLUSH"),
		};
		int[] GBPScore1 = new int[9];
		int[] GBPScore2 = new int[9];

		void GBPScoreClear ()
		{
			for (int i = 0; i < GBPScore1.Count (); i++) {
				GBPScore1 [i] = 0;
				GBPScore2 [i] = 0;
			}
		}

		int GBFlushAndStraight (HandCombinations hand)
		{
			int v = 0;
			foreach (Cards c in hand) {
				if (c.Count == 5) {
					if (c.IsSameSuit) {
						if (Royal (c)) {
							v += 30;
							GBPScore1 [8]++;
							GBPScore2 [8] += 30;
						} else if (c.IsRuns) {
							v += 30;
							GBPScore1 [7]++;
							GBPScore2 [7] += 30;
						} else {
							v += 5;
							GBPScore1 [4]++;
							GBPScore2 [4] += 5;
						}
					} else {
						if (c.IsRuns || Royal (c)) {
							v += 12;
							GBPScore1 [3]++;
							GBPScore2 [3] += 12;
						} else {
							c.sort = ComparisonType.Range;
							c.Sort ();
							List<int> x = new List<int> ();
							int n = 1;
							int d = c [0].Range;
							for (int i = 1; i < 5; i++) {
								if (c [i].Range == d) {
									n++;
								} else {
									d = c [i].Range;
									if (n > 1) {
										x.Add (n);
										n = 1;
									}
								}
							}
							if (n > 1) {
								x.Add (n);
							}
							if (x.Count == 2 && x.Contains (2) && x.Contains (3)) {
								v += 10;
								GBPScore1 [5]++;
								GBPScore2 [5] += 10;
							}
						}
					}
				}
			}
			return v;
		}
		int GBFourOfAKind (HandCombinations hand)
		{
			int v = 0;
			foreach (Cards c in hand) {
				if (c.Count == 4 && c.IsSameRange) {
					v += 16;
					GBPScore1 [6]++;
					GBPScore2 [6] += 16;
				}
			}
			return v;
		}
		int GBPair (HandCombinations hand)
		{
			int v = 0;
			int p = 0;
			foreach (Cards c in hand) {
				if (c.Count == 2 && c.IsSameRange) {
					p++;
				}
			}
			if (p == 2) {
				v += 3;
				GBPScore1 [1]++;
				GBPScore2 [1] += 3;
			} else if (p == 1) {
				v++;
				GBPScore1 [0]++;
				GBPScore2 [0]++;
			}
			return v;
		}
		int GBThreeOfAKind (HandCombinations hand)
		{
			int v = 0;
			foreach (Cards c in hand) {
				if (c.Count == 3 && c.IsSameRange) {
					v += 6;
					GBPScore1 [2]++;
					GBPScore2 [2] += 6;
				}
			}
			return v;
		}
		public int scoreGBPoker ()
		{
			int s = 0;
			if (target == null) {
				return 0;
			}
			if (target [0].Count == 0) {
				return 0;
			}
			GBPScoreClear ();
			for (int z = 0; z < Data.ggd.ca; z++) {
				Cards hand = new Cards ();
				for (int i = 0; i < deck [z].Count; i++) {
					if (deck [z] [i].Range != Data.ggd.draw) {
						hand.Add (deck [z] [i]);
					}
				}
				HandCombinations handc = new HandCombinations ();
				handc.Set (hand);

				dscore = GBFourOfAKind (handc);
				if (dscore == 0) {
					dscore = GBFlushAndStraight (handc);
				}
				if (dscore == 0) {
					dscore = GBThreeOfAKind (handc);
				}
				if (dscore == 0) {
					dscore = GBPair (handc);
				}
				s += dscore;
				rtb [z].Text = dscore.ToString ();
			}
			for (int z = 0; z < Data.ggd.basecard; z++) {
				Cards hand = new Cards ();
				for (int i = 0; i < Data.ggd.ca; i++) {
					if (deck [i] [z].Range != Data.ggd.draw) {
						hand.Add (deck [i] [z]);
					}
				}
				HandCombinations handc = new HandCombinations ();
				handc.Set (hand);
				dscore = GBFourOfAKind (handc);
				if (dscore == 0) {
					dscore = GBFlushAndStraight (handc);
				}
				if (dscore == 0) {
					dscore = GBThreeOfAKind (handc);
				}
				if (dscore == 0) {
					dscore = GBPair (handc);
				}
				s += dscore;
				ctb [z].Text = dscore.ToString ();
			}
			return s;
		}

		string[] PScoreT = new string[] {
			Res.ByName ("PAIR"),
			Res.ByName ("TWOPAIR"),
			Res.ByName ("THREEOFAKIND"),
			Res.ByName ("STRAIGHT"),
			Res.ByName ("FLUSH"),
			Res.ByName ("FULLHOUSE"),
			Res.ByName ("FOUROFAKIND"),
			Res.ByName ("STRAIGHTFLUSH"),
			Res.ByName ("ROYALFLUSH"),
		};
		int[] PScore1 = new int[9];
		int[] PScore2 = new int[9];

		void PScoreClear ()
		{
			for (int i = 0; i < PScore1.Count (); i++) {
				PScore1 [i] = 0;
				PScore2 [i] = 0;
			}
		}

		int FlushAndStraight (HandCombinations hand)
		{
			int v = 0;
			foreach (Cards c in hand) {
				if (c.Count == 5) {
					if (c.IsSameSuit) {
						if (Royal (c)) {
							v += 100;
							PScore1 [8]++;
							PScore2 [8] += 100;
						} else if (c.IsRuns) {
							v += 75;
							PScore1 [7]++;
							PScore2 [7] += 75;
						} else {
							v += 20;
							PScore1 [4]++;
							PScore2 [4] += 20;
						}
					} else {
						if (c.IsRuns || Royal (c)) {
							v += 15;
							PScore1 [3]++;
							PScore2 [3] += 15;
						} else {
							c.sort = ComparisonType.Range;
							c.Sort ();
							List<int> x = new List<int> ();
							int n = 1;
							int d = c [0].Range;
							for (int i = 1; i < 5; i++) {
								if (c [i].Range == d) {
									n++;
								} else {
									d = c [i].Range;
									if (n > 1) {
										x.Add (n);
										n = 1;
									}
								}
							}
							if (n > 1) {
								x.Add (n);
							}
							if (x.Count == 2 && x.Contains (2) && x.Contains (3)) {
								v += 25;
								PScore1 [5]++;
								PScore2 [5] += 25;
							}
						}
					}
				}
			}
			return v;
		}
		int FourOfAKind (HandCombinations hand)
		{
			int v = 0;
			foreach (Cards c in hand) {
				if (c.Count == 4 && c.IsSameRange) {
					v += 50;
					PScore1 [6]++;
					PScore2 [6] += 50;
				}
			}
			return v;
		}
		int Pair (HandCombinations hand)
		{
			int v = 0;
			int p = 0;
			foreach (Cards c in hand) {
				if (c.Count == 2 && c.IsSameRange) {
					p++;
				}
			}
			if (p == 2) {
				v += 5;
				PScore1 [1]++;
				PScore2 [1] += 5;
			} else if (p == 1) {
				v += 2;
				PScore1 [0]++;
				PScore2 [0] += 2;
			}
			return v;
		}
		int ThreeOfAKind (HandCombinations hand)
		{
			int v = 0;
			foreach (Cards c in hand) {
				if (c.Count == 3 && c.IsSameRange) {
					v += 10;
					PScore1 [2]++;
					PScore2 [2] += 10;
				}
			}
			return v;
		}
		public int scorePoker ()
		{
			int s = 0;
			if (target == null) {
				return 0;
			}
			if (target [0].Count == 0) {
				return 0;
			}
			PScoreClear ();
			for (int z = 0; z < Data.ggd.ca; z++) {
				Cards hand = new Cards ();
				for (int i = 0; i < deck [z].Count; i++) {
					if (deck [z] [i].Range != Data.ggd.draw) {
						hand.Add (deck [z] [i]);
					}
				}
				HandCombinations handc = new HandCombinations ();
				handc.Set (hand);

				dscore = FourOfAKind (handc);
				if (dscore == 0) {
					dscore = FlushAndStraight (handc);
				}
				if (dscore == 0) {
					dscore = ThreeOfAKind (handc);
				}
				if (dscore == 0) {
					dscore = Pair (handc);
				}
				s += dscore;
				rtb [z].Text = dscore.ToString ();
			}
			for (int z = 0; z < Data.ggd.basecard; z++) {
				Cards hand = new Cards ();
				for (int i = 0; i < Data.ggd.ca; i++) {
					if (deck [i] [z].Range != Data.ggd.draw) {
						hand.Add (deck [i] [z]);
					}
				}
				HandCombinations handc = new HandCombinations ();
				handc.Set (hand);
				dscore = FourOfAKind (handc);
				if (dscore == 0) {
					dscore = FlushAndStraight (handc);
				}
				if (dscore == 0) {
					dscore = ThreeOfAKind (handc);
				}
				if (dscore == 0) {
					dscore = Pair (handc);
				}
				s += dscore;
				ctb [z].Text = dscore.ToString ();
			}
			return s;
		}
		string[] BScoreT = new string[] {
		"1-16(1)",
		"17(2)",
		"18(3)",
		"19(4)",
		"20(5)",
		"21(7)",
		"777(9)",
		"BJ(21)"
		};
		int[] BScore1 = new int[8];
		int[] BScore2 = new int[8];

		void BScoreClear ()
		{
			for (int i = 0; i < BScore1.Count (); i++) {
				BScore1 [i] = 0;
				BScore2 [i] = 0;
			}
		}
		int BJSum (Cards hand)
		{
			int s = 0;
			int s1 = 0;
			int s2 = 0;
			int sf;
			int aces = 0;
			int r = 0;
			for (sf = 0; sf < hand.Count; sf++) {
				if (hand [sf].Range >= 2 && hand [sf].Range <= 10) {
					s1 += hand [sf].Range;
					s2 += hand [sf].Range;
				} else if (hand [sf].Range >= 11 && hand [sf].Range <= 13) {
					s1 += 10;
					s2 += 10;
				} else if (hand [sf].Range == 1) {
					aces++;
				}
			}
			switch (aces) {
			case 4:
				s1 += 14;
				s2 += 4;
				break;
			case 3:
				s1 += 13;
				s2 += 3;
				break;
			case 2:
				s1 += 12;
				s2 += 2;
				break;
			case 1:
				s1 += 11;
				s2 += 1;
				break;
			}
			if (s1 <= 21 && s2 <= 21) {
				r = s1 > s2 ? s1 : s2;
			} else if (s1 > 21 && s2 <= 21) {
				r = s2;
			} else if (s1 <= 21 && s2 > 21) {
				r = s1;
			}
			if (hand.Count == 2 && r == 21) {
				s = 10;
				BScore1 [7]++;
				BScore2 [7] += 10;
			} else if (hand.Count == 3 && r == 21) {
				if (hand [0].Range == 7 && hand [1].Range == 7 && hand [2].Range == 7) {
					s = 9;
					BScore1 [6]++;
					BScore2 [6] += 9;
				} else {
					s = 7;
					BScore1 [5]++;
					BScore2 [5] += 7;
				}
			} else if (r == 21) {
				s = 7;
				BScore1 [5]++;
				BScore2 [5] += 7;
			} else if (r == 20) {
				s = 5;
				BScore1 [4]++;
				BScore2 [4] += 5;
			} else if (r == 19) {
				s = 4;
				BScore1 [3]++;
				BScore2 [3] += 4;
			} else if (r == 18) {
				s = 3;
				BScore1 [2]++;
				BScore2 [2] += 3;
			} else if (r == 17) {
				s = 2;
				BScore1 [1]++;
				BScore2 [1] += 2;
			} else if (r <= 16 && r >= 1) {
				s = 1;
				BScore1 [0]++;
				BScore2 [0]++;
			}
			return s;
		}
		public int scoreBlackJack ()
		{
			int s = 0;
			if (target == null) {
				return 0;
			}
			if (target [0].Count == 0) {
				return 0;
			}
			BScoreClear ();
			for (int z = 0; z < Data.ggd.ca; z++) {
				Cards hand = new Cards ();
				for (int i = 0; i < deck [z].Count; i++) {
					if (deck [z] [i].Range != Data.ggd.draw) {
						hand.Add (deck [z] [i]);
					}
				}
				dscore = BJSum (hand);
				rtb [z].Text = dscore.ToString ();
				s += dscore;
			}
			for (int z = 0; z < Data.ggd.basecard; z++) {
				Cards hand = new Cards ();
				for (int i = 0; i < Data.ggd.ca; i++) {
					if (deck [i] [z].Range != Data.ggd.draw) {
						hand.Add (deck [i] [z]);
					}
				}

				dscore = BJSum (hand);
				ctb [z].Text = dscore.ToString ();
				s += dscore;
			}
			return s;
		}
		void Score ()
		{
			int sx = Data.s4et;
			SquareType sqt = (SquareType)Data.ggd.deal [0];
			switch (sqt) {
			case SquareType.Cribbage:
				Data.s4et = scoreCribbedg ();
				break;
			case SquareType.Poker:
				Data.s4et = scorePoker ();
				break;
			case SquareType.GBPoker:
				Data.s4et = scoreGBPoker ();
				break;
			case SquareType.BlackJack:
				Data.s4et = scoreBlackJack ();
				break;
			}
			if (Data.s4et > sx) {
				mSound.PlayEffect ("/Sound/pick.mp3");
				dm (BoardState.None, (Data.s4et - sx).ToString ());
			}
			infoupdate ();
		}
		public override void Update ()
		{
			if (deck != null) {
				for (int i = 0; i < deck.Length; i++) {
					deck [i].Update ();
				}
			}
			if (target != null) {
				for (int i = 0; i < target.Length; i++) {
					target [i].Update ();
				}
			}
			if (coloda != null && coloda != null) {
				coloda.Update ();
			}
		}
		public override void infocolor (Color clr)
		{
			TextScore.SetTextColor (clr);
			if (ctb != null) {
				for (int i = 0; i < ctb.Length; i++) {
					ctb [i].SetTextColor (clr);
				}
			}
			if (rtb != null) {
				for (int i = 0; i < rtb.Length; i++) {
					rtb [i].SetTextColor (clr);
				}
			}
		}
		void makecolumns ()
		{
			main.RemoveAllViews ();
			if (deck != null) {
				for (int i = 0; i < deck.Count(); i++) {
					if (deck [i] != null) {
						deck [i].cHandler -= tableau_cHandler;
						deck [i].clear (true);
					}
				}
			}
			if (target != null) {
				for (int i = 0; i < target.Count(); i++) {
					if (target [i] != null) {
						target [i].cHandler -= target_cHandler;
						target [i].clear (true);
					}
				}
			}
			if (coloda != null) {
				coloda.cHandler -= Coloda_cHandler;
				coloda.clear (true);
			}
			deck = new DeckMT[Data.ggd.ca];
			target = new Deck[Data.ggd.ct];
			coloda = new Deck ();
			coloda.IsStack = true;
			rtb = new TextView[Data.ggd.ca];
			ctb = new TextView[Data.ggd.basecard];
			for (int i = 0; i < Data.ggd.basecard; i++) {
				ctb [i] = new TextView (Card._Activity);
				ctb [i].Text = "0";
				ctb [i].SetTextSize (ComplexUnitType.Sp, 14f);
				ctb [i].TextAlignment = TextAlignment.Gravity;
				ctb [i].Gravity = GravityFlags.Center;
				main.AddView (ctb [i]);
			}
			for (int i = 0; i < Data.ggd.ca; i++) {
				deck [i] = new DeckMT ();
				deck [i].Multiselect = true;
				deck [i].sort = ComparisonType.Suit;
				main.AddView (deck [i].sp);
				deck [i].DropZone = true;
				deck [i].Active = true;
				deck [i].VisibleSelection = true;
				deck [i].cHandler += tableau_cHandler;
				rtb [i] = new TextView (Card._Activity);
				rtb [i].Text = "0";
				rtb [i].SetTextSize (ComplexUnitType.Sp, 14f);
				rtb [i].TextAlignment = TextAlignment.Gravity;
				rtb [i].Gravity = GravityFlags.Center;
				main.AddView (rtb [i]);
			}
			main.AddView (br);
			for (int i = 0; i < target.Length; i++) {
				target [i] = new Deck ();
				target [i].Active = true;
				target [i].Back = false;
				if (Data.ggd.targetorcell != null) {
					target [i].FreeCell = Data.ggd.targetorcell [i];
				} else {
					target [i].FreeCell = 0;
				}
			
				if (Data.ggd.TargetBuild != null) {
					target [i].Build = Data.ggd.TargetBuild [i];
				}

				if (Data.ggd.TargetBase != null) {
					target [i].TargetBase = Data.ggd.TargetBase [i];
				}

				main.AddView (target [i].bsw);
				target [i].cHandler += target_cHandler;
			}
			coloda.Back = true;
			coloda.Active = true;
			coloda.Multiselect = true;
			main.AddView (coloda.bsw);
			coloda.cHandler += Coloda_cHandler;
			allow = true;
		}
		void Coloda_cHandler (object sender, DeckArgs e)
		{
			coloda_PointerPressed (sender);
		}
		#region board specific
		public override void newgame (bool regenerate = false)
		{
			Data.reset = 0;
			Data.bonus = 0;
			allow = false;
			Data.state = 0;
			if (Data.score == 1) {
				Data.s4et = 0;
			} else if (Data.score == 2) {
				Data.s4et = -52;
			} else if (Data.score == 3) {
				Data.s4et = -52 + mUtils.Stat.vegas;
			}
			Data.User1 = 0;
			Data.show = 0;
			Data.time = 0;
			Data.stop = 0;
			Data.setggd ();
			undo.Clear ();
			dm (BoardState.Undo);
			StopTimer ();
			if (!regenerate) {
				mSound.PlayEffect ("/Sound/Shuffle_Cards.mp3");
			}
			Data.setggd ();
			makecolumns ();
			setbaseimages ();
			if (Data.score == 2 || Data.score == 3) {
				if (Data.VegasLimit == 1) {
					Data.ggd.redeal = Data.ggd.draw - 1;
				}
			}
			CColGen g = new CColGen ();
			g.suits = Data.ggd.suits;
			g.Decs = (Data.ggd.numdeck) + 1;
			g.Back = !(Data.ggd.allopen == 1);
			if (Data.ggd.cards != null) {
				g.ranges = Data.ggd.cards;
			}
			g.Generate (regenerate);
			deal (g);
			Data.redeal2 = Data.ggd.redeal;
			coloda.State ();
			infoupdate ();
			resize ();
			SpecialButtonState ();
			dm (BoardState.SpecialButton);
		
			dm (BoardState.UnProgress);

			fromcoloda (true); 
		
		}
		void deal (CColGen c)
		{
			for (int j = 0; j < Data.ggd.ca; j++) {
				for (int i = 0; i < Data.ggd.basecard; i++) {
					int s = Data.ggd.draw;
					int r = Data.ggd.draw;

					deck [j].Add (new Card (s, r));
					deck [j] [i].row = j;
					deck [j] [i].col = i;
					if (Data.ggd.deal [2] == 1) {
						int ix = j * Data.ggd.basecard + i;
						if (Data.ggd.open [ix] == 1) {
							deck [j] [i].Disabled = true;
						}
					}
				}
			}
			Card nc;
			while ((nc = c.Get ()) != null) {
				nc.Back = true;
				coloda.Add (nc);
			}
		}
		static Deck TargetFromCard (Card c)
		{
			if (c.pd != null && c.pd is Deck) {
				Deck d = c.pd as Deck;
				if (!d.IsStack) {
					return d;
				}
			}
			return null;
		}
	
		public override void DealNext ()
		{
			if (numdecks != null && numdecks.Count > 0) {
				int n = numdecks [0];
				T_sr = m_cards [0];
				T_sd2 = coloda;
				T_td = target [n];
				if (Card.SAnimation) {
					Data.stop = 1;
					this.fakecardmove (
						coloda.bsw.getRelativeLeft (canva),
						coloda.bsw.getRelativeTop (canva),
						T_td.view.getRelativeLeft (canva),
						T_td.view.getRelativeTop (canva),
						200, T_sr);

					numdecks.RemoveAt (0);
					m_cards.RemoveAt (0);
					Card._Handler.PostDelayed ((() => {
							T_sr.Hidden = false;
							this.fakecardremove ();
							dm (BoardState.DealNext);
						}), 350);
				} else {
					T_sr.Hidden = false;
					dm (BoardState.DealNext);
				}
			} else {
				Data.stop = 0;
				chk ();
			}
		}
		public override void DealGolf ()
		{
			if (Card.SAnimation) {
				Data.stop = 1;
				this.fakecardmove (
					T_td.bsw.getRelativeLeft (canva),
					T_td.bsw.getRelativeTop (canva),
					T_cd.getRelativeLeft (canva),
					T_cd.getRelativeTop (canva),
					200, T_sr);
				Card._Handler.PostDelayed ((() => {
						this.fakecardremove ();
						T_cd.Hidden = false;
						Data.stop = 0;
						if (!fromcoloda (false)) {
							chk ();
						}
					}), 350);
			} else {
				T_cd.Hidden = false;
				Data.stop = 0;
				if (!fromcoloda (false)) {
					chk ();
				}
			}
		}
		public override void autofinishStart ()
		{
		}
		int chkend ()
		{
			bool win = true;
			int ret = 0;
			for (int j = 0; j < Data.ggd.ca; j++) {
				for (int i = 0; i < Data.ggd.basecard && i < deck [j].Count; i++) {
					if (deck [j] [i].Range == Data.ggd.draw && !deck [j] [i].Disabled) {
						win = false;
					}
				}
			}
			Score ();
			SetTextScore ();
			if (win) {
				if (Data.s4et >= Data.ggd.deal [1]) {
					ret = 1;
				} else {
					ret = -1;
				}
			}
			return ret;
		}
		Deck SelectedTarget ()
		{
			for (int i = 0; i < Data.ggd.ct; i++) {
				if (target [i].FirstSelected () != null) {
					return target [i];
				}
			}
			return null;
		}
		public override bool ForMove (Card c)
		{
			if (c.Back) {
				return false;
			}
			if (Data.time == 0) {
				StartTimer ();
			}
			Deck d;
			d = TargetFromCard (c);
			if (d != null) {
				d.Select05 (c);
				for (int i = 0; i < Data.ggd.ca; i++) {
					deck [i].DeselectAll ();
				}
				return true;
			}
			return false;
		}
		void Deselect ()
		{
			int i = 0;
			for (i = 0; i < Data.ggd.ca; i++) {
				deck [i].DeselectAll ();
			}
			for (i = 0; i < Data.ggd.ct; i++) {
				target [i].DeselectAll ();
			}
		}
		#region Load/Save
		public override bool SpecialButtonState ()
		{
			//Discard
			if (Data.ggd.deal [3] > 0 && Data.User1 < 3) {
				Data.spbuttoni = new string[] {
					"3",
					"2",
					"1"
				};
				Data.spbuttont = new string[] {
					Res.ByName ("DISCARD"),
					Res.ByName ("DISCARD"),
					Res.ByName ("DISCARD")
				};
			} else {
				Data.spbuttoni = null;
				Data.spbuttont = null;
			}
			if (Data.ggd.deal [3] <= 0) {
				return false;
			}
			return true;
		}
		public override void SpecialButton ()
		{
			Data.User1++;
			Data.show++;
		
			target [0].clear (false);
			fromcoloda ();
			if (Data.User1 > 2) {
				Data.spbuttoni = null;
				Data.spbuttont = null;
			}
			dm (BoardState.SpecialButton);
		}
		public override bool SaveStateToStream (Stream stream, bool isundo)
		{
			if (Data.state != 0) {
				return false;
			}
			Data.ToStream (stream);
			for (int i = 0; i < Data.ggd.ca; i++) {
				byte[] array = new byte[] {
					0xD3,
					0xD3,
					0xD3,
					(byte)i
				};
				deck [i].SaveToStream (array, stream);
			}
			for (int i = 0; i < target.Length; i++) {
				byte[] array = new byte[] {
					0xD4,
					0xD4,
					0xD4,
					(byte)i
				};
				target [i].SaveToStream (array, stream);
			}
			{
				byte[] array = new byte[] {
					0xD5,
					0xD5,
					0xD5,
					1
				};
				coloda.SaveToStream (array, stream);
			}
			if (isundo == false) {
				undo.Save ();
			}
			return true;
		}
		public override bool LoadState (byte[] array, bool isundo = false)
		{
			if (array == null) {
				return false;
			}
			allow = false;
			if (Data.FromBytes (array)) {
				if (isundo == false) {
					undo.Load ();
				}
				dm (BoardState.Undo);
				dm (BoardState.SpecialButton);
				makecolumns ();
				setbaseimages ();
				for (int i = 0; i < Data.ggd.ca; i++) {
					byte[] xarray = new byte[] {
						0xD3,
						0xD3,
						0xD3,
						(byte)i
					};
					deck [i].clear (false);
					deck [i].FromBytes (xarray, array);
					for (int j = 0; j < Data.ggd.basecard && j < deck [i].Count; j++) {
						deck [i] [j].row = i;
						deck [i] [j].col = j;
					}
				}
				for (int i = 0; i < target.Length; i++) {
					byte[] xarray = new byte[] {
						0xD4,
						0xD4,
						0xD4,
						(byte)i
					};
					target [i].clear (false);
					target [i].FromBytes (xarray, array);
					target [i].State ();
				}
				{
					byte[] xarray = new byte[] {
						0xD5,
						0xD5,
						0xD5,
						1
					};
					coloda.clear (false);
					coloda.FromBytes (xarray, array);
					coloda.State ();
				}
				Score ();
				SetTextScore ();
				infoupdate ();
				SpecialButtonState ();
				dm (BoardState.SpecialButton);
				StartTimer ();
				resize ();
				Data.stop = 0;
				return true;
			}
			return false;
		}
		#endregion
		void setbaseimages (bool empty = false)
		{
			for (int i = 0; i < target.Length; i++) {
				target [i].State ();
			}
		}
		#endregion
		bool fromcoloda (bool first = false)
		{
			Data.bonus = 0;
			bool dealing = false;
			if (Data.ggd.NoGroupMoves == 1) {
				for (int i = 0; i < Data.ggd.ct; i++) {
					if (target [i].Count > 0) {
						return dealing;
					}
				}
			}
			if (coloda.Count > 0) {
				if (Data.ggd.anytoempty == 1) {
					for (int i = 0; i < Data.ggd.ct; i++) {
						target [i].clear (true);
					}
				}
				if (m_cards == null || numdecks == null) {
					m_cards = new List<Card> ();
					numdecks = new List<int> ();
				} else {
					m_cards.Clear ();
					numdecks.Clear ();
				}
				for (int i = 0; (i < Data.ggd.ct && coloda.Count > 0 && i < target.Count ()); i++) {
					if (Card.SAnimation && !first) {
						Card c = coloda [0];
						coloda.Remove (c, false);
						c.Back = false;
						c.Hidden = true;
						target [i].Insert (c, 0);
						m_cards.Add (c);
						numdecks.Add (i);
					} else {
						Card c = coloda [0];
						coloda.Remove (c, false);
						c.Back = false;
						target [i].Insert (c, 0);	
					}
				}
				if (Card.SAnimation && !first) {
					dealing = true;
					dm (BoardState.DealNext);
				}
			}
			return dealing;
		}
		void coloda_PointerPressed (object sender)
		{
			if (Data.stop == 1) {
				return;
			}
			if (Data.time == 0) {
				StartTimer ();
			}
			Data.bonus = 0;
			dm (BoardState.ClearMsg);
			mSound.PlayEffect ("/Sound/Error.mp3");
		}
		bool CanDrop (Card card, Card to)
		{
			if (Data.ggd.deal [4] > 0) {
				DeckMT d = to.pd as DeckMT;
				if (d.RowPos != Data.ggd.ca - 1) {
					if (!deck [d.RowPos + 1] [to.posY].Disabled) {
						if (deck [d.RowPos + 1] [to.posY].Range == Data.ggd.draw) {
							return false;
						}
					}
				}
			}
			if (to.Range != Data.ggd.draw || to.Disabled) {
				return false;
			}
			return true;
		}
		void tableau_cHandler (object sender, DeckArgs e)
		{
			if (Data.stop == 1) {
				return;
			}
			if (Data.time == 0) {
				StartTimer ();
			}
			switch (e.Action) {
			case CardAction.None:
				Deselect ();
				break;
			case CardAction.Tap:
				dm (BoardState.ClearMsg);
				if (e.Card.Range == Data.ggd.draw || e.Card.EmptySuit) {
					Deck k = SelectedTarget ();
					if (k == null) {
						if (Data.ggd.ct == 1) {
							k = target [0];
						}
					}
					if (k != null) {
						if (CanDrop (k [0], e.Card)) {
								
							if (Card.SAnimation) {
								Card c = k [0];
								T_sr = c;
								T_cd = e.Card;
								T_td = k;
								e.Card.set (c.Suit, c.Range);
								k.Remove (c, false);
								c.Back = false;
								c.Hidden = true;
								e.Card.Hidden = true;
								dm (BoardState.DealGolf);
							} else {
								Card c = k [0]; 
								e.Card.set (c.Suit, c.Range);
								k.Remove (c, false);
								fromcoloda ();
								chk ();
							}
						}
					}
				}
				break;
			}
		}
		public override bool IsTarget (Card c, Card d)
		{
			return CanDrop (c, d);
		}
		public override bool IsTarget (Card c, Cards d)
		{
			return false;
		}
		void target_cHandler (object sender, DeckArgs e)
		{
			if (Data.stop == 1) {
				return;
			}
			if (Data.time == 0) {
				StartTimer ();
			}
			switch (e.Action) {
			case CardAction.None:
				Deselect ();
				break;
			case CardAction.Drop:
				{
					Card c = e.obj2 as Card;
					if (c != null) {
						Deck d = sender as Deck;
						c.set (e.Card.Suit, e.Card.Range);
						d.Remove (e.Card, false);
						if (fromcoloda ()) {
							return;
						}
					}
					Deselect ();
				}
				break;
			case CardAction.DTap:
				Deselect ();
				break;
			case CardAction.Tap:
				if (e.Card.IsSelected) {
					e.Card.Deselect ();
				} else {
					Deselect ();
					e.Card.Select ();
				}
				break;
			}
			chk ();
		}
		void chk ()
		{
			int cend = chkend ();
			if (cend != 0) {
				Data.stop = 0;
				undo.Clear ();
				if (cend == 1) {
					dm (BoardState.Win);
				} else {
					StopTimer ();
					dm (BoardState.None, Res.ByName ("YOULOST"));
				}
			}
		}
		void SetTextScore ()
		{
			string s = "";
			string colors = "♥♠♦♣";
			s += colors [3] + " ";
			SquareType sqt = (SquareType)Data.ggd.deal [0];
			switch (sqt) {
			case SquareType.Cribbage:
				{
					for (int i = 0; i < Score1.Count (); i++) {
						s += ScoreT [i];
						s += " ";
						s += Score1 [i].ToString ();
						s += "(";
						s += Score2 [i].ToString ();
						s += ")";
						s += " ";
						s += colors [i % 4];
						s += " ";
					}
				}
				break;
			case SquareType.Poker:
				{
					for (int i = 0; i < PScore1.Count (); i++) {
						s += PScoreT [i];
						s += " ";
						s += PScore1 [i].ToString ();
						s += "(";
						s += PScore2 [i].ToString ();
						s += ")";
						s += " ";
						s += colors [i % 4];
						s += " ";
					}
				}
				break;
			case SquareType.GBPoker:
				{
					for (int i = 0; i < GBPScore1.Count (); i++) {
						s += GBPScoreT [i];
						s += " ";
						s += GBPScore1 [i].ToString ();
						s += "(";
						s += GBPScore2 [i].ToString ();
						s += ")";
						s += " ";
						s += colors [i % 4];
						s += " ";
					}
				}
				break;
			case SquareType.BlackJack:
				{
					for (int i = 0; i < BScore1.Count (); i++) {
						s += BScoreT [i];
						s += " ";
						s += BScore1 [i].ToString ();
						s += "(";
						s += BScore2 [i].ToString ();
						s += ")";
						s += " ";
						s += colors [i % 4];
						s += " ";
					}
				}
				break;
			}
			TextScore.Text = s;
		}
		void size (int w, int h)
		{
			panelWidth = w;
			panelHeight = h;
			if (deck != null) {
				resize ();
			}
		}
		void resize ()
		{
			int width = panelWidth;
			int height = panelHeight;
			int rw = (int)(20 * Data.metrics.Density);
			int rh = (int)(40 * Data.metrics.Density);
			if (width == 0 || height == 0 || allow == false) {
				return;
			}
			if (Data.ggd.ca == 0) {
				return;
			}
			int rows = Data.ggd.ca + 1;
			int cols = Data.ggd.basecard;
			int w2 = width / (cols + 1);
			int h2 = (int)(w2 * 0.8);
			int h3 = Card.shfromw (h2);
			for (; ((h2 + main.horizontalSpacing * 2) * cols + rw >= width); h2--) {
			}
			h3 = Card.shfromw (h2);
			for (; ((h3 + main.verticalSpacing * 2) * rows >= height - rh); h3--) {
			}
			h2 = Card.swfromh (h3);
			Cards._cw = h2;
			Cards._ch = h3;
			main.SetWH (width, height);
			for (int i2 = 0; i2 < cols; i2++) {
				ctb [i2].SetWidth (h2);
				ctb [i2].SetHeight (rh);
			}
			if (width < height) {
				int hx = height - (h3 + main.verticalSpacing) * rows - rh;
				if (hx < 0) {
					hx = h3;
				}
				TextScore.Gravity = GravityFlags.Bottom | GravityFlags.CenterHorizontal;
				TextScore.SetHeight (hx);
				TextScore.SetWidth (width);
				TextScore.SetX (0);
				TextScore.SetY (height - hx);
			} else {
				int wx = (width - rw - (h2 + main.horizontalSpacing * 2) * cols) / 2;
				TextScore.Gravity = GravityFlags.Top | GravityFlags.Left;
				TextScore.SetHeight (height);
				TextScore.SetWidth (wx);
				TextScore.SetX (0);
				TextScore.SetY (0);
			}
			for (int i2 = 0; i2 < Data.ggd.ca; i2++) {
				deck [i2].Size (w2 * cols, h3);
				rtb [i2].SetWidth (rw);
				rtb [i2].SetHeight (h3);
			}
			for (int i2 = 0; i2 < target.Length; i2++) {
				target [i2].Size (h2, h3, h2 + 1);
			}
			coloda.Size (h2, h3, 0);
		}
	}
}
