// Stand-in for NGUI's UITweener (NGUI 2.x): base of the tweens; plays once from 0 to 1 over duration with Update, then calls back and disables itself.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseInOut,
	}

	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	float mFactor = 0f;

	void Update()
	{
		mFactor += (duration > 0f ? 1f / duration : 1000f) * Time.deltaTime;

		if (mFactor >= 1f)
		{
			mFactor = 1f;
			Sample(1f, true);
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			// A callback may have begun the tween again.
			if (mFactor == 1f) enabled = false;
		}
		else Sample(mFactor, false);
	}

	protected void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseInOut)
		{
			const float pi2 = Mathf.PI * 2f;
			val = val - Mathf.Sin(val * pi2) / pi2;
		}
		OnUpdate(val, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>The tween T on the object (added if missing), restarted from the beginning.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.onFinished = null;
		comp.enabled = true;
		return comp;
	}
}
