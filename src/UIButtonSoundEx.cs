using UnityEngine;

/// <summary>
/// Simple example script of how a button can play a sound when the mouse hovers over it or it gets clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Sound Ex")]
public class UIButtonSoundEx : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;

	void OnHover (bool isOver)
	{
		if (enabled)
		{
            // Each trigger plays on exactly one edge: hover enter, hover exit, press down, release
            // or click. A disabled component stays silent.
            if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))
            {
				AudioManager.Instance.PlaySFXClip(this.audioClip, AudioPriority.Menu);
			}
		}
	}

	void OnPress (bool isPressed)
	{
		if (enabled )
        {
            if((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
            {
				AudioManager.Instance.PlaySFXClip(this.audioClip, AudioPriority.Menu);
			}
		}
	}

	void OnClick ()
	{
        if(enabled  && trigger == Trigger.OnClick)
        {
			AudioManager.Instance.PlaySFXClip(this.audioClip, AudioPriority.Menu);
        }
	}
}
