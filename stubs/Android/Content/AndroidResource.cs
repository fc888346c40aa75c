// Stand-in for the framework's Android.Resource ids the app uses (Android's own numeric values).
namespace Android
{
	public sealed partial class Resource
	{
		public sealed partial class Style
		{
			public const int ThemeBlackNoTitleBar = 16973833;
		}

		public sealed partial class Layout
		{
			public const int SimpleSpinnerItem = 17367048;
			public const int SimpleSpinnerDropDownItem = 17367049;
		}
	}
}
