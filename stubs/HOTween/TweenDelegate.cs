// Stand-in for HOTween's Holoville.HOTween.Core.TweenDelegate: the callback type a tween calls when it completes.
namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}
