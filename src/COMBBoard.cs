using Android.Content;
using Android.Widget;
using Android.Views;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using mUtils;

namespace fenmevan {
	public class COMBBoard : CGameEngine {
		public RowLayout main;
		public TextView TextScore;
		public TextView[] rtb;
		public TextView[] ctb;

		private DeckMT[] deck;
		private bool allow;

		private int panelWidth;
		private int panelHeight;

		public override void OnLayoutChange(View.LayoutChangeEventArgs e) {
			size(e.Right-e.Left, e.Bottom-e.Top);
		}

		public override void Dispose() {
		}

		public override void TimerProc() {
			Data.time++;
			infoupdate();
		}

		private int[] Score1 = new int[6];
		private int[] Score2 = new int[6];
		private string[] ScoreT = new string[] {Res.ByName("CSDPR"),
																						Res.ByName("CSPR"),
																						Res.ByName("CSP"),
																						Res.ByName("CSR"),
																						Res.ByName("CSF"),
																						Res.ByName("CS15")};

		private int[] GBPScore1 = new int[9];
		private int[] GBPScore2 = new int[9];
		private string[] GBPScoreT = new string[] { Res.ByName("PAIR"),
																							Res.ByName("TWOPAIR"),
																							Res.ByName("THREEOFAKIND"),
																							Res.ByName("STRAIGHT"),
																							Res.ByName("FLUSH"),
																							Res.ByName("FULLHOUSE"),
																							Res.ByName("FOUROFAKIND"),
																							Res.ByName("STRAIGHTFLUSH"),
																							Res.ByName("ROYALFLUSH"),
																							};

		private int[] PScore1 = new int[9];
		private int[] PScore2 = new int[9];
		private string[] PScoreT = new string[] { Res.ByName("PAIR"),
																							Res.ByName("TWOPAIR"),
																							Res.ByName("THREEOFAKIND"),
																							Res.ByName("STRAIGHT"),
																							Res.ByName("FLUSH"),
																							Res.ByName("FULLHOUSE"),
																							Res.ByName("FOUROFAKIND"),
																							Res.ByName("STRAIGHTFLUSH"),
																							Res.ByName("ROYALFLUSH"),
																							};

		private int[] BScore1 = new int[8];
		private int[] BScore2 = new int[8];
		private string[] BScoreT = new string[] { "1-16(1)", "17(2)", "18(3)", "19(4)", "20(5)", "21(7)",
																							"777(9)", "BJ(21)"
																							};

		private int[] KScore1 = new int[15];
		private int[] KScore2 = new int[15];
		private string[] KScoreT = new string[] { Res.ByName("KKONESUIT"),
																							Res.ByName("KKTWOSUITS"),
																							Res.ByName("KKFOURPAIRS"),
																							Res.ByName("KKKASU"),
																							Res.ByName("KKANIMALS"),
																							Res.ByName("KKTHREEANIMALS"),
																							Res.ByName("KKRIBBONS"),
																							Res.ByName("KKPOETRYRIBBONS"),
																							Res.ByName("KKBLUERIBBONS"),
																							Res.ByName("KKMOONSAKE"),
																							Res.ByName("KKSAKURASAKE"),
																							Res.ByName("KKTHREEBRIGHTS"),
																							Res.ByName("KKTHREERAINBRIGHTS"),
																							Res.ByName("KKFOURBRIGHTS"),
																							Res.ByName("KKFOURRAINBRIGHTS"),
																							};

		private string[] bright = new string[] {"1-4", "3-4", "8-4", "12-4"};
		private string[] animals = new string[] {"2-4", "4-4", "5-4", "6-4", "7-4", "8-3", "9-4", "10-4",
																							"11-3"};
		private string[] animals3 = new string[] {"10-4", "6-4", "7-4"};
		private string[] ribbons = new string[] {"1-3", "2-3", "3-3", "4-3", "5-3", "7-3", "11-2",
																							"6-3", "9-3", "10-3"};
		private string[] ribbonsp = new string[] {"1-3", "2-3", "3-3"};
		private string[] ribbonss = new string[] {"4-3", "5-3", "7-3", "11-2"};
		private string[] ribbonsb = new string[] {"6-3", "9-3", "10-3"};
		private string[] simple = new string[] {"11-1","12-1","12-2","12-3","6-1","6-2","5-1","5-2",
																							"10-1","10-2","9-1","9-2","8-1","8-2","7-1","7-2",
																							"4-1","4-2","3-1","3-2","2-1","2-2","1-1","1-2"};
		private string[] sakemoon = new string[] {"8-4", "9-4"};
		private string[] sakesakura = new string[] {"3-4", "9-4"};
		private string[] rain = new string[] {"11-4"};
		private string[] sake = new string[] {"9-4"};

		public COMBBoard(RelativeLayout cnc) : base(cnc) {
			main = new RowLayout(Card._Activity);
			TextScore = new TextView(Card._Activity);
			TextScore.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
			TextScore.TextAlignment = TextAlignment.Gravity;
			TextScore.Gravity = GravityFlags.Center;
			Card.DisableMode = 1;
			canva.AddView(main);
			canva.AddView(TextScore);
			Stat.Load();
		}

