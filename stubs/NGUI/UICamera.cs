// Stand-in for NGUI's UICamera (NGUI 2.x): turns the host's mouse/touch input into NGUI messages (OnHover, OnPress, OnDrag, OnClick) on the collider hit.
//
// Host convenience (not NGUI API):
//   UICamera.Tap(go)         a tap on go as NGUI sends it: OnHover(true), OnPress(true), OnPress(false), OnClick(), OnHover(false).
// It sends like SendMessage with DontRequireReceiver, only while go is active. A go whose collider is disabled gets nothing
// (NGUI's ray would not hit it); a go without any collider is still sent to.
// Input: the first UICamera (highest camera depth) reads mouse button 0 (the engine maps the first touch onto it) each frame,
// casts a ray through every UICamera's camera against colliders on eventReceiverMask, and sends the same messages; a press
// that moved more than 40 pixels (NGUI's touch drag threshold) gives no click.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public LayerMask eventReceiverMask = -1;

	/// <summary>The object under the finger or pointer, or null.</summary>
	public static GameObject hoveredObject;

	static List<UICamera> mList = new List<UICamera>();
	static GameObject mPressed;
	static Vector3 mStartPos;
	static Vector3 mLastPos;

	static UICamera() { Engine.Resetting += Reset; }

	static void Reset()
	{
		mList.Clear();
		hoveredObject = null;
		mPressed = null;
	}

	public static bool IsHighlighted(GameObject go)
	{
		return go != null && hoveredObject == go;
	}

	public static void Tap(GameObject go)
	{
		if (!CanHit(go)) return;
		hoveredObject = go;
		Notify(go, "OnHover", true);
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		hoveredObject = null;
		Notify(go, "OnHover", false);
	}

	static bool CanHit(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider c = go.collider;
		return c == null || c.enabled;
	}

	static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	void OnEnable()
	{
		mList.Add(this);
		mList.Sort(delegate(UICamera a, UICamera b) { return Depth(b).CompareTo(Depth(a)); });
	}

	void OnDisable() { mList.Remove(this); }

	static float Depth(UICamera cam)
	{
		Camera c = cam.camera;
		return c != null ? c.depth : 0f;
	}

	void Update()
	{
		if (mList.Count == 0 || mList[0] != this) return;
		Vector3 pos = Input.mousePosition;

		if (Input.GetMouseButtonDown(0))
		{
			mPressed = Raycast(pos);
			mStartPos = mLastPos = pos;
			if (mPressed != null)
			{
				hoveredObject = mPressed;
				Notify(mPressed, "OnPress", true);
			}
		}
		else if (mPressed != null && Input.GetMouseButton(0) && pos != mLastPos)
		{
			Notify(mPressed, "OnDrag", (Vector2)(pos - mLastPos));
			mLastPos = pos;
		}

		if (Input.GetMouseButtonUp(0) && mPressed != null)
		{
			GameObject go = mPressed;
			mPressed = null;
			hoveredObject = null;
			Notify(go, "OnPress", false);
			if ((pos - mStartPos).magnitude <= 40f && Raycast(pos) == go) Notify(go, "OnClick", null);
		}
	}

	static GameObject Raycast(Vector3 pos)
	{
		foreach (UICamera cam in mList)
		{
			Camera c = cam.camera;
			if (c == null || !c.enabled) continue;
			RaycastHit hit;
			if (Physics.Raycast(c.ScreenPointToRay(pos), out hit, c.farClipPlane - c.nearClipPlane, c.cullingMask & cam.eventReceiverMask))
				return hit.collider.gameObject;
		}
		return null;
	}
}
