/*
 * A simpler preview slot than the character-select display. It loads a model through MenuManager
 * at near-zero scale and keeps the BaseCharacter handed back to SetCharacter. On unload it
 * destroys that model at once, with no tweens or load ordering.
 */
using UnityEngine;

public class UICharacterUpgradeButton : MonoBehaviour 
{
	public GameObject modelSpawnPoint;
	
	public Vector3 modelSpawnSize = new Vector3((0.075f/3), (0.075f/3), (0.075f/3));
	
	private bool _isEmpty;
	private bool _isModelShowing = false;
	private UIButtonMessageEx _myBtnMsg;
	
	private BaseCharacter _myCharObj;
	
	public bool IsEmpty
	{
		get
		{
			return _isEmpty;
		}
	}
	
	public void Initialize()
	{
		_isEmpty = true;
		_isModelShowing = false;
		
		_myBtnMsg = this.gameObject.GetComponent<UIButtonMessageEx>();
		
		this.Show();
	}
	
	public void Show()
	{
		gameObject.SetActiveRecursively(true);
	}
	
	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	public void LoadCharacter(CharacterData pCharData)
	{
		// Initialize marks the slot empty, so SetAsEmpty(false) must come first for a load to
		// happen.
		if(_isEmpty)
		{
			return;
		}
		MenuManager.Instance.LoadPreviewCharacter( pCharData, Quaternion.identity, Vector3.one*0.0001f, SetCharacter);
	}
	
	public void SetCharacter(BaseCharacter pChar)
	{
		_myCharObj = pChar;
		
		_isModelShowing = true;
	}
	
	public void UnloadCharacter()
	{
		if (_myCharObj != null)
		{
			GameObject destroyObj = _myCharObj.gameObject;
			_myCharObj = null;
			Destroy(destroyObj);
		}
		
		_isModelShowing = false;
	}
	
	public void SetAsEmpty( bool pIsEmpty )
	{
		_isEmpty = pIsEmpty;
		// Needs Initialize to have fetched _myBtnMsg.
		_myBtnMsg.enabled = !pIsEmpty;
	}
}
