// The world map: cities from the save, coins, the city popup, upgrades, dragon attacks, the level start window and the ways off the map.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test starts the game through TestGame, drives it with Host touches and waits, and then
/// checks the map, the player data and what is on screen. xUnit builds a new instance for each test
/// and calls Dispose after it.
/// </summary>
public class MapTests : IDisposable
{
	/// <summary>
	/// Captured when the instance is built, before a test overwrites the static attack chances, so
	/// Dispose can put them back.
	/// </summary>
	private readonly float _tier1 = GameManager.DRAGON_ATTACK_ROLL_CHANCE_TIER1;
	private readonly float _tier2 = GameManager.DRAGON_ATTACK_ROLL_CHANCE_TIER2;

	/// <summary>
	/// Restores both static dragon attack chances and stops the host, so a changed chance or a
	/// running game does not carry into the next test.
	/// </summary>
	public void Dispose()
	{
		GameManager.DRAGON_ATTACK_ROLL_CHANCE_TIER1 = _tier1;
		GameManager.DRAGON_ATTACK_ROLL_CHANCE_TIER2 = _tier2;
		Host.Stop();
	}

	/// <summary>Shows the HUD and the map as the title's Play does, and waits until the zone and its cities are in.</summary>
	private static MetaMapInterface OpenMap()
	{
		MenuManager.Instance.DisplayCharacterMainHUD();
		MenuManager.Instance.DisplayMetaMap();
		// Waits up to 30 seconds; the map counts as ready only once its zone has loaded and the
		// cloud swipe panel is gone.
		Assert.True(TestGame.RunUntil(() => Map() != null && Map().IsMetaMapLoaded && GameObject.Find("Panel_CloudScreenSwipe") == null, 30f), "the map did not load");
		return Map();
	}

	private static MetaMapInterface Map()
	{
		// Looks the interface up in the scene on each call, so it returns null once the map has
		// left the scene, as the last test checks.
		return UnityEngine.Object.FindObjectOfType(typeof(MetaMapInterface)) as MetaMapInterface;
	}

	private static void Touch(string pName)
	{
		// Touch fails the test when the object cannot be touched on screen, while Tap only checks
		// that the object exists; both then wait half a second for the UI to react.
		Assert.True(Host.Touch(GameObject.Find(pName)), pName + " is not on screen");
		Host.Wait(0.5f);
	}

	private static void Tap(string pName)
	{
		GameObject go = GameObject.Find(pName);
		Assert.NotNull(go);
		Host.Tap(go);
		Host.Wait(0.5f);
	}

	private static int FirstHero(GameManager pGM)
	{
		// Takes the first character in the data list whose class is not Dragon, so the party gets
		// a hero.
		return pGM._characterDataList.Find(c => c.classType != ClassType.Dragon).charID;
	}

	private static void RunMinutes(float pMinutes)
	{
		// Steps the engine one second at a time, so 10.1 minutes runs 606 steps and every timer
		// passes its end within a second.
		for(float t = 0f; t < pMinutes * 60f; t += 1f) Engine.Step(1f);
	}

	[Fact]
	public void MapShowsCitiesFromTheSaveAndATouchOpensTheCitysPopup()
	{
		GameManager gm = TestGame.Start();
		MetaMapInterface map = OpenMap();

		// The save holds three cities, 1 to 3, and only the first starts unlocked; a locked city
		// carries a lock icon, and city 1 shows its base upgrade model.
		Assert.Equal(new int[] { 1, 2, 3 }, map.cityContainers.ConvertAll(c => c.cityID).ToArray());
		Assert.False(map.GetMetaMapCity(1).IsLocked);
		Assert.True(map.GetMetaMapCity(2).IsLocked);
		Assert.NotNull(GameObject.Find("LockIcon(Clone)"));
		Assert.NotNull(GameManager.FindRecursively(map.GetMetaMapCity(1).gameObject, "MapCity_01_Upgrade_00(Clone)"));

		// A locked city still opens its popup, but with Play disabled.
		Touch("MapCity_02");
		UICityInfoPopupInterface popup = TestGame.Find<UICityInfoPopupInterface>();
		Assert.Equal("Stonehollow", popup.lblCityName.text);
		Assert.Equal("Locked", popup.lblCurrentActionState.text);
		Assert.False(popup.btnPlayCity.isEnabled);

		Touch("MapCity_01");
		popup = TestGame.Find<UICityInfoPopupInterface>();
		Assert.Equal("Millbrook", popup.lblCityName.text);
		Assert.Equal("12/Min", popup.lblCurCoinProduction.text);	// 0.2 coins a second
		Assert.True(popup.btnPlayCity.isEnabled);
		// Opening a city's popup records it as the last city played.
		Assert.Equal(1, gm.playerData.LoadLastCityPlayed());

		// Touching the ground closes the popup.
		Touch("Ground");
		Assert.Null(TestGame.Find<UICityInfoPopupInterface>());
	}

