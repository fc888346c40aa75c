// Stand-in for AssetManager.OpenFd and AssetFileDescriptor (for mUtils.mSound's SoundPool).
using System.IO;

namespace Android.Content.Res
{
	public sealed partial class AssetManager
	{
		public AssetFileDescriptor OpenFd(string fileName)
		{
			string path = GetPath(fileName);
			if (!File.Exists(path))
			{
				throw new FileNotFoundException(fileName);
			}
			return new AssetFileDescriptor(fileName);
		}
	}

	public partial class AssetFileDescriptor : Java.Lang.Object
	{
		internal AssetFileDescriptor(string assetPath)
		{
			AssetPath = assetPath;
		}

		/// <summary>The asset path it was opened for.</summary>
		internal string AssetPath { get; }

		public void Close()
		{
		}
	}
}
