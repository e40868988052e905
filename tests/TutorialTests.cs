// The tutorials through the game's own code: the first run's hero-menu tutorial, the map's tutorial and the battle tutorial.
using System;
using Prime31;
using UnityEngine;
using Xunit;

public class TutorialTests : IDisposable
{
	public void Dispose() { Host.Stop(); }

	[Fact]
	public void FirstRunLeadsThroughTheHeroMenuTutorialAndFinishingSavesIt()
	{
		// The log is cleared before the start, so events from the first run's tutorial are all
		// kept for the check at the end.
		FlurryAndroid.loggedEvents.Clear();
		GameManager gm = TestGame.Start();
		Assert.True(TestGame.RunUntil(() => gm.isTutorialActive, 10f));
		// A new save has no existing-player flag until the tutorial is finished.
		Assert.False(PlayerPrefs.HasKey(PlayerData.PP_EXISTING_PLAYER));

		TestGame.Tap("btnPlay");
		// Play shows the tutorial's start window over the hero menu, but not its first step yet.
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Panel_TutorialStart"), 20f), "no tutorial start window");
		Assert.True(TestGame.Shown("Panel_HeroMenu"));
		Assert.False(TestGame.Shown("Tutorial_Part1_Step0"));

		TestGame.Tap("Button_StartTutorial");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Tutorial_Part1_Step0"), 20f), "no tutorial step over the hero menu");
		Assert.True(TestGame.Shown("Panel_HeroMenu"));
		Vector3 scale = GameObject.Find("Button_Next").transform.localScale;
		Host.Wait(0.2f);
		Assert.NotEqual(scale, GameObject.Find("Button_Next").transform.localScale);	// it pulses

		// Next on step 0 ends the tutorial: its control goes away, the flag is stored as 1, and
		// Flurry holds start, step 0 and finish in that order.
		TestGame.Tap("Button_Next");
		Assert.True(TestGame.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(TutorialControl)) == null, 2f));
		Assert.False(TestGame.Shown("Tutorial_Part1_Step0"));
		Assert.False(gm.isTutorialActive);
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerData.PP_EXISTING_PLAYER));
		Assert.Equal(new[] { "StartTutorial", "CompleteTutorialStep_0", "FinishTutorial" },
			FlurryAndroid.loggedEvents.FindAll(e => e.Contains("Tutorial")).ToArray());
	}

	[Fact]
	public void AReturningPlayerSeesNoTutorial()
	{
		GameManager gm = TestGame.Start();
		// Both tutorials are marked finished before the host stops. Start(false) restarts on that
		// save, where neither the title nor the map may show a tutorial.
		gm.playerData.SetMenuTutorialAsFinished();
		gm.playerData.SetMetapMapTutorialAsFinished();
		Host.Stop();

		gm = TestGame.Start(false);
		Host.Wait(2f);
		Assert.False(gm.isTutorialActive);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(TutorialControl)));

		TestGame.Tap("btnPlay");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Panel_MetaMapNEW"), 20f), "the title did not lead to the map");
		// Three seconds give the map time to bring up any tutorial before the check that none
		// came.
		Host.Wait(3f);
		Assert.False(TestGame.Shown("Tutorial_Part3_Step0(Clone)"));
		Assert.False(TestGame.Shown("Panel_TutorialStart"));
		Assert.False(TestGame.Shown("Panel_HeroMenu"));
	}

	[Fact]
	public void TheMapTutorialShowsOnTheFirstVisitUntilACityIsTapped()
	{
		GameManager gm = TestGame.Start();
		MenuManager.Instance.DisplayMetaMap();
		MetaMapInterface map = null;
		// The map counts as ready only once its interface exists, reports itself loaded, and the
		// cloud swipe is gone; the assignment inside the lambda keeps the found map.
		Assert.True(TestGame.RunUntil(() => (map = UnityEngine.Object.FindObjectOfType(typeof(MetaMapInterface)) as MetaMapInterface) != null && map.IsMetaMapLoaded && !TestGame.Shown("Panel_CloudScreenSwipe"), 30f), "the map did not load");
		Assert.True(TestGame.Shown("Tutorial_Part3_Step0(Clone)"), "no map tutorial");
		Assert.True(GameObject.Find("MetaMapTutorialArrow").GetComponent<UITexture>().enabled);
		Assert.False(gm.playerData.IsMetaMapTutorialStepComplete);

		// Touching the first city opens its popup, removes the map tutorial, hides the arrow, and
		// marks the step complete in player data.
		Assert.True(Host.Touch(GameObject.Find("MapCity_01")));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Panel_CityInfoPopup"), 2f), "no city popup");
		Assert.False(TestGame.Shown("Tutorial_Part3_Step0(Clone)"));
		Assert.False(GameObject.Find("MetaMapTutorialArrow").GetComponent<UITexture>().enabled);
		Assert.True(gm.playerData.IsMetaMapTutorialStepComplete);
	}

	[Fact]
	public void AFailedBattleTutorialStepShowsTheFailPanelThenTheStepAgain()
	{
		GameManager gm = TestGame.Start();
		// Hero 1 is recruited and placed in the first party slot, with -1 in the other two, so
		// level 1 can start.
		gm.playerData.SetCharRecruitStatus(1, RecruitState.Recruited);
		gm.playerData.PartyMemberIDs = new int[] { 1, -1, -1 };
		Assert.True(TestGame.RunUntil(() => gm.isTutorialActive, 10f));
		gm.RunLevel(gm.GetLevelDetails(1));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Tutorial_Part2_Step0"), 30f), "no battle tutorial");
		TutorialRoundControl tutorial = TestGame.Find<TutorialRoundControl>();
		// Replaying the step is how the test fails it.
		tutorial.ReplayTutorialStep();
		Host.Wait(1f);
		tutorial.ReplayTutorialStep();		// failed again while the fail panel shows
		Host.Wait(1f);
		Assert.True(TestGame.Shown("Tutorial_FailPose"), "no fail panel");
		Assert.False(TestGame.Shown("Tutorial_Part2_Step0"));
		// The fail panel goes within 2.5 more seconds, and the failed step shows again.
		Host.Wait(2.5f);
		Assert.False(TestGame.Shown("Tutorial_FailPose"));
		Assert.True(TestGame.Shown("Tutorial_Part2_Step0"), "the failed step did not show again");
	}

	[Fact]
	public void TheBattleTutorialOpensTheBoostMenuAndFinishingItStartsTheRound()
	{
		GameManager gm = TestGame.Start();
		gm.playerData.SetCharRecruitStatus(1, RecruitState.Recruited);
		gm.playerData.PartyMemberIDs = new int[] { 1, -1, -1 };
		Assert.True(TestGame.RunUntil(() => gm.isTutorialActive, 10f));	// the shipped bundles are cached by then, as when the title offers Play
		// Cleared after the start, so only the round tutorial's events are compared.
		FlurryAndroid.loggedEvents.Clear();
		gm.RunLevel(gm.GetLevelDetails(1));
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Tutorial_Part2_Step0"), 30f), "no battle tutorial");
		GameRoundControl round = gm.currentRoundControl;
		// The round's loop waits while the tutorial shows.
		Assert.False(round.IsGameLoopRunning);

		TestGame.Tap("Button_Next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Tutorial_Part2_Step1"), 2f));
		TestGame.Tap("Button_Next");
		Assert.True(TestGame.RunUntil(() => TestGame.Shown("Tutorial_Part2_Step2"), 2f));
		// By step 2 the boost menu's scroll view is open and the round still waits; closing the
		// menu must end the tutorial, remove its control and start the loop.
		GameRoundInterface hud = UnityEngine.Object.FindObjectOfType(typeof(GameRoundInterface)) as GameRoundInterface;
		Assert.True(hud.sabotageScrollView.activeInHierarchy, "the boost menu is not open");
		Assert.False(round.IsGameLoopRunning);

		TestGame.Tap("Button_ToggleBoostMenu");
		Assert.True(TestGame.RunUntil(() => round.IsGameLoopRunning, 2f), "the round did not start");
		Assert.False(TestGame.Shown("Tutorial_Part2_Step2"));
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(TutorialRoundControl)));
		Assert.Equal(new[] { "StartRoundTutorial", "FinishRoundTutorial" },
			FlurryAndroid.loggedEvents.FindAll(e => e.Contains("Tutorial")).ToArray());
	}
}
