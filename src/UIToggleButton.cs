/*
 * Swaps a sprite between its on and off names on each click, starting from startToggledOn.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/ToggleButton")]
public class UIToggleButton : MonoBehaviour
{
	public bool startToggledOn = false;
	public string toggleOnSpriteName;
	public string toggleOffSpriteName;
	
	private bool _isToggledOn;
	
	private UISprite _buttonSprite;
	
	public void Awake()
	{
		_isToggledOn = startToggledOn;
		
		// Takes the first UISprite found on this object or its children; SetToggle writes to it,
		// so it must be found before the first SetToggle.
		_buttonSprite = gameObject.GetComponentInChildren<UISprite>();
		
		SetToggle( _isToggledOn );
	}
	
	public void OnClick()
	{
		_isToggledOn = !_isToggledOn;
		
		SetToggle( _isToggledOn );
	}
	
	public void SetToggle( bool pIsToggledOn )
	{
		_isToggledOn = pIsToggledOn;
		
		if( _isToggledOn )
			_buttonSprite.spriteName = toggleOnSpriteName;
		else
			_buttonSprite.spriteName = toggleOffSpriteName;
	}
}
