using System;

namespace mUtils
{
	public static class mStr
	{
		// The text after `key` between the next `open` and the `close` that follows it, e.g.
		// "#name(Cross)" -> "Cross", or with "." and "(": "#description.Short(Long)" -> "Short".
		// "" when the key or the delimiters are missing, or when `close` comes before `open`.
		public static string Get(this string s, string key, string open = "(", string close = ")")
		{
			if (s == null || string.IsNullOrEmpty(key))
				return "";
			int k = s.IndexOf(key, StringComparison.Ordinal);
			if (k < 0)
				return "";
			k += key.Length;
			int b = s.IndexOf(open, k, StringComparison.Ordinal);
			if (b < 0)
				return "";
			int c = s.IndexOf(close, k, StringComparison.Ordinal);
			if (c >= 0 && c < b)
				return "";
			b += open.Length;
			int e = s.IndexOf(close, b, StringComparison.Ordinal);
			if (e < 0)
				return "";
			return s.Substring(b, e - b);
		}

		// The character code at position `index` of the value Get finds, or `def` when there is none
		// (callers pass '1' as the default colour and 0 for tiles).
		public static int GetInt(this string s, string key, string open = "(", string close = ")", int def = 0, int index = 0)
		{
			string v = Get(s, key, open, close);
			if (index < 0 || index >= v.Length)
				return def;
			return v[index];
		}

		// Long form for the statistics: "1:02:03" or "2:03".
		public static string IntToTimeStr(int seconds)
		{
			if (seconds < 0)
				seconds = 0;
			int h = seconds / 3600, m = seconds / 60 % 60, s = seconds % 60;
			return h > 0 ? string.Format("{0}:{1:00}:{2:00}", h, m, s) : string.Format("{0}:{1:00}", m, s);
		}

		// Short form for the status bar: minutes and seconds only, "62:03".
		public static string IntToTimeStr2(int seconds)
		{
			if (seconds < 0)
				seconds = 0;
			return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
		}
	}
}
