// Stand-in for UnityEngine.UnityException (Unity 4 engine): the engine's own exception type.
namespace UnityEngine
{
	public class UnityException : System.Exception
	{
	}
}