	[Fact]
	public void AMapOpenedBeforeTheDataIsLoadedWaitsForIt()
	{
		TestGame.Start();
		// Resets the engine and starts the host again with the game server down, so the restarted
		// game cannot load its data and shows the reconnect window.
		Engine.Reset();
		Host.Start(true);
		GameServer.Stop();	// the data cannot load until it is back
		Assert.True(TestGame.RunUntil(() => MenuManager.Instance != null && GameObject.Find("Panel_ReconnectWindow") != null, 30f));
		// Opening the map before any data exists must not throw during the next three seconds.
		MenuManager.Instance.DisplayMetaMap();
		Host.Wait(3f);
		Assert.Null(Engine.LastException);

		// Once the server is back and Retry is tapped, the data loads and the map opened earlier
		// goes on to show its tutorial.
		Host.StartServer();
		Host.Tap(GameObject.Find("Button_Retry"));
		Assert.True(TestGame.RunUntil(() => GameManager.Instance.IsGameDataLoaded, 30f), "data did not load after retry");
		Host.Wait(1f);
		Assert.NotNull(GameObject.Find("Tutorial_Part3_Step0(Clone)"));	// the map's tutorial, for the player the data loaded
		Assert.Null(Engine.LastException);
	}

	[Fact]
	public void TheMapLoadedAgainShowsThePartyAgain()
	{
		GameManager gm = TestGame.Start();
		// Puts a hero in the first party slot, so the map has someone to show at the city.
		gm.playerData.PartyMemberIDs[0] = FirstHero(gm);
		MetaMapInterface map = OpenMap();
		// The hero counts as shown only when the city's hero spawn point has exactly one child and
		// that child is active, so a second load that adds a duplicate or leaves the hero hidden
		// fails.
		Func<bool> heroShown = () => {
			MetaMapCity city = map.GetMetaMapCity(1);
			return city != null && city.spawnPoint_Hero.childCount == 1 && city.spawnPoint_Hero.GetChild(0).gameObject.activeSelf;
		};
		Assert.True(TestGame.RunUntil(heroShown, 5f), "no hero at the city");

		// Hides the map, shows it again and initializes it a second time, as a second load would.
		map.gameObject.SetActive(false);
		Host.Wait(0.5f);
		map.gameObject.SetActive(true);
		map.Initialize();
		Assert.True(TestGame.RunUntil(heroShown, 5f), "no hero at the city after the second load");
	}

	[Fact]
	public void AFreeScrollViewTellsOnceWhenAnotherSectionComesIntoFocus()
	{
		// Builds a bare UI by hand instead of starting the game: a draggable panel under a UI root
		// that holds two sections 100 units apart on x, with section IDs 0 and 1.
		Engine.Reset();
		GameObject panel = new GameObject("Panel");
		panel.transform.parent = new GameObject("UI Root").transform;
		UIDraggablePanel drag = panel.AddComponent<UIDraggablePanel>();
		GameObject view = new GameObject("Sections");
		view.transform.parent = panel.transform;
		for(int i = 0; i < 2; i++)
		{
			GameObject section = new GameObject("Section_" + i);
			section.transform.parent = view.transform;
			section.transform.localPosition = new Vector3(i * 100f, 0f, 0f);
			section.AddComponent<MetaMapSectionContainer>().mapSectionID = i;
		}
		UIFreeScrollView scroll = view.AddComponent<UIFreeScrollView>();
		// Counts every onFinished call; only the change in the count is checked, because settling
		// at the start may already have called it.
		int told = 0;
		scroll.onFinished = delegate { told++; };
		scroll.Initialize(SwipeAxis.Horizontal);
		Host.Wait(0.5f);
		Assert.Equal("Section_0", scroll.centeredObject.name);
		int toldAtRest = told;
		Host.Wait(0.5f);
		Assert.Equal(toldAtRest, told);	// nothing new while the panel rests

		// Moving the panel 100 units left brings Section_1, which sits at x 100, to the centre,
		// and onFinished must fire exactly once for that change.
		drag.MoveRelative(new Vector3(-100f, 0f, 0f));
		Host.Wait(0.5f);
		Assert.Equal("Section_1", scroll.centeredObject.name);
		Assert.Equal(toldAtRest + 1, told);
	}

