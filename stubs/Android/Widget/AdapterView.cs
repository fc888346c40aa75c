// Stand-in for Android.Widget.AdapterView (Mono.Android): a view group whose children come from an adapter; item click and selection events.
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
	public abstract partial class AdapterView : ViewGroup
	{
		internal const int InvalidPosition = -1;

		protected AdapterView(Context context) : base(context)
		{
		}

		public event EventHandler<ItemClickEventArgs> ItemClick;

		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		internal abstract IAdapter RawAdapter { get; }

		internal int Count => RawAdapter?.Count ?? 0;

		internal bool HasItemLongClick => ItemLongClick != null;

		internal bool PerformItemClick(View view, int position, long id)
		{
			if (ItemClick == null)
				return false;
			ItemClick(this, new ItemClickEventArgs(this, view, position, id));
			return true;
		}

		internal bool PerformItemLongClick(View view, int position, long id)
		{
			if (ItemLongClick == null)
				return false;
			var e = new ItemLongClickEventArgs(true, this, view, position, id);
			ItemLongClick(this, e);
			return e.Handled;
		}

		internal void RaiseItemSelected(View view, int position, long id)
		{
			if (position >= 0)
				ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, view, position, id));
		}

		public partial class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }

			public View View { get; }

			public int Position { get; }

			public long Id { get; }
		}

		public partial class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id)
			{
				Handled = handled;
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public bool Handled { get; set; }

			public AdapterView Parent { get; }

			public View View { get; }

			public int Position { get; }

			public long Id { get; }
		}

		public partial class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }

			public View View { get; }

			public int Position { get; }

			public long Id { get; }
		}
	}

	public abstract partial class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		protected AdapterView(Context context) : base(context)
		{
		}

		public abstract T Adapter { get; set; }

		internal override IAdapter RawAdapter => Adapter;
	}
}
