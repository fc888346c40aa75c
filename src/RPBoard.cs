using System;
using System.Linq;
using Android.Widget;

namespace fenmevan
{
	// engine kp: klondike with a layout of ZIndex[0] rows by ZIndex[1] columns of overlapping cards above the tableau
	// (Data.RulesKP). Each layout column is dealt as a reserve pile of the standard Board that takes no cards:
	// only its uncovered card (the bottom row at first) is free and goes to the tableau or the foundations.
	// Reserves of the game itself (rdeal/rhold) stay in front of the layout columns.
	public class RPBoard : Board
	{
		GameDescriptor done;

		public RPBoard(RelativeLayout cnv) : base(cnv)
		{
			Apply();
			// Data.FromBytes makes Data.ggd anew; the Undo state follows it before the piles are made
			statechanged += (s, e) => { if (e.Type == BoardState.Undo) Apply(); };
		}

		void Apply()
		{
			var g = Data.ggd;
			if (g == done || g.ZIndex == null || g.ZIndex.Length < 2)
				return;
			done = g;
			int rows = g.ZIndex[0], cols = g.ZIndex[1];
			if (rows <= 0 || cols <= 0)
				return;
			int own = g.rdeal == null ? 0 : g.rdeal.Length;
			var rdeal = new int[own + cols];
			var rhold = new int[own + cols];
			for (int i = 0; i < own; i++)
			{
				rdeal[i] = g.rdeal[i];
				rhold[i] = g.rhold != null && i < g.rhold.Length ? g.rhold[i] : 200;
			}
			for (int i = own; i < own + cols; i++)
			{
				rdeal[i] = rows;
				rhold[i] = 0;
			}
			if (g.RSpec != null)
			{
				var rs = new Special[own + cols];
				for (int i = 0; i < own && i < g.RSpec.Length; i++)
					rs[i] = g.RSpec[i];
				g.RSpec = rs;
			}
			g.rdeal = rdeal;
			g.rhold = rhold;
			if (g.ropt == null)
				g.ropt = new int[] { 1, 0, 0 };
		}

		public override void newgame(bool regenerate = false)
		{
			Apply();
			base.newgame(regenerate);
		}
	}
}