	[Fact]
	public void DraggingTheGroundPansTheCameraAndItsInertiaCarriesItOn()
	{
		TestGame.Start();
		MetaMapInterface map = OpenMap();
		float startX = map.metaMapCam.transform.position.x;
		// Drags the ground 200 units to the left; the camera follows toward larger x and then
		// keeps moving on its own during the next second.
		Assert.True(Host.Touch(GameObject.Find("Ground"), -200f, 0f), "the ground is not on screen");
		float draggedX = map.metaMapCam.transform.position.x;
		Assert.True(draggedX > startX, "the camera did not follow the finger");
		Host.Wait(1f);
		Assert.True(map.metaMapCam.transform.position.x > draggedX, "no inertia");
	}

	[Fact]
	public void AWonCityFillsWithCoinsThatATouchCollects()
	{
		GameManager gm = TestGame.Start();
		// Mastery level 1 on city 1 marks the city as won, which makes it produce coins.
		gm.playerData.CityMasteryLevel[0] = 1;
		MetaMapInterface map = OpenMap();
		MetaMapCity city = map.GetMetaMapCity(1);
		Assert.Null(GameObject.Find("CityCoin(Clone)"));

		// Coins show once a tenth of the cap is made: 10 coins at 0.2 a second.
		TestGame.RunUntil(() => city.HasCoinsStored, 60f);
		// Once coins show, no time is left to wait before they can be collected.
		Assert.InRange(city.RemainingCollectTime.TotalSeconds, 0, 0);
		Assert.NotNull(GameObject.Find("CityCoin(Clone)"));
		DateTime lastCollect = GameManager.StringToDateTime(gm.playerData.LoadCityLastCollectTime(1));
		int cash = gm.playerData.SoftCash;

		Touch("MapCity_01");
		// The expected take is the rate times the seconds since the last collect, truncated. At
		// 52.5 seconds, 0.2 × 52.5 gives 10, so a gain of 9 or 10 passes.
		int expected = (int)(0.2f * (float)(gm.netSyncClock.NowTime - lastCollect).TotalSeconds);
		Assert.InRange(gm.playerData.SoftCash - cash, expected - 1, expected);
		Assert.Null(GameObject.Find("CityCoin(Clone)"));
		Assert.Null(TestGame.Find<UICityInfoPopupInterface>());	// a collecting touch opens no popup
		// Collecting moves the city's saved last collect time forward.
		Assert.True(GameManager.StringToDateTime(gm.playerData.LoadCityLastCollectTime(1)) > lastCollect);
		Assert.Null(Engine.LastException);
	}

	[Fact]
	public void CoinsCollectedAfterALongTimeStopAtTheCitysCap()
	{
		GameManager gm = TestGame.Start();
		gm.playerData.CityMasteryLevel[0] = 1;
		// Five hours at 0.2 a second would make 3600 coins, but the touch must collect exactly
		// 100, the city's cap at this level.
		gm.playerData.SaveCityLastCollectTime(1, gm.netSyncClock.NowTime - TimeSpan.FromHours(5));
		MetaMapInterface map = OpenMap();
		// Waits up to a second for the stored coins to register; the result of the wait is not
		// asserted.
		TestGame.RunUntil(() => map.GetMetaMapCity(1).HasCoinsStored, 1f);
		int cash = gm.playerData.SoftCash;

		Touch("MapCity_01");
		Assert.Equal(cash + 100, gm.playerData.SoftCash);
	}

