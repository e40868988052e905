/*
 * Reveals a UILabel's text one character per delay. ChangeText or StartTyping takes the label's
 * current text as the target, empties the label and starts a coroutine that sets done once the
 * full text is shown.
 */
using UnityEngine;
using System.Collections;

public class TypeWriter : MonoBehaviour
{
	public UILabel labelComponent = null;
	private string targetText;
	public float delay = 0.01f;
	public bool done = false;
	public bool addRandom = false;

	/// <summary>
	/// Change the text on the label
	/// </summary>
	public void ChangeText(string pNewText)
	{
		if (labelComponent == null)
		{
			labelComponent = GetComponent<UILabel>();
		}

		labelComponent.text = pNewText;
		StartTyping();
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
		targetText = labelComponent.text;
		labelComponent.text = string.Empty;
		done = false;
		StartCoroutine("__StartTyping");
	}

	IEnumerator __StartTyping()
	{
		// Polls every 0.2 seconds until the object is active in the hierarchy.
		while (!gameObject.activeInHierarchy)
		{
			yield return new WaitForSeconds(0.2f);
		}

		int index = 0;
		while (labelComponent.text != targetText)
		{
			if (index > targetText.Length -1)
			{
				labelComponent.text = targetText;
				break;
			}

			// Remove(index) keeps the first index characters. For "abc" the label shows "", "a",
			// "ab", and then the length check writes "abc" and stops.
			labelComponent.text = targetText.Remove(index);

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

		done = true;
	}
}
