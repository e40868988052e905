using UnityEngine;

/// <summary>
/// A singleton class to ensure all maps objects are loaded from the same new directory
/// </summary>
public class AssetBundleManager : MonoBehaviour 
{
    private static AssetBundleManager _instance = null;
        
    /// <summary>
    /// Finds the scene instance on first access and caches it. If none exists it logs and returns
    /// null, so callers must check.
    /// </summary>
    public static AssetBundleManager Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = FindObjectOfType(typeof(AssetBundleManager)) as AssetBundleManager;

                if(_instance == null)
                {
                    Debug.Log("Could not locate a AssetBundleManager object. You must have exactly one AssetBundleManager in the scene.");
                }
            }

            return _instance;
        }
    }


	public void Initialize()
	{
	}
}