	[Fact]
	public void ATimedUpgradeCountsDownThenRaisesRateAndCap()
	{
		GameManager gm = TestGame.Start();
		gm.playerData.CityMasteryLevel[0] = 1;
		// 20 gems cover the 5-gem upgrade and leave 15.
		gm.playerData.HardCash = 20;
		MetaMapInterface map = OpenMap();
		MetaMapCity city = map.GetMetaMapCity(1);
		Touch("MapCity_01");
		UICityInfoPopupInterface popup = TestGame.Find<UICityInfoPopupInterface>();
		// The popup previews the next level: 5 gems, 18 a minute (0.3 a second) and a cap of 150.
		Assert.Equal("x5", popup.lblUpgradeHardCost.text);
		Assert.Equal("18/Min", popup.lblUpgradeCoinProduction.text);
		Assert.Equal("150", popup.lblUpgradeMaxCoins.text);

		Tap("btnUpgradeCity");
		Assert.Equal(15, gm.playerData.HardCash);
		Assert.True(city.IsUpgrading);
		Assert.Null(TestGame.Find<UICityInfoPopupInterface>());
		// Starting the upgrade takes the gems, closes the popup and saves an upgrade time in place
		// of "N/A".
		Assert.NotEqual("N/A", gm.playerData.LoadCityUpgradeTime(1));
		UILabel timeLeft = GameObject.Find("Label_UpgradeTimeLeft").GetComponent<UILabel>();
		Assert.StartsWith("00:09:", timeLeft.text);	// 10 minutes delivery

		Touch("MapCity_01");
		popup = TestGame.Find<UICityInfoPopupInterface>();
		Assert.Equal("Upgrading!", popup.lblCurrentActionState.text);
		// The popup shows the same time without zero padding; during an upgrade only the instant
		// finish is offered.
		Assert.StartsWith("0:9:", popup.lblUpgradeTime.text);
		Assert.True(popup.btnUpgradeInstant.isEnabled);
		Assert.False(popup.btnUpgradeCity.isEnabled);

		// Running past the ten minutes finishes the upgrade while the popup is still open.
		RunMinutes(10.1f);
		Assert.False(city.IsUpgrading);
		// After this first upgrade the level reads 0, both in memory and in PlayerPrefs under the
		// key ending in "_0", and the city's rate and cap become 0.3 and 150.
		Assert.Equal(0, gm.playerData.CityUpgradeLevel[0]);
		Assert.Equal(0.3f, city.CurrentCoinRate);
		Assert.Equal(150f, city.CurrentCoinMax);
		Assert.Equal("N/A", gm.playerData.LoadCityUpgradeTime(1));
		Assert.Equal(0, PlayerPrefs.GetInt(PlayerData.PP_CITIES_UPGRADES + "_0", -1));
		Assert.Null(GameObject.Find("Label_UpgradeTimeLeft"));
		// The city now shows the next upgrade model and has no countdown label.
		Assert.NotNull(GameManager.FindRecursively(city.gameObject, "MapCity_01_Upgrade_01(Clone)"));
		Assert.Equal("Produces:", popup.lblCurrentActionState.text);	// the open popup refreshes when it ends
		Assert.Equal("18/Min", popup.lblCurCoinProduction.text);
		Assert.Null(Engine.LastException);
	}

	[Fact]
	public void ACityAtTheTopLevelOffersNoUpgrade()
	{
		GameManager gm = TestGame.Start();
		gm.playerData.CityMasteryLevel[0] = 1;
		// At the top upgrade level the rate is 0.7 a second and the cap 400; both upgrade buttons
		// are off and the max label is shown.
		gm.playerData.CityUpgradeLevel[0] = GameManager.MAX_CITY_UPGRADE_LEVEL;
		OpenMap();
		Touch("MapCity_01");

		UICityInfoPopupInterface popup = TestGame.Find<UICityInfoPopupInterface>();
		Assert.Equal("42/Min", popup.lblCurCoinProduction.text);	// the top rate, 0.7 a second
		Assert.Equal("400", popup.lblCurCapacityCoins.text);
		Assert.True(popup.lblMaxUpgradeText.enabled);
		Assert.False(popup.btnUpgradeCity.isEnabled);
		Assert.False(popup.btnUpgradeInstant.isEnabled);
	}

