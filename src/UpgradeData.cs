/*
 * Serializable record of one character upgrade: its costs, prep time, rank and percentage stat
 * modifiers. Both constructors go through ResetData, so a new instance starts with zeroes, empty
 * strings and the Health type.
 */
using UnityEngine;

[System.Serializable]
public class UpgradeData 
{
	public string 				upgradeName;
	public string 				forCharacter;
	public UpgradeType 			type;
	public int 					rank;

	public int 					softCashCost;
	public int 					hardCashCost;
	public int 					prepTime;
	public int 					prepTimeInstantCost;
	public string 				effect;

	//Unlike playerstat data, all of these stats are fractional, show the total percentages
	public float				health;
	public float				shotPower;
	public float	 			range;
	public float				reloadSpeed;
	public float				aoeDOTDuration;
	public float 				aoeRadius;
	
	public float 				blitz;
	public float				dotPower;
	public float				dotLength;
	public float 				dotInterval;

	public float				aoePower;
	public float 				aoeDOTInterval;

	public float				physicalDef;
	public float				poisonDef;
	public float				fireDef;
	public float				iceDef;
	
	public string 				description;

	public bool					isLoaded;

	/// <summary>
	/// Static and not readonly, so a change applies to every instance.
	/// </summary>
	public static int 	MAX_UPGRADE_RANK = 4;

	public UpgradeData() 
	{
		ResetData();
	}

	public UpgradeData(string pCharacterName) 
	{
		ResetData();
		// Set after ResetData. ResetData never touches forCharacter, so the parameterless
		// constructor leaves it null.
		forCharacter = pCharacterName;
	}

	/// <summary>
	/// Clears everything except forCharacter, so a reset upgrade stays tied to its character.
	/// </summary>
	public void ResetData()
	{
		type				= UpgradeType.Health;
		upgradeName 		= string.Empty;
		rank 				= 0;
		softCashCost 		= 0;
		hardCashCost 		= 0;
		prepTime 			= 0;
		prepTimeInstantCost = 0;
		effect 				= string.Empty;
		
		//Ability modifiers in percentages
		health				= 0f;
		shotPower			= 0f;
		range 				= 0f;
		reloadSpeed 		= 0f;
		aoeDOTDuration 		= 0f;
		aoeRadius 			= 0f;
		
		//Raw modifiers
		//In seconds for damage over time length/interval
		blitz 				= 0f; // in seconds
		dotPower 			= 0f;
		dotLength			= 0f;
		dotInterval			= 0f;
		//Area of effect components
		aoePower			= 0f;
		aoeRadius 			= 0f;
		aoeDOTInterval		= 0f;
		//Enemy effect resistances/magnifers
		physicalDef			= 0f;
		poisonDef			= 0f;
		fireDef				= 0f;
		iceDef				= 0f;

		isLoaded			= false;
		
		description			= string.Empty;
	}
}
