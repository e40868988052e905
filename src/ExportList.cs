/*
 * Holds Inspector-set export choices for assets, heroes, cities and atlases, each as a full array
 * plus one single object and its flag. ExecuteInEditMode runs it outside play mode, and
 * AssetBundleExporterHelper.Initialize finds it on the same GameObject.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class ExportList : MonoBehaviour 
{        
    public bool exportSingleAsset = false;
    public GameObject singleAssetToExport;
    public GameObject[] allAssets;

    public bool exportSingleHero = false;
    public GameObject singleHeroToExport;
    public GameObject[] allHeroes;

    public bool exportSingleCity = false;
    public GameObject singleCityToExport;
    public GameObject[] allCities;

    public bool exportSingleAtlas = false;
    public Object singleAtlasToExport;
    public Object[] allAtlases;

    public void Initialize()
	{
	}
}
