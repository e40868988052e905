// Stand-in for UnityEngine.DepthTextureMode (Unity 4 engine): depth texture flags of a camera.
using System;

namespace UnityEngine
{
	[Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1
	}
}
