/*
 * Runs the title screen's UI. Properties wrap the loading label, tip label, progress bar and intro
 * flag, and Initialize resets them. The play button starts a coroutine that shows the loading bar
 * and polls the game manager every frame until data is loaded. It then hands control to the menu
 * manager, which routes to the intro or the map. A separate coroutine cycles random loading tips
 * until it is stopped.
 */
using UnityEngine;
using System.Collections;

public class GameTitleInterface : MonoBehaviour {

	#region PRIVATE MEMBERS	
	//----------------------	
	
	private bool _shouldPlayIntro;
	
	#endregion
	#region PUBLIC MEMBERS	
	//----------------------
	
	public UILabel lblLoadingText;
	public UILabel lblPlayTip;
	public UISlider loadingProgBar;
	public UIButtonEx btnPlay;
	public UIButtonEx btnOptions;
	public UIButtonEx btnComics;
	public UIButtonEx btnOtherGames;
	public UIButtonEx btnFacebookLike;

	#endregion
	#region PROPERTIES	
	//------------------
	
	public string LoadingText
	{
		get { return lblLoadingText.text; }
		set { lblLoadingText.text = value; }
	}
	
	public string PlayTip
	{
		get { return lblPlayTip.text; }
		set { lblPlayTip.text = value; }
	}
	
	public float LoadingProgress
	{
		get { return loadingProgBar.sliderValue; }
		set { loadingProgBar.sliderValue = value; }
	}	
	
	public bool PlayIntroVideo
	{
		get { return _shouldPlayIntro; }
		set { _shouldPlayIntro = value; }
	}
	
	#endregion	
	#region BUTTON CALLBACKS
	//-------------------------	
	
	public void BtnAction_PlayGame(float[] pParams)
	{	
		StartCoroutine(__LoadMainGameMenu());
	}
	
	public void BtnAction_Options()
	{
		MenuManager.Instance.DisplayOptionsWindow();
	}
	
	public void BtnAction_Comics(float[] pParams)
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.studio.example.comic");
	}
	
	public void BtnAction_OtherGames()
	{
		Application.OpenURL("http://www.studio.example/#!games/cqsm");
	}
	
	public void BtnAction_FacebookLike()
	{
		Application.OpenURL ("fb://profile/000000000000000");
	}
	#endregion	
	#region STATE METHODS
	//-----------------------	
	
	public void Initialize()
	{	
		// Initialize sets the intro flag back to false, so PlayIntroVideo must be set after this
		// call to take effect.
		_shouldPlayIntro 						= false;
		lblPlayTip.text 						= string.Empty;
		lblLoadingText.enabled 			 		= true;
		loadingProgBar.enabled					= true;
		loadingProgBar.sliderValue 		 		= 0.0f;
		
		btnPlay.Hide(true);
		btnOptions.Hide(true);
		btnComics.Hide(true);
		btnOtherGames.Hide(true);
		btnFacebookLike.Hide(true);
	}
	
	private IEnumerator __LoadMainGameMenu()
	{
		ShowLoadingText();
		lblLoadingText.text 	= "Loading...";
		
		float nextPlayTipDelay = 5.0f;
		float tmrNextPlayTip = nextPlayTipDelay;
		
		// Wait while the game data is loaded
		while (!GameManager.Instance.IsGameDataLoaded)
		{						
			yield return new WaitForEndOfFrame();
		}
				
		loadingProgBar.gameObject.SetActive(false);
		// Short pause after the bar is hidden before the menu manager switches screens.
		yield return new WaitForSeconds(0.2f);

		// Get out of the title screen
		MenuManager.Instance.DisplayCharacterMainHUD();
		
		
		// Play a video at the beginning
		if (_shouldPlayIntro)
		{
			MenuManager.Instance.DisplayCinematic("Vid_GameIntro_v3");
			MenuManager.Instance.DisplayHeroMenu();
			_shouldPlayIntro = false;
		}
		else
		{
			MenuManager.Instance.DisplayMetaMap();
		}
	}
	
	public void StartLoopingRandomLoadTip()
	{
		// StopCoroutine with a string only stops coroutines started by that same string name.
		// Stopping first keeps two tip loops from running at once.
		StopCoroutine("__ShowLoopingRandomLoadingTip");
		StartCoroutine("__ShowLoopingRandomLoadingTip");
	}
	
	public void StopLoopingRandomLoadTip()
	{	
		StopCoroutine("__ShowLoopingRandomLoadingTip");
		// Clears the label so the last tip does not stay on screen.
		PlayTip = string.Empty;
	}
	
	private IEnumerator __ShowLoopingRandomLoadingTip()
	{	
		float nextPlayTipDelay = 8.0f;
		float tmrNextPlayTip = nextPlayTipDelay;
		
		// The first tip shows at once rather than after the first delay.
		PlayTip = GameManager.Instance.RandomLoadingTip;
		
		// The loop never exits by itself and only ends through StopLoopingRandomLoadTip.
		while(true)
		{
			// For example, at 60 fps deltaTime is about 0.0167, so the timer passes zero after
			// roughly 480 frames (about 8 seconds).
			tmrNextPlayTip -= Time.deltaTime;
			if (tmrNextPlayTip < 0.0f)
			{
				PlayTip = GameManager.Instance.RandomLoadingTip;
				tmrNextPlayTip = nextPlayTipDelay;				
			}

			yield return new WaitForEndOfFrame();
		}
	}
	#endregion
						
	public void ShowLoadingText()
	{
		lblLoadingText.enabled = true;		
		loadingProgBar.gameObject.SetActive ( true );
		
		btnPlay.Hide(false);
		btnOptions.Hide(false);
		btnComics.Hide(false);
		btnOtherGames.Hide(false);
		btnFacebookLike.Hide(false);
	}
	
	public void HideLoadingText()
	{		
		lblLoadingText.enabled = false;
		loadingProgBar.gameObject.SetActive(false);		
		
		btnPlay.Show();
		btnOptions.Show();
		btnComics.Show();
		btnOtherGames.Show();
		btnFacebookLike.Show();
	}
}
