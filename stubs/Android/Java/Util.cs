// Stand-in for Java.Util.Locale (the only Java.Util type the app uses).
namespace Java.Util
{
	public partial class Locale : Java.Lang.Object
	{
		private static Locale defaultLocale = new Locale("en", "US");

		public Locale(string language) : this(language, "")
		{
		}

		public Locale(string language, string country)
		{
			Language = (language ?? "").ToLowerInvariant();
			Country = (country ?? "").ToUpperInvariant();
		}

		public static Locale Default
		{
			get => defaultLocale;
			set => defaultLocale = value ?? defaultLocale;
		}

		public string Language { get; }

		public string Country { get; }

		public override string ToString() => Country.Length == 0 ? Language : Language + "_" + Country;
	}
}
