// Stand-in for Android.Content.Context (core members; storage members are in Context.Storage.cs).
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
	public abstract partial class Context : Java.Lang.Object
	{
		protected Context()
		{
		}

		public virtual Resources Resources => Resources.Instance;

		public virtual AssetManager Assets => Resources.Instance.Assets;

		public virtual Context ApplicationContext => Android.App.Application.Context;

		public virtual string PackageName => "fenmevan.fenmevan";

		public virtual PackageManager PackageManager => PackageManager.Instance;

		public virtual void StartActivity(Intent intent)
		{
			throw new ActivityNotFoundException("No Activity found to handle " + intent);
		}
	}

	public partial class ActivityNotFoundException : System.Exception
	{
		public ActivityNotFoundException(string message) : base(message)
		{
		}
	}
}
