using UnityEngine;

/// <summary>
/// Scales its target (or itself) up on Grow and back to the starting scale on Shrink, easing over
/// duration seconds like NGUI's button scale tween.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Button Scale Ex")]
public class UIButtonScaleEx : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 grown = new Vector3(1.15f, 1.15f, 1.15f);
	public float duration = 0.2f;
	
	Vector3 _baseScale;
	Vector3 _fromScale;
	Vector3 _toScale;
	float _time;
	bool _isTweening;
	bool _isStarted = false;
	
	void Start ()
	{
		if (!_isStarted)
		{
			_isStarted = true;
			if (tweenTarget == null) tweenTarget = transform;
			_baseScale = tweenTarget.localScale;
		}
	}
	
	public void Grow ()
	{
		Start();
		TweenTo(Vector3.Scale(_baseScale, grown));
	}
	
	public void Shrink ()
	{
		Start();
		TweenTo(_baseScale);
	}
	
	void TweenTo (Vector3 pScale)
	{
		_fromScale = tweenTarget.localScale;
		_toScale = pScale;
		_time = 0f;
		_isTweening = true;
		if (duration <= 0f) Update();
	}
	
	void Update ()
	{
		if (!_isTweening) return;
		
		_time += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(_time / duration) : 1f;
		// Ease in and out, as NGUI's EaseInOut method.
		t = t * t * (3f - 2f * t);
		tweenTarget.localScale = Vector3.Lerp(_fromScale, _toScale, t);
		if (t >= 1f) _isTweening = false;
	}
}
