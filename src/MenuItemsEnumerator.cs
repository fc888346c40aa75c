/*
 * Enumerates game identifiers from 0 up to Games.last, skipping each game whose descriptor fails
 * the category filter. MoveNext advances position, creates a descriptor for that game into gdesk
 * and tests it with IsNext; Current wraps the position in a MenuItemT. The filter array is set at
 * construction or by SetFilter, which also restarts the walk. Reset re-reads Data.mode into
 * selected, the game that the similar-games category compares against.
 */
using System.Collections;
using System.Collections.Generic;


namespace fenmevan
{
	public class MenuItemsEnumerator : IEnumerator<MenuItemT>
    {
		public static int frnum = 0;


        /// <summary>
        /// -1 before the first MoveNext, Games.last once enumeration has ended.
        /// </summary>
        private int position = -1;
		private byte[] filtr = new byte[] {0};
        /// <summary>
        /// Descriptor for the game at position; the initial one is replaced on the first MoveNext.
        /// </summary>
        private GameDescriptor gdesk = Data.creategd(Games.ONECARD);
        private GameDescriptor selected = Data.creategd(Data.mode);

        public MenuItemsEnumerator(byte [] f)
        {
			// A null filter becomes {0}, which IsNext passes for every game when 0 has no
			// rejecting case.
			if (f != null) filtr = f; else filtr = new byte [] {0};
            frnum = 0;
        }

		public void SetFilter(byte [] f){
			if (f != null) {filtr = f;}
			else {filtr = new byte[] {0};}
			// Restarts the walk so the next MoveNext begins again at game 0 under the new filter.
			Reset();
		}

