// Stand-in for Android.Content.Res.AssetManager: opens files under Assets/ in the build output.
using System.IO;

namespace Android.Content.Res
{
	public sealed partial class AssetManager : Java.Lang.Object
	{
		internal AssetManager()
		{
		}

		internal static string AssetsDirectory => Path.Combine(Resources.BaseDirectory, "Assets");

		/// <summary>Full path of an asset (which may not exist).</summary>
		internal static string GetPath(string fileName)
		{
			return Path.Combine(AssetsDirectory, (fileName ?? "").TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
		}

		public Stream Open(string fileName)
		{
			string path = GetPath(fileName);
			if (!File.Exists(path))
			{
				throw new FileNotFoundException(fileName);
			}
			return new AssetStream(fileName, path);
		}

		/// <summary>A read-only stream over an asset, which knows its asset path.</summary>
		internal sealed class AssetStream : FileStream
		{
			internal AssetStream(string assetPath, string path) : base(path, FileMode.Open, FileAccess.Read, FileShare.Read)
			{
				AssetPath = assetPath;
			}

			internal string AssetPath { get; }
		}
	}
}
