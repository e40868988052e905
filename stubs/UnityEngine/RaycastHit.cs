// Stand-in for UnityEngine.RaycastHit (Unity 4 engine): what a ray hit.
namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider _collider;

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return _collider; } }
		public Transform transform { get { return _collider != null ? _collider.transform : null; } }
	}
}
