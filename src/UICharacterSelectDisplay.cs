/*
 * Drives one character-select slot: Initialize fills its labels and icons from a CharacterData,
 * and LoadModel and UnloadModel spawn and remove a 3D preview model with short scale tweens. The
 * _isLoading and _isUnloading flags make each coroutine wait a frame at a time until the other has
 * finished, so a load and an unload never overlap. Once a load has finished growing the model, the
 * callback passed to Initialize runs.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class UICharacterSelectDisplay : MonoBehaviour 
{
	[HideInInspector] public ClassType classType;
	
	public UILabel lblCharName;
	public UILabel lblRecruited;
	public UILabel lblClassType;
	public UISprite icoClassType;
	public UISprite icoBestAgainst;
	
	public GameObject modelSpawnPoint;
	
	public static Vector3 CHAR_SPAWN_SIZE = new Vector3(0.75f, 0.75f, 0.75f);
	
	private bool _isEmpty;
	private bool _isModelShowing = false;
	private UIButtonMessageEx _myBtnMsg;
	
	private BaseCharacter _myCharacter;
	
	[HideInInspector] public int modelRank;
	
	private CharacterData _myCharData;
	public CharacterData MyCharacterData	{	get { return _myCharData; }	}
	
	private Action _onCharLoadCallback;
	
	private bool _isLoading;
	private bool _isUnloading;
	
	public bool IsEmpty
	{
		get
		{
			return _isEmpty;
		}
	}
	
	public void Initialize(CharacterData pCharData, Action pOnNewPanelCharLoad)
	{
		// A slot starts empty, so LoadModel does nothing until SetAsEmpty(false) is called.
		_isEmpty = true;
		_isModelShowing = false;
		
		this._myCharData = pCharData;
		_myBtnMsg = this.gameObject.GetComponent<UIButtonMessageEx>();
		this._onCharLoadCallback = pOnNewPanelCharLoad;
		
		classType = pCharData.classType;
		
        lblCharName.text = pCharData.displayCharName;
        lblClassType.text = pCharData.classType.ToString();
        // Sprite names are the prefix plus the enum value's name, so the atlas needs one
        // StrengthElement_ sprite for each element value used.
        icoClassType.spriteName = "StrengthElement_" + pCharData.elementType.ToString();
        icoBestAgainst.spriteName = "StrengthElement_" + pCharData.elementBestAgainst.ToString();
        
		_isLoading = false;
		_isUnloading = false;
		
		bool isPartyMember = GameManager.Instance.playerData.IsPartyMember(pCharData.charID);
		SetRecruitState(pCharData.recruiteState, isPartyMember);
		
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
	
	public void LoadModel(CharacterData pCharData)
	{
		if(_isEmpty)
		{
			return;
		}
		StartCoroutine( __LoadModel( pCharData ) );
		
	}
	
	private IEnumerator __LoadModel( CharacterData pCharData )
	{
		while( _isUnloading )
		{
			yield return new WaitForEndOfFrame();
		}
		
		_isLoading = true;
		// The model spawns at near-zero scale, and SetCharacter, passed as the spawn callback,
		// grows it afterwards.
		GameManager.Instance.SpawnCharacterForMenu(pCharData, modelSpawnPoint.transform, Quaternion.identity, Vector3.one * 0.0001f, SetCharacter);
	}
	
	public void SetCharacter(BaseCharacter pChar)
	{
		StartCoroutine( __SetCharacter( pChar ) );
	}
	
	private IEnumerator __SetCharacter(BaseCharacter pChar)
	{
		_myCharacter = pChar;

		_isModelShowing = true;
		// Grows the model to CHAR_SPAWN_SIZE over 0.15 seconds and waits for the tween to finish
		// before reporting the load as done.
		yield return StartCoroutine(HOTween.To(_myCharacter.transform, 0.15f, new TweenParms().Prop("localScale", CHAR_SPAWN_SIZE)).WaitForCompletion());

		_onCharLoadCallback();
		
		_isLoading = false;
	}
	
	public void UnloadModel()
	{
		StartCoroutine( __UnloadModel() );
	}
	
	private IEnumerator __UnloadModel()
	{
		while( _isLoading)
		{
			yield return new WaitForEndOfFrame();
		}
		_isUnloading = true;
		
		if (_myCharacter != null)
		{
			// Unparented first, so the shrink tween scales the model in world space rather than
			// under the slot's transform.
			_myCharacter.transform.parent = null;
			
			yield return StartCoroutine(HOTween.To(_myCharacter.transform, 0.15f, new TweenParms().Prop("localScale", Vector3.one * 0.0001f)).WaitForCompletion());
			GameObject destroyObj = _myCharacter.gameObject;
			_myCharacter = null;
			Destroy(destroyObj);
			
			// Asks Unity to release assets that are no longer referenced.
			Resources.UnloadUnusedAssets();
			
			//wait for character to be destroyed
			yield return new WaitForEndOfFrame();
		}
	
		_isUnloading = false;
		_isModelShowing = false;
	}
	
	public void SetAsEmpty( bool pIsEmpty )
	{
		_isEmpty = pIsEmpty;
		// _myBtnMsg is fetched in Initialize, so Initialize must run first; an empty slot also
		// stops sending button messages.
		_myBtnMsg.enabled = !pIsEmpty;
	}
	
	public void SetRecruitState(RecruitState pRecruitState, bool pIsPartyMember)
	{
		_myCharData.recruiteState = pRecruitState;
		
		// A recruited character shows In Party only when also in the party; every other state
		// except UnDelivered clears the label.
		if(_myCharData.recruiteState == RecruitState.Recruited && pIsPartyMember)
		{
            lblRecruited.text = "In Party";
		}
		else if(_myCharData.recruiteState == RecruitState.UnDelivered)
		{
			lblRecruited.text = "Arriving in...";
		}
		else
		{
			lblRecruited.text = string.Empty;
		}
		this.Show();
	}
}
