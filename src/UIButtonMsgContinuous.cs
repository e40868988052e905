/*
 * Turns presses into messages: on both press and release it sends functionName to target, or to
 * every descendant, with 1 for down and 0 for up. The button's enabled state is tied to its
 * collider, and the child sprite swaps between normalSprite and disabledSprite when that state
 * changes.
 */
using UnityEngine;

public class UIButtonMsgContinuous : MonoBehaviour
{
	public string normalSprite;
    public string disabledSprite;
	public GameObject target;
	public string functionName;
	public bool includeChildren = false;
	bool mStarted = false;
	bool mHighlighted = false;
    private UISprite uiSprite;
	
	/// <summary>
	/// Whether the button is currently interactable.
	/// </summary>
    public bool IsEnabled
    {
        // Reports disabled when there is no collider; the setter does nothing without one and
        // refreshes the sprite only when the value actually changes.
        get
        {
            Collider col = collider;
            return col && col.enabled;
        }
        set
        {
            Collider col = collider;
            if (!col) return;

            if (col.enabled != value)
            {
                col.enabled = value;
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
		if (mStarted && mHighlighted)
        {
            OnHover(UICamera.IsHighlighted(gameObject));
        }
        // On the first activation this runs before Start, so uiSprite is still null and no sprite
        // is changed.
        UpdateImage();
	}
	
	void OnHover (bool isOver)
	{
	}
	
	void OnPress (bool isPressed)
	{
        if (enabled)
        {
            Send(isPressed);
        }
	}
	
	void OnClick ()
	{
	}
	
	void OnDoubleClick ()
	{
	}
    private void UpdateImage()
    {
        if (uiSprite != null)
        {
            // An enabled button with an empty normalSprite also falls through to disabledSprite;
            // when disabledSprite is empty too, the sprite name is left unchanged.
            if (IsEnabled && normalSprite != string.Empty)
            {
                uiSprite.spriteName = normalSprite;
            }
            else if(disabledSprite != string.Empty)
            {
                uiSprite.spriteName = disabledSprite;
            }

            uiSprite.MakePixelPerfect();
        }
    }
	
	void Send (bool pIsPressed)
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		
		int isPressed = 0;
		isPressed = pIsPressed ? 1 : 0;
		
		if (includeChildren)
		{
			// GetComponentsInChildren includes target itself, so with includeChildren the target
			// also receives the message, once.
			Transform[] children = target.GetComponentsInChildren<Transform>();
			for (int i = 0, imax = children.Length; i < imax; ++i)
			{
				children[i].gameObject.SendMessage(functionName, isPressed, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			target.SendMessage(functionName, isPressed, SendMessageOptions.DontRequireReceiver);
		}
	}

}
