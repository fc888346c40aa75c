/*
 * Builds and runs a solitaire-style card board on Android. makecolumns first detaches and clears
 * any existing piles. It then rebuilds the tableau columns, foundations, reserves, stock and waste
 * from the layout description in Data.ggd, and adds their views to the main and main2 rows or to
 * panel. Update refreshes whichever piles exist, while TimerProc and Score change the shared Data
 * counters and call infoupdate. setsp runs from Score and writes foundation labels only after
 * makecolumns has turned on spinfo. Taps and drags on the stock both lead to
 * coloda_PointerPressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using mUtils;

namespace fenmevan
{
    public partial class Board : CGameEngine
    {
        public LinearLayout panel;
        public RowLayout    main,
                            main2;
        /// <summary>
        /// Turned on by makecolumns only when a foundation uses the AnyButExist build or the layout
        /// has jokers; setsp and infocolor touch labels only while it is set.
        /// </summary>
        private bool        spinfo = false;
        /// <summary>
        /// Tableau columns, one per Data.ggd.ca, rebuilt on each makecolumns call.
        /// </summary>
        private Deck2 []    deck;
        private Deck []     target;
        private Deck        coloda;
        private DeckR       reserv;
        private DeckUniversal []    reserve;
        private ScrollView  rsw;
        private LinearLayout    rsp;
        private Cards       list;
        private Deck3       coloda3;
        /// <summary>
        /// Osmosis is set when any foundation's TargetBuild is Ranges.AnyButExist.
        /// </summary>
        private bool        Osmosis,
                            allow = true;
        /// <summary>
        /// Indexes of the tableau columns that Data.ggd.all marks as stock or waste; they stay 0
        /// when no column is marked.
        /// </summary>
        private int         colodaf,
                            wastef;
        // Temporals
        private Card        T_sr;
        Deck2               T_sd;
        Deck                T_sd2;
        Deck2               T_td2;
        Deck                T_td;
        private bool        T_cont;
        private List<int>   numdecks;
        private List<Card>  cardds;
        private int         dy;
        private double      Width,  
                            Height;
        public override void Dispose()
        {
        }

        public override void TimerProc()
        {
            // Data.time counts ticks. In score mode 1, every tenth tick removes 2 from s4et, but
            // only when s4et is at least 2, so it never goes negative; a score of 1 stays at 1.
            Data.time++;
            if (Data.score == 1 && Data.time % 10 == 0)
                if (Data.s4et - 2 >= 0)
                    Data.s4et = Data.s4et - 2;
            infoupdate();
        }
        private void setsp()
        {
            if (Osmosis && spinfo)
            {
                // Osmosis labels list each foundation's card ranges from the last index down to
                // index 0, separated by spaces.
                for (int u = 0; u < target.Count(); u++)
                {
                    String x = "";
                    for (int y = target[u].Count - 1; y >= 0; y--)
                    {
                        x = x + Card.getRange(target[u][y].Range) + " ";
                    }
                    target[u].Label = x;
                }
            }
            if (Data.ggd.Joker && Data.ggd.Golf == 0 && spinfo)
            {
                for (int u = 0; u < target.Count(); u++)
                {
                    String x = "";
                    Point a = new Point(0, 0);
                    // Only non-free-cell foundations ask JokerRange; a point with X of 0 leaves
                    // the text empty, which clears the label.
                    if (target[u].FreeCell == 0)
                        a = target[u].JokerRange();
                    if (a.X != 0)
                        x = "┘  − " + Card.getRange(a.X) + Card.getSuit(a.Y);
                    target[u].Label = x;
                }
            }
        }
        /// <summary>
        /// Mode 1 with Golf above 0 reacts only to 10 and -5. A 10 adds 1 plus the current bonus
        /// and then raises the bonus, so three 10s in a row add 1, 2 and 3. A -5 resets the bonus
        /// and subtracts 5. Mode 1 without golf adds s as given. Modes 2 and 3 add 5 for each 10
        /// and ignore every other value. Mode 1 clamps s4et at zero.
        /// </summary>
        protected virtual void Score(int s)
        {
            // Labels are refreshed on every call, even when the score mode leaves s4et alone.
            setsp();

            if (Data.score == 1)
            {
                if (Data.ggd.Golf > 0)
                {
                    if (s == 10)
                    {
                        Data.s4et = Data.s4et + 1 + Data.bonus;
                        Data.bonus++;
                    }
                    else if (s == -5)
                    {
                        Data.bonus = 0;
                        Data.s4et = Data.s4et + s;
                    }
                    if (Data.s4et < 0)
                        Data.s4et = 0;
                    infoupdate();
                }
                else
                {
                    Data.s4et = Data.s4et + s;
                    if (Data.s4et < 0)
                        Data.s4et = 0;
                    infoupdate();
                }
                return;
            }
            if (Data.score == 2 || Data.score == 3)
            {
                if (s == 10)
                {
                    Data.s4et = Data.s4et + 5;
                    infoupdate();
                }
            }
            return;
        }

        public override void Update()
        {
            // Each pile group is checked for null, so this can run before makecolumns has built
            // anything.
            if (deck != null)
                for (int u = 0; u < deck.Length; u++)
                    deck[u].Update();
            if (target != null)
                for (int u = 0; u < target.Length; u++)
                    target[u].Update();
            if (coloda != null && coloda != null)
                coloda.Update();
            if (coloda3 != null && coloda3 != null)
                coloda3.Update();
            if (reserv != null)
                reserv.Update();
            if (reserve != null)
                for (int u = 0; u < reserve.Count(); u++)
                    reserve[u].Update();
        }

        public override void infocolor(Color clr)
        {
            // Without spinfo the foundation labels are not enabled, so their colour is left as it
            // is.
            if (spinfo)
                for (int i = 0; i < target.Length; i++)
                    target[i].LabelForeground = clr;
        }

        /// <summary>
        /// Counts the empty free cells among the first ct foundations. It returns 1000 when the
        /// restriction is off, when there is no targetorcell map, or when the ignore flag is 1.
        /// With four cells, two of them empty, the result is 2.
        /// </summary>
        private int    FreeCellRestrict()
        {
            int     ret = 0;
            if (Data.FreeCellRestrict == 0 || Data.ggd.targetorcell == null || Data.ggd.IgnoreFreeCellRestriction == 1)
                return 1000;
            for (int a = 0; a < Data.ggd.ct; a++)
            {
                if (target[a].FreeCell != 0 && target[a].Count == 0)
                    ret++;
            }           
            return ret;
        }

        private void    makecolumns()
        {
            colodaf = 0;
            wastef = 0;
            main2.RemoveAllViews();
            main.RemoveAllViews();
            if (deck != null)
                for (int i = 0; i < deck.Count(); i++)
                    if (deck[i] != null)
                    {
                        // Handlers are removed before clearing so that the discarded piles no
                        // longer raise events into this board.
                        deck[i].cHandler -= tableau_cHandler;
                        deck[i].clear(true);
                    }
            if (target != null)
                for (int i = 0; i < target.Count(); i++)
                    if (target[i] != null)
                    {
                        target[i].cHandler -= target_cHandler;
                        target[i].clear(true);
                    }
            if (reserv != null)
            {
                reserv.cHandler -= reserv_cHandler;
                reserv.clear(true);
            }
            if (reserve != null)
            {
                for (int i = 0; i < reserve.Count(); i++)
                    if (reserve[i] != null)
                    {
                        reserve[i].cHandler -= reserve_cHandler;
                        reserve[i].clear(true);
                    }
            }
            // Cleared here so the reserve piles exist only when rdeal asks for them below.
            reserve = null;
            if (coloda != null)
            {
                coloda.cHandler -= Coloda_cHandler;
                coloda.clear(true);
            }
            if (coloda3 != null)
            {
                coloda3.cHandler -= coloda3_cHandler;
                coloda3.clear(true);
            }
            // Fresh arrays sized from the current layout, so a layout with a different column
            // count replaces the old sizes.
            deck = new Deck2[Data.ggd.ca];
            target = new Deck[Data.ggd.ct];
            coloda = new Deck();
            coloda.IsStack = true;
            coloda3 = new Deck3();
            list = new Cards();
            list.Multiselect = true;
            reserv = new DeckR();
            Osmosis = false;
            for (int i = 0; i < Data.ggd.ca; i++)
            {
                deck[i] = new Deck2();
                deck[i].U0 = i;
                deck[i].Multiselect = true;
                deck[i].sort = ComparisonType.Suit;
                deck[i].DropZone = true;
                if (Data.ggd.NoBuild != null)
                    deck[i].NoBuild = Data.ggd.NoBuild[i]; else
                    deck[i].NoBuild = 0;
                if (Data.ggd.TableauBase != null)
                    deck[i].TargetBase = Data.ggd.TableauBase[i];
                if (Data.ggd.tableausequence != null)
                    deck[i].SEQ = Data.ggd.tableausequence[i]; else
                    deck[i].SEQ = Data.ggd.sequence;
                if (Data.ggd.TableauBuild != null)
                    deck[i].Build = Data.ggd.TableauBuild[i]; else
                    deck[i].Build = Data.ggd.Build;
                if (Data.ggd.Spec != null)
                    deck[i].Spec = Data.ggd.Spec[i]; else
                    deck[i].Spec = Special.None;
                deck[i].Active = true;
                deck[i].VisibleSelection = true;
                // A value of 0 in all[i] disables the column, and any other value becomes its
                // Storage. -1000 and -1300 also disable the column and mark it as the stock or
                // waste index.
                deck[i].Disabled = Data.ggd.all[i] != 0 ? false : true;
                deck[i].Storage = Data.ggd.all[i];
                if (Data.ggd.all[i] == -1000)
                {
                    deck[i].Disabled = true;
                    colodaf = i;
                }
                if (Data.ggd.all[i] == -1300)
                {
                    deck[i].Disabled = true;
                    wastef = i;
                }
                // The 1300 test must come first because those values also pass the 1000 test. For
                // example, 1305 gives wastef = i and Storage 5, while 1005 gives colodaf = i and
                // Storage 5.
                if (Data.ggd.all[i] >= 1300)
                {
                    wastef = i;
                    deck[i].Storage = Data.ggd.all[i]-1300;
                } else
                    if (Data.ggd.all[i] >= 1000)
                    {
                        colodaf = i;
                        deck[i].Storage = Data.ggd.all[i] - 1000;
                    } 
                deck[i].cHandler += tableau_cHandler;
                main.AddView(deck[i].sw);
            }
            if (Data.ggd.Reserv > 0)
            {
                main.AddView(reserv.sw);
                reserv.Active = true;
                reserv.DropZone = true;
                reserv.cHandler += reserv_cHandler;
            }
            // The reserve scroller is emptied and taken off panel if it sits there, so it can be
            // added again to main or to panel below.
            if (rsp != null) rsp.RemoveAllViews();
            if (rsw != null)
            {
                if (panel == rsw.Parent) panel.RemoveView(rsw);
                rsw.RemoveAllViews();
            }
            rsp = null;
            if (Data.ggd.rdeal != null)
            {
                rsw.Visibility = ViewStates.Visible;
                rsp = new LinearLayout(Card._Activity);
                rsw.AddView(rsp);
                // ropt[0] of 0 puts a vertical, scrollable reserve strip in main; any other value
                // puts a horizontal strip in panel.
                if (Data.ggd.ropt[0] == 0)
                {
                    rsp.Orientation = Orientation.Vertical;
                    rsw.VerticalScrollBarEnabled = true;
                    main.AddView(rsw);
                }
                else
                {
                    rsp.Orientation = Orientation.Horizontal;
                    rsw.VerticalScrollBarEnabled = false;
                    panel.AddView(rsw);
                }
                reserve = new DeckUniversal[Data.ggd.rdeal.Count()];
                for (int i = 0; i < Data.ggd.rdeal.Count(); i ++)
                {
                    reserve[i] = new DeckUniversal();
                    reserve[i].cHandler += reserve_cHandler;
                    reserve[i].Type = DeckType.Reserve;
                    reserve[i].U0 = i;
                    // Reserve capacity comes from rhold, or defaults to 200 when there is no
                    // rhold.
                    if (Data.ggd.rhold != null)
                        reserve[i].Storage = Data.ggd.rhold[i]; else
                        reserve[i].Storage = 200;
                    if (Data.ggd.RSpec != null)
                    {
                        reserve[i].Spec = Data.ggd.RSpec[i];
                    } else
                    {
                        reserve[i].Spec = Special.None;
                    }
                    reserve[i].DropZone = true;
                    reserve[i].Active = true;
                    reserve[i].Back = false;
                    rsp.AddView(reserve[i].sp);
                }
            }
            for (int i = 0; i < target.Length; i++)
            {
                target[i] = new Deck();
                target[i].Active = true;
                target[i].Back = false;
                target[i].U0 = i;
                target[i].DropZone = true;
                if (Data.ggd.targetorcell != null)
                    target[i].FreeCell = Data.ggd.targetorcell[i];
                else target[i].FreeCell = 0;

                if (Data.ggd.TargetBuild != null)
                {
                    target[i].Build = Data.ggd.TargetBuild[i];
                    if (target[i].Build == Ranges.AnyButExist) Osmosis = true;
                }
                // When targetsequence has fewer entries than there are foundations, the extra
                // foundations reuse entry 0.
                if (i >= Data.ggd.targetsequence.Count())
                    target[i].SEQ = Data.ggd.targetsequence[0]; else
                    target[i].SEQ = Data.ggd.targetsequence[i];
                if (Data.ggd.TSpec != null)
                    target[i].Spec = Data.ggd.TSpec[i]; else
                    target[i].Spec = Special.None;
                // Foundations flagged Coloda are shown face down.
                if (target[i].Spec.HasBitFlag(Special.Coloda))
                    target[i].Back = true;
                if (Data.ggd.TargetBase != null)
                    target[i].TargetBase = Data.ggd.TargetBase[i];
                if (Data.ggd.targetadder != null)
                    target[i].Adder = Data.ggd.targetadder[i];
                else 
                    target[i].Adder = 0;
                // Foundation capacity defaults to 200 when there is no targetcap.
                if (Data.ggd.targetcap != null)
                    target[i].Storage = Data.ggd.targetcap[i];
                else 
                    target[i].Storage = 200;
                target[i].Type = DeckType.Foundation;
                main2.AddView(target[i].bsw);
                target[i].cHandler += target_cHandler;
            }
            // The stock exists only when NoMainDeck is 0, and the waste only when dealtowaste is
            // also above 0.
            if (Data.ggd.NoMainDeck == 0)
            {
                coloda.Back = true;
                coloda.Multiselect = true;
                coloda.cHandler += Coloda_cHandler;
                coloda.DropZone = false;
                coloda.Active = true;
                if (Data.ggd.dealtowaste > 0)
                {
                    coloda3.Back = false;
                    coloda3.Multiselect = true;
                    coloda3.OneCard = false;
                    coloda3.DropZone = true;
                    coloda3.Active = true;
                    coloda3.Spec = Data.ggd.WasteFlags;
                    if (wastef == 0)
                    {
                        main2.AddView(coloda3.sw);
                    }
                    else
                    {
                        main2.AddView(coloda3.sw);
                    }
                    coloda3.cHandler += coloda3_cHandler;
                }
                if (colodaf == 0)
                {
                    main2.AddView(coloda.bsw);
                }
                else
                {
                    main2.AddView(coloda.bsw);
                }
            }
            // spinfo is recomputed on every rebuild, so a layout without Osmosis or jokers turns
            // the labels off again.
            spinfo = false;
            if (Osmosis || Data.ggd.Joker)
            {
                spinfo = true;
                // Labels are enabled and blanked for the first ct foundations, ready for setsp to
                // fill.
                for (int i = 0; i < Data.ggd.ct; i++)
                {
                    target[i].IsLabelEnabled = true;
                    target[i].Label = "";
                }
            }
            // allow is reset and the new piles are laid out only after every view has been added.
            allow = true;
            resize();
        }

        private void Coloda_cHandler(object sender, DeckArgs e)
        {
            // A tap, or any event with no card, triggers the stock action and returns. A drag
            // triggers it too, and all other actions are ignored.
            if (e.Action == CardAction.Tap || e.Card == null)
            {
                coloda_PointerPressed(sender);
                return;
            }
            if (e.Action == CardAction.Drag)
            {
                coloda_PointerPressed(sender);
            }
        }
    }
}
