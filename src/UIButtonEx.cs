using UnityEngine;

/// <summary>
/// A button whose enabled state is its collider's enabled flag. When disabled it ignores hover and
/// press and tints to disabledColor.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Button Ex")]
public class UIButtonEx : UIButtonColorEx
{
	public Color disabledColor = Color.grey;
	public bool isHidden = false;

	/// <summary>
	/// Mark all widgets for update when the button is enabled.
	/// </summary>
	
	protected override void OnEnable ()
	{
		// A disabled button is tinted at once instead of running the base enable.
		if (isEnabled)
		{
			base.OnEnable();
		}
		else UpdateColor(false, true);
	}
	
	/// <summary>
	/// OnHover triggers the tweening process.
	/// </summary>
	
	public override void OnHover (bool isOver)
	{
		if (isEnabled)
		{
			base.OnHover(isOver);
		}
	}

	/// <summary>
	/// OnPress triggers the tweening process.
	/// </summary>
	
	public override void OnPress (bool isPressed)
	{
		if (isEnabled)
		{
			base.OnPress(isPressed);
		}
	}

	/// <summary>
	/// Whether the collider is enabled.
	/// </summary>

	public bool isEnabled
	{
		get
		{
			Collider c = collider;
			return c && c.enabled;
		}
		set
		{
			Collider c = collider;
			if (!c) return;
			
			// The colour only changes when the flag actually flips. Without a collider the setter
			// does nothing and the getter is false.
			if (c.enabled != value)
			{
				c.enabled = value;
				UpdateColor(value, false);
			}
		}
	}
	
	/// <summary>
	/// Same flag, but changing it never recolours.
	/// </summary>
	public bool IsColliderEnabled
	{
		get
		{
			Collider c = collider;
			return c && c.enabled;
		}
		set
		{
			Collider c = collider;
			if (!c) return;
			c.enabled = value;
		}
	}

	/// <summary>
	/// Update the color of the script's targets as necessary.
	/// </summary>

	public void UpdateColor (bool shouldBeEnabled, bool immediate)
	{
		if (tweenTargets != null)
		{
			// Runs Init once before mColors is indexed.
			if (!mStarted)
			{
				mStarted = true;
				Init();
			}

			for (int i = 0; i < tweenTargets.Length; ++i)
			{
				Color color = shouldBeEnabled ? mColors[i] : disabledColor;
				TweenColor tc = TweenColor.Begin(tweenTargets[i], 0.15f, color);

				// When immediate, jumps to the final colour and stops the tween.
				if (immediate)
				{
					tc.color = color;
					tc.enabled = false;
				}
			}
		}
	}

	public void Show()
	{
		isEnabled = true;
		isHidden = false;
	}

	public void Hide(bool pImmediate = false)
	{
		isEnabled = false;
		isHidden = true;

		if (tweenTargets != null)
		{
			// Fades the targets to transparent grey. Show restores the colours only if the
			// collider was disabled, since the setter recolours only on a change.
			Color color = new Color(0.8f, 0.8f, 0.8f, 0f);
			
			for (int i = 0; i < tweenTargets.Length; ++i)
			{
				TweenColor tc = TweenColor.Begin(tweenTargets[i], 0.15f, color);

				if (pImmediate)
				{
					tc.color = color;
					tc.enabled = false;
				}
			}
		}
	}
}
