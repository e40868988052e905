// Stand-in for UnityEngine.SphereCollider (Unity 4 engine): sphere of radius around center, in local space.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override WorldShape GetWorldShape()
		{
			Vector3 sc = WorldScale();
			WorldShape s = new WorldShape();
			s.center = s.a = s.b = WorldPoint(center);
			s.radius = radius * Mathf.Max(sc.x, Mathf.Max(sc.y, sc.z));
			return s;
		}
	}
}
