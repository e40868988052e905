/*
 * Drives the game from a cold start to the title screen and checks what the start leaves behind: a
 * server connection, a clock that follows the server's shifted time, saved character data, the
 * currency table's rates, cached hero bundles and a HUD that matches the player data after Play.
 * Two tests stop the server before the main scene connects and check the reconnect window's Retry
 * and Close paths. Others check that an options toggle survives a restart on the same save, that a
 * toggle button shows the sprite of its state, and that the quit command saves gold held only in
 * memory. Each test starts the engine afresh, and Dispose undoes the static clock offset and stops
 * the host.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : IDisposable
{
	/// <summary>
	/// Runs after each test. ClockOffset is static, so the three-hour shift set by the first test
	/// would otherwise carry into every later test's server time.
	/// </summary>
	public void Dispose()
	{
		GameServer.ClockOffset = TimeSpan.Zero;
		Host.Stop();
	}

	/// <summary>
	/// The compiler fills pThisFile with this source file's path at the call site, so the Assets
	/// folder is found beside the tests folder wherever the code is checked out.
	/// </summary>
	private static string ThisFile([System.Runtime.CompilerServices.CallerFilePath] string pThisFile = "")
	{
		return pThisFile;
	}

	/// <summary>
	/// Steps frames for up to 30 seconds of game time until a title exists and its Play button's
	/// collider is enabled, then looks the title up again, because the lambda's local does not
	/// reach this scope.
	/// </summary>
	private static GameTitleInterface TitleWithButtons()
	{
		Assert.True(TestGame.RunUntil(() => {
			GameTitleInterface title = UnityEngine.Object.FindObjectOfType(typeof(GameTitleInterface)) as GameTitleInterface;
			return title != null && title.btnPlay.collider.enabled;
		}, 30f), "the title's buttons did not show");
		return UnityEngine.Object.FindObjectOfType(typeof(GameTitleInterface)) as GameTitleInterface;
	}

	[Fact]
	public void StartReachesTheTitleWithDataAndTheServersTime()
	{
		// The server's clock is set three hours ahead, so the check below can tell a clock synced
		// to the server from the machine's own clock.
		GameServer.ClockOffset = TimeSpan.FromHours(3);
		GameManager gm = TestGame.Start();
		GameTitleInterface title = TitleWithButtons();

		Assert.Equal(Scenes.MAIN, Application.loadedLevelName);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(SplashScreen)));	// gone with its scene, so it loads Main once
		Assert.True(PHPConnectManager.Instance.IsConnected);
		// NowTime minus real UTC minus three hours should be near zero; a minute's slack either
		// way still catches a clock that ignored the server, which would be about 10800 seconds
		// off.
		Assert.InRange((gm.netSyncClock.NowTime - DateTime.UtcNow - TimeSpan.FromHours(3)).TotalSeconds, -60, 60);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "GameData_CharacterData.dat")));
		Assert.NotEmpty(gm._characterDataList);
		Assert.Equal(2, IAPManager.Instance.ConvertCashHardCashCost);	// Currency table: 2 gems swap for 300 cash
		Assert.Equal(300, IAPManager.Instance.ConvertCashSoftCashReturn);
		Assert.False(title.lblLoadingText.enabled);
		Assert.True(ExpansionPackManager.Instance.IsExpansionPackDownloaded(ExpansionType.Character, 0));
		// Only bundles that ship in StreamingAssets are checked. The file name is the class type,
		// then the internal name without spaces, then _v and the reported version, so class X,
		// name "A B" and version 3 give XAB_v3.unity3d, which must be cached at version 3.
		foreach(int id in GameManager.BINARY_INCLUDED_HERO_IDS)
		{
			CharacterData hero = gm.GetCharacterData(id);
			string name = hero.classType.ToString() + hero.internalCharName.Replace(" ", string.Empty);
			string folder = "/AssetBundles/Android/Characters/" + hero.classType + "/";
			int version = NetworkUpdateManager.Instance.GetAssetBundleVersion(name);
			if(File.Exists(Path.Combine(Application.dataPath, "StreamingAssets") + folder + name + "_v" + version + ".unity3d"))
				Assert.True(Caching.IsVersionCached(Application.streamingAssetsPath + folder + name + "_v" + version + ".unity3d", version), name + " not cached");
		}

		// After Play, the hero HUD's labels must show the loaded soft cash in currency format, the
		// hard cash, and energy over MAX_ENERGY.
		Host.Tap(title.btnPlay.gameObject);
		Assert.True(TestGame.RunUntil(() => MenuManager.Instance.curUIHUD != null, 5f));
		CharacterMainHUDInterface hud = MenuManager.Instance.curUIHUD.GetComponent<CharacterMainHUDInterface>();
		Assert.Equal(GameManager.ToCurrencyString(gm.playerData.SoftCash), hud.lblSoftCashValue.text);
		Assert.Equal(gm.playerData.HardCash.ToString(), hud.lblHardCashValue.text);
		Assert.Equal(gm.playerData.PlayerEnergy + "/" + PlayerData.MAX_ENERGY, hud.lblEnergyValue.text);
	}

	/// <summary>
	/// Sets up as TestGame.Start does, apart from the random seed, but stops the server right after
	/// the host starts. It waits only for the reconnect window, because game data cannot load.
	/// </summary>
	private static void StartWithTheServerDown()
	{
		// The invariant culture keeps number and date formatting the same on every machine.
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		Engine.Reset();
		Application.dataPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ThisFile()), "..", "Assets"));
		Host.SaveFolder = TestGame.SaveFolder;
		Host.Start(true);
		GameServer.Stop();	// before the main scene connects
		Assert.True(TestGame.RunUntil(() => GameObject.Find("Panel_ReconnectWindow") != null, 30f), "no reconnect window");
	}

	[Fact]
	public void WithTheServerDownTheReconnectWindowsRetryConnects()
	{
		StartWithTheServerDown();
		Assert.False(PHPConnectManager.Instance.IsConnected);
		Assert.False(GameManager.Instance.IsGameDataLoaded);

		// Starting the server alone is not enough; the Retry tap must connect, load the data and
		// close the window.
		Host.StartServer();
		Host.Tap(GameObject.Find("Button_Retry"));
		Assert.True(TestGame.RunUntil(() => GameManager.Instance.IsGameDataLoaded, 30f), "data did not load after retry");
		Assert.True(PHPConnectManager.Instance.IsConnected);
		Assert.Null(GameObject.Find("Panel_ReconnectWindow"));
	}

	[Fact]
	public void AClosedReconnectWindowComesBackWhileTheServerIsDownAndTheStartGoesOnOnceItIsUp()
	{
		StartWithTheServerDown();
		GameTitleInterface title = UnityEngine.Object.FindObjectOfType(typeof(GameTitleInterface)) as GameTitleInterface;
		// Waits until the title's loading text shows that the data download gave up, then closes
		// the window.
		Assert.True(TestGame.RunUntil(() => title.LoadingText == "Cannot reach the server", 30f), "the data download did not fail");
		Host.Tap(GameObject.Find("Button_Close"));
		// One frame lets the Close tap take effect before the window is checked as gone.
		Engine.Step(Program.FRAME_TIME);
		Assert.Null(GameObject.Find("Panel_ReconnectWindow"));
		// While the server stays down, the window must come back by itself within 15 seconds.
		Assert.True(TestGame.RunUntil(() => GameObject.Find("Panel_ReconnectWindow") != null, 15f), "the reconnect window did not come back");

		// The server starts only after this second close, so the start must go on to a usable
		// title without any Retry tap.
		Host.Tap(GameObject.Find("Button_Close"));
		Host.StartServer();
		TitleWithButtons();
		Assert.True(PHPConnectManager.Instance.IsConnected);
	}

	[Fact]
	public void AnOptionsToggleIsSavedAndReadBack()
	{
		TestGame.Start();
		Host.Tap(TitleWithButtons().btnOptions.gameObject);
		// Half a second lets the options window open before its checkbox is looked up by name.
		Host.Wait(0.5f);
		Assert.True(GameObject.Find("Checkbox_Music").GetComponent<UICheckbox>().isChecked);
		Assert.True(AudioManager.Instance.IsAmbiencePlaying);	// the first music track plays from the start
		Host.Tap(GameObject.Find("Checkbox_Music"));
		Assert.True(AudioManager.Instance.isMusicMuted);
		Assert.False(AudioManager.Instance.IsAmbiencePlaying);

		// Start(false) restarts on the same save, so the mute must be read back before the options
		// open, and the checkbox then shows unchecked.
		TestGame.Start(false);
		Assert.True(AudioManager.Instance.isMusicMuted);
		Assert.False(AudioManager.Instance.IsAmbiencePlaying);
		Host.Tap(TitleWithButtons().btnOptions.gameObject);
		Host.Wait(0.5f);
		Assert.False(GameObject.Find("Checkbox_Music").GetComponent<UICheckbox>().isChecked);
		Host.Tap(GameObject.Find("Checkbox_Music"));
		Assert.True(AudioManager.Instance.IsAmbiencePlaying);
	}

	[Fact]
	public void AToggleButtonShowsTheSpriteOfItsState()
	{
		// Builds a toggle button with no game running. The object is made inactive before the
		// component is added, so its start state and sprite names are set before it becomes active
		// and picks the On sprite.
		Engine.Reset();
		GameObject go = new GameObject("ToggleButton");
		UISprite sprite = go.AddComponent<UISprite>();
		go.SetActive(false);
		UIToggleButton toggle = go.AddComponent<UIToggleButton>();
		toggle.startToggledOn = true;
		toggle.toggleOnSpriteName = "On";
		toggle.toggleOffSpriteName = "Off";
		go.SetActive(true);
		Assert.Equal("On", sprite.spriteName);
		toggle.OnClick();
		Assert.Equal("Off", sprite.spriteName);

		// SetToggle(true) must bring back the On sprite and the on state, so the next click turns
		// it off again.
		toggle.SetToggle(true);
		Assert.Equal("On", sprite.spriteName);
		toggle.OnClick();	// from on to off
		Assert.Equal("Off", sprite.spriteName);
	}

	[Fact]
	public void QuitEndsTheAnalyticsSessionAndSavesWhatIsOnlyInMemory()
	{
		TestGame.Start().playerData.SetMenuTutorialAsFinished();	// a new player's save is made again at each start
		GameManager gm = TestGame.Start(false);
		gm.playerData.SoftCash += 123;	// not saved yet
		int gold = gm.playerData.SoftCash;
		// With console output captured, the quit command must return false and print Flurry's
		// end-session line; a restart on the same save must then show the extra 123 gold.
		Assert.Contains("Flurry: onEndSession", TestGame.Printed(delegate { Assert.False(Host.Command("quit", Console.Out)); }));
		Assert.Equal(gold, TestGame.Start(false).playerData.SoftCash);
	}
}
