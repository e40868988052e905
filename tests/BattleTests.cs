// Battles: a level run from GameManager.RunLevel (what the level start window's Play does) to its win or loss, on the
// game's own round code. Dragons and heroes are hit through their own ApplyDamage, the way a projectile hits them.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own game through TestGame or Engine. xUnit makes a new instance for every
/// test and calls Dispose after it, so Host.Stop runs even when an assertion fails partway.
/// </summary>
public class BattleTests : IDisposable
{
	/// <summary>
	/// LEVEL is the key for GetLevelDetails and also indexes CityMasteryLevel. mastery[LEVEL - 1],
	/// here index 1, holds Stonehollow's stars, and mastery[LEVEL], index 2, holds the city after
	/// it.
	/// </summary>
	private const int LEVEL = 2;		// Stonehollow: three waves, reward 400, 60 survival points a hero

	/// <summary>
	/// Stops the host after every test, pass or fail, so no running game carries over into the next
	/// test.
	/// </summary>
	public void Dispose() { Host.Stop(); }

	/// <summary>An existing player with Wren and Cinder in the party and Millbrook mastered, so Stonehollow is open.</summary>
	private static GameManager StartWithParty()
	{
		// The first start waits, in stepped time, for the shipped zone bundle 0 to be cached and
		// then marks the menu tutorial finished. A second TestGame.Start(false) follows, and the
		// party and mastery below are written to that second game.
		GameManager gm = TestGame.Start();
		Assert.True(TestGame.RunUntil(() => ExpansionPackManager.Instance.IsExpansionPackDownloaded(ExpansionType.Zone, 0), 30f), "shipped bundles not cached");
		gm.playerData.SetMenuTutorialAsFinished();
		gm = TestGame.Start(false);
		// Heroes 1 and 2 get both their in-memory status and their saved recruit state. Later
		// checks use LoadCharacterRecruitState or start the game again, so both must agree.
		foreach(int id in new int[] { 1, 2 })
		{
			gm.playerData.SetCharRecruitStatus(id, RecruitState.Recruited);
			gm.playerData.SaveCharacterRecruitState(id, RecruitState.Recruited);
		}
		// -1 marks the empty third slot. The lose test expects all three slots to read -1 once the
		// party has fallen.
		gm.playerData.PartyMemberIDs = new int[] { 1, 2, -1 };
		gm.playerData.SaveAllPartyMembers();
		// The array is assigned back through the property, not only edited in place, so whatever
		// the setter does runs. Index 0 gets one star and index 1 gets none, so Stonehollow is
		// open and a win there is its first clear.
		int[] mastery = gm.playerData.CityMasteryLevel;
		mastery[0] = 1;
		mastery[1] = 0;
		gm.playerData.CityMasteryLevel = mastery;
		return gm;
	}

	/// <summary>Runs the level, closes the boost window that opens before the round, and waits for the first dragons.</summary>
	private static GameRoundControl StartRound(GameManager gm)
	{
		// RunLevel opens a boost window first. Button_Fight appearing is the signal that the round
		// is set up, and its game loop must not run before that tap.
		gm.RunLevel(gm.GetLevelDetails(LEVEL));
		Assert.True(TestGame.RunUntil(() => GameObject.Find("Button_Fight") != null, 30f), "no boost window before the round");
		GameRoundControl round = gm.currentRoundControl;
		Assert.Equal(2, round.PlayerCount);
		Assert.False(round.IsGameLoopRunning);
		TestGame.Tap("Button_Fight");
		// The round counts as started only when its state is RunningIdle and at least one dragon
		// is on the field.
		Assert.True(TestGame.RunUntil(() => round.CurrentGameRoundState == GameRoundState.RunningIdle && round.EnemyCount > 0, 20f), "no dragons came");
		return round;
	}

	/// <summary>
	/// Damage goes through each target's own ApplyDamage with the Physical element. The tests use
	/// 1000 as a killing blow.
	/// </summary>
	private static void HitAll(BaseCharacter[] pTargets, float pDamage)
	{
		foreach(BaseCharacter c in pTargets) c.ApplyDamage(pDamage, ElementType.Physical);
	}

