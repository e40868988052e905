/*
 * Loads one object of type T from a versioned asset bundle named as the asset name plus
 * "_v<version>.unity3d" under a folder URL, through Unity's WWW cache. Each coroutine fills the
 * public asset and assetBundle fields and reports through Progress, IsAssetObjectReady and
 * IsLoadError, so a caller starts one with StartCoroutine and polls those properties.
 * PauseDownload is static, so one setting holds back __DownloadAndCacheAsync in every loader at
 * once. UnloadAssets releases the bundle and clears the ready flag.
 */
using UnityEngine;
using System.Collections;

public class AssetBundleLoader
{
    /// <summary>
    /// Set to null at the start of __DownloadAndCacheAsync and __DownloadAssetBundle, then to the
    /// object loaded from the bundle.
    /// </summary>
    public Object asset;
    public AssetBundle assetBundle;

    /// <summary>
    /// Copied from the WWW request's progress, 0 to 1, once per frame while a download runs.
    /// </summary>
    private float _downloadProgress;
    private bool _isAssetLoading;
    private bool _isAssetReady;
    private bool _assetLoadError;
    /// <summary>
    /// Static, so it is shared by every loader; __DownloadAndCacheAsync checks it after the WWW
    /// request is created and waits in 0.5 s steps while it is true.
    /// </summary>
    private static bool _downloadPaused = false;

    public float Progress
    {
        get { return _downloadProgress; }
    }

    public bool IsAssetObjectReady
    {
        get { return _isAssetReady; }
    }

    public bool IsLoadingAsset
    {
        get { return _isAssetLoading; }
    }

    public bool IsLoadError
    {
        get { return _assetLoadError; }
    }

    public static bool PauseDownload
    {
        get { return _downloadPaused; }
        set { _downloadPaused = value; }
    }

    public AssetBundleLoader()
    {
        _downloadProgress = 0;
        _isAssetReady = false;
        _isAssetLoading = false;
        _assetLoadError = false;
    }

    /// <summary>
    /// Does nothing when no bundle is loaded. pUnloadAllLoadedObjects goes to AssetBundle.Unload,
    /// where true also destroys objects already loaded from the bundle, such as asset.
    /// </summary>
    public void UnloadAssets(bool pUnloadAllLoadedObjects)
    {
        if (assetBundle != null)
        {
            assetBundle.Unload(pUnloadAllLoadedObjects);
            _isAssetReady = false;
            _isAssetLoading = false;
        }
    }

    /// <summary>
    /// Counts down from pVersion to find a cached version, checking at most five. Example: pVersion
    /// 7 with only v4 cached checks v7, v6, v5 and v4, then loads v4; with none of v7 to v3 cached
    /// it downloads v2. Falling to version 0 sets IsLoadError.
    /// </summary>
    public IEnumerator __LoadFromCacheAsync<T>(string pAssetName, string pFolderURL, int pVersion) where T : Object
    {
        int versionToLoad = pVersion;
        string strVersion = string.Empty;
        string fullPath = string.Empty;
        int attempts = 0;
        int maxAttempts = 5;

        while(attempts < maxAttempts)
        {
            // Versions start at 1, so reaching 0 ends the search and leads to the branch that sets
            // the error flag.
            if(versionToLoad < 1)
            {
                versionToLoad = 0;
                break;
            }

            strVersion = "_v" + versionToLoad.ToString() + ".unity3d";
            fullPath = pFolderURL + pAssetName + strVersion;

            // Only the local cache is checked here; nothing is downloaded while counting down.
            if(!Caching.IsVersionCached(fullPath, versionToLoad))
            {
                versionToLoad--;
            }
            else
            {
                break;
            }

            attempts++;
        }        
        // After five misses versionToLoad is one below the last path checked; the path follows it.
        fullPath = pFolderURL + pAssetName + "_v" + versionToLoad.ToString() + ".unity3d";
        


        if (versionToLoad > 0)
        {
            using (WWW www = WWW.LoadFromCacheOrDownload(fullPath, versionToLoad))
            {
                // Low thread priority keeps the background work from competing with the frame
                // loop.
                www.threadPriority = ThreadPriority.Low;
                
                while (!www.isDone)
                {
                    _downloadProgress = www.progress;
                    yield return new WaitForEndOfFrame();
                }

                yield return www;

                if (www.error == null)
                {
                    assetBundle = www.assetBundle;
                    if (assetBundle == null)
                    {
                        Log.Instance.Add("No Asset Bundle located at " + fullPath);
                        _assetLoadError = true;
                        yield break;
                    }
                    
                    // Loads by asset name, filtered to type T; the loop below waits frame by frame
                    // until the request is done before asset is read.
                    AssetBundleRequest request = assetBundle.LoadAsync(pAssetName, typeof(T));

                    while (!request.isDone)
                    {
                        yield return new WaitForEndOfFrame();
                    }

                    asset = request.asset;

                    _isAssetReady = true;
                    _isAssetLoading = false;

                    // Refreshes the cache entry's last-used time, so cache cleanup treats this
                    // version as recently used.
                    Caching.MarkAsUsed(fullPath, versionToLoad);
                }
                else
                {
                    Debug.LogError("Error With: " + pAssetName + " Path: " + pFolderURL);
                    Debug.LogError("Asset Bundle Error:" + www.error);

                    if (www.error.Contains("A file of the same name is already loaded from another AssetBundle"))
                    {
                        yield return new WaitForSeconds(0.2f);
                    }
                    else
                    {
                        _assetLoadError = true;
                    }
                             
                }
                
                www.Dispose();
                
            }
        }
        else
        {
            _assetLoadError = true;
        }

        yield return new WaitForEndOfFrame();
    }


