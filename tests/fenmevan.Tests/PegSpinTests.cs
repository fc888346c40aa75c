using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Views;
using Android.Widget;
using StandIn;
using Xunit;

namespace fenmevan.Tests
{
	// The peg boards (LongPeg, FlipPeg), Circle and Spin, played by taps on the screen.
	public class PegSpinTests
	{
		readonly List<BoardEventArgs> events = new List<BoardEventArgs>();

		bool Won => events.Any(e => e.Type == BoardState.Win);
		bool Lost => events.Any(e => e.Type == BoardState.None && e.Msg == mUtils.Res.ByName("YOULOST"));

		// App.StartBoard, with the states the board raises recorded; the game timer's first tick put off, so Data.time
		// (which seeds the Circle redeal) stays 0 whatever the machine's speed
		CGameEngine Start(Games game)
		{
			var b = App.StartBoard(game);
			App.Activity.GameTimer.Interval = int.MaxValue;
			b.statechanged += (s, e) => events.Add(e);
			return b;
		}

		// a new game of the same board with the setting it deals from (the level, or the seed "rpos") at n
		void Deal(string key, int n)
		{
			mUtils.mSettings.SaveInt(key, n);
			Data.board.newgame(true);
			Host.Settle();
			events.Clear();
		}

		static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);

		// the state a move changes survives a save and load, and undo takes back the move played after the load
		static void SaveLoadAndUndo(Func<string> state, Action move)
		{
			string before = state();
			var ms = new MemoryStream();
			Assert.True(Data.board.SaveStateToStream(ms, false));
			move();
			string after = state();
			Assert.NotEqual(before, after);
			Assert.True(Data.board.LoadState(ms.ToArray()));
			Host.Settle();
			Assert.Equal(before, state());
			move();
			Assert.Equal(after, state());
			App.Tap("@");
			Assert.Equal(before, state());
		}

		// ---- peg boards

		static View[,] Cells => App.Pile<View[,]>("cells");

		static int F(View v, string name) => (int)Field(v, name);

		// a row a line: '-' no hole, '.' a hole, '*' an empty target; a peg: LongPeg its kind ('A'.. on a target),
		// FlipPeg 'o' or 'x' for the side it shows
		static string Pos()
		{
			var cells = Cells;
			return string.Join("/", Enumerable.Range(0, cells.GetLength(0)).Select(r => string.Concat(Enumerable.Range(0, cells.GetLength(1)).Select(c =>
			{
				var v = cells[r, c];
				int bg = F(v, "bg"), tile = F(v, "tile");
				if (bg == -1) return '-';
				if (tile == 0) return bg == 1 ? '*' : '.';
				if (v is FlipPegCell) return tile / 10 == 0 ? 'o' : 'x';
				return (char)((bg == 1 ? 'A' - 1 : '0') + tile);
			}))));
		}

		// a position written as Pos writes it, loaded through the board's own saved-game format
		static void Load(params string[] rows)
		{
			var ms = new MemoryStream();
			Data.ToStream(ms);
			ms.Write(new byte[] { 0xD3, 0xD3, 0xD3, 0, (byte)rows.Length, (byte)rows[0].Length });
			foreach (char ch in string.Concat(rows))
				ms.Write(ch switch
				{
					'-' => new byte[] { 0, 0 }, '.' => new byte[] { 1, 0 }, '*' => new byte[] { 2, 0 },
					'o' => new byte[] { 1, 1 }, 'x' => new byte[] { 1, 11 },
					>= 'A' and <= 'E' => new byte[] { 2, (byte)(ch - 'A' + 1) }, _ => new byte[] { 1, (byte)(ch - '0') }
				});
			Assert.True(Data.board.LoadState(ms.ToArray()));
			Host.Settle();
			Assert.Equal(string.Join("/", rows), Pos());
		}

		static void Moves(params int[] rc)
		{
			for (int i = 0; i < rc.Length; i += 2)
				App.Tap(Cells[rc[i], rc[i + 1]]);
		}

		static bool Selected(int r, int c) => F(Cells[r, c], "selected") != 0;