	[Fact]
	public void AnUpgradeUnderWayGoesOnAfterARestart()
	{
		GameManager gm = TestGame.Start();
		gm.playerData.SetMenuTutorialAsFinished();
		// The array is changed and then assigned back, so the property's setter runs with the new
		// mastery value.
		int[] mastery = gm.playerData.CityMasteryLevel;
		mastery[0] = 1;
		gm.playerData.CityMasteryLevel = mastery;
		gm.playerData.HardCash = 20;
		OpenMap();
		Touch("MapCity_01");
		Tap("btnUpgradeCity");

		// Starting again with false keeps the saved state: the upgrade is still running and the 5
		// gems stay spent.
		gm = TestGame.Start(false);
		MetaMapCity city = OpenMap().GetMetaMapCity(1);
		Assert.True(city.IsUpgrading);
		Assert.InRange(city.RemainingUpgradeTime.TotalMinutes, 9, 11);	// the 10 minutes, less the time since (real time across a restart)
		Assert.Equal(15, gm.playerData.HardCash);
	}

	[Fact]
	public void GemsFinishAnUpgradeAtOnce()
	{
		GameManager gm = TestGame.Start();
		gm.playerData.CityMasteryLevel[0] = 1;
		gm.playerData.HardCash = 20;
		MetaMapInterface map = OpenMap();
		Touch("MapCity_01");
		Tap("btnUpgradeCity");
		Touch("MapCity_01");
		// Finishing at once costs another 5 gems, and the popup shows that cost.
		Assert.Equal("x5", TestGame.Find<UICityInfoPopupInterface>().lblInstantUpgradeHardCost.text);

		Tap("btnUpgradeInstant");
		// The 15 gems left after starting, less 5, leave 10, and the instant finish saves the same
		// results as a timed one.
		Assert.Equal(10, gm.playerData.HardCash);
		Assert.False(map.GetMetaMapCity(1).IsUpgrading);
		Assert.Equal(0, PlayerPrefs.GetInt(PlayerData.PP_CITIES_UPGRADES + "_0", -1));
		Assert.Equal("N/A", gm.playerData.LoadCityUpgradeTime(1));
	}

	[Fact]
	public void AnUpgradeWithoutEnoughGemsOpensTheOutOfCashWindow()
	{
		GameManager gm = TestGame.Start();
		gm.playerData.CityMasteryLevel[0] = 1;
		// Four gems are one short of the 5-gem upgrade, so nothing is spent, no upgrade starts and
		// the out of cash window opens.
		gm.playerData.HardCash = 4;
		MetaMapInterface map = OpenMap();
		Touch("MapCity_01");

		Tap("btnUpgradeCity");
		Assert.Equal(4, gm.playerData.HardCash);
		Assert.False(map.GetMetaMapCity(1).IsUpgrading);
		Assert.NotNull(TestGame.Find<OutOfCashInterface>());
	}

