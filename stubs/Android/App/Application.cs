// Stand-in for Android.App.Application: the application context (made on first use).
namespace Android.App
{
	public partial class Application : Android.Content.Context
	{
		private static Application context;

		public Application()
		{
		}

		public static Android.Content.Context Context => context ??= new Application();

		public override Android.Content.Context ApplicationContext => Context;
	}
}
