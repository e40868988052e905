/*
 * Holds static GUI settings shared by every screen: scene and layer name constants, the detected
 * screen class and platform, and orthographic camera values. Initialize runs screen-size detection
 * and platform capture. The resolution helpers then classify Screen.width and Screen.height, and
 * some of them also check the stored screen class. GetScreenSizeType both returns and stores that
 * class, so the iPhone, iPad, mid-res and hi-res checks depend on whichever call last set it.
 */
using UnityEngine;
/// <summary>
/// This class is used to manage data that pertains to all GUI's across the board.
/// For example.Colors for buttons, sizes, depth, fonts, etc.
/// </summary>
public class GlobalGUIValues
{
    public static string NAME_SPLASH_SCREEN = "SplashScreen";
    public static string NAME_MAIN_MENU = "Root";
    public static string NAME_MAIN_EMPTY = "Main";
	public static string NAME_GAME_WORLD = "GameWorld";
	public static string NAME_HELP_SCREEN = "HelpScreen";
	public static string NAME_OPTIONS_SCREEN = "OptionsScreen";
    #region Data

    public static string GAME_TITLE = "ModelBattle";

    //This string needs to be the same for the global index, and the index of the unique children for the radial draw calls
    public static string LAYER_GAMESPRITES = "GameSprites";
    public static string LAYER_NGUI_UI = "NGUI_Layer";
    public static string LAYER_META_MAP = "MetaMap";
    public static string LAYER_META_MAP_CITY = "MetaMapCity";
    public static string LAYER_IMAGE_EFFECT = "ImageEffect";
    public static string LAYER_PARTICLE = "Particle";
    public static string LAYER_PLAYERMENU = "PlayerMenu";

    /// <summary>
    /// These are defaults until Initialize or SetRunningPlatform writes them; screenSize starts as
    /// WEB, so the iPhone and iPad checks return false before detection.
    /// </summary>
    private static RuntimePlatform gamePlatform = RuntimePlatform.IPhonePlayer;
    private static ScreenSizeType screenSize = ScreenSizeType.WEB;

    public static RuntimePlatform GamePlatform
    {
        get { return gamePlatform; }
    }

    private static float orthoCamSize = 1f;

    public static float OrthoCamSize
    {
        get { return orthoCamSize; }
    }

    private static Vector3 orthoPanelPosition = Vector3.zero;

    public static Vector3 OrthoPanelPosition
    {
        get { return orthoPanelPosition; }
    }

    private static float orthoCamOffset = 0;

    public static float OrthoCamOffset
    {
        get { return orthoCamOffset; }
    }


    #endregion Data

    #region Init

    public static bool IsRunningOnIPhone
    {
		get
        {
            // True only for the three iPhone classes matched by exact resolution; IPHONE6, the
            // fallback class, is not included.
            if ((screenSize == ScreenSizeType.IPHONE_LEGACY) || (screenSize == ScreenSizeType.IPHONE4) || (screenSize == ScreenSizeType.IPHONE5))
                return true;

            return false;
        }
    }

    public static bool IsRunningOnIPad
    {
        get
        {
            if ((screenSize == ScreenSizeType.IPAD1) || (screenSize == ScreenSizeType.IPAD3))
                return true;

            return false;
        }
    }

    /// <summary>
    /// Used to initialize global GUI Data
    /// </summary>
    public static void Initialize()
    {
        GetScreenSizeType();
        SetRunningPlatform(Application.platform);

        // These assignments replace the values detected just above, so after Initialize screenSize
        // is IPHONE5 and gamePlatform is IPhonePlayer whatever the device.
        screenSize = ScreenSizeType.IPHONE5;
        gamePlatform = RuntimePlatform.IPhonePlayer;
    }

    public static bool IsRunningOnTinyScreen()
    {
        bool result = false;

        // Either side at or below 320 counts, so a 480x320 landscape screen is tiny.
        if ((Screen.width <= 320) || (Screen.height <= 320))
            result = true;
            
        return result;

    }

    public static bool IsRunningOnSmallScreen()
    {
        bool result = false;

        if ((Screen.width < 500) || (Screen.height < 500))
            result = true;

        return result;
    }

