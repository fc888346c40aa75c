/*
 * Describes one game variant as a set of public rule settings: pile arrays, suits, ranks, build
 * rules and special pile flags. Derived queries read those settings for engines and menus.
 * Computed properties such as NumCards, FullHouse, TableauNum and FoundationNum are worked out
 * from the arrays on every read, so changing an array changes their results at once. From copies
 * another descriptor's settings and shares its arrays by reference. Similar groups variants by
 * engine and key layout values, and CompareTo orders descriptors by the numeric value of gid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using mUtils;

namespace fenmevan
{
    /// <summary>
    /// Per-pile arrays such as all, deal, open, NoBuild and Spec are read by the same index, one
    /// entry per pile.
    /// </summary>
    public class GameDescriptor : IComparable, IDisposable
    {
        public bool setup;
        public Games gid;
        public string StringID;
        /// <summary>
        /// the number of decks, 0 means 1 deck, 1 means 2 decks
        /// </summary>
        public int numdeck;
        public int xaoc;
        public int redeal;
        public int dealtowaste;
        public int playtowaste;
        public int anytoempty;
        public int basecard;
        public int draw;
        public int rotate;
        public int allcards;
        public int allopen;
        public int ca;
        public int ct;
        public int firsttofoundation;
        public int ReShuffle;
        public int IgnoreColodaCount;
        public int NoGroupMoves;
        public int NoMovesToEmpty;
        public int NoDrawToEmpty;
        public int NoDrawIfEmpty;
        public int FillEmptySpaces;
        public int NoMainDeck;
        public int SetBase;
        public int No1;
        public int AceOverKing;
        public int Golf;
        public string CustomHelp;
        public string HelpAddon;
        public int Spider;
        public int AnyOnFoundation;
        public PairsChk Pairs;
        public int NoTimeBonus;
        public int TargetUpDown;
        public int TargetWork;

        public int IgnoreFreeCellRestriction;

        public int StrategyRestriction;

        public int WasteCapasity;
        public int AnyFromWaste;
        public int Reserv;
        public int SpiderBase;
        public bool NoRandMode;
        public EndCondition Endcondition;
        public int dzl;
        public int dzp;
        public int dzx;
        public int dif;
        public int skillluck;
        public int TdF;
        public int nOnFun;
        public int nOnTab;

        public int Featured;

        public bool StrippedDeck;

        public bool Undo;
        public bool Restart;
        public bool Joker;

        public bool Ganjifa;

        public int[] jsuit;

        public int NumMinus;

        public int FullHouseUser;

        public int PrefCT;

        public int Big;

        public int[] PyramidSpace;

        public GameEngine engine;
        public Special WasteFlags;

        public int[] all;

        public int[] tocoloda;

        public int[] opened;

        public int[] bonus;

        public int[] deal;

        public int[] open;

        public int[] targetorcell;

        public int[] cards;

        public int[] NoBuild;

        public Ranges[] TargetBuild;

        public Ranges[] TableauBuild;

        public Ranges Build;

        public SequenceChk sequence;

        public SequenceChk[] targetsequence;

        public SequenceChk[] tableausequence;

        public int[] targetcap;

        public Special[] Spec;

        public Special[] TSpec;

        public Special[] RSpec;

        public int[] suits;

        public int[] TargetSuits;
        public int[] TableauSuits;

        public int[] TargetBase;

        public int[] TargetSync;

        public int[] TableauBase;

        public int[] TableauBases;

        public int[] ZIndex;


        public int targetanybysuit;

        public int BlockWaste;

        public int Wastes;

        public int ActiveTalon;

        public int[] rdeal;

        public int[] rhold;

        public int[] ropt;

        public int[] targetadder;

        public int[] tableauadder;

        public static bool SimilarMode;


        /// <summary>
        /// Lists the same nine engines as group sg3 in Similar, so descriptors that are both
        /// chess-type always compare as similar there.
        /// </summary>
        public bool IsChess
        {
            get
            {
                return engine == GameEngine.chessflip || engine == GameEngine.chessorder || engine == GameEngine.chesssol
                   || engine == GameEngine.chess || engine == GameEngine.chesseater || engine == GameEngine.chesspawn || engine == GameEngine.longpeg
                    || engine == GameEngine.flippeg || engine == GameEngine.knighttour;
            }
        }

        /// <summary>
        /// When this is true, NumCards counts 28 pieces per set and ignores suits and cards.
        /// </summary>
        public bool IsDomino
        {
            get
            {
                return engine == GameEngine.domino || engine == GameEngine.dominomem || engine == GameEngine.dominogolf 
                    || engine == GameEngine.down2
                    || engine == GameEngine.dominopyramid || engine == GameEngine.dominomt || engine == GameEngine.matador
                    || engine == GameEngine.polkadot || engine == GameEngine.nei || engine == GameEngine.castle || engine == GameEngine.domsul
                    || engine == GameEngine.dominofree || engine == GameEngine.crisscross || engine == GameEngine.nobel || engine == GameEngine.shift
                    || engine == GameEngine.over || engine == GameEngine.cdomino;
            }
        }

        public bool IsMahjong
        {
            get
            {
                return engine == GameEngine.mah || engine == GameEngine.msh || engine == GameEngine.m3;
            }
        }

        /// <summary>
        /// A positive FullHouseUser wins. Otherwise the count is cards per deck divided by suits:
        /// 104 cards with numdeck 1 and 4 suits gives 104/2/4 = 13.
        /// </summary>
        public int FullHouse
        {
            get
            {
                if (FullHouseUser <= 0)
                {
                    return NumCards / (numdeck + 1) / NumSuits;
                }
                else
                {
                    return FullHouseUser;
                }
            }
        }

        /// <summary>
        /// Counts the non-negative entries in suits, where a negative entry removes a suit.
        /// {0,-1,2,3} gives 3, and a null array gives 4.
        /// </summary>
        public int NumSuits
        {
            get
            {
                int num = 4;
                if (suits != null)
                {
                    num = suits.Length;
                    for (int i = 0; i < suits.Length; i++)
                    {
                        if (suits[i] < 0)
                        {
                            num--;
                        }
                    }
                }
                return num;
            }
        }

        /// <summary>
        /// Returns the value of the first positive entry in cards that is not Card.Joker. It falls
        /// back to 1 when cards is null or has no such entry.
        /// </summary>
        public int FirstRange
        {
            get
            {
                if (cards != null)
                {
                    for (int i = 0; i < cards.Length; i++)
                    {
                        if (cards[i] > 0 && cards[i] != Card.Joker) return cards[i];
                    }
                }
                return 1;
            }
        }

        public int FirstSuit
        {
            get
            {
                if (suits != null)
                {
                    for (int i = 0; i < suits.Length; i++)
                    {
                        if (suits[i] > -1) return suits[i];
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Counts the positive entries of cards at indexes below r, capped by the array length.
        /// Joker entries also count. With cards {0,1,1,1}, RangeIndex(3) is 2. Without a cards
        /// array, r is returned unchanged.
        /// </summary>
        public int RangeIndex(int r)
        {
            if (cards != null)
            {
                int num = 0;
                for (int i = 0; i < r && i < cards.Length; i++)
                {
                    if (cards[i] > 0)
                    {
                        num++;
                    }
                }
                return num;
            }
            else
            {
                return r;
            }
        }

        /// <summary>
        /// Without a cards array the full 1 to 13 list is returned. Otherwise ranges are collected
        /// from FirstRange through Data.NextRange until the next value is not greater than
        /// FirstRange, so FirstRange appears once at the head.
        /// </summary>
        public List<int> RangesList()
        {
            if (cards == null)
            {
                return new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 };
            }

            List<int> list = new List<int>();
            int rr = FirstRange;
            do
            {
                list.Add(rr);
                rr = Data.NextRange(rr, 1, this);
            } while (rr > FirstRange);
            return list;
        }

        /// <summary>
        /// The full count is built in two parts. The rank count (positive non-Joker entries of
        /// cards, or 13) is multiplied by the suit count and by numdeck+1. Jokers are added next,
        /// and NumMinus is removed last. For example, a null cards array, four suits, numdeck 1 and
        /// Joker set give 2*13*4 + 4 = 108, less NumMinus.
        /// </summary>
        public int NumCards
        {
            get
            {
                if (IsDomino)
                {
                    return (numdeck + 1) * 28;
                }
                else
                {
                    int resultcards = (numdeck + 1) * 52;
                    int bycards = 0;
                    int bysuits = 4;
                    if (suits != null)
                    {
                        bysuits = suits.Length;
                        for (int i = 0; i < suits.Length; i++)
                        {
                            if (suits[i] < 0) bysuits--;
                        }
                    }
                    if (cards != null)
                    {
                        for (int i = 0; i < cards.Length; i++)
                        {
                            if (cards[i] > 0 && cards[i] != Card.Joker) bycards++;
                        }
                    }
                    else bycards = 13;
                    resultcards = (numdeck + 1) * (bycards * bysuits);

                    //so joker value to be added before Nminux
                    if (Joker) resultcards += (numdeck + 1) * 2;

                    return resultcards - NumMinus;
                }
            }
        }

        /// <summary>
        /// Returns true when pile i has no NoBuild setting or a zero one; any nonzero value marks
        /// the pile as one that does not build. When NoBuild is set, it must have an entry for i.
        /// </summary>
        private bool NNoBuil(int i)
        {
            if (NoBuild != null)
            {
                if (NoBuild[i] != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns ret if any pile's Spec has the flag and !ret otherwise, including when Spec is
        /// null. Passing ret false therefore asks whether no pile has the flag.
        /// </summary>
        public bool HasSpec(Special state, bool ret = true)
        {
            if (Spec != null)
            {
                for (int i = 0; i < Spec.Length; i++)
                {
                    if (Spec[i].HasBitFlag(state))
                    {
                        return ret;
                    }
                }
            }
            return !ret;
        }

        /// <summary>
        /// Works like HasSpec, but checks the TSpec array.
        /// </summary>
        public bool HasSpecF(Special state, bool ret = true)
        {
            if (TSpec != null)
            {
                for (int i = 0; i < TSpec.Length; i++)
                {
                    if (TSpec[i].HasBitFlag(state))
                    {
                        return ret;
                    }
                }
            }
            return !ret;
        }

        /// <summary>
        /// Checks a single pile. An index past the end of Spec, or a null Spec, counts as the flag
        /// being absent and returns !ret.
        /// </summary>
        public bool HasSpec(int i, Special state, bool ret = true)
        {
            if (Spec != null && i < Spec.Length && Spec[i].HasBitFlag(state))
            {
                return ret;
            }
            return !ret;
        }

        /// <summary>
        /// Returns false when pile i is flagged DealNoBuild, Duchess or Waste. Such piles are
        /// counted as reserves rather than tableau.
        /// </summary>
        private bool NSpec(int i)
        {
            if (Spec != null)
            {
               // An index past the end of Spec falls back to the flags of pile 0, so a one-entry
               // Spec applies to every pile.
               if (i >= Spec.Length) i = 0;
                if (Spec[i].HasBitFlag(Special.DealNoBuild) || Spec[i].HasBitFlag(Special.Duchess) || Spec[i].HasBitFlag(Special.Waste))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Counts the building piles. The loop runs over deal.Length and, outside fan, also indexes
        /// all, so both arrays must be at least that long.
        /// </summary>
        public int TableauNum
        {
            get
            {
                int dealc = 0;
                // The fan engine counts piles with cards dealt (deal > 0), excluding Free,
                // DealNoBuild, Duchess and Waste piles. Other engines use all > 0 together with
                // NSpec and NNoBuil.
                if (engine == GameEngine.fan)
                {
                    for (int i = 0; i < deal.Length; i++)
                    {
                        bool nofree = false;
                        if (Spec != null && Spec.Length > i)
                        {
                            if (Spec[i].HasBitFlag(Special.Free)) nofree = true;
                        }
                        if (deal[i] > 0 && NSpec(i) && !nofree)
                        {
                            dealc++;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < deal.Length; i++)
                    {
                        if (all[i] > 0 && NSpec(i) && NNoBuil(i))
                        {
                            dealc++;
                        }
                    }
                }
                return dealc;
            }
        }

        /// <summary>
        /// Outside fan, this is the exact complement of TableauNum among piles with all &gt; 0. A
        /// pile counts here when it has a reserve-type Spec flag or a nonzero NoBuild entry, so the
        /// two counts add up to the number of such piles.
        /// </summary>
        public int ReserveNum
        {
            get
            {
                int dealc = 0;
                for (int i = 0; i < deal.Length; i++)
                {
                    if (all[i] > 0)
                    {
                        if (!NSpec(i) || !NNoBuil(i))
                        {
                            dealc++;
                        }
                    }
                }
                return dealc;
            }
        }

        /// <summary>
        /// True when any pile's NoBuild entry is 3.
        /// </summary>
        public bool ReserveToFoundationOnly
        {
            get
            {
                if (NoBuild != null)
                {
                    for (int i = 0; i < NoBuild.Length; i++)
                    {
                        if (NoBuild[i] == 3)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True when any of the first deal.Length NoBuild entries is 2.
        /// </summary>
        public bool IsFlowerGarden
        {
            get
            {
                if (NoBuild != null)
                {
                    for (int i = 0; i < deal.Length; i++)
                    {
                        if (NoBuild[i] == 2)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Counts targetorcell entries above zero as free cells. With ct 8 and targetorcell
        /// {0,0,0,0,1,1,1,1}, FreeCellNum is 4 and FoundationNum is 4.
        /// </summary>
        public int FreeCellNum
        {
            get
            {
                int dealc = 0;
                if (targetorcell != null)
                {
                    for (int i = 0; i < targetorcell.Length; i++)
                    {
                        if (targetorcell[i] > 0)
                        {
                            dealc++;
                        }
                    }
                }
                return dealc;
            }
        }

        /// <summary>
        /// Starts from ct and subtracts every nonzero targetorcell entry. Negative entries
        /// therefore reduce this count without adding free cells.
        /// </summary>
        public int FoundationNum
        {
            get
            {
                int dealc = ct;
                if (targetorcell != null)
                {
                    for (int i = 0; i < targetorcell.Length; i++)
                    {
                        if (targetorcell[i] != 0)
                        {
                            dealc--;
                        }
                    }
                }
                return dealc;
            }
        }

        /// <summary>
        /// Reads NoBuild safely: a null array or an out-of-range n gives 0, the same as a pile with
        /// no NoBuild entry.
        /// </summary>
        public int getNoBuild(int n)
        {
            if (NoBuild != null && n >= 0 && n < NoBuild.Length)
            {
                return NoBuild[n];
            }
            return 0;
        }

        /// <summary>
        /// Sets every rule to a default: seven piles dealt 1 to 7 cards, each with one open card,
        /// four suits, ca 7 and ct 4. A variant changes only the fields where it differs.
        /// </summary>
        public GameDescriptor(Games id = Games.ONECARD)
        {
            setup = false;
            all = new int[]
            {
                200,
                200,
                200,
                200,
                200,
                200,
                200
            };
            deal = new int[]
            {
                1,
                2,
                3,
                4,
                5,
                6,
                7
            };
            open = new int[]
            {
                1,
                1,
                1,
                1,
                1,
                1,
                1
            };
            suits = new int[]
            {
                0,
                1,
                2,
                3
            };
            targetorcell = null;
            bonus = null;
            NoBuild = null;
            tocoloda = null;
            gid = id;
            ReShuffle = 0;
            firsttofoundation = 0;
            allcards = 0;
            allopen = 0;
            numdeck = 0;
            xaoc = 0;
            redeal = 10000;
            dealtowaste = 1;
            anytoempty = 0;
            basecard = 0;
            draw = 1;
            Build = Ranges.Down;
            sequence = SequenceChk.AlternateColor;
            SetBase = 0;
            ca = 7;
            ct = 4;
            No1 = 0;
            NoGroupMoves = 0;
            NoMovesToEmpty = 0;
            NoDrawToEmpty = 0;
            FillEmptySpaces = 0;
            NoMainDeck = 0;
            AceOverKing = 0;
            Golf = 0;
            CustomHelp = null;
            HelpAddon = null;
            Spider = 0;
            NoDrawIfEmpty = 0;
            AnyOnFoundation = 0;
            engine = GameEngine.standard;
            Pairs = PairsChk.None;
            NoTimeBonus = 0;
            TargetUpDown = 0;
            cards = null;
            rotate = 1;
            TargetBuild = null;
            Spec = null;
            TargetBase = null;
            TableauBase = null;
            TableauBases = null;
            TargetWork = 0;
            targetsequence = new SequenceChk[] { SequenceChk.SameSuit };
            ZIndex = null;
            dzl = 3;
            dzp = 2;
            IgnoreFreeCellRestriction = 0;
            StrategyRestriction = 0;
            dzx = 0;
            dif = 3;
            skillluck = 3;
            targetanybysuit = 0;
            WasteCapasity = 100000;
            AnyFromWaste = 0;
            playtowaste = 0;
            opened = null;
            BlockWaste = 0;
            Reserv = 0;
            tableausequence = null;
            TargetSync = null;
            IgnoreColodaCount = 0;
            rdeal = null;
            rhold = null;
            ropt = null;
            Wastes = 1;
            ActiveTalon = 1;
            SpiderBase = 13;
            targetadder = null;
            tableauadder = null;
            TdF = 0;
            NoRandMode = false;
            TSpec = null;
            RSpec = null;
            targetcap = null;
            Endcondition = EndCondition.AllOnFundation;
            Featured = 0;
            NumMinus = 0;
            TableauBuild = null;
            FullHouseUser = 0;
            TargetSuits = null;
            TableauSuits = null;
            PrefCT = -1;
            Big = 0;
            nOnFun = 0;
            nOnTab = 0;
            PyramidSpace = null;
            WasteFlags = Special.None;
            Ganjifa = false;
            jsuit = null;
            Joker = false;
            StrippedDeck = false;
            Undo = true;
            Restart = true;



            // StringID starts as the enum name of id and is copied by From.
            StringID = id.ToString();
        }

        /// <summary>
        /// Drops this descriptor's array and help-text references only. A descriptor that shares
        /// the same arrays through From keeps them, and scalar settings are left unchanged.
        /// </summary>
        public void Dispose()
        {
            all = null;
            deal = null;
            open = null;
            suits = null;
            targetorcell = null;
            bonus = null;
            NoBuild = null;
            tocoloda = null;
            CustomHelp = null;
            HelpAddon = null;
            cards = null;
            TargetBuild = null;
            TableauBuild = null;
            Spec = null;
            TargetBase = null;
            TableauBase = null;
            ZIndex = null;
            opened = null;
            tableausequence = null;
            TargetSync = null;
            RSpec = null;
            rdeal = null;
            rhold = null;
            ropt = null;
            targetadder = null;
            TSpec = null;
            targetsequence = null;
            targetcap = null;
            tableauadder = null;
            TableauBases = null;
            PyramidSpace = null;
        }

        /// <summary>
        /// Arrays are copied by reference, so changing an element through either descriptor changes
        /// both. setup, Ganjifa, jsuit and HelpAddon keep this instance's values.
        /// </summary>
        public void From(GameDescriptor t)
        {
            AceOverKing = t.AceOverKing;
            all = t.all;
            allcards = t.allcards;
            allopen = t.allopen;
            AnyOnFoundation = t.AnyOnFoundation;
            anytoempty = t.anytoempty;
            basecard = t.basecard;
            ca = t.ca;
            ct = t.ct;
            CustomHelp = t.CustomHelp;
            deal = t.deal;
            dealtowaste = t.dealtowaste;
            draw = t.draw;
            FillEmptySpaces = t.FillEmptySpaces;
            engine = t.engine;
            firsttofoundation = t.firsttofoundation;
            gid = t.gid;
            Golf = t.Golf;
            No1 = t.No1;
            NoBuild = t.NoBuild;
            NoDrawIfEmpty = t.NoDrawIfEmpty;
            NoDrawToEmpty = t.NoDrawToEmpty;
            NoGroupMoves = t.NoGroupMoves;
            NoMainDeck = t.NoMainDeck;
            NoMovesToEmpty = t.NoMovesToEmpty;
            numdeck = t.numdeck;
            open = t.open;
            Pairs = t.Pairs;
            Build = t.Build;
            redeal = t.redeal;
            ReShuffle = t.ReShuffle;
            sequence = t.sequence;
            SetBase = t.SetBase;
            Spider = t.Spider;
            suits = t.suits;
            targetorcell = t.targetorcell;
            xaoc = t.xaoc;
            tocoloda = t.tocoloda;
            NoTimeBonus = t.NoTimeBonus;
            bonus = t.bonus;
            TargetUpDown = t.TargetUpDown;
            cards = t.cards;
            TargetBuild = t.TargetBuild;
            TableauBuild = t.TableauBuild;
            Spec = t.Spec;
            TargetBase = t.TargetBase;
            TargetWork = t.TargetWork;
            targetsequence = t.targetsequence;
            ZIndex = t.ZIndex;
            dzp = t.dzp;
            dzl = t.dzl;
            dzx = t.dzx;
            IgnoreFreeCellRestriction = t.IgnoreFreeCellRestriction;
            StrategyRestriction = t.StrategyRestriction;
            dif = t.dif;
            skillluck = t.skillluck;
            targetanybysuit = t.targetanybysuit;
            WasteCapasity = t.WasteCapasity;
            AnyFromWaste = t.AnyFromWaste;
            playtowaste = t.playtowaste;
            TableauBase = t.TableauBase;
            opened = t.opened;
            BlockWaste = t.BlockWaste;
            Reserv = t.Reserv;
            tableausequence = t.tableausequence;
            TargetSync = t.TargetSync;
            nOnFun = t.nOnFun;
            nOnTab = t.nOnTab;
            rotate = t.rotate;
            rdeal = t.rdeal;
            rhold = t.rhold;
            ropt = t.ropt;
            Wastes = t.Wastes;
            ActiveTalon = t.ActiveTalon;
            SpiderBase = t.SpiderBase;
            targetadder = t.targetadder;
            TdF = t.TdF;
            NoRandMode = t.NoRandMode;
            TSpec = t.TSpec;
            RSpec = t.RSpec;
            targetcap = t.targetcap;
            Endcondition = t.Endcondition;
            tableauadder = t.tableauadder;
            TableauBases = t.TableauBases;
            PyramidSpace = t.PyramidSpace;
            Featured = t.Featured;
            NumMinus = t.NumMinus;
            FullHouseUser = t.FullHouseUser;
            PrefCT = t.PrefCT;
            Big = t.Big;
            WasteFlags = t.WasteFlags;
            IgnoreColodaCount = t.IgnoreColodaCount;
            Joker = t.Joker;
            StrippedDeck = t.StrippedDeck;
            Undo = t.Undo;
            Restart = t.Restart;
            StringID = t.StringID;
            TargetSuits = t.TargetSuits;
            TableauSuits = t.TableauSuits;

        }

        /// <summary>
        /// Builds a description of the ranks left out of the deck. The resource text for jokers is
        /// included unless Joker or Ganjifa is set. Each rank whose cards entry is 0 is appended,
        /// and the result is prefixed with the WITHOUT text when anything was collected. With no
        /// jokers and no missing ranks, only the WITHOUT and JOKERS texts remain.
        /// </summary>
        public string without()
        {
            string withouts = Res.ByName("JOKERS");
            string[] aranges = Data.GetRanges(this);
            if (Joker || Ganjifa) withouts = "";
            if (cards != null)
            {
                // Index 0 and the last cards entry are never checked, and indexes must also exist
                // in the range names that Data.GetRanges returns. The Card.RangeQ rank is skipped
                // for Ganjifa decks.
                for (int j = 1; j < cards.Length - 1 && j < aranges.Length; j++)
                {
                    if (Ganjifa && j == Card.RangeQ) continue;
                    if (cards[j] == 0)
                    {
                        withouts = withouts + ", " + aranges[j];
                    }
                }
            }
            if (withouts.Length > 0) withouts = Res.ByName("WITHOUT") + " " + withouts;
            return withouts;
        }

        /// <summary>
        /// Compares only the presence and length of two arrays, never their contents. Two nulls
        /// match, one null does not, and an array type not listed here never matches.
        /// </summary>
        private static bool acmar(object a, object b)
        {
            if (a == null && b == null) return true;
            if (a is int[])
            {
                if (a != null && b != null && (a as int[]).Length == (b as int[]).Length) return true;
            }
            else if (a is Ranges[])
            {
                if (a != null && b != null && (a as Ranges[]).Length == (b as Ranges[]).Length) return true;
            }
            else if (a is SequenceChk[])
            {
                if (a != null && b != null && (a as SequenceChk[]).Length == (b as SequenceChk[]).Length) return true;
            }
            else if (a is Special[])
            {
                if (a != null && b != null && (a as Special[]).Length == (b as Special[]).Length) return true;
            }
            return false;
        }

        /// <summary>
        /// The checks run in order, and the first decisive one wins. An engine in sg6 or sg7
        /// matches only its own group. Then come card type, Ganjifa and the engine groups, then the
        /// special engine pairs, and last the per-engine rules for identical engines.
        /// </summary>
        public bool Similar(GameDescriptor t)
        {

            GameEngine[] sg1 = new GameEngine[] { GameEngine.pohtzee, GameEngine.mask, GameEngine.rollout, GameEngine.g24 };            
            GameEngine[] sg3 = new GameEngine[] { GameEngine.chesseater, GameEngine.chess, GameEngine.chesssol, GameEngine.chessorder, GameEngine.chesspawn, GameEngine.chessflip, GameEngine.longpeg, GameEngine.flippeg, GameEngine.knighttour };
            GameEngine[] sg5 = new GameEngine[] { GameEngine.mc, GameEngine.swp, GameEngine.clean };
            GameEngine[] sg6 = new GameEngine[] { GameEngine.hidato, GameEngine.numbrix, GameEngine.logic };
            GameEngine[] sg7 = new GameEngine[] { GameEngine.hexl, GameEngine.hexp, GameEngine.hexoklond };

            if (sg6.Contains(engine)) return sg6.Contains(t.engine);
            if (sg7.Contains(engine)) return sg7.Contains(t.engine);

            // Two equal PrefCT values other than -1 are similar at once; any difference is not.
            // Only when both are -1 do the checks go on.
            if (PrefCT != -1 && PrefCT == t.PrefCT) return true;
            if (PrefCT != t.PrefCT) return false;

            if (Ganjifa != t.Ganjifa) return false;
            if (Ganjifa && t.Ganjifa) return true;

            // Each group needs both engines inside it. Crossing groups falls through to the
            // exact-engine test.
            if (sg1.Contains(t.engine) && sg1.Contains(engine)) return true;            
            if (sg3.Contains(t.engine) && sg3.Contains(engine)) return true;            
            if (sg5.Contains(t.engine) && sg5.Contains(engine)) return true;


            if (engine == GameEngine.mazeking && t.engine == GameEngine.Maze || engine == GameEngine.Maze && t.engine == GameEngine.mazeking) return true;
            if (engine == GameEngine.mem && t.engine == GameEngine.dominomem || engine == GameEngine.dominomem && t.engine == GameEngine.mem) return true;

            if (engine == t.engine)
            {//identical
                if (engine == GameEngine.standard)
                {
                    // Two standard games that both allow AnyButExist foundation building, or both
                    // end with AllOnTableauSpider, are similar without further checks.
                    if (TargetBuild != null && t.TargetBuild != null && TargetBuild.Contains(Ranges.AnyButExist) && t.TargetBuild.Contains(Ranges.AnyButExist)) return true;
                    if (Endcondition == t.Endcondition && Endcondition == EndCondition.AllOnTableauSpider) return true;

                    // Otherwise the card count, foundation count and several scalar rules must
                    // match. The per-pile arrays only need equal lengths, because acmar ignores
                    // their contents.
                    if (NumCards == t.NumCards && ct == t.ct && acmar(all, t.all) && acmar(deal, t.deal) && acmar(NoBuild, t.NoBuild) && acmar(TargetBase, t.TargetBase)
                        && acmar(TargetBuild, t.TargetBuild) && acmar(Spec, t.Spec) && Golf == t.Golf && Spider == t.Spider && xaoc == t.xaoc
                        && Build == t.Build && NoGroupMoves == t.NoGroupMoves && TdF == t.TdF && dealtowaste == t.dealtowaste
                        && Endcondition == t.Endcondition)
                    {
                        return true;
                    }
                    else return false;
                }
                else if (engine == GameEngine.un)
                {
                    // A zero on one side and a nonzero value on the other makes the games
                    // dissimilar. Two different nonzero values still pass: 1 and 2 go on, while 0
                    // and 1 return false.
                    if (IgnoreFreeCellRestriction != 0 || t.IgnoreFreeCellRestriction != 0)
                    {
                        if (IgnoreFreeCellRestriction != t.IgnoreFreeCellRestriction && (IgnoreFreeCellRestriction == 0 || t.IgnoreFreeCellRestriction == 0)) return false;
                    }
                    if (acmar(TargetBase, t.TargetBase)
                        && acmar(Spec, t.Spec) && Golf == t.Golf && Build == t.Build && NoGroupMoves == t.NoGroupMoves && TdF == t.TdF && dealtowaste == t.dealtowaste)
                    {
                        return true;
                    }
                    else return false;
                }
                else if (engine == GameEngine.fan)
                {
                    if (Build == t.Build && sequence == t.sequence)
                    {
                        return true;
                    }
                    else return false;
                }
                else if (engine == GameEngine.pyramid)
                {
                    if (Pairs == t.Pairs && allcards == t.allcards) return true;
                    else return false;
                }
                else if (engine == GameEngine.pair)
                {
                    if (Pairs == t.Pairs) return true;
                    else return false;
                }
                else if (engine == GameEngine.mt)
                {
                    if (anytoempty == t.anytoempty && xaoc == t.xaoc) return true;
                    else return false;
                }
                // Identical engines without a specific rule above are always similar.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Orders by the numeric value of gid. Any object that is not a GameDescriptor compares as
        /// equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is GameDescriptor)
            {
                GameDescriptor gp = (GameDescriptor)obj;
                int r1 = (int)gid;
                int r2 = (int)gp.gid;
                if (r1 > r2)
                {
                    return 1;
                }
                else if (r1 < r2)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            return 0;

        }

    }
}
