using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Java.Lang;
using System.IO;
using Android.OS;
using Exception = System.Exception;
using mUtils;

namespace fenmevan
{
    public class FrameBoard : CGameEngine
    {
        public LinearLayout panel;
        public RelativeLayout main;
        public RowLayout  main2 ;
        DeckUniversal[] work;
        DeckUniversal[] target;
        DeckUniversal coloda;
        Cards list;
		Deck3 coloda3;
        Card T_sr;
        List<Card> tomove;
        List<View> tomovebase;
        List<View> tomovetarget;
		bool allow;
		int dy; //высота панели, на которой не размещаются карты при растяжении
		int panelWidth; //высота, ширина панели
		int panelHeight;
		
        public override void Dispose() {
        }

		public override void OnLayoutChange(View.LayoutChangeEventArgs e) {
			size(e.Right-e.Left, e.Bottom-e.Top);
		}
		
        public override void DealNext() {
            if (tomove != null && tomove.Count > 0) {
                T_sr = tomove[0];
                Data.stop = 1;
                fakecardmove(tomovebase[0].getRelativeLeft(canva), tomovebase[0].getRelativeTop(canva),
                        tomovetarget[0].getRelativeLeft(canva), tomovetarget[0].getRelativeTop(canva), 200,
                        T_sr);
                tomove.RemoveAt(0);
                tomovebase.RemoveAt(0);
                tomovetarget.RemoveAt(0);

                Card._Handler.PostDelayed(() => {
                    T_sr.Hidden = false;
                    fakecardremove();
                    dm(BoardState.DealNext);
				}, 350);
            } else {
                Data.stop = 0;
                chk();
            }
        }
		
        public override void DealGolf() {
        }

		public override void autofinishStart() {
		}
        bool CanMoveTo(Card c, object tr) {
            if (tr is Card) {
                Card card = tr as Card;
                if (card.pd is DeckUniversal) {
					return CanDrop(card.pd as DeckUniversal, c);
                }
            } else if (tr is DeckUniversal) {
                DeckUniversal deck = tr as DeckUniversal;
				return CanDrop(deck, c);
            }
            return false;
        }


        public override bool ForMove(Card c) {
            if (c.Back) return false;
			if (Data.time == 0) StartTimer();
            if(c.pd is DeckUniversal && ((DeckUniversal)c.pd).Spec.HasBitFlag(Special.Lock)) return false;
            if (coloda3.Contains(c)) {
                coloda3.Select05(c);
                for (int i = 0; i < Data.ggd.ca; i++) {
                    work[i].DeselectAll();
                }
                for (int i = 0; i < Data.ggd.ct; i++) {
                    target[i].DeselectAll();
                }
                return true;
            }
            return false;
        }

        public override bool SaveStateToStream(Stream stream, bool isundo) {
            if (Data.state != (int)BoardState.None) return false;
            Data.ToStream(stream);
            byte[] marker;
            for (int i = 0; i < Data.ggd.ca; i++) {
                marker = new byte[4] { 211, 211, 211, (byte)i };
                work[i].SaveToStream(marker, stream);
            }
            for (int i = 0; i < target.Length; i++) {
                marker = new byte[4] { 212, 212, 212, (byte)i };
                target[i].SaveToStream(marker, stream);
            }
            marker = new byte[4] { 213, 213, 213, (byte)1 };
            coloda.SaveToStream(marker, stream);
            marker = new byte[4] { 214, 214, 214, (byte)1 };
            coloda3.SaveToStream(marker, stream);
            marker = new byte[4] { 215, 215, 215, (byte)1 };
            list.SaveToStream(marker, stream);
            if (!isundo) {
                undo.Save();
            }
            return true;
        }

