using UnityEngine;

/// <summary>
/// Keeps the banner ad state. No ad network is attached, so showing and hiding only record and log
/// the change.
/// </summary>
public class AdManager : MonoBehaviour
{
	bool _isBannerShowing;
	
	private static AdManager _instance = null;
	public static AdManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(AdManager)) as AdManager;
				
				if (_instance == null)
				{
					Debug.Log("Could not locate a AdManager object. You must have exactly one AdManager in the scene.");
				}
			}
			return _instance;
		}
	}
	
	public bool IsBannerShowing { get{ return _isBannerShowing; } }
	
	public void ShowBanner(bool pAnimated)
	{
		if (!_isBannerShowing)
		{
			_isBannerShowing = true;
			Debug.Log("AdManager: banner shown" + (pAnimated ? " (animated)" : string.Empty));
		}
	}
	
	public void HideBanner()
	{
		if (_isBannerShowing)
		{
			_isBannerShowing = false;
			Debug.Log("AdManager: banner hidden");
		}
	}
}
