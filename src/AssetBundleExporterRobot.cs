/*
 * Downloads the first asset version CSV named in NetworkUpdateManager from the remote data folder
 * and logs its progress each frame, without reading the downloaded text. GetAssetVersions starts
 * the coroutine on this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
[ExecuteInEditMode]
public class AssetBundleExporterRobot : MonoBehaviour
{

	// Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //test the downlaod
    public void GetAssetVersions()
    {
        StartCoroutine(__GetAssetVersions());
    }
	
    public IEnumerator __GetAssetVersions()
    {
        float curFileLoadingProgress = 0;
        string remotePath = NetworkUpdateManager.CSV_REMOTE_FOLDER + "/data/" + NetworkUpdateManager.ASSET_VERSION_DATA_FILE_NAMES[0] + ".csv";
        curFileLoadingProgress = 0;
        Debug.Log("Starting download: " + remotePath);
        Debug.Log(" - " + remotePath);

        using (WWW www = new WWW(remotePath))
        {
            // Polls once per frame until the request is done, so one progress line is logged per
            // frame.
            while (!www.isDone)
            {
                curFileLoadingProgress = www.progress;
                Debug.Log("Progress: " + curFileLoadingProgress.ToString());
                yield return new WaitForEndOfFrame();
            }

            yield return www;

            Debug.Log("Download complete");			
        }
    }	
	
}
