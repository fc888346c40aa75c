namespace mUtils
{
	public static class mBA
	{
		// Index of the first occurrence of `pattern` in `source`, or -1.
		public static int BOff(byte[] source, byte[] pattern)
		{
			if (source == null || pattern == null || pattern.Length == 0)
				return -1;
			for (int i = 0; i + pattern.Length <= source.Length; i++)
			{
				int j = 0;
				while (j < pattern.Length && source[i + j] == pattern[j])
					j++;
				if (j == pattern.Length)
					return i;
			}
			return -1;
		}
	}
}
