// Stand-in for what a person sees on the device: the host's text dump of the screen (dialogs on top first, then the activity, then the last toast).
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace StandIn
{
	public static partial class Host
	{
		/// <summary>The screen as text: the dialogs shown (topmost first), then the activity's view tree, one line a visible view
		/// (class, id name, screen bounds [l,t,r,b], what it drew: "texts" and &lt;bitmaps&gt;), then the last toast.</summary>
		public static string Dump()
		{
			var sb = new StringBuilder();
			var dialogs = new List<Dialog>(Dialog.Showing);
			dialogs.Reverse();
			foreach (var d in dialogs)
			{
				sb.Append("dialog ").Append(d.GetType().Name).Append('\n');
				var frame = (ViewGroup)d.DecorView;
				for (int i = 0; i < frame.ChildCount; i++)
					DumpView(sb, frame.GetChildAt(i), 1);
			}
			if (activity != null)
			{
				sb.Append("activity ").Append(activity.GetType().Name);
				if (activity.Destroyed)
					sb.Append(" (destroyed)");
				sb.Append('\n');
				if (!activity.Destroyed && activity.Window.DecorView is ViewGroup decor)
					for (int i = 0; i < decor.ChildCount; i++)
						DumpView(sb, decor.GetChildAt(i), 1);
			}
			var t = Toast.Last;
			sb.Append("toast: ").Append(t == null ? "-" : Quote(t.Text)).Append('\n');
			return sb.ToString();
		}

		/// <summary>The dialog on top (it receives the input), or null.</summary>
		public static Dialog TopDialog => Dialog.Top;

		/// <summary>A view's bounds in screen coordinates.</summary>
		public static Rect ScreenBounds(View v)
		{
			int l = (int)Math.Round(v.ScreenLeft), t = (int)Math.Round(v.ScreenTop);
			return new Rect(l, t, l + v.Width, t + v.Height);
		}

		/// <summary>The topmost visible view (in the top dialog if any, else in the activity) that drew the given text, or null.</summary>
		public static View FindByText(string text)
		{
			var d = Dialog.Top;
			View root = d != null ? d.DecorView : (activity != null && !activity.Destroyed ? activity.Window.DecorView : null);
			return FindByText(root, text);
		}

		static View FindByText(View v, string text)
		{
			if (v == null || v.Visibility != ViewStates.Visible)
				return null;
			if (v is ViewGroup g)
			{
				var order = g.DrawingOrder();
				for (int i = order.Count - 1; i >= 0; i--)
				{
					var f = FindByText(order[i], text);
					if (f != null)
						return f;
				}
			}
			var canvas = new Canvas(Math.Max(0, v.Width), Math.Max(0, v.Height));
			try
			{
				v.DrawSelfForDump(canvas);
			}
			catch (Exception)
			{
				return null;
			}
			return canvas.Texts.Contains(text) ? v : null;
		}

		static void DumpView(StringBuilder sb, View v, int depth)
		{
			if (v == null || v.Visibility != ViewStates.Visible)
				return;
			sb.Append(' ', depth * 2).Append(ClassName(v));
			string name = IdName(v.Id);
			if (name != null)
				sb.Append(" #").Append(name);
			int l = (int)Math.Round(v.ScreenLeft), t = (int)Math.Round(v.ScreenTop);
			sb.Append(" [").Append(l).Append(',').Append(t).Append(',').Append(l + v.Width).Append(',').Append(t + v.Height).Append(']');
			foreach (var item in Drawn(v))
				sb.Append(' ').Append(item);
			Extras(sb, v);
			sb.Append('\n');
			if (v is ViewGroup g)
				foreach (var c in g.DrawingOrder())
					DumpView(sb, c, depth + 1);
		}

		static string ClassName(View v)
		{
			string n = v.GetType().Name;
			int i = n.IndexOf('`');
			return i >= 0 ? n.Substring(0, i) : n;
		}

		static string IdName(int id)
		{
			if (id == -1 || id == 0)
				return null;
			string n = null;
			try
			{
				n = Resources.Instance.GetName(id);
			}
			catch (Exception)
			{
			}
			return n ?? ("id=" + id);
		}

		static IEnumerable<string> Drawn(View v)
		{
			var canvas = new Canvas(Math.Max(0, v.Width), Math.Max(0, v.Height));
			string error = null;
			try
			{
				v.DrawSelfForDump(canvas);
			}
			catch (Exception e)
			{
				error = "!draw:" + e.GetType().Name;
			}
			var items = new List<string>();
			foreach (var d in canvas.Drawn)
			{
				if (d.StartsWith("text:", StringComparison.Ordinal))
					items.Add(Quote(d.Substring(5)));
				else if (d.StartsWith("bitmap:", StringComparison.Ordinal))
					items.Add("<" + d.Substring(7) + ">");
				else
					items.Add(d);
			}
			if (error != null)
				items.Add(error);
			return items;
		}

		static void Extras(StringBuilder sb, View v)
		{
			if (!v.Enabled)
				sb.Append(" disabled");
			switch (v)
			{
				case ProgressBar p:
					sb.Append(" progress=").Append(p.Progress).Append('/').Append(p.Max);
					break;
				case AbsSpinner s:
					sb.Append(" selected=").Append(s.SelectedItemPosition).Append('/').Append(s.Count);
					break;
				case ListView lv:
					if (lv.ChildCount > 0)
						sb.Append(" rows=").Append(lv.FirstVisiblePosition).Append("..").Append(lv.LastVisiblePosition);
					sb.Append(" of ").Append(lv.Count);
					break;
			}
		}

		static string Quote(string s)
		{
			var sb = new StringBuilder("\"");
			foreach (char c in s ?? "")
			{
				switch (c)
				{
					case '"':
						sb.Append("\\\"");
						break;
					case '\\':
						sb.Append("\\\\");
						break;
					case '\n':
						sb.Append("\\n");
						break;
					case '\r':
						break;
					case '\t':
						sb.Append("\\t");
						break;
					default:
						sb.Append(c);
						break;
				}
			}
			return sb.Append('"').ToString();
		}
	}
}
