// Stand-in for UnityEngine.Caching (Unity 4 engine): the bundle cache of WWW.LoadFromCacheOrDownload.
// One file per url and version in Application.persistentDataPath/BundleCache/, so the cache survives restarts as on a device.
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public sealed class Caching
	{
		public static bool ready { get { return true; } }

		public static bool IsVersionCached(string url, int version)
		{
			return File.Exists(FileFor(url, version));
		}

		/// <summary>True when that url and version is cached (it is then marked as just used).</summary>
		public static bool MarkAsUsed(string url, int version)
		{
			string file = FileFor(url, version);
			if(!File.Exists(file)) return false;
			File.SetLastWriteTimeUtc(file, System.DateTime.UtcNow);
			return true;
		}

		internal static string FileFor(string url, int version)
		{
			byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(url ?? ""));
			StringBuilder sb = new StringBuilder();
			foreach(byte b in hash) sb.Append(b.ToString("x2"));
			return Path.Combine(Application.persistentDataPath, "BundleCache", sb + "_v" + version);
		}
	}
}
