/*
 * Keeps a bundle name, the GameObjects loaded from that bundle and a loaded flag. The
 * parameterless constructor starts empty and unloaded, while the other two take a name and assets
 * and mark the bundle loaded. GetAsset looks an asset up by its exact name.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AssetBundleContainer 
{
	public string 				bundleName;
	public List<GameObject> 	assets;
	public bool					isBundleLoaded;

	public AssetBundleContainer()
	{
		this.bundleName = string.Empty;
		this.assets = new List<GameObject>();
		this.isBundleLoaded = false;
	}

	public AssetBundleContainer(string pBundleName, GameObject[] pAssetArray)
	{
		this.bundleName = pBundleName;
		this.assets = new List<GameObject>();
		assets.AddRange(pAssetArray);
		this.isBundleLoaded = true;
	}

	public AssetBundleContainer(string pBundleName, List<GameObject> pAssetList)
	{
		this.bundleName = pBundleName;
		// The caller's list is kept by reference, so later changes to it show here; the array
		// constructor above copies the elements into a new list instead.
		this.assets = pAssetList;
		this.isBundleLoaded = true;
	}

	/**
	 * Return a GameObject with a specific name inside the AssetBundle
	 */
	public GameObject GetAsset(string pAssetName)
	{
		if(this.assets != null)
		{
			// Returns the first asset whose name matches exactly, or null when none does.
			return this.assets.Find(element => element.name == pAssetName);
		}
		return null;
	}
}
