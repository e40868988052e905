// Stand-in for UnityEngine.KeyCode (Unity 4 engine): the keys the game reads (Unity's values).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		D = 100,
		H = 104,
		T = 116,
		F3 = 284,
		F4 = 285,
		F5 = 286
	}
}