		private void ScoreClear() {
			for(int i = 0; i < Score1.Count();i++) {
				Score1[i] = 0;
				Score2[i] = 0;
			}
		}

		private int PairsRoyal(Cards hand) {
			int[] pertype = new int[14]; // 0-12 1-King
			int res = 0;
			int max = 0;

			for(int i = 0; i < hand.Count; i++) {
				pertype[hand[i].Range]++;
			}

			max = pertype.Max();

			if(max == 4) {
				res = 12;
				Score1[0]++;
				Score2[0] += res;
			} else if(max == 3) {
				res = 6;
				Score1[1]++;
				Score2[1] += res;
			}

			return res;
		}

		private int Pairs(HandCombinations hand) {
			int count = 0;
			int[] pertype = new int[14];

			foreach(Cards c in hand) {
				if(c.Count == 2 && c[0].Range == c[1].Range) {
					pertype[c[0].Range]++;
				}
			}

			foreach(Cards c in hand) {
				if(c.Count == 2 && c[0].Range == c[1].Range && pertype[c[0].Range] == 1) {
					count++;
					Score1[2]++;
					Score2[2] += 2;
				}
			}

			return (count * 2);
		}

		private int Runs(HandCombinations hand) {
			int result = 0;
			int max = 0;
			int count = 0;

			foreach(Cards c in hand) {
				if(c.Count >= 3 && c.IsRuns) {
					if(max < c.Count) {
						max = c.Count;
						count = 1;
					} else if(max == c.Count) {
						count++;
					}
				}
			}
			if(max > 0) {
				result += max * count;
				Score1[3] += count;
				Score2[3] += max * count;
			}
			return result;
		}

		private int Flush(HandCombinations hand) {
			int result = 0;
			int max = 0;

			foreach(Cards c in hand) {
				if(c.Count >= 4 && c.IsSameSuit && max < c.Count) {
					max = c.Count;
				}
			}
			if(max > 0) {
				result += max;
				Score1[4]++;
				Score2[4] += max;
			}
			return result;
		}

		private int Fifteens(HandCombinations hand) {
			int result = 0;

			foreach(Cards c in hand) {
				if(c.Sum(10) == 15) {
					result += 2;
					Score1[5]++;
					Score2[5] += 2;
				}
			}
			return result;
		}

		private int scoreCribbedg() {
			int sum = 0;
			int total = 0;
			int i, j;
			Cards pile = new Cards();
			HandCombinations hand = new HandCombinations();

			ScoreClear();

			for(i = 0; i < Data.ggd.ca; i++) {
				pile.Clear();

				for(j = 0; j < deck[i].Count; j++) {
					if(deck[i][j].Range != Data.ggd.draw) {
						pile.Add(deck[i][j]);
					}
				}
				hand.Set(pile);
				total = 0;

				total += PairsRoyal(pile);
				total += Pairs(hand);
				total += Fifteens(hand);
				total += Runs(hand);
				total += Flush(hand);

				sum += total;
				rtb[i].Text = total.ToString();
				hand.Clear();
			}

			for(i = 0; i < Data.ggd.basecard; i++) {
				pile.Clear();

				for(j = 0; j < Data.ggd.ca; j++) {
					if(deck[j][i].Range != Data.ggd.draw) {
						pile.Add(deck[j][i]);
					}
				}
				hand.Set(pile);
				total = 0;

				total += PairsRoyal(pile);
				total += Pairs(hand);
				total += Fifteens(hand);
				total += Runs(hand);
				total += Flush(hand);

				sum += total;
				ctb[i].Text = total.ToString();
				hand.Clear();
			}

			return sum;
		}

		private static bool Royal(Cards c) {
			if(c.FirstByRange(Card.RangeA) != null && c.FirstByRange(Card.Range10) != null &&
				 c.FirstByRange(Card.RangeK) != null && c.FirstByRange(Card.RangeQ) != null &&
				 c.FirstByRange(Card.RangeJ) != null) {
				return true;
			}
			return false;
		}

		private void GBPScoreClear() {
			for(int i = 0; i < GBPScore1.Count(); i++) {
				GBPScore1[i] = 0;
				GBPScore2[i] = 0;
			}
		}

		private int GBFlushAndStraight(HandCombinations hand) {
			int res = 0;

			foreach(Cards c in hand) {
				if(c.Count == 5) {
					if(c.IsSameSuit) {
						if(Royal(c)) {
							res += 30;
							GBPScore1[8]++;
							GBPScore2[8] += 30;
						} else if(c.IsRuns) {
							res += 30;
							GBPScore1[7]++;
							GBPScore2[7] += 30;
						} else {
							res += 5;
							GBPScore1[4]++;
							GBPScore2[4] += 5;
						}
					} else {
						if(c.IsRuns || Royal(c)) {
							res += 12;
							GBPScore1[3]++;
							GBPScore2[3] += 12;
						} else {
							List<int> list = new List<int>();
							int num = 1;
							c.sort = ComparisonType.Range;
							c.Sort();
							int val = c[0].Range;

							for(int i = 1; i < 5; i++) {
								if(c[i].Range == val) {
									num++;
								} else {
									val = c[i].Range;
									if(num > 1) {
										list.Add(num);
										num = 1;
									}
								}
							}
							if(num > 1) {
								list.Add(num);
							}
							if(list.Count == 2 && list.Contains(2) && list.Contains(3)) {
								res += 10;
								GBPScore1[5]++;
								GBPScore2[5] += 10;
							}
						}
					}
				}
			}

			return res;
		}

