/*
 * Fires pooled projectiles whose launch speed builds while charging. SetWeaponStats copies
 * character stats into a fresh WeaponData. Initialize also fills a pool of inactive projectiles
 * and activates the weapon. InitForMenu leaves the pool empty and does not activate it, so shots
 * there return at once. ChargeUp raises the speed up to the weapon's range. Shoot and
 * ShootFixedCharge reuse the first inactive projectile or grow the pool by one, launch it along
 * the start point's forward axis, and reset the charge.
 */
using UnityEngine;

/// <summary>
/// Weapon object referenced by chars and enemies/creatures.
/// </summary>
public class Weapon : MonoBehaviour 
{
	private Projectile[] _projectilePool;
	public Transform projectileStartPoint;

	public GameObject projectilePrefab;
	
	public string projectileLayer;
	
	public WeaponData myWeaponData;

	/// <summary>
	/// Gates ShootFixedCharge; Initialize sets it true and CleanUp sets it false.
	/// </summary>
	public bool _isActive = false;

	/// <summary>
	/// This is only the starting count, and the pool grows past it when every projectile is in
	/// flight.
	/// </summary>
	public int _poolSize = 2;
	
	//Stats for instance
	public float _currentProjectileSpeed;
	public Vector3 ProjectileDirection = Vector3.right;
	
	/// <summary>
	/// Gets the weapon's current charge.
	/// </summary>
	public float CurrentCharge
	{
		// The charge is the launch speed itself.
		get { return _currentProjectileSpeed; }
	}
	
	public float CurrentChargePercent
	{
		// Fraction of the cap, for example speed 6 with range 12 gives 0.5.
		get { return _currentProjectileSpeed / myWeaponData.maxWeaponRange; }
	}
	
	#region Initialization
	
	public void InitForMenu(CharacterData pCharData)
	{
		SetWeaponStats(pCharData);
		_projectilePool = new Projectile[0];
	}
	
	/// <summary>
	/// Initialize this weapon component.
	/// </summary>
	public void Initialize(CharacterData pCharData)
	{
		SetWeaponStats(pCharData);
		
		_projectilePool = new Projectile[ _poolSize ];
		
		GameObject newObj = null;
		
		for (int i = 0; i < _poolSize; i++)
		{
			newObj = Instantiate(projectilePrefab, projectileStartPoint.transform.position, projectilePrefab.transform.localRotation) as GameObject;
			
			_projectilePool[i] = newObj.GetComponent<Projectile>();
			_projectilePool[i].Initialize(transform, myWeaponData, gameObject.layer);
			
			// Inactive means free to the pool search in ShootFixedCharge.
			_projectilePool[i].gameObject.SetActive(false);
		}
		
		_isActive = true;
	}
	
	/// <summary>
	/// Clean up this weapon object when destroyed.
	/// </summary>
	public void CleanUp()
	{
		for (int i = 0; i < _projectilePool.Length; i++)
		{
			if (_projectilePool[i] != null)
			{
				Destroy(_projectilePool[i].gameObject);
			}
		}
		
		_isActive = false;
	}
	
	public void SetWeaponStats(CharacterData pCharData)
	{
		myWeaponData = new WeaponData();
		myWeaponData.elementType = pCharData.elementType;
		myWeaponData.damage = pCharData.shotPower;
		myWeaponData.damageTimeLength = pCharData.dotLength;
		myWeaponData.damageTriggerInterval = pCharData.dotIntervalDelay;
		myWeaponData.aoeDamage = pCharData.aoePower;
		myWeaponData.aoeRadius = pCharData.aoeRadius;
		myWeaponData.aoeTimeLength = pCharData.aoeDOTDuration;
		myWeaponData.aoeTriggerInterval = pCharData.aoeDOTInterval;
		myWeaponData.maxWeaponRange = pCharData.range;
		myWeaponData.fullChargeTime = pCharData.reloadSpeed;
		// Charging from zero reaches the range cap after fullChargeTime seconds. For example,
		// range 20 and reload 2 charge at 10 per second.
		myWeaponData._chargeRate = myWeaponData.maxWeaponRange / myWeaponData.fullChargeTime;
	}
	
	#endregion Initialization
	
