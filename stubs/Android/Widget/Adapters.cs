// Stand-in for the adapters of Android.Widget (Mono.Android): IAdapter, IListAdapter, ISpinnerAdapter, BaseAdapter, BaseAdapter<T>, ArrayAdapter<T>.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
	public partial interface IAdapter
	{
		int Count { get; }

		long GetItemId(int position);

		View GetView(int position, View convertView, ViewGroup parent);
	}

	public partial interface IListAdapter : IAdapter
	{
	}

	public partial interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int position, View convertView, ViewGroup parent);
	}

	public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		internal event Action DataSetChanged;

		public BaseAdapter()
		{
		}

		public abstract int Count { get; }

		public abstract long GetItemId(int position);

		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent)
		{
			return GetView(position, convertView, parent);
		}

		public virtual void NotifyDataSetChanged()
		{
			DataSetChanged?.Invoke();
		}
	}

	public abstract partial class BaseAdapter<T> : BaseAdapter
	{
		public BaseAdapter()
		{
		}

		public abstract T this[int position] { get; }
	}

	public partial class ArrayAdapter<T> : BaseAdapter
	{
		readonly Context context;
		readonly int resource;
		int dropDownResource;
		readonly List<T> objects;

		public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, textViewResourceId, new List<T>(objects))
		{
		}

		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
		{
			this.context = context;
			resource = textViewResourceId;
			dropDownResource = textViewResourceId;
			this.objects = objects as List<T> ?? new List<T>(objects);
		}

		public Context Context => context;

		public override int Count => objects.Count;

		public override long GetItemId(int position)
		{
			return position;
		}

		public virtual void SetDropDownViewResource(int resource)
		{
			dropDownResource = resource;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			return MakeTextRow(position, convertView, false);
		}

		public override View GetDropDownView(int position, View convertView, ViewGroup parent)
		{
			return MakeTextRow(position, convertView, true);
		}

		View MakeTextRow(int position, View convertView, bool dropDown)
		{
			var tv = convertView as TextView ?? new TextView(context);
			int pad = WidgetUtil.Dp(dropDown ? 16 : 8);
			tv.SetPadding(pad, WidgetUtil.Dp(dropDown ? 12 : 4), pad, WidgetUtil.Dp(dropDown ? 12 : 4));
			tv.SetTextSize(Android.Util.ComplexUnitType.Sp, dropDown ? 16 : 14);
			object item = objects[position];
			tv.Text = item?.ToString() ?? "";
			return tv;
		}
	}
}
