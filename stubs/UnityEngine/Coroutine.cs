// Stand-in for UnityEngine.Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation (Unity 4 engine).
//
// How a yielded value is waited on (Engine.Step, coroutine phase after Update; every wait lasts at least until the next frame):
//   null, WaitForFixedUpdate, any other value    -> resumes next frame
//   WaitForSeconds(s)                            -> resumes once Time.time has advanced by s (scaled time)
//   WaitForEndOfFrame                            -> resumes at the end of this frame (after LateUpdate, physics and OnGUI)
//   Coroutine (from StartCoroutine)              -> resumes as soon as that coroutine finishes
//   IEnumerator                                  -> started as a nested coroutine on the same MonoBehaviour, waited on as above
//   YieldInstruction subclass                    -> HOOK: polled once per frame; resumes when its `keepWaiting` is false.
//                                                   Engine stand-ins (WWW, AssetBundleRequest, ...) override
//                                                   `public override bool keepWaiting { get { return !isDone; } }`.
//   any other object with a public bool `isDone` -> polled once per frame; resumes when isDone is true.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		/// <summary>Engine hook: a coroutine that yielded this object waits while it returns true.</summary>
		public virtual bool keepWaiting { get { return false; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal Routine _routine;

		internal Coroutine(Routine routine)
		{
			_routine = routine;
		}

		public override bool keepWaiting { get { return _routine != null && !_routine.done; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// <summary>A finished operation unless its creator sets isDone = false and later true.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public AsyncOperation()
		{
			isDone = true;
			progress = 1f;
			allowSceneActivation = true;
		}

		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; }

		public override bool keepWaiting { get { return !isDone; } }
	}

	internal enum WaitKind
	{
		NextFrame,
		Seconds,
		EndOfFrame,
		Routine,
		Instruction,
		IsDoneProperty
	}

	/// <summary>One running coroutine (engine-internal).</summary>
	internal sealed class Routine
	{
		internal MonoBehaviour owner;
		internal IEnumerator enumerator;
		internal string methodName;
		internal Coroutine handle;
		internal bool done;
		internal WaitKind kind;
		internal float until;
		internal object waitObject;
		internal int yieldFrame;
		internal bool yieldedAtEndOfFrame;
		internal List<Routine> waiters;
	}
}