        public override bool LoadState(byte[] array, bool isundo = false) {
            if (array == null) return false;
	        allow = false;
            byte[] marker;
            if (Data.FromBytes(array) == true) {
                dm(BoardState.Undo);
                dm(BoardState.SpecialButton);
                makecolumns();
                setbaseimages(false);
                for (int i = 0; i < Data.ggd.ca; i++) {
                    marker = new byte[4] { 211, 211, 211, (byte)i };
                    work[i].clear(false);
                    work[i].FromBytes(marker, array);
                }
                for (int i = 0; i < target.Length; i++) {
                    marker = new byte[4] { 212, 212, 212, (byte)i };
                    target[i].clear(false);
                    target[i].FromBytes(marker, array);
                	target[i].State();
                }
                marker = new byte[4] { 213, 213, 213, (byte)1 };
                coloda.clear(false);
                coloda.FromBytes(marker, array);
                coloda.State();
                marker = new byte[4] { 214, 214, 214, (byte)1 };
                coloda3.clear(false);
                coloda3.FromBytes(marker, array);
                marker = new byte[4] { 215, 215, 215, (byte)1 };
                list.clear(false);
                list.FromBytes(marker, array);
                PanelState();
                infoupdate();
                StartTimer();
                Data.stop = 0;
                return true;
            }
            return false;
        }

        public void PanelState() {
            panel.RemoveAllViews();
            if (Data.BaseTop == 0) {
                panel.AddView(main);
                panel.AddView(main2);
            }
            else {
                panel.AddView(main2);
                panel.AddView(main);
            }
            resize();
        }
        public override void Update() {
            if (work != null) {
                for (int i = 0; i < work.Length; i++) {
                    work[i].Update();
                }
            }
            if (target != null) {
                for (int i = 0; i < target.Length; i++) {
                    target[i].Update();
                }
            }
            if (coloda != null && coloda != null) coloda.Update();
            if (coloda3 != null && coloda3 != null) coloda3.Update();
        }

        public override void TimerProc() {
            Data.time++;
            if (Data.ggd.IgnoreFreeCellRestriction == 0) {
            	if (Data.score == ScoreRule.Standart) {
                	if (Data.time % 10 == 0) {
                    	if (Data.s4et - 2 >= 0) Data.s4et -= 2;
                	}
            	}
            }
            infoupdate();
        }

        void Score(int s) {
            if (Data.ggd.IgnoreFreeCellRestriction == 0) {
                if (Data.score == ScoreRule.Standart) {
                    Data.s4et += s;
                    if (Data.s4et < 0) Data.s4et = 0;
	                infoupdate();
                }
				else if(Data.score == ScoreRule.VegasStandart || Data.score == ScoreRule.VegasCumulative) {
	                Data.s4et += s/2;
	                infoupdate();
				}
            }
        }

