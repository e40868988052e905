using UnityEngine;

/// <summary>
/// Like NGUI's UIButtonColor, but tints several targets: each keeps its own normal colour, and all
/// of them tween to the hover or pressed colour together. With no targets set, the button itself
/// is the target.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Button Color Ex")]
public class UIButtonColorEx : MonoBehaviour
{
	public GameObject[] tweenTargets;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public float duration = 0.2f;
	
	protected Color[] mColors;
	protected bool mStarted = false;
	protected bool mHighlighted = false;
	
	void Start ()
	{
		if (!mStarted)
		{
			mStarted = true;
			Init();
		}
	}
	
	protected virtual void OnEnable ()
	{
		if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject));
	}
	
	void OnDisable ()
	{
		if (mStarted && tweenTargets != null)
		{
			for (int i = 0; i < tweenTargets.Length; ++i)
			{
				if (tweenTargets[i] == null) continue;
				TweenColor tc = tweenTargets[i].GetComponent<TweenColor>();
				
				if (tc != null)
				{
					tc.color = mColors[i];
					tc.enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Records each target's current colour as its normal colour.
	/// </summary>
	protected void Init ()
	{
		if (tweenTargets == null || tweenTargets.Length == 0) tweenTargets = new GameObject[] { gameObject };
		mColors = new Color[tweenTargets.Length];
		
		for (int i = 0; i < tweenTargets.Length; ++i)
		{
			mColors[i] = Color.white;
			if (tweenTargets[i] == null) continue;
			
			UIWidget widget = tweenTargets[i].GetComponent<UIWidget>();
			if (widget != null)
			{
				mColors[i] = widget.color;
			}
			else if (tweenTargets[i].renderer != null)
			{
				mColors[i] = tweenTargets[i].renderer.material.color;
			}
		}
	}
	
	public virtual void OnHover (bool isOver)
	{
		if (enabled)
		{
			Start();
			mHighlighted = isOver;
			
			for (int i = 0; i < tweenTargets.Length; ++i)
			{
				if (tweenTargets[i] != null) TweenColor.Begin(tweenTargets[i], duration, isOver ? hover : mColors[i]);
			}
		}
	}
	
	public virtual void OnPress (bool isPressed)
	{
		if (enabled)
		{
			Start();
			bool highlighted = UICamera.IsHighlighted(gameObject);
			
			for (int i = 0; i < tweenTargets.Length; ++i)
			{
				if (tweenTargets[i] != null) TweenColor.Begin(tweenTargets[i], duration, isPressed ? pressed : (highlighted ? hover : mColors[i]));
			}
		}
	}
}
