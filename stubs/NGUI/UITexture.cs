// Stand-in for NGUI's UITexture (NGUI 2.x): a widget holding its texture, drawn nowhere.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