        void makecolumns() {
            main2.RemoveAllViews();
            main.RemoveAllViews();
            if (work != null) {
                for (int i = 0; i < work.Count(); i++) {
                    if (work[i] != null) {
                        work[i].cHandler -= work_cHandler;
                        work[i].clear(false);
                    }
                }
            }
            if (target != null) {
                for (int i = 0; i < target.Count(); i++) {
                    if (target[i] != null) {
                        target[i].cHandler -= target_cHandler;
                        target[i].clear(true);
                    }
                }
            }
            if (coloda != null) {
                coloda.cHandler -= Coloda_cHandler;
                coloda.clear(true);
            }
            if (coloda3 != null) {
                coloda3.cHandler -= coloda3_cHandler;
                coloda3.clear(true);
            }
            work = new DeckUniversal[Data.ggd.ca];
            target = new DeckUniversal[Data.ggd.ct];
            coloda = new DeckUniversal();
	        coloda.Type = DeckType.Stack;
            coloda3 = new Deck3();
            list = new Cards();
            list.Multiselect = true;
            for (int i = 0; i < Data.ggd.ca; i++) {
                work[i] = new DeckUniversal();
                work[i].OneCard = true;
                work[i].FreeCell = i;
                work[i].Active = true;
                work[i].DropZone = true;
                work[i].Back = false;
                work[i].Multiselect = false;
                work[i].Text = i.ToString();
                if (Data.ggd.all[i] == -1) work[i].Type = DeckType.Null; else work[i].Type = DeckType.Tableau;
                work[i].U0 = i;
                if (Data.ggd.Spec != null)  work[i].Spec = Data.ggd.Spec[i];
                else work[i].Spec = Special.None;
                if (Data.ggd.tableausequence != null) work[i].SEQ = Data.ggd.tableausequence[i];
                else work[i].SEQ = Data.ggd.sequence;
                work[i].cHandler += work_cHandler;
                main.AddView(work[i].sp);
            }
            for (int i = 0; i < target.Length; i++) {
                target[i] = new DeckUniversal();
                target[i].OneCard = true;
                target[i].Active = true;
                target[i].Back = false;
                target[i].DropZone = true;
	            target[i].Type = DeckType.Foundation;
                if (Data.ggd.targetorcell != null) target[i].FreeCell = Data.ggd.targetorcell[i];
                else target[i].FreeCell = 0;
                if (Data.ggd.TSpec != null) target[i].Spec = Data.ggd.TSpec[i];
                else target[i].Spec = Special.None;
                if (Data.ggd.TargetBuild != null) target[i].Build = Data.ggd.TargetBuild[i];
                if (Data.ggd.TargetBase != null) target[i].TargetBase = Data.ggd.TargetBase[i];
                if(i >= Data.ggd.targetsequence.Count())  target[i].SEQ = Data.ggd.targetsequence[0];
                else target[i].SEQ = Data.ggd.targetsequence[i];
                main2.AddView(target[i].sp);
                target[i].cHandler += target_cHandler;
            }
            if (Data.ggd.NoMainDeck == 0) {
                coloda.OneCard = true;
                coloda.Back = true;
                coloda.Active = true;
                coloda.Multiselect = true;
	            coloda.Type = DeckType.Stack;
                coloda3.Active = true;
                coloda3.Back = false;
                coloda3.Multiselect = true;
                coloda3.OneCard = false;
                main2.AddView(coloda3.sw);
                main2.AddView(coloda.sp);
                coloda.cHandler += Coloda_cHandler;
                coloda3.cHandler += coloda3_cHandler;
            }
			allow = true;
			resize();
        }

        // * игровые проверки * перемещения, раздачи
        #region move
        void Coloda_cHandler(object sender, DeckArgs e) {
            coloda_PointerPressed(sender);
        }
        void target_cHandler(object sender, DeckArgs e) {
            target_PointerPressed(sender);
        }
        void work_cHandler(object sender, DeckArgs e) {
            deck_PointerPressed(sender);
        }
        public override void newgame(bool regenerate = false) {
            Data.reset = 0;
            allow = false;
            Data.state = (int)BoardState.None;
            if (Data.score == ScoreRule.Standart) Data.s4et = 0;
            else if(Data.score == ScoreRule.VegasCumulative) Data.s4et = -52;
            else if(Data.score == ScoreRule.VegasStandart) Data.s4et = -52 + Stat.vegas;
            Data.User1 = 0;
            Data.time = 0;
            Data.stop = 0;
            Data.setggd();
            undo.Clear();
            dm(BoardState.ClearMsg);
            dm(BoardState.Undo);
            StopTimer();
            if (!regenerate) mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
            Data.setggd();
            makecolumns();
            setbaseimages(false);
            if (Data.score == ScoreRule.VegasStandart|| Data.score == ScoreRule.VegasCumulative) {
                if (Data.VegasLimit == 1) Data.ggd.redeal = Data.ggd.draw - 1;
            }
            CColGen c = new CColGen();
            c.suits = Data.ggd.suits;
            c.Decs = Data.ggd.numdeck + 1;
            c.Back = (Data.ggd.allopen != 1);
            if(Data.ggd.cards != null) c.ranges = Data.ggd.cards;
            c.Generate(regenerate);
            if (Data.ggd.SetBase > 0) {
                int i = 0;
                Card cD1 = c.Get();
                int pos = 0;
                int suitx = cD1.Suit;
                while (target[pos].FreeCell > 0) pos++;
                if (pos < Data.ggd.ct) {
                    target[pos].Add(cD1);
                    Data.ggd.basecard = cD1.Range;
                    setbaseimages(false);
                    i++;
                    while (i < Data.ggd.SetBase) {
                        pos = 0;
                        while (pos < Data.ggd.ct && (target[pos].FreeCell > 0 || target[pos].Count > 0)) ++pos;
                        if (pos >= Data.ggd.ct) break;
                        suitx++;
                        if (suitx >= 4) suitx = 0;
                        cD1 = c.Get(suitx, Data.ggd.basecard);
                        if (cD1 == null) break;
                        target[pos].Add(cD1);
                        i++;
                    }
                }
            }
            deal(c);
            Data.redeal2 = Data.ggd.redeal;
            coloda.State();
            PanelState();
            infoupdate();
            dm(BoardState.UnProgress);
        }

