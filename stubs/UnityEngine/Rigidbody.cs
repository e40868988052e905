// Stand-in for UnityEngine.Rigidbody (Unity 4 engine): body that Physics.Step moves by its velocity and gravity.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;

		// Force and acceleration wait for the next physics step; impulse and velocity change act at once.
		internal Vector3 _pendingAcceleration;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: _pendingAcceleration += force / m; break;
				case ForceMode.Acceleration: _pendingAcceleration += force; break;
				case ForceMode.Impulse: velocity += force / m; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		public void WakeUp() { }
	}
}