	[Fact]
	public void RoundWonPaysGoldSavesStarsAndUnlocksNextCity()
	{
		GameManager gm = StartWithParty();
		int softCash = gm.playerData.SoftCash;
		int hardCash = gm.playerData.HardCash;
		GameRoundControl round = StartRound(gm);
		int waves = 0;
		Assert.True(TestGame.RunUntil(() =>
		{
			// The predicate runs once per stepped frame. It hits only when the wave index has
			// risen past the last wave it handled, so each wave's dragons are struck once, when
			// they first appear. At the win, waves holds the last index reached.
			if(round.EnemyCount > 0 && round._curWaveIndex > waves)
			{
				waves = round._curWaveIndex;
				HitAll(round.Enemies, 1000f);
			}
			return TestGame.Shown("Panel_RoundWinInterface");
		}, 120f), "no win window");
		Assert.Equal(3, waves);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Panel_LevelUpWindow"), 10f), "no level-up window");

		// Gold: the level's reward and 60 a surviving hero; the level-up pays its gems.
		Assert.Equal(softCash + 400 + 2 * 60, gm.playerData.SoftCash);
		Assert.Equal(hardCash + GameManager.LEVEL_UP_HARD_CASH_REWARD, gm.playerData.HardCash);
		// The label shows only the level reward, 400, while the gold check above adds the survival
		// pay: 400 + 2 × 60 = 520.
		Assert.Equal("400", GameObject.Find("lblRewardSoftCashValue").GetComponent<UILabel>().text);
		// A gold third star means a three-star win, since both heroes lived.
		Assert.Equal("Star_Gold", GameObject.Find("icoStar3").GetComponent<UISprite>().spriteName);

		// Achievements tracked: every dragon killed (10 finish "Dragon Hunter").
		Assert.Equal(10, gm.playerData.TotalDragonsKilled);
		Assert.Equal(AchievementStatus.ReadyToPassIn, gm.playerData.LoadPlayerAchievementStatus(5));

		// Saved: three stars on Stonehollow, Highwatch open, player level 3.
		gm = TestGame.Start(false);
		// A fresh start reads the saved data. Index 1 (Stonehollow) now has 3 stars and index 2
		// has 0, which here means open but unplayed.
		Assert.Equal(3, gm.playerData.CityMasteryLevel[1]);
		Assert.Equal(0, gm.playerData.CityMasteryLevel[2]);
		// The level-up window seen earlier is what raised the player to level 3.
		Assert.Equal(3, gm.playerData.PlayerLevel);
	}

	[Fact]
	public void NextOnTheWinWindowTakesItsBannerAway()
	{
		// This turns the level into a replay. Stonehollow already has 3 stars and the next city is
		// open, so the win goes straight to the win window.
		GameManager gm = StartWithParty();
		int[] mastery = gm.playerData.CityMasteryLevel;
		mastery[LEVEL - 1] = 3;
		mastery[LEVEL] = 0;		// a replay: no level-up window follows
		gm.playerData.CityMasteryLevel = mastery;
		GameRoundControl round = StartRound(gm);
		Assert.True(TestGame.RunUntil(() =>
		{
			// Every frame's dragons are hit, with no wave counting, because only reaching the win
			// window matters here.
			HitAll(round.Enemies, 1000f);
			return TestGame.Shown("Panel_RoundWinInterface");
		}, 120f), "no win window");
		Assert.True(AdManager.Instance.IsBannerShowing);
		// btnNext starts disabled, so the test waits up to 5 s for it to become enabled before
		// tapping.
		Assert.True(TestGame.RunUntil(() => GameObject.Find("btnNext").GetComponent<UIButtonEx>().isEnabled, 5f));
		TestGame.Tap("btnNext");
		Assert.True(TestGame.RunUntil(() => !TestGame.Shown("Panel_RoundWinInterface"), 2f));
		Assert.False(AdManager.Instance.IsBannerShowing);
	}

	[Fact]
	public void RoundLostOffersReviveAndSendsFallenHeroesToRecover()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		// Both heroes fall in one step, which ends the round as lost.
		HitAll(round.Players, 1000f);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Panel_RoundLoseInterface"), 10f), "no lose window");
		Assert.Equal(GameState.GameOver, gm.gameState);
		// The label shows the gem price of a revive, and the revive below checks that
		// REVIVE_HARDCASH_COST is taken.
		Assert.Equal("3", GameObject.Find("lblHardCashCostValue").GetComponent<UILabel>().text);
		// Fallen heroes leave every party slot, and their saved recruit state becomes Recovering.
		Assert.Equal(new int[] { -1, -1, -1 }, gm.playerData.PartyMemberIDs);
		Assert.Equal(RecruitState.Recovering, gm.playerData.LoadCharacterRecruitState(1));

