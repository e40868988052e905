// Stand-in for UnityEngine.MonoBehaviour (Unity 4 engine): script base; its messages (Awake, Start, Update...) are found by reflection.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;
		internal bool _onEnableCalled;

		public bool useGUILayout { get; set; }

		public MonoBehaviour()
		{
			useGUILayout = true;
		}

		// ---- Coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartRoutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator e = Engine.CallForEnumerator(this, methodName, value);
			if(e == null) return null;
			return Engine.StartRoutine(this, e, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopRoutines(this, methodName);
		}

		public void StopAllCoroutines()
		{
			Engine.StopRoutines(this, null);
		}

		// ---- Invoke ----

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, -1f);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvokes(this, methodName);
		}
	}
}
