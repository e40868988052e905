using UnityEngine;
using System.Collections;

public class TutorialControl : MonoBehaviour 
{
	/// <summary>
	/// Steps run from 0 to MAX_TUTORIAL_STEPS - 1, so the four-entry tables below reach only step 0
	/// while this stays 1.
	/// </summary>
	public static int MAX_TUTORIAL_STEPS			= 1; //Set to number of tutorial steps that exist + 1
	/// <summary>
	/// The three tables are indexed by step and must keep equal length, at least
	/// MAX_TUTORIAL_STEPS.
	/// </summary>
	public static string[] TUTORIAL_STEP_PANEL_NAMES = new string[] { "Panel_HeroMenu", "Panel_HeroMenu", "Panel_HeroMenu", "Panel_HeroMenu" };
	public static string[] TUTORIAL_ACTIVE_BTN_NAMES = new string[] { "Button_Next", "Button_RecruitConfirm", "Button_AddToParty", "Button_Done" };
	public static string[][] TUTORIAL_PULSE_OBJ_NAMES = new string[][] { 
																		new string[] { "Button_Next" },
																		new string[] { "Button_RecruitConfirm" },
																		new string[] { "Button_AddToParty" },
																		new string[] { "Button_Done" }
																	   };
	
	private GameObject 		_curTutorialPanel		= null;
	private int 			_curTutorialStep 		= 0;

	private GameObject[] 	_curPulseGameObjects 	= null;
	private Vector3[] 		_curPulseObjsOriginScale = null;

	
	/// <summary>
	/// Gets or sets the index of the current tutorial step.
	/// </summary>
	public int CurrentTutorialStep
	{
		get { return _curTutorialStep; }
		set { _curTutorialStep = value; }
	}

	//Any button event routed through this gets directed according to the current tutorial event that's playing and the function's name.
	public void BtnAction_OnTutorialButtonPress()
	{
		// Advancing first finishes the tutorial, destroying this object, once the last step is
		// passed, so activation is skipped then.
		AdvanceTutorialStep();
		
		if (_curTutorialStep < MAX_TUTORIAL_STEPS)
		{
			ActivateCurrentTutorialStep();
		}
	}

	/// <summary>
	/// Charter-type function responsible for initializing this object.
	/// </summary>
	public void Initialize()
	{
		_curTutorialStep = 0;
		
		// Kept across scene loads so the menu tutorial survives going into a round.
		DontDestroyOnLoad(this.gameObject);

		FlurryManager.Instance.LogEvent(FlurryManager.EVENT_START_TUTORIAL, false);
	}
	

	//Should be called when setting the new panel
	private void LoadTutorialPanel()
	{
		// The prefab must exist at Resources/TutorialObjects/Tutorial_Part1_Step<n>.
		string tutPanelName = "Tutorial_Part1_Step" + _curTutorialStep.ToString();
		
		//If current panel is same as new panel, then we stay the same
		if (_curTutorialPanel != null && _curTutorialPanel.name == tutPanelName) return;
		
		//If current panel exists, then we delete it
		if (_curTutorialPanel != null)
		{
			Destroy(_curTutorialPanel);
			Resources.UnloadUnusedAssets();
		}

		GameObject newTutPanel = Instantiate(Resources.Load("TutorialObjects/" + tutPanelName)) as GameObject;
		newTutPanel.name = tutPanelName;
		newTutPanel.transform.parent = MenuManager.Instance.uiPanelSpawnRoot.transform;
		newTutPanel.transform.localPosition = Vector3.zero;
		newTutPanel.transform.localScale = Vector3.one;

		//Assign message target to this object
		UIButtonMessageEx[] uiTutBtns = newTutPanel.GetComponentsInChildren<UIButtonMessageEx>();
		
		for (int i=0; i < uiTutBtns.Length; i++)
		{
			// Only buttons with no target set are routed here; preset targets are left alone.
			if (uiTutBtns[i].target == null)
				uiTutBtns[i].target = gameObject;
		}
		
		//Lock in current texture detail.
		QualitySettings.masterTextureLimit = GameManager.Instance.MasterTextureLimit;

		_curTutorialPanel = newTutPanel;
	}
	
