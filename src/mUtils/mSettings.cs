using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content;

namespace mUtils
{
	// App-wide typed settings. Numbers live in the shared preferences "mSettings" as text with their
	// type letter in front ('I' int, 'U' uint, 'D' double); byte entries are files named by their key.
	// A number loaded before it was ever saved keeps the default it was loaded with, so later readers see it.
	public static class mSettings
	{
		private const string PrefsName = "mSettings";

		private static Dictionary<string, string> values;

		private static ISharedPreferences Prefs
		{
			get
			{
				Context c = Android.App.Application.Context;
				return c == null ? null : c.GetSharedPreferences(PrefsName, FileCreationMode.Private);
			}
		}

		public static void Load()
		{
			Dictionary<string, string> v = new Dictionary<string, string>();
			ISharedPreferences p = Prefs;
			if (p != null)
			{
				foreach (KeyValuePair<string, object> e in p.All)
				{
					string s = e.Value as string;
					if (s != null && s.Length > 0)
						v[e.Key] = s;
				}
			}
			values = v;
		}

		public static void Save()
		{
			ISharedPreferences p = Prefs;
			if (p == null || values == null)
				return;
			ISharedPreferencesEditor ed = p.Edit();
			foreach (KeyValuePair<string, string> e in values)
				ed.PutString(e.Key, e.Value);
			ed.Commit();
		}

		private static string Get(string key)
		{
			if (values == null)
				Load();
			string s;
			return key != null && values.TryGetValue(key, out s) ? s : null;
		}

		private static void Set(string key, char type, string value)
		{
			if (values == null)
				Load();
			string s = type + value;
			values[key] = s;
			ISharedPreferences p = Prefs;
			if (p != null)
				p.Edit().PutString(key, s).Apply();
		}

		private static bool TryNumber(string key, out double d)
		{
			d = 0;
			string s = Get(key);
			return s != null && double.TryParse(s.Substring(1), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
		}

		public static char KeyType(string key)
		{
			string s = Get(key);
			return s != null ? s[0] : 'I';
		}

		public static int LoadInt(string key, int def)
		{
			double d;
			if (TryNumber(key, out d))
				return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, d));
			SaveInt(key, def);
			return def;
		}

		public static void SaveInt(string key, int value)
		{
			Set(key, 'I', value.ToString(CultureInfo.InvariantCulture));
		}

		public static uint LoadUInt(string key, uint def)
		{
			double d;
			if (TryNumber(key, out d))
				return (uint)Math.Max(0, Math.Min(uint.MaxValue, d));
			SaveUInt(key, def);
			return def;
		}

		public static void SaveUInt(string key, uint value)
		{
			Set(key, 'U', value.ToString(CultureInfo.InvariantCulture));
		}

		public static double LoadDouble(string key, double def)
		{
			double d;
			if (TryNumber(key, out d))
				return d;
			SaveDouble(key, def);
			return def;
		}

		public static void SaveDouble(string key, double value)
		{
			Set(key, 'D', value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static byte[] LoadBytes(string key)
		{
			try
			{
				return mFile.LoadBytes(key);
			}
			catch (Exception)
			{
				return new byte[0];
			}
		}

		public static void SaveBytes(string key, byte[] data)
		{
			mFile.SaveBytes(key, data ?? new byte[0]);
		}
	}
}
