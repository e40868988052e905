using UnityEngine;

public class OutOfCashInterface : MonoBehaviour 
{
	public UILabel lblCashTypePhrase;

	public MenuState curMenuState;

    // track state of banner x invoke
    private bool _wasIAdsActive;

	public NarrativeModelControl narAnimControl;
	
#region UI Interfaces

	public void BtnAction_CloseWindow()
	{
        // Re-Show banner if we hid it in init
        if (_wasIAdsActive)
        {
	        AdManager.Instance.ShowBanner(true);
        }

        // The cash shop path destroys the window without re-showing the banner, unlike this close
        // path.
        Destroy (this.gameObject);
	}

    public void BtnAction_OpenCashShop()
    {
        // open cash shop window
        MenuManager.Instance.DisplayIAPWin_Currency();

        Destroy (this.gameObject);
    }

	/// <summary>
	/// Only 0 (Gold) and 1 (Gems) set the phrase; any other value leaves the label text as it was
	/// in the prefab.
	/// </summary>
	public void Initialize(int pCashType)
	{
		if(pCashType == 0)
		{
			lblCashTypePhrase.text = "Not enough Gold.";
		}
		else if(pCashType == 1)
		{
			lblCashTypePhrase.text = "Not enough Gems.";
		}

        // hide IAds Banner
        this._wasIAdsActive = AdManager.Instance.IsBannerShowing;
        AdManager.Instance.HideBanner();
	}
	
#endregion
	
}
