// Stand-in for UnityEngine.AnimationState (Unity 4 engine): the playing state of one clip of an Animation (time, speed, wrap mode, layer).
namespace UnityEngine
{
	public class AnimationState
	{
		internal string _name;
		internal bool _enabled;

		internal AnimationState(string name, AnimationClip clip)
		{
			_name = name;
			this.clip = clip;
			speed = 1f;
			wrapMode = WrapMode.Default;
		}

		public AnimationClip clip { get; private set; }

		public float time { get; set; }

		public float speed { get; set; }

		public float length { get { return clip != null ? clip.length : 0f; } }

		public WrapMode wrapMode { get; set; }

		public int layer { get; set; }

		/// <summary>Unity's TrackedReference test: a missing state (null) is false.</summary>
		public static implicit operator bool(AnimationState state)
		{
			return (object)state != null;
		}

		internal bool StopsAtEnd { get { return wrapMode == WrapMode.Default || wrapMode == WrapMode.Once; } }
	}
}
