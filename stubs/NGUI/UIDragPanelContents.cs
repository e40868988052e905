// Stand-in for NGUI's UIDragPanelContents (NGUI 2.x): on a collider inside a draggable panel; passes presses and drags on to that panel.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	void Start()
	{
		if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
	}

	void OnPress(bool pressed)
	{
		if (enabled && draggablePanel != null) draggablePanel.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && draggablePanel != null) draggablePanel.Drag(delta);
	}
}