		// every hole of the level is on screen in the board's layout, in rows one cell step apart
		static void LaidOut()
		{
			var cells = Cells;
			var work = Host.ScreenBounds(App.Activity.FindViewById<RelativeLayout>(Resource.Id.mainl));
			var a = Host.ScreenBounds(cells[0, 0]);
			int step = Host.ScreenBounds(cells[0, 1]).Left - a.Left;
			Assert.True(a.Width() > 0 && step >= a.Width());
			for (int r = 0; r < cells.GetLength(0); r++)
				for (int c = 0; c < cells.GetLength(1); c++)
				{
					var b = Host.ScreenBounds(cells[r, c]);
					Assert.True(b.Left >= work.Left && b.Top >= work.Top && b.Right <= work.Right && b.Bottom <= work.Bottom, $"{r},{c} {b} outside {work}");
					Assert.Equal((a.Left + c * step, a.Top + r * step), (b.Left, b.Top));
				}
		}

		[Fact]
		public void LongPegDealsItsLevelsInTurnAndPlaysQueenLastToTheWin()
		{
			var b = Start(Games.LONGPEG);
			LaidOut();
			Assert.Equal("--111--/--111--/1111111/111*111/1111111/--111--/--111--", Pos());
			b.newgame(false);
			Host.Settle();
			Assert.Equal(".----/11---/111--/1111-/11111", Pos());

			Deal("longpeglevel", 3);
			Assert.Equal("1111/1111/1131/1111", Pos());
			Moves(0, 0);
			Assert.Equal(".111/1111/1131/1111", Pos());
			Moves(0, 1, 0, 0);
			Assert.False(Selected(0, 1));
			Assert.Equal(".111/1111/1131/1111", Pos());
			SaveLoadAndUndo(Pos, () => Moves(2, 2, 0, 0));
			Moves(2, 2, 0, 0, 1, 3, 1, 1, 3, 0, 1, 2, 0, 0, 3, 0, 0, 3, 0, 0, 0, 0, 2, 2, 3, 3, 1, 3, 1, 3, 1, 1, 3, 0, 3, 3);
			Assert.False(Won);
			Moves(3, 3, 0, 0);
			Assert.Equal("3.../..../..../....", Pos());
			Assert.True(Won);
			App.Tap("You won!");
			Assert.Equal("--111--/--111--/1111111/111*111/1111111/--111--/--111--", Pos());
		}

		[Fact]
		public void LongPegJumpsInTheLevelsDirectionsOverAsManyPegsAsItsShiftAndEndsOnTheTarget()
		{
			Start(Games.LONGPEG);
			// English: straight jumps over one peg; diagonal, over a hole, or over two pegs refused
			Load("--...--", "--...--", "..11...", "..1A...", "..1....", "--...--", "--...--");
			Moves(2, 2, 4, 4, 5, 2, 2, 0);
			Assert.True(Selected(2, 2));
			Assert.Equal("--...--/--...--/..11.../..1A.../..1..../--...--/--...--", Pos());
			Moves(2, 4);
			Assert.Equal("--...--/--...--/....1../..1A.../..1..../--...--/--...--", Pos());
			Assert.False(Lost);
			Moves(4, 2, 2, 2);
			Assert.Equal("--...--/--...--/..1.1../...A.../......./--...--/--...--", Pos());
			Assert.True(Lost);
			Assert.Contains(mUtils.Res.ByName("YOULOST"), App.Toast);
			// the last peg wins on the centre target only
			Load("--...--", "--...--", ".11....", "...*...", ".......", "--...--", "--...--");
			events.Clear();
			Moves(2, 1, 2, 3);
			Assert.True(Lost);
			Assert.False(Won);
			Load("--...--", "--...--", ".......", ".11*...", ".......", "--...--", "--...--");
			Moves(3, 1, 3, 3);
			Assert.Equal("--...--/--...--/......./...A.../......./--...--/--...--", Pos());
			Assert.True(Won);
			App.Tap("You won!");

			// Triangle: the six neighbours of a triangular grid, not the other diagonal
			Deal("longpeglevel", 1);
			Moves(2, 2, 0, 0);
			Assert.Equal("1----/1.---/11.--/1111-/11111", Pos());
			Moves(4, 0);
			Assert.False(Selected(4, 0));
			// Long jumps: over up to three pegs in a line, all of them taken
			Deal("longpeglevel", 2);
			Moves(2, 0, 2, 2, 2, 4, 2, 1);
			Assert.Equal("11111/11111/.1.../11111/11111", Pos());
		}

