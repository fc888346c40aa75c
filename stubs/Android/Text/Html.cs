// Stand-in for Android.Text.Html: FromHtml gives the text with the tags stripped (no spans are kept).
using System.Text.RegularExpressions;

namespace Android.Text
{
	public enum FromHtmlOptions
	{
		ModeLegacy = 0
	}

	public partial interface ISpanned : Java.Lang.ICharSequence
	{
	}

	internal sealed class SpannedString : Java.Lang.Object, ISpanned
	{
		private readonly string text;

		internal SpannedString(string text)
		{
			this.text = text ?? "";
		}

		public override string ToString() => text;
	}

	public partial class Html : Java.Lang.Object
	{
		public static ISpanned FromHtml(string source)
		{
			return FromHtml(source, FromHtmlOptions.ModeLegacy);
		}

		public static ISpanned FromHtml(string source, FromHtmlOptions flags)
		{
			string s = Regex.Replace(source ?? "", @"\s+", " ");
			s = Regex.Replace(s, @"<\s*br\s*/?\s*>", "\n", RegexOptions.IgnoreCase);
			string para = flags == FromHtmlOptions.ModeLegacy ? "\n\n" : "\n";
			s = Regex.Replace(s, @"<\s*/?\s*(p|div|h[1-6])(\s[^>]*)?>", para, RegexOptions.IgnoreCase);
			s = Regex.Replace(s, @"<\s*li(\s[^>]*)?>", "\n\u2022 ", RegexOptions.IgnoreCase);
			s = Regex.Replace(s, @"<[^>]*>", "");
			s = System.Net.WebUtility.HtmlDecode(s);
			s = Regex.Replace(s, @" *\n *", "\n");
			s = Regex.Replace(s, @"\n{3,}", "\n\n");
			return new SpannedString(s.Trim());
		}
	}
}