        void deal(CColGen c) {
            Card x = null;
            while ((x = c.Get()) != null) {
                x.Back = true;
                coloda.Add(x);
            }
        }
        Card Selected() {
            Card x;
            if ((x = coloda3.FirstSelected()) != null) return x;
            for (int i = 0; i < work.Count(); i++) {
                if ((x = work[i].FirstSelected()) != null) return x;
            }
            for (int i = 0; i < target.Count(); i++) {
                if (target[i].FreeCell != 0) {
                    if ((x = target[i].FirstSelected()) != null) return x;
                }
            }
            return x;
        }
        int chkend() {
            bool empty = true;
            for (int i = 0; i < work.Length; i++) {
                if (work[i].Count == 0) {
                    empty = false;
                    break;
                }
            }
            if (empty) return 1;
            if (coloda3.Count > 0) {
                for (int i = 0; i < work.Length; i++) {
                    if (CanDrop(work[i], coloda3[0])) {
                        empty = true;
                        break;
                    }
                }
                for (int i = 0; i < target.Length; i++) {
                    if (CanDrop(target[i], coloda3[0])) {
                        empty = true;
                        break;
                    }
                }
            } else empty = true;
            if (!empty) return -1;
            return 0;
        }

        void Deselect() {
            int i = 0;
            for (i = 0; i < Data.ggd.ca; i++) {
                work[i].DeselectAll();
            }
            for (i = 0; i < Data.ggd.ct; i++) {
                target[i].DeselectAll();
            }
            coloda3.DeselectAll();
        }

        void coloda3Remove(Card c) {
            coloda3.Remove(c, false);
            if (coloda3.Count == 0 && list.Count > 0) {
                for (int i = Data.ggd.draw; list.Count > 0 && i > 0; i--) {
                    Card x = list[list.Count - 1];
                    list.Remove(x);
                    coloda3.Insert(x, 0);
                }
            }
        }

        void setbaseimages(bool empty = false) {
            for (int i = 0; i < target.Length; i++) {
                target[i].State();
            }
        }


        public FrameBoard(RelativeLayout cnv) : base(cnv) {
            panel = new LinearLayout(Card._Activity);
            main = new RelativeLayout(Card._Activity);
            main2 = new RowLayout(Card._Activity);
            canva.AddView(panel);
            panel.Orientation = Orientation.Vertical;            
	        Stat.Load();
        }

        void coloda3_cHandler(object sender, DeckArgs e) {
            if (Data.stop == 1) return;

            if (e.Card == null) { coloda3_PointerPressed(sender); return; }
            switch (e.Action) {
                case CardAction.Tap:
                    DeckUniversal tar = PossibleTarget(e.Card);
                    if (tar != null) {
                        Data.User1++;
                        if (Card.SAnimation) {
                            tomove = new List<Card>();
                            tomovebase = new List<View>();
                            tomovetarget = new List<View>();
                            tomove.Add(e.Card);
                            tomovebase.Add(coloda3.sw);
                            tomovetarget.Add(tar.sp);
                            coloda3Remove(e.Card);
                            tar.Insert(e.Card, 0);
                            e.Card.Hidden = true;
                            Score(50);
                            Deselect();
                            DealNext();
                            return;
                        } else {
                            coloda3Remove(e.Card);
                            tar.Insert(e.Card, 0);
                            Score(50);
                            Deselect();
                        }
                    } else { chk(); return; }
                    break;
                case CardAction.Drop:
                    object dobj = e.obj;
                    if (dobj == null) {
                        Deselect();
                    } else {
                        if (dobj is DeckUniversal) {
                            DeckUniversal deck = dobj as DeckUniversal;
                            if (CanMoveTo(e.Card, deck)) {
                                Data.User1++;
                                coloda3Remove(e.Card);
                                deck.Insert(e.Card, 0);
                                if (deck.Type == DeckType.Foundation) Score(-150);
                                else Score(deck.Count==0?100:50);
                                Deselect();
                                chk();
                            }
                        }
                        Deselect();
                    }
                    break;
                case CardAction.None: break;
                case CardAction.DTap: break;
            }
            Deselect();
        }

