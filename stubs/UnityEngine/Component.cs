// Stand-in for UnityEngine.Component (Unity 4 engine): a part attached to a GameObject, with Unity 4's shortcut properties.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }

		public Transform transform { get { return _gameObject != null ? _gameObject.transform : null; } }

		public override string name
		{
			get { return _gameObject != null ? _gameObject.name : _name; }
			set { if(_gameObject != null) _gameObject.name = value; else _name = value; }
		}

		/// <summary>Engine hook: called once per frame (after the coroutines, before LateUpdate) for every
		/// component on an active GameObject. Engine components (Animation, AudioSource, ...) override it.</summary>
		internal virtual void EngineTick(float dt)
		{
		}

		// ---- Unity 4 shortcut properties ----
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// ---- Component access ----
		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
