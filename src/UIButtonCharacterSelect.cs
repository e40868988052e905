/*
 * Tracks the character model attached to a character-select button, set through SetCharacter and
 * removed through UnloadCharacter.
 */
using UnityEngine;

public class UIButtonCharacterSelect : MonoBehaviour
{
	public Transform charSpawnPoint;
	public Vector3 charSpawnSize = new Vector3(0.025f, 0.025f, 0.025f);

	private GameObject		_curCharModel = null;
	private bool			_isCharLoaded = false;
	
	public bool IsCharacterLoaded
	{
		get
		{
			// True only while the flag is set and the model object has not been destroyed, since a
			// destroyed GameObject tests false.
			return (_isCharLoaded && (_curCharModel) ? true : false);
		}
	}
	
	public void Initialize()
	{	
		_isCharLoaded = false;
	}
	
	public void LoadCharacter(CharacterData pCharData)
	{
	}

	public void SetCharacter(BaseCharacter pChar)
	{
		_curCharModel = pChar.gameObject;
		_isCharLoaded = true;
	}

	public void UnloadCharacter()
	{
		GameObject.Destroy(_curCharModel);
		Resources.UnloadUnusedAssets();
		
		_isCharLoaded = false;
	}
}
