// Stand-in for Context's storage (shared preferences and private files), kept in the data folder that StandIn.Storage names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace Android.Content
{
	public enum FileCreationMode
	{
		Private = 0,
	}

	public partial interface ISharedPreferences
	{
		IDictionary<string, object> All { get; }

		ISharedPreferencesEditor Edit();
	}

	public partial interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);

		bool Commit();

		void Apply();
	}

	public abstract partial class Context
	{
		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
		{
			return new SharedPreferences(Path.Combine(StandIn.Storage.DataFolder, "shared_prefs", name + ".xml"));
		}

		public virtual Stream OpenFileInput(string name)
		{
			return File.OpenRead(FilePath(name));
		}

		public virtual Stream OpenFileOutput(string name, FileCreationMode mode)
		{
			string path = FilePath(name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			return File.Create(path);
		}

		private static string FilePath(string name)
		{
			if (string.IsNullOrEmpty(name) || name.IndexOf('/') >= 0 || name.IndexOf('\\') >= 0)
			{
				throw new ArgumentException("File " + name + " contains a path separator");
			}
			return Path.Combine(StandIn.Storage.DataFolder, "files", name);
		}
	}

	/// <summary>Preferences in an XML file like Android's (a map of typed entries). Every read parses the file and every
	/// commit re-reads it, applies the edits and writes it back, so all instances of one name see the same values.</summary>
	internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		private static readonly object FileLock = new object();
		private readonly string path;

		internal SharedPreferences(string path)
		{
			this.path = path;
		}

		public IDictionary<string, object> All => Read();

		public ISharedPreferencesEditor Edit() => new Editor(this);

		private Dictionary<string, object> Read()
		{
			Dictionary<string, object> map = new Dictionary<string, object>();
			lock (FileLock)
			{
				if (!File.Exists(path))
				{
					return map;
				}
				XElement root;
				try
				{
					root = XElement.Load(path);
				}
				catch (System.Xml.XmlException)
				{
					return map;
				}
				foreach (XElement e in root.Elements())
				{
					string name = (string)e.Attribute("name");
					string value = (string)e.Attribute("value");
					if (name == null)
					{
						continue;
					}
					switch (e.Name.LocalName)
					{
						case "string":
							map[name] = e.Value;
							break;
						case "int":
							int i;
							if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
							{
								map[name] = i;
							}
							break;
					}
				}
			}
			return map;
		}

		private void Write(Dictionary<string, object> map)
		{
			XElement root = new XElement("map");
			foreach (KeyValuePair<string, object> e in map)
			{
				if (e.Value is int i)
				{
					root.Add(new XElement("int", new XAttribute("name", e.Key), new XAttribute("value", i.ToString(CultureInfo.InvariantCulture))));
				}
				else
				{
					root.Add(new XElement("string", new XAttribute("name", e.Key), e.Value as string ?? ""));
				}
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string tmp = path + ".tmp";
			new XDocument(new XDeclaration("1.0", "utf-8", "yes"), root).Save(tmp);
			File.Move(tmp, path, true);
		}

		private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			private readonly SharedPreferences prefs;
			private readonly List<Action<Dictionary<string, object>>> edits = new List<Action<Dictionary<string, object>>>();

			internal Editor(SharedPreferences prefs)
			{
				this.prefs = prefs;
			}

			public ISharedPreferencesEditor PutString(string key, string value)
			{
				edits.Add(m =>
				{
					if (value == null)
					{
						m.Remove(key);
					}
					else
					{
						m[key] = value;
					}
				});
				return this;
			}

			public bool Commit()
			{
				try
				{
					lock (FileLock)
					{
						Dictionary<string, object> map = prefs.Read();
						foreach (Action<Dictionary<string, object>> a in edits)
						{
							a(map);
						}
						edits.Clear();
						prefs.Write(map);
					}
					return true;
				}
				catch (IOException)
				{
					return false;
				}
				catch (UnauthorizedAccessException)
				{
					return false;
				}
			}

			public void Apply()
			{
				Commit();
			}
		}
	}
}

namespace StandIn
{
	/// <summary>Where the app's preferences and private files live: the folder in FENMEVAN_DATA, else ./data.</summary>
	public static class Storage
	{
		private static string folder;

		public static string DataFolder
		{
			get
			{
				if (folder != null)
				{
					return folder;
				}
				string env = System.Environment.GetEnvironmentVariable("FENMEVAN_DATA");
				return System.IO.Path.GetFullPath(string.IsNullOrEmpty(env) ? "data" : env);
			}
			set
			{
				folder = string.IsNullOrEmpty(value) ? null : System.IO.Path.GetFullPath(value);
			}
		}
	}
}
