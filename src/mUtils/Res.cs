using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content.Res;

namespace mUtils
{
	public static class Res
	{
		public static Resources _c;
		public static string _n;
		public static Type _t;

		private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		private static Type idsOf;

		public static string ByName(string name)
		{
			if (string.IsNullOrEmpty(name))
				return "";
			string s = Get(Id(name));
			return s ?? name;
		}

		public static string ByName(int id)
		{
			return Get(id) ?? "";
		}

		private static string Get(int id)
		{
			if (_c == null || id == 0)
				return null;
			try
			{
				return _c.GetString(id);
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static int Id(string name)
		{
			int id;
			lock (ids)
			{
				if (idsOf != _t)
				{
					ids.Clear();
					idsOf = _t;
				}
				if (ids.TryGetValue(name, out id))
					return id;
			}
			if (_t != null)
			{
				FieldInfo f = _t.GetField(name.Replace('.', '_'), BindingFlags.Public | BindingFlags.Static);
				if (f != null && f.FieldType == typeof(int))
					id = (int)f.GetValue(null);
			}
			if (id == 0 && _c != null)
			{
				try
				{
					id = _c.GetIdentifier(name, "string", _n);
				}
				catch (Exception)
				{
					id = 0;
				}
			}
			lock (ids)
			{
				ids[name] = id;
			}
			return id;
		}
	}
}
