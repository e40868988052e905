/*
 * Holds one character's catalog and progression data: costs, timers, element, combat stats, their
 * ranks and caps, recruit state and the asset bundle fields it inherits. The parameterless
 * constructor sets defaults, the copy constructor and Copy duplicate the fields, and ApplyUpgrade
 * and ApplyAllCharUpgrades change the combat stats in place by summing upgrade values onto them.
 * EnemyController takes health, reloadSpeed and range from it and reads the four defence values as
 * percentages.
 */
using UnityEngine;

[System.Serializable]
public class CharacterData : BaseAssetBundleData {

  public string internalCharName;
  public string displayCharName;
  public int charID;
  public ClassType classType;
  public string description;
  public bool isHidden;
  public int lvlUnlocked;
  public int costSC;
  public int costHC;
  public float deliverTime;
  public float deliverCost;
  public float recoveryTime;
  public float recoveryCost;
  public ElementType elementType;
	public ElementType elementBestAgainst;
  public float health;
  public float shotPower;
  public float range;
  public float reloadSpeed;
  public float aoeDOTDuration;
  public float aoeRadius;
  public float blitzStrength;
	/// <summary>
	/// Defences are percentages of incoming damage removed for the matching element by
	/// EnemyController's damage code, so 20 blocks a fifth.
	/// </summary>
	public double physicalDefence;
  public double poisonDefence;
  public double fireDefence;
  public double iceDefence;

  public float dotPower;
  public float dotLength;
  public float dotIntervalDelay;
  public float aoePower;
  public float aoeDOTInterval;
	public float fullChargeTime;
	public float maxWeaponSpeed;

	/// <summary>
	/// Rank fields are only copied here; no method in this class changes them.
	/// </summary>
	public int healthRank;
  public int shotPowerRank;
  public int rangeRank;
  public int reloadSpeedRank;
  public int aoeDOTDurationRank;
  public int aoeRadiusRank;
  public int blitzStrRank;

	public float maxHealth;
  public float maxShotPower;
  public float maxRange;
  public float maxReloadSpeed;
  public float maxAOEDOTDuration;
  public float maxAOERadius;
  public float maxBlitzStrength;
	public float maxPhysicalDef;
  public float maxPoisonDef;
  public float maxFireDef;
  public float maxIceDef;

  /// <summary>
  /// System.DateTime is a value type, so Copy gives the copy its own timestamps.
  /// </summary>
  public System.DateTime curDeliveryTime;
  public System.DateTime curRecoveryTime;
  public System.DateTime curLastPlayTime;

  public RecruitState recruiteState;

  public bool isLoaded;

	
	/// <summary>
	/// Starts a character hidden, locked and with charID -1. Fields this constructor skips, such as
	/// displayCharName, elementBestAgainst, aoeRadiusRank, maxBlitzStrength and curLastPlayTime,
	/// keep their C# defaults: null, the zero enum value, 0 and DateTime.MinValue.
	/// </summary>
	public CharacterData() {
    this.internalCharName = string.Empty;
    this.charID = -1;
    this.classType = ClassType.Archer;
    this.description = string.Empty;
    this.isHidden = true;
    this.lvlUnlocked = 0;
    this.costSC = 0;
    this.costHC = 0;
    this.deliverTime = 0;
    this.deliverCost = 0;
    this.recoveryTime = 0;
    this.recoveryCost = 0;
    this.elementType = ElementType.Physical;
    this.health = 0;
    this.shotPower = 0;
    this.range = 0;
    this.reloadSpeed = 0;
    this.aoeDOTDuration = 0;
    this.aoeRadius = 0;
    this.blitzStrength = 0;
    this.physicalDefence = 0;
    this.poisonDefence = 0;
    this.fireDefence = 0;
    this.iceDefence = 0;
    this.dotPower = 0;
    this.dotLength = 0;
    this.dotIntervalDelay = 0;
    this.aoePower = 0;
    this.aoeDOTInterval = 0;
    this.fullChargeTime = 0;
    this.maxWeaponSpeed = 0;
    this.healthRank = 0;
    this.shotPowerRank = 0;
    this.rangeRank = 0;
    this.reloadSpeedRank = 0;
    this.aoeDOTDurationRank = 0;
    this.blitzStrRank = 0;
    this.maxHealth = 0;
    this.maxShotPower = 0;
    this.maxReloadSpeed = 0;
    this.maxRange = 0;
    this.maxAOEDOTDuration = 0;
    this.maxAOERadius = 0;
    this.maxPhysicalDef = 0;
    this.maxPoisonDef = 0;
    this.maxFireDef = 0;
    this.maxIceDef = 0;
    this.curDeliveryTime = new System.DateTime();
    this.curRecoveryTime = new System.DateTime();
    this.recruiteState = RecruitState.Locked;
    this.isLoaded = false;

    // expansionPackID and isStoredInBinary are declared in BaseAssetBundleData; new characters
    // start in pack 1 and not in binary storage.
    this.expansionPackID = 1;
    this.isStoredInBinary = false;
  }

