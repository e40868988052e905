// The heroes through the game's own code: the hero menu, recruiting and delivery, the party, recovery, upgrades,
// a hero of a pack not downloaded, the achievements these feed and the inventory screen.
using System;
using UnityEngine;
using Xunit;

public class HeroTests : IDisposable
{
	private const int WREN = 1, CINDER = 2, RIME = 3, NETTLE = 4, GARROW = 5;

	public void Dispose() { Host.Stop(); }

	private static bool Enabled(string pName)
	{
		GameObject go = GameObject.Find(pName);
		return go != null && go.collider.enabled;
	}

	private static string Text(string pName)
	{
		return GameObject.Find(pName).GetComponent<UILabel>().text;
	}

	/// <summary>A fresh save past the first run's tutorial: every hero locked, cash at the start values.</summary>
	private static GameManager StartGame()
	{
		TestGame.Start().playerData.SetMenuTutorialAsFinished();
		Host.Stop();
		return TestGame.Start(false);
	}

	private static BaseCharacter PreviewHero()
	{
		HeroPreviewStage stage = MenuManager.Instance.heroPreviewStage;
		return stage != null ? stage.GetPreviewHero() : null;
	}

	private static HeroMenuInterface OpenHeroMenu()
	{
		MenuManager.Instance.DisplayCharacterMainHUD();
		MenuManager.Instance.DisplayHeroMenu();
		Assert.True(TestGame.RunUntil(() => PreviewHero() != null && TestGame.Shown("Panel_HeroMenu") && !TestGame.Shown("Panel_CloudScreenSwipe"), 20f), "no hero menu with its preview hero");
		return GameObject.Find("Panel_HeroMenu").GetComponent<HeroMenuInterface>();
	}

	/// <summary>Taps the roster button of that hero and waits for its preview model.</summary>
	private static void SelectHero(HeroMenuInterface pMenu, int pCharID)
	{
		int index = pMenu._iCharList.FindIndex(element => element.charID == pCharID);
		TestGame.Tap("Button_Hero_0" + index);
		Assert.True(TestGame.RunUntil(() => PreviewHero() != null && PreviewHero().myData.charID == pCharID, 10f), "hero " + pCharID + " not shown");
		Host.Wait(0.5f);
	}

	private static void Recruit(HeroMenuInterface pMenu, int pCharID)
	{
		SelectHero(pMenu, pCharID);
		TestGame.Tap("Button_RecruitConfirm");
		Host.Wait(0.5f);
		TestGame.Tap("Button_Close");
		Host.Wait(0.5f);
	}

	private static void AdvanceClock(GameManager pGm, double pMinutes)
	{
		pGm.netSyncClock.SetServerTime(pGm.netSyncClock.NowTime.AddMinutes(pMinutes));
	}

	[Fact]
	public void HeroMenuListsTheHeroesWithTheirStateAndPreviewsTheSelectedOne()
	{
		GameManager gm = StartGame();
		HeroMenuInterface menu = OpenHeroMenu();

		Assert.Equal(new[] { WREN, CINDER, GARROW, RIME, NETTLE }, menu._iCharList.ConvertAll(element => element.charID).ToArray());
		Assert.False(TestGame.Shown("Button_Hero_05"));	// one button a hero, the rest dropped
		Assert.Equal("Lv2", GameObject.Find("Button_Hero_03/Label_HeroLevel").GetComponent<UILabel>().text);
		Assert.Equal("Wren", Text("lblCharName"));
		Assert.IsType<PlayerController>(PreviewHero());
		Assert.True(PreviewHero().GetComponent<Animation>().IsPlaying("MenuIdle"));
		Assert.True(Enabled("Button_RecruitConfirm"));	// reached its level: for sale

		SelectHero(menu, NETTLE);
		Assert.Equal("Nettle", Text("lblCharName"));
		Assert.Equal("90", Text("healthStatValue"));
		Assert.True(Enabled("Button_LockedModel"));	// locked by level
		Assert.False(Enabled("Button_RecruitConfirm"));
		Assert.Single(GameObject.FindObjectsOfType(typeof(PlayerController)));	// the previous model is gone
	}

