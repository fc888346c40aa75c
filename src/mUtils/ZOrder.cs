using System.Collections.Generic;

namespace mUtils
{
	// The drawing order of a group's children from a z value per child index: children without one
	// come first, then ascending z; equal z keeps the child order.
	internal class ZOrder
	{
		private readonly Dictionary<int, int> z = new Dictionary<int, int>();
		private int[] order = new int[0];

		public void Clear()
		{
			z.Clear();
			order = new int[0];
		}

		public void Add(int zindex, int child)
		{
			z[child] = zindex;
		}

		public void Sort()
		{
			order = new int[0];
		}

		public int Order(int childCount, int i)
		{
			if (order.Length != childCount)
			{
				List<int> l = new List<int>();
				for (int k = 0; k < childCount; k++)
					l.Add(k);
				int[] keys = new int[childCount];
				for (int k = 0; k < childCount; k++)
				{
					int v;
					keys[k] = z.TryGetValue(k, out v) ? v : int.MinValue;
				}
				l.Sort((a, b) => keys[a] != keys[b] ? keys[a].CompareTo(keys[b]) : a.CompareTo(b));
				order = l.ToArray();
			}
			return i >= 0 && i < order.Length ? order[i] : i;
		}
	}
}