		private int GBFourOfAKind(HandCombinations hand) {
			int res = 0;
			foreach(Cards c in hand) {
				if(c.Count == 4) {
					if(c.IsSameRange) {
						res += 16;
						GBPScore1[6]++;
						GBPScore2[6] += 16;
					}
				}
			}

			return res;
		}

		private int GBPair(HandCombinations hand) {
			int res = 0;
			int count = 0;
			foreach(Cards c in hand) {
				if(c.Count == 2) {
					if(c.IsSameRange) {
						count++;
					}
				}
			}
			if(count == 2) {
				res += 3;
				GBPScore1[1]++;
				GBPScore2[1] += 3;
			} else if(count == 1) {
				res++;
				GBPScore1[0]++;
				GBPScore2[0]++;
			}
			return res;
		}

		private int GBThreeOfAKind(HandCombinations hand) {
			int res = 0;

			foreach(Cards c in hand) {
				if(c.Count == 3) {
					if(c.IsSameRange) {
						res += 6;
						GBPScore1[2]++;
						GBPScore2[2] += 6;
					}
				}
			}
			return res;
		}

		public int scoreGBPoker() {
			int sum = 0;
			int total = 0;
			int i, j;
			Cards pile = new Cards();
			HandCombinations hand = new HandCombinations();

			GBPScoreClear();

			for(i = 0; i < Data.ggd.ca; i++) {
				pile.Clear();

				for(j = 0; j < deck[i].Count; j++) {
					if(deck[i][j].Range != Data.ggd.draw) {
						pile.Add(deck[i][j]);
					}
				}
				hand.Set(pile);

				total = GBFourOfAKind(hand);
				if(total == 0) total = GBFlushAndStraight(hand);
				if(total == 0) total = GBThreeOfAKind(hand);
				if(total == 0) total = GBPair(hand);

				sum += total;
				rtb[i].Text = total.ToString();
				hand.Clear();
			}

			for(i = 0; i < Data.ggd.basecard; i++) {
				pile.Clear();

				for(j = 0; j < Data.ggd.ca; j++) {
					if(deck[j][i].Range != Data.ggd.draw) {
						pile.Add(deck[j][i]);
					}
				}
				hand.Set(pile);

				total = GBFourOfAKind(hand);
				if(total == 0) total = GBFlushAndStraight(hand);
				if(total == 0) total = GBThreeOfAKind(hand);
				if(total == 0) total = GBPair(hand);

				sum += total;
				ctb[i].Text = total.ToString();
				hand.Clear();
			}

			return sum;
		}

		private void PScoreClear() {
			for(int i = 0; i < PScore1.Count(); i++) {
				PScore1[i] = 0;
				PScore2[i] = 0;
			}
		}

		private int FlushAndStraight(HandCombinations hand) {
			int res = 0;

			foreach(Cards c in hand) {
				if(c.Count == 5) {
					if(c.IsSameSuit) {
						if(Royal(c)) {
							res += 100;
							PScore1[8]++;
							PScore2[8] += 100;
						} else if(c.IsRuns) {
							res += 75;
							PScore1[7]++;
							PScore2[7] += 75;
						} else {
							res += 20;
							PScore1[4]++;
							PScore2[4] += 20;
						}
					} else {
						if(c.IsRuns || Royal(c)) {
							res += 15;
							PScore1[3]++;
							PScore2[3] += 15;
						} else {
							List<int> list = new List<int>();
							int num = 1;
							c.sort = ComparisonType.Range;
							c.Sort();
							int val = c[0].Range;

							for(int i = 1; i < 5; i++) {
								if(c[i].Range == val) {
									num++;
								} else {
									val = c[i].Range;
									if(num > 1) {
										list.Add(num);
										num = 1;
									}
								}
							}
							if(num > 1) {
								list.Add(num);
							}
							if(list.Count == 2 && list.Contains(2) && list.Contains(3)) {
								res += 25;
								PScore1[5]++;
								PScore2[5] += 25;
							}
						}
					}
				}
			}

			return res;
		}

		private int FourOfAKind(HandCombinations hand) {
			int res = 0;

			foreach(Cards c in hand) {
				if(c.Count == 4) {
					if(c.IsSameRange) {
						res += 50;
						PScore1[6]++;
						PScore2[6] += 50;
					}
				}
			}

			return res;
		}

		private int Pair(HandCombinations hand) {
			int res = 0;
			int count = 0;

			foreach(Cards c in hand) {
				if(c.Count == 2) {
					if(c.IsSameRange) {
						count++;
					}
				}
			}
			if(count == 2) {
				res += 5;
				PScore1[1]++;
				PScore2[1] += 5;
			} else if(count == 1) {
				res += 2;
				PScore1[0]++;
				PScore2[0] += 2;
			}
			return res;
		}

