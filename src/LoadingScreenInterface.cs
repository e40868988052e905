/*
 * Shows the given gameplay tip text on the loading screen label.
 */
using UnityEngine;

[System.Serializable]
public class LoadingScreenInterface : MonoBehaviour
{

    public UILabel lblPlayTip;


    public void Initialize(string pLoadingTip)
    {
        lblPlayTip.text = pLoadingTip;
    }
}
