// Stand-in for NGUI's UIPanel (NGUI 2.x): holds its clip range (center x, y and size z, w); draws nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange = Vector4.zero;

	Transform mTrans;

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}
}