		private int ThreeOfAKind(HandCombinations hand) {
			int res = 0;

			foreach(Cards c in hand) {
				if(c.Count == 3) {
					if(c.IsSameRange) {
						res += 10;
						PScore1[2]++;
						PScore2[2] += 10;
					}
				}
			}
			return res;
		}

		public int scorePoker() {
			int sum = 0;
			int total = 0;
			int i, j;
			Cards pile = new Cards();
			HandCombinations hand = new HandCombinations();

			PScoreClear();

			for(i = 0; i < Data.ggd.ca; i++) {
				pile.Clear();

				for(j = 0; j < deck[i].Count; j++) {
					if(deck[i][j].Range != Data.ggd.draw) {
						pile.Add(deck[i][j]);
					}
				}
				hand.Set(pile);

				total = FourOfAKind(hand);
				if(total == 0) total = FlushAndStraight(hand);
				if(total == 0) total = ThreeOfAKind(hand);
				if(total == 0) total = Pair(hand);

				sum += total;
				rtb[i].Text = total.ToString();
				hand.Clear();
			}

			for(i = 0; i < Data.ggd.basecard; i++) {
				pile.Clear();

				for(j = 0; j < Data.ggd.ca; j++) {
					if(deck[j][i].Range != Data.ggd.draw) {
						pile.Add(deck[j][i]);
					}
				}
				hand.Set(pile);

				total = FourOfAKind(hand);
				if(total == 0) total = FlushAndStraight(hand);
				if(total == 0) total = ThreeOfAKind(hand);
				if(total == 0) total = Pair(hand);

				sum += total;
				ctb[i].Text = total.ToString();
				hand.Clear();
			}

			return sum;
		}

		private void BScoreClear() {
			for(int i = 0; i < BScore1.Count();i++) {
				BScore1[i] = 0;
				BScore2[i] = 0;
			}
		}

		private int BJSum(Cards hand) {
			int res = 0;
			int sum1 = 0;
			int sum2 = 0;
			int i;
			int sum = 0;
			int numa = 0;

			for(i = 0; i < hand.Count; i++) {
				if(hand[i].Range >= 2 && hand[i].Range <= 10) {
					sum1 += hand[i].Range;
					sum2 += hand[i].Range;
				} else if(hand[i].Range >= 11 && hand[i].Range <= 13) {
					sum1 += 10;
					sum2 += 10;
				} else if(hand[i].Range == 1) {
					numa++;
				}
			}

			switch (numa) {
			case 4:
				sum1 += 14;
				sum2 += 4;
				break;
			case 3:
				sum1 += 13;
				sum2 += 3;
				break;
			case 2:
				sum1 += 12;
				sum2 += 2;
				break;
			case 1:
				sum1 += 11;
				sum2 += 1;
				break;
			}

			if(sum1 <= 21 && sum2 <= 21) {
				sum = sum1 > sum2 ? sum1 : sum2;
			} else if(sum1 > 21 && sum2 <= 21) {
				sum = sum2;
			} else if(sum1 <= 21 && sum2 > 21) {
				sum = sum1;
			}
			if(hand.Count == 2 && sum == 21) {
				res = 10;
				BScore1[7]++;
				BScore2[7] += 10;
			} else if(hand.Count == 3 && sum == 21) {
				if(hand[0].Range == 7 && hand[1].Range == 7 && hand[2].Range == 7) {
					res = 9;
					BScore1[6]++;
					BScore2[6] += 9;
				} else {
					res = 7;
					BScore1[5]++;
					BScore2[5] += 7;
				}
			} else if(sum == 21) {
				res = 7;
				BScore1[5]++;
				BScore2[5] += 7;
			} else if(sum == 20) {
				res = 5;
				BScore1[4]++;
				BScore2[4] += 5;
			} else if(sum == 19) {
				res = 4;
				BScore1[3]++;
				BScore2[3] += 4;
			} else if(sum == 18) {
				res = 3;
				BScore1[2]++;
				BScore2[2] += 3;
			} else if(sum == 17) {
				res = 2;
				BScore1[1]++;
				BScore2[1] += 2;
			} else if(sum <= 16 && sum >= 1) {
				res = 1;
				BScore1[0]++;
				BScore2[0]++;
			}
			return res;
		}

		public int scoreBlackJack() {
			int sum = 0;
			int total = 0;
			int i, j;
			Cards pile = new Cards();

			BScoreClear();

			for(i = 0; i < Data.ggd.ca; i++) {
				pile.Clear();

				for(j = 0; j < deck[i].Count; j++) {
					if(deck[i][j].Range != Data.ggd.draw) {
						pile.Add(deck[i][j]);
					}
				}
				total = BJSum(pile);

				sum += total;
				rtb[i].Text = total.ToString();
			}

			for(i = 0; i < Data.ggd.basecard; i++) {
				pile.Clear();

				for(j = 0; j < Data.ggd.ca; j++) {
					if(deck[j][i].Range != Data.ggd.draw) {
						pile.Add(deck[j][i]);
					}
				}
				total = BJSum(pile);

				sum += total;
				ctb[i].Text = total.ToString();
			}

			return sum;
		}