        void deck_PointerPressed(object sender) {
            if (Data.stop == 1) return;
			if (sender is DeckUniversal) {
				DeckUniversal deck = sender as DeckUniversal;
				if (deck.Type == DeckType.Tableau) {
					Card c = Selected();
					if (c == null) {
                        if (coloda3.Count>0) c = coloda3[0];
                        else return;
					}
					if (CanMoveTo(c, deck)) {
						Data.User1++;
						if (Card.SAnimation) {
							if (c.pd is DeckUniversal) {
								DeckUniversal from = c.pd as DeckUniversal;
								tomove = new List<Card>();
								tomovebase = new List<View>();
								tomovetarget = new List<View>();
								tomove.Add(c);
								tomovebase.Add(from.sp);
								tomovetarget.Add(deck.sp);
								from.Remove(c,false);
								deck.Insert(c, 0);
								c.Hidden = true;
								Score(100);
								Deselect();
								DealNext();
								return;
							}
							else if (c.pd is Deck3) {
								tomove = new List<Card>();
								tomovebase = new List<View>();
								tomovetarget = new List<View>();
								tomove.Add(c);
								tomovebase.Add(coloda3.sw);
								tomovetarget.Add(deck.sp);
								coloda3Remove(c);
								deck.Insert(c, 0);
								c.Hidden = true;
								Score(deck.Count==0?100:50);
								Deselect();
								DealNext();
								return;
							}
						}
						else {
	                        if (c.pd is DeckUniversal) {
                            	(c.pd as DeckUniversal).Remove(c, false);
                            	deck.Insert(c, 0);
                            	Score(100);
                            	Deselect();
                        	}
                        	else if (c.pd is Deck3) {
                            	coloda3Remove(c);
                            	deck.Insert(c, 0);
                            	Score(deck.Count==0?100:50);
                            	Deselect();
                        	}
						}
					}
				}
			}
            chk();
        }

