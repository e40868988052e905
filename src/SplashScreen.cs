using UnityEngine;

/// <summary>
/// Draws a logo with IMGUI that fades in, holds, then fades out. LoadNextLevelThenFadeOut loads
/// levelToLoad and carries this object and the main camera across the load.
/// </summary>
public class SplashScreen : MonoBehaviour {
	public int guiDepth = 0;								//GUI depth for the Splash Screen
	
	public Texture2D splashLogo;							//Splash screen logo
	public Texture2D loadingTexture;
	
	public bool waitForInput = false;						//Waits for input to fade out.
	public float timeFadingInFinished = 0f;
	public LogoPositioning logoPositioning;
	
	public string levelToLoad = string.Empty;				//Name of the level to load after the splash screen
	public float fadeSpeed = 0.3f;						//Fade animation speed
	public float waitTime = 0.5f;							//How long to wait once the fade is complete?
	public bool startAutomatically = true;					//Start the fade as soon as this script is loaded

	public SplashType splashType;

	private FadeStatus status = FadeStatus.FadeIn;			//Fading status - Should be ready to fade in
	private float alpha = 0f;								//Current Alpha
	private Camera oldCam = null;							//Auxiliary camera that should be deleted
	private GameObject oldCamGO = null;						//Auxiliary camera that should be deleted

	public Rect splashLogoPos = new Rect();					//Calculated splash logo rect
	public Rect loadingTexturePos = new Rect();				//Calculated loading texture rect
	bool loadingNextLevel = false;
	
	void Awake() {
	}
	
	void Start()//Adjust splash sprite
	{
		if (startAutomatically) { status = FadeStatus.FadeIn; }
		else { status = FadeStatus.Paused; }

		// The current main camera is kept so it can be destroyed once the splash ends or the next
		// scene has loaded.
		oldCam = Camera.main;
		oldCamGO = Camera.main.gameObject;
		
		if (logoPositioning == LogoPositioning.Centered)
		{
			ConfigSplashRect();
		}
		else { 
			splashLogoPos.x = 0f;
			splashLogoPos.y = 0f;
			splashLogoPos.width = Screen.width;
			splashLogoPos.height = Screen.height;
		}
		
		if (splashType == SplashType.LoadNextLevelThenFadeOut)
		{
			DontDestroyOnLoad(this);
			DontDestroyOnLoad(Camera.main);
		}
		
		// Only logs a warning; the splash still runs.
		if (Application.levelCount <= 1 || levelToLoad == string.Empty) {
			Debug.LogWarning("Invalid levelToLoad value.");
		}
	}
	
	/// <summary>
	/// Alpha may run past 1 or below 0 here; OnGUI clamps it for drawing and changes state at those
	/// bounds. A fadeSpeed of 0.3 takes about 3.3 s to fade in.
	/// </summary>
	void Update() { switch(status) {
			case FadeStatus.FadeIn: alpha += fadeSpeed * Time.deltaTime; break;
			// Holds for waitTime seconds after the fade-in ends, or until any key when
			// waitForInput is set.
			case FadeStatus.FadeWaiting: if((!waitForInput && (Time.time >= timeFadingInFinished + waitTime)) || (waitForInput && Input.anyKey)) status = FadeStatus.FadeOut; break;	
			case FadeStatus.FadeOut: alpha += -fadeSpeed * Time.deltaTime; break;
		}
	}
	
	/// <summary>
	/// The rects are rebuilt on every OnGUI call, so they follow screen size changes.
	/// </summary>
	void OnGUI() { GUI.depth = guiDepth;
		if (splashLogo != null) {
			if (logoPositioning == LogoPositioning.Centered)
			{
				ConfigSplashRect();
			}
			else { 
				splashLogoPos.x = 0f;
				splashLogoPos.y = 0f;
				splashLogoPos.width = Screen.width;
				splashLogoPos.height = Screen.height;
			}
			
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, Mathf.Clamp01(alpha));
			GUI.DrawTexture(splashLogoPos, splashLogo);
			
			if (loadingNextLevel) {
				GUI.DrawTexture(loadingTexturePos, loadingTexture);
			}
			
			// At full alpha the load type starts the level at once. It drops the old camera to
			// depth -1000 so the new scene's cameras draw after it, and shows the loading texture.
			if (alpha > 1f) {
				status = FadeStatus.FadeWaiting;
				timeFadingInFinished = Time.time;
				alpha = 1f;
				
				if (splashType == SplashType.LoadNextLevelThenFadeOut) {
					oldCam.depth = -1000f;
					loadingNextLevel = true;
					
					if (Application.levelCount >= 1 && levelToLoad != string.Empty) 
					{ 
						Application.LoadLevel(levelToLoad); 
					}
				}
			}
			
			// When the fade-out finishes, the fade-out type loads the level and the load type
			// destroys the old camera object. The fade then stops, so this runs once.
			if (alpha < 0f) {
				status = FadeStatus.Paused;
				alpha = 0f;
				
				if (splashType == SplashType.FadeOutThenLoadNextLevel) {
					 { if (Application.levelCount >= 1 && levelToLoad != string.Empty) { Application.LoadLevel(levelToLoad); } }
				}
				else
				{
					Destroy(oldCamGO);
				}
			}
		}
	}
	
	/// <summary>
	/// Destroys the carried-over camera only after a load this splash started.
	/// </summary>
	public void OnLevelWasLoaded(int lvlIdx) 
	{
		if (loadingNextLevel)
		{
			Destroy(oldCamGO);
		}
	}
	
	public void StartSplash() {
		status = FadeStatus.FadeIn;
	}
	
	/// <summary>
	/// The logo is halved on screens up to 320 wide and scaled to 75% below 512, then centred; the
	/// loading texture sits centred just below it. A 256×128 logo on 480×320 becomes 192×96 at
	/// (144,112). Both textures must be assigned.
	/// </summary>
	public void ConfigSplashRect()
	{
		float screenWidth = Screen.width;
		float textureWidth = splashLogo.width;
		float textureHeight = splashLogo.height;
		
		if (screenWidth <= 320f) {
			textureWidth *= 0.5f;
			textureHeight *= 0.5f;
		}
		else if (screenWidth < 512f) {
			textureWidth *= 0.75f;
			textureHeight *= 0.75f;
		}
		
		splashLogoPos.x = (Screen.width * 0.5f) - (textureWidth * 0.5f);
		splashLogoPos.y = (Screen.height * 0.5f) - (textureHeight * 0.5f);
		splashLogoPos.width = textureWidth;
		splashLogoPos.height = textureHeight;
		
		loadingTexturePos.x = (Screen.width * 0.5f) - (loadingTexture.width * 0.5f);
		loadingTexturePos.y = splashLogoPos.y + splashLogoPos.height;
		loadingTexturePos.width = loadingTexture.width;
		loadingTexturePos.height = loadingTexture.height;
	}
}