		private void KScoreClear() {
			for(int i = 0; i < KScore1.Count();i++) {
				KScore1[i] = 0;
				KScore2[i] = 0;
			}
		}

		private int chkpair(HandCombinations hand) {
			int res = 0;
			List<Cards> list = new List<Cards>();

			foreach(Cards c in hand) {
				if(c.Count == 2 && c.IsSameRange) {
					bool bad = true;
					for(int i = 0; i < list.Count; i++) {
						for(int j = 0; j < c.Count; j++) {
							if(list[i].Contains(c[j])) bad = false;
						}
					}
					if(bad) list.Add(c);
				}
			}
			if(list.Count == 4) {
				res = 6;
				KScore1[2]++;
				KScore2[2] += res;
			}
			return res;
		}

		private int chksuit(HandCombinations hand) {
			int res = 0;
			List<Cards> list = new List<Cards>();

			foreach(Cards c in hand) {
				if(c.Count == 4 && c.IsSameRange) {
					bool bad = true;
					for(int i = 0; i < list.Count; i++) {
						for(int j = 0; j < c.Count; j++) {
							if(list[i].Contains(c[j])) bad = false;
						}
					}
					if(bad) list.Add(c);
				}
			}
			if(list.Count == 2)  {
				res = 14;
				KScore1[1]++;
				KScore2[1] += res;
			} else if(list.Count == 1)  {
				res = 6;
				KScore1[0]++;
				KScore2[0] += res;
			}
			return res;
		}

		private int checkcmb(HandCombinations hand, int max, int min,
												 params string[][] list) {
			int res = 0;

			foreach(Cards c in hand) {
				if(c.Count >= min && c.Count <= max) {
					int chk = c.Count;

					for(int i = 0; i < c.Count; i++) {
						bool b = false;
						string hfs = c[i].ToHFS();
						for(int j = 0; j < list.Length; j++) {
							if(list[j].Contains(hfs)) {
								b = true;
								break;
							}
						}
						if(b) chk--;
					}

					if(chk == 0 && c.Count > res) res = c.Count;
				}
			}

			return res;
		}

		private int chksimple(HandCombinations hc) {
			int res = checkcmb(hc, 8, 8, simple, sake);
			if(res >= 5) {
				res = 1;
				KScore1[3]++;
				KScore2[3]++;
			} else {
				res = 0;
			}
			return res;
		}

		private int chkanimals(HandCombinations hc) {
			int res = checkcmb(hc, 8, 5, animals, sake);
			if(res >= 5) {
				res -= 4;
				KScore1[4]++;
				KScore2[4] += res;
			} else {
				res = 0;
			}
			return res;
		}

		private int chkanimals3(HandCombinations hc) {
			int res = checkcmb(hc, 3, 3, animals3);
			if(res == 3) {
				res = 5;
				KScore1[5]++;
				KScore2[5] += res;
			} else {
				res = 0;
			}
			return res;
		}

		private int chkribbons(HandCombinations hc) {
			int res = checkcmb(hc, 8, 5, ribbons);
			if(res >= 5) {
				res -= 4;
				KScore1[6]++;
				KScore2[6] += res;
			} else {
				res = 0;
			}
			return res;
		}

		private int chkribbonsp(HandCombinations hc) {
			int res = checkcmb(hc, 3, 3, ribbonsp);
			if(res == 3) {
				res = 5;
				KScore1[7]++;
				KScore2[7] += res;
			} else {
				res = 0;
			}
			return res;
		}

		private int chkribbonsb(HandCombinations hc) {
			int res = checkcmb(hc, 3, 3, ribbonsb);
			if(res == 3) {
				res = 5;
				KScore1[8]++;
				KScore2[8] += res;
			} else {
				res = 0;
			}
			return res;
		}

		private int chkms(HandCombinations hc) {
			int res = checkcmb(hc, 2, 2, sakemoon);
			if(res == 2) {
				res = 5;
				KScore1[9]++;
				KScore2[9] += res;
			} else {
				res = 0;
			}
			return res;
		}

		private int chkss(HandCombinations hc) {
			int res = checkcmb(hc, 2, 2, sakesakura);
			if(res == 2) {
				res = 5;
				KScore1[10]++;
				KScore2[10] += res;
			} else {
				res = 0;
			}
			return res;
		}

		private int chkbright(HandCombinations hc) {
			int res = checkcmb(hc, 5, 5, bright, rain);
			if(res == 5) {
				res = 10;
				KScore1[14]++;
				KScore2[14] += res;
			} else {
				res = checkcmb(hc, 4, 4, bright);
				if(res == 4) {
					res = 8;
					KScore1[13]++;
					KScore2[13] += res;
				} else {
					res = checkcmb(hc, 4, 4, bright, rain);
					if(res == 4) {
						res = 7;
						KScore1[12]++;
						KScore2[12] += res;
					} else {
						res = checkcmb(hc, 3, 3, bright);
						if(res == 3) {
							res = 5;
							KScore1[11]++;
							KScore2[11] += res;
						} else {
							return 0;
						}
					}
				}
			}
			return res;
		}