        public override int SpecialThread() {
            if (Data.ggd.ReShuffle == 1) {
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                Data.User1 = 0;
                CColGen c = new CColGen();
                c.suits = Data.ggd.suits;
                c.Decs = Data.ggd.numdeck + 1;
                if(Data.ggd.cards != null) c.ranges = Data.ggd.cards;
                c.Generate(false);
                for (int i = 0; i < Data.ggd.ct; i++) {
                    if (target[i].FreeCell == 0) {
                        for (int n = 0; n < target[i].Count; n++) {
                            c.Get(target[i][n].Suit, target[i][n].Range);
                        }
                    }
                }
                for (int i = 0; i < Data.ggd.ca; i++) {
                    work[i].clear(false);
                }
                for (int i = 0; i < Data.ggd.ct; i++) {
                    if (target[i].FreeCell != 0) target[i].clear(false);
                }
                deal(c);
                Data.redeal2--;
                coloda.State();
                return 1;
            }
            if (Data.ggd.ReShuffle == 2) {
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                Data.User1 = 0;
                CColGen c = new CColGen();
                c.suits = Data.ggd.suits;
                c.Decs = Data.ggd.numdeck + 1;
                c.Generate(false);
                for (int i = 0; i < Data.ggd.ct; i++) {
                    if (target[i].FreeCell == 0) {
                        for (int n = 0; n < target[i].Count; n++) {
                            c.Get(target[i][n].Suit, target[i][n].Range);
                        }
                    }
                }
                for (int i = 0; i < Data.ggd.ca; i++) {
                    work[i].clear(false);
                }
                for (int i = 0; i < Data.ggd.ct; i++) {
                    if (target[i].FreeCell != 0) target[i].clear(false);
                }
                deal(c);
                Data.redeal2--;
                coloda.State();
                return 1;
            }
            if (Data.ggd.ReShuffle == 77) {
                if (Data.User1 == 0) {
                    mSound.PlayEffect("/Sound/Error.mp3");
                    return 0;
                }
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                CColGen c = new CColGen();
                c.suits = Data.ggd.suits;
                c.Decs = Data.ggd.numdeck + 1;
                c.Generate(false);
                for (int i = 0; i < Data.ggd.ct; i++) {
                    if (target[i].FreeCell == 0) {
                        for (int n = 0; n < target[i].Count; n++) {
                            c.Get(target[i][n].Suit, target[i][n].Range);
                        }
                    }
                }
                for (int i = 0; i < Data.ggd.ca; i++) {
                    work[i].clear(false);
                }
                for (int i = 0; i < Data.ggd.ct; i++) {
                    if (target[i].FreeCell != 0) target[i].clear(false);
                }
                deal(c);
                Data.User1 = 0;
                Data.redeal2--;
                coloda.State();
                return 1;
            }
            if (Data.ggd.ReShuffle == 3) {
                mSound.PlayEffect("/Sound/Shuffle_Cards.mp3");
                Data.User1 = 0;
                for (int i = 0; i < Data.ggd.ca; i++) {
                    if (work[i].Spec.HasBitFlag(Special.WorkAndWaste) || work[i].Spec.HasBitFlag(Special.Waste)) {
                        while (work[i].Count > 0) {
                            Card x = work[i][0];
                            work[i].Remove(x, false);
                            coloda.Add(x);
                        }
                    }
                }
                Data.redeal2--;
                coloda.State();
                return 1;
            }
            return 0;
        }