	[Fact]
	public void DragonsAttackWonCitiesByTheirTiersChanceOnceTheDelayHasPassed()
	{
		GameManager gm = TestGame.Start();
		GameManager.DRAGON_ATTACK_ROLL_CHANCE_TIER1 = 1f;	// city 2
		GameManager.DRAGON_ATTACK_ROLL_CHANCE_TIER2 = 0f;	// city 3
		// Every city is marked as won five hours ago, so the delay after a win has passed for all
		// three.
		for(int id = 1; id <= 3; id++)
		{
			gm.playerData.CityMasteryLevel[id - 1] = 1;
			gm.playerData.SaveCityLastWinTime(id, GameManager.DateTimeToString(gm.netSyncClock.NowTime - TimeSpan.FromHours(5)));
		}
		MetaMapInterface map = OpenMap();
		// Waits three seconds before checking the saved attacks and the props they add.
		Host.Wait(3f);

		Assert.False(gm.playerData.LoadCityIsUnderAttack(1));	// the first city is never attacked
		Assert.True(gm.playerData.LoadCityIsUnderAttack(2));
		Assert.False(gm.playerData.LoadCityIsUnderAttack(3));
		// Only city 2 is attacked, so the count of running attacks is one.
		Assert.Equal(1, gm.playerData.LoadConcurrentCityAttacks());
		Assert.NotNull(GameManager.FindRecursively(map.GetMetaMapCity(2).gameObject, "Prop_CityFirePillar(Clone)"));
		Assert.Null(GameManager.FindRecursively(map.GetMetaMapCity(3).gameObject, "Prop_CityFirePillar(Clone)"));
		Assert.Equal(1, map.GetMetaMapCity(2).spawnPoint_Dragon.childCount);	// one of the level's dragons
		Assert.Equal(0, map.GetMetaMapCity(3).spawnPoint_Dragon.childCount);

		// An attacked city shows the warning and blocks upgrades, but Play stays enabled.
		Touch("MapCity_02");
		UICityInfoPopupInterface popup = TestGame.Find<UICityInfoPopupInterface>();
		Assert.True(popup.lblCityUnderAttack1.enabled);
		Assert.False(popup.btnUpgradeCity.isEnabled);
		Assert.True(popup.btnPlayCity.isEnabled);
	}

	[Fact]
	public void NoAttackWithinTheDelayAfterAWinNorBeyondTheConcurrentLimit()
	{
		GameManager gm = TestGame.Start();
		// Both chances are certain, so only the delay and the limit can stop an attack: city 2 was
		// won three hours ago, and city 3, won five hours ago, meets a count of running attacks
		// that is already at the maximum.
		GameManager.DRAGON_ATTACK_ROLL_CHANCE_TIER1 = 1f;
		GameManager.DRAGON_ATTACK_ROLL_CHANCE_TIER2 = 1f;
		gm.playerData.CityMasteryLevel[1] = 1;
		gm.playerData.CityMasteryLevel[2] = 1;
		gm.playerData.SaveCityLastWinTime(2, GameManager.DateTimeToString(gm.netSyncClock.NowTime - TimeSpan.FromHours(3)));
		gm.playerData.SaveCityLastWinTime(3, GameManager.DateTimeToString(gm.netSyncClock.NowTime - TimeSpan.FromHours(5)));
		gm.playerData.ConcurrentCityAttacks = GameManager.MAX_CONCURRENT_DRAGON_ATTACKS;
		OpenMap();

		Assert.False(gm.playerData.LoadCityIsUnderAttack(2));
		Assert.False(gm.playerData.LoadCityIsUnderAttack(3));
	}

	[Fact]
	public void PlayFromTheLevelStartWindowTakesTheLevelsEnergy()
	{
		GameManager gm = TestGame.Start();
		// With a hero in the party, Play in the city popup opens the level start window for level
		// 1.
		gm.playerData.PartyMemberIDs[0] = FirstHero(gm);
		OpenMap();
		Touch("MapCity_01");
		Tap("btnPlayCity");
		LevelStartWindow window = TestGame.Find<LevelStartWindow>();
		Assert.Equal("Level 1", window.lblLevelName.text);
		Assert.Equal("1 Energy", window.lblEnergyCostValue.text);
		Assert.Equal("250", window.lblRewardGoldValue.text);

		// The first enemy button opens that enemy's info popup, which is closed again before
		// playing.
		Tap("Button_Enemy_00");
		Assert.Equal("Scorchling", TestGame.Find<UICharInfoPopupInterface>().lblCharName.text);
		Tap("Button_CloseInfo");

		int energy = gm.playerData.PlayerEnergy;
		// Play takes the level's one energy at once, saves it to PlayerPrefs and shows it on the
		// HUD as current over maximum, and then the game world scene loads.
		Host.Tap(GameObject.Find("btnPlay"));
		Assert.Equal(energy - 1, gm.playerData.PlayerEnergy);
		Assert.Equal(energy - 1, PlayerPrefs.GetInt(PlayerData.PP_PLAYER_ENERGY));
		Assert.Equal((energy - 1) + "/" + PlayerData.MAX_ENERGY, TestGame.Find<CharacterMainHUDInterface>().lblEnergyValue.text);
		Assert.True(TestGame.RunUntil(() => Application.loadedLevelName == Scenes.GAME_WORLD, 5f));
	}

