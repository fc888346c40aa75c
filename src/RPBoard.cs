using System;
using System.Linq;
using Android.Views;
using Android.Widget;

namespace fenmevan
{
	// engine kp: klondike with a layout of ZIndex[0] rows by ZIndex[1] columns of overlapping cards above the tableau
	// (Data.RulesKP). Each layout column is dealt as a reserve pile of the standard Board that takes no cards:
	// only its uncovered card (the bottom row at first) is free and goes to the tableau or the foundations; with
	// ZIndex[2] == 1 the covered cards lie face down.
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
			Cover();
			Spread();
		}

		public override bool LoadState(byte[] array, bool isundo = false)
		{
			var result = base.LoadState(array, isundo);
			Cover();
			Spread();
			return result;
		}

		public override void OnLayoutChange(View.LayoutChangeEventArgs e)
		{
			base.OnLayoutChange(e);
			Spread();
		}

		// each layout column lays its covered cards a third of a card apart below the free card, which lies in front
		// (DeckUniversal.renum steps every card when AllCP == AllCA); the reserve row is made as tall as the column
		void Spread()
		{
			var g = Data.ggd;
			if (Reserves == null || g.ZIndex == null || g.ZIndex.Length < 2 || g.ZIndex[0] < 2)
				return;
			int rows = g.ZIndex[0], step = Cards._ch / 3;
			bool changed = false;
			for (int i = Math.Max(0, Reserves.Length - g.ZIndex[1]); i < Reserves.Length; i++)
			{
				var r = Reserves[i];
				changed |= r.AllSTt != step;
				r.SRC = 1 - (rows - 1) / 3.0;
				r.AllSTl = 0;
				r.AllSTt = step;
				r.AllCA = r.AllCP = rows;
			}
			if (changed)
				resize();
		}

		// each move of the standard board ends in chk() or Score()
		protected override void chk()
		{
			Cover();
			base.chk();
		}

		protected override void Score(int s)
		{
			Cover();
			base.Score(s);
		}

		// ZIndex[2] == 1 (KPRUNS1): only the uncovered card of each layout column lies face up; the one above it turns up
		// when it is gone. With 0 (KPRUNS) the whole layout lies face up.
		void Cover()
		{
			var g = Data.ggd;
			if (Reserves == null || g.ZIndex == null || g.ZIndex.Length < 3 || g.ZIndex[2] != 1)
				return;
			for (int i = Math.Max(0, Reserves.Length - g.ZIndex[1]); i < Reserves.Length; i++)
				for (int j = 0; j < Reserves[i].Count; j++)
					Reserves[i][j].Back = j > 0;
		}
	}
}