	[Fact]
	public void TheRosterMugshotIsNamedAfterTheInternalName()
	{
		GameManager gm = StartGame();
		gm.GetCharacterData(WREN).displayCharName = "Wren the Keen";
		OpenHeroMenu();
		Assert.Equal("Mugshot_Wren", GameObject.Find("Button_Hero_00/Icon_HeroMugshot").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void RecruitingPaysSoftCashAndAddsTheHeroToTheParty()
	{
		GameManager gm = StartGame();
		HeroMenuInterface menu = OpenHeroMenu();

		SelectHero(menu, CINDER);
		TestGame.Tap("Button_RecruitConfirm");
		Assert.Equal(PlayerData.STARTING_SOFT_CASH - 1500, gm.playerData.SoftCash);
		Assert.Equal(RecruitState.Recruited, gm.GetCharacterData(CINDER).recruiteState);
		Assert.True(TestGame.Shown("Panel_RecruitSuccessWindow"));
		Assert.Equal(new[] { CINDER, -1, -1 }, gm.playerData.PartyMemberIDs);
		Assert.True(Enabled("Button_RemoveFromParty"));
		Assert.Equal(1, AchievementManager.Instance.GetPlayerAchievementValue(AchievementActionType.HireHero, CINDER));
		Assert.Equal(AchievementStatus.ReadyToPassIn, gm.playerData.LoadPlayerAchievementStatus(3));	// "Recruit Cinder"
		Assert.Equal(1500, gm.playerData.TotalSoftCashSpent);
	}

	[Fact]
	public void AHeroPricedInGemsIsPaidInGems()
	{
		GameManager gm = StartGame();
		gm.GetCharacterData(CINDER).costHC = 2;
		HeroMenuInterface menu = OpenHeroMenu();

		SelectHero(menu, CINDER);
		Assert.Equal("2", Text("Label_RecruitCostValue"));
		Assert.Equal("Icon_HardCash", menu.icoCashType.spriteName);
		TestGame.Tap("Button_RecruitConfirm");
		Assert.Equal(PlayerData.STARTING_HARD_CASH - 2, gm.playerData.HardCash);
		Assert.Equal(PlayerData.STARTING_SOFT_CASH, gm.playerData.SoftCash);
		Assert.Equal(RecruitState.Recruited, gm.GetCharacterData(CINDER).recruiteState);
	}

	[Fact]
	public void RecruitingWithoutEnoughCashIsRefusedWithTheOutOfCashWindow()
	{
		GameManager gm = StartGame();
		gm.playerData.SoftCash = 1000;
		HeroMenuInterface menu = OpenHeroMenu();

		SelectHero(menu, CINDER);
		TestGame.Tap("Button_RecruitConfirm");
		Assert.True(TestGame.Shown("Panel_OutOfCashWindow"));
		Assert.Equal(1000, gm.playerData.SoftCash);
		Assert.NotEqual(RecruitState.Recruited, gm.GetCharacterData(CINDER).recruiteState);
		Assert.Equal(new[] { -1, -1, -1 }, gm.playerData.PartyMemberIDs);
	}

	/// <summary>At level 2 Rime is recruited: he has a delivery time.</summary>
	private static void RecruitRimeOnDelivery(GameManager pGm)
	{
		pGm.playerData._playerLevel = 2;
		SelectHero(OpenHeroMenu(), RIME);
		TestGame.Tap("Button_RecruitConfirm");
		TestGame.Tap("Button_Close");
	}

	[Fact]
	public void AHeroWithADeliveryTimeArrivesWhenTheCountdownEnds()
	{
		GameManager gm = StartGame();
		RecruitRimeOnDelivery(gm);
		CharacterData rime = gm.GetCharacterData(RIME);
		Assert.Equal(RecruitState.UnDelivered, rime.recruiteState);
		Assert.True(Enabled("Button_InstantRecruit"));
		Host.Wait(1.5f);
		Assert.StartsWith("00:29:", Text("lblDeliveryTime"));	// the countdown shows the time left

		AdvanceClock(gm, 29);
		Host.Wait(2f);
		Assert.Equal(RecruitState.UnDelivered, rime.recruiteState);

		AdvanceClock(gm, 1.1);
		Assert.True(TestGame.RunUntil(() => rime.recruiteState == RecruitState.Recruited, 2f), "not delivered on time");
		Assert.Equal((int)RecruitState.Recruited, PlayerPrefs.GetInt(PlayerData.PP_CHAR_RECRUIT_STATE + RIME));
		Assert.Equal(new[] { RIME, -1, -1 }, gm.playerData.PartyMemberIDs);	// arrives into a free slot
	}

	[Fact]
	public void LeavingTheHeroMenuDuringADeliveryStopsItsCountdownAndTheInventoryListsTheHeroOnce()
	{
		GameManager gm = StartGame();
		RecruitRimeOnDelivery(gm);
		Host.Wait(1.5f);

		MenuManager.Instance.BtnAction_OpenMenu_Inventory();
		Assert.True(TestGame.RunUntil(() => Enabled("Button_NextChar"), 10f), "no inventory screen");
		AdvanceClock(gm, 31);
		Host.Wait(2f);
		Assert.Null(Engine.LastException);
		CharacterStoreInterface store = GameObject.Find("Panel_CharacterSelect").GetComponent<CharacterStoreInterface>();
		Assert.Equal(5, store._charSelectDisplayList.Count);
		Assert.Single(store._charSelectDisplayList.FindAll(display => display.lblCharName.text == "Rime"));
	}

	[Fact]
	public void InstantRecruitChargesGemsByTheTimeLeftAndDeliversAtOnce()
	{
		GameManager gm = StartGame();
		gm.playerData._playerLevel = 2;
		gm.playerData.HardCash = 10;
		HeroMenuInterface menu = OpenHeroMenu();
		SelectHero(menu, RIME);
		TestGame.Tap("Button_RecruitConfirm");
		TestGame.Tap("Button_Close");
		AdvanceClock(gm, 12);	// 18 of 30 minutes left: ceil(5 * 0.6) = 3 gems

		TestGame.Tap("Button_InstantRecruit");
		Host.Wait(1.5f);
		Assert.Equal("3", Text("lblInstantRecruitCostValue"));
		TestGame.Tap("Button_RecruitNow");
		Assert.Equal(7, gm.playerData.HardCash);
		Assert.Equal(RecruitState.Recruited, gm.GetCharacterData(RIME).recruiteState);
		Assert.Equal((int)RecruitState.Recruited, PlayerPrefs.GetInt(PlayerData.PP_CHAR_RECRUIT_STATE + RIME));
	}

	[Fact]
	public void PartyAddAndRemoveAreSavedAndReloaded()
	{
		GameManager gm = StartGame();
		HeroMenuInterface menu = OpenHeroMenu();
		Recruit(menu, WREN);
		Recruit(menu, CINDER);
		Assert.Equal(new[] { WREN, CINDER, -1 }, gm.playerData.PartyMemberIDs);

		SelectHero(menu, WREN);
		TestGame.Tap("Button_RemoveFromParty");
		Assert.Equal(new[] { -1, CINDER, -1 }, gm.playerData.PartyMemberIDs);
		Assert.True(Enabled("Button_AddToParty"));
		TestGame.Tap("Button_AddToParty");
		Assert.Equal(new[] { WREN, CINDER, -1 }, gm.playerData.PartyMemberIDs);
		SelectHero(menu, CINDER);
		TestGame.Tap("Button_RemoveFromParty");
		gm.playerData.SetMenuTutorialAsFinished();

		Host.Stop();
		gm = TestGame.Start(false);
		Assert.Equal(new[] { WREN, -1, -1 }, gm.playerData.PartyMemberIDs);
		Assert.Equal(RecruitState.Recruited, gm.GetCharacterData(CINDER).recruiteState);
	}

	[Fact]
	public void APartyOfThreeTakesNoFourth()
	{
		GameManager gm = StartGame();
		gm.playerData._playerLevel = 3;
		gm.playerData.SoftCash = 20000;
		HeroMenuInterface menu = OpenHeroMenu();
		Recruit(menu, WREN);
		Recruit(menu, CINDER);
		gm.playerData.PartyMemberIDs[2] = NETTLE;	// a third one already there
		menu = OpenHeroMenu();
		Recruit(menu, RIME);
		AdvanceClock(gm, 31);
		Assert.True(TestGame.RunUntil(() => Enabled("Button_AddToParty"), 3f));

		TestGame.Tap("Button_AddToParty");
		Assert.Equal(new[] { WREN, CINDER, NETTLE }, gm.playerData.PartyMemberIDs);
		Assert.Equal("Party is already full!", Text("TextLabel_Message"));
	}

	private static CharacterData HurtHero(GameManager pGm, int pCharID, double pMinutesLeft)
	{
		CharacterData hero = pGm.GetCharacterData(pCharID);
		pGm.playerData.AddCharacter(hero);
		hero.recruiteState = RecruitState.Recovering;
		hero.curRecoveryTime = pGm.netSyncClock.NowTime.AddMinutes(pMinutesLeft);
		return hero;
	}

	[Fact]
	public void AHurtHeroRecoversWhenItsCountdownEnds()
	{
		GameManager gm = StartGame();
		CharacterData wren = HurtHero(gm, WREN, 4);
		HeroMenuInterface menu = OpenHeroMenu();

		Assert.True(Enabled("Button_InstantRecovery"));
		Assert.False(Enabled("Button_AddToParty"));
		Host.Wait(1.5f);
		Assert.InRange(menu.progRecoveryBar.sliderValue, 0.19f, 0.22f);	// 1 of 5 minutes passed

		AdvanceClock(gm, 4.1);
		Assert.True(TestGame.RunUntil(() => wren.recruiteState == RecruitState.Recruited, 2f), "not recovered on time");
		Assert.Equal((int)RecruitState.Recruited, PlayerPrefs.GetInt(PlayerData.PP_CHAR_RECRUIT_STATE + WREN));
		Assert.True(Enabled("Button_AddToParty"));
	}

	[Fact]
	public void ARecoveryThatEndedWhileTheGameWasClosedIsSavedAsRecruited()
	{
		GameManager gm = StartGame();
		CharacterData wren = HurtHero(gm, WREN, 4);
		gm.playerData.SaveCharacterRecruitState(WREN, RecruitState.Recovering);
		gm.playerData.SaveCharRecoveryTime(WREN, wren.curRecoveryTime);
		Host.Stop();
		GameServer.ClockOffset = TimeSpan.FromMinutes(5);
		try { gm = TestGame.Start(false); }
		finally { GameServer.ClockOffset = TimeSpan.Zero; }
		Assert.Equal(RecruitState.Recruited, gm.GetCharacterData(WREN).recruiteState);
		Assert.Equal((int)RecruitState.Recruited, PlayerPrefs.GetInt(PlayerData.PP_CHAR_RECRUIT_STATE + WREN));
	}

	[Fact]
	public void InstantRecoveryChargesGemsByTheRecoveryTimeLeft()
	{
		GameManager gm = StartGame();
		gm.playerData.HardCash = 10;
		CharacterData cinder = HurtHero(gm, CINDER, 6);	// 6 of 8 minutes left: ceil(3 * 0.75) = 3 gems
		HeroMenuInterface menu = OpenHeroMenu();
		SelectHero(menu, CINDER);

		TestGame.Tap("Button_InstantRecovery");
		Host.Wait(1.5f);
		Assert.Equal("3", Text("lblInstantRecoveryCostValue"));
		TestGame.Tap("Button_RecoverNow");
		Assert.Equal(7, gm.playerData.HardCash);
		Assert.Equal(RecruitState.Recruited, cinder.recruiteState);
		Assert.Equal((int)RecruitState.Recruited, PlayerPrefs.GetInt(PlayerData.PP_CHAR_RECRUIT_STATE + CINDER));
	}

	private static CharacterUpgradeInterface OpenUpgrades(HeroMenuInterface pMenu, int pCharID)
	{
		SelectHero(pMenu, pCharID);
		TestGame.Tap("Button_UpgradeHero");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Panel_CharacterUpgrade") && Text("lblUpgradeSoftCostValue") != string.Empty && Enabled("Button_SoftBuyUpgrade"), 10f), "no upgrade screen");
		return GameObject.Find("Panel_CharacterUpgrade").GetComponent<CharacterUpgradeInterface>();
	}

	[Fact]
	public void AnUpgradeBoughtWithSoftCashIsSavedAndGrowsTheHero()
	{
		GameManager gm = StartGame();
		HeroMenuInterface menu = OpenHeroMenu();
		Recruit(menu, WREN);
		OpenUpgrades(menu, WREN);
		Assert.Equal("Current Toughness I - Base", Text("lblCurUpgradeName"));
		Assert.Equal("400", Text("lblUpgradeSoftCostValue"));
		Assert.Equal("+15", Text("lblHealthBoost"));

		TestGame.Tap("Button_SoftBuyUpgrade");
		Assert.Equal(PlayerData.STARTING_SOFT_CASH - 400, gm.playerData.SoftCash);
		Assert.Equal(1, gm.playerData.GetCharacterUpgradeRank(WREN, UpgradeType.Health));
		Assert.Equal(135f, gm.GetCharacterData(WREN).health);
		Assert.True(TestGame.RunUntil(() => Text("lblUpgradeSoftCostValue") == "900", 3f));
		Assert.Equal("135", Text("lblHealthStatWithBoost"));

		gm.playerData.SetMenuTutorialAsFinished();
		Host.Stop();
		gm = TestGame.Start(false);
		Assert.Equal(1, gm.playerData.GetCharacterUpgradeRank(WREN, UpgradeType.Health));
		Assert.Equal(135f, gm.GetCharacterData(WREN).health);
	}

	[Fact]
	public void TheGemPriceBuysTheRankAtOnceAndIsRefusedWithoutGems()
	{
		GameManager gm = StartGame();
		HeroMenuInterface menu = OpenHeroMenu();
		Recruit(menu, WREN);
		OpenUpgrades(menu, WREN);
		TestGame.Tap("Upgrade_ShotPower");
		Host.Wait(0.5f);
		int gems = int.Parse(Text("lblUpgradeHardCostValue"));
		Assert.True(gems > 0);

		gm.playerData.HardCash = gems - 1;
		TestGame.Tap("Button_HardBuyUpgrade");
		Assert.True(TestGame.Shown("Panel_OutOfCashWindow"));
		Assert.Equal(0, gm.playerData.GetCharacterUpgradeRank(WREN, UpgradeType.ShotPower));
		MenuManager.Instance.HideWindow();

		gm.playerData.HardCash = gems;
		TestGame.Tap("Button_HardBuyUpgrade");
		Assert.Equal(0, gm.playerData.HardCash);
		Assert.Equal(PlayerData.STARTING_SOFT_CASH, gm.playerData.SoftCash);
		Assert.Equal(1, gm.playerData.GetCharacterUpgradeRank(WREN, UpgradeType.ShotPower));
	}

	[Fact]
	public void TheLastRankFullyTrainsTheTrackAndFeedsItsAchievement()
	{
		GameManager gm = StartGame();
		gm.playerData.SoftCash = 20000;
		HeroMenuInterface menu = OpenHeroMenu();
		Recruit(menu, WREN);
		OpenUpgrades(menu, WREN);
		for(int rank = 1; rank <= UpgradeData.MAX_UPGRADE_RANK; rank++)
		{
			Assert.True(TestGame.RunUntil(() => Text("lblNextUpgradeName_Inst2").StartsWith("Stage " + rank), 3f));
			TestGame.Tap("Button_SoftBuyUpgrade");
			Host.Wait(0.5f);
		}
		Assert.Equal(UpgradeData.MAX_UPGRADE_RANK, gm.playerData.GetCharacterUpgradeRank(WREN, UpgradeType.Health));
		Assert.Equal(120f + 15 + 20 + 25 + 30, gm.GetCharacterData(WREN).health);
		Assert.Equal("Fully Trained!", Text("lblBought"));
		Assert.False(Enabled("Button_SoftBuyUpgrade"));
		Assert.Equal(AchievementStatus.ReadyToPassIn, gm.playerData.LoadPlayerAchievementStatus(9));	// "Iron Hide"
		Assert.Equal(AchievementStatus.ReadyToPassIn, gm.playerData.LoadPlayerAchievementStatus(2));	// spent 2000 gold
	}

	[Fact]
	public void NextAndPreviousWalkThePartyInTheUpgradeScreen()
	{
		GameManager gm = StartGame();
		HeroMenuInterface menu = OpenHeroMenu();
		Recruit(menu, WREN);
		Recruit(menu, CINDER);
		OpenUpgrades(menu, WREN);
		Assert.Equal("Wren", Text("lblCurCharName"));
		TestGame.Tap("Button_SoftBuyUpgrade");
		Host.Wait(1f);

		TestGame.Tap("Button_NextChar");
		Assert.True(TestGame.RunUntil(() => PreviewHero() != null && PreviewHero().myData.charID == CINDER && Enabled("Button_SoftBuyUpgrade"), 5f));
		Assert.Equal("Cinder", Text("lblCurCharName"));
		Assert.Equal("100", Text("lblHealthStatWithBoost"));
		Assert.Equal("Current Toughness I - Base", Text("lblCurUpgradeName"));	// Cinder's own rank, not Wren's
		TestGame.Tap("Button_PrevChar");
		Assert.True(TestGame.RunUntil(() => PreviewHero() != null && PreviewHero().myData.charID == WREN && Text("lblHealthStatWithBoost") == "135", 5f));
		Assert.Equal("Current Toughness II - Stage 1", Text("lblCurUpgradeName"));
		Assert.Null(Engine.LastException);
	}

	[Fact]
	public void BuyAndNextWaitWhileTheNextHeroLoadsInTheUpgradeScreen()
	{
		GameManager gm = StartGame();
		HeroMenuInterface menu = OpenHeroMenu();
		Recruit(menu, WREN);
		Recruit(menu, CINDER);
		OpenUpgrades(menu, WREN);
		int gold = gm.playerData.SoftCash;

		TestGame.Tap("Button_NextChar");
		TestGame.Tap("Button_SoftBuyUpgrade");
		TestGame.Tap("Button_NextChar");
		Assert.Null(Engine.LastException);
		Assert.Equal(gold, gm.playerData.SoftCash);
		Assert.True(TestGame.RunUntil(() => PreviewHero() != null && PreviewHero().myData.charID == CINDER && Enabled("Button_SoftBuyUpgrade"), 5f));
		Assert.Equal("Cinder", Text("lblCurCharName"));
	}

	[Fact]
	public void AHeroOfAPackNotDownloadedOffersThePackAndTheDownloadMakesItSelectable()
	{
		GameManager gm = StartGame();
		HeroMenuInterface menu = OpenHeroMenu();
		Assert.False(ExpansionPackManager.Instance.IsExpansionPackDownloaded(ExpansionType.Character, 1));

		int index = menu._iCharList.FindIndex(element => element.charID == GARROW);
		TestGame.Tap("Button_Hero_0" + index);
		Assert.True(TestGame.Shown("Panel_ExpansionNotOwnedWindow"));
		Assert.Equal("Wren", Text("lblCharName"));	// the shown hero stays

		TestGame.Tap("Button_Confirm");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Panel_ExpansionDownloadDoneWindow"), 20f), "no download done window");
		Assert.True(ExpansionPackManager.Instance.IsExpansionPackDownloaded(ExpansionType.Character, 1));
		int gems = gm.playerData.HardCash;
		TestGame.Tap("Button_Confirm");
		Assert.Equal(gems + GameManager.HARD_CASH_AMOUNT_DOWNLOAD, gm.playerData.HardCash);

		SelectHero(menu, GARROW);
		Assert.Equal("Garrow", Text("lblCharName"));
	}

	[Fact]
	public void ReachingAHerosLevelUnlocksThatHeroOnly()
	{
		GameManager gm = StartGame();
		HeroMenuInterface menu = OpenHeroMenu();
		Recruit(menu, WREN);
		Recruit(menu, CINDER);
		gm.playerData._playerLevel = 2;
		menu = OpenHeroMenu();

		SelectHero(menu, RIME);
		Assert.Equal(RecruitState.Unlocked, gm.GetCharacterData(RIME).recruiteState);
		Assert.Equal(RecruitState.Locked, gm.GetCharacterData(NETTLE).recruiteState);
		Assert.Equal(RecruitState.Recruited, gm.GetCharacterData(CINDER).recruiteState);
		Assert.True(Enabled("Button_RecruitConfirm"));
	}

	[Fact]
	public void TheInventoryScreenBrowsesRecruitsAndManagesTheParty()
	{
		GameManager gm = StartGame();
		MenuManager.Instance.DisplayCharacterMainHUD();
		MenuManager.Instance.BtnAction_OpenMenu_Inventory();
		Assert.True(TestGame.RunUntil(() => Enabled("Button_NextChar") && GameObject.FindObjectOfType(typeof(PlayerController)) != null, 10f), "no inventory screen with a model");
		CharacterStoreInterface store = GameObject.Find("Panel_CharacterSelect").GetComponent<CharacterStoreInterface>();
		Assert.Equal(5, store._charSelectDisplayList.Count);
		Assert.Equal("Wren", GameObject.Find("Button_CharacterSelect_00/lblCharName").GetComponent<UILabel>().text);

		TestGame.Tap("Button_NextChar");
		Assert.True(TestGame.RunUntil(() => Enabled("Button_NextChar"), 10f), "next hero did not load");
		Assert.Equal(CINDER, store._currentCharData.charID);
		Assert.Equal("100", Text("healthStatValue"));

		TestGame.Tap("Button_RecruitConfirm");
		Assert.Equal(PlayerData.STARTING_SOFT_CASH - 1500, gm.playerData.SoftCash);
		MenuManager.Instance.HideWindow();
		Assert.True(Enabled("Button_AddToParty"));
		TestGame.Tap("Button_AddToParty");
		Assert.Equal(new[] { CINDER, -1, -1 }, gm.playerData.PartyMemberIDs);
		TestGame.Tap("PartySlot_00");
		Assert.Equal(new[] { -1, -1, -1 }, gm.playerData.PartyMemberIDs);
		Assert.True(Enabled("Button_AddToParty"));
	}

	[Fact]
	public void NextAfterASwipeInTheInventoryGoesOnFromTheSwipedHero()
	{
		StartGame();
		MenuManager.Instance.DisplayCharacterMainHUD();
		MenuManager.Instance.BtnAction_OpenMenu_Inventory();
		Assert.True(TestGame.RunUntil(() => Enabled("Button_NextChar") && GameObject.FindObjectOfType(typeof(PlayerController)) != null, 10f), "no inventory screen with a model");
		CharacterStoreInterface store = GameObject.Find("Panel_CharacterSelect").GetComponent<CharacterStoreInterface>();
		UIDraggablePanel gallery = GameObject.Find("HeroScroll").GetComponent<UIDraggablePanel>();
		gallery.Press(true);
		gallery.Drag(new Vector2(-300f, 0f));
		gallery.Press(false);
		Assert.True(TestGame.RunUntil(() => store._currentCharData == store._iCharList[3] && Enabled("Button_NextChar"), 10f), "the swipe did not settle on the fourth hero");

		TestGame.Tap("Button_NextChar");
		Assert.Equal(store._iCharList[4].charID, store._currentCharData.charID);
	}

	[Fact]
	public void TheHeroMenuAndTheInventoryEachBindTheirOwnButtons()
	{
		GameManager gm = StartGame();
		HeroMenuInterface menu = OpenHeroMenu();
		Recruit(menu, WREN);	// into the party: add hidden, recruit hidden

		TestGame.Tap("Button_Inventory");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("Panel_HeroMenu") && GameObject.FindObjectOfType(typeof(PlayerController)) != null, 10f));
		Host.Wait(1f);
		Assert.Equal(WREN, GameObject.Find("Panel_CharacterSelect").GetComponent<CharacterStoreInterface>()._currentCharData.charID);
		Assert.False(Enabled("Button_AddToParty"));
		Assert.False(Enabled("Button_RecruitConfirm"));
		Assert.Equal("In Party", GameObject.Find("Button_CharacterSelect_00/lblRecruited").GetComponent<UILabel>().text);

		TestGame.Tap("Button_HeroMenu");
		menu = OpenHeroMenu();
		Host.Wait(1f);
		Assert.Equal("Wren", Text("lblCharName"));
		Assert.True(Enabled("Button_RemoveFromParty"));
		Assert.False(Enabled("Button_AddToParty"));
		Assert.False(Enabled("Button_RecruitConfirm"));
	}
}
