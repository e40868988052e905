using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial Control script.  Handles setting up/sequencing all tutorial steps and 
/// specialized set-up tactics per step.
/// </summary>
public class TutorialRoundControl : MonoBehaviour 
{
	/// <summary>
	/// With 3, steps 0 and 1 load plain panels, step 2 is the boost-tab step, and advancing past it
	/// starts the round.
	/// </summary>
	public static int MAX_TUTORIAL_STEPS			= 3; //Set to number of tutorial steps that exist + 1

	private GameObject 		_curTutorialPanel		= null;
	private int 			_curTutorialStep 		= 0;
	private GameObject[] 	_curPulseGameObjects 	= null;
	private Vector3[] 		_curPulseObjsOriginScale = null;

	private GameRoundControl _gameRoundControl = null;

	private int _consecutiveFails = 0;

	public delegate bool ButtonCallback();


	/// <summary>
	/// Gets or sets the index of the current tutorial step.
	/// </summary>
	public int CurrentTutorialStep
	{
		get { return _curTutorialStep; }
		set { _curTutorialStep = value; }
	}

	//Any button event contains to this gets directed according to the current tutorial event that's playing and the function's name
	public void BtnAction_OnTutorialButtonPress( string pFunctionName )
	{
		AdvanceTutorialStep();
	}

	/// <summary>
	/// Charter-type function responsible for initializing this object.
	/// </summary>
	public void Initialize()
	{
		_curTutorialStep = 0;
		_consecutiveFails = 0;
		DontDestroyOnLoad(this.gameObject);
		
		FlurryManager.Instance.LogEvent(FlurryManager.EVENT_START_ROUND_TUTORIAL, false);

		// Step 0 is shown at once, before the round control is looked up.
		ActivateCurrentTutorialRoundStep();
		_gameRoundControl = Object.FindObjectOfType<GameRoundControl>();
	}
	
	public void CleanUp()
	{
		Destroy(_curTutorialPanel);
		Destroy(this.gameObject);
		Resources.UnloadUnusedAssets();
	}


	//Should be called when setting the new panel
	public GameObject LoadTutorialPanel( string pPanelName )
	{
		//If current panel is same as new panel, then we stay the same
		if (_curTutorialPanel != null && _curTutorialPanel.name == pPanelName) 
		{
			return _curTutorialPanel;
		}
		
		//If current panel exists, then we delete it
		if (_curTutorialPanel != null)
		{
			Destroy(_curTutorialPanel);
			Resources.UnloadUnusedAssets();
		}
		
		GameObject newTutPanel = Instantiate(Resources.Load("TutorialObjects/" + pPanelName)) as GameObject;
		newTutPanel.name = pPanelName;
		newTutPanel.transform.parent = MenuManager.Instance.uiPanelSpawnRoot.transform;
		newTutPanel.transform.localPosition = Vector3.zero;
		newTutPanel.transform.localScale = Vector3.one;
		
		//Assign message target to this object
		UIButtonMessageEx[] uiTutBtns = newTutPanel.GetComponentsInChildren<UIButtonMessageEx>();
		
		for (int i=0; i < uiTutBtns.Length; i++)
		{
			// Uses tutorialTarget, not target, so the buttons' normal handlers stay in place.
			if (uiTutBtns[i].tutorialTarget == null)
				uiTutBtns[i].tutorialTarget = gameObject;
		}
		
		//Lock in current texture detail.
		QualitySettings.masterTextureLimit = GameManager.Instance.MasterTextureLimit;
		
		_curTutorialPanel = newTutPanel;
		
		return _curTutorialPanel;
	}

	/// <summary>
	/// Clicks the boost tab open and routes its presses to this object, so opening it counts as the
	/// step's action.
	/// </summary>
	public void LoadFinalStep()
	{
		//Temporarily unlocks the boost tab for the tutorial.
		GameObject tutorialPanel = LoadTutorialPanel( "Tutorial_Part2_Step" + _curTutorialStep.ToString() );
		GameObject gameRoundHUD_MenuParent = MenuManager.Instance.curUIHUD;
		GameObject boostTabBtn = GameManager.FindRecursively(gameRoundHUD_MenuParent, "Button_ToggleBoostMenu");
		UIButtonMessageEx boostBtnEx = boostTabBtn.GetComponent<UIButtonMessageEx>();
		boostBtnEx.ForceClick();
		boostBtnEx.tutorialTarget = gameObject;
	}

	/// <summary>
	/// Shows the current step of the tutorial as a foreground panel.
	/// </summary>
	public void ActivateCurrentTutorialRoundStep()
	{
		//change pulse for boost tab
		if (_curTutorialStep == MAX_TUTORIAL_STEPS - 1)
		{
			LoadFinalStep();
		}
		else
		{
		LoadTutorialPanel( "Tutorial_Part2_Step" + _curTutorialStep.ToString() );
		}
	}

	/// <summary>
	/// Advances to next tutorial step if there is one. If not, finishes tutorial round control.
	/// </summary>
	public void AdvanceTutorialStep()
	{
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
		else
		{
			ActivateCurrentTutorialRoundStep();
		}
	}

	public void ReplayTutorialStep()
	{
		// Started by name so a new replay replaces one still waiting to show its step.
		StopCoroutine("__ReplayTutorialStep");
		StartCoroutine("__ReplayTutorialStep");
	}

	private IEnumerator __ReplayTutorialStep()
	{
		//If current panel exists, then we delete it
		if (_curTutorialPanel != null)
		{
			Destroy(_curTutorialPanel);
			Resources.UnloadUnusedAssets();
			_curTutorialPanel = null;
		}
		
		// The fail panel replaces the step panel for 3 seconds, then the failed step shows again.
		LoadTutorialPanel( "Tutorial_FailPose" );

		yield return new WaitForSeconds(3);
		ActivateCurrentTutorialRoundStep();
	}

	//Is called after all of the steps are successfully completed.

	//end with a call to GameRoundControl to start the game round.
	public void FinalizeTutorial()
	{
		FlurryManager.Instance.LogEvent(FlurryManager.EVENT_FINISH_ROUND_TUTORIAL, false);
		GameRoundControl grControl = Object.FindObjectOfType<GameRoundControl>();
		grControl.StartGameRound(true);

		Destroy(this.gameObject);
		Resources.UnloadUnusedAssets();
	}
}
