/*
 * Declares shared enums for currency, menus, game and round states, upgrades, classes, ads,
 * rewards, effects, store downloads and audio priority, all as plain named values.
 */
using System;

/// <summary>
/// SoftCash is listed first, so it is the default value 0 of a CashType.
/// </summary>
public enum CashType
{
	SoftCash,
	HardCash
}

/// <summary>
/// Unset comes first so that an uninitialized GenderType, value 0, is Unset and not a real gender.
/// </summary>
public enum GenderType
{
	Unset,
	Male,
	Female		
}

#region ENUM: Menu State
/// <summary>
/// Values follow declaration order, so inserting a state in the middle shifts the integer of every
/// later state.
/// </summary>
public enum MenuState
{
	Achievements,
	Credits,
	CharMenu,
	CharStore,	
	CharUpgrade,
	CharSelect,
	CharCustomize,
	GameRoundLost,
	GameRoundPause,
	GameTitle,
	GameRoundRun,
	GameRoundWon,
	LevelSelect,
	Loading,
	Options,
	GameCenter,
	Splash
}
#endregion

#region ENUM: Game State
public enum GameState
{
	Menu,
	RoundRunning,
	RoundPaused,
    LevelComplete,
	GameOver,
	ExitingLevel
}
#endregion

#region ENUM: Game Round State
public enum GameRoundState
{
	Initializing,
	StartingMark,
	RunningIdle,
	PhotoOping,
	Posing,
	RoundOver
}
#endregion

#region ENUM: Game Round Mode
public enum GameRoundMode
{
	Regular,
	Blitz
}
#endregion

#region ENUM: Upgrade Type
public enum UpgradeType
{
	Health,
	ShotPower,
	Range,
	ReloadSpeed,
	AOEDOTDuration,
	AOERadius,
	BlitzPower
}
#endregion

#region ENUM: Class Type
public enum ClassType
{
	Archer,
	Thief,
	FireMage,
	IceMage,
	DragonRider,
	Paladin,
	Dragon
}
#endregion

#region ENUM: UpgradeButtonState
public enum UpgradeButtonState
{
	Locked,
	NotPurchased,
	Purchased	
}
#endregion

#region ENUM: TapjoyViews
public enum TapjoyViewType
{
	OFFERWALL,
	FULL_SCREEN_AD,
	VIDEO_AD
}
#endregion

#region ENUM: TapjoyDisplayAdsSizes
	/// <summary>
	/// Each member's Description attribute holds its pixel size as width x height text, which is
	/// read through reflection on System.ComponentModel.DescriptionAttribute.
	/// </summary>
	public enum TapjoyDisplayAdSize
    {
       [System.ComponentModel.Description("320x50")] 
       SIZE_320X50,
       [System.ComponentModel.Description("640x100")] 
       SIZE_640X100,
       [System.ComponentModel.Description("768x90")] 
       SIZE_768X90
    }
#endregion

#region ENUM: ExpEvent
/// <summary>
/// Tiers are separate consecutive members: LevelWin is 0, Upgrade_Tier1 to Upgrade_Tier5 are 1 to
/// 5, and ModelRecruit_Tier1 to ModelRecruit_Tier3 are 6 to 8.
/// </summary>
public enum ExpEvent
{
  LevelWin,
  Upgrade_Tier1,
  Upgrade_Tier2,
  Upgrade_Tier3,
  Upgrade_Tier4,
  Upgrade_Tier5,
  ModelRecruit_Tier1,
  ModelRecruit_Tier2,
  ModelRecruit_Tier3,
}
#endregion



#region ENUM: TTS Queue Mode
public enum TTSQueueMode
{
	Flush,
	Add
}
#endregion

#region ENUM: Logo Positioning
public enum LogoPositioning
    {
        Centered,
        Stretched,
    }
#endregion

#region Screen Size Type
public enum ScreenSizeType
{
	IPHONE_LEGACY,
	ANDROID_PHONE,
	ANDROID_TABLET,
	IPHONE4,
	IPAD1,
	IPAD3,
    IPHONE5,
	IPHONE6,
    WEB
}

#endregion

#region ENUM: Recruit
/// <summary>
/// Locked is 0, so a default RecruitState starts locked.
/// </summary>
public enum RecruitState
{
	Locked,
	Unlocked,
	UnDelivered,
	Recruited,
	Recovering
}
#endregion

#region ENUM: Splash
public enum SplashType
{
	LoadNextLevelThenFadeOut,
	FadeOutThenLoadNextLevel
}
#endregion

#region ENUM: Fade Status
public enum FadeStatus
{
	Paused,
	FadeIn,
	FadeWaiting,
	FadeOut
}
#endregion

#region ENUM: Swipe Axis
public enum SwipeAxis
{
	Horizontal,
	Vertical
}
#endregion

#region ENUM: UACharacterCustomize
public enum ElementType
{
	Physical,
	Poison,
	Fire,
	Ice
}

public enum ItemDropType
{
	GoldCoin,
	Gem,
	Energy
}
#endregion

#region Particle Type
public enum ParticleEffectType
{
	StarPowerShower,
	LevelUpDiamonds,
	EnergyConsume,
	GemConsume,
	ButtonGlitter,
	StarExplosion_Small,
	StarExplosion_Medium,
	StarExplosion_Large,
	DragonDeathSmoke,
	DizzySparkles,
	Boost_ShieldEffect,
	Boost_RageEffect
}
#endregion

#region Products
/// <summary>
/// NotRequested is 0 and so is the default status before any request is made.
/// </summary>
public enum ProductListStatus
{
	NotRequested,
	Requested,
	Received,
	Failed,
}

public enum StoreKitDownloadState
{
	Waiting,
	Active,
	Paused,
	Finished,
	Failed,
	Cancelled
}
#endregion

#region Flurry Enums
public enum FlurryAdPlacement
	{
		BannerBottom,
		BannerTop,
		FullScreen
	}
#endregion

#region Audio Priority
/// <summary>
/// Explicit values start at 1, so default(AudioPriority), which is 0, matches no named member.
/// </summary>
[System.Serializable]
public enum AudioPriority
	{
		Powerup = 1,
		Environment = 2,
		Player = 3,
		Menu = 4,
		Voice = 5
	}
#endregion
