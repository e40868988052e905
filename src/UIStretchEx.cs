using UnityEngine;

/// <summary>
/// Stretches this object's scale to the screen size.
/// </summary>
[AddComponentMenu("NGUI/UI/Stretch Ex")]
public class UIStretchEx : MonoBehaviour
{
	void Update ()
	{
		transform.localScale = new Vector3(Screen.width, Screen.height, transform.localScale.z);
	}
}
