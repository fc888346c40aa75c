// Stand-in for the outside Combinatorial library, which no package registry serves: a small working replacement.
using System;
using System.Collections;

namespace Combinatorial
{
	// Enumerates the k-element subsets of a list in lexicographic order of positions; Current is an object[] of the chosen items.
	public partial class Combinations : IEnumerator
	{
		readonly IList items;
		readonly int k;
		int[] idx;
		bool done;

		public Combinations(IList items, int k)
		{
			this.items = items ?? new object[0];
			this.k = k;
			Reset();
		}

		public object Current
		{
			get
			{
				if (idx == null || done)
					throw new InvalidOperationException();
				object[] a = new object[k];
				for (int i = 0; i < k; i++)
					a[i] = items[idx[i]];
				return a;
			}
		}

		public bool MoveNext()
		{
			if (done)
				return false;
			int n = items.Count;
			if (idx == null)
			{
				if (k < 0 || k > n)
				{
					done = true;
					return false;
				}
				idx = new int[k];
				for (int i = 0; i < k; i++)
					idx[i] = i;
				return true;
			}
			int p = k - 1;
			while (p >= 0 && idx[p] == n - k + p)
				p--;
			if (p < 0)
			{
				done = true;
				return false;
			}
			idx[p]++;
			for (int i = p + 1; i < k; i++)
				idx[i] = idx[i - 1] + 1;
			return true;
		}

		public void Reset()
		{
			idx = null;
			done = false;
		}
	}
}
