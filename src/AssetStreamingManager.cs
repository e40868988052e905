using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps the current scene bundle, the last streamed bundle and a cache of loaded containers, and
/// lets only one download run at a time through isDownloading.
/// </summary>
[System.Serializable]
public class AssetStreamingManager : MonoBehaviour
{
	public AssetBundle 	currSceneBundle,								// The currently loaded scene bundle
						currAssetBundle;								// The currently asset streamed in, instantiated and active ingame
	public Object		currInstanced;									// The currently active asset data instance
	public List<AssetBundleContainer>	assetBundles =					// List of downloaded assets for reuse
		new List<AssetBundleContainer>(0);
	public string		currSceneString = string.Empty;					// The current downloaded scene
#region Singleton 
	/// <summary>
	/// Set only in Awake, so Instance returns null until this component has awoken.
	/// </summary>
	private static AssetStreamingManager _instance = null;
    public static AssetStreamingManager Instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.Log("Could not locate a AssetStreamingManager object. You must have exactly one AssetStreamingManager in the scene.");
            }
            return _instance;
        }
    }
#endregion
	public bool			isCurrSceneLoaded,								// Is the current scene bundle downloaded successfully?
						isCurrAssetLoaded,								// Is the current asset downloaded successfully?
						isCurrAssetExisting,							// Does the current asset already exist?
						isDownloading;									// Are we already downloading an asset?
	public int			sceneProgPercent,								// The current scene streaming progress
						assetProgPercent;								// The current asset streaming progress

	void Awake()
	{
		// Kept across level loads so the cache and the loaded scene bundle outlive the scene they
		// were requested from.
		DontDestroyOnLoad(this);
		_instance = this;
		this.isCurrSceneLoaded = false;
		this.isCurrAssetLoaded = false;
		this.isCurrAssetExisting = false;
		this.isDownloading = false;
		this.sceneProgPercent = 0;
		this.assetBundles = new List<AssetBundleContainer>();
	}

	/**
	 * Download a scene and loads it after a successful download
	 */
	public void DownloadAndLoadLevel(string pScene)
	{
		// Asking again for the scene already recorded does nothing, even if its earlier download
		// is still running.
		if(currSceneString != pScene)
			StartCoroutine(_DownloadAndLoadLevel(pScene));
	}

	public IEnumerator _DownloadAndLoadLevel(string pScene)
	{
		// Waits out any other scene or asset download, since both share isDownloading and the
		// progress flags.
		while(isDownloading)
			yield return new WaitForSeconds (0);

		isDownloading = true;
		isCurrSceneLoaded = false;
		// Registers the fact that we're currently downloading the scene
		currSceneString = pScene;

		// Runs as its own coroutine; this one only polls isCurrSceneLoaded, which is set even when
		// the bundle came back null.
		StartCoroutine(_DownloadSceneAssetBundle(pScene));

		// Wait for successful data loading
		while(!isCurrSceneLoaded)
			yield return new WaitForSeconds (0);

		// currSceneBundle already holds what the download coroutine stored.
		isDownloading = false;

		try
		{
			// The level can only be loaded by name once its scene bundle is in memory.
			Application.LoadLevel(pScene);
		}
		catch(UnityException e)
		{
	        Debug.LogError("Error loading level: " + e.ToString());
		}
		yield return new WaitForSeconds (0);
	}

	/**
	 * Downloads a scene asset bundle
	 */
	public IEnumerator _DownloadSceneAssetBundle(string pURL)
    {
		WWW download = null;

		// Append .unity3d to end of file name
		pURL += ".unity3d";

		// Try to download the asset bundle
        if (pURL.IndexOf("file://") == 0 || pURL.IndexOf("http://") == 0)
        {
            download = new WWW(pURL);
        }

		// Otherwise web players fetch relative to the hosting page, the editor reads from the
		// AssetBundles/Scenes folder next to the project, and a device takes the name as given
		// (a plain name then fails and the scene built into the player loads).
		else if(Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
		{ 
			download = new WWW(@"../AssetBundles/" + pURL);
		}
		else if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			download = new WWW(@"file://" + Application.dataPath + "/../AssetBundles/Scenes/" + pURL);
		}
		else
		{
			download = new WWW(pURL);
		}

		// Wait till download is done
        while (!download.isDone)
        {
            // Progress is reported as a whole percent, so 0.456 shows as 45.
            sceneProgPercent = (int)(download.progress*100);
            yield return new WaitForSeconds(0.0f);
        }

		// Delete old AB
		if(currSceneBundle != null)
			currSceneBundle.Unload(false);
		// The old bundle is unloaded with false so objects already created from it stay alive.
		currSceneBundle = download.assetBundle;

		// Set before the null check so the waiting coroutine is released on failure too.
		isCurrSceneLoaded = true;

		// Dispose handle
		download.Dispose();

		// Asset loading validation
		if (currSceneBundle == null)
			Log.Instance.Add("Couldnt load scene.", Log.EntryType.Warning);
		else
			Log.Instance.Add("Scene asset downloaded.", Log.EntryType.Message);

		yield return new WaitForSeconds(0);
    }

	/**
	 * Fetches a asset bundle from the asset stream manager, and creates a new entry in the 
	 * AssetStreamingManager database if there isnt any.
	 */
	public AssetBundleContainer GetAssetBundleContainer(string pBundleName)
	{
		// See if the reusable asset storage already has a reference to this file
		AssetBundleContainer bundleContainer = this.assetBundles.Find(element => element.bundleName == pBundleName);

		// If null nothing is to be found, so create the asset bundle name and delegate
		// the data retrieving to the main coroutine, which will notify the wait here once done with streaming
		if(bundleContainer == null)
		{
			// Create a new asset storage for the character
			bundleContainer = new AssetBundleContainer();
			bundleContainer.bundleName = pBundleName;
			bundleContainer.isBundleLoaded = false;
			bundleContainer.assets = null;
			StartCoroutine(_GetAssetBundle(bundleContainer));
		}

		return bundleContainer;
	}

	/**
	 * Get a asset bundle with a given file name to download.
	 * 
	 * Asset loading is a 5 step process
	 * 
	 * 0: Check if a asset bundle of the given name already exists
	 * 		- if YES
	 * 			Return BundleContainer containing assets
	 * 		- if NO
	 * 			Store new bundle reference & download bundle
	 * 1: Set busy flags to disable download spamming
	 * 2: Initiate corroutine to handle downlaoding of asset bundle
	 * 3: Wait for and handle corroutine output
	 * 4: Store new downloaded asset data in BundleContainer reference
	 * 
	 */
	public IEnumerator _GetAssetBundle(AssetBundleContainer pBundleContainer)
	{	
		#region 1
		// If we are currently downloading, wait 'till we're done
		while(this.isDownloading)
			yield return new WaitForSeconds (0);
		
		// Claims the single download slot so scene and asset streams never overlap.
		this.isDownloading = true;
		
		pBundleContainer.isBundleLoaded = this.isCurrAssetLoaded = false;
		#endregion

		#region 2
		// Delegate asset data downloading & storing
		StartCoroutine(_DownloadAssetBundle("Something",pBundleContainer));
		#endregion

		#region 3
		// Wait 'till data downloading and asset bundle is done
		while(!this.isCurrAssetLoaded)
			yield return new WaitForSeconds (0);
		#endregion

		#region 4
		// Store new downloaded asset data in BundleContainer reference
		pBundleContainer.isBundleLoaded = true;
		// Cleared again so the next request starts waiting from false.
		this.isCurrAssetLoaded = false;
		this.isDownloading = false;
		#endregion
	}

	/**
	 * Downloads a asset bundle, and stores it in the AssetStreamingManager data depo
	 */
	public IEnumerator _DownloadAssetBundle(string pFolderName, AssetBundleContainer pBundleContainer)
    {
		Debug.Log ("bundle name: " + pBundleContainer.bundleName);
		WWW download = null;

		// Try to download the asset bundle
        if (pBundleContainer.bundleName.IndexOf("file://") == 0 || pBundleContainer.bundleName.IndexOf("http://") == 0)
        {
            download = new WWW(pBundleContainer.bundleName + ".unity3d");
        }

		// Same path rules as scene downloads, but editor builds read from the Shared folder.
		else if(Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
		{ 
			download = new WWW(@"../AssetBundles/" + pBundleContainer.bundleName + ".unity3d");
		}
		else if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			download = new WWW(@"file://" + Application.dataPath + "/../AssetBundles/Shared/" + pBundleContainer.bundleName + ".unity3d");
		}
		else
		{
			download = new WWW(pBundleContainer.bundleName + ".unity3d");
		}
		Debug.Log(pBundleContainer.bundleName + ".unity3d");

		// Wait till download is done
        while (!download.isDone)
        {
            this.assetProgPercent = (int)(download.progress*100);
            yield return new WaitForSeconds(0.0f);
        }

		// Find in bundle database
		// Bundle existance validation
		if(this.assetBundles.Find(element => element.bundleName == pBundleContainer.bundleName) == null)
		{
			this.currAssetBundle = download.assetBundle;
		
			download.Dispose();
		
			// Asset loading validation
			if (this.currAssetBundle != null)
			{
				Log.Instance.Add("Asset downloaded.", Log.EntryType.Message);

				List<GameObject> tempGOList = new List<GameObject>();

				// Retrieve all asset data from asset bundle
				Object[] tempObjs = this.currAssetBundle.LoadAll();
				GameObject tempGO = null;
	
				for (int i = 0; i < tempObjs.Length; i++)
				{
					tempGO = tempObjs[i] as GameObject;
	
					// Validation of the gameobject
					if(tempGO)
					{
			            // All loaded objects are parented under one AssetBundleStorage object,
			            // created on first use.
			            GameObject assetBundleStorage = GameObject.Find("AssetBundleStorage");
	
			            if (assetBundleStorage == null)
			            {
			                assetBundleStorage = new GameObject("AssetBundleStorage");
			            }
	
						tempGO.transform.parent = assetBundleStorage.transform;
						tempGO.transform.position = Vector3.zero;
						tempGO.SetActiveRecursively(true);
	
						// Add to the gameobject database for later reuse
						tempGOList.Add(tempGO);
					}
				}

				pBundleContainer.assets = tempGOList;

				// Only a bundle that loaded is cached.
				this.assetBundles.Add(pBundleContainer);
			
				this.isCurrAssetLoaded = true;
			}
			else
			{
				this.isCurrAssetExisting = true;
				Log.Instance.Add("Tried to download existing asset.", Log.EntryType.Warning);
				// Releases the waiting request; its container keeps no assets.
				this.isCurrAssetLoaded = true;
			}
		}
		else // Reference this asset has already been read
		{
			// The caller's container takes the assets of the one already loaded.
			pBundleContainer.assets = this.assetBundles.Find(element => element.bundleName == pBundleContainer.bundleName).assets;
			Debug.Log("Tried to download existing asset." + pBundleContainer.bundleName);
			this.isCurrAssetLoaded = true;
		}
		yield return new WaitForSeconds(0);
    }
}
