using System;
using System.Linq;
using Android.Widget;

namespace fenmevan
{
	// engine pkrn: the klondike board (Board) whose foundations start as firsttofoundation says (Data.RulesPKRN):
	// 21 - with a card of rank 2; 1025 - with the rank of the first card dealt or played there; 1026 - with any card
	public class PKRNBoard : Board
	{
		int ftf;

		public PKRNBoard(RelativeLayout cnv) : base(cnv)
		{
			ftf = Data.ggd.firsttofoundation;
			Apply();
			// Data.FromBytes makes Data.ggd anew; the Undo state follows it before the piles are made
			statechanged += (s, e) => { if (e.Type == BoardState.Undo) Apply(); };
		}

		void Apply()
		{
			var g = Data.ggd;
			if (g.firsttofoundation == 21 || g.firsttofoundation == 1025 || g.firsttofoundation == 1026)
				ftf = g.firsttofoundation;
			switch (ftf)
			{
				case 21:
					g.basecard = 2;
					g.AnyOnFoundation = 0;
					break;
				case 1025:
					// basecard -1: no base rank until the first card is played to a foundation (Score), any card starts one
					g.AnyOnFoundation = g.basecard == -1 ? 1 : 0;
					break;
				case 1026:
					g.AnyOnFoundation = 1;
					break;
				default:
					return;
			}
			g.firsttofoundation = 0;
		}

		public override void newgame(bool regenerate = false)
		{
			Apply();
			if (ftf == 1025)
				Data.ggd.basecard = -1;
			base.newgame(regenerate);
		}

		// each card the standard board plays to a foundation is scored: the first sets the base rank of all
		protected override void Score(int s)
		{
			var t = Data.ggd.basecard == -1 ? Targets.FirstOrDefault(d => d.Count > 0) : null;
			if (t != null)
			{
				Data.ggd.basecard = t[0].Range;
				Data.ggd.AnyOnFoundation = 0;
				foreach (var d in Targets)
					d.State();
			}
			base.Score(s);
		}
	}
}
