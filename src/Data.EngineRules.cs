/*
 * Builds the help and rules text shown for each game engine from the current game descriptor
 * `gData`, mostly by filling resource templates fetched with `mUtils.Res.ByName` through
 * `string.Format`. Each Rules method reads `gData` flags, turns each one into a phrase or an empty
 * string, and passes the phrases as numbered template arguments, so the argument order must match
 * the placeholders in the resource text. `GameUses`, `PairsString`, `substlastfirst` and the
 * `TRanges`/`TSeq` tables supply shared phrases. The static `score`, `timer` and
 * `FreeCellRestrict` values also shape some texts. The final two helpers read `ggd` instead of
 * `gData`.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace fenmevan
{
	public static partial class Data
	{
		/// <summary>
		/// Fills `TEMPLATEFAN` with sixteen arguments, so placeholders 0 to 15 must exist in that
		/// resource in this order. `awrt` maps rank values (`tBaseCard()`, `TargetBase` entries,
		/// `eg.Range`) to display names.
		/// </summary>
		static string RulesFAN()
		{
			String[] awrt = GetRanges(gData);
			String uses = GameUses();
			String golf;
			String builds;
			String foundation = mUtils.Res.ByName("ONECARDMOVED");
			String cardspermove;
			String befoudation;
			// Priority for the foundation base text: `AnyOnFoundation` wins, then `FIRSTSELECTED`
			// when `tBaseCard()` is 0, else the base rank name; a non-null `TargetBase` below
			// replaces all three.
			if (gData.AnyOnFoundation > 0)
			{
				golf = mUtils.Res.ByName("ANYCARD");
			}
			else if (tBaseCard() == 0)
				golf = mUtils.Res.ByName("FIRSTSELECTED");
			else
				golf = awrt[tBaseCard()];
			cardspermove = mUtils.Res.ByName("MAYBEMOVED");
			if (gData.TargetBase != null)
			{
				var g = "";
				// Joins the names of the foundation bases. Index 0 is always included; later ones
				// only when `targetorcell` is null or its entry is <= 0. When every included base
				// equals the first, the list collapses to one name: {1,1,1} gives `awrt[1]`, while
				// {1,1,13} gives `awrt[1],awrt[1],awrt[13]`.
				var first = gData.TargetBase[0];
				var eq = 1;
				g = awrt[gData.TargetBase[0]];
				for (var i = 1; i < gData.TargetBase.Count(); i++)
				{
					if (gData.targetorcell == null || gData.targetorcell[i] <= 0)
					{
						g = g + "," + awrt[gData.TargetBase[i]];
						if (first != gData.TargetBase[i]) eq = 0;
					}
				}

				if (eq == 1) g = awrt[gData.TargetBase[0]];
				golf = g;
			}

			String targetbuilds = "";
			// Only `sc.Count` is used later, as the cap on how many ranks each foundation chain
			// lists. With `cards` null, the default array has 13 non-zero entries (indices 1..13),
			// so the cap is 13.
			List<int> sc = new List<int>();
			if (gData.cards != null)
			{
				for (var i = 0; i < gData.cards.Count(); i++)
					if (gData.cards[i] > 0)
						sc.Add(i);
			}
			else
			{
				var defcards = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 0 };
				for (var i = 0; i < defcards.Count(); i++)
					if (defcards[i] > 0)
						sc.Add(i);
			}
			if (gData.targetadder != null)
			{
				targetbuilds += mUtils.Res.ByName("FSEQ") +"\n";
				var eg = new Card(0, 0);
				// Per foundation with a positive base, lists up to min(`sc.Count`, `targetcap[i]`)
				// rank names, stepping from the base with `NextRangeCalc` and `targetadder[i]`.
				// With `sc.Count` 13 and `targetcap` null (count 1000) it writes 13 names; with
				// `targetcap[i]` = 4 it writes 4. `TargetBase` must be at least as long as
				// `targetadder`.
				for (var i = 0; i < gData.targetadder.Count(); i++)
				{
					var count = 1000;
					if (gData.targetcap != null) count = gData.targetcap[i];
					if (gData.TargetBase[i] > 0)
					{
						var ex = (i + 1).ToString() + " " + mUtils.Res.ByName("BUILDBY") + " " + gData.targetadder[i] + ": ";
						// `eg` is shared across foundations, so its `Range` must be reset to each
						// base before stepping.
						eg.Range = gData.TargetBase[i];
						for (var ii = 0; ii < sc.Count && count > 0; ii++)
						{ --count;
							ex += awrt[eg.Range] + " ";
							eg.Range = NextRangeCalc(eg, 1, true, gData.targetadder[i]);
						}
						targetbuilds += ex + ".\n";
					}
				}
			}
			String buildup = mUtils.Res.ByName("AREBUILD");
			// `Max()` throws on an empty `deal`. `FANLIMIT` appears only for a maximum from 1 to
			// 9.
			int dealc = gData.deal.Max();
			String fanlim = "";
			if (dealc > 0 && dealc < 10) fanlim = string.Format(mUtils.Res.ByName("FANLIMIT"), dealc);
			String ece;
			// `NoMovesToEmpty` == 1 blanks the empty-column text and swaps the move phrase for
			// `NOEMPTY`. Otherwise, with `anytoempty` 0 only the rank from `Base2RangeC` may fill
			// an empty column, or `NEXTFROMBASE` when `tBaseCard()` is 0.
			if (gData.NoMovesToEmpty == 1)
			{
				ece = "";
				cardspermove = mUtils.Res.ByName("NOEMPTY");
			}
			else if (gData.anytoempty == 0)
			{
				if (tBaseCard() != 0)
					ece = string.Format(mUtils.Res.ByName("ONLYC"), awrt[Base2RangeC(gData)]);
				else
					ece = mUtils.Res.ByName("NEXTFROMBASE");
			}
			else
				ece = mUtils.Res.ByName("ANYCARD");

			builds = TRanges[(int)gData.Build];
			// With per-column sequences the text becomes "1 : x, 2 : y". When `NoBuild` is set,
			// columns with a non-zero `NoBuild` entry or `all` <= 0 are skipped. Whether a comma
			// follows is decided by position in the whole array.
			if (gData.tableausequence == null)
				befoudation = TSeq[(int)gData.sequence];
			else
			{
				befoudation = " ";
				for(var i=0;i<gData.tableausequence.Count();i++)
				{
					if (gData.NoBuild == null) befoudation +=  (i + 1) .ToString() + " : "+ TSeq[(int)gData.tableausequence[i]] + ((i == gData.tableausequence.Count() - 1) ? "" : ", ") ;
					else if (gData.NoBuild[i] == 0 && gData.all[i]>0) befoudation += (i + 1) .ToString() + " : "+ TSeq[(int)gData.tableausequence[i]] + ((i == gData.tableausequence.Count() - 1) ? "" : ", ") ;
				}
			}

			// Only the first entry of `targetsequence` is described, and it must be non-null.
			String foundationseq = TSeq[(int)gData.targetsequence[0]];
			// Runs after the building texts are built so `Ranges.None` overrides them; `SHIFTINGR`
			// is appended afterwards and so survives this blanking.
			if (gData.Build == Ranges.None)
			{
				buildup = mUtils.Res.ByName("RANGESNONE");
				builds = "";
				befoudation = "";
			}
			if (gData.HasSpec(Special.AnyFromDiff, true))
				befoudation += mUtils.Res.ByName("SHIFTINGR");


			String redeals = "";
			String usdeal;
			// Redeal count encoding: <= 0 means none, 10000 means unlimited, anything else is the
			// count.
			if (gData.redeal <= 0) usdeal = mUtils.Res.ByName("NOREDEALS");
			else if (gData.redeal == 10000) usdeal = mUtils.Res.ByName("UNLIMITED2");
			else usdeal = string.Format(mUtils.Res.ByName("REDEALS"), gData.redeal);
			if (gData.FreeCellNum > 0)
			{
				usdeal += " " + string.Format(mUtils.Res.ByName("FREECELLNUM"), gData.FreeCellNum);
				// Combines the static `FreeCellRestrict` with the per-game
				// `IgnoreFreeCellRestriction` opt-out.
				if (FreeCellRestrict == 1 && gData.IgnoreFreeCellRestriction == 0)
					usdeal += " " + mUtils.Res.ByName("FREECELLRESTRQ");
			}
			// Despite its name, `redeals` receives the waste-draw text here; the redeal count
			// lives in `usdeal`.
			if (gData.dealtowaste < 1) redeals = "";
			else redeals = string.Format(mUtils.Res.ByName("WASTE"), gData.draw);
			String ces = gData.FillEmptySpaces == 1 ? mUtils.Res.ByName("EMPTYFILLED") : "";
			if (gData.playtowaste > 0) usdeal += " " + mUtils.Res.ByName("FANDRAW");
			if (gData.HelpAddon != null)
				fanlim += "\n\n" + gData.HelpAddon;
			// `RUP` is shown only when `TargetBuild` is null.
			return string.Format(mUtils.Res.ByName("TEMPLATEFAN"), uses,
				gData.TargetBuild == null ? mUtils.Res.ByName("RUP") : "",
				foundationseq, golf, gData.TableauNum,
				buildup, builds, befoudation, foundation,
				ece, cardspermove, redeals, ces,
				usdeal, fanlim, targetbuilds
				);
		}

		/// <summary>
		/// Gravity rules are the deck text, the `GRAVITYH` phrase, the pair rule, and the shared
		/// `PAIRRULES` block.
		/// </summary>
		static String RulesGrav()
		{
			String seq = "";
			String uses = GameUses();

			//Load pair behavior
			seq = PairsString(gData.Pairs);
			return uses + " " + mUtils.Res.ByName("GRAVITYH") +" " + seq 
				+ "\n\n" + mUtils.Res.ByName("PAIRRULES");
		}
		/// <summary>
		/// Fills `TEMPLATEKP` with fifteen arguments, the last always empty. `ZIndex` needs at
		/// least three entries: [0] and [1] are printed, and [2] picks `KPRUNS` (0) or `KPRUNS1`
		/// (1), with any other value giving no text.
		/// </summary>
		static String RulesKP()
		{
			String[] awrt = GetRanges(gData);
			String uses = GameUses();

			// Group moves allowed (`NoGroupMoves` == 0) pick `CCORRECT1` or `CCORRECT2` by `xaoc`;
			// otherwise only single-card moves are described.
			String foundation = gData.NoGroupMoves == 0 ? (gData.xaoc == 0 ? mUtils.Res.ByName("CCORRECT1") : mUtils.Res.ByName("CCORRECT2")) : mUtils.Res.ByName("ONECARDMOVED");
			String builds;
			String pyramid = "";
			if (gData.ZIndex[2] == 0) pyramid = mUtils.Res.ByName("KPRUNS");
			if (gData.ZIndex[2] == 1) pyramid = mUtils.Res.ByName("KPRUNS1");
			String cardspermove = mUtils.Res.ByName("MAYBEMOVED");
			String buildup = mUtils.Res.ByName("AREBUILD");
			String emptycell;
			if (gData.NoMovesToEmpty == 1)
			{
				emptycell = "";
				cardspermove = mUtils.Res.ByName("NOEMPTY");
			}
			else if (gData.anytoempty == 0)
			{
				if (tBaseCard() != 0)
					emptycell = string.Format(mUtils.Res.ByName("ONLYC"), awrt[Base2RangeC(gData)]);
				else
					emptycell = mUtils.Res.ByName("NEXTFROMBASE");
			}
			else
				emptycell = mUtils.Res.ByName("ANYCARD");

			builds = TRanges[(int)gData.Build];
			String befoudation;
			if (gData.tableausequence == null)
				befoudation = TSeq[(int)gData.sequence];
			else
			{
				befoudation = " ";
				for (var i = 0; i < gData.tableausequence.Count(); i++)
				{
					if (gData.NoBuild == null) befoudation += (i + 1).ToString() + " : " + TSeq[(int)gData.tableausequence[i]] + ((i == gData.tableausequence.Count() - 1) ? "" : ", ");
					else if (gData.NoBuild[i] == 0 && gData.all[i] > 0) befoudation += (i + 1).ToString() + " : " + TSeq[(int)gData.tableausequence[i]] + ((i == gData.tableausequence.Count() - 1) ? "" : ", ");
				}
			}
			if (gData.Build == Ranges.None)
			{
				buildup = mUtils.Res.ByName("RANGESNONE");
				builds = "";
				befoudation = "";
			}

			var howd = "";
			String redeals;
			if (gData.redeal <= 0) redeals = mUtils.Res.ByName("NOREDEALS");
			else if (gData.redeal == 10000) redeals = mUtils.Res.ByName("UNLIMITED2");
			else redeals = string.Format(mUtils.Res.ByName("REDEALS"), gData.redeal);
			if (gData.ReserveNum > 0)
			{
				redeals += " " + string.Format(mUtils.Res.ByName("RESERVENUM"), gData.ReserveNum, gData.ReserveToFoundationOnly ? mUtils.Res.ByName("RESTOFOUND") : "");
				if (gData.IsFlowerGarden)
					redeals += " " + mUtils.Res.ByName("ISFLOWERGARDEN");
			}
			if (gData.dealtowaste == 0) howd = "";
			else
				howd = string.Format(mUtils.Res.ByName("WASTE"), gData.draw);
			var ges = gData.FillEmptySpaces == 1 ? mUtils.Res.ByName("EMPTYFILLED") : "";

			{
				// Counts reserve slots from `rhold`: total entries and positive ones. For
				// {0,1,1,0} it prints 4 reserves with the `RESERVASCELL` phrase for 2.
				ges = gData.TdF > 0 ? mUtils.Res.ByName("TDF") : "";
				if (gData.TargetSync != null && gData.TargetSync[0] > 1)
					ges += mUtils.Res.ByName("SYNCHRONIZED");
				if (gData.rhold != null)
				{
					int num = gData.rhold.Count();
					int num2 = 0;
					for (var i = 0; i < num; i++)
						if (gData.rhold[i] > 0) ++num2;
					ges += " " + string.Format(mUtils.Res.ByName("RESERVENUM"), num,
										num2 > 0 ? string.Format(mUtils.Res.ByName("RESERVASCELL"), num2) : "");
				}

			}
			// `IMPERIUM` replaces the deck description entirely.
			if (gData.gid == Games.IMPERIUM)
			{
				uses = mUtils.Res.ByName("IMPERIUM_C");
			}
			return string.Format(mUtils.Res.ByName("TEMPLATEKP"), uses, pyramid,
				gData.ZIndex[0], gData.ZIndex[1],
				gData.TableauNum,
				buildup, builds, befoudation, foundation,
				emptycell, cardspermove, howd, ges,
				redeals, "");
		}
		/// <summary>
		/// `SCORINGARR` holds '#'-separated parts. With `timer` &gt; 0 all parts are kept and
		/// joined by line breaks; otherwise only the first part is kept, so "A#B" gives "A\nB" or
		/// "A".
		/// </summary>
		static String RulesOrd()
		{
			var deck = gData.NumCards;
			String nom;
			if (score == 1)
			{
				nom = mUtils.Res.ByName("SCORINGARR");
				if (timer > 0) nom = nom.Replace('#', '\n');
				else
					nom = nom.Split('#')[0];
			}
			else nom = "";

			return string.Format(mUtils.Res.ByName("ARRANGEMENTH"), deck, gData.ct, gData.draw) + nom;
		}
		/// <summary>
		/// Shows `rdeal[0]` as a number unless it is one of the two values mapped to named texts.
		/// </summary>
		static String RulesP1()
		{
			var deck = GameUses();
			String uses;
			String P1;
			String PU;
			P1 = gData.rdeal[0].ToString();
			if (gData.rdeal[0] == 1004) P1 = mUtils.Res.ByName("TENH");
			if (gData.rdeal[0] == 1010) P1 = mUtils.Res.ByName("CLOVERH");
			PU = gData.allcards == 1 ? mUtils.Res.ByName("PYRAMIDONLYMAIN") : mUtils.Res.ByName("PYRAMIDALL");
			// When only main cards are used and every `deal` entry is equal ({7,7,7} has one
			// distinct value), the layout is described as a grid instead.
			if (gData.allcards == 1 && gData.deal.Distinct().Count() == 1) PU = mUtils.Res.ByName("GRIDONLYMAIN");
			uses = deck + " " + PU + " " + string.Format(mUtils.Res.ByName("P1H"), P1);
			return uses;
		}
		/// <summary>
		/// Assembled by concatenation rather than a template. The tableau pair sentence (`nusel`)
		/// appears only when `usel` is non-empty, i.e. when `TableauBuild` is set or `Build` is not
		/// `None`.
		/// </summary>
		static String RulesPair()
		{
			var deck = GameUses();
			String usesbeh;
			String usdeal;
			String emptycell;
			String ges;//Пустое поле пополняется
			String usel = "";
			usesbeh = "";
			usdeal = "";

			if (gData.TableauBuild == null)
			{
				if (gData.Build != Ranges.None) usel = TRanges[(int)gData.Build];
			}
			else
				//Tableau row or column can be different
				usel = mUtils.Res.ByName("DIFFERENT");
			String belframe;
			if (gData.tableausequence == null)
				belframe = TSeq[(int)gData.sequence];
			else
			{
				belframe = " ";
				for (var i = 0; i < gData.tableausequence.Count(); i++)
				{
					if (gData.NoBuild == null) belframe += (i + 1).ToString() + " : " + TSeq[(int)gData.tableausequence[i]] + ((i == gData.tableausequence.Count() - 1) ? "" : ", ");
					else if (gData.NoBuild[i] == 0 && gData.all[i]>0) belframe += (i + 1).ToString() + " : " + TSeq[(int)gData.tableausequence[i]] + ((i == gData.tableausequence.Count() - 1) ? "" : ", ");
				}
			}
			usesbeh = PairsString(gData.Pairs);
			if (gData.redeal <= 0)
				usdeal = mUtils.Res.ByName("NOREDEALS");
			else if (gData.redeal == 10000) usdeal = mUtils.Res.ByName("UNLIMITED2");
			else
				usdeal = string.Format(mUtils.Res.ByName("REDEALS"), gData.redeal);
			if (gData.FreeCellNum > 0)
			{
				usdeal += " " + string.Format(mUtils.Res.ByName("FREECELLNUM"), gData.FreeCellNum);
				if (gData.IgnoreFreeCellRestriction == 0)
					usdeal += mUtils.Res.ByName("PAIRFREECELL");
			}

			if (gData.NoMovesToEmpty > 0)
				usdeal += " " + mUtils.Res.ByName("NOEMPTY") + ".";

			// `emptycell` carries the waste-draw text here, not an empty-column rule.
			if (gData.dealtowaste == 0) emptycell = "";
			else emptycell = string.Format(mUtils.Res.ByName("WASTE"), gData.draw);
			ges = gData.FillEmptySpaces == 1 ? mUtils.Res.ByName("EMPTYFILLED") : "";
			var nusel = "";
			var ret = "";
			if (usel.Length > 0) nusel = " " +
				 mUtils.Res.ByName("TABLEAUPAIR") + " " + usel + " " + belframe + ".";

			if (gData.HelpAddon != null)
				ret = "\n\n" + gData.HelpAddon;

			return deck + " " + mUtils.Res.ByName("PAIRALL") + " " + usesbeh + " " + emptycell + " " + usdeal + " " + ges + nusel
				+ "\n\n" + mUtils.Res.ByName("PAIRRULES") + ret;
		}
		/// <summary>
		/// Fills `TEMPLATEPKRN` with twelve arguments. `foundType` is set only for the three listed
		/// `firsttofoundation` values and stays empty otherwise.
		/// </summary>
		static String RulesPKRN()
		{
			String[] awrt = GetRanges(gData);
			String uses = GameUses();

			String builds;
			String foundation = gData.NoGroupMoves == 0 ? (gData.xaoc == 0 ? mUtils.Res.ByName("CCORRECT1"): mUtils.Res.ByName("CCORRECT2")) : mUtils.Res.ByName("ONECARDMOVED");
			String foundType = "";
			if (gData.firsttofoundation == 1025) foundType = mUtils.Res.ByName("PKRN25");
			if (gData.firsttofoundation == 1026) foundType = mUtils.Res.ByName("PKRN26");
			if (gData.firsttofoundation == 21) foundType = mUtils.Res.ByName("PKRN21");
			// The ace-over-king phrase gets its rank names from `substlastfirst` and is placed
			// before the move text.
			if (gData.AceOverKing == 1) foundation = substlastfirst(mUtils.Res.ByName("ACEOVERKING"), gData) + " " + foundation;
			String cardspermove = mUtils.Res.ByName("MAYBEMOVED");
			String buildup = mUtils.Res.ByName("AREBUILD");
			String emptycell;
			if (gData.NoMovesToEmpty == 1)
			{
				emptycell = "";
				cardspermove = mUtils.Res.ByName("NOEMPTY");
			}
			else if (gData.anytoempty == 0)
			{
				if (tBaseCard() != 0)
					emptycell = string.Format(mUtils.Res.ByName("ONLYC"), awrt[Base2RangeC(gData)]);
				else
					emptycell = mUtils.Res.ByName("NEXTFROMBASE");
			}
			else
				emptycell = mUtils.Res.ByName("ANYCARD");

			builds = TRanges[(int)gData.Build];
			String befoudation;
			if (gData.tableausequence == null)
				befoudation = TSeq[(int)gData.sequence];
			else
			{
				befoudation = " ";
				for (var i = 0; i < gData.tableausequence.Count(); i++)
				{
					if (gData.NoBuild == null) befoudation += (i + 1).ToString() + " : " + TSeq[(int)gData.tableausequence[i]] + ((i == gData.tableausequence.Count() - 1) ? "" : ", ");
					else if (gData.NoBuild[i] == 0 && gData.all[i] > 0) befoudation += (i + 1).ToString() + " : " + TSeq[(int)gData.tableausequence[i]] + ((i == gData.tableausequence.Count() - 1) ? "" : ", ");
				}
			}
			if (gData.HasSpec(Special.AnyFromDiff, true))
				befoudation += mUtils.Res.ByName("SHIFTINGR");
			if (gData.Build == Ranges.None)
			{
				buildup = mUtils.Res.ByName("RANGESNONE");
				builds = "";
				befoudation = "";
			}

			var howd = "";
			String redeals;
			if (gData.redeal <= 0) redeals = mUtils.Res.ByName("NOREDEALS");
			else if (gData.redeal == 10000) redeals = mUtils.Res.ByName("UNLIMITED2");
			else redeals = string.Format(mUtils.Res.ByName("REDEALS"), gData.redeal);
			if (gData.ReserveNum > 0)
			{
				redeals += " " + string.Format(mUtils.Res.ByName("RESERVENUM"), gData.ReserveNum, gData.ReserveToFoundationOnly ? mUtils.Res.ByName("RESTOFOUND") : "");
				if (gData.IsFlowerGarden)
					redeals += " " + mUtils.Res.ByName("ISFLOWERGARDEN");
			}
			// Both -1 and 0 mean no waste text.
			if (gData.dealtowaste == -1) howd = "";
			else if (gData.dealtowaste == 0) howd = "";
			else
			{
				var xx = gData.draw.ToString();
				// Lists the `tocoloda` entries in reverse order, so {1,3} becomes "3,1" in place
				// of `draw`.
				if (gData.tocoloda != null)
				{
					xx = ""; for (var i = gData.tocoloda.Count() - 1; i >= 0; i--) { xx += gData.tocoloda[i].ToString(); if (i > 0) xx += ","; }
				}
				howd = string.Format(mUtils.Res.ByName("WASTE"), xx);
			}
			var ges = gData.FillEmptySpaces == 1 ? mUtils.Res.ByName("EMPTYFILLED") : "";
			
			return string.Format(mUtils.Res.ByName("TEMPLATEPKRN"), uses, foundType, gData.TableauNum, buildup, builds, befoudation, foundation,
				emptycell, cardspermove, howd, ges, redeals);
		}
		static String RulesPyramid()
		{
			String uses;
			String seq = "";

			//Load pair behavior 
			seq = PairsString(gData.Pairs);

			// Any positive `firsttofoundation` gives `PYRAMIDRE`; values 11 to 19 give
			// `PYRAMIDRE1` with the value minus 10, so 13 prints 3.
			var firstf = gData.firsttofoundation > 0 ? mUtils.Res.ByName("PYRAMIDRE") : "";
			var fs = gData.firsttofoundation - 10;
			if (fs > 0 && fs < 10)
				firstf = string.Format(mUtils.Res.ByName("PYRAMIDRE1"), fs);
			String PU;
			PU = gData.allcards == 1 ? mUtils.Res.ByName("PYRAMIDONLYMAIN") : mUtils.Res.ByName("PYRAMIDALL");
			uses = PU + " " + seq + " " + firstf + " " + mUtils.Res.ByName("PYRAMIDRULES");
			// `PYRAMIDCELL` is added when any `targetorcell` entry equals 1.
			if (gData.targetorcell != null && gData.targetorcell.Contains(1))
				uses += " " + mUtils.Res.ByName("PYRAMIDCELL");
			return uses;
		}
		/// <summary>
		/// With a `SpiderBase` set, `move2` names the rank next to the base. The step is +1 when
		/// `Build` casts to 0 or is `UpDown` or `SameAndDown`, and -1 for every other build.
		/// </summary>
		static String RulesSpider()
		{
			var awrt = GetRanges(gData);
			var base1 = "";
			var move2 = "";
			if (gData.SpiderBase > 0)
			{
				var c = NextRange(gData.SpiderBase, ((int)gData.Build == 0 || (gData.Build == Ranges.UpDown || gData.Build == Ranges.SameAndDown)) ? 1 : -1, null);
				base1 = awrt[gData.SpiderBase];
				move2 = awrt[c];
			}
			else
			{
				base1 = mUtils.Res.ByName("ANYCARD");
				move2 = mUtils.Res.ByName("ANYCARD");
			}
			var deck = GameUses();
			String uses;
			String golf;
			String buildup;
			// Both `MoveSuit` variants are described with `TSeq[4]`. `NoGroupMoves` > 0 overrides
			// both the sequence and the `xaoc` text.
			if (gData.xaoc != 1)
				golf = string.Format(mUtils.Res.ByName("SEQGROUP"), TRanges[(int)gData.Build],
					TSeq[gData.sequence == SequenceChk.AnyButMoveSuit || gData.sequence == SequenceChk.SameColorButMoveSuit ? 4 : (int)gData.sequence]);
			else //xacoc
				golf = mUtils.Res.ByName("XAOCGROUP");
			if (gData.NoGroupMoves > 0)
				golf = mUtils.Res.ByName("ONECARDMOVED");
			String ece;
			String befoudation;

			// Unlike the other builders, this does not fall back to `NEXTFROMBASE` when the base
			// card is 0.
			if (gData.anytoempty == 0)
				ece = string.Format(mUtils.Res.ByName("ONLYC"), awrt[Base2RangeC(gData)]);
			else
				ece = mUtils.Res.ByName("ANYCARD");
			buildup = TRanges[(int)gData.Build];
			befoudation = TSeq[(int)gData.sequence];

			String usdeal;
			if (gData.NoDrawIfEmpty == 1) usdeal = mUtils.Res.ByName("REDEAL0");
			else usdeal = "";
			if (gData.ReserveNum > 0)
				usdeal += " " + string.Format(mUtils.Res.ByName("RESERVENUM"), gData.ReserveNum,
														gData.ReserveToFoundationOnly ? mUtils.Res.ByName("RESTOFOUND") : "");
			if (gData.FreeCellNum > 0)
				usdeal += " " + string.Format(mUtils.Res.ByName("FREECELLNUM"), gData.FreeCellNum);
			// Suit wording defaults to `TSeq[4]`; `Spider` values 10, 11 and 12 pick `TSeq[3]`,
			// `TSeq[0]` and `TSeq[2]`.
			String suit = TSeq[4];
			if (gData.Spider == 10) { 
				suit = TSeq[3];
			}
			if (gData.Spider == 11) { 
				suit = TSeq[0];
			}
			if (gData.Spider == 12) { 
				suit = TSeq[2];
			}
			String rangetext = TRanges[(int)gData.Build];
			if (gData.Build == Ranges.DownByAny) rangetext = TRanges[0];

			// The greedy pattern removes everything from the first '#' to the last '#' on a line,
			// so "a #b# c" becomes "a  c". Other end conditions keep the section and drop only the
			// '#' marks.
			var template = mUtils.Res.ByName("TEMPLATE1");
			if (gData.Endcondition == EndCondition.AllOnTableauSpider)
				template = new System.Text.RegularExpressions.Regex(@"[#].+[#]").Replace(template, "");
			else template=template.Replace("#","");
			if (gData.HelpAddon != null)
				usdeal += "\n\n" + gData.HelpAddon;
			// Thirteen arguments; `HELPTEXT` is added only when `NoMainDeck` is 0.
			uses = string.Format(template, deck,
				gData.TableauNum, buildup, befoudation, golf, ece,
				usdeal, gData.NoMainDeck == 0 ? mUtils.Res.ByName("HELPTEXT") : "", suit,
				base1, move2, rangetext,
				gData.FullHouse
			);

			return uses;
		}
		static String RulesSS()
		{
			String usdeal;
			// `tBaseCard()` values 0 to 6 select a matching variant text; other values give none.
			switch (tBaseCard())
			{
				case 0:
					usdeal = mUtils.Res.ByName("SHISENSHOR0");
					break;
				case 1:
					usdeal = mUtils.Res.ByName("SHISENSHOR1");
					break;
				case 2:
					usdeal = mUtils.Res.ByName("SHISENSHOR2");
					break;
				case 3:
					usdeal = mUtils.Res.ByName("SHISENSHOR3");
					break;
				case 4:
					usdeal = mUtils.Res.ByName("SHISENSHOR4");
					break;
				case 5:
					usdeal = mUtils.Res.ByName("SHISENSHOR5");
					break;
				case 6:
					usdeal = mUtils.Res.ByName("SHISENSHOR6");
					break;
				default: usdeal = "";
					break;
			}
			// This board form discards the variant above. It adds `SSBOARDHELP21` only when
			// `sequence` is 0 and passes `anytoempty` as a raw number.
			if (gData.AnyFromWaste == 1)
			{
				usdeal = "";
				if (gData.sequence == 0)
					usdeal = mUtils.Res.ByName("SSBOARDHELP21");
				return string.Format(mUtils.Res.ByName("SSBOARDHELP2"), usdeal, gData.anytoempty);
			}
			return string.Format(mUtils.Res.ByName("SHISENSHOR"), usdeal);
		}
		static String RulesWF()
		{
			return string.Format(mUtils.Res.ByName("WIFH"), PairsString2(gData.Pairs));
		}
		/// <summary>
		/// `DECADEH0` is used when `tBaseCard()` is 0 and `DECADEH1` otherwise; `DECADELOOP` is
		/// appended when `gData.ca` is 1.
		/// </summary>
		static String RulesDec()
		{
			var uses = string.Format(mUtils.Res.ByName("DECADEHELP"), (tBaseCard() == 0) ? mUtils.Res.ByName("DECADEH0") : mUtils.Res.ByName("DECADEH1"));
			if (gData.ca == 1) uses += " " + mUtils.Res.ByName("DECADELOOP");
			return uses;
		}
		static String RulesKC()
		{
			return mUtils.Res.ByName("KCHELP");
		}
		/// <summary>
		/// `hexl` takes precedence over `deal[1]` == 1 because it is assigned later. The length
		/// checks keep `deal[1]` and `deal[6]` in range.
		/// </summary>
		static String RulesLG()
		{
			String[] types = { "LOGICSOLITAIRE", "LIGHTFROSTR", "HEXLRULES" };
			int lgtype = 0;
			if (gData.deal.Length > 1 && gData.deal[1] == 1) lgtype = 1;
			if (gData.engine == GameEngine.hexl) lgtype = 2;
			var jj = string.Format(mUtils.Res.ByName(types[lgtype]), gData.ct,
				gData.anytoempty == 0 ? "" : mUtils.Res.ByName("LOGICSOLITAIRER"));
			// For `hexl` only, the lazy pattern removes each "#...#" section unless `deal[6]` > 0
			// keeps its text: "x #y# z" gives "x y z" or "x  z".
			if (lgtype == 2)
			{
				if (gData.deal.Length > 6 && gData.deal[6] > 0)
				{
					jj = jj.Replace("#", "");
				}
				else jj = System.Text.RegularExpressions.Regex.Replace(jj, "#.*?#", "");
			}
			return jj;
		}
		/// <summary>
		/// Uses the same '#' section rule as the `hexl` text. The redeal phrase is appended with no
		/// separator.
		/// </summary>
		static String RulesHEXK()
		{
			var struses = new [] {
				"HEXOKLONDH" };
			var igame = 0;
			var jj = string.Format(mUtils.Res.ByName(struses[igame]), gData.ct);
			if (gData.deal.Length > 6 && gData.deal[6] > 0)
			{
				jj = jj.Replace("#", "");
			}
			else jj = System.Text.RegularExpressions.Regex.Replace(jj, "#.*?#", "");
			String redeals;
			if (gData.redeal <= 0) redeals = mUtils.Res.ByName("NOREDEALS");
			else if (gData.redeal == 10000) redeals = mUtils.Res.ByName("UNLIMITED2");
			else redeals = string.Format(mUtils.Res.ByName("REDEALS"), gData.redeal);
			return jj + redeals;
		}
		/// <summary>
		/// `decs` has three entries, so `numdeck` must be 0 to 2. Integer math: with `numdeck` 0
		/// and `ct` 25 the template gets 5 (25/5) and 27 (52-25).
		/// </summary>
		static String RulesMC()
		{
			var decs = new[] { mUtils.Res.ByName("ONED"), mUtils.Res.ByName("TWOD"), mUtils.Res.ByName("THREED") };
			String next = "";
			String ges = "";
			next = PairsString(gData.Pairs);
			if (gData.FillEmptySpaces == 0)
				ges = mUtils.Res.ByName("MCDEAL");
			var mcu = gData.Pairs != PairsChk.SuitRowCol ? mUtils.Res.ByName("MCU") : mUtils.Res.ByName("MCM");
			var mcall = gData.Pairs != PairsChk.SuitRowCol ? mUtils.Res.ByName("MCALL") : mUtils.Res.ByName("MCMA");
			return string.Format(mUtils.Res.ByName("MONTECARLOHELP"), decs[gData.numdeck],
				gData.ct / 5, (gData.numdeck + 1) * 52 - gData.ct, next, ges,
				mcu, mcall);
		}
		/// <summary>
		/// A `SetBase` of 0 means groups of 5. With `numdeck` 1, `ct` 30 and `SetBase` 0 the
		/// arguments are 5, 74 (104-30) and 6 (30/5).
		/// </summary>
		static String RulesClean()
		{
			var decs = new[] { mUtils.Res.ByName("ONED"), mUtils.Res.ByName("TWOD"), mUtils.Res.ByName("THREED") };
			String next = "";
			next = PairsString(gData.Pairs);
			var pairend = ".";
			var mcall = mUtils.Res.ByName("MCALL");
			return String.Format(mUtils.Res.ByName("FAIRHELP"), decs[gData.numdeck],
				 gData.ct, gData.SetBase == 0 ? 5 : gData.SetBase, (gData.numdeck + 1) * 52 - gData.ct,
				 next, pairend, mcall, gData.ct / (gData.SetBase == 0 ? 5 : gData.SetBase), gData.redeal);

		}
		/// <summary>
		/// Scoring modes 1, 2 and 3 pick different texts; the timed note is added only in mode 1.
		/// `ca` times 4 is the first argument.
		/// </summary>
		static String RulesDMEM()
		{
			String nom ="";
			if (score == 1)
			{
				nom = mUtils.Res.ByName("SCORINGMEM");
				if (timer>0)
					nom+= " "+ mUtils.Res.ByName("TIMEDGAMEMEM");
			}
			else if (score == 2)
				nom = mUtils.Res.ByName("SCORINGVEGAS");
			else if (score == 3)
				nom = mUtils.Res.ByName("SCORINGVEGASC");

			return string.Format(mUtils.Res.ByName("TEMPLATEMEMD"), gData.ca * 4, nom);
		}
		/// <summary>
		/// Same scoring logic as `RulesDMEM`, applied to the `TEMPLATEMEM` layout.
		/// </summary>
		static String RulesMEM()
		{
			String nom="";
			if (score == 1)
			{
				nom= mUtils.Res.ByName("SCORINGMEM");
				if (timer > 0)
					nom += " " + mUtils.Res.ByName("TIMEDGAMEMEM");
			}
			else if (score == 2)
				nom= mUtils.Res.ByName("SCORINGVEGAS");
			else if (score == 3)
				nom= mUtils.Res.ByName("SCORINGVEGASC"); 
			return string.Format(mUtils.Res.ByName("TEMPLATEMEM"), gData.ca * 4, nom);
		}
		/// <summary>
		/// `nd` = (`numdeck` + 1) * `NumSuits`; one deck with 4 suits gives 4, and `ca` * `nd` is
		/// the first argument. The template is picked by `anytoempty` == 1, and `TdF` &gt; 0
		/// outranks the `draw` &lt; 1 check for the third argument.
		/// </summary>
		static String RulesMT()
		{
			var awrt = GetRanges2(gData);
			String nextdeal = "";
			var nd = (gData.numdeck + 1) * gData.NumSuits;
			if (gData.HelpAddon != null)
				nextdeal = gData.HelpAddon;
			return string.Format(mUtils.Res.ByName(gData.anytoempty == 1 ? "TEMPLATEGALLERY" : "TEMPLATEMONTANA"),
				gData.ca * nd, gData.ca, 
				gData.TdF > 0  ? mUtils.Res.ByName("MTACESONE") : 
				gData.draw < 1 ? "" : mUtils.Res.ByName("REMOVEDACES"),
				awrt[gData.draw + 1], gData.xaoc== 1 ? mUtils.Res.ByName("MONTANAGA"):"", 
				gData.redeal, nd, nd,
				awrt[GetLastRange(gData)],
				nextdeal
				);
		}
		/// <summary>
		/// `decs` has five entries, so `numdeck` must be 0 to 4; each entry is formatted with
		/// `NumCards` and `without()`.
		/// </summary>
		static String GameUses()
		{
			var decs = new[] { mUtils.Res.ByName("NUMDECKS1"), mUtils.Res.ByName("NUMDECKS2"), mUtils.Res.ByName("NUMDECKS3"),
				mUtils.Res.ByName("NUMDECKS4"), mUtils.Res.ByName("NUMDECKS5") };
			return string.Format(decs[gData.numdeck], gData.NumCards, gData.without());
		}
		/// <summary>
		/// `%FIRST1` and `%LAST1` must be replaced before `%FIRST` and `%LAST`, which are their
		/// prefixes; otherwise "%FIRST1" would become a rank name followed by "1". The ranks come
		/// from the static `FirstRange` and `LastRange`; `gd` only supplies the names.
		/// </summary>
		static String substlastfirst(string s, GameDescriptor gd)
		{
			var awrt = GetRanges(gd);
			var first = FirstRange;
			var last = LastRange;
			var lastm = NextRange(last, -1, null);
			var firstp = NextRange(first, +1, null);
			return s.Replace("%FIRST1", awrt[firstp]).Replace("%LAST1", awrt[lastm]).Replace("%FIRST",awrt[first]).Replace("%LAST",awrt[last]);
		}
		/// <summary>
		/// `Golf` values 1 to 3 select part `Golf`-1 of the '#'-split text after rank substitution;
		/// other values give an empty string.
		/// </summary>
		static String Golf123()
		{
			var ret = "";
			if (gData.Golf >= 1 && gData.Golf <= 3) {
				ret = substlastfirst(mUtils.Res.ByName("GOLF123"), gData).Split('#')[gData.Golf-1];
			}
			return ret;
		}
		/// <summary>
		/// Reads `ggd`, not `gData`. A value of 1 is always true; 2 is true only when `target` is
		/// set.
		/// </summary>
		static bool AceOverKing(bool target=false)
		{
			if (ggd.AceOverKing == 1) return true;
			if (ggd.AceOverKing == 2 & target) return true;
			return false;
		}
		/// <summary>
		/// Scans `ggd.cards` from the end and returns the first value that is neither `Card.Joker`
		/// nor 0: {0,1,12,0} returns 12. A null or all-skipped array gives `Card.RangeK`.
		/// </summary>
		public static int HighestRank()
		{
			if (ggd.cards != null)
			{
				for(int ix=ggd.cards.Length - 1; ix >= 0; ix--)
				{
					if (ggd.cards[ix] != Card.Joker && ggd.cards[ix] != 0)
						return ggd.cards[ix];
				}
			}
			return Card.RangeK;
		}
	}
}
