using System.Collections;
using UnityEngine;

/// <summary>
/// Base for game characters: health, weapon cooldown, accessory slots and defence boosts.
/// </summary>
public class BaseCharacter : MonoBehaviour
{
	public CharacterData myData;
	public Transform 	 leftHandPoint,										// Point at which the characters left hand accessory will be attached
						 rightHandPoint,									// Point at which the characters right hand accessory will be attached
						 leftBootPoint,										// Point at which the characters left boot accessory will be attached
						 rightBootPoint,									// Point at which the characters right boot accessory will be attached
						 leftWeaponPoint,									// Point at which the characters left weapon accessory will be attached
						 rightWeaponPoint,									// Point at which the characters right weapon accessory will be attached
						 torsoPoint,										// Point at which the characters torso accessory will be attached
						 headPoint,											// Point at which the characters head accessory will be attached
						 maskPoint;											// Point at which the characters mask accessory will be attached
	protected float		 tmrWeaponCooldown;									// Weapon cooldown progress

	protected float		_weaponCooldownVal;									// Cooldown value to wait in between shots

	protected bool		_isPaused;											// Pause flag, disable input
	
	protected Weapon _currentWeapon;											// Current weapon the character is holding

	// Interfaces
	protected GameRoundControl _gameRoundControl;							// Interface with the global game round control
	
	// Accessories to attach to the weapon of the character from the appropriate .weapon file
	protected GameObject _curLeftHandAccessory,		// Current left hand accessory object
						 _curRightHandAccessory,	// Current right hand accessory object
						 _curLeftBootAccessory,		// Current left boot accessory object
						 _curRightBootAccessory,	// Current right boot accessory object
						 _curLeftWeaponAccessory,	// Current left weapon accessory object
						 _curRightWeaponAccessory,	// Current right weapon accessory object
						 _curTorsoAccessory,		// Current torso accessory object
						 _curHeadAccessory,			// Current head accessory object
						 _curMaskAccessory;			// Current mask accessory object

	protected int 	 	level = 1;												// Character's level in the world
	protected float		health = 100,											// Current health of the character
						 maxHealth = 100;										// Max. health

	// Combat flags
	protected bool _canShoot = true;

	public float Health					// Health property
	{
		get
		{
			return health;
		}
		set
		{
			health = value;
		}
	}

	public float HealthMax				// Max health property
	{
		get
		{
			return maxHealth;
		}
	}

	public Weapon CurrentWeapon			// Get the current weapon accessory data
	{ 
		get 
		{ 
			return _currentWeapon;
		}
	}

	public float CurrentWeaponCooldown	// Returns the current weapon cooldown time
	{
		get
		{
			return tmrWeaponCooldown;
		}
	}

	public float CurrentWeaponCooldownPercent
	{
		get
		{
			// With no cooldown set it reports 1, read as fully ready.
			if(_weaponCooldownVal > 0)
				return tmrWeaponCooldown/_weaponCooldownVal;
			else
				return 1.0f;
		}
	}

	// Properties for fetching the gameobject reference of every slot per accessory
	public GameObject LeftHandAccessory
	{
		get { return _curLeftHandAccessory; }
		set { _curLeftHandAccessory = value; }
	}

	public GameObject RightHandAccessory
	{
		get { return _curRightHandAccessory; }
		set { _curRightHandAccessory = value; }
	}

	public GameObject LeftBootAccessory
	{
		get { return _curLeftBootAccessory; }
		set { _curLeftBootAccessory = value; }
	}

	public GameObject RightBootAccessory
	{
		get { return _curRightBootAccessory; }
		set { _curRightBootAccessory = value; }
	}

	public GameObject LeftWeaponAccessory
	{
		get { return _curLeftWeaponAccessory; }
		set { _curLeftWeaponAccessory = value; }
	}

	public GameObject RightWeaponAccessory
	{
		get { return _curRightWeaponAccessory; }
		set { _curRightWeaponAccessory = value; }
	}

	public GameObject TorsoAccessory
	{
		get { return _curTorsoAccessory; }
		set { _curTorsoAccessory = value; }
	}

	public GameObject HeadAccessory
	{
		get { return _curHeadAccessory; }
		set { _curHeadAccessory = value; }
	}

