// Stand-in for Android.Graphics.Typeface: a font known by its asset path (nothing is rendered).
namespace Android.Graphics
{
	public enum TypefaceStyle
	{
		Normal = 0
	}

	public partial class Typeface : Java.Lang.Object
	{
		private Typeface(string name, TypefaceStyle style)
		{
			Name = name;
			Style = style;
		}

		/// <summary>The asset path or family name.</summary>
		internal string Name { get; }

		internal TypefaceStyle Style { get; }

		public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);

		public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
		{
			return new Typeface(path, TypefaceStyle.Normal);
		}

		public override string ToString() => Name;
	}
}
