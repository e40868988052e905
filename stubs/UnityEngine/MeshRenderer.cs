// Stand-in for UnityEngine.MeshRenderer (Unity 4 engine): a Renderer; draws nothing.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
