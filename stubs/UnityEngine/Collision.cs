// Stand-in for UnityEngine.Collision (Unity 4 engine): what OnCollisionEnter receives about the other body.
namespace UnityEngine
{
	public class Collision
	{
		internal Collider _collider;

		public Rigidbody rigidbody { get { return _collider != null ? _collider.attachedRigidbody : null; } }
		// As Unity: the other rigidbody's object, else the other collider's.
		public GameObject gameObject
		{
			get
			{
				Rigidbody rb = rigidbody;
				return rb != null ? rb.gameObject : (_collider != null ? _collider.gameObject : null);
			}
		}
	}
}
