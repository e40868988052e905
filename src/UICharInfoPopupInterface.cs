/*
 * Fills a character info popup from a CharacterData record: name, class, health, element icon,
 * attack values and defence percentages. It then asks GameManager to spawn a model at
 * charSpawnPoint. SetCharacter is the callback that receives that model and adjusts it for the UI.
 */
using UnityEngine;

public class UICharInfoPopupInterface : MonoBehaviour 
{
	// character info
	public UILabel lblCharName;
	public UILabel lblClassType;
	public UILabel lblHealthValue;
	public UISprite icoElementType;

	// character stats
	public UILabel lblDamageVal;
	public UILabel lblRadiusVal;
	public UILabel lblDurationVal;

	// character defence
	public UILabel lblPhysicalDefVal;
	public UILabel lblPoisonDefVal;
	public UILabel lblFireDefVal;
	public UILabel lblIceDefVal;

	// character spawn point
	public Transform charSpawnPoint;
	public static Vector3 CHAR_SPAWN_SIZE = new Vector3(0.6f, 0.6f, 0.6f);
	
	// character data to migrate
	private CharacterData characterData;
	
#region UI Interfaces
	
	public void BtnAction_CloseWindow()
	{
		Destroy (this.gameObject);
	}

	public void Initialize(CharacterData pCharData)
	{
		this.characterData = pCharData;

		// set character info
		lblCharName.text = pCharData.displayCharName;
		lblClassType.text = pCharData.classType.ToString();
		lblHealthValue.text = pCharData.health.ToString();
		// The element type's string form is appended to StrengthElement_ to pick the sprite.
		icoElementType.spriteName = "StrengthElement_" + pCharData.elementType;

		// set attacl
		lblDamageVal.text = pCharData.shotPower.ToString();
		lblRadiusVal.text = pCharData.aoeRadius.ToString();
		lblDurationVal.text = pCharData.aoeDOTDuration.ToString() + "/s";

		// set defenses
		lblPhysicalDefVal.text = pCharData.physicalDefence.ToString() + "%";
		lblPoisonDefVal.text = pCharData.poisonDefence.ToString() + "%";
		lblFireDefVal.text = pCharData.fireDefence.ToString() + "%";
		lblIceDefVal.text = pCharData.iceDefence.ToString() + "%";

		// The model is spawned at 0.6 scale through CHAR_SPAWN_SIZE, and GameManager hands it to
		// SetCharacter.
		GameManager.Instance.SpawnCharacterForMenu(pCharData, charSpawnPoint, Quaternion.identity, CHAR_SPAWN_SIZE, SetCharacter);
	}
	
#endregion

	public void SetCharacter(BaseCharacter pCharacter)
	{
		// The as cast yields null for non-enemy characters, so only enemies get their animation
		// object rescaled to 375.
		EnemyController tEnemyController = pCharacter as EnemyController;
		
		// set enemy size
		if(tEnemyController)
			tEnemyController.myAnimation.gameObject.transform.localScale = Vector3.one * 375f;
		// Every object in the model's hierarchy is moved to the NGUI UI layer, not only the root.
		GameManager.SetLayerRecursively(pCharacter.gameObject, LayerMask.NameToLayer(GlobalGUIValues.LAYER_NGUI_UI));
	}
}
