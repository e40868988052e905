// The extras through the game's own code: the daily login bonus, achievements and their window, Game Center
// (inactive on this build), expansion pack downloads, the intro movie and the editor's asset-version helpers.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ExtrasTests : IDisposable
{
	private const int GARROW = 5;

	public void Dispose() { Host.Stop(); }

	/// <summary>Starts the game and waits until the title is ready (the shipped packs cached).</summary>
	private static GameManager StartGame(bool pNewSave = true)
	{
		GameManager gm = TestGame.Start(pNewSave);
		Assert.True(TestGame.RunUntil(() => ExpansionPackManager.Instance.IsExpansionPackDownloaded(ExpansionType.Zone, 0), 20f), "the shipped packs were not cached");
		Host.Wait(0.2f);
		return gm;
	}

	private static MetaMapInterface OpenMap()
	{
		MenuManager.Instance.DisplayCharacterMainHUD();
		MenuManager.Instance.DisplayMetaMap();
		Assert.True(TestGame.RunUntil(() => TestGame.Find<MetaMapInterface>() != null && TestGame.Find<MetaMapInterface>().IsMetaMapLoaded && !TestGame.Shown("Panel_CloudScreenSwipe"), 30f), "the map did not load");
		return TestGame.Find<MetaMapInterface>();
	}

	private static AchievementsWindow OpenAchievements()
	{
		TestGame.Tap("Button_Achievements");
		Host.Wait(0.5f);
		AchievementsWindow window = TestGame.Find<AchievementsWindow>();
		Assert.NotNull(window);
		return window;
	}

	/// <summary>Sets the last login bonus pDays back with that rank, checks for the bonus and waits until it is paid.</summary>
	private static DailyBonusInterface TakeBonus(GameManager pGm, int pRank, double pDays)
	{
		pGm.playerData.LoginBonusRank = pRank;
		pGm.playerData.LastLoginBonusUTC = pGm.netSyncClock.NowTime.AddDays(-pDays);
		int cash = pGm.playerData.SoftCash + pGm.playerData.HardCash;
		pGm.DailyLoginBonusCheck();
		DailyBonusInterface bonus = TestGame.Find<DailyBonusInterface>();
		Assert.NotNull(bonus);
		Assert.False(bonus.btnOk.isEnabled);
		Assert.Equal(cash, pGm.playerData.SoftCash + pGm.playerData.HardCash);	// paid once the stars have run
		Assert.True(TestGame.RunUntil(() => bonus.btnOk.isEnabled, 5f), "the bonus was not paid");
		return bonus;
	}

	private static void DownloadGarrowsPack()
	{
		MenuManager.Instance.DisplayExpansionNotDownloadedWindow(GameManager.Instance.GetCharacterData(GARROW));
		TestGame.Tap("Panel_ExpansionNotOwnedWindow/Window/Button_Confirm");
	}

	[Fact]
	public void TheDailyBonusIsPaidOnANewDayAndNotTwice()
	{
		GameManager gm = StartGame();
		gm.netSyncClock.SetServerTime(gm.netSyncClock.NowTime.AddHours(25));
		int softCash = gm.playerData.SoftCash;

		OpenMap();
		DailyBonusInterface bonus = TestGame.Find<DailyBonusInterface>();
		Assert.NotNull(bonus);
		Assert.Equal("x100", bonus.lblCashValue.text);
		Assert.Equal("Icon_SoftCash", bonus.icoCashType.spriteName);
		Assert.Equal("Garrow the paladin joins as an expansion hero.", bonus.lblText.text);
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerData.PP_LOGIN_BONUS_RANK));
		Assert.True((gm.netSyncClock.NowTime - GameManager.StringToDateTime(PlayerPrefs.GetString(PlayerData.PP_LAST_LOGIN_BONUS))).TotalMinutes < 1);

		Assert.True(TestGame.RunUntil(() => bonus.btnOk.isEnabled, 5f));
		Assert.True(bonus.icoRanks[0].gameObject.activeSelf);
		Assert.False(bonus.icoRanks[1].gameObject.activeSelf);
		Assert.Equal(softCash + 100, gm.playerData.SoftCash);
		TestGame.Tap("btnOk");
		Host.Wait(0.2f);
		Assert.False(TestGame.Shown("Panel_DailyLoginBonusWindow"));

		gm.netSyncClock.SetServerTime(gm.netSyncClock.NowTime.AddHours(20));
		gm.DailyLoginBonusCheck();
		Host.Wait(2f);
		Assert.False(TestGame.Shown("Panel_DailyLoginBonusWindow"));
		Assert.Equal(softCash + 100, gm.playerData.SoftCash);
	}

	[Fact]
	public void TheTopBonusRankRepeatsAndPaysGems()
	{
		GameManager gm = StartGame();
		int gems = gm.playerData.HardCash;
		DailyBonusInterface bonus = TakeBonus(gm, 5, 1.1);
		Assert.Equal("Icon_HardCash", bonus.icoCashType.spriteName);
		Assert.Equal(gems + 2, gm.playerData.HardCash);
		Assert.Equal(5, gm.playerData.LoginBonusRank);
		Assert.True(bonus.icoRanks[4].gameObject.activeSelf);
	}

	[Fact]
	public void AMissedDayStartsTheBonusAgainAtRankOne()
	{
		GameManager gm = StartGame();
		int softCash = gm.playerData.SoftCash;
		TakeBonus(gm, 3, 2.5);
		Assert.Equal(1, gm.playerData.LoginBonusRank);
		Assert.Equal(softCash + 100, gm.playerData.SoftCash);
	}

	[Fact]
	public void TheDailyBonusOpensAndGesturesWithoutTheAdManager()
	{
		GameManager gm = StartGame();
		UnityEngine.Object.Destroy(AdManager.Instance);
		Host.Wait(0.1f);
		DailyBonusInterface bonus = TakeBonus(gm, 1, 1.1);
		Assert.True(bonus.narrativeModelControl.narAnimControl.myAnimation.IsPlaying("Gesture"));
	}

	[Fact]
	public void AnAchievementMadeReadyIsClaimedAndOpensTheNextInItsChain()
	{
		GameManager gm = StartGame();
		gm.AwardSoftCash(1000);
		Assert.Equal(AchievementStatus.ReadyToPassIn, gm.playerData.LoadPlayerAchievementStatus(0));	// "Earn 1000 gold"
		MetaMapInterface map = OpenMap();
		Assert.Equal("1", map.lblAchievementsToPassIn.text);

		AchievementsWindow window = OpenAchievements();
		Assert.Equal("First Coins", window.achievementButtons[0].lblTitle.text);
		Assert.Equal("Big Spender", window.achievementButtons[1].lblTitle.text);	// the chain's next link is not listed yet
		Assert.Equal("0\n/2000", window.achievementButtons[1].lblProgress.text);
		int gems = gm.playerData.HardCash;
		TestGame.Tap("Achievement_00/btnCollectReward");

		Assert.Equal(gems + 1, gm.playerData.HardCash);
		Assert.Equal(AchievementStatus.Completed, gm.playerData.LoadPlayerAchievementStatus(0));
		Assert.Equal("Treasure Keeper", window.achievementButtons[0].lblTitle.text);
		Assert.Equal(gm.playerData.TotalSoftCashEarned + "\n/10000", window.achievementButtons[0].lblProgress.text);
		Assert.True(window.achievementButtons[0].btnCollectReward.isHidden);

		TestGame.Tap("Button_CloseAchievements");
		Assert.Equal(string.Empty, map.lblAchievementsToPassIn.text);
	}

	[Fact]
	public void AChainsNextLinkCountsOnlyOnceItsPrerequisiteIsClaimed()
	{
		GameManager gm = StartGame();
		AchievementManager.Instance.TrackAction(AchievementActionType.KillDragon, 50);
		Assert.Equal(AchievementStatus.ReadyToPassIn, gm.playerData.LoadPlayerAchievementStatus(5));	// 10 dragons
		Assert.NotEqual(AchievementStatus.ReadyToPassIn, gm.playerData.LoadPlayerAchievementStatus(6));	// 50 dragons, after the 10

		AchievementManager.Instance.PassInAchievement(gm._achievementsList.Find(a => a.id == 5));
		AchievementManager.Instance.TrackAction(AchievementActionType.KillDragon, 1);
		Assert.Equal(51, gm.playerData.TotalDragonsKilled);
		Assert.Equal(AchievementStatus.ReadyToPassIn, gm.playerData.LoadPlayerAchievementStatus(6));
	}

	[Fact]
	public void TheWindowMakesReadyWhatThePlayersStateAlreadyMeets()
	{
		GameManager gm = StartGame();
		gm.playerData.PlayerLevel = 2;	// Stonehollow's level, reached outside a tracked level-up
		OpenMap();
		AchievementsWindow window = OpenAchievements();
		UIAchievementButton row = window.achievementButtons.Find(b => b.lblTitle.text == "New Horizons");
		Assert.False(row.btnCollectReward.isHidden);
		Assert.Equal(AchievementStatus.ReadyToPassIn, gm.playerData.LoadPlayerAchievementStatus(4));
	}

	[Fact]
	public void GameCenterIsInactiveSoTheLeaderboardButtonDoesNothingElse()
	{
		string printed = TestGame.Printed(() => StartGame());
		Assert.Contains("Game Center not active.", printed);
		Assert.False(GameCenterManager.Instance.IsGameCenterActive());
		OpenMap();
		OpenAchievements();

		printed = TestGame.Printed(delegate
		{
			TestGame.Tap("Button_Leaderboards");
			Host.Wait(1f);
		});
		Assert.DoesNotContain("Social.", printed);	// neither sign-in nor the leaderboards asked for
		Assert.False(Social.localUser.authenticated);
		Assert.False(TestGame.Shown("Panel_GameCenterFailWindow"));
		Assert.True(TestGame.Shown("Panel_AchievementsWindow"));
	}

	private static ParticleEmitter Emitter(BaseParticleEffect pEffect, float pLifetime)
	{
		GameObject go = new GameObject("emitter");
		go.transform.parent = pEffect.transform;
		ParticleEmitter emitter = go.AddComponent<ParticleEmitter>();
		emitter.minEnergy = emitter.maxEnergy = pLifetime;
		return emitter;
	}

	[Fact]
	public void TheConsumeEffectsShowTheirLabelAndEndWhenTheSquaresDieFirst()
	{
		Engine.Reset();
		GemConsume gem = new GameObject("GemConsume").AddComponent<GemConsume>();
		EnergyConsume energy = new GameObject("EnergyConsume").AddComponent<EnergyConsume>();
		gem.primaryFlare = Emitter(gem, 3f);	// the squares burst at 1.5 s and are gone at 2 s, the flares at 3 s
		gem.greenSquare = Emitter(gem, 0.5f);
		gem.lblEnergySpent = new GameObject("lblEnergySpent").AddComponent<UILabel>();
		energy.primaryFlare = Emitter(energy, 3f);
		energy.greenSquare = Emitter(energy, 0.5f);
		energy.lblEnergySpent = new GameObject("lblEnergySpent").AddComponent<UILabel>();
		gem.Initialize();
		energy.Initialize();
		gem.Play();
		energy.Play();

		Assert.True(TestGame.RunUntil(() => gem.lblEnergySpent.enabled && energy.lblEnergySpent.enabled, 1.8f), "the spent label is not shown");
		Assert.True(TestGame.RunUntil(() => !gem.IsPlaying && !energy.IsPlaying, 3f), "the effects did not end");
		Assert.Null(Engine.LastException);
		Assert.False(gem.lblEnergySpent.enabled);
		Assert.False(energy.lblEnergySpent.enabled);
	}

	[Fact]
	public void AnAudioSourceIsTakenOverOnlyByAMoreImportantSound()
	{
		Engine.Reset();
		AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
		audio.Initialize();
		AudioClip menu = AudioClip.Create("menu", 441000, 1, 44100, false, false);	// 10 s each
		for(int i = 0; i < 8; i++)
			audio.PlaySFXClip(menu, AudioPriority.Menu);
		Engine.Step(Program.FRAME_TIME);

		audio.PlaySFXClip(AudioClip.Create("voice", 441000, 1, 44100, false, false), AudioPriority.Voice);
		AudioClip powerup = AudioClip.Create("powerup", 441000, 1, 44100, false, false);
		audio.PlaySFXClip(powerup, AudioPriority.Powerup);
		Engine.Step(Program.FRAME_TIME);

		Assert.Equal(7, audio.sourceSFXList.FindAll(s => s.clip == menu && s.isPlaying).Count);
		Assert.True(audio.sourceSFXList.Exists(s => s.clip == powerup && s.isPlaying));
	}

	[Fact]
	public void ACameraShakeStaysAroundTheCameraAndPutsItBack()
	{
		Engine.Reset();
		Camera cam = new GameObject("Camera").AddComponent<Camera>();
		cam.transform.position = new Vector3(3f, 4f, -10f);
		ImageEffectManager effects = new GameObject("ImageEffectManager").AddComponent<ImageEffectManager>();

		effects.ShakeCamera(0.5f, 0.2f);
		Host.Wait(0.2f);
		Assert.True(Vector3.Distance(new Vector3(3f, 4f, -10f), cam.transform.position) <= 0.2f);
		Host.Wait(0.5f);
		Assert.Equal(new Vector3(3f, 4f, -10f), cam.transform.position);
	}

	[Fact]
	public void AGlitterHandedOutAgainFollowsOnlyItsNewButtonAndAResourceEffectKeepsItsLayer()
	{
		StartGame();
		Transform oldButton = new GameObject("OldButton").transform;
		Transform newButton = new GameObject("NewButton").transform;
		newButton.position = new Vector3(0f, 2f, 0f);
		ParticleManager.Instance.StartLoopingParticleEffect(ParticleEffectType.ButtonGlitter, oldButton, true, -1);
		Engine.Step(Program.FRAME_TIME);

		ParticleManager.Instance.StopAllButtonGlitter();	// as a new button starts to pulse
		BaseParticleEffect glitter = ParticleManager.Instance.StartLoopingParticleEffect(ParticleEffectType.ButtonGlitter, newButton, true, -1);
		UnityEngine.Object.Destroy(oldButton.gameObject);
		Host.Wait(0.5f);
		Assert.True(glitter.IsPlaying);
		Assert.Equal(newButton.position, glitter.transform.position);

		ParticleManager.Instance.LoadParticleFromResources("Gold_Collect", Vector3.zero, -1, 0f);
		Host.Wait(0.1f);
		Assert.Equal((Resources.Load("Particles/Gold_Collect") as GameObject).layer, GameObject.Find("Gold_Collect(Clone)").layer);
	}

	[Fact]
	public void APackDownloadShowsItsProgressAndThePackStaysOwned()
	{
		GameManager gm = StartGame();
		ExpansionPackManager packs = ExpansionPackManager.Instance;
		ExpansionPackContentData garrow = packs.expansionPackContents_Chars[1][0];
		Assert.False(packs.IsExpansionPackDownloaded(ExpansionType.Character, 1));
		Assert.False(packs.IsFileCached(garrow));

		packs.DownloadExpansionPackAsync(ExpansionType.Character, 1, MenuManager.Instance.DisplayExpansionDownloadDoneWindow);	// as the window's Download does
		Assert.True(packs.IsExpansionPackCurrentlyDownloading(ExpansionType.Character, 1));
		Assert.False(packs.CanDownload);
		Assert.True(garrow.myData.IsLoading);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Panel_ExpansionDownloadDoneWindow"), 20f), "no download done window");
		Assert.False(garrow.myData.IsLoading);
		Assert.True(garrow.myData.IsLoaded);
		Assert.True(packs.IsFileCached(garrow));
		Assert.True(packs.CanDownload);

		gm.playerData.SetMenuTutorialAsFinished();
		Host.Stop();
		StartGame(false);
		Assert.True(ExpansionPackManager.Instance.IsExpansionPackDownloaded(ExpansionType.Character, 1));
	}

	[Fact]
	public void AFailedDownloadSaysSoAndPaysNothing()
	{
		GameManager gm = StartGame();
		GameServer.Stop();
		int gems = gm.playerData.HardCash;

		DownloadGarrowsPack();
		Assert.True(TestGame.RunUntil(() => ExpansionPackManager.Instance.CanDownload, 20f), "the download did not end");
		TestGame.Tap("Button_OK");	// the notification closes itself
		Host.Wait(1f);
		Assert.Equal("Download failed. Please try again later.", GameObject.Find("TextLabel_Message").GetComponent<UILabel>().text);
		Assert.False(TestGame.Shown("Panel_ExpansionDownloadDoneWindow"));
		Assert.False(TestGame.Shown("Panel_ExpansionDownloadNotificationWindow"));
		Assert.False(ExpansionPackManager.Instance.IsExpansionPackDownloaded(ExpansionType.Character, 1));
		Assert.Equal(gems, gm.playerData.HardCash);
	}

	[Fact]
	public void PacksFollowTheDataAndTheShippedOnesAreOwned()
	{
		StartGame();
		ExpansionPackManager packs = ExpansionPackManager.Instance;
		Assert.Equal(2, packs.totalCharacterExpansionPacks);
		Assert.Equal(1, packs.totalZoneExpansionPacks);
		ExpansionPackContentData garrow = packs.expansionPackContents_Chars[1][0];
		Assert.Single(packs.expansionPackContents_Chars[1]);
		Assert.Equal("PaladinGarrow", garrow.assetName);
		Assert.Equal(NetworkUpdateManager.BASE_REMOTE_FOLDER + "/assetbundles/android/characters/paladin/", garrow.assetFolderURL);
		Assert.Equal(1, garrow.assetVersion);
		Assert.Equal(new[] { "ZoneEnviron_1", "MapCity_01", "MapCity_02", "MapCity_03", "WorldBkg_Stage_1", "WorldBkg_Stage_2", "WorldBkg_Stage_3",
			"DragonScorchling", "DragonFrostwing", "DragonAshmaw" }, packs.expansionPackContents_Zones[0].ConvertAll(c => c.assetName).ToArray());
		Assert.True(packs.IsExpansionPackDownloaded(ExpansionType.Character, 0));
		Assert.True(packs.IsExpansionPackDownloaded(ExpansionType.Zone, 0));
		Assert.False(packs.IsExpansionPackDownloaded(ExpansionType.Character, 1));
	}

	[Fact]
	public void TheIntroMoviePlaysForANewPlayerAndTheGameGoesOn()
	{
		StartGame();
		string printed = TestGame.Printed(delegate
		{
			TestGame.Tap("btnPlay");
			Assert.True(TestGame.RunUntil(() => TestGame.Shown("Panel_Cinematic_Background"), 5f));
			Assert.True(TestGame.RunUntil(() => !TestGame.Shown("Panel_Cinematic_Background"), 5f), "the movie's backdrop stayed");
		});
		Assert.Contains("Etcetera: play movie " + NetworkUpdateManager.BASE_REMOTE_FOLDER + "/cinematics/Vid_GameIntro_v3.mp4", printed);
		Assert.True(EtceteraTwoComboManager.Instance.IsPlayingVideo);
		Assert.True(TestGame.Shown("Panel_HeroMenu"));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Panel_TutorialStart"), 5f));
	}

	[Fact]
	public void TheVersionsCommandPrintsEachAssetVersionTableAndTheRobotsDownload()
	{
		StartGame();
		string printed = TestGame.Printed(delegate { Host.Command("versions", Console.Out); });
		Assert.Contains("AssetVersions_Characters: PaladinGarrow 1", printed);
		Assert.Contains("AssetVersions_Characters: DragonAshmaw 1", printed);
		Assert.Contains("AssetVersions_Cities: MapCity_03 1", printed);
		Assert.Contains("Starting download: " + NetworkUpdateManager.CSV_REMOTE_FOLDER + "/data/AssetVersions_Characters.csv", printed);
		Assert.Contains("Download complete", printed);
	}

	[Fact]
	public void TheVersionTableSkipsItsHeaderAndShortRows()
	{
		AssetBundleExporterHelper helper = new GameObject("AssetBundleExporter").AddComponent<AssetBundleExporterHelper>();
		Dictionary<string, int> versions = helper.LoadVersionDataAsDictionary("AssetName,Version\nMapCity_01,3\n\nLonely\nMapCity_02,4,extra");
		Assert.Equal(new[] { "MapCity_01", "MapCity_02" }, new List<string>(versions.Keys).ToArray());
		Assert.Equal(3, versions["MapCity_01"]);
		Assert.Equal(4, versions["MapCity_02"]);
	}

	[Fact]
	public void AZonePackHoldsOnlyTheDragonsOfItsOwnLevels()
	{
		GameManager gm = StartGame();
		ExpansionPackManager packs = ExpansionPackManager.Instance;
		gm._levelDetailsList[2].zoneID = 2;	// Highwatch, the only level with Ashmaw, in a zone of its own
		packs.Initialize();
		packs.BuildZoneContentDataList(gm._levelDetailsList, gm._characterDataList);
		Assert.Equal(new[] { "DragonScorchling", "DragonFrostwing" }, packs.expansionPackContents_Zones[0].FindAll(c => c.myData is CharacterData).ConvertAll(c => c.assetName).ToArray());
		Assert.Equal(new[] { "DragonScorchling", "DragonFrostwing", "DragonAshmaw" }, packs.expansionPackContents_Zones[1].FindAll(c => c.myData is CharacterData).ConvertAll(c => c.assetName).ToArray());
	}
}