	/// <summary>
	/// Shows the current step of the tutorial as a foreground panel.
	/// </summary>
	public void ActivateCurrentTutorialStep()
	{
		StartCoroutine(__ActivateCurrentTutorialStep());
	}

	public IEnumerator __ActivateCurrentTutorialStep()
	{
		//Pause game round if we're activating from the Game Round Scene (alpha hack)
		if (TUTORIAL_STEP_PANEL_NAMES[_curTutorialStep] == "Panel_GameRoundHUD")
		{
			GameRoundControl grCtrl = null;
			while (grCtrl == null)
			{
				grCtrl = GameObject.FindObjectOfType<GameRoundControl>();
				yield return new WaitForEndOfFrame();
			}
			grCtrl.PauseGameRound();
		}

		//Wait till we're in the right screen to call it
		GameObject curScreen = null;
		// Polls each frame until the step's panel is in the scene; if it never appears, the
		// coroutine waits forever.
		while (curScreen == null)
		{
			curScreen = GameObject.Find( TUTORIAL_STEP_PANEL_NAMES[_curTutorialStep] );
			yield return new WaitForEndOfFrame();
		}
		//turn off current screen's drag/swipe (for panels that allow that)
		UIDragPanelSwipeNavigation dragNav = GameObject.FindObjectOfType<UIDragPanelSwipeNavigation>();
		// Swiping is disabled so the player cannot leave the panel mid-step; nothing here turns it
		// back on.
		if(dragNav) dragNav.enabled = false;
		
		//Once in the right screen, call it
		LoadTutorialPanel();

		//Activate a pulsing glow?
		GameObject[] pulseObjects = new GameObject[ TUTORIAL_PULSE_OBJ_NAMES[_curTutorialStep].Length ];
		for (int i=0; i < pulseObjects.Length; i++)
		{
			pulseObjects[i] = GameObject.Find( TUTORIAL_PULSE_OBJ_NAMES[_curTutorialStep][i] );
		}
		// Kept so AdvanceTutorialStep can stop the pulse and restore these original scales.
		_curPulseGameObjects = pulseObjects;
		_curPulseObjsOriginScale = MenuManager.Instance.StartPulseObjects( pulseObjects );
	}

	/// <summary>
	/// Advances to next tutorial step if there is one. If not, finishes main menu tut.
	/// </summary>
	public void AdvanceTutorialStep()
	{
		// Logged with the index of the step being finished, before it is raised, e.g. "_0" for the
		// first step.
		FlurryManager.Instance.LogEvent( FlurryManager.EVENT_COMPLETE_TUT_STEP + "_" + _curTutorialStep.ToString(), false );

		MenuManager.Instance.StopPulseObjects(_curPulseGameObjects, _curPulseObjsOriginScale);
		
		_curTutorialStep++;
		
		//If current panel exists, then we delete it
		if (_curTutorialPanel != null)
		{
			Destroy(_curTutorialPanel);
			Resources.UnloadUnusedAssets();
		}
		
		if (_curTutorialStep >= MAX_TUTORIAL_STEPS)
		{
			FinalizeTutorial();
		}
	}


	//Is called after all of the steps are successfully completed.

	//end with a call to GameManager to set the menu tutorial as successfully completed.
	public void FinalizeTutorial()
	{
		GameManager.Instance.isTutorialActive = false;
		GameManager.Instance.playerData.SetMenuTutorialAsFinished();
		FlurryManager.Instance.LogEvent(FlurryManager.EVENT_FINISH_TUTORIAL, false);
		Destroy(this.gameObject);
		// The destroy takes effect at frame end, so the unload may not free this object's assets
		// yet.
		Resources.UnloadUnusedAssets();
	}
}
