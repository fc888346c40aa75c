using System;
using System.Collections.Generic;

namespace fenmevan
{
	// finds an arithmetic expression (+ - * /, brackets, exact fractions) that uses every given number once
	// and gives one of the needed results
	public static class gsolver
	{
		static int[] need = new int[0];

		// the result of the last expression found
		public static int Current { get; private set; }

		public static void SetNeed(int[] values)
		{
			need = values ?? new int[0];
		}

		// the expression, or "" when there is none
		public static string solve(string[] ranks)
		{
			Current = 0;
			if (ranks == null || ranks.Length == 0 || need.Length == 0)
				return "";
			List<Term> terms = new List<Term>();
			foreach (string r in ranks)
			{
				long v;
				if (!long.TryParse(r, out v))
					return "";
				terms.Add(new Term(v, 1, r, true));
			}
			foreach (int n in need)
			{
				tried = new HashSet<string>();
				string s = Search(terms, n);
				if (s != null)
				{
					Current = n;
					return s;
				}
			}
			return "";
		}

		struct Term
		{
			public long num, den;
			public string text;
			public bool atom;

			public Term(long n, long d, string t, bool a)
			{
				if (d < 0) { n = -n; d = -d; }
				long g = Gcd(Math.Abs(n), d);
				if (g > 1) { n /= g; d /= g; }
				num = n;
				den = d;
				text = t;
				atom = a;
			}

			public string Wrapped { get { return atom ? text : "(" + text + ")"; } }
		}

		static long Gcd(long a, long b)
		{
			while (b != 0)
			{
				long t = a % b;
				a = b;
				b = t;
			}
			return a == 0 ? 1 : a;
		}

		static HashSet<string> tried;

		// the values left, in any order, as a key: a set of values once searched in vain is not searched again
		static string Key(List<Term> terms)
		{
			List<string> v = new List<string>();
			foreach (Term t in terms)
				v.Add(t.num + "/" + t.den);
			v.Sort(StringComparer.Ordinal);
			return string.Join(" ", v);
		}

		static string Search(List<Term> terms, int target)
		{
			if (terms.Count == 1)
				return terms[0].den == 1 && terms[0].num == target ? terms[0].text : null;
			if (!tried.Add(Key(terms)))
				return null;

			for (int i = 0; i < terms.Count; i++)
				for (int j = 0; j < terms.Count; j++)
				{
					if (i == j)
						continue;
					Term a = terms[i], b = terms[j];
					List<Term> rest = new List<Term>();
					for (int k = 0; k < terms.Count; k++)
						if (k != i && k != j)
							rest.Add(terms[k]);

					List<Term> next = new List<Term>();
					if (i < j)
					{
						next.Add(new Term(a.num * b.den + b.num * a.den, a.den * b.den, a.Wrapped + "+" + b.Wrapped, false));
						next.Add(new Term(a.num * b.num, a.den * b.den, a.Wrapped + "*" + b.Wrapped, false));
					}
					next.Add(new Term(a.num * b.den - b.num * a.den, a.den * b.den, a.Wrapped + "-" + b.Wrapped, false));
					if (b.num != 0)
						next.Add(new Term(a.num * b.den, a.den * b.num, a.Wrapped + "/" + b.Wrapped, false));

					foreach (Term t in next)
					{
						rest.Add(t);
						string s = Search(rest, target);
						if (s != null)
							return s;
						rest.RemoveAt(rest.Count - 1);
					}
				}
			return null;
		}
	}
}
