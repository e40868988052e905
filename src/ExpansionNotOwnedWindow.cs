/*
 * Offers to download the character expansion pack that a locked item needs. Either Initialize
 * overload records the expansion ID. The CharacterData overload also sets the mugshot and loops
 * the gesture. Confirm starts an asynchronous download, with the done window as its callback, and
 * shows a notification. If CanDownload is false, it shows a wait message instead. In every case
 * the window then closes.
 */
using UnityEngine;

public class ExpansionNotOwnedWindow : MonoBehaviour
{
    //--------------------------------------
    // PUBLIC MEMBERS
    //--------------------------------------

    public UISprite itemSprite;
    public NarrativeModelControl narAnimControl;


    //--------------------------------------
    // PRIVATE MEMBERS
    //--------------------------------------

    int expansionID;

    //--------------------------------------
    // EVENT HANDLERS
    //--------------------------------------

    public void BtnAction_CloseWindow()
    {
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }

    public void BtnAction_Confirm()
    {
        if (ExpansionPackManager.Instance.CanDownload)
        {
            // For a pack that is already downloaded, nothing is started and the window simply
            // closes.
            if (!ExpansionPackManager.Instance.IsExpansionPackDownloaded(ExpansionType.Character, expansionID))
            {
                ExpansionPackManager.Instance.DownloadExpansionPackAsync(ExpansionType.Character, expansionID, MenuManager.Instance.DisplayExpansionDownloadDoneWindow);
                MenuManager.Instance.DisplayExpansionDownloadNotificationWindow();
            }
        }
        else
        {
            MenuManager.Instance.DisplayTextLabel("Download is in progress. Please wait a moment.", 3);
        }

        BtnAction_CloseWindow();
    }

    public void Initialize(int pExpansionID)
    {
        expansionID = pExpansionID;
    }

    public void Initialize(CharacterData pCharacterData)
    {
        expansionID = pCharacterData.ExpansionPackID;
        // Spaces are removed from the internal name, so "Red Knight" becomes "Mugshot_RedKnight".
        itemSprite.spriteName = "Mugshot_" + pCharacterData.internalCharName.Replace(" ", string.Empty);

        narAnimControl.narAnimControl.myAnimation["Gesture"].wrapMode = WrapMode.Loop;
        narAnimControl.narAnimControl.myAnimation.Play("Gesture");
    }
}
