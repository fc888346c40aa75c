/*
 * Holds the shared rules for cards and ranks, and builds the board for the selected game engine.
 * MakeBoard resets Card's static settings, builds a board object from ggd.engine and stores it in
 * the static board field. IsColor and IsTargetColor compare the suits of two cards under a
 * SequenceChk mode: IsColor reports a conflict, while IsTargetColor reports that a drop is
 * allowed. The rank helpers all rebuild the shared _rlist from ggd.cards, or from a descriptor
 * passed in, and then step through that list with wrap-around. Because each call clears and
 * refills the one list, no caller can keep _rlist across a call to another rank helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using mUtils;
using Mu = mUtils;

namespace fenmevan
{
    public static partial class Data
    {
        /// <summary>
        /// Rebuilds the two label lists from resource names, replacing any earlier lists. TRanges
        /// gets 18 entries and TSeq gets 13; some texts repeat at several positions (SAMERANK
        /// twice, CALCB three times), so entries are distinct by position, not by text.
        /// </summary>
        public static void CreateLists()
        {
            TRanges = new List<string>()
            {
                Res.ByName("RDOWN"),
                Res.ByName("RUP"),
                Res.ByName("RUPDOWN"),
                Res.ByName("RANGESNONE"),
                Res.ByName("ANYRANGE"),
                Res.ByName("ANYBUTEXIST"),
                Res.ByName("SAMERANK"),
                Res.ByName("SAMEANDDOWN"),
                Res.ByName("SAMEANDUP"),
                Res.ByName("CALCB"),
                Res.ByName("DOWNBYANY"),
                Res.ByName("SAMEANDSUIT"),
                Res.ByName("CALCN"),
                Res.ByName("PAIR7X3R"),
                Res.ByName("SAMERANK"),
                Res.ByName("DOWNBUTSAMELAST"),
                Res.ByName("CALCB"),
                Res.ByName("CALCB")
            };
            TSeq = new List<string>()
            {
                Res.ByName("ALTERNATECOLOR"),
                Res.ByName("SAMECOLOR"),
                Res.ByName("NOSUIT"),
                Res.ByName("ANY"),
                Res.ByName("SAMESUIT"),
                Res.ByName("SAMECOLORBUTMOVESUIT"),
                Res.ByName("ANYBUTMOVESUIT"),
                Res.ByName("ANYBUTMOVEALTERNATE"),
                Res.ByName("NONE"),
                Res.ByName("FOLLOWING"),
                Res.ByName("SUITSDOWN"),
                Res.ByName("SUITSUP"),
                Res.ByName("SUITORSAMEORUPDOWN")
            };
        }

        /// <summary>
        /// Builds a new board for ggd.engine on the given layout and returns it; the same object is
        /// kept in the static board field. Some engines share a class: la and la8 both get LABoard,
        /// t8 and tr get TRBoard, mt and montana8 get MTBoard, and standard matches the default
        /// Board.
        /// </summary>
        public static CGameEngine MakeBoard(RelativeLayout cnv)
        {
            // The recent-games list is loaded from the "LastData" store only the first time; after
            // that the object in memory is reused. Its limit of 7 is set again on every call.
            if(Last == null)
            {
                Last = new Mu.Favorites();
                Last.Load("LastData");
            }
            Last.Limit = 7;

            // Detaches every view of the previous board from its canvas before the reference is
            // dropped, so old card views do not stay on screen under the new board.
            if(board != null)
            {
                ((ViewGroup)board.canva).RemoveAllViews();
            }
            board = null;

            informed = 0;

            // Card keeps these settings in static fields shared by all cards, so they are put back
            // to their start values before any board constructor runs. A board that changes them
            // then starts from the same state every time.
            Card.HiddenRange = 0;
            Card.DisableMode = 0;
            Card.ESOpa = 0.3f;
            Card.shift = false;
            Card.staticoverride = CardType.none;

            switch(ggd.engine)
            {
                case GameEngine.bjsol: board = new BJSolBoard(cnv); break;
                case GameEngine.la: board = new LABoard(cnv); break;
                case GameEngine.la8: board = new LABoard(cnv); break;
                case GameEngine.sultan: board = new Sultan(cnv); break;
                case GameEngine.ss: board = new SSBoard(cnv); break;
                case GameEngine.cc: board = new CCBoard(cnv); break;
                case GameEngine.prl: board = new PRLBoard(cnv); break;
                case GameEngine.lines: board = new LinesBoard(cnv); break;
                case GameEngine.Maze: board = new MazeBoard(cnv); break;
                case GameEngine.alt: board = new AltBoard(cnv); break;
                case GameEngine.mazeking: board = new MazeKingBoard(cnv); break;
                case GameEngine.atom: board = new AtomBoard(cnv); break;
                case GameEngine.numbrix: board = new NumbrixBoard(cnv); break;
                case GameEngine.mahjong: board = new CPBoard(cnv); break;
                case GameEngine.pyramid: board = new PBoard(cnv); break;
                case GameEngine.p1: board = new P1Board(cnv); break;
                case GameEngine.t8: board = new TRBoard(cnv); break;
                case GameEngine.standard: board = new Board(cnv); break;
                case GameEngine.blackhole: board = new BHBoard(cnv); break;
                case GameEngine.es: board = new EXBoard(cnv); break;
                case GameEngine.mat: board = new MatBoard(cnv); break;
                case GameEngine.fs: board = new FSBoard(cnv); break;
                case GameEngine.mc: board = new MCBoard(cnv); break;
                case GameEngine.clean: board = new CleanBoard(cnv); break;
                case GameEngine.chessflip: board = new FlipChess(cnv); break;
                case GameEngine.tr: board = new TRBoard(cnv); break;
                case GameEngine.patterns: board = new PatternsBoard(cnv); break;
                case GameEngine.sl: board = new SLBoard(cnv); break;
                case GameEngine.un: board = new UBoard(cnv); break;
                case GameEngine.mt: board = new MTBoard(cnv); break;
                case GameEngine.mem: board = new MEMBoard(cnv); break;
                case GameEngine.dominomem: board = new MEMDBoard(cnv); break;
                case GameEngine.logic: board = new LGBoard(cnv); break;
                case GameEngine.hexl: board = new LGHexBoard(cnv); break;
                case GameEngine.pohtzee: board = new Pohtzee(cnv); break;
                case GameEngine.kc: board = new KCBoard(cnv); break;
                case GameEngine.dx: board = new DXBoard(cnv); break;
                case GameEngine.fan: board = new FANBoard(cnv); break;
                case GameEngine.clock: board = new ClockBoard(cnv); break;
                case GameEngine.pc21: board = new PC21Board(cnv); break;
                case GameEngine.comb: board = new COMBBoard(cnv); break;
                case GameEngine.sum: board = new SumBoard(cnv); break;
                case GameEngine.pair: board = new PairBoard(cnv); break;
                case GameEngine.pent: board = new PentBoard(cnv); break;
                case GameEngine.dec: board = new DecBoard(cnv); break;
                case GameEngine.ci: board = new CiBoard(cnv); break;
                case GameEngine.wind: board = new WindMill(cnv); break;
                case GameEngine.shift: board = new ShiftBoard(cnv); break;
                case GameEngine.ord: board = new FANORDBoard(cnv); break;
                case GameEngine.pj: board = new PJBoard(cnv); break;
                case GameEngine.nj: board = new NJBoard(cnv); break;
                case GameEngine.parade: board = new ParadeBoard(cnv); break;
                case GameEngine.padedeux: board = new PadedeuxBoard(cnv); break;
                case GameEngine.dlp: board = new DLPBoard(cnv); break;
                case GameEngine.kp: board = new RPBoard(cnv); break;
                case GameEngine.tlm: board = new LMBoard(cnv); break;
                case GameEngine.swp: board = new SWPBoard(cnv); break;
                case GameEngine.s2048: board = new S2048Board(cnv); break;
                case GameEngine.cube: board = new CubeBoard(cnv); break;
                case GameEngine.pu: board = new PUBoard(cnv); break;
                case GameEngine.knighttour: board = new KnightTour(cnv); break;
                case GameEngine.chess: board = new ChessBoard(cnv); break;
                case GameEngine.chesssol: board = new ChessPuzzle(cnv); break;
                case GameEngine.chesseater: board = new ChessEater(cnv); break;
                case GameEngine.chessorder: board = new ChessSol(cnv); break;
                case GameEngine.circlesol: board = new CircleSol(cnv); break;
                case GameEngine.chesspawn: board = new PawnSol(cnv); break;
                case GameEngine.longpeg: board = new LongPeg(cnv); break;
                case GameEngine.flippeg: board = new FlipPeg(cnv); break;
                case GameEngine.wif: board = new WFBoard(cnv); break;
                case GameEngine.flip: board = new FlipBoard(cnv); break;
                case GameEngine.pure: board = new PureBoard(cnv); break;
                case GameEngine.spin: board = new SpinBoard(cnv); break;
                case GameEngine.grav: board = new GravBoard(cnv); break;
                case GameEngine.route: board = new RouteBoard(cnv); break;
                case GameEngine.pkrn: board = new PKRNBoard(cnv); break;
                case GameEngine.brick: board = new BrickBoard(cnv); break;
                case GameEngine.frame: board = new FrameBoard(cnv); break;
                case GameEngine.rollout: board = new RollOutBoard(cnv); break;
                case GameEngine.g24: board = new G24Board(cnv); break;
                case GameEngine.domino: board = new DominoBoard(cnv); break;
                case GameEngine.dominomt: board = new DominoMTBoard(cnv); break;
                case GameEngine.dominogolf: board = new DominoGolf(cnv); break;
                case GameEngine.castle: board = new CRBoard(cnv); break;
                case GameEngine.nei: board = new NeiBoard(cnv); break;
                case GameEngine.matador: board = new Matador(cnv); break;
                case GameEngine.dominopyramid: board = new DominoPBoard(cnv); break;
                case GameEngine.cdomino: board = new CDPBoard(cnv); break;
                case GameEngine.crisscross: board = new CrissCrossBoard(cnv); break;
                case GameEngine.dominofree: board = new DominoFreeBoard(cnv); break;
                case GameEngine.nobel: board = new NobelBoard(cnv); break;
                case GameEngine.polkadot: board = new PDBoard(cnv); break;
                case GameEngine.domsul: board = new DOMSULBoard(cnv); break;
                case GameEngine.down2: board = new Down2Board(cnv); break;
                case GameEngine.hidato: board = new HidatoBoard(cnv); break;
                case GameEngine.montana8: board = new MTBoard(cnv); break;
                case GameEngine.bc: board = new BCBoard(cnv); break;
                case GameEngine.mask: board = new MaskBoard(cnv); break;
                case GameEngine.k9: board = new KB9Board(cnv); break;
                case GameEngine.over: board = new OverBoard(cnv); break;
                case GameEngine.oonsoo: board = new OONSOOBoard(cnv); break;
                case GameEngine.mah: board = new MahBoard(cnv); break;
                case GameEngine.m3: board = new Mah3Board(cnv); break;
                case GameEngine.msh: board = new MahSHBoard(cnv); break;
                case GameEngine.mg: board = new MGBoard(cnv); break;
                case GameEngine.hexp: board = new HexPBoard(cnv); break;
                case GameEngine.hexoklond: board = new Hexoklond(cnv); break;

                default: board = new Board(cnv); break;
            }

            // A board that reports no special button clears both special-button fields, so nothing
            // from a previous game's button is left behind.
            if(board.SpecialButtonState() == false)
            {
                spbuttoni = null;
                spbuttont = null;
            }
            return board;
        }

        /// <summary>
        /// Converts density-independent units to pixels, rounding by adding 0.5 before truncating.
        /// For example, with Density 2.625 and i = 10: 26.25 + 0.5 = 26.75, which gives 26. The
        /// rounding works this way for non-negative i.
        /// </summary>
        public static int Scale(int i) { return (int)((float)i * metrics.Density + 0.5f); }

        /// <summary>
        /// Stores the four random-mode counters under their own field names. Because the keys come
        /// from nameof, renaming a field changes its key, and values saved under the old name are
        /// no longer read.
        /// </summary>
        public static void SaveRandomMode()
        {
            Mu.mSettings.SaveInt(nameof(RandomMode), RandomMode);
            Mu.mSettings.SaveInt(nameof(RandomModeCurrent), RandomModeCurrent);
            Mu.mSettings.SaveInt(nameof(RandomModeWin), RandomModeWin);
            Mu.mSettings.SaveInt(nameof(RandomModeLost), RandomModeLost);
        }

        /// <summary>
        /// Reads back the values saved by SaveRandomMode. The current value of each field is the
        /// default, so a missing key leaves that field unchanged.
        /// </summary>
        public static void LoadRandomMode()
        {
            RandomMode = Mu.mSettings.LoadInt(nameof(RandomMode), RandomMode);
            RandomModeCurrent = Mu.mSettings.LoadInt(nameof(RandomModeCurrent), RandomModeCurrent);
            RandomModeWin = Mu.mSettings.LoadInt(nameof(RandomModeWin), RandomModeWin);
            RandomModeLost = Mu.mSettings.LoadInt(nameof(RandomModeLost), RandomModeLost);
        }

        /// <summary>
        /// Checks whether the current mode is in the favourites. If the favourites list was never
        /// created, the answer is false.
        /// </summary>
        public static bool IsFav()
        {
            if (Fav == null) return false;
            return Fav.InList(mode);
        }

        public static bool IsFav(Games m)
        {
            if (Fav == null) return false;
            return Fav.InList(m);
        }

        /// <summary>
        /// Checks whether a game is in the recent list; before the list exists the answer is false.
        /// </summary>
        public static bool IsLast(Games m)
        {
            if (Last == null) return false;
            return Last.InList(m);
        }

        /// <summary>
        /// Adds a game to the recent list. If the list is missing, it is created empty with the
        /// 7-entry limit and not loaded from "LastData" as MakeBoard does.
        /// </summary>
        public static void AddLast(Games m)
        {
            if (Last == null)
            {
                Last = new Mu.Favorites();
                Last.Limit = 7;
            }
            Last.AddGame(m);
        }

        /// <summary>
        /// Returns true when c1 and c2 break the sequence rule, and false when they fit. When sele
        /// is true, the check is about moving a selected group, and some modes then block group
        /// moves or reverse the order of the cards. Suits 0 and 1 form one colour and suits 2 and 3
        /// the other.
        /// </summary>
        public static bool IsColor(Card c1, Card c2, bool sele = false, bool spiderfullhouse = false)
        {
            bool pass = false;
            // The game-wide sequence mode is the starting point; a per-pile mode may replace it
            // below.
            SequenceChk fix = ggd.sequence;
            // With group moves turned off, any selection check is a conflict, unless
            // spiderfullhouse is set.
            if (ggd.NoGroupMoves == 1)
            {
                if (sele && spiderfullhouse == false) return true;
            }
            // When xaoc is above zero, a selection is never blocked, and this test runs before any
            // per-pile mode is looked at.
            if (sele && ggd.xaoc > 0) return false;
            // The pile's own SEQ is used only when the game defines tableausequence and c1 belongs
            // to a pile.
            if (ggd.tableausequence != null)
            {
                if (c1.pd != null) fix = c1.pd.SEQ;
            }

            // Under SameSuit, a card whose suit is listed in jsuit fits with any card, so the suit
            // test is skipped.
            if (ggd.jsuit != null)
            {
                if (fix == SequenceChk.SameSuit)
                {
                    if (ggd.jsuit.Contains(c1.Suit) || ggd.jsuit.Contains(c2.Suit)) return false;
                }
            }
            // AnyButMoveSuit builds on any suit but blocks moving a group that mixes suits. For a
            // check that is not a selection, it falls through to the "no conflict" result further
            // down.
            if (fix == SequenceChk.AnyButMoveSuit)
            {
                if (c1.Suit != c2.Suit)
                {
                    if (sele) return true;
                }
            }
            // AnyButMoveAlternate blocks moving a group whose two cards share a colour, for
            // example suits 0 and 1. Any other case reaches the "no conflict" result below.
            if(fix == SequenceChk.AnyButMoveAlternate)
            {
                if(sele)
                {
                    if(c1.Suit <= 1 && c2.Suit <= 1)
                    {
                        return true;
                    }
                    if(c1.Suit > 1 && c2.Suit > 1)
                    {
                        return true;
                    }
                }
            }
            if (fix == SequenceChk.SameColorButMoveSuit)
            {
                if (c1.Suit != c2.Suit)
                {
                    if (sele) return true;
                }
            }
            if (fix == SequenceChk.SameSuit)
            {
                if (c1.Suit != c2.Suit) return true;
                else return false;
            }
            // Conflict only if all four links fail: the suits differ, the ranks differ, and
            // neither rank is next to the other in either direction, wrapping at the ends.
            if(fix == SequenceChk.SuitOrSameOrUpDown)
            {
                if (c1.Suit == c2.Suit) return false;
                if (c1.Range == c2.Range) return false;
                if (RangeNext(c1, c2, +1, true)) return false;
                if (RangeNext(c1, c2, -1, true)) return false;
                return true;
            }
            // Following allows only the suit cycle 1→2→0→3→1 from c1 to c2. For a selection, the
            // roles are swapped and c2 must lead to c1.
            if (fix == SequenceChk.Following)
            {
                if (sele)
                {
                    if (c2.Suit == 1 && c1.Suit == 2) return false;
                    if (c2.Suit == 2 && c1.Suit == 0) return false;
                    if (c2.Suit == 0 && c1.Suit == 3) return false;
                    if (c2.Suit == 3 && c1.Suit == 1) return false;
                    return true;
                }
                if (c1.Suit == 1 && c2.Suit == 2) return false;
                if (c1.Suit == 2 && c2.Suit == 0) return false;
                if (c1.Suit == 0 && c2.Suit == 3) return false;
                if (c1.Suit == 3 && c2.Suit == 1) return false;
                return true;
            }
            // SuitsDown needs c1's suit to be one above c2's, for example 3 on 2. For a selection,
            // the roles are swapped. There is no wrap, so suit 0 never has a suit below it.
            if (fix == SequenceChk.SuitsDown)
            {
                if (sele)
                {
                    if (c2.Suit == c1.Suit + 1) return false;
                    return true;
                }
                if (c1.Suit == c2.Suit + 1) return false;
                return true;
            }
            if (fix == SequenceChk.SuitsUp)
            {
                if (sele)
                {
                    if (c1.Suit == c2.Suit + 1) return false;
                    return true;
                }
                if (c2.Suit == c1.Suit + 1) return false;
                return true;
            }
            if (fix == SequenceChk.Any) return false;
            if (fix == SequenceChk.None) return true;
            if (fix == SequenceChk.AnyButMoveSuit) return false;
            if (fix == SequenceChk.AnyButMoveAlternate) return false;
            if (fix == SequenceChk.NoSuit)
            {
                if (c1.Suit == c2.Suit) return true;
                return false;
            }
            // pass is true when both suits share a colour: a suit with itself, 0 with 1, or 2 with
            // 3.
            if (c1.Suit == c2.Suit) pass = true;
            if (c1.Suit == 0 && c2.Suit == 1) pass = true;
            if (c2.Suit == 0 && c1.Suit == 1) pass = true;
            if (c1.Suit == 2 && c2.Suit == 3) pass = true;
            if (c2.Suit == 2 && c1.Suit == 3) pass = true;
            // AlternateColor is in conflict when the colours match. Every other remaining mode,
            // SameColor among them, is in conflict when they differ.
            if (fix != SequenceChk.AlternateColor) return !pass;
            return pass;
        }

        /// <summary>
        /// Returns true when drop may go on ontarget under the target pile's suit rule. Pile
        /// capacity, special flags, Golf and jokers are checked before the ordinary suit modes. A
        /// null card or a card with no pile gives false.
        /// </summary>
        public static bool IsTargetColor(Card ontarget, Card drop, bool stockandwasteempty)
        {
            if (ontarget == null) return false;
            if (ontarget.pd == null) return false;

            // A pile is full once Count reaches Storage. A Storage of 200 skips this capacity
            // check.
            if (ontarget.pd.Storage != 200 && ontarget.pd.Count >= ontarget.pd.Storage) return false;

            // A pile with this flag accepts nothing until the caller passes true for
            // stockandwasteempty.
            if(ontarget.pd.Spec.HasBitFlag(Special.NoBuildUntilColodaAndWaste))
            {
                if (stockandwasteempty == false)
                {
                    return false;
                }
            }

            if (drop == null) return false;
            if (drop.pd == null) return false;

            // A card from a pile flagged NoMoveToFoundation is refused here whatever its suit.
            if(drop.pd.Spec.HasBitFlag(Special.NoMoveToFoundation)) return false;

            // With StrategyRestriction set to 1, every drop is refused until the caller passes
            // true for stockandwasteempty.
            if(ggd.StrategyRestriction == 1)
            {
                if (stockandwasteempty == false)
                {
                    return false;
                }
            }

            // In Golf games the suit does not matter, except that under NoSuit the two cards may
            // not share a suit.
            if (ggd.Golf > 0)
            {
                if (ggd.sequence == SequenceChk.NoSuit)
                {
                    if (ontarget.Suit == drop.Suit) return false;
                }
                return true;
            }

            // A dropped joker is tested only against the target's colour. SameSuit is treated as
            // SameColor here, and any other mode refuses it.
            if (drop.Range == Card.Joker)
            {
                if (ontarget.pd.SEQ == SequenceChk.Any) return true;
                if (ontarget.pd.SEQ == SequenceChk.SameColor || ontarget.pd.SEQ == SequenceChk.SameSuit)
                {
                    if (ontarget.Suit < 2 && drop.Suit < 2) return true;
                    if (ontarget.Suit >= 2 && drop.Suit >= 2) return true;
                    return false;
                }
                if (ontarget.pd.SEQ == SequenceChk.AlternateColor)
                {
                    if (ontarget.Suit < 2 && drop.Suit >= 2) return true;
                    if (ontarget.Suit >= 2 && drop.Suit < 2) return true;
                }
                return false;
            }

            // A joker on the target takes its own suit while it is alone in the pile. Otherwise
            // the suit of the first other card in the pile is used.
            if (ontarget.Range == Card.Joker)
            {
                if(ontarget.pd.Count == 1)
                {
                    if (ontarget.pd.SEQ == SequenceChk.Any) return true;
                    if (ontarget.pd.SEQ == SequenceChk.SameColor || ontarget.pd.SEQ == SequenceChk.SameSuit)
                    {
                        if (ontarget.Suit < 2 && drop.Suit < 2) return true;
                        if (ontarget.Suit >= 2 && drop.Suit >= 2) return true;
                        return false;
                    }
                    if (ontarget.pd.SEQ == SequenceChk.AlternateColor)
                    {
                        if (ontarget.Suit < 2 && drop.Suit >= 2) return true;
                        if (ontarget.Suit >= 2 && drop.Suit < 2) return true;
                    }
                }
                else
                {
                    // j keeps the suit of the first pile card that is not the joker itself, and
                    // stays 0 if the loop finds none.
                    int j = 0;
                    for(int i = 0; i < ontarget.pd.Count; i++)
                    {
                        if(ontarget.pd[i] != ontarget)
                        {
                            j = ontarget.pd[i].Suit;
                            break;
                        }
                    }
                    if (ontarget.pd.SEQ == SequenceChk.SameSuit)
                    {
                        if (j == drop.Suit) return true;
                        return false;
                    }
                    // These three modes accept any drop on a joker in a pile that holds more than
                    // one card.
                    if (ontarget.pd.SEQ == SequenceChk.Any)
                    {
                        return true;
                    }
                    if (ontarget.pd.SEQ == SequenceChk.SuitsDown)
                    {
                        return true;
                    }
                    if (ontarget.pd.SEQ == SequenceChk.SuitsUp)
                    {
                        return true;
                    }
                    if (ontarget.pd.SEQ == SequenceChk.Following)
                    {
                        return true;
                    }
                    if (ontarget.pd.SEQ == SequenceChk.NoSuit)
                    {
                        if (j != drop.Suit) return true;
                        return false;
                    }
                    if (ontarget.pd.SEQ == SequenceChk.SameColor)
                    {
                        if (j < 2 && drop.Suit < 2) return true;
                        if (j >= 2 && drop.Suit >= 2) return true;
                        return false;
                    }
                    if (ontarget.pd.SEQ == SequenceChk.AlternateColor)
                    {
                        if (j < 2 && drop.Suit >= 2) return true;
                        if (j >= 2 && drop.Suit < 2) return true;
                    }
                }
                return false;
            }

            // A card of the base rank is accepted on such a pile whatever its suit, before the SEQ
            // rule is checked.
            if (ontarget.pd.Spec.HasBitFlag(Special.AnySuitForBase))
            {
                if (drop.Range == ggd.basecard) return true;
            }
            if (ontarget.pd.SEQ == SequenceChk.SameSuit)
            {
                if (ontarget.Suit == drop.Suit) return true;
                return false;
            }
            // SuitsUp needs the drop's suit to be exactly one above the target's, for example 2 on
            // 1. There is no wrap from 3 back to 0.
            if (ontarget.pd.SEQ == SequenceChk.SuitsUp)
            {
                if (ontarget.Suit == drop.Suit - 1) return true;
                return false;
            }
            if (ontarget.pd.SEQ == SequenceChk.SuitsDown)
            {
                if (ontarget.Suit == drop.Suit + 1) return true;
                return false;
            }
            // Any one link is enough here: same suit, same rank, or ranks next to each other in
            // either direction with wrap.
            if(ontarget.pd.SEQ == SequenceChk.SuitOrSameOrUpDown)
            {
                if(ontarget.Suit == drop.Suit) return true;
                if(ontarget.Range == drop.Range) return true;
                if(RangeNext(ontarget, drop, +1, true)) return true;
                if(RangeNext(ontarget, drop, -1, true)) return true;
                return false;
            }
            // The same cycle as IsColor: the drop must follow the target in the order 1→2→0→3→1.
            if (ontarget.pd.SEQ == SequenceChk.Following)
            {
                if (ontarget.Suit == 1 && drop.Suit == 2) return true;
                if (ontarget.Suit == 2 && drop.Suit == 0) return true;
                if (ontarget.Suit == 0 && drop.Suit == 3) return true;
                if (ontarget.Suit == 3 && drop.Suit == 1) return true;
                return false;
            }
            if (ontarget.pd.SEQ == SequenceChk.Any) return true;
            if (ontarget.pd.SEQ == SequenceChk.None) return false;
            if (ontarget.pd.SEQ == SequenceChk.NoSuit)
            {
                if (ontarget.Suit == drop.Suit) return false;
                return true;
            }
            if (ontarget.pd.SEQ == SequenceChk.SameColor)
            {
                if (ontarget.Suit < 2 && drop.Suit < 2) return true;
                if (ontarget.Suit >= 2 && drop.Suit >= 2) return true;
                return false;
            }
            // Alternate colours are needed. If neither colour test passes, the method ends in the
            // false at the end.
            if (ontarget.pd.SEQ == SequenceChk.AlternateColor)
            {
                if (ontarget.Suit < 2 && drop.Suit >= 2) return true;
                if (ontarget.Suit >= 2 && drop.Suit < 2) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the lowest index of ggd.cards whose value is positive and not equal to
        /// Card.Joker. The result is 1 when cards is null or no entry qualifies.
        /// </summary>
        public static int FirstRange
        {
            get
            {
                if (ggd.cards != null)
                {
                    for (int i = 0; i < ggd.cards.Length; i++)
                    {
                        if (ggd.cards[i] > 0)
                        {
                            if (ggd.cards[i] != Card.Joker) return i;
                        }
                    }
                }
                return 1;
            }
        }

        /// <summary>
        /// Does the same scan as FirstRange from the top down, and gives 13 when nothing qualifies.
        /// </summary>
        public static int LastRange
        {
            get
            {
                if (ggd.cards != null)
                {
                    for (int i = ggd.cards.Length - 1; i >= 0; i--)
                    {
                        if (ggd.cards[i] > 0)
                        {
                            if (ggd.cards[i] != Card.Joker) return i;
                        }
                    }
                }
                return 13;
            }
        }

        /// <summary>
        /// Works like LastRange, but on the descriptor that is passed in, or on ggd when none is
        /// given.
        /// </summary>
        public static int GetLastRange(GameDescriptor nggd = null)
        {
            if(nggd == null) nggd = ggd;
            if (nggd.cards != null)
            {
                for (int i = nggd.cards.Length - 1; i >= 0; i--)
                {
                    if (nggd.cards[i] > 0)
                    {
                        if (nggd.cards[i] != Card.Joker) return i;
                    }
                }
            }
            return 13;

        }

        /// <summary>
        /// Calls the single-step NextRange period times against ggd; a period of zero or less
        /// returns r unchanged. For example, on the full 1..13 list, r = 12, dir = +1 and period =
        /// 3 give 13, then 1, then 2.
        /// </summary>
        public static int NextRange(int r, int dir, int period)
        {
            int nr = r;
            while (period > 0)
            {
                nr = NextRange(nr, dir);
                period--;
            }
            return nr;
        }

        /// <summary>
        /// Returns the rank one step from r in direction dir, wrapping at the ends. dir == +1 steps
        /// up; any other value, 0 included, steps down. A rank that is not in the list comes back
        /// unchanged.
        /// </summary>
        public static int NextRange(int r, int dir = 1, GameDescriptor nggd = null)
        {
            int ret = -1;

            // The shared list is cleared and refilled on every call. It holds the indexes of
            // ggd.cards, or of nggd.cards, in rising order.
            if (_rlist == null) _rlist = new List<int>();
            else _rlist.Clear();

            if (nggd == null) nggd = ggd;

            if (nggd.cards != null)
            {
                for (int k = 0; k < nggd.cards.Length; k++)
                {
                    if (nggd.cards[k] > 0)
                    {
                        if (nggd.cards[k] != Card.Joker) _rlist.Add(k);
                    }
                }
            }
            else
            {
                // Without a cards table the ranks are taken as 1..13: stepping up from 13 gives 1,
                // and stepping down from 1 gives 13.
                if (dir > 0)
                {
                    if (r != 13) return r + 1;
                    return 1;
                }
                if (r != 1) return r - 1;
                return 13;
            }

            int y = _rlist.IndexOf(r);
            if (y == -1) return r;

            // Scans forward from the next slot, skipping rank 0. If it reaches the end with
            // nothing found, it starts again from slot 0. For example, with ranks 1..13 and r =
            // 13, the scan wraps and returns 1.
            if (dir == +1)
            {
                y = y + 1;
                while (true)
                {
                    for (int i = y; i < _rlist.Count; i++)
                    {
                        if (_rlist[i] != 0)
                        {
                            ret = _rlist[i];
                            break;
                        }
                    }
                    if (ret != -1) break;
                    y = 0;
                }
            }
            else
            {
                // Backward version: scans down from the slot before r. If nothing is found, it
                // starts again from the last slot, so on 1..13 a step down from 1 gives 13.
                y = y - 1;
                while (true)
                {
                    for (int i = y; i >= 0; i--)
                    {
                        if (_rlist[i] != 0)
                        {
                            ret = _rlist[i];
                            break;
                        }
                    }

                    if (ret != -1) break;
                    y = _rlist.Count - 1;
                }
            }

            if (ret != -1) return ret;
            return r;
        }

        /// <summary>
        /// Steps iter positions from one's rank through the current rank list, wrapping at both
        /// ends. dir == +1 goes up; any other value goes down. On 1..13, rank 12 with dir +1 and
        /// iter 3 passes through 13 and 1 and returns 2. An iter of zero or less, or a rank not in
        /// the list, returns the rank unchanged.
        /// </summary>
        public static int NextRangeCalc(Card one, int dir, bool wrap = false, int iter = 1)
        {
            int R1 = one.Range;

            if (_rlist == null) _rlist = new List<int>();
            else _rlist.Clear();

            if (ggd.cards != null)
            {
                for (int k = 0; k < ggd.cards.Length; k++)
                {
                    if (ggd.cards[k] > 0)
                    {
                        if (ggd.cards[k] != Card.Joker) _rlist.Add(k);
                    }
                }
            }
            else
            {
                // Without a cards table, the list is the plain ranks 1 to 13.
                for (int i = 1; i < 14; i++)
                {
                    _rlist.Add(i);
                }
            }

            int i1 = _rlist.IndexOf(R1);
            if (i1 == -1) return R1;
            int cc = iter;
            int ret = i1;
            if (dir == +1)
            {
                for (;cc > 0; cc--)
                {
                    if (ret < (_rlist.Count() - 1)) ret++;
                    else ret = 0;
                }
                R1 = _rlist[ret];
            }
            else
            {
                for (; cc > 0; cc--)
                {
                    if (ret > 0) ret--;
                    else ret = _rlist.Count() - 1;
                }
                R1 = _rlist[ret];
            }
            return R1;

        }

        /// <summary>
        /// Returns true when one's rank lies exactly iter steps from two's rank, wrapping at both
        /// ends: above it for dir +1, below it for dir -1, or either way for dir 0. Any other dir
        /// gives false. For example, on 1..13, one = 1, two = 13, dir = +1 and iter = 1 gives true
        /// because the step from 13 wraps to 1.
        /// </summary>
        public static bool RangeNextCalc(Card one, Card two, int dir, bool wrap = false, int iter = 1)
        {

            if (_rlist == null) _rlist = new List<int>();
            else _rlist.Clear();

            if (ggd.cards != null)
            {
                for (int k = 0; k < ggd.cards.Length; k++)
                {
                    if (ggd.cards[k] > 0)
                    {
                        if (ggd.cards[k] != Card.Joker) _rlist.Add(k);
                    }
                }
            }
            else
            {
                for (int i = 1; i < 14; i++)
                {
                    _rlist.Add(i);
                }
            }

            int R1 = one.Range;
            int R2 = two.Range;

            int i2 = _rlist.IndexOf(R2);
            // If two's rank is not in the list, the answer is false.
            if (i2 == -1) return false;
            int cc = iter;
            int ret = i2;
            bool a = false, b = false;
            if (dir == +1 || dir == 0)
            {
                for (; cc > 0; cc--)
                {
                    if (ret < (_rlist.Count() - 1)) ret++;
                    else ret = 0;
                }

                if (_rlist[ret] == R1) a = true;
            }
            if (dir == -1 || dir == 0)
            {
                cc = iter;
                ret = i2;
                for(; cc > 0; cc--)
                {
                    if (ret > 0) ret--;
                    else ret = _rlist.Count() - 1;
                }

                if (_rlist[ret] == R1) b = true;
            }

            return a | b;
        }

        /// <summary>
        /// Returns true when r1 is the single next rank after r2 in direction dir. The ends are
        /// joined only when wrap is true. On 1..13, r1 = 1, r2 = 13 and dir = +1 give false without
        /// wrap and true with it. Any dir other than +1 is taken as a step down.
        /// </summary>
        public static bool RangeNext(int r1, int r2, int dir, bool wrap = false)
        {

            if (_rlist == null) _rlist = new List<int>();
            else _rlist.Clear();

            if (ggd.cards != null)
            {
                for (int k = 0; k < ggd.cards.Length; k++)
                {
                    if (ggd.cards[k] > 0)
                    {
                        if (ggd.cards[k] != Card.Joker) _rlist.Add(k);
                    }
                }
            }
            else
            {
                for (int i = 1; i < 14; i++)
                {
                    _rlist.Add(i);
                }
            }

            int y = _rlist.IndexOf(r2);
            // An r2 that is not in the current rank list is never next to anything.
            if (y == -1) return false;

            if (dir == +1)
            {
                if (y != (_rlist.Count() - 1))
                {
                    if (_rlist[y + dir] == r1) return true;
                }
                else
                {
                    if (_rlist[0] == r1 && wrap == true) return true;
                }
            }
            else if (y != 0)
            {
                if (_rlist[y + dir] == r1) return true;
            }
            else
            {
                if (_rlist[_rlist.Count() - 1] == r1 && wrap == true) return true;
            }
            return false;
        }

        /// <summary>
        /// Card version of the rank test above: it compares one.Range against the rank next to
        /// two.Range, with the same wrap and direction rules.
        /// </summary>
        public static bool RangeNext(Card one, Card two, int dir, bool wrap = false)
        {
            if (_rlist == null) _rlist = new List<int>();
            else _rlist.Clear();

            if (ggd.cards != null)
            {
                for (int k = 0; k < ggd.cards.Length; k++)
                {
                    if (ggd.cards[k] > 0)
                    {
                        if (ggd.cards[k] != Card.Joker) _rlist.Add(k);
                    }
                }
            }
            else
            {
                for (int i = 1; i < 14; i++)
                {
                    _rlist.Add(i);
                }
            }

            int R1 = one.Range;
            int R2 = two.Range;

            int y = _rlist.IndexOf(R2);
            if (y == -1) return false;

            if (dir == +1)
            {
                if (y != (_rlist.Count() - 1))
                {
                    if (_rlist[y + dir] == R1) return true;
                }
                else
                {
                    if (_rlist[0] == R1 && wrap == true) return true;
                }
            }
            else if (y != 0)
            {
                if (_rlist[y + dir] == R1) return true;
            }
            else
            {
                if (_rlist[_rlist.Count() - 1] == R1 && wrap == true) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the rank one step past the descriptor's basecard: upward when Build is
        /// Ranges.Up, downward for any other Build value. It uses the descriptor's own cards table.
        /// </summary>
        public static int Base2Range(GameDescriptor gg = null)
        {
            if (gg == null) gg = ggd;
            return NextRange(gg.basecard, gg.Build == Ranges.Up ? 1 : -1, gg);
        }

        /// <summary>
        /// Works like Base2Range but starts from the value tBaseCard returns. The Build direction
        /// and the rank list still come from gg, or from ggd by default.
        /// </summary>
        public static int Base2RangeC(GameDescriptor gg = null)
        {
            if (gg == null) gg = ggd;
            return NextRange(tBaseCard(), gg.Build == Ranges.Up ? 1 : -1, gg);
        }

        /// <summary>
        /// Golf and Spider games always give false. Otherwise the result is true when fromfund is 1
        /// or TargetWork is above zero.
        /// </summary>
        public static bool IsFromFund()
        {
            if(ggd.Golf > 0 || ggd.Spider > 0) return false;
            if (fromfund == 1) return true;
            if (ggd.TargetWork > 0) return true;
            return false;
        }

    }
}
