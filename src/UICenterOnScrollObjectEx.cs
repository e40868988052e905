/*
 * Springs the draggable panel with a strength of 10 so that this object ends up at the panel's
 * local origin.
 */
using UnityEngine;

public class UICenterOnScrollObjectEx : MonoBehaviour 
{
	public UIDraggablePanel uiDragPanel;
	
	public void Center()
	{
		Vector3 target = uiDragPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(transform.position);

        // On an axis the panel cannot drag, this object's own negated local position is used
        // instead.
        if (uiDragPanel.scale.x == 0f) target.x = -transform.localPosition.x;
        if (uiDragPanel.scale.y == 0f) target.y = -transform.localPosition.y;
        if (uiDragPanel.scale.z == 0f) target.z = -transform.localPosition.z;

        // Apply the target
        SpringPanel.Begin(uiDragPanel.gameObject, -target, 10f);
	}
}
