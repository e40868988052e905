// Stand-in for UnityEngine.Texture2D (Unity 4 engine): a blank texture (see Texture); what Resources.Load gives for missing art.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		internal Texture2D()
		{
		}
	}
}
