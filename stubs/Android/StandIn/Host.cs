// Stand-in for the Android system's side of an app (the host): starts the activity, drives its lifecycle, delivers input, runs the looper and the layout pass.
using System;
using System.IO;
using Android.App;
using Android.Views;
using Android.Widget;

namespace StandIn
{
	public static partial class Host
	{
		static Activity activity;

		/// <summary>The running activity (null before Start).</summary>
		public static Activity Activity => activity;

		/// <summary>True once the activity was destroyed (Quit, or the app finished itself).</summary>
		public static bool Finished { get; private set; }

		/// <summary>Milliseconds between the pointer events of a drag.</summary>
		public static int DragStepMs { get; set; } = 16;

		/// <summary>Starts TActivity as Android would: data folder, application context, OnCreate(null), OnResume,
		/// the first layout, OnWindowFocusChanged(true); then runs the looper until idle.</summary>
		public static TActivity Start<TActivity>() where TActivity : Activity, new()
		{
			Prepare();
			var a = new TActivity();
			Launch(a);
			return a;
		}

		static void Prepare()
		{
			Looper.Reset();
			Looper.BindToCurrentThread();
			Storage.DataFolder = Storage.DataFolder;
			Directory.CreateDirectory(Storage.DataFolder);
			Dialog.ForgetAll();
			Toast.Forget();
			Finished = false;
			_ = Application.Context;
		}

		static void Launch(Activity a)
		{
			activity = a;
			a.PerformCreate(null);
			a.PerformResume();
			Settle();
			if (!Finished)
			{
				a.PerformWindowFocusChanged(true);
				Settle();
			}
		}

		/// <summary>Runs the looper until idle and lays out every window, until both are settled.</summary>
		public static void Settle()
		{
			for (int i = 0; i < 64; i++)
			{
				Looper.RunUntilIdle();
				bool laid = LayoutAll();
				if (!laid && Looper.PendingForeground == 0)
					break;
			}
			if (activity != null && activity.IsFinishing && !activity.Destroyed)
				Quit();
		}

		static bool LayoutAll()
		{
			bool ran = false;
			if (activity != null && !activity.Destroyed)
				ran |= ViewTree.LayoutPass(activity.Window.DecorView, Screen.Width, Screen.Height);
			foreach (var d in Dialog.Showing)
				ran |= ViewTree.LayoutPass(d.DecorView, Screen.Width, Screen.Height);
			return ran;
		}

		static View InputRoot(float x, float y)
		{
			if (activity == null || activity.Destroyed)
				return null;
			var d = Dialog.Top;
			if (d == null)
				return activity.Window.DecorView;
			if (d.IsInsideContent(x, y))
				return d.DecorView;
			if (d.Floating && d.cancelable && d.canceledOnTouchOutside)
				d.Cancel();
			return null;
		}

		/// <summary>A finger down and up at screen point (x, y); then settles.</summary>
		public static void Tap(float x, float y)
		{
			var root = InputRoot(x, y);
			if (root != null)
			{
				ViewTree.Touch(root, MotionEventActions.Down, x, y);
				ViewTree.Touch(root, MotionEventActions.Up, x, y);
			}
			Settle();
		}

		/// <summary>A finger down at (x, y), held 600 ms of the virtual clock, then up; then settles.</summary>
		public static void LongTap(float x, float y)
		{
			var root = InputRoot(x, y);
			if (root != null)
			{
				ViewTree.Touch(root, MotionEventActions.Down, x, y);
				Looper.Advance(600);
				LayoutAll();
				ViewTree.Touch(root, MotionEventActions.Up, x, y);
			}
			Settle();
		}

		/// <summary>Down at (x1, y1), moves in a few steps to (x2, y2), up there; the clock advances a little between events.</summary>
		public static void Drag(float x1, float y1, float x2, float y2, int steps = 8)
		{
			var root = InputRoot(x1, y1);
			if (root != null)
			{
				steps = Math.Max(1, steps);
				ViewTree.Touch(root, MotionEventActions.Down, x1, y1);
				for (int i = 1; i <= steps; i++)
				{
					Looper.Advance(DragStepMs);
					LayoutAll();
					ViewTree.Touch(root, MotionEventActions.Move, x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
				}
				Looper.Advance(DragStepMs);
				LayoutAll();
				ViewTree.Touch(root, MotionEventActions.Up, x2, y2);
			}
			Settle();
		}

		/// <summary>The back key: cancels the top dialog if there is one (and it is cancelable), else the activity's back handling.</summary>
		public static void Back()
		{
			if (activity == null || activity.Destroyed)
				return;
			var d = Dialog.Top;
			if (d != null)
			{
				if (d.cancelable)
					d.Cancel();
			}
			else
				activity.OnBackPressed();
			Settle();
		}

		/// <summary>OnPause (the app leaves the foreground).</summary>
		public static void Pause()
		{
			if (activity == null || activity.Destroyed || !activity.Resumed)
				return;
			activity.PerformWindowFocusChanged(false);
			activity.PerformPause();
			Settle();
		}

		/// <summary>OnResume and OnWindowFocusChanged(true) (the app comes back).</summary>
		public static void Resume()
		{
			if (activity == null || activity.Destroyed || activity.Resumed)
				return;
			activity.PerformResume();
			Settle();
			activity.PerformWindowFocusChanged(true);
			Settle();
		}

		/// <summary>Lets seconds pass: the looper's clock runs what falls due, and the app's own timers, which run on real
		/// time (the game timer is a System.Timers.Timer), get the same seconds to tick; then settles.</summary>
		public static void Wait(double seconds)
		{
			long ms = (long)Math.Round(Math.Max(0, seconds) * 1000);
			for (long done = 0; done < ms; done += 100)
			{
				long step = Math.Min(100, ms - done);
				System.Threading.Thread.Sleep((int)step);
				Looper.Advance(step);
			}
			Settle();
		}

		/// <summary>OnPause, OnStop, OnDestroy; the activity is finished.</summary>
		public static void Quit()
		{
			if (activity == null || activity.Destroyed)
			{
				Finished = true;
				return;
			}
			if (activity.Resumed)
				activity.PerformPause();
			activity.PerformStop();
			activity.PerformDestroy();
			Finished = true;
		}
	}
}
