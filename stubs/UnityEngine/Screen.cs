// Stand-in for UnityEngine.Screen (Unity 4 engine): the screen size, 1280x720.
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get; private set; } = 1280;

		public static int height { get; private set; } = 720;
	}
}
