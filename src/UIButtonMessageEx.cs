/*
 * NGUI delivers hover, press, click and double-click events to the handlers here. Each handler
 * calls Send only when this component is enabled and trigger names that event. Send may notify
 * tutorialTarget first, and IsEnabled ties the clickable state to the collider and swaps the
 * sprite through UpdateImage.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a UI button makes it so clicking on the button will send a specified
/// function call to the chosen game object(s). The script also handles disabled buttons and can
/// highlight a sprite by switching to a different one.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Message Ex")]
public class UIButtonMessageEx : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	public string normalSprite;
	public string disabledSprite;
	public GameObject target;
	public GameObject tutorialTarget;
	public string functionName;
	public float[] pParam;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;
	/// <summary>
	/// When set together with a tutorialTarget, Send only notifies the tutorial target and skips
	/// the normal message.
	/// </summary>
	public bool tutTargetIsOverriding = false;

	bool mStarted = false;
	bool mHighlighted = false;

	private UISprite uiSprite = null;
	
	public bool IsEnabled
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
			
			if (c.enabled != value)
			{
				c.enabled = value;
				UpdateImage();
			}
		}
	}

	void Start ()
	{
		mStarted = true;
		if(uiSprite == null)
		{
			uiSprite = GetComponentInChildren<UISprite>();
		}
	}

	void OnEnable ()
	{
		// Re-applies a hover that was active before the object was disabled, so a mouse-over or
		// mouse-out trigger can fire again.
		if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject));
		UpdateImage();
	}

	public void ForceClick()
	{
		Send();
	}

	void OnHover (bool isOver)
	{
		if (enabled)
		{
			if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))
			{
				Send();
			}
		}
		mHighlighted = isOver;
	}

	void OnPress (bool isPressed)
	{
		if (enabled)
		{
			if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
			{
				Send();
			}
		}
	}

	void OnClick () { if (enabled && trigger == Trigger.OnClick) Send(); }

	void OnDoubleClick () { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

	void UpdateImage()
	{
		if(uiSprite != null)
		{
			// An enabled button with an empty normalSprite falls through to disabledSprite when
			// one is set.
			if (IsEnabled && normalSprite != string.Empty)
			{
				uiSprite.spriteName = normalSprite;
			}
			else if (disabledSprite != string.Empty)
			{
				uiSprite.spriteName = disabledSprite;
			}

			uiSprite.MakePixelPerfect();
		}
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;

		if (tutorialTarget != null)
		{
			tutorialTarget.SendMessage("BtnAction_OnTutorialButtonPress", functionName, SendMessageOptions.DontRequireReceiver);
		}
		
		if ((tutorialTarget == null) || ((tutorialTarget != null) && (!tutTargetIsOverriding)))
		{
			// A missing target is replaced by this object and kept for later sends. A null pParam
			// becomes an empty array, so receivers always get an array.
			if (target == null) target = gameObject;

			if (pParam == null)
				pParam = new float[0];
			if (includeChildren)
			{
				// GetComponentsInChildren also returns the target's own Transform, so the target
				// itself receives the message as well.
				Transform[] children = target.GetComponentsInChildren<Transform>();
				for (int i = 0, imax = children.Length; i < imax; ++i)
				{
					children[i].gameObject.SendMessage(functionName, pParam, SendMessageOptions.DontRequireReceiver);
				}
			}
			else
			{
				target.SendMessage(functionName, pParam, SendMessageOptions.DontRequireReceiver);
			}
		}
		
	}
}
