// Stand-in for HOTween's Holoville.HOTween.HOTween: static tween calls; the same class is the hidden driver that advances every tween each frame.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public class HOTween : MonoBehaviour
	{
		static HOTween _driver;
		static List<Tweener> _tweens = new List<Tweener>();

		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			if(_driver == null)
			{
				_tweens.Clear();
				GameObject go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				_driver = go.AddComponent<HOTween>();
			}
			Tweener tweener = new Tweener(p_target, p_duration, p_parms);
			_tweens.Add(tweener);
			return tweener;
		}

		public static int Kill(object p_target)
		{
			int count = 0;
			for(int i = _tweens.Count - 1; i >= 0; i--)
			{
				Tweener tweener = _tweens[i];
				if(ReferenceEquals(tweener.target, p_target))
				{
					tweener.killed = true;
					_tweens.RemoveAt(i);
					count++;
				}
			}
			return count;
		}

		public static int Pause(object p_target)
		{
			int count = 0;
			foreach(Tweener tweener in _tweens)
			{
				if(ReferenceEquals(tweener.target, p_target) && !tweener.paused)
				{
					tweener.paused = true;
					count++;
				}
			}
			return count;
		}

		public static bool IsTweening(object p_target)
		{
			foreach(Tweener tweener in _tweens)
			{
				if(ReferenceEquals(tweener.target, p_target) && !tweener.paused)
					return true;
			}
			return false;
		}

		void Update()
		{
			float dt = Time.deltaTime;
			foreach(Tweener tweener in _tweens.ToArray())
			{
				if(tweener.killed || tweener.paused)
					continue;
				if(tweener.target == null || (tweener.target is Object && (Object)tweener.target == null))
				{
					tweener.killed = true;
					_tweens.Remove(tweener);
					continue;
				}
				if(tweener.Advance(dt))
				{
					_tweens.Remove(tweener);
					if(tweener.onComplete != null)
						tweener.onComplete();
				}
			}
		}
	}
}