    public static bool IsRunningOnMidResScreen()
    {
        bool result = false;

        // Example: 1024x768 has height 768, so it is mid-res; a 1136x640 screen also passes the
        // size test but is excluded once it is classed IPHONE5.
        if ((Screen.height <= 768) || (Screen.width <= 768))
        {
            if (screenSize != ScreenSizeType.IPHONE5)
                result = true;
        }

        return result;
    }

    public static bool IsRunningOnHiResScreen()
    {
        bool result = false;

        // A height of 1536 or more qualifies on its own, while a wide width only counts when the
        // class is not IPHONE5; 2048x1536 qualifies either way.
        if ((screenSize == ScreenSizeType.IPAD3) || (Screen.height >= 1536) || ((Screen.width >= 1536) && (screenSize != ScreenSizeType.IPHONE5)))
        {
            result = true;
        }

        return result;
    }

    public static ScreenSizeType GetScreenSizeType()
    {
        // Each branch matches one exact resolution in both orientations; any size not listed, such
        // as 750x1334, falls through to IPHONE6, and the result is also stored in screenSize.
        if (((Screen.height == 480) && (Screen.width == 320)) || ((Screen.height == 320) && (Screen.width == 480)))
        {
            screenSize = ScreenSizeType.IPHONE_LEGACY;
        }
        else if (((Screen.height == 800) && (Screen.width == 480)) || ((Screen.height == 480) && (Screen.width == 800)))
        {
            screenSize = ScreenSizeType.ANDROID_PHONE;
        }
        else if (((Screen.height == 800) && (Screen.width == 750)) || ((Screen.height == 800) && (Screen.width == 760)) || ((Screen.height == 750) && (Screen.width == 800)) || ((Screen.height == 760) && (Screen.width == 800)))
        {
            screenSize = ScreenSizeType.WEB;
        }
        else if (((Screen.height == 1024) && (Screen.width == 600)) || ((Screen.height == 600) && (Screen.width == 1024)))
        {
            screenSize = ScreenSizeType.ANDROID_TABLET;
        }
        else if (((Screen.height == 960) && (Screen.width == 640)) || ((Screen.height == 640) && (Screen.width == 960)))
        {
            screenSize = ScreenSizeType.IPHONE4;
        }
        else if (((Screen.height == 1136) && (Screen.width == 640)) || ((Screen.height == 640) && (Screen.width == 1136)))
        {
            screenSize = ScreenSizeType.IPHONE5;
        }
        else if (((Screen.height == 1024) && (Screen.width == 768)) || ((Screen.height == 768) && (Screen.width == 1024)))
        {
            screenSize = ScreenSizeType.IPAD1;
        }
        else if (((Screen.height == 2048) && (Screen.width == 1536)) || ((Screen.height == 1536) && (Screen.width == 2048)))
        {
            screenSize = ScreenSizeType.IPAD3;
        }
        else
        {
            screenSize = ScreenSizeType.IPHONE6;
        }

        return screenSize;
    }

    /// <summary>
    /// This method uses aspect ratio to determine how much to zoom out in order to account for scaling of objects.
    /// </summary>
    public static void SetOrthoCamOffsets(float pAspectRatio)
    {
        // The short and long sides are taken regardless of orientation, giving a portrait aspect
        // ratio at or below 1.
        float newWidth = (Screen.width < Screen.height) ? Screen.width : Screen.height;
        float newHeight = (Screen.height > Screen.width) ? Screen.height : Screen.width;
        float newAspectRatio = newWidth / newHeight;
        
        // Only the passed ratio decides the zoom: at 1.4 or below (for example 1.33) orthoCamSize
        // becomes 1.25, otherwise it keeps its current value.
        if (pAspectRatio <= 1.4f)
        {
            orthoCamSize = 1.25f;
        }
    }


    #endregion Init


    #region Utility

    public static void SetRunningPlatform(RuntimePlatform pPlatformType)
    {
        // Any later call replaces this value, including the fixed assignment Initialize makes
        // after calling this.
        gamePlatform = pPlatformType;
    }

    #endregion Utility
}
