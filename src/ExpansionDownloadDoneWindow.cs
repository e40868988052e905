/*
 * Confirms a finished expansion download and grants a fixed hard-cash reward. Initialize loads the
 * hero preview stage if it is not showing, loops the gesture animation, shows the reward amount,
 * and pauses the round only if one is running. Closing, or confirming, which does the same thing,
 * awards the cash and resumes the round only if this window paused it. It then destroys the
 * window.
 */
using UnityEngine;

public class ExpansionDownloadDoneWindow : MonoBehaviour
{
    //--------------------------------------
    // PUBLIC MEMBERS
    //--------------------------------------

    public TypeWriterNumber lblGemAmount;
    public NarrativeModelControl narAnimControl;

    /// <summary>
    /// True only when Initialize paused a running round, so closing never unpauses a round that was
    /// paused by something else.
    /// </summary>
    private bool _pausedRound;

    //--------------------------------------
    // EVENT HANDLERS
    //--------------------------------------

    public void BtnAction_CloseWindow()
    {
        // Paid on every close, including through BtnAction_Confirm.
        GameManager.Instance.AwardHardCash(GameManager.HARD_CASH_AMOUNT_DOWNLOAD);

        //if the round has been paused because of Download confirmation, resume the round.
        if (_pausedRound && (GameManager.Instance.gameState == GameState.RoundRunning || GameManager.Instance.gameState == GameState.RoundPaused))
        {
            GameManager.Instance.currentRoundControl.UnpauseGameRound();
        }
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    public void BtnAction_Confirm()
    {
        BtnAction_CloseWindow();
    }

    public void Initialize()
    {
        if (!MenuManager.Instance.IsCharPreviewStageShowing)
        {
            MenuManager.Instance.LoadHeroPreviewStage();
        }
        narAnimControl.narAnimControl.myAnimation["Gesture"].wrapMode = WrapMode.Loop;
        narAnimControl.narAnimControl.myAnimation.Play("Gesture");

        lblGemAmount.ChangeNumber(GameManager.HARD_CASH_AMOUNT_DOWNLOAD, string.Empty, string.Empty);

        // Only a running round is paused; a round already paused stays paused after close.
        if (GameManager.Instance.gameState == GameState.RoundRunning)
        {
            GameManager.Instance.currentRoundControl.PauseGameRound();
            _pausedRound = true;
        }
    }
}
