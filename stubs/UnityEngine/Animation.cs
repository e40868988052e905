// Stand-in for UnityEngine.Animation and its WrapMode, PlayMode, QueueMode enums (Unity 4 legacy animation): plays named clips by time.
// No poses and no blending: a cross-fade switches at once. A view lists the clips as `Animation clips=Idle;Walk:0.8;Death:2`
// (name[:seconds]; 1 s when no length is given).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		AnimationClip[] clips;
		AnimationClip[] _builtFrom;
		List<AnimationState> _states = new List<AnimationState>();
		List<AnimationState> _queue = new List<AnimationState>();

		/// <summary>The default clip, played by Play().</summary>
		public AnimationClip clip { get; set; }

		public AnimationState this[string name]
		{
			get { return Find(name); }
		}

		public bool isPlaying
		{
			get
			{
				Build();
				foreach(AnimationState s in _states)
				{
					if(s._enabled) return true;
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s._enabled;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = Find(name);
			return s != null ? s.clip : null;
		}

		public bool Play()
		{
			if(clip == null) return false;
			return Play(clip.name, PlayMode.StopSameLayer);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = Find(animation);
			if(s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			Start(s, mode);
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation, PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation, mode);
		}

		/// <summary>PlayNow restarts the clip at once; CompleteOthers starts it (from the beginning) once nothing else plays.</summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			AnimationState s = Find(animation);
			if(s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return null;
			}
			if(queue == QueueMode.PlayNow)
			{
				s.time = 0f;
				Start(s, PlayMode.StopSameLayer);
			}
			else if(!_queue.Contains(s)) _queue.Add(s);
			return s;
		}

		public void Stop()
		{
			Build();
			foreach(AnimationState s in _states) StopState(s);
			_queue.Clear();
		}

		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if(s != null) StopState(s);
		}

		public void Rewind(string name)
		{
			AnimationState s = Find(name);
			if(s != null) s.time = 0f;
		}

		internal override void EngineTick(float dt)
		{
			if(!enabled) return;
			Build();
			foreach(AnimationState s in _states)
			{
				if(!s._enabled) continue;
				s.time += dt * s.speed;
				if(!s.StopsAtEnd) continue;
				// A clip played once stops at its end; its time is held there (not rewound) so polling code sees it pass the end.
				if(s.speed >= 0f && s.time >= s.length)
				{
					s.time = s.length;
					s._enabled = false;
				}
				else if(s.speed < 0f && s.time <= 0f)
				{
					s.time = 0f;
					s._enabled = false;
				}
			}
			if(_queue.Count > 0 && !isPlaying)
			{
				AnimationState next = _queue[0];
				_queue.RemoveAt(0);
				next.time = 0f;
				Start(next, PlayMode.StopSameLayer);
			}
		}

		void Start(AnimationState s, PlayMode mode)
		{
			foreach(AnimationState other in _states)
			{
				if(other != s && other._enabled && (mode == PlayMode.StopAll || other.layer == s.layer)) StopState(other);
			}
			if(!s._enabled && s.StopsAtEnd && (s.speed >= 0f ? s.time >= s.length : s.time <= 0f)) s.time = s.speed >= 0f ? 0f : s.length;
			s._enabled = true;
		}

		static void StopState(AnimationState s)
		{
			s._enabled = false;
			s.time = 0f;
		}

		AnimationState Find(string name)
		{
			Build();
			foreach(AnimationState s in _states)
			{
				if(s._name == name) return s;
			}
			return null;
		}

		/// <summary>Makes a state for every listed clip (and the default clip); a "Name:seconds" clip name sets its length.</summary>
		void Build()
		{
			if(_builtFrom == clips && (clip == null || HasState(clip.name))) return;
			_builtFrom = clips;
			if(clips != null)
			{
				foreach(AnimationClip c in clips)
				{
					if(c != null) AddState(c);
				}
			}
			if(clip != null) AddState(clip);
		}

		void AddState(AnimationClip c)
		{
			int colon = c.name.IndexOf(':');
			if(colon >= 0)
			{
				float seconds;
				if(float.TryParse(c.name.Substring(colon + 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) c.length = seconds;
				c.name = c.name.Substring(0, colon);
			}
			if(!HasState(c.name)) _states.Add(new AnimationState(c.name, c));
		}

		bool HasState(string name)
		{
			foreach(AnimationState s in _states)
			{
				if(s._name == name) return true;
			}
			return false;
		}
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}
}
