/*
 * Drives the sabotage shop popup. Initialize collects single-sabotage and bundle buttons from the
 * scene by numbered object name, pairs each with the matching entry in GameManager's lists, and
 * enables a button only if the player level meets that entry's requiredLevel. A purchase click
 * disables every button and hands the request to IAPManager; the purchase-complete callback
 * registered in OnEnable re-enables them with the level gate reapplied. UpdateSabotageAmount
 * refreshes a button's owned count with effects, and closing the window resumes or starts the game
 * round.
 */
using UnityEngine;

public class IAPSabotageInterface : MonoBehaviour
{

    public AudioClip sfxSabotagePurchase;

    public UITexture bkgBlackScreen;
    public System.Collections.Generic.List<UISabotageSelectButton> btnsSabotage;
    public System.Collections.Generic.List<UISabotageBundleSelectButton> btnsSabBundle;

    public void BtnAction_CloseWindow()
    {
        MenuManager.Instance.BtnAction_CloseWindow();
        GameRoundControl gameControl = GameObject.FindObjectOfType<GameRoundControl>();
        GameRoundInterface gameInterface = GameObject.FindObjectOfType<GameRoundInterface>();
        // Resumes the round if it was paused mid-loop; otherwise starts it with true.
        if(gameControl.IsGameLoopRunning == true)
        {
            gameControl.UnpauseGameRound();
        }
        else
        {
			gameControl.StartGameRound(true);
        }
    }

    public void BtnAction_PurchaseSabotage(float[] pParams)
    {
		// Buttons are disabled before the request, so no second purchase can start until
		// OnPurchaseComplete runs.
		this.EnableButtons(false);
		int index = (int)pParams[0];
		
		if(index < this.btnsSabotage.Count)
		{
			Log.Instance.Add("Request Sabotage Boost Purchase");
        	// Requests a quantity of one for the clicked button's own SabotageData.
        	IAPManager.Instance.PurchaseSabotageBoost(this.btnsSabotage[index].mySabotageData, 1);
		}
    }
	
	public void BtnAction_PurchaseSabotageBundle(float[] pParams)
	{
		this.EnableButtons(false);
		int index = (int)pParams[0];
		
		if(index < this.btnsSabBundle.Count)
		{
			Log.Instance.Add("Request Sabotage Bundle Purchase");
			// The bundle data comes from GameManager's bundle list at the clicked index, not from
			// the button.
			SabotageBundleData bundleData = GameManager.Instance._sabotageBundleList[index];
			IAPManager.Instance.PurchaseSabotageBundle(bundleData, 1);
		}
	}
	
	/// <summary>
	/// The buttons are enabled again, each keeping its level lock from Initialize.
	/// </summary>
	public void OnPurchaseComplete()
	{
		//enable all buttons
		this.EnableButtons(true);
	}

    public void Initialize()
    {
        this.Initialize(false);
    }