		public int scoreKoiKoi() {
			int sum = 0;
			int total = 0;
			int i, j;
			Cards pile = new Cards();
			HandCombinations hand = new HandCombinations();

			KScoreClear();

			for(i = 0; i < Data.ggd.ca; i++) {
				pile.Clear();

				for(j = 0; j < deck[i].Count; j++) {
					if(deck[i][j].Range != Data.ggd.draw) {
						pile.Add(deck[i][j]);
					}
				}
				hand.Set(pile);

				total = 0;
				total += chkanimals(hand);
				total += chkanimals3(hand);
				total += chkribbons(hand);
				total += chkribbonsp(hand);
				total += chkribbonsb(hand);
				total += chkms(hand);
				total += chkss(hand);
				total += chksimple(hand);
				total += chkbright(hand);

				j = chksuit(hand);
				total += j;
				if(j == 0) {
					total += chkpair(hand);
				}

				sum += total;
				rtb[i].Text = total.ToString();
				hand.Clear();
			}

			for(i = 0; i < Data.ggd.basecard; i++) {
				pile.Clear();

				for(j = 0; j < Data.ggd.ca; j++) {
					if(deck[j][i].Range != Data.ggd.draw) {
						pile.Add(deck[j][i]);
					}
				}
				hand.Set(pile);

				total = 0;
				total += chkanimals(hand);
				total += chkanimals3(hand);
				total += chkribbons(hand);
				total += chkribbonsp(hand);
				total += chkribbonsb(hand);
				total += chkms(hand);
				total += chkss(hand);
				total += chksimple(hand);
				total += chkbright(hand);

				j = chksuit(hand);
				total += j;
				if(j == 0) {
					total += chkpair(hand);
				}

				sum += total;
				ctb[i].Text = total.ToString();
				hand.Clear();
			}

			return sum;
		}

		private void Score() {
			int old = Data.s4et;
			var type = (SquareType)Data.ggd.deal[0];

			switch(type) {
			case SquareType.Cribbage:
				Data.s4et = scoreCribbedg();
				break;
			case SquareType.Poker:
				Data.s4et = scorePoker();
				break;
			case SquareType.GBPoker:
				Data.s4et = scoreGBPoker();
				break;
			case SquareType.BlackJack:
				Data.s4et = scoreBlackJack();
				break;
			case SquareType.KoiKoi:
				Data.s4et = scoreKoiKoi();
				break;
			}
			if(Data.s4et > old) {
				mUtils.mSound.PlayEffect("/Sound/pick.mp3");
				dm(BoardState.None, (Data.s4et-old).ToString());
			}

			infoupdate();
		}

		public override void Update() {
			if(deck == null) return;
			for(int i = 0; i < deck.Length; i++)
				deck[i].Update();
		}

		public override void infocolor(Android.Graphics.Color clr) {
			int i;
			TextScore.SetTextColor(clr);
			if(ctb != null) {
				for(i = 0; i < ctb.Length; i++)
					ctb[i].SetTextColor(clr);
			}
			if(rtb != null) {
				for(i = 0; i < rtb.Length; i++)
					rtb[i].SetTextColor(clr);
			}
		}

		private void makecolumns() {
			main.RemoveAllViews();

			int i;

			if(deck != null) {
				for(i = 0; i < deck.Count(); i++) {
					if(deck[i] != null) {
						deck[i].cHandler -= new Cards.CardHandler(tableau_cHandler);
						deck[i].clear(true);
					}
				}
			}

			deck = new DeckMT[Data.ggd.ca];
			rtb = new TextView[Data.ggd.ca];
			ctb = new TextView[Data.ggd.basecard];

			for(i = 0; i < Data.ggd.basecard; i++) {
				ctb[i] = new TextView(Card._Activity);
				ctb[i].Text = "0";
				ctb[i].SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
				ctb[i].TextAlignment = TextAlignment.Gravity;
				ctb[i].Gravity = GravityFlags.Center;
				main.AddView(ctb[i]);
			}

			for(i = 0; i < Data.ggd.ca; i++) {
				deck[i] = new DeckMT();
				deck[i].Multiselect = true;
				deck[i].sort = ComparisonType.Suit;
				main.AddView(deck[i].sp);
				deck[i].DropZone = true;
				deck[i].Active = true;
				deck[i].VisibleSelection = true;
				deck[i].cHandler += new Cards.CardHandler(tableau_cHandler);
				rtb[i] = new TextView(Card._Activity);
				rtb[i].Text = "0";
				rtb[i].SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
				rtb[i].TextAlignment = TextAlignment.Gravity;
				rtb[i].Gravity = GravityFlags.Center;
				main.AddView(rtb[i]);
			}

			allow = true;
		}