        void coloda_PointerPressed(object sender) {
            if (Data.stop == 1) return;
            if (Data.time == 0) StartTimer();
            if(Data.ggd.FillEmptySpaces == 2) {
                return; //выбрали в список столбцов,один из столбцов - coloda.
            }
            if (coloda3.Count > 0) {
                mSound.PlayEffect("/Sound/Error.mp3");
                return;
            }
            if (coloda.Count > 0) {
                Card x = null;
                while (coloda3.Count > 0) {
                    x = coloda3[0];
                    coloda3.Remove(x, false);
                    list.Add(x);
                }
                int i = Data.ggd.draw;
                for (int n = coloda.Count - 1; n >= 0 && i > 0; n--) {
                    Card x1 = coloda[n];
                    coloda.Remove(x1, false);
                    coloda3.Add(x1);
                    --i;
                }
            } else {
                if (Data.redeal2 > 0) {
                    if (list.Count > 0 || coloda3.Count > 0) {
                        mSound.PlayEffect("/Sound/Dealing_Cards.mp3");
                        Card x = null;
                        while (coloda3.Count > 0) {
                            x = coloda3[0];
                            coloda3.Remove(x, false);
                            list.Add(x);
                        }
                        x = null;
                        while (list.Count > 0) {
                            x = list[list.Count - 1];
                            list.Remove(x);
                            coloda.Add(x);
                        }
                        Data.redeal2--;
                        if (Data.score == ScoreRule.Standart) {
                            int sc = 0;
                            if (Data.ggd.draw == 3 && Data.ggd.redeal - Data.redeal2 > 3) sc = -20;
                            else if (Data.ggd.draw == 2 && Data.ggd.redeal - Data.redeal2 > 2) sc = -60;
                            else if (Data.ggd.draw == 1 && Data.ggd.redeal - Data.redeal2 > 1) sc = -100;
                            if (Data.ggd.NoTimeBonus == 0) {
                                Score(sc);
                            }
                        }
                    } else {
                        mSound.PlayEffect("/Sound/Error.mp3");
                    }
                } else {
                    mSound.PlayEffect("/Sound/Error.mp3");
                }
            }
        }
        void coloda3_PointerPressed(object sender) {
            if (Data.stop == 1) return;
            if (coloda3.Count > 0) {
                if (Data.time == 0) StartTimer();
                if (coloda3[coloda3.Count - 1].IsSelected) {
                    coloda3[coloda3.Count - 1].Deselect();
                } else {
                    Deselect();
                    coloda3[coloda3.Count - 1].Select();
                    if (Data.ggd.basecard == 0) {
                        Data.ggd.basecard = coloda3[coloda3.Count - 1].Range;
                        setbaseimages(false);
                    }
                }
            }
        }
        void target_PointerPressed(object sender) {
            if (Data.stop == 1) return;
            if (sender is DeckUniversal) {
                DeckUniversal deck = sender as DeckUniversal;
                if (deck.Type == DeckType.Foundation && deck.Count == 0 && deck.FreeCell != 0) {
                    Card c = Selected();
                    if (c == null) {
                        if (coloda3.Count > 0) c = coloda3[0];
                        else return;
                    }
                    if (CanMoveTo(c, deck)) {
                        Data.User1++;
                        if (Card.SAnimation) {
                            if (c.pd is DeckUniversal) {
                                DeckUniversal from = c.pd as DeckUniversal;
                                tomove = new List<Card>();
                                tomovebase = new List<View>();
                                tomovetarget = new List<View>();
                                tomove.Add(c);
                                tomovebase.Add(from.sp);
                                tomovetarget.Add(deck.sp);
                                from.Remove(c, false);
                                deck.Insert(c, 0);
                                c.Hidden = true;
                                Score(100);
                                Deselect();
                                DealNext();
                            } else if (c.pd is Deck3) {
                                tomove = new List<Card>();
                                tomovebase = new List<View>();
                                tomovetarget = new List<View>();
                                tomove.Add(c);
                                tomovebase.Add(coloda3.sp);
                                tomovetarget.Add(deck.sp);
                                coloda3Remove(c);
                                deck.Insert(c, 0);
                                c.Hidden = true;
                                Score(-150);
                                Deselect();
                                DealNext();
                            }
                        } else {
                            if (c.pd is DeckUniversal) {
                                (c.pd as DeckUniversal).Remove(c, false);
                                deck.Insert(c, 0);
                                Score(100);
                                Deselect();
                                chk();
                            }
                            else if (c.pd is Deck3) {
                                coloda3Remove(c);
                                deck.Insert(c, 0);
                                Score(-150);
                                Deselect();
                                chk();
                            }
                        }
                    }
                }
            }
        }
        bool CheckRanges(int range, int pos) {
            for (int i = 0; i < work.Length; i++) {
                if (work[i].Count > 0) {
                    if (work[i][0].Range == range) return false;
                    if (work[i][0].Range > range && work[i].FreeCell < pos) return false;
                    if (work[i][0].Range < range && work[i].FreeCell > pos) return false;
                }
            }
            return true;
        }
        bool CanDrop(DeckUniversal d, Card c) {
            if (d.Type == DeckType.Tableau) {
                if (c.pd is DeckUniversal) return false;
                if (d.Count == 0) {
                    return CheckRanges(c.Range, d.FreeCell);
                } else {
                    if (d[0].Range == c.Range) return true;
                }
                return false;
            } else if (d.Type == DeckType.Foundation) {
                if (d.Count == 0) {
                    return true;
                }
				if (Data.ggd.open[0] > 0) {
					if (d[0].Range == c.Range) {
	                    return true;
					}
                }
            }
            return false;
        }
        DeckUniversal PossibleTarget(Card c) {
            for (int i = 0; i < work.Length; i++) {
                if (work[i].Count == 0) continue;
                if (CanDrop(work[i], c)) return work[i];
            }
            return null;
        }
        void chk() {
            int i;
            if ((i = chkend()) != -1) {
                if (i == 1) {
                    Data.stop = 0;
                    dm(BoardState.Win);
                }
            } else dm(BoardState.None, Res.ByName("YOULOST"));
        }
        #endregion
        #region sizes

