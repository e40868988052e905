// Stand-in for UnityEngine.BoxCollider (Unity 4 engine): box of size around center, in local space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override WorldShape GetWorldShape()
		{
			WorldShape s = new WorldShape();
			s.isBox = true;
			s.center = WorldPoint(center);
			s.rotation = transform.rotation;
			Vector3 h = Vector3.Scale(size, WorldScale()) * 0.5f;
			s.half = new Vector3(Mathf.Abs(h.x), Mathf.Abs(h.y), Mathf.Abs(h.z));
			return s;
		}
	}
}
