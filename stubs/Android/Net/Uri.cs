// Stand-in for Android.Net.Uri (parsed only to be handed to an Intent).
namespace Android.Net
{
	public abstract partial class Uri : Java.Lang.Object
	{
		public static Uri Parse(string uriString) => new StringUri(uriString);

		private sealed class StringUri : Uri
		{
			private readonly string value;

			internal StringUri(string value)
			{
				this.value = value ?? "";
			}

			public override string ToString() => value;
		}
	}
}
