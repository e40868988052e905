/*
 * Serializable bundle of a weapon's element, damage, area and charge stats. The constructor
 * explicitly zeroes all of them except _chargeRate and sets the element to Physical;
 * Weapon.SetWeaponStats fills them in.
 */
using UnityEngine;

[System.Serializable]
public class WeaponData 
{
	public float 		fullChargeTime; 
	public ElementType 	elementType;
	
	//Damage properties
	public float 	maxWeaponRange;		
	public float	damage;				
	public float	damageTimeLength;	
	public float	damageTriggerInterval;
	
	public float	aoeDamage;			
	public float	aoeRadius;			
	public float	aoeTimeLength;		
	public float	aoeTriggerInterval;

	//Weapon speed
	public float	_chargeRate;		
	
	/// <summary>
	/// Initializes a new instance of the WeaponData class.
	/// </summary>
	public WeaponData()
	{
		elementType = ElementType.Physical;
		fullChargeTime = 0; 
		maxWeaponRange = 0;		
		damage = 0;				
		damageTimeLength = 0;	
		damageTriggerInterval = 0;
		
		aoeDamage = 0;			
		aoeRadius = 0;			
		aoeTimeLength = 0;		
		aoeTriggerInterval = 0;
	}
}
