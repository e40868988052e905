// Stand-in for NGUI's UIWidget (NGUI 2.x): base of labels, sprites and textures; holds color, alpha and depth and draws nothing.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth = 0;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	/// <summary>Nothing is drawn and no art has a size here, so the widget keeps its scale.</summary>
	public virtual void MakePixelPerfect()
	{
	}
}