  /// <summary>
  /// Runs only Copy on the given data, so a null argument throws NullReferenceException, and the
  /// defaults of the parameterless constructor are not applied first.
  /// </summary>
  public CharacterData(CharacterData pCharData) {
    Copy(pCharData);
  }
	
	public int ExpansionPackID {
		get {
			return expansionPackID;
		}
		set
		{
			expansionPackID = value;
		}
	}
	
	public bool IsStoredInBinary
	{
		get {
			return isStoredInBinary;
		}
		set
		{
			isStoredInBinary = value;
		}
	}
	
	/// <summary>
	/// Copies field by field, including the two inherited bundle fields, so the result matches the
	/// source in every field this method lists.
	/// </summary>
	public void Copy(CharacterData pCharacterData)
	{
		internalCharName = pCharacterData.internalCharName;
    displayCharName = pCharacterData.displayCharName;
    charID = pCharacterData.charID;
    classType = pCharacterData.classType;
    description = pCharacterData.description;
    isHidden = pCharacterData.isHidden;
    lvlUnlocked = pCharacterData.lvlUnlocked;
    costSC = pCharacterData.costSC;
    costHC = pCharacterData.costHC;
    deliverTime = pCharacterData.deliverTime;
    deliverCost = pCharacterData.deliverCost;
    recoveryTime = pCharacterData.recoveryTime;
    recoveryCost = pCharacterData.recoveryCost;
    elementType = pCharacterData.elementType;
    elementBestAgainst = pCharacterData.elementBestAgainst;
    health = pCharacterData.health;
    shotPower = pCharacterData.shotPower;
    range = pCharacterData.range;
    reloadSpeed = pCharacterData.reloadSpeed;
    aoeDOTDuration = pCharacterData.aoeDOTDuration;
    aoeRadius = pCharacterData.aoeRadius;
    blitzStrength = pCharacterData.blitzStrength;
    physicalDefence = pCharacterData.physicalDefence;
    poisonDefence = pCharacterData.poisonDefence;
    fireDefence = pCharacterData.fireDefence;
    iceDefence = pCharacterData.iceDefence;
    dotPower = pCharacterData.dotPower;
    dotLength = pCharacterData.dotLength;
    dotIntervalDelay = pCharacterData.dotIntervalDelay;
    aoePower = pCharacterData.aoePower;
    aoeDOTInterval = pCharacterData.aoeDOTInterval;
    fullChargeTime = pCharacterData.fullChargeTime;
    maxWeaponSpeed = pCharacterData.maxWeaponSpeed;
    healthRank = pCharacterData.healthRank;
    shotPowerRank = pCharacterData.shotPowerRank;
    rangeRank = pCharacterData.rangeRank;
    reloadSpeedRank = pCharacterData.reloadSpeedRank;
    aoeDOTDurationRank = pCharacterData.aoeDOTDurationRank;
    aoeRadiusRank = pCharacterData.aoeRadiusRank;
    blitzStrRank = pCharacterData.blitzStrRank;
    maxHealth = pCharacterData.maxHealth;
    maxShotPower = pCharacterData.maxShotPower;
    maxRange = pCharacterData.maxRange;
    maxReloadSpeed = pCharacterData.maxReloadSpeed;
    maxAOEDOTDuration = pCharacterData.maxAOEDOTDuration;
    maxAOERadius = pCharacterData.maxAOERadius;
    maxBlitzStrength = pCharacterData.maxBlitzStrength;
    maxPhysicalDef = pCharacterData.maxPhysicalDef;
    maxPoisonDef = pCharacterData.maxPoisonDef;
    maxFireDef = pCharacterData.maxFireDef;
    maxIceDef = pCharacterData.maxIceDef;
    curDeliveryTime = pCharacterData.curDeliveryTime;
    curRecoveryTime = pCharacterData.curRecoveryTime;
    curLastPlayTime = pCharacterData.curLastPlayTime;
		
		recruiteState = pCharacterData.recruiteState;
		this.isLoaded = pCharacterData.isLoaded;
		
		expansionPackID = pCharacterData.expansionPackID;
		isStoredInBinary = pCharacterData.isStoredInBinary;
	}

