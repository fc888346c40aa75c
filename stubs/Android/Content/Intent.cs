// Stand-in for Android.Content.Intent, ComponentName, ActivityFlags, ClipData and DialogClickEventArgs.
// No other app exists here: ResolveActivity always answers null.
using System;
using System.Collections.Generic;

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000
	}

	public partial class Intent : Java.Lang.Object
	{
		public const string ActionSendto = "android.intent.action.SENDTO";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";

		private readonly Dictionary<string, string> extras = new Dictionary<string, string>();

		public Intent(string action)
		{
			Action = action;
		}

		public string Action { get; set; }

		public string Type { get; private set; }

		public Android.Net.Uri Data { get; private set; }

		public ActivityFlags Flags { get; private set; }

		public Intent SetType(string type)
		{
			Type = type;
			return this;
		}

		public Intent SetData(Android.Net.Uri data)
		{
			Data = data;
			return this;
		}

		public Intent PutExtra(string name, string value)
		{
			extras[name] = value;
			return this;
		}

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public ComponentName ResolveActivity(Android.Content.PM.PackageManager pm) => null;

		public override string ToString() => "Intent { act=" + Action + (Data != null ? " dat=" + Data : "") + (Type != null ? " typ=" + Type : "") + " }";
	}

	public sealed partial class ComponentName : Java.Lang.Object
	{
	}

	public partial class ClipData : Java.Lang.Object
	{
		private readonly List<Item> items = new List<Item>();

		private ClipData(string label, Item item)
		{
			Label = label;
			items.Add(item);
		}

		internal string Label { get; }

		public static ClipData NewPlainText(string label, string text) => new ClipData(label, new Item(text));

		public Item GetItemAt(int index) => items[index];

		public partial class Item : Java.Lang.Object
		{
			public Item(string text)
			{
				Text = text;
			}

			public string Text { get; }
		}
	}

	public partial class DialogClickEventArgs : EventArgs
	{
		internal DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; }
	}
}
