/*
 * Declares enumerations for card face styles, deck roles, game categories and game groupings;
 * apart from CardType, each one numbers its members from zero in listed order.
 */
namespace fenmevan
{
	public enum CardType
	{
		/// <summary>
		/// Set to -1 so that standard takes 0, the default of an unset CardType field; an unset
		/// field therefore reads as standard, not none.
		/// </summary>
		none=-1,
		standard,
		bigtext,
		spanish,
		hanafuda,
		kabufuda,
		square3,
		mediumsolnum,
		info,
		spanishs,
		vsharl,
		stephanie,
		standard2,
		cats,
		estet,
		standard3,
		standard4,
		ganjifa,
	}

	public enum DeckType
	{
		/// <summary>
		/// Tableau is 0, so a DeckType field left unset reads as Tableau rather than Null.
		/// </summary>
		Tableau,
		Foundation,
		Stack,
		Waste,
		Reserve,
		Null,
	}

	
	public enum GSCat
	{
		GSCatSAL,
		GSCatSFAV,
		GSCatSYUK,
		GSCatSOTH,
		GSCatCASTLE,
		GSCatSNOWASTE,
		GSCatS1D,
		GSCatS2D,
		GSCatS3D,
		GSCatFREECELL,
		GSCatSCLA,
		GSCatCANFIELD,
		GSCatGOLF,
		GSCatSPIDER,
		GSCatPAIRS,
		GSCatMONTANA,
		GSCatSLAST,
		GSCatFAN,
		GSCatSSVE,
		GSCatSSE,
		GSCatSSM,
		GSCatSSH,
		GSCatSSVH,
		GSCatSSL,
		GSCatSSML,
		GSCatSSB,
		GSCatSSMS,
		GSCatSSS,
		GSCatBUILDING,
		GSCatLAST20,
		GSCatSIMILAR,
		GSCatStrip,
		GSCatS4D,
		GSHanafuda,
		GSSpanish,
		GSDomino,
		GSMah,
		GSFeatured,
		GSChess,
		GSGanjifa,
	}

	public enum CPGames
	{
		CLASSIC,
		CASTLE,
		PYRAMID,
		TOWER,
		SPHERE,
		CORNER,
		FORTRESS,
		SQUARE,
		S,
		STAR,
		HANAFUDA,
		SOLITARIO,
	}
}
