// Stand-in for Android.Content.Res.Resources: reads the app's resources from the build output
// (Resources/R.txt for the ids, Resources/values*/*.xml for the strings, Resources/layout and drawable files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
	public partial class Resources : Java.Lang.Object
	{
		internal static readonly Resources Instance = new Resources();

		private readonly object gate = new object();
		private readonly DisplayMetrics metrics = new DisplayMetrics();
		private Dictionary<int, (string Type, string Name)> byId;
		private Dictionary<(string, string), int> byName;
		private Dictionary<(string, string), int> byNameIgnoreCase;
		private Dictionary<string, Dictionary<string, object>> values;
		private Java.Util.Locale locale;

		internal Resources()
		{
			Assets = new AssetManager();
		}

		/// <summary>Folder that holds Resources/ and Assets/ (the build output).</summary>
		internal static string BaseDirectory => AppContext.BaseDirectory;

		internal static string ResourcesDirectory => Path.Combine(BaseDirectory, "Resources");

		internal AssetManager Assets { get; }

		public DisplayMetrics DisplayMetrics => metrics.LoadFromScreen();

		public Configuration Configuration => new Configuration { Locale = locale ?? Java.Util.Locale.Default };

		public void UpdateConfiguration(Configuration config, DisplayMetrics metrics)
		{
			if (config?.Locale != null)
			{
				locale = config.Locale;
			}
		}

		public partial class Theme : Java.Lang.Object
		{
		}

		public partial class NotFoundException : Exception
		{
			public NotFoundException(string message) : base(message)
			{
			}
		}

		public string GetString(int id)
		{
			(string type, string name) = Entry(id);
			if (type == "string" && Lookup(name) is string s)
			{
				return s;
			}
			throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
		}

		public int GetIdentifier(string name, string defType, string defPackage)
		{
			if (string.IsNullOrEmpty(name))
			{
				return 0;
			}
			int colon = name.IndexOf(':');
			if (colon >= 0)
			{
				name = name.Substring(colon + 1);
			}
			int slash = name.IndexOf('/');
			if (slash >= 0)
			{
				defType = name.Substring(0, slash);
				name = name.Substring(slash + 1);
			}
			return GetId(defType, name);
		}

		public Drawable GetDrawable(int id)
		{
			return GetDrawable(id, null);
		}

		public Drawable GetDrawable(int id, Theme theme)
		{
			(string type, string name) = Entry(id);
			if (type != "drawable" && type != "mipmap")
			{
				throw new NotFoundException("Drawable resource ID #0x" + id.ToString("x"));
			}
			return new BitmapDrawable(this, Android.Graphics.Bitmap.FromFile("@" + type + "/" + name, GetDrawableFile(id), null));
		}

		/// <summary>The resource id of type/name (e.g. "layout", "Main"); exact name first, then ignoring case; 0 if none.</summary>
		internal int GetId(string type, string name)
		{
			Load();
			if (type == null || name == null)
			{
				return 0;
			}
			foreach (string n in name.Contains('.') ? new[] { name, name.Replace('.', '_') } : new[] { name })
			{
				if (byName.TryGetValue((type, n), out int id) || byNameIgnoreCase.TryGetValue((type.ToLowerInvariant(), n.ToLowerInvariant()), out id))
				{
					return id;
				}
			}
			return 0;
		}

		/// <summary>The entry name of a resource id (e.g. "mainfl"), or null.</summary>
		internal string GetName(int id)
		{
			Load();
			return byId.TryGetValue(id, out var e) ? e.Name : null;
		}

		/// <summary>The type of a resource id (e.g. "id", "layout"), or null.</summary>
		internal string GetTypeName(int id)
		{
			Load();
			return byId.TryGetValue(id, out var e) ? e.Type : null;
		}

		/// <summary>Path of Resources/layout/&lt;name&gt;.xml in the build output for a layout id (null if there is none).</summary>
		internal string GetLayoutFile(int id)
		{
			(string type, string name) = Entry(id);
			return type == "layout" ? FindFile("layout", name) : null;
		}

		/// <summary>Path of the drawable file (png, jpg, xml...) for a drawable id, or null.</summary>
		internal string GetDrawableFile(int id)
		{
			(string type, string name) = Entry(id);
			return name == null ? null : FindFile(type, name);
		}

		private (string Type, string Name) Entry(int id)
		{
			Load();
			return byId.TryGetValue(id, out var e) ? e : (null, null);
		}

		private static string FindFile(string type, string name)
		{
			string dir = ResourcesDirectory;
			if (!Directory.Exists(dir))
			{
				return null;
			}
			foreach (string sub in Directory.GetDirectories(dir).OrderBy(d => d.Length))
			{
				string dn = Path.GetFileName(sub);
				if (!dn.Equals(type, StringComparison.OrdinalIgnoreCase) && !dn.StartsWith(type + "-", StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				foreach (string f in Directory.GetFiles(sub))
				{
					string fn = Path.GetFileName(f);
					int dot = fn.IndexOf('.');
					string stem = dot >= 0 ? fn.Substring(0, dot) : fn;
					if (stem.Equals(name, StringComparison.OrdinalIgnoreCase))
					{
						return f;
					}
				}
			}
			return null;
		}

		private object Lookup(string name)
		{
			Load();
			string lang = (locale ?? Java.Util.Locale.Default)?.Language;
			if (!string.IsNullOrEmpty(lang) && values.TryGetValue(lang, out var local) && local.TryGetValue(name, out object v))
			{
				return v;
			}
			return values.TryGetValue("", out var def) && def.TryGetValue(name, out v) ? v : null;
		}

		private void Load()
		{
			lock (gate)
			{
				if (byId != null)
				{
					return;
				}
				var ids = new Dictionary<int, (string, string)>();
				var names = new Dictionary<(string, string), int>();
				var lower = new Dictionary<(string, string), int>();
				void Add(string type, string name, int id)
				{
					ids[id] = (type, name);
					names[(type, name)] = id;
					lower.TryAdd((type.ToLowerInvariant(), name.ToLowerInvariant()), id);
				}
				string rtxt = Path.Combine(ResourcesDirectory, "R.txt");
				if (File.Exists(rtxt))
				{
					foreach (string line in File.ReadAllLines(rtxt))
					{
						string[] p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
						if (p.Length == 4 && p[0] == "int" && p[3].StartsWith("0x", StringComparison.OrdinalIgnoreCase))
						{
							Add(p[1], p[2], Convert.ToInt32(p[3].Substring(2), 16));
						}
					}
				}
				else
				{
					LoadFromDesigner(Add);
				}
				values = LoadValues();
				byName = names;
				byNameIgnoreCase = lower;
				byId = ids;
			}
		}

		private static void LoadFromDesigner(Action<string, string, int> add)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type r;
				try
				{
					r = asm.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null && t.Namespace != "Android" && t.GetNestedTypes().Any(n => n.Name == "Layout" || n.Name == "String"));
				}
				catch (System.Reflection.ReflectionTypeLoadException)
				{
					continue;
				}
				if (r == null)
				{
					continue;
				}
				foreach (Type n in r.GetNestedTypes())
				{
					string type = n.Name.ToLowerInvariant();
					foreach (var f in n.GetFields())
					{
						if (f.IsLiteral && f.FieldType == typeof(int))
						{
							add(type, f.Name, (int)f.GetRawConstantValue());
						}
					}
				}
				return;
			}
		}

		private static Dictionary<string, Dictionary<string, object>> LoadValues()
		{
			var all = new Dictionary<string, Dictionary<string, object>>();
			string dir = ResourcesDirectory;
			if (!Directory.Exists(dir))
			{
				return all;
			}
			foreach (string sub in Directory.GetDirectories(dir))
			{
				string dn = Path.GetFileName(sub);
				if (!dn.StartsWith("values", StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				string qual = dn.Length > 7 ? dn.Substring(7).Split('-')[0].ToLowerInvariant() : "";
				if (!all.TryGetValue(qual, out var map))
				{
					all[qual] = map = new Dictionary<string, object>();
				}
				foreach (string f in Directory.GetFiles(sub, "*.xml"))
				{
					XElement root = XDocument.Load(f, LoadOptions.PreserveWhitespace).Root;
					if (root == null)
					{
						continue;
					}
					foreach (XElement e in root.Elements())
					{
						string name = (string)e.Attribute("name");
						if (name == null)
						{
							continue;
						}
						switch (e.Name.LocalName)
						{
							case "string":
								map[name] = Decode(e.Value);
								break;
							case "string-array":
							case "array":
								map[name] = e.Elements("item").Select(i => Decode(i.Value)).ToArray();
								break;
						}
					}
				}
			}
			return all;
		}

		/// <summary>Decodes a string value as aapt does: quotes keep whitespace, otherwise runs of whitespace become one space; \n \t \' \" \\ \uXXXX escapes.</summary>
		internal static string Decode(string raw)
		{
			StringBuilder sb = new StringBuilder();
			bool quoted = false;
			bool space = false;
			for (int i = 0; i < raw.Length; i++)
			{
				char c = raw[i];
				if (c == '\\' && i + 1 < raw.Length)
				{
					if (space)
					{
						sb.Append(' ');
						space = false;
					}
					char n = raw[++i];
					switch (n)
					{
						case 'n':
							sb.Append('\n');
							break;
						case 't':
							sb.Append('\t');
							break;
						case 'u':
							if (i + 4 < raw.Length && int.TryParse(raw.Substring(i + 1, 4), System.Globalization.NumberStyles.HexNumber, null, out int code))
							{
								sb.Append((char)code);
								i += 4;
							}
							else
							{
								sb.Append('u');
							}
							break;
						default:
							sb.Append(n);
							break;
					}
					continue;
				}
				if (c == '"')
				{
					quoted = !quoted;
					continue;
				}
				if (!quoted && char.IsWhiteSpace(c))
				{
					space = sb.Length > 0;
					continue;
				}
				if (space)
				{
					sb.Append(' ');
					space = false;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
