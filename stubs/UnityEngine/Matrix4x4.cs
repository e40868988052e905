// Stand-in for UnityEngine.Matrix4x4 (Unity 4 engine): only what Transform.worldToLocalMatrix callers use.
namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m33;

		/// <summary>The affine matrix of a point mapping: columns are the images of the axes minus the origin's image.</summary>
		internal static Matrix4x4 FromAffine(System.Func<Vector3, Vector3> map)
		{
			Vector3 o = map(Vector3.zero);
			Vector3 x = map(Vector3.right) - o;
			Vector3 y = map(Vector3.up) - o;
			Vector3 z = map(Vector3.forward) - o;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = x.x; m.m01 = y.x; m.m02 = z.x; m.m03 = o.x;
			m.m10 = x.y; m.m11 = y.y; m.m12 = z.y; m.m13 = o.y;
			m.m20 = x.z; m.m21 = y.z; m.m22 = z.z; m.m23 = o.z;
			m.m33 = 1f;
			return m;
		}

		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z + m03,
				m10 * v.x + m11 * v.y + m12 * v.z + m13,
				m20 * v.x + m21 * v.y + m22 * v.z + m23);
		}
	}
}
