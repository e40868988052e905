// The engine scenes, built in code as Unity would load them: the splash, the main scene with the game's
// managers and the interface root, and the battle scene with its round control.
using System;
using UnityEngine;

/// <summary>
/// Host.Start installs Build as Engine.LoadLevelHandler, so every level load by name ends up here
/// and builds that scene's objects from scratch.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// SPLASH is the scene Host.Start builds first, and MAIN is the scene the splash loads when it
	/// finishes (levelToLoad below).
	/// </summary>
	public const string SPLASH = "SplashScreen";
	public const string MAIN = "Main";
	public const string GAME_WORLD = "GameWorld";

	/// <summary>
	/// Each name is both the child object's name and the type added to it. BuildMain finds several
	/// managers by these names under the GameManager object, so renaming one breaks those lookups.
	/// </summary>
	public static readonly string[] MANAGERS = {
		"MenuManager", "AudioManager", "ParticleManager", "ImageEffectManager", "IAPManager", "FlurryManager",
		"NativeXManager", "GameCenterManager", "FacebookComboManager", "EtceteraTwoComboManager", "EtceteraComboManager",
		"PHPConnectManager", "NetworkUpdateManager", "ExpansionPackManager", "AchievementManager", "AdManager" };

	public static void Build(string name)
	{
		// The list is set before anything is built, so it is already in place for the first scene,
		// the splash.
		Engine.LevelNames = new string[] { SPLASH, MAIN, GAME_WORLD };
		Debug.Log("Scene: " + name);
		// An unknown name builds nothing and leaves the scene empty.
		if(name == SPLASH) BuildSplash();
		else if(name == MAIN) BuildMain();
		else if(name == GAME_WORLD) BuildGameWorld();
	}

	/// <summary>
	/// The parent is set before the components are added, so they arrive on an object already
	/// placed in the tree. A null parent leaves the object at the root.
	/// </summary>
	private static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if(parent != null) go.transform.parent = parent;
		foreach(Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// Gives null when the resource is missing or is not a GameObject, because of the as cast.
	/// </summary>
	private static GameObject Prefab(string path)
	{
		return Resources.Load(path) as GameObject;
	}

	/// <summary>
	/// Looks the type up by name in the assembly that holds GameManager. A name not found there
	/// gives null.
	/// </summary>
	private static Type GameType(string name)
	{
		return typeof(GameManager).Assembly.GetType(name);
	}

	private static Camera MakeCamera(string name, Transform parent, bool orthographic)
	{
		GameObject go = Make(name, parent, typeof(Camera));
		Camera cam = go.GetComponent<Camera>();
		cam.orthographic = orthographic;
		return cam;
	}

	private static void BuildSplash()
	{
		Camera cam = MakeCamera("Main Camera", null, false);
		cam.gameObject.tag = "MainCamera";
		GameObject go = Make("SplashScreen", null);
		// The object stays inactive while the splash's fields are filled, so its Awake runs at
		// activation below with levelToLoad, the textures and the fade already set.
		go.SetActive(false);
		SplashScreen splash = go.AddComponent<SplashScreen>();
		splash.levelToLoad = MAIN;
		splash.splashType = SplashType.FadeOutThenLoadNextLevel;
		splash.fadeSpeed = 1f;
		splash.splashLogo = Resources.Load("Splash/Logo", typeof(Texture2D)) as Texture2D;
		splash.loadingTexture = Resources.Load("Splash/Loading", typeof(Texture2D)) as Texture2D;
		go.SetActive(true);
	}

	private static void BuildMain()
	{
		// The cameras, the focal point and the tutorial arrow are rebuilt on every load of Main.
		// Only the GameManager tree is kept across loads.
		MakeCamera("Main Camera", null, false).gameObject.tag = "MainCamera";
		Make("CameraFocalPoint", null);
		MakeCamera("MetaMapCamera", null, false);
		Make("MetaMapTutorialArrow", null, typeof(UITexture)).GetComponent<UITexture>().enabled = false;	// shown by the map's tutorial (MetaMapInterface.ShowTutorialStep finds it by name)
		if(UnityEngine.Object.FindObjectOfType(typeof(GameManager)) != null) return;	// kept across loads with its managers and the interface root

		GameObject gm = Make("GameManager", null);
		// The object stays inactive until every manager is added and wired. GameManager.Awake runs
		// only at activation, so it can already find its AudioContainer among its components.
		gm.SetActive(false);
		GameManager manager = gm.AddComponent<GameManager>();
		gm.AddComponent<AudioContainer>();
		foreach(string m in MANAGERS) Make(m, gm.transform, GameType(m));
		GameObject php = gm.transform.Find("PHPConnectManager").gameObject;
		// The PHPHandler goes on the connect manager's own object and is handed to it directly.
		php.GetComponent<PHPConnectManager>().php = php.AddComponent<PHPHandler>();

		GameObject uiRoot = Make("UI Root", gm.transform);
		// The interface camera sits under UI Root and is assigned to GameManager.nguiCam below, so
		// the manager need not search for it.
		Camera nguiCam = MakeCamera("Camera", uiRoot.transform, true);
		nguiCam.gameObject.AddComponent<UICamera>();
		nguiCam.gameObject.layer = LayerMask.NameToLayer("NGUI_Layer");
		nguiCam.cullingMask = 1 << nguiCam.gameObject.layer;	// the interface camera draws (and NGUI hits) only its own layer
		MenuManager menu = gm.transform.Find("MenuManager").GetComponent<MenuManager>();
		menu.uiRoot = uiRoot;
		menu.bkgTexture = Make("Background", uiRoot.transform, typeof(UITexture)).GetComponent<UITexture>();
		// Host.Screen walks the children of PanelSpawnRoot to print the open panels, windows and
		// HUD.
		menu.uiPanelSpawnRoot = Make("PanelSpawnRoot", uiRoot.transform);
		manager.nguiCam = nguiCam;
		ImageEffectManager effects = gm.transform.Find("ImageEffectManager").GetComponent<ImageEffectManager>();
		effects.screenFlashTexture = Make("ScreenFlash", effects.transform, typeof(UISprite)).GetComponent<UISprite>();
		ParticleManager particles = gm.transform.Find("ParticleManager").GetComponent<ParticleManager>();
		particles.particlePoolParent = particles.gameObject;
		particles.starPowerPrefab = Prefab("Particles/StarPowerStarShower");
		particles.levelUpDiamondPrefab = Prefab("Particles/DiamondVortexExplosion");
		particles.energyConsumePrefab = Prefab("Particles/EnergyConsume");
		particles.gemConsumePrefab = Prefab("Particles/GemConsume");
		particles.buttonGlitterPrefab = Prefab("Particles/ButtonGlitter");
		// A single prefab serves all three star-explosion sizes.
		particles.starExplosionSmallPrefab = particles.starExplosionMediumPrefab = particles.starExplosionLargePrefab = Prefab("Particles/StarExplosion");
		particles.dragonDeathSmokePrefab = Prefab("Particles/DragonDeathSmoke");
		particles.dizzySparklesPrefab = Prefab("Particles/DizzySparkles");
		particles.boostShieldEffectPrefab = Prefab("Particles/BoostShield");
		particles.boostRageEffectPrefab = Prefab("Particles/BoostRage");
		// Exactly one track is given; __Initialize plays musicTracks[0] as the ambience.
		gm.transform.Find("AudioManager").GetComponent<AudioManager>().musicTracks = new AudioClip[] { Resources.Load("Music/MainTheme", typeof(AudioClip)) as AudioClip };
		gm.SetActive(true);
	}

	/// <summary>
	/// The battle scene: the round control with its camera, the walls and spawn points that ride with the
	/// camera when it moves on to the next wave, and the ground (layer Walkable) the walls are cast onto.
	/// </summary>
	private static void BuildGameWorld()
	{
		GameObject go = Make("GameRoundControl", null);
		// The object stays inactive until every field of the round control is set, at the end of
		// this method.
		go.SetActive(false);
		GameRoundControl grc = go.AddComponent<GameRoundControl>();
		Camera cam = MakeCamera("GameWorldCamera", go.transform, false);
		cam.gameObject.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 8f, -8f);
		// Placed 8 up and 8 back, then looking at the origin, the camera views the ground at 45
		// degrees.
		cam.transform.LookAt(Vector3.zero);
		cam.cullingMask = ~(1 << LayerMask.NameToLayer("NGUI_Layer"));
		// Host.Touch uses the deepest camera that draws an object's layer, so depth 1 puts this
		// camera ahead of any camera at a lower depth.
		cam.depth = 1f;
		grc.gameWorldCam = cam;
		grc.worldDecorSpawnAnchor = Make("WorldDecorSpawnAnchor", go.transform, typeof(UIAnchor)).transform;
		// The walls are children of the camera, so they move with it.
		grc.leftWall = MakeWall("LeftWall", cam.transform);
		grc.rightWall = MakeWall("RightWall", cam.transform);
		grc.topWall = MakeWall("TopWall", cam.transform);
		grc.bottomWall = MakeWall("BottomWall", cam.transform);
		grc.enemyCenterWall = MakeWall("EnemyCenterWall", cam.transform);
		grc.playerCenterWall = MakeWall("PlayerCenterWall", cam.transform);
		grc.enemyNearWall = MakeWall("EnemyNearWall", cam.transform);
		grc.trajectoryPointPanel = Make("TrajectoryPointPanel", go.transform, typeof(UIPanel));
		grc.chargeBarCharParticleObject = Make("ChargeBarParticles", go.transform, typeof(ParticleSystem), typeof(MeshRenderer));
		grc.chargeBarCharParticleSystem = grc.chargeBarCharParticleObject.GetComponent<ParticleSystem>();
		grc.sfxContainer = new SFXContainer();
		grc.sfxContainer.audioClipList = new System.Collections.Generic.List<AudioClip>();
		foreach(string clip in SFX_CLIPS) grc.sfxContainer.audioClipList.Add(Resources.Load("SFX/" + clip, typeof(AudioClip)) as AudioClip);
		grc.playerSpawnPoints = new Transform[3];
		for(int i = 0; i < 3; i++)
		{
			grc.playerSpawnPoints[i] = Make("PlayerSpawnPoint_" + i, cam.transform).transform;
			// Setting position gives world coordinates. i = 0 gives (-6, 0, 3), i = 1 gives (-4,
			// 0, 0) and i = 2 gives (-6, 0, -3), and the points then follow the camera.
			grc.playerSpawnPoints[i].position = new Vector3(-6f + 2f * (i % 2), 0f, 3f - 3f * i);
		}
		GameObject ground = Make("Ground", go.transform, typeof(BoxCollider));
		ground.layer = LayerMask.NameToLayer("Walkable");
		ground.transform.position = new Vector3(0f, -0.05f, 0f);
		// The box is 0.1 thick and centred at y = -0.05, so its top face lies at y = 0.
		ground.GetComponent<BoxCollider>().size = new Vector3(400f, 0.1f, 100f);
		go.SetActive(true);
	}

	/// <summary>The battle's sounds by the names the game plays them.</summary>
	private static readonly string[] SFX_CLIPS = {
		"Arrow_Shoot", "Fireball_Shoot_1", "Fireball_Shoot_2", "Fireball_Shoot_3", "Fireball_Shoot_4",
		"Dragon_Hurt_1", "Dragon_Hurt_2", "Lost_QuickMusic" };

	private static GameObject MakeWall(string name, Transform parent)
	{
		GameObject wall = Make(name, parent, typeof(BoxCollider));
		wall.layer = LayerMask.NameToLayer("WorldBounds");
		// Each wall is a thin slab: 0.1 across, 10 high and 100 deep.
		wall.GetComponent<BoxCollider>().size = new Vector3(0.1f, 10f, 100f);
		return wall;
	}
}
