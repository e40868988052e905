// Stand-in for UnityEngine.Physics2D (Unity 4 engine): only the 2D gravity setting the game reads.
namespace UnityEngine
{
	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
	}
}
