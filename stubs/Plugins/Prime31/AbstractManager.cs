// Stand-in for Prime31's AbstractManager: the MonoBehaviour base of the plugin managers (the game's FlurryManager derives from it).
using UnityEngine;

namespace Prime31
{
	public class AbstractManager : MonoBehaviour
	{
	}
}
