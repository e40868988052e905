// Stand-in for UnityEngine.CapsuleCollider (Unity 4 engine): capsule of radius and height along an axis (0 x, 1 y, 2 z).
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override WorldShape GetWorldShape()
		{
			Vector3 sc = WorldScale();
			Vector3 axis = direction == 0 ? Vector3.right : (direction == 2 ? Vector3.forward : Vector3.up);
			float axisScale = sc[direction == 0 ? 0 : (direction == 2 ? 2 : 1)];
			float radiusScale = direction == 0 ? Mathf.Max(sc.y, sc.z) : (direction == 2 ? Mathf.Max(sc.x, sc.y) : Mathf.Max(sc.x, sc.z));
			WorldShape s = new WorldShape();
			s.center = WorldPoint(center);
			s.radius = radius * radiusScale;
			float halfSegment = Mathf.Max(0f, height * axisScale * 0.5f - s.radius);
			Vector3 worldAxis = transform.rotation * axis;
			s.a = s.center - worldAxis * halfSegment;
			s.b = s.center + worldAxis * halfSegment;
			return s;
		}
	}
}