		public override void newgame(bool regenerate = false) {
			Data.reset = 0;
			Data.bonus = 0;
			allow = false;

			Data.state = 0;
			if(Data.score == 1) {
				Data.s4et = 0;
			} else if(Data.score == 2) {
				Data.s4et = -52;
			} else if(Data.score == 3) {
				Data.s4et = -52+Stat.vegas;
			}

			Data.User1 = 0;
			Data.show = 0;
			Data.time = 0;
			Data.stop = 0;

			Data.setggd();

			undo.Clear();
			dm(BoardState.Undo);

			StopTimer();

			if(!regenerate) {
				mUtils.mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
			}

			Data.setggd();

			makecolumns();

			if(Data.score == 2 || Data.score == 3) {
				if(Data.VegasLimit == 1) {
					Data.ggd.redeal = Data.ggd.draw-1;
				}
			}

			CColGen columns = new CColGen();

			columns.suits = Data.ggd.suits;
			columns.Decs = Data.ggd.numdeck+1;
			columns.Back = !(Data.ggd.allopen == 1);
			if(Data.ggd.cards != null) {
				columns.ranges = Data.ggd.cards;
			}
			columns.Generate(regenerate);

			deal(columns);

			Data.redeal2 = Data.ggd.redeal;
			Score();

			SetTextScore();

			infoupdate();
			
			resize();

			SpecialButtonState();
			dm(BoardState.UnProgress);
		}

		private void deal(CColGen c) {
			int i, j;
			int row, column;
			Card card;

			for(i = 0; i < Data.ggd.ca; i++) {
				for(j = 0; j < Data.ggd.basecard; j++) {
					row = Data.ggd.draw;
					column = Data.ggd.draw;

					deck[i].Add(new Card(row, column));
					deck[i][j].row = i;
					deck[i][j].col = j;

					if(Data.ggd.deal[2] == 1) {
						int pos = i*Data.ggd.basecard+j;
						if(Data.ggd.open[pos] == 1) deck[i][j].Disabled = true;
					}

					if(!deck[i][j].Disabled) {
						card = c.Get();
						deck[i][j].set(card.Suit, card.Range);
					}
				}
			}
		}

		public override void DealNext() {
		}

		public override void DealGolf() {
		}

		public override void autofinishStart() {
		}

		private int chkend() {
			int result = 0;

			Score();
			SetTextScore();

			if(Data.s4et >= (Stat.score[(int)Data.ggd.gid] > Data.ggd.deal[1] ?
											 Stat.score[(int)Data.ggd.gid] : Data.ggd.deal[1])) {
				result = 1;
			}
			return result;
		}

		private Card Selected() {
			Card c = null;
			for(int i = 0; i < Data.ggd.ca; i++) {
				if((c = deck[i].FirstSelected()) != null) {
					return c;
				}
			}
			return null;
		}

		public override bool ForMove(Card c) {
			if(c.Back) return false;
			if(Data.time == 0) StartTimer();

			int i;
			DeckMT d = DeckFromCard(c);
			if(d != null) {
				for(i = 0; i < Data.ggd.ca; i++) {
					deck[i].DeselectAll();
				}
				d.Select05(c);
				return true;
			}
			return false;
		}

		private bool Select(Card c) {
			if(c.Back) return false;
			if(Data.time == 0) StartTimer();

			int i;
			DeckMT d = DeckFromCard(c);
			if(d != null) {
				for(i = 0; i < Data.ggd.ca; i++) {
					deck[i].DeselectAll();
				}
				d.Select(c);
				return true;
			}
			return false;
		}

		private void Deselect() {
			int i = 0;

			for(i = 0; i < Data.ggd.ca; i++) {
				deck[i].DeselectAll();
			}
		}

		private static DeckMT DeckFromCard(Card c) {
			if(c.pd != null && c.pd is DeckMT) {
				return c.pd as DeckMT;
			}
			return null;
		}

		public override bool SaveStateToStream(Stream stream, bool isundo) {
			if(Data.state == 0) {
				Data.ToStream(stream);
				for(int i = 0; i < Data.ggd.ca; i++) {
					byte[] tmp = {211, 211, 211, (byte)i};
					deck[i].SaveToStream(tmp, stream);
				}
			} else
				return false;

			if(!isundo) undo.Save();
			return true;
		}

		public override bool LoadState(byte[] array, bool isundo=false) {
			if(array != null) {
				allow = false;
				if(Data.FromBytes(array)) {
					if(!isundo) undo.Load();
					dm(BoardState.Undo);
					dm(BoardState.SpecialButton);

					makecolumns();

					for(int i = 0; i < Data.ggd.ca; i++) {
						byte[] tmp = {211, 211, 211, (byte)i};

						deck[i].clear(false);
						deck[i].FromBytes(tmp, array);

						for(int j = 0; j < Data.ggd.basecard; j++) {
							deck[i][j].row = i;
							deck[i][j].col = j;
						}
					}

					Score();
					SetTextScore();
					infoupdate();
					StartTimer();
					resize();
					Data.stop = 0;

					return true;
				}
			}
			return false;
		}

		private static bool CanDrop(Card card, Card to) {
			if(to.Equals(card)) return false;
			if(to.Disabled) return false;
			return true;
		}