		/// <summary>
		/// Entries are combined as AND: any failing entry rejects the game, and entries without a
		/// matching case pass. Three cases return before later entries are checked: similar,
		/// stripped deck, and freecell with rdeal set.
		/// </summary>
		private bool IsNext(){
			for (int a = 0; a < filtr.Length; a++){
				
				switch ((GSCat)filtr [a]) {
				case GSCat.GSCatSIMILAR:
					// The selected game itself is never listed as similar to itself.
					if (gdesk.gid == selected.gid){ return false; }
					return selected.Similar (gdesk);
				case GSCat.GSCatStrip:
					return gdesk.StrippedDeck;
				case GSCat.GSCatSAL:
					break;
				case GSCat.GSCatSCLA:
					if ((gdesk.xaoc > 0) || (gdesk.sequence != SequenceChk.AlternateColor) || (gdesk.NoGroupMoves == 1) || (gdesk.NoBuild != null)
						|| (gdesk.targetorcell != null) || (gdesk.Golf > 0) || (gdesk.Spider > 0) || (gdesk.engine != GameEngine.standard)|| (gdesk.rdeal != null)) 
					{ return false; }
					break;
				case GSCat.GSCatSYUK:
					if ((gdesk.xaoc == 0) || (gdesk.NoGroupMoves == 1) || (gdesk.NoBuild != null)
						|| (gdesk.targetorcell != null) || (gdesk.Golf > 0) || (gdesk.Spider > 0) || (gdesk.engine != GameEngine.standard))
					{ return false; }
					break;
				case GSCat.GSCatCASTLE:
					if ((gdesk.NoGroupMoves != 1) || (gdesk.NoBuild != null)
						|| (gdesk.targetorcell != null) || (gdesk.Golf > 0) || (gdesk.Spider > 0) || (gdesk.engine != GameEngine.standard))
						{ return false;}
					break;
				case GSCat.GSCatSNOWASTE:
					if (gdesk.dealtowaste == 1) { return false; }
					break;
				case GSCat.GSFeatured:
					if (gdesk.Featured == 0) {	return false;	}
					break;
				case GSCat.GSDomino:
					if (!gdesk.IsDomino) return false;
					break;
				case GSCat.GSChess:
					if (!gdesk.IsChess) { return false; }
					break;
				// The deck-count categories require numdeck 0, 1, 2 and 3 in turn.
				case GSCat.GSCatS1D:
					if (gdesk.numdeck != 0) return false; break;
				case GSCat.GSCatS2D:
					if (gdesk.numdeck != 1) return false; break;
				case GSCat.GSCatS3D:
					if (gdesk.numdeck != 2) return false; break;
				case GSCat.GSCatS4D:
					if (gdesk.numdeck != 3) return false; break;
				case GSCat.GSCatFREECELL:
					// A descriptor with rdeal set is accepted here without testing the remaining
					// filter entries.
					if (gdesk.rdeal != null) return true;
					if ((gdesk.targetorcell == null) || (gdesk.engine != GameEngine.standard)) { return false; }
					break;
				case GSCat.GSGanjifa:
					if (!gdesk.Ganjifa) return false;
					break;
				case GSCat.GSMah:
					if (!gdesk.IsMahjong) return false;
					break;
				case GSCat.GSCatCANFIELD:
					if ((gdesk.FillEmptySpaces != 3 && gdesk.FillEmptySpaces != 4)
						|| (gdesk.NoBuild == null)
						|| (gdesk.Golf > 0) || (gdesk.Spider > 0) || (gdesk.engine != GameEngine.standard) || (gdesk.engine == GameEngine.fs)
						|| (gdesk.rdeal != null)) {
						return false;
					}
					break;
				case GSCat.GSCatGOLF:
					if (gdesk.Golf == 0) return false;
					break;
				case GSCat.GSCatSPIDER:
					if ( gdesk.Spider == 0) return false;
					if (gdesk.engine != GameEngine.standard)
							return false;
					break;
				case GSCat.GSCatPAIRS:
					if (  (gdesk.engine == GameEngine.pyramid) || (gdesk.engine == GameEngine.ss) || (gdesk.engine == GameEngine.mc)
						|| (gdesk.engine == GameEngine.mem) || (gdesk.engine == GameEngine.sl) || (gdesk.engine == GameEngine.mahjong) || (gdesk.engine == GameEngine.pair)
						|| (gdesk.engine == GameEngine.pj) || (gdesk.engine == GameEngine.dlp) || (gdesk.engine == GameEngine.p1) || (gdesk.engine == GameEngine.clean))
						break;
					return false;
				case GSCat.GSCatMONTANA:
					if (  (gdesk.engine == GameEngine.mt) || (gdesk.engine == GameEngine.Maze) || (gdesk.engine == GameEngine.montana8)
   						||(gdesk.engine == GameEngine.chess))
						break;
					return false;
				case GSCat.GSCatFAN:
					if (  (gdesk.engine == GameEngine.fan)  || (gdesk.engine == GameEngine.ord)
						) break;
					return false;
				case GSCat.GSCatSOTH:
					// Engines fs, un and cc always pass; otherwise standard-engine games with
					// targetorcell fail, and games without it fail when they match the Canfield
					// test or have xaoc, alternate-colour sequences, golf, spider or a
					// non-standard engine.
					if ((gdesk.engine != GameEngine.fs) && (gdesk.engine != GameEngine.un) && (gdesk.engine != GameEngine.cc))
					{
						if ((gdesk.targetorcell != null) && (gdesk.engine == GameEngine.standard)) return false;
						if (gdesk.targetorcell == null)
						{
							if (gdesk.FillEmptySpaces == 3 || gdesk.FillEmptySpaces == 4)
							{
								if ((gdesk.NoBuild != null) && (gdesk.Golf <= 0) && (gdesk.Spider <= 0) && (gdesk.engine == GameEngine.standard) && (gdesk.engine != GameEngine.fs))
									return false;
							}
							if ((gdesk.xaoc > 0) || (gdesk.sequence == SequenceChk.AlternateColor) || (gdesk.Golf > 0) || (gdesk.Spider > 0) || (gdesk.engine != GameEngine.standard))
								return false;
						}
					}
					break;
				case GSCat.GSHanafuda:
					if (gdesk.PrefCT != 3) return false;
					break;
				case GSCat.GSSpanish:
					if (gdesk.PrefCT != 2) return false;
					break;
				case GSCat.GSCatSFAV:
					if (!Data.IsFav(gdesk.gid)) return false;
					break;
				case GSCat.GSCatSLAST:
					if (!Data.IsLast(gdesk.gid)) return false;
					break;
				// The five difficulty categories require dif 1 to 5, and the five skill categories
				// below require skillluck 1 to 5.
				case GSCat.GSCatSSVE:
					if (gdesk.dif != 1) return false;
					break;
				case GSCat.GSCatSSE:
					if (gdesk.dif != 2) return false;
					break;
				case GSCat.GSCatSSM:
					if (gdesk.dif != 3) return false;
					break;
				case GSCat.GSCatSSH:
					if (gdesk.dif != 4) return false;
					break;
				case GSCat.GSCatSSVH:
					if (gdesk.dif != 5) return false;
					break;
				case GSCat.GSCatSSL:
					if (gdesk.skillluck != 1) return false;
					break;
				case GSCat.GSCatSSML:
					if (gdesk.skillluck != 2) return false;
					break;
				case GSCat.GSCatSSB:
					if (gdesk.skillluck != 3) return false;
					break;
				case GSCat.GSCatSSMS:
					if (gdesk.skillluck != 4) return false;
					break;
				case GSCat.GSCatSSS:
					if (gdesk.skillluck != 5) return false;
					break;
				case GSCat.GSCatLAST20:
					// Only games whose id is above Data.PrevLast pass.
					if ((int)gdesk.gid <= (int)Data.PrevLast) return false;
					break;
				case GSCat.GSCatBUILDING:
					if (  (gdesk.engine == GameEngine.lines) || (gdesk.engine == GameEngine.pc21) || (gdesk.engine == GameEngine.logic)
						|| (gdesk.engine == GameEngine.comb) || (gdesk.engine == GameEngine.bjsol) || (gdesk.engine == GameEngine.dx) || (gdesk.engine == GameEngine.kc) || (gdesk.engine == GameEngine.hexl))
						break;
					return false;
				default:
					break;
				}// of switch filter
			}
			return true;
		}

		// ienum
		public MenuItemT Current
        {
            get
            {
                // Past the end, position equals Games.last and the fallback yields game 0; each
                // read creates a new MenuItemT.
                return new MenuItemT((Games)((position < (int)Games.last)?position:0));
            }
        }

        object IEnumerator.Current => Current;

        // ienum
        public bool MoveNext()
		{			
			bool res = false;
			// Advances at least once per call; when position reaches Games.last the loop stops
			// with false and gdesk keeps the last created descriptor.
			do {
				position++;
				res = position < (int)(Games.last);
				if (res) {gdesk = Data.creategd((Games)position);}
			}
			while (res && !IsNext());
			return res;
        }

        public void Reset()
        {
			frnum = 0;
            position = -1;
			// Refreshes the comparison game so the similar-games filter follows the mode current
			// at reset time.
			selected = Data.creategd(Data.mode);
        }
        
        // idisp
        public void Dispose()
        {
            // Releases both descriptors held at the time of disposal.
            selected.Dispose();	gdesk.Dispose();
        }

    }

}
