// Stand-in for NGUI's UISprite (NGUI 2.x): a widget holding its sprite name and fill amount (0-1), drawn nowhere.
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName;

	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
