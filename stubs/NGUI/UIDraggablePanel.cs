// Stand-in for NGUI's UIDraggablePanel (NGUI 2.x): a panel moved by drags (one screen pixel = one local unit, times scale); release calls onDragFinished.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public delegate void OnDragFinished();

	public Vector3 scale = new Vector3(1f, 0f, 0f);
	public float momentumAmount = 35f;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public OnDragFinished onDragFinished;

	UIPanel mPanel;
	Vector3 mMomentum = Vector3.zero;

	// As NGUI's RequireComponent: the panel is added when missing.
	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
				if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	public Vector3 currentMomentum
	{
		get { return mMomentum; }
		set { mMomentum = value; }
	}

	/// <summary>Called by UIDragPanelContents on press and release.</summary>
	public void Press(bool pressed)
	{
		if (!enabled) return;
		if (pressed)
		{
			mMomentum = Vector3.zero;
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;
		}
		else if (onDragFinished != null) onDragFinished();
	}

	/// <summary>Called by UIDragPanelContents with the drag's screen delta.</summary>
	public void Drag(Vector2 delta)
	{
		if (!enabled) return;
		Vector3 offset = Vector3.Scale(new Vector3(delta.x, delta.y, 0f), scale);
		mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
		MoveRelative(offset);
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
	}
}