	[Fact]
	public void TheDragonInfoPopupShowsItsClass()
	{
		TestGame.Start();
		OpenMap();
		Touch("MapCity_01");
		Tap("btnPlayCity");
		Tap("Button_Enemy_00");
		Assert.Equal("Dragon", TestGame.Find<UICharInfoPopupInterface>().lblClassType.text);
	}

	[Fact]
	public void PlayWithAnEmptyPartyOpensTheHeroMenu()
	{
		// No hero is put in the party here, so the party stays empty.
		GameManager gm = TestGame.Start();
		OpenMap();
		Touch("MapCity_01");
		Tap("btnPlayCity");
		int energy = gm.playerData.PlayerEnergy;

		// Play shows a message and keeps the energy; the level window closes and the hero menu
		// opens without leaving the main scene.
		Host.Tap(GameObject.Find("btnPlay"));
		Assert.Equal("Create your party", GameObject.Find("TextLabel_Message").GetComponent<UILabel>().text);
		Host.Wait(0.5f);
		Assert.Equal(energy, gm.playerData.PlayerEnergy);
		Assert.Null(TestGame.Find<LevelStartWindow>());
		Assert.True(TestGame.RunUntil(() => TestGame.Find<HeroMenuInterface>() != null, 5f));
		Assert.Equal(Scenes.MAIN, Application.loadedLevelName);
	}

	[Fact]
	public void PlayWithTooLittleEnergyOpensTheEnergyWindowInstead()
	{
		GameManager gm = TestGame.Start();
		gm.playerData.PartyMemberIDs[0] = FirstHero(gm);
		// With no energy, Play shows a message and the energy purchase window, and the scene is
		// still the main one two seconds later.
		gm.playerData.PlayerEnergy = 0;
		OpenMap();
		Touch("MapCity_01");
		Tap("btnPlayCity");

		Host.Tap(GameObject.Find("btnPlay"));
		Assert.Equal("Not enough energy!", GameObject.Find("TextLabel_Message").GetComponent<UILabel>().text);
		Assert.Equal(0, gm.playerData.PlayerEnergy);
		Assert.NotNull(GameObject.Find("Panel_IAPWin_Energy"));
		Host.Wait(2f);
		Assert.Equal(Scenes.MAIN, Application.loadedLevelName);
	}

	[Fact]
	public void TheMapLeadsToAHerosUpgradesTheHeroMenuAndTheTitle()
	{
		GameManager gm = TestGame.Start();
		gm.playerData.PartyMemberIDs[0] = FirstHero(gm);
		OpenMap();
		// Slot 0 shows a mugshot sprite built from the hero's internal name, and an empty slot
		// shows the unknown mugshot.
		Assert.Equal("Mugshot_" + gm.GetCharacterData(FirstHero(gm)).internalCharName, GameObject.Find("Button_PartySlot_00").GetComponent<UISprite>().spriteName);
		Assert.Equal("Mugshot_Unknown", GameObject.Find("Button_PartySlot_01").GetComponent<UISprite>().spriteName);

		// The achievements window opens with its first entry and closes again.
		Tap("Button_Achievements");
		Assert.Equal("First Coins", TestGame.Find<AchievementsWindow>().achievementButtons[0].lblTitle.text);
		Tap("Button_CloseAchievements");
		Assert.Null(TestGame.Find<AchievementsWindow>());

		// A filled slot leads to that hero's upgrade screen and an empty slot to the hero menu;
		// the map is opened again between the taps.
		Tap("Button_PartySlot_00");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<CharacterUpgradeInterface>() != null, 5f));
		OpenMap();
		Tap("Button_PartySlot_01");	// an empty slot
		Assert.True(TestGame.RunUntil(() => TestGame.Find<HeroMenuInterface>() != null, 5f));
		OpenMap();
		// The title button leads to the title screen and takes the map out of the scene.
		Tap("Button_GameTitle");
		Assert.True(TestGame.RunUntil(() => TestGame.Find<GameTitleInterface>() != null && Map() == null, 5f));
	}
}
