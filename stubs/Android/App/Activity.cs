// Stand-in for Android.App.Activity (Mono.Android): the one screen of the app; its lifecycle is driven by StandIn.Host.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public partial class Activity : Context
	{
		Window window;
		LayoutInflater inflater;
		bool finishing;

		public Activity()
		{
		}

		public Window Window => window ??= new Window(this);

		public IWindowManager WindowManager => WindowManagerImpl.Instance;

		public LayoutInflater LayoutInflater => inflater ??= LayoutInflater.From(this);

		public virtual ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

		public bool IsFinishing => finishing;

		internal bool Created { get; private set; }

		internal bool Resumed { get; private set; }

		internal bool Stopped { get; private set; }

		internal bool Destroyed { get; private set; }

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnStop()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual void OnConfigurationChanged(Configuration newConfig)
		{
		}

		public virtual void OnWindowFocusChanged(bool hasFocus)
		{
		}

		internal virtual void OnBackPressed()
		{
			Finish();
		}

		public virtual void SetContentView(int layoutResID)
		{
			var decor = Window.Decor;
			decor.RemoveAllViews();
			LayoutInflater.Inflate(layoutResID, decor, true);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return Window.DecorView.FindViewById<T>(id);
		}

		public void RunOnUiThread(Action action)
		{
			if (action == null)
				return;
			if (StandIn.Looper.IsUiThread)
				action();
			else
				StandIn.Looper.Post(action);
		}

		internal void Finish()
		{
			finishing = true;
		}

		public virtual void FinishAffinity()
		{
			finishing = true;
		}

		internal void PerformCreate(Bundle b)
		{
			Created = true;
			OnCreate(b);
		}

		internal void PerformResume()
		{
			Resumed = true;
			Stopped = false;
			OnResume();
		}

		internal void PerformPause()
		{
			Resumed = false;
			OnPause();
		}

		internal void PerformStop()
		{
			Stopped = true;
			OnStop();
		}

		internal void PerformDestroy()
		{
			Destroyed = true;
			OnDestroy();
		}

		internal void PerformWindowFocusChanged(bool hasFocus)
		{
			OnWindowFocusChanged(hasFocus);
		}
	}
}
