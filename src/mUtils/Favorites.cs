using System;
using System.Collections.Generic;
using fenmevan;

namespace mUtils
{
	// An ordered list of game ids (oldest first). With Limit > 0 it keeps only the Limit most recent.
	public class Favorites : List<int>
	{
		public int Limit { get; set; }

		public void AddGame(Games g)
		{
			Remove((int)g);
			Add((int)g);
			if (Limit > 0)
			{
				while (Count > Limit)
					RemoveAt(0);
			}
		}

		public void RemoveGame(Games g)
		{
			Remove((int)g);
		}

		public bool InList(Games g)
		{
			return Contains((int)g);
		}

		public void Load(string key)
		{
			Clear();
			byte[] b = mSettings.LoadBytes(key);
			for (int i = 0; i + 4 <= b.Length; i += 4)
			{
				int id = BitConverter.ToInt32(b, i);
				if (id >= 0 && id < (int)Games.last && !Contains(id))
					Add(id);
			}
		}

		public void Save(string key)
		{
			byte[] b = new byte[Count * 4];
			for (int i = 0; i < Count; i++)
				BitConverter.GetBytes(this[i]).CopyTo(b, i * 4);
			try
			{
				mSettings.SaveBytes(key, b);
			}
			catch (Exception)
			{
			}
		}
	}
}
