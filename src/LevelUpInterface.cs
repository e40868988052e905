using UnityEngine;
using System.Collections;

public class LevelUpInterface : MonoBehaviour 
{


    public UILabel lblAwardedHardCashValue;
    public UILabel lblHoorayText;
    public UILabel lblUnlockedCityName;
    public UILabel lblUnlockedCharPhrase;
    public UISprite icoUnlockedChar;
	public UISprite icoDiamondSprite;

    public Transform citySpawnPoint;
    public GameObject cityObject;

    public NarrativeModelControl narAnimControl;

    #region Callback Functions
    public void BtnAction_CloseWindow()
    {
        GameObject.Destroy(this.gameObject);
		Resources.UnloadUnusedAssets();
    }


    #endregion


    #region Initialization
    public void Initialize(int pPlayerLevel, int pHardCashAward, string pUnlockedCityName, int pUnlockedCityID, string pUnlockedCharName)
    {
        // city id, but something is +1
        if (pUnlockedCityID > GameManager.MAX_LEVELS)
        {
            pUnlockedCityID = -1;
            pUnlockedCityName = string.Empty;
        }

        lblAwardedHardCashValue.text = pHardCashAward.ToString();
        narAnimControl.narAnimControl.myAnimation["Hooray"].wrapMode = WrapMode.Loop;
        narAnimControl.narAnimControl.myAnimation.Play("Hooray");

        // char name is perhaps blank... hide the char unlock
        if (pUnlockedCharName != string.Empty)
        {
            lblUnlockedCharPhrase.enabled = true;

            icoUnlockedChar.spriteName = "Mugshot_" + pUnlockedCharName.Replace(" ", string.Empty);

        }
        else
        {
            lblUnlockedCharPhrase.enabled = false;
            icoUnlockedChar.enabled = false;
        }

        // city name is perhaps blank... hide the city unlock
        if (pUnlockedCityName != string.Empty)
        {
            lblUnlockedCityName.text = pUnlockedCityName;
            // pop up the city
            StartCoroutine(__LoadCity(pUnlockedCityID));
        }
        else
        {
            lblUnlockedCityName.text = string.Empty;
        }

        if(pUnlockedCharName == string.Empty && pUnlockedCityName == string.Empty)
        {
            lblHoorayText.text = "Hooray!";
        }
        
        AdManager.Instance.HideBanner();
    }

    public void OnDisable()
    {
		if( cityObject != null )
		{
			GameObject.Destroy(cityObject);
		}
		Resources.UnloadUnusedAssets(); 
    }

    private IEnumerator __LoadCity(int pUnlockedCityID)
    {
		string strCityID = pUnlockedCityID < 10 ? "0" + pUnlockedCityID : pUnlockedCityID.ToString();

		int ulvl = GameManager.Instance.playerData.CityUpgradeLevel[pUnlockedCityID-1]+1;
		string strUpgrade = ulvl < 10 ? "0" + ulvl : ulvl.ToString();

		string platform = "iOS";
		string rootFolder = NetworkUpdateManager.BASE_REMOTE_FOLDER + "/assetbundles/ios/";
		string cityName = "MapCity_" + strCityID;
		string cityUpgrade="_Upgrade_" + strUpgrade;
		int assetVersion = NetworkUpdateManager.Instance.GetAssetBundleVersion(cityName);
		string assetPath = "cities/";

		// Hack to get files packaged in binary to work while we dont have files properly zipped as AssetBundles
        
#if UNITY_IPHONE
		//do nothing, we already set platform to iOS
#elif UNITY_ANDROID
		platform = "Android";
		rootFolder = NetworkUpdateManager.BASE_REMOTE_FOLDER + "/assetbundles/android/";
#elif UNITY_SAMSUNG
		platform = "Android";
		rootFolder = NetworkUpdateManager.BASE_REMOTE_FOLDER + "/assetbundles/android/";
#else
		//do nothing, leave in iOS mode
#endif
		
		bool loadFromBinary = GameManager.BINARY_INCLUDED_CITY_IDS.Contains(pUnlockedCityID) ||  GameManager.BINARY_INCLUDED_CITY_IDS.Contains(pUnlockedCityID);

        if( loadFromBinary  )
        {
			assetPath = Application.streamingAssetsPath + "/AssetBundles/" + platform + "/Cities/";
        }
		else
		{
			assetPath = rootFolder + assetPath;
		}

        // we need the asset loader to download / load the assetbundle for us
        AssetBundleLoader cityAssetLoader = new AssetBundleLoader();
        StartCoroutine(cityAssetLoader.__LoadFromCacheAsync<UnityEngine.Object>(cityName, assetPath, assetVersion));

        while (!cityAssetLoader.IsAssetObjectReady)
        {
            yield return new WaitForEndOfFrame();
        }

        GameObject cityPrefab = cityAssetLoader.assetBundle.Load(cityName + cityUpgrade, typeof(GameObject)) as GameObject;

        // set city into the object :D
        GameObject city = Instantiate(cityPrefab) as GameObject;
        city.transform.parent = citySpawnPoint;
        city.transform.localScale = Vector3.one;
        city.transform.localPosition = Vector3.zero;
        city.transform.localRotation = Quaternion.identity;
		GameManager.SetLayerRecursively(city.gameObject, LayerMask.NameToLayer("NGUI_Layer"));

        cityAssetLoader.UnloadAssets(false);
    }
	
	public void PlayLevelUpParticleEffect()
	{
		ParticleManager.Instance.StartParticleEffect( ParticleEffectType.LevelUpDiamonds, this.icoDiamondSprite.transform, LayerMask.NameToLayer(GlobalGUIValues.LAYER_IMAGE_EFFECT));
	}
}
#endregion