		[Fact]
		public void FlipPegPlaysTheSquareToTheWin()
		{
			Start(Games.FLIPSIDE);
			LaidOut();
			Assert.Equal("oooo/x..o/xooo/oxxx", Pos());
			Moves(0, 0, 1, 1, 3, 1, 1, 2, 3, 1);
			Assert.False(Selected(0, 0) || Selected(3, 1));
			Assert.Equal("oooo/x..o/xooo/oxxx", Pos());
			SaveLoadAndUndo(Pos, () => Moves(3, 1, 1, 1));
			Moves(3, 1, 1, 1);
			Assert.Equal("oooo/xx.o/xxoo/o.xx", Pos());
			Moves(1, 0, 1, 2, 3, 0, 1, 0, 3, 3, 3, 1, 3, 2, 3, 0, 1, 2, 3, 2, 1, 0, 1, 2, 3, 1, 3, 3, 1, 2, 1, 0, 1, 1, 3, 1);
			Assert.False(Won);
			Moves(3, 2, 1, 2);
			Assert.True(Won);
			Assert.NotNull(Host.FindByText("You won!"));
		}

		[Fact]
		public void FlipPegTurnsTheJumpedPegsOverAndWinsWhenAllShowTheLevelsSide()
		{
			Start(Games.FLIPSIDE);
			// Long jumps (shift 2): the jumped pegs stay and turn over, the jumping peg keeps its side
			Deal("flippeglevel", 3);
			Assert.Equal("xxoxx/oooox/.oxo.", Pos());
			Moves(0, 0, 2, 0);
			Assert.Equal(".xoxx/xooox/xoxo.", Pos());
			Moves(2, 1, 2, 4);
			Assert.Equal(".xoxx/xooox/x.oxo", Pos());
			Assert.False(Won);
			// Square: any one side for all wins, however many pegs are left
			Deal("flippeglevel", 0);
			Load("xo..", "....", "....", "....");
			Moves(0, 0, 0, 2);
			Assert.Equal(".xx./..../..../....", Pos());
			Assert.True(Won);
			App.Tap("You won!");
			// Diagonals: only side 0 wins
			Deal("flippeglevel", 1);
			Load("xo..", "....", "....", "....");
			Moves(0, 0, 0, 2);
			Assert.False(Won);
			Load("ox..", "....", "....", "....");
			Moves(0, 0, 0, 2);
			Assert.Equal(".oo./..../..../....", Pos());
			Assert.True(Won);
		}

		// ---- Circle

		static List<Card>[] Piles => App.Pile<List<Card>[]>("piles");
		static List<Card> Stock => App.Pile<List<Card>>("stock");
		static List<Card> Centre => App.Pile<List<Card>>("centre");

		static string Cs(IEnumerable<Card> l) => string.Join(",", l.Select(c => $"{c.Suit}.{c.Range}{(c.Back ? "b" : "")}"));
		static string Circle() => string.Join("/", Piles.Select(Cs)) + " | " + Cs(Stock) + " | " + Cs(Centre);

		static bool Fits(Card c)
		{
			int d = Math.Abs(c.Range - Centre.Last().Range);
			return d == 1 || d == 12;
		}

		// a top card one rank from the centre's onto it, else the stock's next card; false when neither is left
		bool PlayOne()
		{
			var top = Piles.Where(p => p.Count > 0).Select(p => p.Last()).FirstOrDefault(Fits);
			if (top == null && Stock.Count == 0 || Won)
				return false;
			int n = Centre.Count;
			App.Tap(top ?? Stock.Last());
			Assert.Equal(n + 1, Centre.Count);
			return true;
		}

