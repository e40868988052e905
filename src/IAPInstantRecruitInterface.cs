/*
 * Runs the instant-recruit popup for one character still in delivery. Initialize stores the
 * CharacterData and starts a once-per-second coroutine that counts down to the delivery time and
 * scales the hard-cash price to the time left. Paying through BtnAction_InstantRecruit stops the
 * countdown, marks the character recruited with delivery set to now, and saves both values. It
 * then closes the window and tells any open HeroMenuInterface to stop its own delivery countdown.
 */
using UnityEngine;
using System.Collections;
using System;

public class IAPInstantRecruitInterface : MonoBehaviour
{
    public UILabel lblDeliveryTimer;
    public UILabel lblModelArriveText;
    public UILabel lblInstantRecruitCostValue;

    public UIButtonEx btnInstantRecruit;

    public NarrativeModelControl narAnimControl;
	
	public int deliverCost;

    private int _curModelClass;
    private int _curModelRank;
    CharacterData _curModelData;

    private bool _isTimerDisabled = false;

    private IEnumerator __DeliveryCountdown()
    {
        System.DateTime modelDeliverTime = _curModelData.curDeliveryTime;
        
        bool isCountingDown = true;
        
        while (isCountingDown)
        {
            //Gets the total accurate time left
            double timeRemaining = (modelDeliverTime - GameManager.Instance.netSyncClock.NowTime).TotalSeconds;
            float maxTime = _curModelData.deliverTime * 60f;
            float ratio = (float)timeRemaining / maxTime;
            // The price scales with the share of delivery time left, rounded up: a 30-minute
            // delivery (1800 s) with 900 s left and a cost of 25 gives ratio 0.5 and 13 hard cash.
            deliverCost = Mathf.CeilToInt(_curModelData.deliverCost * ratio);
            lblInstantRecruitCostValue.text = "" + deliverCost;
            if (modelDeliverTime > GameManager.Instance.netSyncClock.NowTime)
            {
                // update delivery timer
                lblDeliveryTimer.text = (GameManager.TimeSpanToString(modelDeliverTime - GameManager.Instance.netSyncClock.NowTime));
                yield return new WaitForSeconds(1);
            }
            else
            {
                // model has arrived, stop delivery timer
                isCountingDown = false;
                lblDeliveryTimer.text = "";
                lblModelArriveText.text = _curModelData.displayCharName + "\nHas Arrived!";
            }
        }
      

        // Reached only once the delivery time has passed, so an arrived character cannot be bought
        // instantly.
        btnInstantRecruit.isEnabled = false;

        yield return new WaitForEndOfFrame();
    }


    public void BtnAction_InstantRecruit()
    {
		// Charges whatever the countdown last computed; nothing changes if the spend is refused.
		if(GameManager.Instance.SpendHardCash(this.deliverCost) == true)
		{
        	// remove model delivery
        	this.StopDeliveryCountdown();

        	// set the model's delivery to this instant
        	_curModelData.curDeliveryTime = GameManager.Instance.netSyncClock.NowTime;
        	_curModelData.recruiteState = RecruitState.Recruited;

            // Delivery time and recruit state are saved per charID so they persist beyond this
            // popup.
            GameManager.Instance.playerData.SaveCharDeliverTime(_curModelData.charID, _curModelData.curDeliveryTime);
            GameManager.Instance.playerData.SaveCharacterRecruitState(_curModelData.charID, _curModelData.recruiteState);
        	// restart countdown
        	this.ContinueDeliveryCountdown();
			
			this.btnInstantRecruit.isEnabled = false;
        	
			MenuManager.Instance.BtnAction_CloseWindow();
			
			HeroMenuInterface interf = GameObject.FindObjectOfType<HeroMenuInterface>();
			if(interf != null)
			{
				interf.IsCountingDownDeliveryTime = false;
			}
		}
    }



    #region Public Functions

    public void Initialize(CharacterData pCharData)
    {
        _curModelData = pCharData;

        lblModelArriveText.text = "Arriving in:";
        lblInstantRecruitCostValue.text = _curModelData.deliverCost.ToString();

        // we need to dynamically calculate the countdown & timer
        ContinueDeliveryCountdown();

        narAnimControl.narAnimControl.myAnimation["Gesture"].wrapMode = WrapMode.Loop;
        narAnimControl.narAnimControl.myAnimation.Play("Gesture");
    }


    public void ContinueDeliveryCountdown()
    {
        // Started and stopped by name so StopDeliveryCountdown matches. After delivery is set to
        // now, the restart's first pass takes the arrived branch.
        StartCoroutine("__DeliveryCountdown");
    }

    public void StopDeliveryCountdown()
    {
        StopCoroutine("__DeliveryCountdown");
    }

    #endregion

}