		// Revive for gems: the party is back and the round goes on.
		int hardCash = gm.playerData.HardCash;
		// Reviving undoes both of those changes: the party IDs and the Recruited state come back
		// along with the two heroes.
		TestGame.Tap("btnRevive");
		Assert.True(TestGame.RunUntil(() => round.PlayerCount == 2, 5f), "the party did not come back");
		Assert.Equal(hardCash - GameManager.REVIVE_HARDCASH_COST, gm.playerData.HardCash);
		Assert.Equal(new int[] { 1, 2, -1 }, gm.playerData.PartyMemberIDs);
		Assert.Equal(RecruitState.Recruited, gm.playerData.LoadCharacterRecruitState(1));
		Assert.False(TestGame.Shown("Panel_RoundLoseInterface"));
	}

	[Fact]
	public void TryAgainWithNoHeroLeftAsksForAPartyInTheHeroMenu()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		HitAll(round.Players, 1000f);
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Panel_RoundLoseInterface"), 10f), "no lose window");
		// With every hero fallen the party is empty. Try Again therefore asks for a new party and
		// opens the hero menu once the cloud swipe has finished, and the round control is gone.
		TestGame.Tap("Button_TryAgain");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TextLabel_Message") && GameObject.Find("TextLabel_Message").GetComponent<UILabel>().text == "Create your party", 20f), "no party asked for");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Panel_HeroMenu") && !TestGame.Shown("Panel_CloudScreenSwipe"), 20f), "no hero menu");
		Assert.False(TestGame.Shown("Panel_RoundLoseInterface"));
		Assert.Null(GameObject.FindObjectOfType<GameRoundControl>());
	}

	[Fact]
	public void APausedRoundHoldsTheArrivingDragonsUntilResume()
	{
		GameManager gm = StartWithParty();
		// StartRound is not used here because it waits for dragons. This test must pause between
		// the "Dragons approaching!" message and their arrival.
		gm.RunLevel(gm.GetLevelDetails(LEVEL));
		Assert.True(TestGame.RunUntil(() => GameObject.Find("Button_Fight") != null, 30f), "no boost window before the round");
		GameRoundControl round = gm.currentRoundControl;
		TestGame.Tap("Button_Fight");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("TextLabel_Message") && GameObject.Find("TextLabel_Message").GetComponent<UILabel>().text.StartsWith("Dragons approaching!"), 20f), "no wave came");
		TestGame.Tap("Button_Pause");
		// Twenty seconds of paused time pass. No dragon may arrive, and no hero loses health.
		Host.Wait(20f);
		Assert.Equal(0, round.EnemyCount);
		foreach(PlayerController hero in round.Players) Assert.Equal(hero.HealthMax, hero.Health);
		TestGame.Tap("Button_Resume");
		Assert.True(TestGame.RunUntil(() => round.EnemyCount > 0, 10f), "the wave did not come after Resume");
	}

	[Fact]
	public void RestartEndsTheOldRoundsBoostSoTheNewHeroesKeepTheirDamage()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		// Rage is used and the round restarts about a second later, while Rage is still running.
		// The new heroes must start at their base shotPower with an empty boost timer, and the old
		// boost's expiry must not change their damage later.
		TestGame.Tap("Button_ToggleBoostMenu");
		TestGame.Tap("Button_UseRage");
		Host.Wait(1f);
		TestGame.Tap("Button_Pause");
		TestGame.Tap("Button_Restart");
		Assert.True(TestGame.RunUntil(() => round.PlayerCount == 2 && round.CurrentGameRoundState == GameRoundState.RunningIdle, 20f), "the round did not start again");
		float[] damage = Array.ConvertAll(round.Players, hero => hero.CurrentWeapon.myWeaponData.damage);
		Assert.Equal(Array.ConvertAll(round.Players, hero => hero.myData.shotPower), damage);
		Assert.Equal(string.Empty, GameObject.Find("Button_UseRage/lblBoostTimer").GetComponent<UILabel>().text);
		Host.Wait(21f);	// past the old boost's end
		Assert.Equal(damage, Array.ConvertAll(round.Players, hero => hero.CurrentWeapon.myWeaponData.damage));
	}

	[Fact]
	public void RestartPlacesHeroesBeyondTheSpawnPointsToo()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		// Only the first spawn point is left. Restart must still place the second hero even though
		// there is no second point for it.
		round.playerSpawnPoints = new Transform[] { round.playerSpawnPoints[0] };	// one point for two heroes
		TestGame.Tap("Button_Pause");
		TestGame.Tap("Button_Restart");
		Assert.True(TestGame.RunUntil(() => round.PlayerCount == 2, 20f), "the second hero did not come");
	}

	[Fact]
	public void BoostIsTakenFromTheStockAndHealsTheParty()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		// Each hero takes 40, and one frame of waiting confirms the damage landed before the heal.
		HitAll(round.Players, 40f);
		Assert.True(TestGame.RunUntil(() => round.Players[0].Health < round.Players[0].HealthMax, 1f));
		// In these tests SabotagesAvailable index 0 is the heal stock, 2 the shield and 4 Rain of
		// Fire.
		int stock = gm.playerData.SabotagesAvailable[0];
		TestGame.Tap("Button_ToggleBoostMenu");
		TestGame.Tap("Button_UseHeal");
		// The heal is checked with no step in between, so it must restore full health at the tap.
		// The stock drop is then checked in memory, on the label and after a fresh start.
		foreach(PlayerController hero in round.Players) Assert.Equal(hero.HealthMax, hero.Health);
		Assert.Equal(stock - 1, gm.playerData.SabotagesAvailable[0]);
		Assert.Equal((stock - 1).ToString(), GameObject.Find("Button_UseHeal/lblRemainingUses").GetComponent<UILabel>().text);
		Assert.Equal(stock - 1, TestGame.Start(false).playerData.SabotagesAvailable[0]);
	}

	[Fact]
	public void ShieldBoostBlocksEveryElementForItsTime()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		// charID 2 picks Cinder, whose fire defence is 20 without the shield.
		PlayerController cinder = Array.Find(round.Players, p => p.myData.charID == 2);
		int stock = gm.playerData.SabotagesAvailable[2];
		TestGame.Tap("Button_ToggleBoostMenu");
		TestGame.Tap("Button_UseShield");
		// Time.time is taken right after the tap, so the wear-off must come 20.5 to 22 s after it.
		float shieldOn = Time.time;
		Assert.Equal(stock - 1, gm.playerData.SabotagesAvailable[2]);
		Assert.Equal(100f, (float)cinder.myData.fireDefence);
		float health = cinder.Health;
		// With fire defence at 100, a 10-point fire hit leaves health unchanged.
		cinder.ApplyDamage(10f, ElementType.Fire);
		Assert.Equal(health, cinder.Health);
		Assert.True(TestGame.RunUntil(() => cinder.myData.fireDefence < 100f, 25f), "the shield did not wear off");
		Assert.InRange(Time.time - shieldOn, 20.5f, 22f);
		Assert.Equal(20f, (float)cinder.myData.fireDefence);
	}

	[Fact]
	public void BlitzWhenChargedFiresEveryHeroAtTheTouchedGround()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		// The first tap comes before Blitz has charged, so the mode stays Regular. Once
		// tmrBlitzCooldown reaches BLITZ_COOLDOWN, the second tap switches to Blitz.
		GameRoundInterface hud = GameObject.FindObjectOfType<GameRoundInterface>();
		TestGame.Tap("Button_Blitz");
		Assert.Equal(GameRoundMode.Regular, hud._gameRoundMode);
		Assert.True(TestGame.RunUntil(() => hud.tmrBlitzCooldown >= GameRoundInterface.BLITZ_COOLDOWN, 40f), "blitz did not charge");
		TestGame.Tap("Button_Blitz");
		Assert.Equal(GameRoundMode.Blitz, hud._gameRoundMode);

		UnityEngine.Touch finger = new UnityEngine.Touch();
		finger.position = new Vector2(Screen.width * 0.6f, Screen.height * 0.4f);
		finger.phase = TouchPhase.Began;
		// One touch began at 60% across and 40% up the screen, followed by one frame. That frame
		// must fire, set the mode back to Regular and restart the cooldown near zero.
		Input.SetTouches(finger);
		Engine.Step(Program.FRAME_TIME);
		Assert.Equal(GameRoundMode.Regular, hud._gameRoundMode);
		Assert.True(hud.tmrBlitzCooldown < 1f);
		// Only projectiles on the PlayerProjectile layer count, and there must be one per living
		// hero.
		int shots = Array.FindAll(GameObject.FindObjectsOfType<Projectile>(), p => p.gameObject.layer == LayerMask.NameToLayer("PlayerProjectile")).Length;
		Assert.Equal(round.PlayerCount, shots);
	}

	[Fact]
	public void BoostOutOfStockPausesTheRoundAndOpensTheBoostShop()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		// The Rain of Fire stock is emptied directly in the array. Tapping the boost then pauses
		// the round and opens the purchase window, whose Button_Fight resumes it.
		gm.playerData.SabotagesAvailable[4] = 0;
		TestGame.Tap("Button_ToggleBoostMenu");
		TestGame.Tap("Button_UseRainOfFire");
		Assert.True(round.IsPaused);
		Assert.True(TestGame.Shown("Panel_IAPWin_SabotagePurchase"));
		TestGame.Tap("Button_Fight");
		Assert.False(round.IsPaused);
	}

	[Fact]
	public void DragonsGoldIsCollectedByATap()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		EnemyController dragon = null;
		// The dragon chosen is one already in the left 80% of the screen. The gold expected is
		// half its HealthMax, truncated, so HealthMax 25 pays 12.
		Assert.True(TestGame.RunUntil(() => (dragon = Array.Find(round.Enemies, e => round.gameWorldCam.WorldToScreenPoint(e.transform.position).x < Screen.width * 0.8f)) != null, 10f));
		int gold = (int)(dragon.HealthMax / 2);
		int softCash = gm.playerData.SoftCash;
		dragon.ApplyDamage(1000f, ElementType.Physical);
		ItemDrop coin = null;
		Assert.True(TestGame.RunUntil(() => (coin = Array.Find(GameObject.FindObjectsOfType<ItemDrop>(), d => d.IsActive)) != null, 5f), "no gold dropped");
		// The coin gets a second to settle before it is tapped. Host.Touch returns whether the tap
		// hit it, and the tap must pay the gold and make the coin inactive.
		Host.Wait(1f);
		Assert.True(Host.Touch(coin.gameObject));
		Assert.Equal(softCash + gold, gm.playerData.SoftCash);
		Assert.False(coin.IsActive);
	}

	[Fact]
	public void ADownloadDoneWindowClosedInAPausedBattleLeavesTheRoundPaused()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		TestGame.Tap("Button_Pause");
		// The download-done window opens over the pause screen. Closing it must leave the round
		// paused and the pause screen shown.
		MenuManager.Instance.DisplayExpansionDownloadDoneWindow(true);	// a pack's download ends meanwhile
		TestGame.Tap("Button_Close");
		Assert.True(round.IsPaused);
		Assert.True(TestGame.Shown("Panel_GamePauseScreen"));
	}

	[Fact]
	public void PauseHoldsTheRoundAndRestartBeginsItAgain()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		// Every wave before the last is killed. The loop stops once waves are complete and the
		// last wave's dragons are on the field, and those kills are why the score is above 0.
		int waveTotal = round.CurrentLevelDetails.waveTotal;
		int beaten = 0;
		Assert.True(TestGame.RunUntil(() =>
		{
			if(round.EnemyCount > 0 && round._curWaveIndex > beaten && round._curWaveIndex < waveTotal)
			{
				beaten = round._curWaveIndex;
				HitAll(round.Enemies, 1000f);
			}
			return round._isWavesComplete && round.EnemyCount > 0;
		}, 60f), "the last wave did not come");
		Assert.True(round.RoundScore > 0);

		TestGame.Tap("Button_Pause");
		Assert.True(TestGame.Shown("Panel_GamePauseScreen"));
		Assert.Equal(GameState.RoundPaused, gm.gameState);
		// The first dragon's position must be identical after 3 s paused.
		Vector3 dragonAt = round.Enemies[0].transform.position;
		Host.Wait(3f);
		Assert.Equal(dragonAt, round.Enemies[0].transform.position);
		TestGame.Tap("Button_Resume");
		Assert.False(round.IsPaused);
		Assert.False(TestGame.Shown("Panel_GamePauseScreen"));

		// Restart from the last wave: the score and waves start over, with one round loop counting down.
		TestGame.Tap("Button_Pause");
		TestGame.Tap("Button_Restart");
		Assert.False(TestGame.Shown("Panel_GamePauseScreen"));
		// Restart clears the score and the field at the tap, before any frame is stepped.
		Assert.Equal(0, round.RoundScore);
		Assert.Equal(0, round.EnemyCount);
		Assert.True(TestGame.RunUntil(() => round._curWaveIndex == 1, 10f), "the first wave did not come again");
		Assert.Equal(2, round.PlayerCount);
		// Assert.Equal with precision 1 compares to one decimal place. From a countdown of 5.0, a
		// reading of 4.0 after one second passes, while 3.0, from two loops counting down, fails.
		float countdown = round._tmrWaveCountdown;
		Host.Wait(1f);
		Assert.Equal(countdown - 1f, round._tmrWaveCountdown, 1);
		HitAll(round.Enemies, 1000f);
		Assert.True(TestGame.RunUntil(() => round._curWaveIndex == 2, 15f), "beating the first wave again did not bring the second");
		// Beating the first wave again must only bring the second wave, not finish the level.
		Assert.NotEqual(GameState.LevelComplete, gm.gameState);
	}

	[Fact]
	public void RestartPutsTheDragonsBackInThePool()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		// The first dragon is killed and leaves Enemies, then the round restarts. The pool must
		// hold no destroyed dragon, and no active dragon that is missing from the new Enemies.
		EnemyController dying = round.Enemies[0];
		dying.ApplyDamage(1000f, ElementType.Physical);
		Assert.True(TestGame.RunUntil(() => Array.IndexOf(round.Enemies, dying) < 0, 5f));	// still dying at the restart
		TestGame.Tap("Button_Pause");
		TestGame.Tap("Button_Restart");
		Assert.True(TestGame.RunUntil(() => round._curWaveIndex == 1, 10f), "the first wave did not come again");
		foreach(EnemyController dragon in round._enemyPool)
		{
			Assert.True(dragon != null, "a destroyed dragon is left in the pool");
			Assert.True(!dragon.IsActive || Array.IndexOf(round.Enemies, dragon) >= 0, "an old dragon is left on the field");
		}
	}

	/// <summary>
	/// Each method appends one letter to calls, so the string records which timed calls ran and in
	/// what order. ClearAll also removes every scheduled call while it is itself being run.
	/// </summary>
	private class TimedCalls
	{
		public string calls = "";
		public void Tick() { calls += "T"; }
		public void Other() { calls += "O"; }
		private void Hidden() { calls += "H"; }
		public void ClearAll() { calls += "C"; TimeManager.RemoveAllTimedFunctions(); }
	}

	/// <summary>
	/// Steps 0.1 s, past the 0.05 s delays, then runs TimeManager.Update once so every due call
	/// runs in that update.
	/// </summary>
	private static string RunTimedCalls(TimedCalls pCaller)
	{
		Engine.Step(0.1f);
		TimeManager.Update();
		return pCaller.calls;
	}

	[Fact]
	public void TimedCallsRunPrivateMethodsAndMayChangeTheSchedule()
	{
		// The time manager is tested on its own, after an engine reset, with no game started.
		Engine.Reset();
		TimeManager.Init();
		TimedCalls caller = new TimedCalls();
		// ClearAll is scheduled before Tick for the same time. The result "C" shows that clearing
		// from inside a call stops Tick from running in that same update.
		TimeManager.AddTimedFunction("ClearAll", caller, 0.05f);
		TimeManager.AddTimedFunction("Tick", caller, 0.05f);
		Assert.Equal("C", RunTimedCalls(caller));

		caller.calls = "";
		// Hidden is private and still runs by name. Other is removed before it is due, so "HT"
		// also shows that calls run in the order they were added.
		TimeManager.AddTimedFunction("Hidden", caller, 0.05f);
		TimeManager.AddTimedFunction("Tick", caller, 0.05f);
		TimeManager.AddTimedFunction("Other", caller, 0.05f);
		TimeManager.RemoveTimedFunction("Other", caller);
		Assert.Equal("HT", RunTimedCalls(caller));
	}

	[Fact]
	public void ExitLeavesTheBattleForTheMap()
	{
		// Exit from the pause screen must return to the Menu state and the map panel, leaving no
		// round control and no dragon.
		GameManager gm = StartWithParty();
		StartRound(gm);
		TestGame.Tap("Button_Pause");
		TestGame.Tap("Button_Exit");
		Assert.True(TestGame.RunUntil(() => gm.gameState == GameState.Menu && TestGame.Shown("Panel_MetaMapNEW"), 10f), "not back on the map");
		Assert.Null(GameObject.FindObjectOfType<GameRoundControl>());
		Assert.Empty(GameObject.FindObjectsOfType<EnemyController>());
	}

	[Fact]
	public void DamageIsCutByTheDefenceOfItsElement()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		// Damage is cut by the target's defence as a percentage. Scorchling's fire defence of 30
		// turns 10 into 7, ice with 0 defence stays 10, so it loses 17. Cinder's fire defence of
		// 20 turns 10 into 8.
		EnemyController dragon = Array.Find(round.Enemies, e => e.myData.internalCharName == "Scorchling");
		dragon.ApplyDamage(10f, ElementType.Fire);		// fire defence 30
		dragon.ApplyDamage(10f, ElementType.Ice);		// ice defence 0
		Assert.Equal(dragon.HealthMax - 7f - 10f, dragon.Health, 3);
		PlayerController cinder = Array.Find(round.Players, p => p.myData.charID == 2);
		cinder.ApplyDamage(10f, ElementType.Fire);		// fire defence 20
		Assert.Equal(cinder.HealthMax - 8f, cinder.Health, 3);
	}

	[Fact]
	public void AHeroLetGoWhileStunnedFromAHitWandersAgainAfterTheStun()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		PlayerController cinder = Array.Find(round.Players, p => p.myData.charID == 2);
		// The touch goes at Cinder's handle collider, mapped to screen by the game camera. A Began
		// frame followed by Stationary grabs the handle and starts charging.
		Vector3 handle = round.gameWorldCam.WorldToScreenPoint(cinder.playerHandle.collider.bounds.center);
		UnityEngine.Touch finger = new UnityEngine.Touch();
		finger.position = new Vector2(handle.x, handle.y);
		finger.phase = TouchPhase.Began;
		Input.SetTouches(finger);
		Engine.Step(Program.FRAME_TIME);
		finger.phase = TouchPhase.Stationary;
		Input.SetTouches(finger);
		Assert.True(TestGame.RunUntil(() => cinder.IsChargingWeapon, 1f), "the grab did not charge");
		// A 1-point hit during the grab stuns her, and the finger is released while she is still
		// stunned.
		cinder.ApplyDamage(1f, ElementType.Physical);
		Assert.True(cinder.IsStunned);
		finger.phase = TouchPhase.Ended;
		Input.SetTouches(finger);
		Engine.Step(Program.FRAME_TIME);
		Assert.True(TestGame.RunUntil(() => !cinder.IsStunned, 5f));
		// After the stun she must return to AI control, stop charging and show the inactive handle
		// sprite.
		Assert.True(TestGame.RunUntil(() => cinder.IsAIControlled, 4f), "the hero never wandered again");
		Assert.False(cinder.IsChargingWeapon);
		Assert.Equal("Handle_Inactive", cinder.handleSprite.spriteName);
	}

	/// <summary>A character's animation control on its own, with these 1 s clips.</summary>
	private static CharacterAnimationControl AnimatedCharacter(params string[] pClips)
	{
		// The animation tests run on a bare engine with no game, one GameObject holding an
		// Animation and a CharacterAnimationControl.
		Engine.Reset();
		GameObject character = new GameObject("Character");
		Animation animation = character.AddComponent<Animation>();
		foreach(string clip in pClips)
		{
			// Each clip is added by setting animation.clip, and the assert checks that a state now
			// exists under that name.
			animation.clip = new AnimationClip { name = clip };
			Assert.True(animation[clip]);
		}
		CharacterAnimationControl control = character.AddComponent<CharacterAnimationControl>();
		control.myAnimation = animation;
		return control;
	}

	[Fact]
	public void AnAnimationCutShortByAStarPowerLeavesTheCharacterFree()
	{
		// After one frame of PoseLeft the character is busy. A star power cuts it short, and 2 s,
		// longer than any 1 s clip, must leave it free.
		CharacterAnimationControl hero = AnimatedCharacter("PoseLeft", "StarPower1");
		hero.DoAnimation("PoseLeft");
		Engine.Step(Program.FRAME_TIME);
		Assert.True(hero.IsBusy);
		hero.DoStarPowerAnimation("StarPower1");
		Host.Wait(2f);
		Assert.False(hero.IsBusy);
	}

	[Fact]
	public void WinDuringAHitEndsTheHitSoTheCharacterWalksAgain()
	{
		// The win animation starts during a FireBomb hit. After 2 s the hit must be over, and Walk
		// must play again.
		CharacterAnimationControl hero = AnimatedCharacter("Walk", "Win", "FireBomb", "Recovery");
		hero.DoSabotageAnimation("FireBomb");
		Engine.Step(Program.FRAME_TIME);
		hero.DoWinAnimation();
		Host.Wait(2f);
		Assert.False(hero.isBeingSabotaged);
		hero.Walk();
		Assert.True(hero.myAnimation.IsPlaying("Walk"));
	}

	[Fact]
	public void StarsFallWithEachHeroLostAndAReplayPaysHalf()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		// One of two heroes falls. The rating is 2 stars, the reward is the full 400 and the
		// survival pay is 60 for the one survivor.
		round.Players[0].ApplyDamage(1000f, ElementType.Physical);
		Assert.True(TestGame.RunUntil(() => round.PlayerCount == 1, 2f));
		GameRoundInterface hud = GameObject.FindObjectOfType<GameRoundInterface>();
		RoundOverDetails details = hud.CalculateRoundOverDetails(round.CurrentLevelDetails);
		Assert.Equal(2, details.starRating);
		Assert.Equal(400, details.rewardSoftCash);
		Assert.Equal(60, details.survivalSoftCash);

		int[] mastery = gm.playerData.CityMasteryLevel;
		// Giving Stonehollow stars makes this a replay, and a replay pays half the reward: 400
		// becomes 200.
		mastery[LEVEL - 1] = 2;
		gm.playerData.CityMasteryLevel = mastery;
		details = hud.CalculateRoundOverDetails(round.CurrentLevelDetails);
		Assert.Equal(200, details.rewardSoftCash);
	}

	[Fact]
	public void AreaDamageBurnsForTheShotsAreaTime()
	{
		GameManager gm = StartWithParty();
		GameRoundControl round = StartRound(gm);
		// The pause keeps the dragon in place while the fire burns on.
		TestGame.Tap("Button_Pause");		// the dragons hold still; a landed shot burns on
		EnemyController dragon = round.Enemies[0];
		float health = dragon.Health;

		// A fireball as Rain of Fire fires it: 5 area damage a second for 3 s within 2 units, ice so no defence cuts it.
		WeaponData fire = new WeaponData();
		// Ice is used because the test's own comment relies on no defence cutting it.
		fire.elementType = ElementType.Ice;
		fire.aoeDamage = 5f;
		fire.aoeRadius = 2f;
		fire.aoeTimeLength = 3f;
		fire.aoeTriggerInterval = 1f;
		GameObject ball = GameObject.Instantiate(Resources.Load("Props/Prop_FireballRegular"), dragon.transform.position, Quaternion.identity) as GameObject;
		Projectile shot = ball.GetComponent<Projectile>();
		shot.Initialize(null, fire, LayerMask.NameToLayer("Player"));
		shot.Activate(1f);
		// The fireball explodes at the dragon's position, then the test waits up to 6 s for it to
		// go out. At 5 per one-second tick over 3 s, the 15-to-20 range accepts three or four
		// ticks.
		shot.Explode(dragon.transform.position);
		Assert.True(TestGame.RunUntil(() => !ball.activeSelf, 6f), "the fire did not go out");
		Assert.InRange(health - dragon.Health, 15f, 20f);
	}
}