		[Fact]
		public void CircleDealsThirteenPilesRoundTheCentreRedealsOnceAndLosesWhenStuck()
		{
			Start(Games.CIRCLESOL);
			Deal("rpos", 5);
			Assert.Equal(13, Piles.Length);
			Assert.All(Piles, p => Assert.Equal("bbf", string.Concat(p.Select(c => c.Back ? "b" : "f"))));
			Assert.Equal(12, Stock.Count);
			Assert.All(Stock, c => Assert.True(c.Back));
			Assert.False(Assert.Single(Centre).Back);
			Assert.Equal(52, Piles.SelectMany(p => p).Concat(Stock).Concat(Centre).Select(c => c.Suit * 16 + c.Range).Distinct().Count());
			var work = Host.ScreenBounds(App.Activity.FindViewById<RelativeLayout>(Resource.Id.mainl));
			var rad = Piles.Select(p => Host.ScreenBounds(p.Last())).Select(r => Math.Sqrt(Math.Pow(r.CenterX() - work.CenterX(), 2) + Math.Pow(r.CenterY() - work.CenterY(), 2))).ToList();
			Assert.True(rad.Max() - rad.Min() < 4 && rad.Min() > 0, string.Join(",", rad));

			string before = Circle();
			App.Tap(Piles.Select(p => p.Last()).First(c => !Fits(c)));
			Assert.Equal(before, Circle());
			SaveLoadAndUndo(Circle, () => PlayOne());

			while (PlayOne())
				;
			Assert.False(Won || Lost);
			var user = (View)Field(App.Activity, "user");
			Assert.Equal(ViewStates.Visible, user.Visibility);
			int left = Piles.Sum(p => p.Count);
			App.Tap(user);
			Assert.Equal(1, Data.User4);
			Assert.Equal(ViewStates.Gone, user.Visibility);
			Assert.Equal(Enumerable.Range(0, 13).Select(i => left / 13 + (i < left % 13 ? 1 : 0)), Piles.Select(p => p.Count));
			while (PlayOne())
				;
			Assert.True(Lost);
			Assert.False(Won);
			Assert.Contains(mUtils.Res.ByName("YOULOST"), App.Toast);
		}

		// ---- Spin

		static DeckSpin[] Spinners => App.Pile<DeckSpin[]>("deck");
		static string Spin() => string.Join("/", Spinners.Select(d => Cs(d)));

		[Fact]
		public void SpinTurnsASpinnerAndSwapsTwo()
		{
			Start(Games.SPIN);
			var d = Spinners;
			Assert.Equal(d.Length * 4, d.SelectMany(s => s).Select(c => c.Suit * 16 + c.Range).Distinct().Count());
			Assert.All(d.SelectMany(s => s), c => Assert.False(c.Back));
			var a = Host.ScreenBounds(d[0].sp);
			Assert.All(d, s => Assert.Equal((a.Left + s.col * (a.Width() + 2), a.Top + s.row * (a.Height() + 2)), (Host.ScreenBounds(s.sp).Left, Host.ScreenBounds(s.sp).Top)));

			var was = d[4].Select(c => c.Suit * 16 + c.Range).ToArray();
			App.Tap(d[4].rt);
			Assert.Equal(new[] { was[3], was[0], was[1], was[2] }, d[4].Select(c => c.Suit * 16 + c.Range));
			string s0 = Cs(d[0]), s8 = Cs(d[8]);
			App.Tap(d[0][1]);
			App.Tap(d[8][1]);
			Assert.Equal((s8, s0), (Cs(d[0]), Cs(d[8])));
			Assert.False(Won);
			SaveLoadAndUndo(Spin, () => App.Tap(Spinners[2].rt));
		}

		[Fact]
		public void SpinRTurnsInsteadOfSwappingAndIsWonWhenEveryTouchingPairMatches()
		{
			Start(Games.SPINR);
			var d = Spinners;
			string s0 = Cs(d[0].Skip(3).Concat(d[0].Take(3))), s1 = Cs(d[1].Skip(3).Concat(d[1].Take(3)));
			App.Tap(d[0][1]);
			App.Tap(d[1][1]);
			Assert.Equal((s0, s1), (Cs(d[0]), Cs(d[1])));

			// the turns that solve it, found by search over the ranks on screen
			int cols = App.Pile<int>("cols");
			var t = new int[d.Length];
			int R(int i, int k) => d[i][(k - t[i] + 4) % 4].Range;
			bool go(int i)
			{
				if (i == d.Length)
					return true;
				for (t[i] = 0; t[i] < 4; t[i]++)
					if ((i % cols == 0 || R(i - 1, 2) == R(i, 0)) && (i < cols || R(i - cols, 3) == R(i, 1)) && go(i + 1))
						return true;
				return false;
			}
			Assert.True(go(0));
			for (int i = 0; i < d.Length; i++)
				for (int k = 0; k < t[i]; k++)
				{
					Assert.False(Won);
					App.Tap(d[i].rt);
				}
			Assert.True(Won);
			Assert.NotNull(Host.FindByText("You won!"));
		}
	}
}
