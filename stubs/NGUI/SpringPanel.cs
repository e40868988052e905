// Stand-in for NGUI's SpringPanel (NGUI 2.x): springs a panel's local position toward a target in Update (clip range follows), then calls onFinished.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	float mThreshold = 0f;

	void Update()
	{
		Transform trans = transform;
		if (mThreshold == 0f) mThreshold = (target - trans.localPosition).magnitude * 0.005f;

		bool trigger = false;
		Vector3 before = trans.localPosition;
		Vector3 after = Vector3.Lerp(before, target, SpringLerp(strength, Time.deltaTime));

		if (mThreshold >= (after - target).magnitude)
		{
			after = target;
			enabled = false;
			trigger = true;
		}
		trans.localPosition = after;

		// The clip range moves the other way, so the panel keeps showing the same area of the screen.
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector3 offset = after - before;
			Vector4 cr = panel.clipRange;
			cr.x -= offset.x;
			cr.y -= offset.y;
			panel.clipRange = cr;
		}

		if (trigger && onFinished != null) onFinished();
	}

	// NGUI's frame-rate independent spring: the share of the way covered in deltaTime.
	static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		float step = 0.001f * strength;
		float cumulative = 0f;
		for (int i = 0; i < ms; ++i) cumulative = Mathf.Lerp(cumulative, 1f, step);
		return cumulative;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.mThreshold = 0f;
		sp.enabled = true;
		return sp;
	}
}
