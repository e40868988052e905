// Stand-in for UnityEngine.AnimationClip (Unity 4 engine): a named clip with a length (1 s unless set) and a frame rate; no curves.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public AnimationClip()
		{
			length = 1f;
			frameRate = 30f;
		}

		/// <summary>Seconds. A view may give it as "Name:seconds" in the Animation's clip list.</summary>
		public float length { get; internal set; }

		public float frameRate { get; set; }
	}
}
