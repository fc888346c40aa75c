// Stand-in for Android.App.AlertDialog and its Builder (Mono.Android): a floating dialog with a title, a message and buttons that a tap presses.
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public partial class AlertDialog : Dialog
	{
		internal string title;
		internal string message;
		internal string positiveText, negativeText;
		internal EventHandler<DialogClickEventArgs> positive, negative;

		internal AlertDialog(Context context) : base(context, 0)
		{
			canceledOnTouchOutside = true;
		}

		internal override bool Floating => true;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var ctx = Context;
			int pad = WidgetUtil.Dp(24);
			var panel = new LinearLayout(ctx);
			panel.Orientation = Orientation.Vertical;
			panel.SetBackgroundColor(Color.White);
			panel.SetPadding(pad, pad, pad, WidgetUtil.Dp(8));
			if (!string.IsNullOrEmpty(title))
			{
				var t = new TextView(ctx);
				t.SetTextSize(Android.Util.ComplexUnitType.Sp, 20);
				t.SetTextColor(Color.Black);
				t.Text = title;
				t.SetPadding(0, 0, 0, WidgetUtil.Dp(16));
				panel.AddView(t, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
			}
			if (!string.IsNullOrEmpty(message))
			{
				var m = new TextView(ctx);
				m.SetTextSize(Android.Util.ComplexUnitType.Sp, 16);
				m.SetTextColor(Color.DarkGray);
				m.Text = message;
				m.SetPadding(0, 0, 0, WidgetUtil.Dp(16));
				panel.AddView(m, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
			}
			var buttons = new LinearLayout(ctx);
			buttons.Orientation = Orientation.Horizontal;
			if (negativeText != null)
				buttons.AddView(MakeButton(negativeText, -2, negative));
			if (positiveText != null)
				buttons.AddView(MakeButton(positiveText, -1, positive));
			panel.AddView(buttons, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
			SetContentView(panel);
		}

		View MakeButton(string text, int which, EventHandler<DialogClickEventArgs> handler)
		{
			var b = new DialogButton(Context);
			b.Text = text;
			b.SetTextSize(Android.Util.ComplexUnitType.Sp, 14);
			b.SetTextColor(Color.Teal);
			int p = WidgetUtil.Dp(12);
			b.SetPadding(p, p, p, p);
			b.Click += (s, e) =>
			{
				handler?.Invoke(this, new DialogClickEventArgs(which));
				Dismiss();
			};
			return b;
		}

		public partial class Builder : Java.Lang.Object
		{
			readonly AlertDialog dialog;

			public Builder(Context context)
			{
				dialog = new AlertDialog(context);
			}

			public Builder SetTitle(string title)
			{
				dialog.title = title;
				return this;
			}

			public Builder SetMessage(string message)
			{
				dialog.message = message;
				return this;
			}

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.positiveText = text ?? "";
				dialog.positive = handler;
				return this;
			}

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.negativeText = text ?? "";
				dialog.negative = handler;
				return this;
			}

			public AlertDialog Show()
			{
				dialog.Show();
				return dialog;
			}
		}
	}

	internal partial class DialogButton : TextView
	{
		internal DialogButton(Context context) : base(context)
		{
			Clickable = true;
		}
	}
}