  /// <summary>
  /// Adds each stat of the upgrade onto this character, except reloadSpeed, which is reduced by the
  /// upgrade's value and floored at 0: 0.3 minus 0.5 ends at 0. Upgrades stack, so applying the
  /// same one twice counts it twice.
  /// </summary>
  public void ApplyUpgrade(UpgradeData pUpgradeData) {
    health += pUpgradeData.health;
    shotPower += pUpgradeData.shotPower;
    range += pUpgradeData.range;
    reloadSpeed -= pUpgradeData.reloadSpeed;
    aoeDOTDuration += pUpgradeData.aoeDOTDuration;
    aoeRadius += pUpgradeData.aoeRadius;

    blitzStrength += pUpgradeData.blitz;
    dotPower += pUpgradeData.dotPower;
    dotLength += pUpgradeData.dotLength;
    dotIntervalDelay += pUpgradeData.dotInterval;
    aoePower += pUpgradeData.aoePower;
    aoeDOTInterval += pUpgradeData.aoeDOTInterval;

		physicalDefence += pUpgradeData.physicalDef;
    poisonDefence += pUpgradeData.poisonDef;
    fireDefence += pUpgradeData.fireDef;
    iceDefence += pUpgradeData.iceDef;

    if (reloadSpeed < 0) {
      reloadSpeed = 0;
    }
  }

  /// <summary>
  /// Applies every entry of the seven upgrade arrays in order, from health through blitzPower. Each
  /// entry goes through ApplyUpgrade whole, so an entry in the health array also adds any nonzero
  /// range or defence it carries. Nothing records what was applied, so calling this again adds the
  /// upgrades a second time, and a null array throws.
  /// </summary>
  public void ApplyAllCharUpgrades(CharUpgradesData pCharUpgrades) {
    for (int i = 0; i < pCharUpgrades.health.Length; i++) {
			ApplyUpgrade(pCharUpgrades.health[i]);
		}
    for (int i = 0; i < pCharUpgrades.shotPower.Length; i++) {
			ApplyUpgrade(pCharUpgrades.shotPower[i]);
		}
    for (int i = 0; i < pCharUpgrades.range.Length; i++) {
			ApplyUpgrade(pCharUpgrades.range[i]);
		}
    for (int i = 0; i < pCharUpgrades.reloadSpeed.Length; i++) {
			ApplyUpgrade(pCharUpgrades.reloadSpeed[i]);
		}
    for (int i = 0; i < pCharUpgrades.aoeDOTDuration.Length; i++) {
			ApplyUpgrade(pCharUpgrades.aoeDOTDuration[i]);
		}
    for (int i = 0; i < pCharUpgrades.aoeRadius.Length; i++) {
			ApplyUpgrade(pCharUpgrades.aoeRadius[i]);
		}
    for (int i = 0; i < pCharUpgrades.blitzPower.Length; i++) {
			ApplyUpgrade(pCharUpgrades.blitzPower[i]);
		}
  }
}
