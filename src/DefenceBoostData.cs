using UnityEngine;

/// <summary>
/// An element and amount for a defence boost, plus a duration field that starts at 0.
/// </summary>
public class DefenceBoostData {
	public ElementType 	element;					// The element of the defence
	public float		boostValue,					// The value of the boosted defence
						boostTime;					// How long the defence boost lasts
						

	public DefenceBoostData()
	{
		this.element 	= ElementType.Physical;
		this.boostValue = 0;
		this.boostTime 	= 0;
	}

	public DefenceBoostData(ElementType pElement, float pBoostValue)
	{
		this.element	= pElement;
		this.boostValue = pBoostValue;
		this.boostTime 	= 0;
	}
}
