/*
 * Decides whether one card may go with another under the current game's rules, and saves and
 * restores a fixed-length block of game state. IsNext reads its rules from the shared descriptor
 * ggd and from the piles of the two cards. It checks jokers first, then pile builds, then
 * foundation, TargetUpDown and Golf variants, and finally a default descending check. SaveToArray
 * and FromArray share one slot layout headed by mag and alen. ToStream writes that array as 64-bit
 * integers, and FromBytes reads it back before handing it to FromArray.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Locations;
using Android.Nfc;
using Android.Nfc.Tech;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Util;
using global::Android.Net;
using mUtils;

namespace fenmevan
{
    public static partial class Data
    {

        /// <summary>
        /// Length of the saved state array and also the value stored in its slot 1; FromArray
        /// rejects any array whose slot 1 differs, so changing this makes earlier saves unreadable.
        /// </summary>
        private static int alen = 22;


        public static Games _PrevLast = Games.CLEW;
        /// <summary>
        /// Copied from _PrevLast once, at type initialisation; later changes to either field do not
        /// affect the other.
        /// </summary>
        public static Games PrevLast = _PrevLast;

        public static int RANDOMMODENUM = 10;
        public static int state = 0;
        public static int timer = 1;
        public static int score = 1;
        public static int FreeCellRestrict = 0;
        public static int fromfund = 1;
        public static Games _mode = Games.ONECARD;

        public static List<string> TRanges = null;
        public static List<string> TSeq = null;

        public static DisplayMetrics metrics = null;
        public static string lang = "";

        /// <summary>
        /// IsNext reads Golf, xaoc, Build, TableauBuild, TargetBuild, TargetUpDown, Spider and
        /// basecard from this descriptor, and FromArray may overwrite its basecard.
        /// </summary>
        public static GameDescriptor ggd = new GameDescriptor(Games.ONECARD)        //current game descriptor
        ;


        public static int koz = -1;
        public static int cmm = 5;
        public static float cw = 0, ch = 0;
        public static int PreferOriginalCards = 1;


        public static int VignetteEffect = 0;


        public static int DefInterval = 2;


        public static int Adaptation = 1;

        /// <summary>
        /// Returns whether card one fits card two; targ selects the check against a target pile and
        /// sele the check used while selecting. The first matching rule wins, in this order:
        /// jokers, pile build, foundation build when TargetBuild is set, TargetUpDown, Golf, then
        /// the build defaults. Moving a branch therefore changes which rule decides.
        /// </summary>
        public static bool IsNext(Card one, Card two, bool targ = false, bool sele = false)
        {
            // Two jokers never pair unless the game is a golf variant, in which case the next
            // check accepts them.
            if ((one.Range == Card.Joker && two.Range == Card.Joker) && Data.ggd.Golf == 0)
                return false;


            if (one.Range == Card.Joker || two.Range == Card.Joker)
            {
                if (Data.ggd.Golf > 0)
                {
                    return true;
                }
            }
            // A joker as card one fits any target; otherwise it fits only when xaoc is set.
            if (one.Range == Card.Joker)
            {
                if (targ) return true;
                if (Data.ggd.xaoc > 0)
                {
                    return true;
                }
                return false;
            }
            if (two.Range == Card.Joker)
            {
                if (targ)
                {
                    // The X of the joker's JokerRange is the rank it stands for; 0 means no rank
                    // is assigned, so nothing fits it.
                    int item = two.pd.JokerRange().X;
                    if (item == 0)
                        return false;
                    return RangeNext(one.Range, item, 1, true);
                }
                if (Data.ggd.xaoc > 0)
                {
                    return true;
                }
                return false;
            }
            Ranges build;
            // With per-pile builds the build of the pile holding card one decides; otherwise the
            // game-wide build does.
            if (Data.ggd.TableauBuild != null)
                build = one.pd.Build;
            else
                build = Data.ggd.Build;
            if (build == Ranges.Pairs7x3)
            {
                if (sele && Data.ggd.xaoc > 0) return true;
                // Example: 3 and 4 sum to 7 and 5 and 9 sum to 14, both accepted; 6 and 6 sum to
                // 12 and are refused.
                if ((one.Range + two.Range) % 7 != 0)
                    return false;
                return true;
            }
            else if (build == Ranges.DownByAny && !targ)
            {
                if (sele)
                {
                    if (Data.ggd.xaoc > 0)
                        return true;
                    return RangeNext(two, one, -1, AceOverKing(targ) || Data.ggd.basecard != 1);
                }
                else
                {
                    // Accepted when one's rank is strictly higher than two's, for example 9 and 4,
                    // but not 4 and 4.
                    return (one.Range > two.Range);
                }
            }
            else if (!targ && !sele &&
                            (build == Ranges.SameAndDown || build == Ranges.SameAndUp))
            {

                // Only equal ranks return here; other pairs fall through to the Golf check and
                // then to the RangeNext call at the end that matches the build's direction.
                if (one.Range == two.Range)
                    return true;
            }
            else if (!targ && !sele && build == Ranges.DownButSameLast &&
                one.Range == two.Range && two.Range == HighestRank())
                return true;
            else if (!targ && build == Ranges.SameHanafuda)
            {
                if (one.Range == two.Range) return true;
                return false;
            }
            else if (!targ && build == Ranges.SameOrBigHanafuda)
            {
                if (one.Range >= two.Range) return true;
                return false;
            }
            else if (!targ && !sele &&
                            build == Ranges.Same)
            {
                if (one.Range == two.Range)
                    return true;
                return false;
            }
            else if (!targ && !sele &&
                            build == Ranges.Any)
            {
                return true;
            }
            else if (!targ && build == Ranges.CalculationN)
            {
                // The step given to RangeNextCalc is U0 of card one's pile plus one, so U0 of 0
                // gives a step of 1.
                return RangeNextCalc(one, two, 1, AceOverKing(targ), one.pd.U0 + 1);
            }
            else if (!targ && build == Ranges.Calculation)
            {
                // The adder of two's pile is used unless it is 0, then the adder of one's pile;
                // CalculationDown passes direction -1 and CalculationUpDown passes 0.
                return RangeNextCalc(one, two, 1, AceOverKing(targ), two.pd.Adder == 0 ? one.pd.Adder : two.pd.Adder);
            }
            else if (!targ && build == Ranges.CalculationDown)
            {
                return RangeNextCalc(one, two, -1, AceOverKing(targ), two.pd.Adder == 0 ? one.pd.Adder : two.pd.Adder);
            }
            else if (!targ && build == Ranges.CalculationUpDown)
            {
                return RangeNextCalc(one, two, 0, AceOverKing(targ), two.pd.Adder == 0 ? one.pd.Adder : two.pd.Adder);
            }
            else if (targ && Data.ggd.TargetBuild != null && two.pd.Type == DeckType.Foundation)
            {
                // On a foundation target the build of two's pile decides, not the build of one's
                // pile.
                Ranges build2 = two.pd.Build;
                if (build2 == Ranges.UpDown)
                {
                    // The ace-king wrap is always allowed here.
                    return (RangeNext(two, one, 1, true) || RangeNext(two, one, -1, true));
                }
                else if (build2 == Ranges.Up)
                {
                    // Unlike the neighbouring branches, one is passed to RangeNext before two.
                    return RangeNext(one, two, 1, AceOverKing(targ));
                }
                else if (build2 == Ranges.CalculationN)
                {
                    return RangeNextCalc(one, two, 1, AceOverKing(targ), two.pd.U0 + 1);
                }
                else if (build2 == Ranges.Calculation)
                {
                    return RangeNextCalc(one, two, 1, AceOverKing(targ), two.pd.Adder);
                }
                else if (build2 == Ranges.CalculationDown)
                {
                    return RangeNextCalc(one, two, -1, AceOverKing(targ), two.pd.Adder);
                }
                else if (build2 == Ranges.Any)
                {
                    return true;
                }
                else if (build2 == Ranges.Same)
                {
                    if (one.Range == two.Range)
                        return true;
                    return false;
                }
                else if (build2 == Ranges.SameHanafuda)
                {
                    if (one.Range == two.Range) return true;
                    return false;
                }
                else if (build2 == Ranges.SameOrBigHanafuda)
                {
                    if (one.Range >= two.Range) return true;
                    return false;
                }
                else if (build2 == Ranges.SameAndSuit)
                {
                    // Either the same rank or the same suit is enough, e.g. a 5 on any 5, or any
                    // card of two's suit.
                    if (one.Range == two.Range || one.Suit == two.Suit)
                        return true;
                    return false;
                }
                else
                    return RangeNext(one,
                        two, -1, AceOverKing(targ) || Data.ggd.basecard != 1);
            }
            else
                if (Data.ggd.TargetUpDown > 0)
            {
                if (targ)
                {
                    // Mode 3 refuses card one of rank 13, and mode 2 turns off the ace-king wrap
                    // that the other modes allow.
                    if (Data.ggd.TargetUpDown == 3 && one.Range == 13) return false;
                    return (RangeNext(two, one, 1, Data.ggd.TargetUpDown != 2) ||
                            RangeNext(two, one, -1, Data.ggd.TargetUpDown != 2));
                }
            }
            if (Data.ggd.Golf > 0)
            {
                if (targ)
                {
                    if (Data.ggd.Golf == 37)
                    {
                        // Mode 37 needs one's rank to be double two's, wrapped past 13: two of 4
                        // needs 8, and two of 9 gives 18, minus 13, so 5.
                        int g = two.Range * 2;
                        if (g > 13) g -= 13;
                        return (g == one.Range);
                    }
                    // Mode 3 blocks play on a 13, and on an ace it also requires the non-wrapping
                    // upward RangeNext(one, two) before the usual up-or-down check.
                    if (Data.ggd.Golf == 3 && two.Range == 13) return false;
                    if (Data.ggd.Golf == 3 && two.Range == 1) { if (!RangeNext(one, two, 1, false)) return false; }
                    return (RangeNext(two, one, 1, Data.ggd.Golf != 2) ||
                            RangeNext(two, one, -1, Data.ggd.Golf != 2));
                }
            }

            // A build of None accepts nothing outside target checks.
            if (build == Ranges.None && !targ)
                return false;
            if (sele && Data.ggd.xaoc > 0) return true;
            else if (build == Ranges.UpDown && !sele && !targ)
            {

                // Both UpDown branches make the same pair of calls; the second also covers
                // selection when xaoc is 0.
                return (RangeNext(two, one, 1, AceOverKing(targ)) || RangeNext(two, one, -1, AceOverKing(targ)));
            }
            else if (build == Ranges.UpDown && !targ)
            {
                return (RangeNext(two, one, 1, AceOverKing(targ)) || RangeNext(two, one, -1, AceOverKing(targ)));
            }
            else if (build == Ranges.Up ||
                build == Ranges.SameAndUp)
                return RangeNext(two, one, 1, Data.ggd.Spider > 0 ? AceOverKing(targ) : false);
            else
                return RangeNext(two, one, -1, AceOverKing(targ) || Data.ggd.basecard != 1);

        }
        /// <summary>
        /// Fills slots 2 to 21 from args in order after the mag and alen header. args needs at
        /// least alen minus 2 entries, each a boxed long, because unboxing a boxed int as long
        /// throws InvalidCastException.
        /// </summary>
        public static long[] makearray(params object[] args)
        {
            long[] a = new long[alen];
            a[0] = mag;
            a[1] = alen;
            for (int i = 2; i < alen; i++)
            {
                a[i] = (long)args[i - 2];
            }
            return a;
        }


        /// <summary>
        /// Slot layout shared with FromArray: 0 mag, 1 alen, then state, curgen, mode, s4et, time,
        /// redeal2, customcolort, show, a zero, User5, Adaptation, DefInterval, basecard, a zero,
        /// informed, bonus, and User1 to User4.
        /// </summary>
        public static long[] SaveToArray()
        {
            long[] a = new long[alen];
            a[0] = mag;
            a[1] = alen;
            a[2] = state;
            a[3] = curgen;
            a[4] = (int)mode;
            a[5] = s4et;
            a[6] = time;
            a[7] = redeal2;
            a[8] = customcolort;
            a[9] = show;
            // Slots 10 and 15 are written as 0 and ignored by FromArray.
            a[10] = 0;
            a[11] = User5;
            a[12] = Adaptation;
            a[13] = DefInterval;
            a[14] = ggd.basecard;
            a[15] = 0;
            a[16] = informed;
            a[17] = bonus;
            a[18] = User1; a[19] = User2; a[20] = User3; a[21] = User4;


            return a;
        }

        public static void ToStream(Stream stream)
        {
            long[] a = SaveToArray();
            // BinaryWriter writes each long as 8 little-endian bytes, so a full save is 22 times
            // 8, or 176 bytes, which is the form FromBytes reads.
            var br = new BinaryWriter(stream);
            for (int i = 0; i < a.Length; i++)
            {
                br.Write(a[i]);
            }
        }

        /// <summary>
        /// Returns false when the first value is not mag. The second value sets how many longs the
        /// array holds, and FromArray then rejects any count other than alen. Input shorter than
        /// its declared count throws EndOfStreamException instead of returning false.
        /// </summary>
        public static bool FromBytes(byte[] bytes)
        {
            var reader = new BinaryReader(new MemoryStream(bytes));
            long l = reader.ReadInt64();
            if (l != mag)
                return false;
            l = reader.ReadInt64();
            long[] a = new long[l];
            a[0] = mag;
            a[1] = l;
            for (int i = 2; i < l; i++)
            {
                a[i] = reader.ReadInt64();
            }
            return FromArray(a);
        }


        public static bool FromArray(long[] array)
        {
            // This check runs before any field changes, so a rejected array leaves the current
            // state untouched.
            if (array[0] != mag || array[1] != alen)
            {
                return false;
            }
            state = (int)array[2];
            curgen = (int)array[3];
            s4et = (int)array[5];
            time = (int)array[6];
            redeal2 = (int)array[7];
            // customcolort was widened from uint when saved, so this cast restores it exactly.
            customcolort = (uint)array[8];
            show = (int)array[9];
            User5 = (int)array[11];
            Adaptation = (int)array[12];
            DefInterval = (int)array[13];
            informed = (int)array[16];
            bonus = (int)array[17];
            User1 = (int)array[18]; User2 = (int)array[19]; User3 = (int)array[20]; User4 = (int)array[21];

            // Slots 10 and 15 are skipped, and mode is assigned only after the other settings.
            mode = (Games)(int)array[4];
            // basecard is restored only when the restored state is 0; otherwise the descriptor
            // keeps its current basecard.
            if (state == 0)
                Data.ggd.basecard = (int)array[14];

            return true;
        }

        /// <summary>
        /// curgen, s4et, time and redeal2 are saved to slots 3, 5, 6 and 7; reset, lr, af and stop
        /// are not saved.
        /// </summary>
        public static int reset = 0,
                          redeal2 = 10000,
                          lr = 0,
                          af = 1,
           stop = 0,
           curgen = 0,
           s4et = 0,
           time = 0;
        public static uint customcolort = 0;
        public static int show = 1;

        public static int BaseTop = 0;
        public static int AlwaysLongMove = 0;
        public static int VegasLimit = 1;
        /// <summary>
        /// User1 to User4 occupy slots 18 to 21, User5 slot 11 and informed slot 16; inform is not
        /// saved.
        /// </summary>
        public static int User1 = 0, User2 = 0, User3 = 0, User4 = 0, User5 = 0, informed = 0, inform = 1;
        public static int bonus = 0;

        public static int MaxCardWidthW = 1024;
        /// <summary>
        /// Eight suit indices are split into red and black groups of four.
        /// </summary>
        private static int[] redsuits = new int[] { 0, 1, 4, 5 };
        private static int[] blacksuits = new int[] { 2, 3, 6, 7 };
        private static List<int> _rlist = null;


        public static int RandomMode = 0;
        public static int RandomModeCurrent = 0;
        public static int RandomModeWin = 0;
        public static int RandomModeLost = 0;
        public static string[] spbuttoni = null;
        public static string[] spbuttont = null;

        public static Favorites Fav = null, Last = null;

        public static CardType OldCardType = CardType.none;

        static bool isRealHelp = true;
    }
}