		private void tableau_cHandler(object sender, DeckArgs e) {
			if(Data.stop == 1) return;
			if(Data.time == 0) StartTimer();

			switch(e.Action) {
			case CardAction.None:
				Deselect();
				break;
			case CardAction.Drop: {
				Card to = e.obj2 as Card;
				if(to != null) {
					Card tmp = new Card(to.Suit, to.Range);
					to.set(e.Card.Suit, e.Card.Range);
					e.Card.set(tmp.Suit, tmp.Range);
				}
				Deselect();
				chk();
				break;
			}
			case CardAction.Tap: {
				dm(BoardState.ClearMsg);
				Card sel = Selected();
				if(sel == null) Select(e.Card);
				if(sel != null) {
					if(CanDrop(e.Card, sel)) {
						Card tmp = new Card(e.Card.Suit, e.Card.Range);
						e.Card.set(sel.Suit, sel.Range);
						sel.set(tmp.Suit, tmp.Range);
						Deselect();
					} else {
						Deselect();
					}
				}
				chk();
				break;
			}
			}
		}

		public override bool IsTarget(Card c, Card d) {
			return CanDrop(c, d);
		}

		public override bool IsTarget(Card c, Cards d) {
			return false;
		}

		private void chk() {
			var type = chkend();

			if(type != 0) {
				Data.stop = 0;
				undo.Clear();

				if(type == 1) {
					dm(BoardState.Win);
				} else {
					StopTimer();
					dm(BoardState.None, Res.ByName("YOULOST"));
				}
			}
		}

		private void SetTextScore() {
			int i;
			string str = "";

			string color = "♥♠♦♣";
			str += color[3] + " ";
			var type = (SquareType)Data.ggd.deal[0];
			switch(type) {
			case SquareType.KoiKoi:
				for(i = 0; i < KScore1.Count(); i++) {
					if(KScore1[i] != 0) {
						str += KScoreT[i]+" "+
							KScore1[i].ToString()+"("+
							KScore2[i].ToString()+") "+color[i%4]+" ";
					}
				}
				break;
			case SquareType.Cribbage:
				for(i = 0; i < Score1.Count(); i++) {
					str += ScoreT[i]+" "+Score1[i].ToString()+"("+Score2[i].ToString()+") "+
						color[i%4]+" ";
				}
				break;
			case SquareType.Poker:
				for(i = 0; i < PScore1.Count(); i++) {
					str += PScoreT[i]+" "+
						PScore1[i].ToString()+"("+PScore2[i].ToString()+") "+
						color[i%4]+" ";
				}
				break;
			case SquareType.GBPoker:
				for(i = 0; i < GBPScore1.Count(); i++) {
					str += GBPScoreT[i]+" "+
						GBPScore1[i].ToString()+"("+GBPScore2[i].ToString()+") "+
						color[i%4]+" ";
				}
				break;
			case SquareType.BlackJack:
				for(i = 0; i < BScore1.Count(); i++) {
					str += BScoreT[i]+" "+
						BScore1[i].ToString()+"("+BScore2[i].ToString()+") "+
						color[i%4]+" ";
				}
				break;
			}

			TextScore.Text = str;
		}

		private void size(int w, int h) {
			panelWidth = w;
			panelHeight = h;

			if(deck == null) return;

			resize();
		}

		private void resize() {
			int w = panelWidth;
			int h = panelHeight;


			int dp20 = (int)(20*Data.metrics.Density);
			int dp40 = (int)(40*Data.metrics.Density);

			if(w == 0 || h == 0 || !allow) return;

			if(Data.ggd.ca == 0) return;

			int cc = Data.ggd.ca;
			int rr = Data.ggd.basecard;

			int lw = w/(rr+1);

			int cw = (int)(lw*0.8);
			int ch = Card.shfromw(cw);

			for(; ((cw+main.horizontalSpacing*2)*rr+dp20) >= w; cw--);
			ch = Card.shfromw(cw);
			for(; (ch+main.verticalSpacing*2)*cc >= h-dp40; ch--);
			cw = Card.swfromh(ch);

			Cards._cw = cw;
			Cards._ch = ch;

			main.SetWH(w, h);
			int j = 0;
			for(; j < rr; j++) {
				ctb[j].SetWidth(cw);
				ctb[j].SetHeight(dp40);
			}
			if(w < h) { // Отображение в колонку
				// Расчетная высота отображения основных карт
				int hh = h-(ch+main.verticalSpacing)*cc-dp40;
				if(hh < 0) hh = ch; // Если слишком мало места вообще, то ставим в нижнем ряду
				TextScore.Gravity = GravityFlags.Bottom | GravityFlags.CenterHorizontal;
				TextScore.SetHeight(hh);
				TextScore.SetWidth(w);
				TextScore.SetX(0);
				TextScore.SetY(h-hh);
			} else { // Отображение в строку (кол-во строк не будет меняться)
				// Расчетная ширина отображения основных карт
				int ww = (w-dp20-(cw+main.horizontalSpacing*2)*rr)/2;
				TextScore.Gravity = GravityFlags.Top | GravityFlags.Left;
				TextScore.SetHeight(h);
				TextScore.SetWidth(ww);
				TextScore.SetX(0);
				TextScore.SetY(0);
			}

			j = 0;
			for(; j < Data.ggd.ca; j++) {
				deck[j].Size(lw*rr, ch);
				rtb[j].SetWidth(dp20);
				rtb[j].SetHeight(ch);
			}
		}
	}
}
