// Stand-in for NGUI's TweenColor (NGUI 2.x): tweens the color of the object's widget (else its renderer's material) over time.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;
	bool mLooked;
	Color mColor = Color.white;

	/// <summary>
	/// This stub colors only a widget or the renderer's material; NGUI's TweenColor also tweens a
	/// Light on the object.
	/// </summary>
	public Color color
	{
		get
		{
			Find();
			if (mWidget != null) return mWidget.color;
			if (renderer != null) return renderer.material.color;
			return mColor;
		}
		set
		{
			Find();
			if (mWidget != null) mWidget.color = value;
			else if (renderer != null) renderer.material.color = value;
			mColor = value;
		}
	}

	void Find()
	{
		if (mLooked) return;
		mLooked = true;
		mWidget = GetComponentInChildren<UIWidget>();
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		color = Color.Lerp(from, to, factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;

		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