	public GameObject MaskAccessory
	{
		get { return _curMaskAccessory; }
		set { _curMaskAccessory = value; }
	}

	/**
	 * Initialize the character, by settings pointers to required objects and values
	 */
	public virtual void Initialize(GameRoundControl pRoundControl, CharacterData pCharacterData)
	{
	}

	public virtual void Activate()
	{
	}

	public virtual void Deactivate()
	{
	}

	/**
	 * Plays the correct SFX depending on the class type
	 */
	public void PlayShootSFX()
	{
		switch(myData.classType)
		{
			case ClassType.Archer:
				_gameRoundControl.sfxContainer.PlayClip("Arrow_Shoot");
				break;
			case ClassType.FireMage:
			case ClassType.IceMage:
			case ClassType.DragonRider:
			case ClassType.Dragon:
				// Random.Range with ints excludes the upper bound, so this picks clips 1 to 4.
				int rand = UnityEngine.Random.Range(1, 5);
				_gameRoundControl.sfxContainer.PlayClip("Fireball_Shoot_" + rand.ToString());
				break;
		}

	}

	public virtual void ApplyDamageBoost(float pDamageBoost)
	{
		// Adds to the weapon data's base damage rather than to earlier boosts.
		this.CurrentWeapon.SetWeaponDamage(this.CurrentWeapon.myWeaponData.damage + pDamageBoost);
	}
	
	/// <summary>
	/// Defence boosts add up on myData with no time limit applied; unlisted elements are ignored.
	/// </summary>
	public virtual void ApplyDefenceBoost(float pDefBoost, ElementType pElementType)
	{
		DefenceBoostData tempData = new DefenceBoostData(pElementType, pDefBoost);
		
		switch(tempData.element)
		{
			case ElementType.Fire:
				this.myData.fireDefence += tempData.boostValue;
				break;
			case ElementType.Ice:
				this.myData.iceDefence += tempData.boostValue;
				break;
			case ElementType.Physical:
				this.myData.physicalDefence += tempData.boostValue;
				break;
			case ElementType.Poison:
				this.myData.poisonDefence += tempData.boostValue;
				break;
		}
	}
	
	/**
	 * Apply damage to the character
	 */
	public virtual void ApplyDamage(float pDamage, ElementType pElementType)
	{
		
	}

	/**
     * Heals the character health by a certain amount
     */
    public virtual void HealHealth(int pHealthPoints)
    {
        Health += pHealthPoints;
        if(Health > HealthMax)
            Health = HealthMax;
    }

    /**
     * Fully heal the source's health, and return the amount healed
     */
    public virtual int HealHealthFully()
    {
        // Truncates to int, so with 99.5 of 100 health this heals 0.
        int healAmt = (int)(HealthMax - Health);

        HealHealth(healAmt);

        return healAmt;
    }

	/**
	 * Shoot
	 */
	public virtual void Shoot()
	{
		// Cooldown weapon
		_canShoot = false;
		// _canShoot turns back on only after the cooldown coroutine ends.
		StartCoroutine(__CooldownWeapon());
	}

	/**
	 * Animation methods
	 */
	public virtual void PlayIdleAnim()
	{
		
	}

	public virtual void PlayMenuIdleAnim()
	{
		
	}

	public virtual void PlayWalkAnim()
	{
		
	}

	public virtual void PlayWinAnim()
	{
		
	}

	public virtual void PlayWinThenIdleAnim()
	{
		
	}

	public virtual void PlayWinThenMenuIdleAnim()
	{
		
	}

	/**
	 * Pause character, interrupting current movement
	 */
	public virtual void PauseAction()
	{
		// Stops any HOTween tween moving this transform; unpausing does not restart it.
		Holoville.HOTween.HOTween.Kill(this.gameObject.transform);
		_isPaused = true;
	}

	/**
	 * Resume character, continuing paused movement
	 */
	public virtual void UnpauseAction()
	{
		_isPaused = false;
	}

	private IEnumerator __CooldownWeapon()
	{
		tmrWeaponCooldown = 0;
		while(tmrWeaponCooldown < _weaponCooldownVal)
		{
			tmrWeaponCooldown += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		_canShoot = true;
		yield return new WaitForEndOfFrame();
	}
}
