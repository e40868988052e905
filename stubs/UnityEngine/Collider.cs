// Stand-in for UnityEngine.Collider (Unity 4 engine): base of the box/sphere/capsule colliders Physics tests.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The world shape: a box (center, rotation, half size) or a capsule (segment a-b, radius; a sphere when a == b).
		internal struct WorldShape
		{
			public bool isBox;
			public Vector3 center;
			public Quaternion rotation;
			public Vector3 half;
			public Vector3 a;
			public Vector3 b;
			public float radius;
		}

		internal virtual WorldShape GetWorldShape()
		{
			WorldShape s = new WorldShape();
			s.a = s.b = s.center = transform.position;
			return s;
		}

		// The Rigidbody on this object or the nearest parent.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		// World axis-aligned box around the collider.
		public Bounds bounds
		{
			get
			{
				WorldShape s = GetWorldShape();
				if (s.isBox)
				{
					Vector3 ax = s.rotation * Vector3.right, ay = s.rotation * Vector3.up, az = s.rotation * Vector3.forward;
					Vector3 ext = new Vector3(
						Mathf.Abs(ax.x) * s.half.x + Mathf.Abs(ay.x) * s.half.y + Mathf.Abs(az.x) * s.half.z,
						Mathf.Abs(ax.y) * s.half.x + Mathf.Abs(ay.y) * s.half.y + Mathf.Abs(az.y) * s.half.z,
						Mathf.Abs(ax.z) * s.half.x + Mathf.Abs(ay.z) * s.half.y + Mathf.Abs(az.z) * s.half.z);
					return new Bounds(s.center, ext * 2f);
				}
				Vector3 r = new Vector3(s.radius, s.radius, s.radius);
				Bounds b = new Bounds();
				b.SetMinMax(Vector3.Min(s.a, s.b) - r, Vector3.Max(s.a, s.b) + r);
				return b;
			}
		}

		// Scale of the transform in world space (product of the local scales up the hierarchy).
		internal Vector3 WorldScale()
		{
			Vector3 s = transform.localScale;
			for (Transform p = transform.parent; p != null; p = p.parent) s = Vector3.Scale(s, p.localScale);
			return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
		}

		internal Vector3 WorldPoint(Vector3 local)
		{
			return transform.position + transform.rotation * Vector3.Scale(local, WorldScale());
		}
	}
}
