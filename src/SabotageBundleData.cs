/*
 * Describes one sabotage bundle: text, icon, required level, type, effect amounts and cost. The
 * parameterless constructor leaves every field at its default, the ID constructor fills
 * placeholder text with zero amounts, and Clone copies every field into a new instance.
 */
using UnityEngine;

[System.Serializable]
public class SabotageBundleData
{
	public int id;
	public string title;
	public string description;
	public int requiredLevel;
	public string iconName;
	public SabotageBundleType sabotageBundleType;
	public int healAmount;
	public int autoFireAmount;
	public int shieldAmount;
	public int rageAmount;
	public int rainOfFireAmount;
    public float cost;
    public bool isLoaded;

    public SabotageBundleData()
    {
    }

    /// <summary>
    /// cost and sabotageBundleType are not set here, so they keep their default values.
    /// </summary>
    public SabotageBundleData(int pID)
	{
		id = pID;
		title = "Name";
		description = "Description";
        iconName = "DefaultIcon";
		requiredLevel = 0;
		healAmount = 0;
		autoFireAmount = 0;
		shieldAmount = 0;
		rageAmount = 0;
		rainOfFireAmount = 0;
        isLoaded = false;
    }

    public SabotageBundleData Clone()
    {
        return new SabotageBundleData() { id = this.id, title = this.title, description = this.description, requiredLevel = this.requiredLevel, iconName = iconName, healAmount = healAmount, 
		autoFireAmount = autoFireAmount, shieldAmount = shieldAmount, rageAmount = rageAmount, rainOfFireAmount = rainOfFireAmount, cost = cost, sabotageBundleType = sabotageBundleType, isLoaded = this.isLoaded };
    }
}
