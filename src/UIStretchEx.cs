using UnityEngine;

/// <summary>
/// Stretches this object's scale to the screen size, times relativeSize, on the chosen axes.
/// </summary>
[AddComponentMenu("NGUI/UI/Stretch Ex")]
public class UIStretchEx : MonoBehaviour
{
	public enum Style
	{
		None,
		Horizontal,
		Vertical,
		Both,
	}
	
	public Style style = Style.Both;
	public Vector2 relativeSize = Vector2.one;
	
	void Update ()
	{
		if (style == Style.None) return;
		
		Vector3 scale = transform.localScale;
		if (style == Style.Horizontal || style == Style.Both) scale.x = relativeSize.x * Screen.width;
		if (style == Style.Vertical || style == Style.Both) scale.y = relativeSize.y * Screen.height;
		if (transform.localScale != scale) transform.localScale = scale;
	}
}
