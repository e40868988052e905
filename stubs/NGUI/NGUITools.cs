// Stand-in for NGUI's NGUITools (NGUI 2.x): the helper calls the game makes.
using UnityEngine;

public static class NGUITools
{
	/// <summary>The component T on this object or the nearest parent that has one, or null.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
