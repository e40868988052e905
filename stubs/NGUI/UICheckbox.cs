// Stand-in for NGUI's UICheckbox (NGUI 2.x): holds isChecked; a click toggles it; once started, a change calls onStateChange and sends functionName(bool) to eventReceiver.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public bool startsChecked = true;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	bool mChecked = true;
	bool mStarted = false;

	public bool isChecked
	{
		get { return mChecked; }
		set { Set(value); }
	}

	void Awake() { mChecked = startsChecked; }

	// As NGUI: Start applies startsChecked (or the value set before Start) and sends it once.
	void Start()
	{
		if (eventReceiver == null) eventReceiver = gameObject;
		mChecked = !startsChecked;
		mStarted = true;
		Set(startsChecked);
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }

	void Set(bool state)
	{
		if (!mStarted)
		{
			mChecked = state;
			startsChecked = state;
		}
		else if (mChecked != state)
		{
			mChecked = state;
			if (onStateChange != null) onStateChange(mChecked);
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
		}
	}
}
