// The engine scenes, built in code as Unity would load them: the splash, the main scene with the game's
// managers and the interface root, and the battle scene with its round control.
using System;
using UnityEngine;

public static class Scenes
{
	public const string SPLASH = "SplashScreen";
	public const string MAIN = "Main";
	public const string GAME_WORLD = "GameWorld";

	public static readonly string[] MANAGERS = {
		"MenuManager", "AudioManager", "ParticleManager", "ImageEffectManager", "IAPManager", "FlurryManager",
		"NativeXManager", "GameCenterManager", "FacebookComboManager", "EtceteraTwoComboManager", "EtceteraComboManager",
		"PHPConnectManager", "NetworkUpdateManager", "ExpansionPackManager", "AchievementManager", "AdManager" };

	public static void Build(string name)
	{
		Engine.LevelNames = new string[] { SPLASH, MAIN, GAME_WORLD };
		if(name == SPLASH) BuildSplash();
		else if(name == MAIN) BuildMain();
		else if(name == GAME_WORLD) BuildGameWorld();
	}

	private static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		if(parent != null) go.transform.parent = parent;
		foreach(Type t in components) go.AddComponent(t);
		return go;
	}

	private static GameObject Prefab(string path)
	{
		return Resources.Load(path) as GameObject;
	}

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
		MakeCamera("Main Camera", null, false).gameObject.tag = "MainCamera";
		Make("CameraFocalPoint", null);
		MakeCamera("MetaMapCamera", null, false);
		Make("MetaMapTutorialArrow", null, typeof(UITexture)).SetActive(false);
		if(UnityEngine.Object.FindObjectOfType(typeof(GameManager)) != null) return;	// kept across loads with its managers and the interface root

		GameObject gm = Make("GameManager", null);
		gm.SetActive(false);
		GameManager manager = gm.AddComponent<GameManager>();
		gm.AddComponent<AudioContainer>();
		foreach(string m in MANAGERS) Make(m, gm.transform, GameType(m));
		GameObject php = gm.transform.Find("PHPConnectManager").gameObject;
		php.GetComponent<PHPConnectManager>().php = php.AddComponent<PHPHandler>();

		GameObject uiRoot = Make("UI Root", gm.transform);
		Camera nguiCam = MakeCamera("Camera", uiRoot.transform, true);
		nguiCam.gameObject.AddComponent<UICamera>();
		nguiCam.gameObject.layer = LayerMask.NameToLayer("NGUI_Layer");
		MenuManager menu = gm.transform.Find("MenuManager").GetComponent<MenuManager>();
		menu.uiRoot = uiRoot;
		menu.bkgTexture = Make("Background", uiRoot.transform, typeof(UITexture)).GetComponent<UITexture>();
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
		particles.starExplosionSmallPrefab = particles.starExplosionMediumPrefab = particles.starExplosionLargePrefab = Prefab("Particles/StarExplosion");
		particles.dragonDeathSmokePrefab = Prefab("Particles/DragonDeathSmoke");
		particles.dizzySparklesPrefab = Prefab("Particles/DizzySparkles");
		particles.boostShieldEffectPrefab = Prefab("Particles/BoostShield");
		particles.boostRageEffectPrefab = Prefab("Particles/BoostRage");
		gm.SetActive(true);
	}

	private static void BuildGameWorld()
	{
		GameObject go = Make("GameRoundControl", null);
		go.SetActive(false);
		GameRoundControl grc = go.AddComponent<GameRoundControl>();
		Camera cam = MakeCamera("GameWorldCamera", go.transform, false);
		cam.gameObject.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 10f, -20f);
		cam.transform.LookAt(Vector3.zero);
		grc.gameWorldCam = cam;
		grc.worldDecorSpawnAnchor = Make("WorldDecorSpawnAnchor", go.transform, typeof(UIAnchor)).transform;
		grc.leftWall = Make("LeftWall", go.transform, typeof(BoxCollider));
		grc.rightWall = Make("RightWall", go.transform, typeof(BoxCollider));
		grc.topWall = Make("TopWall", go.transform, typeof(BoxCollider));
		grc.bottomWall = Make("BottomWall", go.transform, typeof(BoxCollider));
		grc.enemyCenterWall = Make("EnemyCenterWall", go.transform, typeof(BoxCollider));
		grc.playerCenterWall = Make("PlayerCenterWall", go.transform, typeof(BoxCollider));
		grc.enemyNearWall = Make("EnemyNearWall", go.transform, typeof(BoxCollider));
		grc.trajectoryPointPanel = Make("TrajectoryPointPanel", go.transform, typeof(UIPanel));
		grc.chargeBarCharParticleObject = Make("ChargeBarParticles", go.transform, typeof(ParticleSystem), typeof(MeshRenderer));
		grc.chargeBarCharParticleSystem = grc.chargeBarCharParticleObject.GetComponent<ParticleSystem>();
		grc.sfxContainer = Make("SFXContainer", go.transform, typeof(SFXContainer)).GetComponent<SFXContainer>();
		grc.playerSpawnPoints = new Transform[3];
		for(int i = 0; i < 3; i++)
		{
			grc.playerSpawnPoints[i] = Make("PlayerSpawnPoint_" + i, go.transform).transform;
			grc.playerSpawnPoints[i].position = new Vector3(-4f + 4f * i, 0f, -6f);
		}
		GameObject ground = Make("Ground", go.transform, typeof(BoxCollider));
		ground.layer = LayerMask.NameToLayer("Walkable");
		ground.GetComponent<BoxCollider>().size = new Vector3(100f, 0.1f, 100f);
		go.SetActive(true);
	}
}