        void size(int w, int h) {
            panelWidth = w;
            panelHeight = h;
            if(work != null) resize();
        }
        static int lenh(int ch,int dz) {
	        int a1 = 0,a=0;
	        for (int i = 0; i < Data.ggd.deal.Length; i++) {
		        if(Data.ggd.NoBuild!=null) a+=ch*Data.ggd.NoBuild[i];
	            a1 = ((dz==0?ch:dz) * i)+a;
            	
            }
            a1 += ch;
            return a1;
        }
		
		
        void resize() {
            int w = panelWidth;
            int h = panelHeight;
			if (w == 0 || h == 0|| !allow) return;
            //вычислим ширину основной(рабочий стол раскладки помимо любых других стоп-контейнеров) 
            //панели в картах
            int i, n;
            int rwf = 1;
            for (i = 0; i < Data.ggd.deal.Length; i++) {
                if (Data.ggd.deal[i] > rwf) rwf = Data.ggd.deal[i];
            }
            int t = Data.ggd.ct + ((Data.ggd.NoMainDeck == 0) ? 2 : 0);
            if (rwf < t) rwf = t;
            int nbgeneral = 0;
            int w1 = w / rwf;
            int h1;
            int off1 = 0;
            int h_stock = 0;
            int stock_h = 0;
            int stock_w = 0;
            int pa = 0;
            int off3 = 0;
            int cofs = 0;
            if (Data.ggd.NoBuild != null) for(i=0;i<Data.ggd.ca;i++) nbgeneral+=Data.ggd.NoBuild[i];
            if (w > h) {
                stock_h = h/(Data.ggd.deal.Length + 1+nbgeneral);
                do {
                    stock_h++;
                    h_stock = 0;
                    stock_w = (int)(Card.swfromh(stock_h) * 0.95);
                    if (!(lenh(stock_h, h_stock) < (h-stock_h)*0.8)) break;
                } while (stock_w * rwf < w-rwf*2);
                while (w <= (stock_w * rwf)) --stock_w;
                stock_h = Card.shfromw(stock_w);
            } else {
                do {
                    w1--;
                    stock_w = (int)(w1 * 0.95);
                    stock_h = Card.shfromw(stock_w);
                    h_stock = 0;
                } while (lenh(stock_h, h_stock) > h - stock_h && w1 > 1);
            }

            Data.cw = stock_w - 2;
            Data.ch = stock_h - 2;
            Cards._ch = (int)(Data.ch * (coloda.SRC));
            Cards._cw = Card.swfromh(Cards._ch);
			ChkCardSize();
                    
            pa = stock_h;
            dy = (h - pa);
            panel.SetWH(w, h);
            main.SetWH(w, dy);
            main2.SetWH(w, pa);
            h1 = (h - stock_h - lenh(stock_h, h_stock)) / 2;
            off3 = 0;
            off1 = 0;
	        
            cofs = (h1 > 1 ? h1 : 0);
            List<Point> pTab = new List<Point>();
            for (i = 0; i < Data.ggd.deal.Length; i++) {
	            if (Data.ggd.NoBuild != null) cofs += stock_h * Data.ggd.NoBuild[i];
	            off3 = ((h_stock == 0 ? stock_h : h_stock) * i) + cofs;
                off1 = (w - Data.ggd.deal[i] * (2 + stock_w)) / 2;
                for (n = Data.ggd.deal[i] - 1; n >= 0; n--) {
	                Point p = new Point();
	                p.Y = off3;
	                p.X = off1 + n * stock_w;
	                pTab.Add(p);
                    
                }
            }
            for (i = 0; i < work.Length; i++) {
                work[i].Size();
                work[i].sp.SetXY(
		            pTab[Data.ggd.ca - i - 1].X,
		            pTab[Data.ggd.ca - i - 1].Y
                );
            }
            for (n = 0; n < target.Length; n++) {
                target[n].Size(w1);
            }
            if (Data.ggd.NoMainDeck == 0) {
                coloda.Size();
                coloda3.Size((int)(Cards._cw * 1.5), Cards._ch);
            }
        }
        #endregion

		public override bool IsTarget(Card c, Card d) {
            return CanMoveTo(c, d);
		}
		public override bool IsTarget(Card c, Cards d) {
            return CanMoveTo(c, d);
		}
	}
}
