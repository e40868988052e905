// Stand-in for HOTween's Holoville.HOTween.EaseType: the ease curves the game uses (EaseOutQuad is HOTween's default).
namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInOutSine,
		EaseOutQuad
	}
}
