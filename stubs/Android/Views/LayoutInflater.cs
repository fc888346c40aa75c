// Stand-in for Android.Views.LayoutInflater (Mono.Android): builds views from the layout XML files of Resources/layout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public partial class LayoutInflater : Java.Lang.Object
	{
		static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
		readonly Context context;

		internal LayoutInflater(Context context)
		{
			this.context = context;
		}

		public static LayoutInflater From(Context context)
		{
			return new LayoutInflater(context);
		}

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var res = context?.Resources ?? Resources.Instance;
			var path = res.GetLayoutFile(resource);
			if (path == null)
				throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x") + " is not a layout");
			var doc = XDocument.Load(path);
			var top = doc.Root;
			if (top.Name.LocalName == "merge")
			{
				if (root == null || !attachToRoot)
					throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				foreach (var e in top.Elements())
					AddChild(root, e, res);
				return root;
			}
			var attrs = new XmlAttrs(top, res);
			var view = Create(top, attrs, res);
			if (view is ViewGroup g)
				foreach (var e in top.Elements())
					AddChild(g, e, res);
			if (root != null)
			{
				var lp = LayoutParamsFor(root, attrs);
				if (attachToRoot)
				{
					root.AddView(view, lp);
					return root;
				}
				view.LayoutParameters = lp;
			}
			return view;
		}

		void AddChild(ViewGroup parent, XElement e, Resources res)
		{
			var attrs = new XmlAttrs(e, res);
			var view = Create(e, attrs, res);
			if (view is ViewGroup g)
				foreach (var c in e.Elements())
					AddChild(g, c, res);
			parent.AddView(view, LayoutParamsFor(parent, attrs));
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		static Type Resolve(string tag)
		{
			lock (types)
			{
				if (types.TryGetValue(tag, out var t))
					return t;
				var asm = typeof(View).Assembly;
				if (tag.Contains('.'))
				{
					t = asm.GetType(tag, false, true);
					if (t == null)
						foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
						{
							t = a.GetType(tag, false, true);
							if (t != null)
								break;
						}
				}
				else
				{
					t = asm.GetType("Android.Widget." + tag, false) ?? asm.GetType("Android.Views." + tag, false);
				}
				if (t != null && !typeof(View).IsAssignableFrom(t))
					t = null;
				types[tag] = t;
				return t;
			}
		}

		View Create(XElement e, XmlAttrs attrs, Resources res)
		{
			var tag = e.Name.LocalName;
			if (tag == "view")
				tag = (string)e.Attribute("class") ?? "View";
			var type = Resolve(tag) ?? throw new InvalidOperationException("Binary XML file: Error inflating class " + tag);
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			View v;
			var ctor2 = type.GetConstructor(flags, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
			if (ctor2 != null)
				v = (View)ctor2.Invoke(new object[] { context, attrs });
			else
			{
				var ctor1 = type.GetConstructor(flags, null, new[] { typeof(Context) }, null) ?? throw new InvalidOperationException("Binary XML file: Error inflating class " + tag);
				v = (View)ctor1.Invoke(new object[] { context });
			}
			Apply(v, attrs, res);
			return v;
		}

		static void Apply(View v, XmlAttrs a, Resources res)
		{
			var id = a.Id("id");
			if (id != 0)
				v.Id = id;
			var s = a.Get("visibility");
			if (s != null)
				v.Visibility = s == "gone" ? ViewStates.Gone : s == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			var pad = a.Dimension("padding", int.MinValue);
			int pl = v.PaddingLeft, pt = v.PaddingTop, pr = v.PaddingRight, pb = v.PaddingBottom;
			if (pad != int.MinValue)
				pl = pt = pr = pb = pad;
			pl = a.Dimension("paddingLeft", a.Dimension("paddingStart", pl));
			pt = a.Dimension("paddingTop", pt);
			pr = a.Dimension("paddingRight", a.Dimension("paddingEnd", pr));
			pb = a.Dimension("paddingBottom", pb);
			if (pl != v.PaddingLeft || pt != v.PaddingTop || pr != v.PaddingRight || pb != v.PaddingBottom)
				v.SetPadding(pl, pt, pr, pb);
			s = a.Get("minWidth");
			if (s != null)
				v.SetMinimumWidth(a.Dimension("minWidth", 0));
			s = a.Get("minHeight");
			if (s != null)
				v.SetMinimumHeight(a.Dimension("minHeight", 0));
			s = a.Get("background");
			if (s != null)
			{
				if (s.StartsWith("#"))
					v.SetBackgroundColor(new Color(XmlAttrs.ParseColor(s)));
				else if (s.StartsWith("@"))
				{
					var rid = a.Reference(s);
					if (rid != 0)
						v.SetBackgroundResource(rid);
				}
			}
			if (a.Get("enabled") == "false")
				v.Enabled = false;
			if (v is LinearLayout ll)
			{
				if (a.Get("orientation") == "vertical")
					ll.Orientation = Orientation.Vertical;
				var g = a.Gravity("gravity");
				if (g >= 0)
					ll.gravity = g;
			}
			else if (v is RelativeLayout rl)
			{
				var g = a.Gravity("gravity");
				if (g >= 0)
					rl.SetGravity((GravityFlags)g);
			}
			if (v is TextView tv)
			{
				var g = a.Gravity("gravity");
				if (g >= 0)
					tv.Gravity = (GravityFlags)g;
				s = a.Get("textSize");
				if (s != null)
					tv.SetTextSize(ComplexUnitType.Px, a.DimensionF("textSize", tv.TextSize));
				s = a.Get("textColor");
				if (s != null && s.StartsWith("#"))
					tv.SetTextColor(new Color(XmlAttrs.ParseColor(s)));
				s = a.Get("text");
				if (s != null)
					tv.Text = a.Text(s);
			}
		}

		static ViewGroup.LayoutParams LayoutParamsFor(ViewGroup parent, XmlAttrs a)
		{
			var lp = parent.GenerateLayoutParams(parent.GenerateDefaultLayoutParams());
			lp.Width = a.Size("layout_width", lp.Width);
			lp.Height = a.Size("layout_height", lp.Height);
			if (lp is ViewGroup.MarginLayoutParams m)
			{
				var all = a.Dimension("layout_margin", 0);
				m.SetMargins(
					a.Dimension("layout_marginLeft", a.Dimension("layout_marginStart", all)),
					a.Dimension("layout_marginTop", all),
					a.Dimension("layout_marginRight", a.Dimension("layout_marginEnd", all)),
					a.Dimension("layout_marginBottom", all));
			}
			var g = a.Gravity("layout_gravity");
			switch (lp)
			{
				case LinearLayout.LayoutParams l:
					var w = a.Get("layout_weight");
					if (w != null)
						l.Weight = float.Parse(w, CultureInfo.InvariantCulture);
					if (g >= 0)
						l.gravity = g;
					break;
				case FrameLayout.LayoutParams f:
					if (g >= 0)
						f.gravity = g;
					break;
				case RelativeLayout.LayoutParams r:
					foreach (var (name, rule) in RelativeRules)
					{
						var v = a.Get(name);
						if (v == null)
							continue;
						if (v == "true")
							r.AddRule(rule);
						else if (v.StartsWith("@"))
							r.AddRule(rule, a.Reference(v));
					}
					break;
			}
			return lp;
		}

		static readonly (string, LayoutRules)[] RelativeRules =
		{
			("layout_toLeftOf", LayoutRules.LeftOf),
			("layout_toRightOf", LayoutRules.RightOf),
			("layout_above", LayoutRules.Above),
			("layout_below", LayoutRules.Below),
			("layout_alignLeft", LayoutRules.AlignLeft),
			("layout_alignTop", LayoutRules.AlignTop),
			("layout_alignRight", LayoutRules.AlignRight),
			("layout_alignBottom", LayoutRules.AlignBottom),
			("layout_alignParentLeft", LayoutRules.AlignParentLeft),
			("layout_alignParentStart", LayoutRules.AlignParentLeft),
			("layout_alignParentTop", LayoutRules.AlignParentTop),
			("layout_alignParentRight", LayoutRules.AlignParentRight),
			("layout_alignParentEnd", LayoutRules.AlignParentRight),
			("layout_alignParentBottom", LayoutRules.AlignParentBottom),
			("layout_centerInParent", LayoutRules.CenterInParent),
			("layout_centerHorizontal", LayoutRules.CenterHorizontal),
			("layout_centerVertical", LayoutRules.CenterVertical),
		};

		internal sealed class XmlAttrs : Java.Lang.Object, IAttributeSet
		{
			readonly XElement element;
			readonly Resources res;
			static readonly Dictionary<string, int> localIds = new Dictionary<string, int>();

			internal XmlAttrs(XElement element, Resources res)
			{
				this.element = element;
				this.res = res;
			}

			internal string Get(string name)
			{
				return (string)element.Attribute(AndroidNs + name);
			}

			internal int Reference(string value)
			{
				if (value == null || !value.StartsWith("@"))
					return 0;
				var body = value.Substring(1).TrimStart('+');
				var slash = body.IndexOf('/');
				if (slash < 0)
					return 0;
				var type = body.Substring(0, slash);
				var colon = type.IndexOf(':');
				if (colon >= 0)
					type = type.Substring(colon + 1);
				var name = body.Substring(slash + 1);
				var id = res.GetId(type, name);
				if (id == 0 && type == "id")
				{
					lock (localIds)
					{
						if (!localIds.TryGetValue(name, out id))
						{
							id = 0x7f0f0000 + localIds.Count + 1;
							localIds[name] = id;
						}
					}
				}
				return id;
			}

			internal int Id(string name)
			{
				return Reference(Get(name));
			}

			internal string Text(string value)
			{
				if (value.StartsWith("@string/") || value.StartsWith("@android:string/"))
				{
					var id = Reference(value);
					return id != 0 ? res.GetString(id) : value;
				}
				return value.StartsWith("\\@") ? value.Substring(1) : value;
			}

			internal int Size(string name, int fallback)
			{
				var s = Get(name);
				if (s == null)
					return fallback;
				if (s == "match_parent" || s == "fill_parent")
					return ViewGroup.LayoutParams.MatchParent;
				if (s == "wrap_content")
					return ViewGroup.LayoutParams.WrapContent;
				return Dimension(name, fallback);
			}

			internal int Dimension(string name, int fallback)
			{
				var f = DimensionF(name, float.NaN);
				return float.IsNaN(f) ? fallback : (int)(f >= 0 ? f + 0.5f : f - 0.5f);
			}

			internal float DimensionF(string name, float fallback)
			{
				var s = Get(name);
				if (s == null)
					return fallback;
				var density = StandIn.Screen.Density;
				string num = s, unit = "";
				foreach (var u in new[] { "dip", "dp", "sp", "px", "pt", "mm", "in" })
				{
					if (s.EndsWith(u))
					{
						num = s.Substring(0, s.Length - u.Length);
						unit = u;
						break;
					}
				}
				if (!float.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out var v))
					return fallback;
				switch (unit)
				{
					case "dip":
					case "dp":
					case "sp":
						return v * density;
					case "pt":
						return v * density * 160f / 72f;
					case "mm":
						return v * density * 160f / 25.4f;
					case "in":
						return v * density * 160f;
					default:
						return v;
				}
			}

			internal int Gravity(string name)
			{
				var s = Get(name);
				if (s == null)
					return -1;
				var g = 0;
				foreach (var part in s.Split('|'))
				{
					switch (part.Trim())
					{
						case "top": g |= 0x30; break;
						case "bottom": g |= 0x50; break;
						case "left": case "start": g |= 0x03; break;
						case "right": case "end": g |= 0x05; break;
						case "center_vertical": g |= 0x10; break;
						case "center_horizontal": g |= 0x01; break;
						case "center": g |= 0x11; break;
						case "fill_vertical": g |= 0x70; break;
						case "fill_horizontal": g |= 0x07; break;
						case "fill": g |= 0x77; break;
					}
				}
				return g;
			}

			internal static int ParseColor(string s)
			{
				var hex = s.TrimStart('#');
				if (hex.Length == 3 || hex.Length == 4)
				{
					var x = "";
					foreach (var ch in hex)
						x += new string(ch, 2);
					hex = x;
				}
				var v = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				if (hex.Length <= 6)
					v |= 0xff000000;
				return unchecked((int)v);
			}
		}
	}
}
