/*
 * Decides whether one or two cards form a removable pair under the rule kind held in ggd.Pairs,
 * and builds the localized help text that describes a game's rules. IsPair checks the card or
 * cards against that rule kind, and PairsString and PairsString2 turn a rule kind into display
 * text fetched by resource key through mUtils.Res.ByName. Rules first sets the shared static gData
 * and isRealHelp, then either hands off to an engine-specific Rules* helper or fills the generic
 * TEMPLATE text from many gData fields. The helpers, and tBaseCard, read gData and isRealHelp
 * instead of taking parameters, so they give meaningful text only after Rules has set those fields
 * for the game being described.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace fenmevan {
    public static partial class Data {
        /// <summary>
        /// Passing only one card asks whether that card can be removed on its own; several rule
        /// kinds never allow this and return false when two is null. With two cards, the result is
        /// true only if they form a pair under the rule kind currently in ggd.Pairs.
        /// </summary>
        public static bool IsPair(Card one, Card two = null) {
            // A card never pairs with itself: an equal second card is rejected before any rule is
            // tried, and this includes a Joker paired with itself.
            if (two != null && one.Equals (two)) {
                return false;
            }
            // A Joker pairs with any other card under every rule kind, so this check runs before
            // the switch. A lone Joker gets no such exemption and falls through to the rules
            // below.
            if (two != null) {
                if (one.Range==Card.Joker||two.Range==Card.Joker) {
                    return true;
                }
            }
            // In each case, a lone card is tested against a single target rank, and a pair is
            // tested with arithmetic on the two Range values, a suit comparison, or both.
            switch (ggd.Pairs) {
            // The lone-card and two-card tests here are the same as in Pairs10s: a rank of 10
            // alone, or two ranks summing to 10.
            case PairsChk.KingsCorners:
                if (two == null) {
                    if (one.Range!=10) {
                        return false;
                    }
                    return true;
                }
                if (one.Range+two.Range!=10) {
                    return false;
                }
                return true;
            // In this mode a lone card is never removable.
            case PairsChk.Pairs10:
                if (two == null) {
                    return false;
                } 
                // The four named ranks cannot be reached by summing to 10, so each one pairs only
                // with another card of its own rank. Any other card needs a partner whose rank
                // brings the sum to exactly 10.
                if (one.Range==Card.RangeJ || one.Range==Card.RangeQ || one.Range==Card.RangeK || one.Range == Card.Range10) {
                    if (one.Range != two.Range) {return false;}
                    return true;
                }
                if (one.Range+two.Range!=10) {return false;}
                return true;
            case PairsChk.Pairs10s:
                if (two == null) {
                    if (one.Range!=10) { return false;}
                    return true;
                }
                if (one.Range+two.Range!=10) {return false;}
                return true;
            case PairsChk.Pairs13:
                if (two==null) {
                    if  (one.Range!=13) {return false;}
                    return true;
                }
                if (one.Range+two.Range!=13) {return false;}
                return true;
            // The suit check comes before the sum check. For example, ranks 6 and 7 sum to 13 but
            // are still rejected when their suits differ.
            case PairsChk.Pairs13SameSuit:
                if (two==null) {
                    if  (one.Range!=13) {return false;}
                    return true;
                }
                if (one.Suit != two.Suit) {return false;}
                if (one.Range+two.Range!=13) {return false;}
                return true;
            // Equal ranks are accepted before the sum test is reached. For example, 4 and 4 pair
            // even though they sum to 8, not 13.
            case PairsChk.Pairs13orSame:
                if (two==null) {
                    if  (one.Range!=13) { return false ; }
                    return true;
                }
                if (one.Range == two.Range) { return true ; }
                if (one.Range+two.Range!=13) { return false; }
                return true;
            // Either test is enough. Ranks 3 and 4 pair because they sum to 7, and ranks 8 and 1
            // pair because they differ by 7.
            case PairsChk.Pairs7:
                if (two==null) {
                    if  (one.Range!=7) {return false;}
                    return true;
                }
                // Math.Abs makes the difference test independent of card order, so (1, 8) and (8,
                // 1) give the same result.
                if (one.Range+two.Range!=7 && Math.Abs(one.Range-two.Range) != 7) {return false;}
                return true;
            case PairsChk.Pairs7x3:
                if (two == null) {
                    return false;
                }
                // Any multiple of 7 is accepted. For example, 3+4=7, 9+12=21 and 7+7=14 all pass,
                // while 5+6=11 fails.
                if ((one.Range+two.Range) % 7 !=0 ) {return false;}
                return true;
            case PairsChk.Even:
                if (two == null) {
                    return false;
                }
                // The sum must be even, which is true when both ranks are even or both are odd.
                // For example, 3 and 5 pass, but 3 and 4 fail.
                if ((one.Range+two.Range) % 2 !=0 ) {return false;}
                return true;
            case PairsChk.Pairs14:
                if (two == null) {
                    return false;
                }
                if (one.Range+two.Range!=14) {return false;}
                return true;
            case PairsChk.Pairs15:
                if (two == null) {
                    return false;
                }
                // Two RangeA cards are accepted as an explicit exception before the sum-to-15 test
                // is applied.
                if (one.Range==Card.RangeA && two.Range==Card.RangeA) {return true;}
                if (one.Range+two.Range!=15) {return false;}
                return true;
            case PairsChk.Pairs12h:
                if (two==null) {
                    if  (one.Range!=12) {return false;}
                    return true;
                }
                if (one.Range+two.Range!=12) {return false;}
                return true;
            case PairsChk.Pairs12:
                if (two == null) {
                    return false;
                }
                // The RangeQ/RangeK combination is accepted in either order before the sum test,
                // so this pairing does not depend on the numeric values of those ranks.
                if (one.Range==Card.RangeQ && two.Range==Card.RangeK) {return true;}
                if (one.Range==Card.RangeK && two.Range==Card.RangeQ) {return true;}
                if (one.Range+two.Range!=12) {return false;}
                return true;
            case PairsChk.Range:
                if (two == null) {
                    return false;
                }
                if (one.Range!=two.Range) {return false;}
                return true;
            case PairsChk.Suit:
                if (two == null) {
                    return false;
                }
                if (one.Suit!=two.Suit) {return false;}
                return true;
            // This case applies exactly the same suit-equality test as PairsChk.Suit, so the two
            // modes differ only in code outside this method.
            case PairsChk.SuitRowCol:
                if (two == null) {
                    return false;
                }
                if (one.Suit != two.Suit) { return false; }
                return true;
            case PairsChk.RangeAndColor:
                if (two == null) {
                    return false;
                }
                // Suit numbers 0 and 1 form one group and suit numbers above 1 form the other.
                // Both cards must come from the same group and also have equal ranks.
                if (one.Suit<2 && two.Suit>1) {return false;}
                if (one.Suit>1 && two.Suit<2) {return false;}
                if (one.Range!=two.Range) {return false;}
                return true;
            // A matching suit is enough on its own. Only when the suits differ do the ranks have
            // to be equal.
            case PairsChk.RangeOrSuit:
                if (two == null) {
                    return false;
                }
                if (one.Suit==two.Suit) {return true;}
                if (one.Range!=two.Range) {return false;}
                return true;
            // The pair is accepted if RangeNext accepts it with a step of +1 or a step of -1.
            // GolfRange below also accepts equal ranks.
            case PairsChk.Golf:
                if (two == null) {
                    return false;
                }
                if (RangeNext(one,two,1,true)) {return true;}
                if (RangeNext(one,two,-1,true)) {return true;}
                return false;
            case PairsChk.GolfRange:
                if (two == null) {
                    return false;
                }
                if (one.Range==two.Range) {return true;}
                if (RangeNext(one,two,1,true)) {return true;}
                if (RangeNext(one,two,-1,true)) {return true;}
                return false;
            case PairsChk.Pairs11:
                if (two == null) {
                    return false;
                }
                // Three sums are accepted. For example, 5+6=11, 11+11=22 and 12+13=25 all pair,
                // while 6+6=12 does not.
                if (one.Range+two.Range==11) {return true;}
                if (one.Range+two.Range==22) {return true;}
                if (one.Range+two.Range==25) {return true;}
                return false;
            // Any rule kind without a case here, including values added later, makes every card or
            // pair non-removable.
            default :
                return false;
            }
        }
        /// <summary>
        /// Looks up the descriptive text for a pair rule kind. A rule kind with no case, such as
        /// KingsCorners, gives an empty string, so callers can test for "" to leave the text out.
        /// </summary>
        public static string PairsString(PairsChk p) {
            string s = "";
            switch (p) {
            case PairsChk.Pairs7x3:
                s = mUtils.Res.ByName("PAIR7X3");
                break;
            case PairsChk.Pairs7:
                s = mUtils.Res.ByName("PAIR7");
                break;
            case PairsChk.Pairs12:
                s = mUtils.Res.ByName("PYRAMIDPAIRS12");
                break;
            case PairsChk.Pairs12h:
                s = mUtils.Res.ByName("PYRAMIDPAIRS12H");
                break;
            case PairsChk.Pairs13:
                s = mUtils.Res.ByName("PYRAMIDPAIRS13");
                break;
            case PairsChk.Pairs13SameSuit:
                s = mUtils.Res.ByName("PYRAMIDPAIRS13SS");
                break;
            case PairsChk.Pairs13orSame:
                s = mUtils.Res.ByName("PYRAMIDPAIRS13OS");
                break;
            case PairsChk.Pairs14:
                s = mUtils.Res.ByName("PYRAMIDPAIRS14");
                break;
            case PairsChk.Pairs15:
                s = mUtils.Res.ByName("PYRAMIDPAIRS15");
                break;
            case PairsChk.Pairs11:
                s = mUtils.Res.ByName("PYRAMIDPAIRS11");
                break;
            case PairsChk.Pairs10:
                s = mUtils.Res.ByName("PYRAMIDPAIRS10");
                break;
            case PairsChk.Pairs10s:
                s = mUtils.Res.ByName("PYRAMIDPAIRS10S");
                break;
            case PairsChk.Range:
                s = mUtils.Res.ByName("PYRAMIDPAIR");
                break;
            case PairsChk.GolfRange:
                s = mUtils.Res.ByName("PYRAMIDPAIRGOLF");
                break;
            case PairsChk.Golf:
                s = mUtils.Res.ByName("PYRAMIDGOLF");
                break;
            case PairsChk.RangeAndColor:
                s = mUtils.Res.ByName("PYRAMIDPAIRSRC");
                break;
            case PairsChk.Suit:
                s = mUtils.Res.ByName("PYRAMIDPAIRSSUIT");
                break;
            case PairsChk.SuitRowCol:
                s = mUtils.Res.ByName("PYRAMIDPAIRSSUIT");
                break;
            case PairsChk.RangeOrSuit:
                s = mUtils.Res.ByName("PYRAMIDPAIRSRS");
                break;
            case PairsChk.Even:
                s = mUtils.Res.ByName("PYRAMIDPAIRSEVEN");
                break;
            }
            return s;
        }
        /// <summary>
        /// This is a second lookup table with its own resource keys. It has no entries for Pairs7
        /// or any of the Pairs13 variants, so those rule kinds give an empty string here even
        /// though PairsString has text for them.
        /// </summary>
        public static string PairsString2(PairsChk p) {
            string s = "";
            switch (p) {
            case PairsChk.Pairs7x3:
                s = mUtils.Res.ByName("PAIR7X3R");
                break;
            case PairsChk.Pairs14:
                s = mUtils.Res.ByName("XPAIRS14");
                break;
            case PairsChk.Pairs12:
                s = mUtils.Res.ByName("XPAIRS12");
                break;
            case PairsChk.Pairs12h:
                s = mUtils.Res.ByName("XPAIRS12H");
                break;
            case PairsChk.Pairs15:
                s = mUtils.Res.ByName("XPAIRS15");
                break;
            case PairsChk.Pairs11:
                s = mUtils.Res.ByName("XPAIRS11");
                break;
            case PairsChk.Pairs10:
                s = mUtils.Res.ByName("XPAIRS10");
                break;
            case PairsChk.Pairs10s:
                s = mUtils.Res.ByName("XPAIRS10S");
                break;
            case PairsChk.Range:
                s = mUtils.Res.ByName("XPAIR");
                break;
            case PairsChk.GolfRange:
                s = mUtils.Res.ByName("XPAIRGOLF");
                break;
            case PairsChk.Golf:
                s = mUtils.Res.ByName("XGOLF");
                break;
            case PairsChk.RangeAndColor:
                s = mUtils.Res.ByName("XPAIRSRC");
                break;
            case PairsChk.Suit:
                s = mUtils.Res.ByName("XPAIRSSUIT");
                break;
            case PairsChk.SuitRowCol:
                s = mUtils.Res.ByName("XPAIRSSUIT");
                break;
            case PairsChk.RangeOrSuit:
                s = mUtils.Res.ByName("XPAIRSRS");
                break;
            case PairsChk.Even:
                s = mUtils.Res.ByName("XPAIRSEVEN");
                break;
            }
            return s;
        }
        /// <summary>
        /// The PUREH template takes three optional pieces. The two PUREC pieces appear only when
        /// xaoc is exactly 1, and PUREHSUIT appears only when the tableau sequence is SameSuit;
        /// otherwise each slot gets an empty string.
        /// </summary>
        static string RulesPure() {
            return string.Format(mUtils.Res.ByName("PUREH"),(gData.xaoc==1?mUtils.Res.ByName("PUREC1"):""),(gData.xaoc==1?mUtils.Res.ByName("PUREC2"):""),(gData.sequence == SequenceChk.SameSuit?mUtils.Res.ByName("PUREHSUIT"):""));
        }
        /// <summary>
        /// ATOMV holds semicolon-separated texts indexed by gData.basecard. The base card number
        /// therefore has to be a valid index into that list.
        /// </summary>
        static string RulesAtom() {
            string[] vals = mUtils.Res.ByName("ATOMV").Split(';');
            return string.Format (mUtils.Res.ByName("ATOM_H"),vals[gData.basecard]);
        }
        /// <summary>
        /// Gives the display names of ranks, indexed by rank number. When PrefCT is 2, plain
        /// numbers are used instead, so allranges[7] is "7"; otherwise the names come from the
        /// comma-separated CARDSNAMES resource.
        /// </summary>
        public static string[] GetRanges(GameDescriptor gd) {
            if (gd.PrefCT != 2) {
                return mUtils.Res.ByName("CARDSNAMES").Split(',');
            }
            // The fixed list covers indexes 0 through 15, so any rank up to 15 has a name.
            return "0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15".Split(',');
        }
        /// <summary>
        /// This works like GetRanges but reads the RANGES resource, giving a second set of rank
        /// names for the same index.
        /// </summary>
        public static string[] GetRanges2(GameDescriptor gd) {
            if (gd.PrefCT != 2) {
                return mUtils.Res.ByName("RANGES").Split(',');
            }
            return "0,1,2,3,4,5,6,7,8,9,10,11,12,13,14,15".Split(',');
        }
        /// <summary>
        /// During help for the running game (isRealHelp true) the base card comes from ggd. For a
        /// game described by id, it comes from the freshly created gData.
        /// </summary>
        static int tBaseCard() {
            if (!isRealHelp) {
                return gData.basecard;
            }
            return ggd.basecard;
        }
        /// <summary>
        /// Passing Games.last describes the current game, identified by mode. Passing any other id
        /// describes that game's default setup. In both cases gData and isRealHelp are replaced,
        /// and every helper called afterwards reads them.
        /// </summary>
        public static string Rules(Games ttID = Games.last) {
            // For the current game, a base card of 0 and a null TargetBase in the fresh descriptor
            // are filled in from ggd, so the text reflects what is actually being played.
            if (ttID == Games.last) {
                isRealHelp = true;
                gData = creategd(mode);
                if (gData.basecard == 0) {
                    gData.basecard = ggd.basecard;
                }
                if (gData.TargetBase == null) {
                    gData.TargetBase = ggd.TargetBase;
                }
            } else {
                isRealHelp = false;
                gData = creategd(ttID);
            }
            // Rank names are fetched before the early returns because they are needed only by the
            // generic template built further down.
            string[] allranges = GetRanges(gData);
            // A game-specific help text overrides everything else, including the engine dispatch
            // below. The engine checks after it are tried in order, and the first match wins.
            if (gData.CustomHelp != null) {
                return gData.CustomHelp;
            }
            if (gData.engine == GameEngine.circlesol) {
                return RulesCircle();
            }
            if (gData.engine == GameEngine.msh) {
                return RulesMahSH();
            }
            if (gData.engine == GameEngine.m3) {
                return RulesMah3(); 
            }
            // The three specific mahjong engines above are checked first, so this general
            // IsMahjong text covers only the remaining mahjong-style games.
            if (gData.IsMahjong) {
                return RulesMah();
            }
            if (gData.IsDomino) {
                return mUtils.Res.ByName(gData.StringID + "_C");
            }
            if (gData.engine == GameEngine.atom) {
                return RulesAtom();
            }
            if (gData.engine == GameEngine.g24) {
                return string.Format(mUtils.Res.ByName("GAME24H"),gData.ca);
            }
            if (gData.engine == GameEngine.pure) {
                return RulesPure();
            }
            if (gData.engine == GameEngine.pkrn) {
                return RulesPKRN();
            }
            if (gData.engine == GameEngine.cc) {
                return RulesCC();
            }
            if (gData.engine == GameEngine.p1) {
                return RulesP1();
            }
            if (gData.engine == GameEngine.grav) {
                return RulesGrav();
            }
            if (gData.engine == GameEngine.wif) {
                return RulesWF();
            }
            if (gData.engine == GameEngine.kp) {
                return RulesKP();
            }
            if (gData.engine == GameEngine.ord) {
                return RulesOrd();
            }
            if (gData.engine == GameEngine.ci) {
                return RulesCi();
            }
            if (gData.engine == GameEngine.kc) {
                return RulesKC();
            }
            if (gData.engine == GameEngine.ss) {
                return RulesSS();
            }
            if (gData.engine == GameEngine.pair) {
                return RulesPair();
            }
            if (gData.engine == GameEngine.lines) {
                return mUtils.Res.ByName("LINESH");
            }
            if (gData.engine == GameEngine.mahjong) {
                return mUtils.Res.ByName("HELPSTR");
            }
            if (gData.engine == GameEngine.pj) {
                return mUtils.Res.ByName("PJHELPSTR");
            }
            if (gData.engine == GameEngine.mem) {
                return RulesMEM();
            }
            if (gData.engine == GameEngine.dominomem) {
                return RulesDMEM();
            }
            if (gData.engine == GameEngine.fan) {
                return RulesFAN();
            }
            if (gData.engine == GameEngine.logic || gData.engine == GameEngine.hexl) {
                return RulesLG();
            }
            if (gData.engine == GameEngine.hexoklond) {
                return RulesHEXK();
            }
            if (gData.engine == GameEngine.mt || gData.engine == GameEngine.montana8) {
                return RulesMT();
            }
            if (gData.engine == GameEngine.mc) {
                return RulesMC();
            }
            if (gData.engine == GameEngine.clean) {
                return RulesClean();
            }
            if (gData.engine == GameEngine.pyramid) {
                return RulesPyramid();
            }
            if (gData.engine == GameEngine.dec) {
                return RulesDec();
            }
            // Golf and Spider games are identified by counters rather than by engine, so they are
            // checked only after no engine-specific branch has matched.
            if (gData.Golf > 0) {
                return mUtils.Res.ByName("GOLFRULES")+Golf123()+" "+mUtils.Res.ByName(mode.ToString()+"_C")+(gData.HelpAddon!=null?"\n"+gData.HelpAddon+"\n":"");
            }
            if (gData.Spider > 0) {
                return RulesSpider();
            }
            // From here down, the generic template is filled in. Each string below is one
            // placeholder argument for TEMPLATE.
            string uses = GameUses();
            string rangesRequ;
            string withSuitOrColor;
            string sequenceCol;
            // When group moves are allowed, xaoc picks between two texts. When NoGroupMoves is
            // nonzero, the text says that only one card is moved.
            string noGroupMoves=gData.NoGroupMoves==0?(gData.xaoc==0?mUtils.Res.ByName("CCORRECT1"):mUtils.Res.ByName("CCORRECT2")):mUtils.Res.ByName("ONECARDMOVED");
            // The ACEOVERKING text is put in front when AceOverKing is set, or when building goes
            // downward from a base card other than 1.
            if (gData.AceOverKing == 1 || (tBaseCard() != 1 && (gData.Build == Ranges.Down || gData.Build == Ranges.SameAndDown || gData.Build == Ranges.DownButSameLast))) {
                noGroupMoves = substlastfirst(mUtils.Res.ByName("ACEOVERKING"), gData)+" "+noGroupMoves;
            }
            // Foundation requirement: any card when AnyOnFoundation is positive, the first card
            // placed when the base card is 0, and otherwise the name of the base rank. A non-null
            // TargetBase below replaces this text.
            if (gData.AnyOnFoundation > 0) {
                rangesRequ = mUtils.Res.ByName("ANYCARD");
            } else if (tBaseCard() == 0) {
                rangesRequ = mUtils.Res.ByName("FIRSTSELECTED");
            } else {
                rangesRequ = allranges[tBaseCard()];
            }
            string kcBase;
            string kcFact;
            string kcSeq;
            string rangesColBuild;
            string rangesColSeq;
            string philo;
            string generic;
            string scoring;
            string redealsNo;
            string wasteRedeal;
            if (gData.TargetBase != null) {
                string foundtn0="";
                // The loop below moves f0 past leading slots whose targetorcell is positive, so
                // the list starts at the first slot counted as a foundation. The loop stops at the
                // last index of targetorcell, and it does not run when targetorcell is null.
                int f0 = 0;
                while (gData.targetorcell != null && f0 < gData.targetorcell.Length - 1 && gData.targetorcell[f0] > 0) f0++;
                int same2 = gData.TargetBase[f0];
                int s2 = 1;
                foundtn0 = allranges[gData.TargetBase[f0]];
                // Each later slot adds its base name only if targetorcell is null or not positive
                // there. s2 falls to 0 as soon as a listed base differs from the first one.
                for (int i = f0 + 1; i < gData.TargetBase.Count(); i++) {
                    if (gData.targetorcell == null || gData.targetorcell[i]<=0) {
                        foundtn0 = foundtn0 + "," + allranges[gData.TargetBase[i]];
                        if (same2 != gData.TargetBase[i]) {
                            s2 = 0;
                        }
                    }
                }
                // When all listed bases are equal, they collapse into one name. For example,
                // TargetBase {1,1,1,1} gives just allranges[1], and a shared base of 0 gives
                // ANYCARD. {1,13} stays as two names separated by a comma.
                if (s2 == 1) {
                    foundtn0 = same2 == 0 ? mUtils.Res.ByName("ANYCARD") : allranges[same2];
                }
                rangesRequ = foundtn0;
            }
            if (gData.HasSpecF(Special.NoBuildUntilColodaAndWaste, true)) {
                rangesRequ += ". " + mUtils.Res.ByName("NOBUILDUNCOLODA");
            }
            if (gData.HasSpecF(Special.AnySuitForBase, true)) {
                rangesRequ += ". " + mUtils.Res.ByName("ANYSUITFORBASE");
            }
            kcFact = "";
            // Describes foundations that build by a fixed step. sbases ends up as the list of
            // indexes whose card count is positive, and its length sets how many ranks each
            // foundation line lists.
            if (gData.targetadder != null) {
                List<int> sbases = new List<int>();
                if (gData.cards != null) {
                    for (int i=0;i<gData.cards.Count();i++) {
                        if (gData.cards[i]>0) {
                            sbases.Add(i);
                        }
                    }
                } else {
                    // Without a cards table, this default has positive entries only at indexes 1
                    // through 13. That gives 13 positions, so each line lists up to 13 ranks.
                    int[] dci = new int[]{0,1,2,3,4,5,6,7,8,9,10,11,12,13,0};
                    for (int i=0;i<dci.Count();i++) {
                        if (dci[i]>0) {sbases.Add(i);}
                    }
                }
                kcFact = kcFact+mUtils.Res.ByName("FSEQ")+"\n";
                Card cc = new Card(0, 0);
                // tcap caps the number of ranks listed per foundation, with 1000 as the default.
                // tm becomes -1 when that foundation builds by CalculationDown, so NextRangeCalc
                // steps downward.
                for (int i=0;i<gData.targetadder.Count();i++) {
                    int tcap=1000;
                    int tm = 1;
                    if (gData.targetcap != null) {
                        tcap = gData.targetcap[i];
                    }
                    if (gData.TargetBuild != null && gData.TargetBuild.Length > i) {
                        if (gData.TargetBuild[i]==Ranges.CalculationDown) {
                            tm=-1;
                        }
                    }
                    // Only foundations with a positive base get a line. The shared Card cc is
                    // reset to the base each time, then advanced by NextRangeCalc after each rank
                    // is written.
                    if (gData.TargetBase[i] > 0) {
                        string ss = (i+1).ToString()+" "+mUtils.Res.ByName("BUILDBY")+" "+gData.targetadder[i]+": ";
                        cc.Range = gData.TargetBase[i];
                        for (int j=0;j<sbases.Count() && tcap>0;j++) {
                            tcap--;
                            ss+=allranges[cc.Range]+" ";
                            cc.Range = NextRangeCalc(cc,tm,true,gData.targetadder[i]);
                        }
                        kcFact = kcFact + ss + ".\n";
                    }
                }
            }
            withSuitOrColor = mUtils.Res.ByName("MAYBEMOVED");
            string rangesNotEmpty = mUtils.Res.ByName("AREBUILD");
            // Empty-column rule, with the first matching case winning: no moves into empty
            // columns, then base-card restrictions (only when anytoempty is 0), otherwise any
            // card.
            if (gData.NoMovesToEmpty == 1) {
                kcBase = "";
                withSuitOrColor = mUtils.Res.ByName("NOEMPTY");
            } else if (gData.anytoempty == 0) {
                // A nonzero base card means only certain ranks may start an empty column.
                // Per-column base lists take priority over the single rank from Base2RangeC.
                if (tBaseCard() !=0) {
                     if (gData.TableauBases != null) {
                         kcBase = "";
                         for (int k=0;k<gData.TableauBases.Length;k++) {
                             if (gData.TableauBases[k]>0) {
                                 kcBase = kcBase+(k==0?"":",")+allranges[gData.TableauBases[k]];
                             }
                         }
                         kcBase = string.Format(mUtils.Res.ByName("ONLYC"),kcBase);
                    } else if (gData.TableauBase == null) {
                        kcBase = string.Format(mUtils.Res.ByName("ONLYC"),allranges[Base2RangeC(gData)]);
                    } else {
                        kcBase = "";
                        for (int i=0;i<gData.TableauBase.Length;i++) {
                            if (gData.TableauBase[i]>0) {
                                kcBase = kcBase+" "+allranges[gData.TableauBase[i]];
                            }
                        }
                        kcBase = string.Format(mUtils.Res.ByName("ONLYC"),kcBase);
                    }
                } else {
                    // With a base card of 0, the text for a start taken from the base is used
                    // instead of a list of rank names.
                    kcBase = mUtils.Res.ByName("NEXTFROMBASE");
                }
            } else {
                kcBase = mUtils.Res.ByName("ANYCARD");
            }
            // TRanges and TSeq are indexed by the enum's integer value, so every Ranges or
            // SequenceChk value must have a matching entry.
            if (gData.TableauBuild == null) {
                rangesColBuild = TRanges[(int)gData.Build];
            } else {
                rangesColBuild = mUtils.Res.ByName("DIFFERENT");
            }
            if (gData.tableausequence == null) {
                rangesColSeq = TSeq[(int)gData.sequence];
            } else {
                // Per-column sequences are listed as "n : text" with 1-based column numbers. When
                // NoBuild is given, only columns with NoBuild 0 and a positive entry in all are
                // listed.
                rangesColSeq=" ";
                for (int i=0;i<gData.tableausequence.Count();i++) {
                    if (gData.NoBuild == null) {
                        rangesColSeq=rangesColSeq+(i+1).ToString()+" : "+TSeq[(int)gData.tableausequence[i]]+(i!=gData.tableausequence.Count()-1?", ":"");
                    } else if (gData.NoBuild[i] == 0 && gData.all[i] >0) {
                        rangesColSeq=rangesColSeq+(i+1).ToString()+" : "+TSeq[(int)gData.tableausequence[i]]+(i!=gData.tableausequence.Count()-1?", ":"");
                    }
                }
            }
            kcSeq = "";
            // Per-foundation build directions are listed by 1-based number for the first ct slots.
            // Slots with a nonzero targetorcell are skipped, and so are slots beyond the end of
            // TargetBuild.
            if (gData.TargetBuild != null) {
                kcSeq = " ";
                for (int i=0; i<gData.ct; i++) {
                    bool good = true;
                    if (gData.targetorcell != null) {
                        if (gData.targetorcell.Length>i && gData.targetorcell[i]!=0) {
                            good = false;
                        }
                    }
                    if (good) {
                        if (i < gData.TargetBuild.Length) {
                            // the first foundation has none to its left: it takes any rank (Osmosis)
                            Ranges tb = (i == 0 && gData.TargetBuild[i] == Ranges.AnyButExist) ? Ranges.Any : gData.TargetBuild[i];
                            kcSeq=kcSeq+(i+1).ToString()+" : "+TRanges[(int)tb]+(i!=gData.TargetBuild.Length-1?", ":"");
                        }
                    }
                }
            }
            // Only the first foundation's sequence rule appears in the foundation sequence text.
            sequenceCol = TSeq[(int)gData.targetsequence[0]];
            if (gData.HasSpec(Special.AnyFromDiff, true)) {
                rangesColSeq += mUtils.Res.ByName("SHIFTINGR");
            }
            // Building on the tableau is not allowed, so the build and sequence texts are cleared.
            // This overrides the SHIFTINGR text that may have been appended just above.
            if (gData.Build == Ranges.None) {
                rangesNotEmpty=mUtils.Res.ByName("RANGESNONE");
                rangesColBuild="";
                rangesColSeq="";
            }
            scoring = "";
            // score and timer are shared settings, not gData fields: 1 gives standard scoring, 2
            // and 3 give the two Vegas texts, and any other value gives no scoring text.
            if (score == 1) {
                string[] it3 = new string[]{"2,3","3,4","4,5"};
                int[] it4 = new int[]{100,60,20};
                int[] it5 = new int[]{1,2,3};
                scoring = mUtils.Res.ByName("SCORINGSTANDARD");
                // The extra standard-scoring text needs cards dealt to the waste, a draw of 1 to
                // 3, and more redeals than the limit for that draw. For example, draw 3 has a
                // limit of 3, so redeal 4 adds the text formatted with 20 and "4,5", while redeal
                // 3 does not.
                if (gData.dealtowaste == 1 && gData.draw >=1 && gData.draw <= 3) {
                    if (gData.redeal > it5[gData.draw-1]) {
                        scoring = scoring+" "+string.Format(mUtils.Res.ByName("SCORINGSTANDARD2"),it4[gData.draw-1],it3[gData.draw-1]);
                    }
                }
                if (timer > 0) {
                    scoring = scoring+" "+mUtils.Res.ByName("TIMEDGAME");
                }
            } else if (score == 2) {
                scoring = mUtils.Res.ByName("SCORINGVEGAS");
            } else if (score == 3) {
                scoring = mUtils.Res.ByName("SCORINGVEGASC");
            }
            // Any scoring text is removed here. HelpAddon is still put in front later, so a game's
            // add-on text survives this clear.
            if (gData.NoTimeBonus > 0) {
               scoring = ""; 
            }
            // A redeal value of 10000 stands for unlimited redeals. Any value of zero or below
            // means none.
            if (gData.redeal <= 0) {
                redealsNo = mUtils.Res.ByName("NOREDEALS");
            } else if (gData.redeal == 10000) {
                redealsNo = mUtils.Res.ByName("UNLIMITED2");
            } else {
                redealsNo = string.Format(mUtils.Res.ByName("REDEALS"),gData.redeal);
            }
            if (gData.ReserveNum > 0) {
                redealsNo=redealsNo+" "+string.Format(mUtils.Res.ByName("RESERVENUM"),gData.ReserveNum,(gData.ReserveToFoundationOnly?mUtils.Res.ByName("RESTOFOUND"):""));
                if (gData.IsFlowerGarden) {
                    redealsNo += " " + mUtils.Res.ByName("ISFLOWERGARDEN");
                }
            }
            if (gData.FreeCellNum > 0) {
                 redealsNo=redealsNo+" "+string.Format(mUtils.Res.ByName("FREECELLNUM"),gData.FreeCellNum);
                // FreeCellRestrict is a shared setting. Either restriction note is added only if
                // the game does not ignore the restriction, and the second note also requires
                // group moves to be allowed.
                if (FreeCellRestrict == 1 && gData.IgnoreFreeCellRestriction==0) {
                    redealsNo = redealsNo + " " + mUtils.Res.ByName("FREECELLRESTRQ");
                }
                if (FreeCellRestrict == 0 && gData.IgnoreFreeCellRestriction==0 && gData.NoGroupMoves==0) {
                    redealsNo = redealsNo + " " + mUtils.Res.ByName("FREECELLRESTRA");
                }
            }
            // The waste text appears only for positive dealtowaste values. Both -1 and 0 leave it
            // empty.
            if (gData.dealtowaste == -1) {
                wasteRedeal = "";
            } else if (gData.dealtowaste == 0) {
                wasteRedeal = "";
            } else {
                string tt = gData.draw.ToString();
                // A tocoloda array replaces the single draw count and is listed in reverse. For
                // example, {1,2,3} becomes "3,2,1".
                if (gData.tocoloda != null) {
                    tt="";
                    for (int i = gData.tocoloda.Count() -1;i>=0;i--) {
                        tt+=gData.tocoloda[i];
                        if (i>0) {tt+=",";}
                    }
                }
                wasteRedeal = string.Format(mUtils.Res.ByName("WASTE"),tt);
            }
            // Joker notes are appended even when the waste text is empty. Their wording depends on
            // TargetWork and on whether xaoc is positive.
            if (gData.Joker) {
                wasteRedeal = wasteRedeal + " "+mUtils.Res.ByName("JOKERH");
                if (gData.TargetWork > 0) {
                    wasteRedeal += " "+mUtils.Res.ByName("JOKERWORK");
                }
                if (gData.xaoc > 0) {
                    wasteRedeal += " "+mUtils.Res.ByName("JOKERT");
                } else {
                    wasteRedeal += " "+mUtils.Res.ByName("JOKERN");
                }
            }
            // FillEmptySpaces 1 uses the plain EMPTYFILLED key, while 3 and 4 get their own keys
            // by appending the number. Any other value adds nothing.
            philo = gData.FillEmptySpaces==1?mUtils.Res.ByName("EMPTYFILLED"):(gData.FillEmptySpaces==3||gData.FillEmptySpaces==4?mUtils.Res.ByName("EMPTYFILLED"+gData.FillEmptySpaces):"");
            philo += gData.TdF>0?mUtils.Res.ByName("TDF"):"";

            // Only the first TargetSync entry is checked, and values above 1 add the synchronized
            // note.
            if (gData.TargetSync != null) {
                if (gData.TargetSync[0]>1) {
                    philo+=mUtils.Res.ByName("SYNCHRONIZED");
                }
            }
            // Every rhold slot counts as a reserve. Slots with a positive value are counted again
            // in ssa, and only when ssa is above 0 is the RESERVASCELL clause included.
            if (gData.rhold != null) {
                int rLen = gData.rhold.Count();
                int ssa = 0;
                for (int i=0;i<rLen;i++) {
                    if (gData.rhold[i] > 0) {
                        ssa++;
                    }
                }
                philo = philo+" "+string.Format(mUtils.Res.ByName("RESERVENUM"),rLen,(ssa>0?string.Format(mUtils.Res.ByName("RESERVASCELL"),ssa):""));
            }
            // For this one game, the GameUses text is replaced by a game-specific one.
            if (gData.gid == Games.IMPERIUM) {
                uses = mUtils.Res.ByName("IMPERIUM_C");
            }
            // The add-on text goes before the scoring text, separated by a blank line. When there
            // is no add-on, the blank line is still kept before the scoring text.
            if (gData.HelpAddon != null) {
                scoring = gData.HelpAddon+"\n\n"+scoring;
            } else {
                scoring = "\n\n"+scoring;
            }
            // TEMPLATE places its sixteen arguments by position ({0} to {15}), so adding or
            // reordering arguments here means changing every translated TEMPLATE string to match.
            // Argument 1 is SAMEANDSUIT when Build is SameAndSuit, RUP when there is no
            // per-foundation build list, and otherwise the kcSeq list.
            generic = string.Format(mUtils.Res.ByName("TEMPLATE"),uses,gData.Build==Ranges.SameAndSuit?mUtils.Res.ByName("SAMEANDSUIT"):(gData.TargetBuild == null ? mUtils.Res.ByName("RUP") : kcSeq),
                                    sequenceCol,rangesRequ,gData.TableauNum,rangesNotEmpty,rangesColBuild,rangesColSeq,noGroupMoves,
                                    kcBase,withSuitOrColor,wasteRedeal,philo,redealsNo,scoring,kcFact);


            return generic;
        }
        /// <summary>
        /// A nonzero User4 leaves out the CIRCLESOLH2 clause; when User4 is 0, the clause is
        /// included.
        /// </summary>
        static string RulesCircle()
        {
            return string.Format(mUtils.Res.ByName("CIRCLESOLH"), (User4 != 0 ? "" : mUtils.Res.ByName("CIRCLESOLH2")));
        }
        /// <summary>
        /// The *flowers* and *seasons* markers are replaced with empty strings, so they never
        /// appear in the finished help text. The other two mahjong helpers below do the same.
        /// </summary>
        static string RulesMahSH()
        {
            return mUtils.Res.ByName("MSH_H").Replace("*flowers*","").Replace("*seasons*","");
        }
        static string RulesMah3()
        {
            return mUtils.Res.ByName("M3HELP").Replace("*flowers*", "").Replace("*seasons*", "");
        }
        static string RulesMah()
        {
            return mUtils.Res.ByName("MAHJONGCLASSIC_H").Replace("*flowers*", "").Replace("*seasons*", "");
        }
        static string RulesCC()
        {
            // This Golf branch is the same as the one in Rules but without HelpAddon, and it is
            // reached only for the cc engine.
            if (gData.Golf > 0)
            {
                return mUtils.Res.ByName("GOLFRULES") + Golf123() + " " + mUtils.Res.ByName(mode.ToString() + "_C");
            }
            string wasteRedeal = "";
            string redealsNo;
            if (gData.redeal <= 0)
            {
                redealsNo = mUtils.Res.ByName("NOREDEALS");
            }
            else if (gData.redeal == 10000)
            {
                redealsNo = mUtils.Res.ByName("UNLIMITED2");
            }
            else
            {
                redealsNo = string.Format(mUtils.Res.ByName("REDEALS"), gData.redeal);
            }

            // dealtowaste values -1 and 0 give no waste text. Positive values describe the draw,
            // and WASTECC is added when playing to the waste is allowed.
            if (gData.dealtowaste == -1)
            {
                wasteRedeal = "";
            }
            else if (gData.dealtowaste == 0)
            {
                wasteRedeal = "";
            }
            else
            {
                string tt = gData.draw.ToString();
                wasteRedeal = string.Format(mUtils.Res.ByName("WASTE"), tt);
                if (gData.playtowaste > 0) { wasteRedeal += mUtils.Res.ByName("WASTECC"); }
            }
            // The text is built in this order: uses text, fixed rule text, waste text, redeal
            // text.
            return GameUses() + " " + mUtils.Res.ByName("CRAZYQUILRULES") + " " + wasteRedeal + " " + redealsNo;
        }
        static string RulesCi()
        {
            string uStr = GameUses();
            string wasteT;
            string rangeD;
            string seqD;
            // Only dealtowaste 0 suppresses the waste text in this helper. Unlike Rules, a value
            // of -1 still produces it.
            if (gData.dealtowaste == 0)
            {
                wasteT = "";
            }
            else
            {
                wasteT = string.Format(mUtils.Res.ByName("WASTE"), gData.draw);
            }
            rangeD = TRanges[(int)gData.Build];
            seqD = TSeq[(int)gData.sequence];
            string extra = "";
            // Notes are added to extra in this order: single-card moves, redeals, waste, reserves,
            // free cells.
            if (gData.NoGroupMoves == 1)
            {
                extra +=
                mUtils.Res.ByName("NOPILESCI");
            }
            if (gData.redeal <= 0)
            {
                extra +=
                mUtils.Res.ByName("NOREDEALS");
            }
            else if (gData.redeal == 10000)
            {
                extra +=
                mUtils.Res.ByName("UNLIMITED2");
            }
            else
            {
                extra +=
                string.Format(mUtils.Res.ByName("REDEALS"), gData.redeal);
            }
            extra = extra + " " + wasteT;
            if (gData.ReserveNum > 0)
            {
                extra = extra + " " + string.Format(mUtils.Res.ByName("RESERVENUM"), gData.ReserveNum, (gData.ReserveToFoundationOnly ? mUtils.Res.ByName("RESTOFOUND") : ""));
            }
            if (gData.FreeCellNum > 0)
            {
                extra = extra + " " + string.Format(mUtils.Res.ByName("FREECELLNUM"), gData.FreeCellNum);
            }
            // When TdF is nonzero, the tableau count is reported as 1 instead of TableauNum.
            return string.Format(mUtils.Res.ByName("TEMPLATECI"), uStr, (gData.TdF == 0 ? gData.TableauNum : 1), rangeD, seqD, extra);
        }
    }
}