    /// <summary>
    /// Waits for Caching.ready, then retries the same URL while the "same name" error comes back,
    /// 0.2 s apart; any other error ends it with IsLoadError set.
    /// </summary>
    public IEnumerator __DownloadAndCacheAsync<T>(string pAssetName, string pFolderURL, int pVersion) where T : Object
    {
        bool isDownloaded = false;
        asset = null;

        // The cache system must be ready before LoadFromCacheOrDownload is called; this checks
        // once per frame.
        while (!Caching.ready)
        {
            yield return null;
        }

        // Each pass requests the same URL and version again.
        while (!isDownloaded && !_assetLoadError)
        {
            // Example: asset "Hero", folder "Bundles/" and pVersion 3 give the path
            // "Bundles/Hero_v3.unity3d", cached under version 3.
            string version = "_v" + pVersion.ToString() + ".unity3d";            
            //get the AB value
			using (WWW www = WWW.LoadFromCacheOrDownload(pFolderURL + pAssetName + version, pVersion))
            {
                www.threadPriority = ThreadPriority.Low;
                
                while (_downloadPaused)
                {
                    yield return new WaitForSeconds(0.5f);
                }

                while (!www.isDone)
                {
                    _downloadProgress = www.progress;
                    yield return new WaitForEndOfFrame();
                }

                yield return www;

                if (www.error == null)
                {
                    // Null when the downloaded data is not an asset bundle; that case sets the
                    // error flag and ends the coroutine.
                    assetBundle = www.assetBundle;
                    
                    if (assetBundle == null)
                    {
                        Log.Instance.Add("No Asset Bundle located at " + pFolderURL);
                        _assetLoadError = true;
                        yield break;
                    }

                    AssetBundleRequest request = assetBundle.LoadAsync(pAssetName, typeof(T));
                    
                    asset = request.asset;
                    _isAssetReady = true;
                    _isAssetLoading = false;
                    isDownloaded = true;

                    // Uses the same path and version as the request, so the matching cache entry
                    // is refreshed.
                    Caching.MarkAsUsed(pFolderURL + pAssetName + version, pVersion);

                }
                else
                {
                    Debug.LogError("Error With: " + pFolderURL + pAssetName + version);
                    Debug.LogError("Asset Download Error:" + www.error);
                    if (www.error.Contains("A file of the same name is already loaded from another AssetBundle"))
                    {
                        yield return new WaitForSeconds(0.2f);
                    }
                    else
                    {
                        _assetLoadError = true;
                    }

                    isDownloaded = false;
                }

                www.Dispose();
            }
        }
    }

    /// <summary>
    /// Takes the full bundle URL as given rather than building a versioned name, and loads
    /// pAssetName with the synchronous AssetBundle.Load without a type filter.
    /// </summary>
    public IEnumerator __DownloadAssetBundle<T>(string pAssetName, string pURL, int pVersion, string pFolder = "") where T : Object
    {
        asset = null;

        while (!Caching.ready)
        {
            yield return null;
        }

        using (WWW www = WWW.LoadFromCacheOrDownload(pURL, pVersion))
        {

            // Yielding the WWW suspends until the download ends, so Progress is not updated by
            // this coroutine.
            yield return www;

            if (www.error == null)
            {
                assetBundle = www.assetBundle;
                if (assetBundle == null)
                {
                    Debug.LogError("WWW download: no asset bundle at " + pURL);
                    yield break;
                }

                asset = assetBundle.Load(pAssetName);
                _isAssetReady = true;
                _isAssetLoading = false;
            }
            else
            {
                Debug.LogError("WWW download:" + www.error);
            }
        }
    }
}
