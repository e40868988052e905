/*
 * Animates a number counting up on a UILabel with an optional suffix, or shows override text
 * instead. ChangeNumber either writes the override and stops any running count, or records the
 * target and calls StartTyping. StartTyping resets the label to "0" and starts the counting
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class TypeWriterNumber : MonoBehaviour
{
	public UILabel labelComponent = null;
	private int targetNumber;
	public float delay = 0.001f;
	public bool addRandom = false;

	private int lastTargetNumber = 0;
	private string overrideText;
	private string stringAtEnd;

	/// <summary>
	/// Change the text on the label
	/// </summary>
	public void ChangeNumber(int pNewNumber, string pOverrideText = "", string pStringAtEnd = "")
	{
		if (labelComponent == null)
		{
			labelComponent = GetComponent<UILabel>();
		}

		overrideText = pOverrideText;
		stringAtEnd = pStringAtEnd;

		if (overrideText != string.Empty)
		{
			StopCoroutine("__StartTyping");
			labelComponent.text = pOverrideText;
		}
		else
		{
			labelComponent.text = string.Empty + pNewNumber + " " + pStringAtEnd;
		}

		targetNumber = pNewNumber;

		if (overrideText == string.Empty)
		{
			StartTyping();
		}
	}

	/// <summary>
	/// Start the typing process with new label
	/// </summary>
	public void StartTyping()
	{
		if (labelComponent == null)
		{
			labelComponent = GetComponent<UILabel>();
		}

		if (stringAtEnd == string.Empty)
		{
			// Without a suffix, the target is read back from the label text that ChangeNumber has
			// just written.
			targetNumber = (int)CSVLoader.ParseString(labelComponent.text);
		}

		labelComponent.text = "0";
		StartCoroutine("__StartTyping");
	}

	IEnumerator __StartTyping()
	{
		while (!gameObject.activeInHierarchy)
		{
			yield return new WaitForSeconds(0.2f);
		}

		lastTargetNumber = targetNumber;

		int index = 0;
		int newNumber = 0;
		// Each step adds 100 plus the step index plus target/99. For 990 the label runs 110, 221,
		// 333 and on up to 908 and 1026, and then the final line writes 990 exactly.
		int increments = targetNumber / 99;
		while (newNumber < targetNumber)
		{
			// Leaves the count early when targetNumber no longer matches the value stored when
			// counting began.
			if (lastTargetNumber != targetNumber)
			{
				break;
			}

			newNumber += 100 + index + increments;
			labelComponent.text = string.Empty + newNumber + " " + stringAtEnd;

			index ++;
			
			if (addRandom)
			{
				yield return new WaitForSeconds(delay + Random.Range(-0.07f, 0.12f));
			}
			else
			{
				yield return new WaitForSeconds(delay);
			}
		}

		labelComponent.text = string.Empty + targetNumber + " " + stringAtEnd;
	}
}
