// Stand-in for UnityEngine.Plane (Unity 4 engine): infinite plane (normal, distance) with ray casting.
namespace UnityEngine
{
	public struct Plane
	{
		Vector3 _normal;
		float _distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			_normal = inNormal.normalized;
			_distance = -Vector3.Dot(_normal, inPoint);
		}

		// As Unity: false with enter 0 when parallel; false with a negative enter when the plane is behind.
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, _normal);
			float ndot = -Vector3.Dot(ray.origin, _normal) - _distance;
			if (Mathf.Approximately(vdot, 0f))
			{
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}
	}
}
