// Stand-in for UnityEngine.AudioSource and AudioRolloffMode (Unity 4 engine): holds its settings and plays silently.
// isPlaying stays true until the clip's length has passed (after any Play(delay)); a looping clip plays on.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool _playing;
		bool _paused;
		bool _awoken;
		float _delay;

		public AudioSource()
		{
			volume = 1f;
			pitch = 1f;
			priority = 128;
			panLevel = 1f;
			minDistance = 1f;
			maxDistance = 500f;
			playOnAwake = true;
		}

		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public float pitch { get; set; }
		public bool loop { get; set; }
		public int priority { get; set; }
		public float pan { get; set; }
		public float panLevel { get; set; }
		public float spread { get; set; }
		public float minDistance { get; set; }
		public float maxDistance { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public bool playOnAwake { get; set; }
		public float time { get; set; }

		public bool isPlaying { get { return _playing && enabled; } }

		public void Play()
		{
			Play(0UL);
		}

		/// <summary>delay is in samples at 44100 Hz. Play after Pause resumes where it paused.</summary>
		public void Play(ulong delay)
		{
			if(clip == null || !enabled) return;
			if(!_paused) time = 0f;
			_paused = false;
			_playing = true;
			_delay = delay / 44100f;
		}

		public void Stop()
		{
			_playing = false;
			_paused = false;
			time = 0f;
		}

		public void Pause()
		{
			if(!_playing) return;
			_playing = false;
			_paused = true;
		}

		internal override void EngineTick(float dt)
		{
			if(!_awoken)
			{
				_awoken = true;
				if(playOnAwake && clip != null && enabled && !_playing) Play();
			}
			if(!enabled || clip == null)
			{
				_playing = false;
				return;
			}
			if(!_playing) return;
			if(_delay > 0f)
			{
				_delay -= dt;
				return;
			}
			time += dt * Mathf.Abs(pitch);
			if(time < clip.length) return;
			if(loop && clip.length > 0f) time %= clip.length;
			else Stop();
		}
	}

	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1
	}
}