    public void Initialize(bool pShowBlackBkg)
    {
		if(AdManager.Instance)
		{
       		AdManager.Instance.HideBanner();
		}
        
        this.btnsSabotage = new System.Collections.Generic.List<UISabotageSelectButton>(0);
		
		UISabotageSelectButton tmpBtn;
        GameObject tmpGO = null;
		int tmpCount = 0;
		bool tmpBool = true;
		
		string tmpStr = "00";
		while(tmpBool)
		{
			// Names are zero-padded to two digits, so 0 gives "Sabotage_00" and 12 gives
			// "Sabotage_12". Scanning stops at the first missing number, and an object without the
			// component still advances the count.
			tmpStr = tmpCount < 10 ? "0"+tmpCount.ToString() : tmpCount.ToString();
			tmpGO = GameObject.Find("Sabotage_"+tmpStr);
			if(tmpGO)
			{
				if((tmpBtn = tmpGO.GetComponent<UISabotageSelectButton>()) != null)
				{
					this.btnsSabotage.Add(tmpBtn);
				}
				tmpCount++;
			}
			else
			{
				tmpBool = false;		
			}
		}
		
		int amount = 0;
		for(int i = 0; i < this.btnsSabotage.Count; i++)
		{
			// The i-th collected button is paired with the i-th list entry, so scene numbering
			// must follow the order of _sabotageList. Owned amounts are looked up by the entry's
			// id.
			SabotageData data = GameManager.Instance._sabotageList[i];
			amount = GameManager.Instance.playerData.SabotagesAvailable[data.id];
			this.btnsSabotage[i].Initialize(data, amount);
			if(GameManager.Instance.playerData.PlayerLevel >= data.requiredLevel)
			{
				this.btnsSabotage[i].btnMyBtnEx.isEnabled = true;
			}
			else
			{
				this.btnsSabotage[i].btnMyBtnEx.isEnabled = false;
			}
		}
		
		this.btnsSabBundle = new System.Collections.Generic.List<UISabotageBundleSelectButton>(0);
		
		tmpGO = null;
		tmpCount = 0;
		tmpBool = true;
		
		tmpStr = "00";
		while(tmpBool)
		{
			tmpStr = tmpCount < 10 ? "0"+tmpCount.ToString() : tmpCount.ToString();
			// Uses the same numbered scan as above, with the "_SabotageBundle_" prefix.
			tmpGO = GameObject.Find("_SabotageBundle_"+tmpStr);
			if(tmpGO)
			{
				UISabotageBundleSelectButton tmpBtn2;
				if((tmpBtn2 = tmpGO.GetComponent<UISabotageBundleSelectButton>()) != null)
				{
					this.btnsSabBundle.Add(tmpBtn2);
				}
				tmpCount++;
			}
			else
			{
				tmpBool = false;		
			}
		}
		
		amount = 0;
		for(int i = 0; i < this.btnsSabBundle.Count; i++)
		{
			SabotageBundleData data = GameManager.Instance._sabotageBundleList[i];
			this.btnsSabBundle[i].Initialize(data);
			if(GameManager.Instance.playerData.PlayerLevel >= data.requiredLevel)
			{
				this.btnsSabBundle[i].btnMyBtnEx.isEnabled = true;
			}
			else
			{
				this.btnsSabBundle[i].btnMyBtnEx.isEnabled = false;
			}
		}
    }

    void OnEnable()
    {
        // register callback when we purchase, return to normal stance
        IAPManager.Instance.SetOnPurchaseCompleteCallback(OnPurchaseComplete);
    }

    void OnDisable()
    {
        // unregister callback
        IAPManager.Instance.UnsetOnPurchaseCompleteCallback();
    }

    public void UpdateSabotageAmount(SabotageType pSabotageType, int pAmount)
    {
        // The first button whose sabotage type matches gets the new count; if none matches,
        // nothing happens.
        UISabotageSelectButton tmpBtn = this.btnsSabotage.Find((element) => { return element.mySabotageData.sabotageType == pSabotageType; } );
        if(tmpBtn != null)
        {
			tmpBtn.UpdatePlayerAmount(pAmount);

            //Launch Particle Feedback
            ParticleManager.Instance.StartParticleEffect( ParticleEffectType.StarExplosion_Medium, tmpBtn.icoPlayerAmountBkg.transform );
			AudioManager.Instance.PlaySFXClip( this.sfxSabotagePurchase, AudioPriority.Menu);
        }
    }
	
	private void EnableButtons(bool pEnable)
	{
		for(int i = 0; i < this.btnsSabotage.Count; i++)
		{
			// Enabling still respects the level gate, so locked buttons stay disabled after a
			// purchase completes.
			this.btnsSabotage[i].btnMyBtnEx.isEnabled = pEnable && GameManager.Instance.playerData.PlayerLevel >= this.btnsSabotage[i].mySabotageData.requiredLevel;
		}
		
		for(int i = 0; i < this.btnsSabBundle.Count; i++)
		{
			this.btnsSabBundle[i].btnMyBtnEx.isEnabled = pEnable && GameManager.Instance.playerData.PlayerLevel >= this.btnsSabBundle[i].mySabBundleData.requiredLevel;
		}
	}
}
