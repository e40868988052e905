// Stand-in for UnityEngine.SystemInfo (Unity 4 engine): fixed figures of a mid-range Android phone, in megabytes.
namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static int systemMemorySize { get { return 1024; } }

		public static int graphicsMemorySize { get { return 256; } }
	}
}
