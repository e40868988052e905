/*
 * Keeps the main HUD labels and bars in step with player data. Write-only properties format cash
 * through GameManager.ToCurrencyString, and Initialize pulls in the current cash and energy.
 * SetEnergy and SetEnergyTimer then update the energy display as it changes.
 */
using UnityEngine;

public class CharacterMainHUDInterface : MonoBehaviour
{
    // Character Info
    public UILabel lblCharacterName;
    public UILabel lblCharacterClass;
    public UILabel lblLevelValue;
    public UILabel lblCurrentCityName;

    // Energy
    public UILabel lblEnergyValue;
    public UILabel lblEnergyTimer;
    public UILabel lblNextEnengyText;

    // Cash
    public UILabel lblSoftCashValue;
    public UILabel lblHardCashValue;

    public UISprite icoSoftCash;
    public UISprite icoHardCash;

    // Objects
    public GameObject energyValueParent;
    public GameObject energyBarCenter;
    public UISlider sldrEnergyBar;

    public GameObject levelBarCenter;
    public UISlider sldrLevelBar;
    
    
    /// <summary>
    /// These properties have setters only and push values straight into their labels, so they
    /// cannot be read back.
    /// </summary>
    public string CharacterName { set{ lblCharacterName.text = value;} }
    public string CharacterClass { set{ lblCharacterClass.text = value;} }
    public int SoftCash { set {
            lblSoftCashValue.text = GameManager.ToCurrencyString(value);
        } }
    public int HardCash { set {
            lblHardCashValue.text = GameManager.ToCurrencyString(value);
        } }
    

    public void Initialize()
    {
        SoftCash = GameManager.Instance.playerData.SoftCash;
        HardCash = GameManager.Instance.playerData.HardCash;

        SetEnergy(GameManager.Instance.playerData.PlayerEnergy, PlayerData.MAX_ENERGY, 0);
    }

    public void SetEnergy(int pCurEnergy, int pMaxEnergy, int pEnergyOffset)
    {
        // Shows energy as a count over the maximum and fills the slider by their ratio; for
        // example, 3 and 10 give the text 3/10 and a slider value of 0.3.
        lblEnergyValue.text = pCurEnergy.ToString() + "/" + pMaxEnergy.ToString();
            sldrEnergyBar.sliderValue = (float)pCurEnergy / (float)pMaxEnergy;

        // The refill timer and its caption are hidden only when energy is exactly at the maximum,
        // and shown for any other value.
        if (pCurEnergy == pMaxEnergy)
        {
            lblEnergyTimer.gameObject.SetActive(false);
            lblNextEnengyText.gameObject.SetActive(false);
        }
        else
        {
            lblEnergyTimer.gameObject.SetActive(true);
            lblNextEnengyText.gameObject.SetActive(true);
        }
    }

    public void SetEnergyTimer(string pTimeRemaining)
    {
        lblEnergyTimer.text = pTimeRemaining;
    }
}