	/// <summary>
	/// Sets the weapon damage.
	/// </summary>
	public void SetWeaponDamage(float pDamage)
	{
		myWeaponData.damage = pDamage;
		for (int i = 0; i < _projectilePool.Length; i++)
		{
			_projectilePool[i].Damage = pDamage;
		}
	}
	
	/// <summary>
	/// Sets the weapon upgrade material.
	/// </summary>
	public void SetUpgradeMaterial(Material pMaterial)
	{
		for (int i = 0; i < _projectilePool.Length; i++)
		{
			Projectile proj = _projectilePool[i].GetComponent<Projectile>();
			proj.SetMaterial(pMaterial);
		}
	}
	
	#region Public Shooting Functions
	
	/// <summary>
	/// Shoots a projectile with a specific charge amount.
	/// </summary>
	public void ShootFixedCharge(float pChargeSpeed)
	{
		ShootFixedCharge(pChargeSpeed, 1f);
	}
	
	/// <summary>
	/// Shoots a projectile with a specific charge amount.
	/// </summary>
	public void ShootFixedCharge(float pChargeSpeed, float pDamagePercent)
	{
		if (!_isActive)
		{
			return;
		}
		
		Projectile requestProjectile = null;
		int projectileIndex = -1;
		
		#region Find Free Projectile
		for (int i = 0; i < _projectilePool.Length; i++)
		{
			// A projectile counts as free when its object is inactive in the hierarchy.
			if (!_projectilePool[i].gameObject.activeInHierarchy)
			{
				projectileIndex = i;
				break;
			}
		}
		#endregion Find Free Projectile
		
		#region Create New Projectile
		// With none free, the array is copied into one a slot longer; the pool never shrinks.
		if(projectileIndex == -1)
		{
			GameObject newObj = Instantiate(projectilePrefab, projectileStartPoint.transform.position, projectilePrefab.transform.localRotation) as GameObject;
			requestProjectile = newObj.GetComponent<Projectile>();
			requestProjectile.Initialize(transform, myWeaponData, gameObject.layer);
			
			Projectile[] newArray = new Projectile[_projectilePool.Length+1];
			
			for(int i=0; i< _projectilePool.Length; ++i)
			{
				newArray[i] = _projectilePool[i];
			}
			
			newArray[newArray.Length - 1] = requestProjectile;
			
			_projectilePool = newArray;
		}
		else if( projectileIndex > -1)
		{
			requestProjectile = _projectilePool[projectileIndex];
		}
		#endregion Create New Projectile
		
		// Parenting, zeroing the local pose and unparenting puts the projectile exactly at the
		// start point's position and facing, then lets it fly free of the weapon.
		requestProjectile.transform.parent = projectileStartPoint;
		requestProjectile.transform.localPosition = Vector3.zero;
		requestProjectile.transform.localRotation = Quaternion.identity;
		requestProjectile.transform.parent = null;
		
		GameManager.SetLayerRecursively( requestProjectile.gameObject, LayerMask.NameToLayer(projectileLayer) );
		
		requestProjectile.Activate( pDamagePercent );
		
		// Speed equals the charge, so a zero charge leaves the projectile at rest.
		requestProjectile.myRigidbody.velocity = projectileStartPoint.forward * pChargeSpeed;
		
		// The charge is cleared after every shot, including fixed-charge shots that never used it.
		ResetWeapon();
	}
	
	/// <summary>
	/// Shoot the weapon.  Called when button state has changed.
	/// </summary>
	public void Shoot()
	{
		ShootFixedCharge(CurrentCharge);
	}
	
	/// <summary>
	/// Increases this weapon's charge level.  Used for aiming shots and chargeups.
	/// </summary>
	public void ChargeUp()
	{
		// Scaled by deltaTime so charging is frame-rate independent, then clamped to the range.
		_currentProjectileSpeed += myWeaponData._chargeRate * Time.deltaTime;
		
		if (_currentProjectileSpeed > myWeaponData.maxWeaponRange)
		{
			_currentProjectileSpeed = myWeaponData.maxWeaponRange;
		}
	}
	
	public void ResetWeapon()
	{
		_currentProjectileSpeed = 0;
	}
	
	#endregion
}
