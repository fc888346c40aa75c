/*
 * Declares the shared enumerations and constants of the namespace; none of it holds behaviour or
 * state. Most enums number their members implicitly from zero in declaration order, Special is a
 * bit-flag set combined with bitwise OR, and SK holds grid limits and direction bits.
 */
using System;
using Android.Content.Res;
using Android.Graphics;

namespace fenmevan {
    /// <summary>
    /// Only AlternateColor has an explicit value, so inserting or reordering members shifts the
    /// integer of every member after it.
    /// </summary>
    public enum SequenceChk : int {
        AlternateColor = 0, SameColor, NoSuit,
        Any, SameSuit, SameColorButMoveSuit, AnyButMoveSuit, AnyButMoveAlternate, None, Following, SuitsDown, SuitsUp,
        SuitOrSameOrUpDown
    };

    /// <summary>
    /// Each member is a distinct power of two so several can share one value, e.g. Waste |
    /// DealNoBuild = 4 + 8 = 12; the hex members continue the doubling, 0x4000000 = 67108864 = 2 ×
    /// 33554432.
    /// </summary>
    [Flags] public enum Special {
        None = 0, WorkAndWaste = 1, NoDeal = 2, Waste = 4, DealNoBuild = 8, Duchess = 16, BlockL = 32, ToFoundationOnly = 64,
        NoBuildUntilColodaAndWaste = 128, AnyFromDiff = 256, Lock = 512, BlockR = 1024, LeftToRight = 2048, AnySuitForBase = 4096,
        Group1 = 8192, Group2 = 16384, ToWinOnly = 32768, S0 = 65536, S1 = 131072, S2 = 262144, S3 = 524288, Free = 1048576,
        CompletedRow = 2097152, ToNonEmptyOrFoundation = 4194304, NoBuildUntilWaste = 8388608, NoMoveToFoundation = 16777216, NoMoveToReserves = 33554432,
        CheckAllPile = 0x4000000, Coloda = 0x8000000, Spider = 0x10000000
    };

    public enum Ranges : int {
        Down = 0, Up, UpDown, None, Any, AnyButExist, Same, SameAndDown, SameAndUp,
        Calculation, DownByAny, SameAndSuit, CalculationN, Pairs7x3, SameHanafuda, DownButSameLast,
        CalculationUpDown, CalculationDown, SameOrBigHanafuda, Alternate
    };

    public enum PairsChk : int {
        None = 0, Pairs13, Pairs14, Pairs11, Range, Golf, GolfRange, Pairs15, RangeAndColor,
        Suit, RangeOrSuit, Even, KingsCorners, SuitRowCol, Pairs7, Pairs7x3, Pairs12, Pairs10, Pairs10s, Pairs13SameSuit,
        Pairs13orSame, Pairs17_123, Pairs9_10JQK, Pairs11_JQK, Pairs8, Pairs12h, Pairs131517, Any89, War, Durak
    };

    public enum MahAction { None = 0, Drop, Tap, DTap, Swip, LongTap }

    /// <summary>
    /// Members run from PH_NINES = 0 to PH_GRANDTOTAL = 16, so there are 17 of them.
    /// </summary>
    public enum PohtzeeItems {
        PH_NINES = 0, PH_TENS, PH_JACKS, PH_QUEENS, PH_KINGS, PH_ACES, PH_SUBTOTAL, PH_BONUS,
        PH_2OFKIND, PH_3OFKIND, PH_SHORTRUN, PH_LONGRUN, PH_FULLHOUSE, PH_POHTZEE, PH_CHANCE, PH_SUBTOTAL2, PH_GRANDTOTAL
    }

    /// <summary>
    /// Starting at -1 makes classic equal 0.
    /// </summary>
    public enum MahType { none = -1, classic };

    public enum PJGames { CLASSIC, CASTLE, PYRAMID, TOWER, SPHERE, CORNER, FORTRESS, SQUARE, S, STAR };
    public enum NJGames { CLASSIC, SQUARE };
    public enum SquareType {  Cribbage, Poker, BlackJack, GBPoker, KoiKoi };
    public static class SK {
        /// <summary>
        /// Int16.MaxValue keeps this value within a signed 16-bit range.
        /// </summary>
        public const int PATH_WALL = Int16.MaxValue; // 32767
        public const int MAX_X = 59;
        public const int MAX_Y = 59;
        /// <summary>
        /// Direction values are separate bits, so they combine into one mask, e.g. N_UP | N_RIGHT =
        /// 9.
        /// </summary>
        public const int N_UP = 1; 
        public const int N_DOWN = 2;
        public const int N_LEFT = 4;
        public const int N_RIGHT = 8;
    }
}
