using System;
using System.Linq;
using Android.Widget;

namespace fenmevan
{
	// engine ci (Circuitaire and its kin): a klondike board (Board) described by Data.RulesCi; with TdF the whole
	// tableau is one pile (TEMPLATECI counts one pile then), into which the tableau deal of every column goes
	public class CiBoard : Board
	{
		public CiBoard(RelativeLayout cnv) : base(cnv)
		{
			Apply();
			// Data.FromBytes makes Data.ggd anew; the Undo state follows it before the piles are made
			statechanged += (s, e) => { if (e.Type == BoardState.Undo) Apply(); };
		}

		static void Apply()
		{
			var g = Data.ggd;
			if (g.TdF == 0 || g.deal == null)
				return;
			g.TdF = 0;
			int n = Math.Min(g.ca, g.deal.Length);
			int sum = 0, open = 0;
			bool plain = g.open != null;
			for (int i = 0; i < n; i++)
			{
				if (g.all != null && i < g.all.Length && (g.all[i] <= 0 || g.all[i] >= 1000))
					continue;
				sum += g.deal[i];
				if (plain && i < g.open.Length && g.open[i] >= 0 && g.open[i] < 100)
					open += Math.Min(g.open[i], g.deal[i]);
				else
					plain = false;
			}
			g.ca = 1;
			g.deal = new int[] { sum };
			g.all = new int[] { 200 };
			g.open = new int[] { plain ? Math.Max(open, 1) : sum };
			if (g.NoBuild != null) g.NoBuild = new int[] { 0 };
			if (g.Spec != null) g.Spec = new Special[] { g.Spec[0] };
			if (g.tableausequence != null) g.tableausequence = new SequenceChk[] { g.tableausequence[0] };
			if (g.TableauBuild != null) g.TableauBuild = new Ranges[] { g.TableauBuild[0] };
			if (g.TableauBase != null) g.TableauBase = new int[] { g.TableauBase[0] };
		}

		public override void newgame(bool regenerate = false)
		{
			Apply();
			base.newgame(regenerate);
		}
	}
}
