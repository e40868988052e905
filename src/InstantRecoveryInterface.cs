/*
 * Runs the instant-heal popup for an injured character, in the same way as the delivery popup. A
 * once-per-second coroutine counts down to curRecoveryTime and reprices instant recovery by the
 * share of recovery time left. Paying the current price through BtnAction_InstantRecovery stops
 * the countdown, sets recovery to now, sets the state to Recruited and saves both. It then closes
 * the window and clears HeroMenuInterface's recovery countdown flag.
 */
using UnityEngine;
using System.Collections;
using System;

public class InstantRecoveryInterface : MonoBehaviour
{
    public UILabel lblRecoveryTime;
    public UILabel lblCharRecoveryText;
    public UILabel lblInstantRecoveryCostValue;

    public UIButtonEx btnInstantRecovery;

    public NarrativeModelControl narAnimControl;

    private int _curModelClass;
    private int _curModelRank;
    CharacterData _curModelData;

    private bool _isTimerDisabled = false;
	
	private int _deliverCost = 0;

    private IEnumerator __RecoveryCountdown()
    {
        System.DateTime charRecoveryTime = _curModelData.curRecoveryTime;
        
        bool isCountingDown = true;
        
        while (isCountingDown)
        {
			//Gets the total accurate time left
			double timeRemaining = (charRecoveryTime - GameManager.Instance.netSyncClock.NowTime).TotalSeconds;
			float maxTime = _curModelData.recoveryTime * 60f;
			//ratio is same for deliverrecovery
			float ratio = (float)timeRemaining / maxTime;
			// Rounded up from the remaining share: a 10-minute recovery (600 s) with 150 s left
			// and a recoveryCost of 8 gives ratio 0.25 and 2 hard cash.
			_deliverCost = Mathf.CeilToInt(_curModelData.recoveryCost * ratio);
			lblInstantRecoveryCostValue.text = "" + _deliverCost;
			
            if (charRecoveryTime > GameManager.Instance.netSyncClock.NowTime)
            {
                // update healing timer
                lblRecoveryTime.text = (GameManager.TimeSpanToString(charRecoveryTime - GameManager.Instance.netSyncClock.NowTime));
                yield return new WaitForSeconds(1);
            }
            else
            {
                // model has arrived, stop healing timer
                isCountingDown = false;
                lblRecoveryTime.text = "";
                lblCharRecoveryText.text = _curModelData.displayCharName + "\nHas Arrived!";
            }
        }
        
        // Runs once the countdown ends, so a healed character's button cannot be bought again.
        btnInstantRecovery.isEnabled = false;

        yield return new WaitForEndOfFrame();
    }


    public void BtnAction_InstantRecovery()
    {
		// Charges the price last computed by the countdown; if the spend fails, nothing else
		// happens.
		if(GameManager.Instance.SpendHardCash(this._deliverCost) == true)
		{
        	// remove model delivery
        	this.StopRecoveryCountdown();

        	// set the model's recovery to this instant
        	_curModelData.curRecoveryTime = GameManager.Instance.netSyncClock.NowTime;
        	_curModelData.recruiteState = RecruitState.Recruited;
			
			
            // Recovery time and state are saved per charID so the heal persists after the popup
            // closes.
            GameManager.Instance.playerData.SaveCharRecoveryTime(_curModelData.charID, _curModelData.curRecoveryTime);
            GameManager.Instance.playerData.SaveCharacterRecruitState(_curModelData.charID, _curModelData.recruiteState);

        	// restart countdown
        	this.ContinueRecoveryCountdown();

			this.btnInstantRecovery.isEnabled = false;
        	
			MenuManager.Instance.BtnAction_CloseWindow();
			
			HeroMenuInterface heroMenuInt = GameObject.FindObjectOfType<HeroMenuInterface>();
			if(heroMenuInt != null)
			{
				heroMenuInt.IsCountingDownRecoveryTime = false;
			}
		}
    }



    public void Initialize(CharacterData pCharData)
    {
        _curModelData = pCharData;

        lblCharRecoveryText.text = "Arriving in:";
        lblInstantRecoveryCostValue.text = _curModelData.recoveryCost.ToString();

        // we need to dynamically calculate the countdown & timer
        this.ContinueRecoveryCountdown();

        
    }


    public void ContinueRecoveryCountdown()
    {
        // Uses the string overload so StopRecoveryCountdown can stop it by the same name. After an
        // instant heal, the first pass finds the time already reached and ends.
        StartCoroutine("__RecoveryCountdown");
    }

    public void StopRecoveryCountdown()
    {
        StopCoroutine("__RecoveryCountdown");
    }
}
