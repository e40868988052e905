using UnityEngine;

/// <summary>
/// Attach this script to the container whose children the draggable panel should center on.
/// Make sure that if you're using a UIGrid, its arrangement is
/// set to 'Custom' via code, otherwise the grid will keep repositioning the children.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Center On Child Ex")]
public class UICenterOnChildEx : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	UIDraggablePanel mDrag;
	GameObject mCenteredObject = null;
	
	public int curChildIndex;
	private GameObject _objToLeft;
	private GameObject _objToRight;
	
	/// <summary>
	/// True from a CenterOnChild call until its spring finishes. While it is set, drag-finished
	/// events do not recenter, so the chosen child is not replaced by the nearest one.
	/// </summary>
	private bool _isManualCentering = false;

	/// <summary>
	/// Centered object.
	/// </summary>

	public GameObject centeredObject { get { return mCenteredObject; } }
	public bool IsCentering
	{
		get
		{
			return _isManualCentering;
		}
	}

	void OnEnable () { Recenter(); }
	void OnDragFinished () { if (enabled && !_isManualCentering) Recenter(); }
	
	/// <summary>
	/// Recenter the draggable list on the center-most child.
	/// </summary>

	public void Recenter()
	{
		// The panel is looked up only once. Its drag-finished callbacks, and those of its scroll
		// bars, are then replaced with this one, so every drag end snaps to a child. With no
		// parent panel the component disables itself.
		if (mDrag == null)
		{
			mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

			if (mDrag == null)
			{
				Debug.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work", this);
				enabled = false;
				return;
			}
			else
			{
				mDrag.onDragFinished = OnDragFinished;
				if (mDrag.horizontalScrollBar != null) mDrag.horizontalScrollBar.onDragFinished = OnDragFinished;
				if (mDrag.verticalScrollBar != null) mDrag.verticalScrollBar.onDragFinished = OnDragFinished;
			}
		}

        if (mDrag.panel == null) return;
		
        // Calculate the panel's center in world coordinates
        Vector4 clip = mDrag.panel.clipRange;
        Transform panelTrans = mDrag.panel.cachedTransform;
        Vector3 pickingCenter = panelTrans.localPosition;
        // Adding the clip center to the panel's local position gives the visible center in the
        // parent's space. TransformPoint then takes it to world space.
        pickingCenter.x += clip.x;
        pickingCenter.y += clip.y;
        pickingCenter = panelTrans.parent.TransformPoint(pickingCenter);

        // Calculate the offset based on the scroll momentum
        Vector3 momentum = mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
        // Clearing momentum keeps the panel from drifting while the spring pulls it.
        mDrag.currentMomentum = Vector3.zero;
        Vector3 worldTarget = pickingCenter - momentum;
        
        // Find the child closest to the picking center
        float min = float.MaxValue;
        Transform closest = null;
        Transform t = transform;
        
        // Squared distance is enough for comparing. On a tie the earlier child wins, and with no
        // children closest stays null.
        for (int i = 0, imax = t.childCount; i < imax; ++i)
        {
            Transform child = t.GetChild(i);
            float sqrDist = Vector3.SqrMagnitude(child.position - worldTarget);

            if (sqrDist < min)
            {
                min = sqrDist;
                closest = child;
            }
        }

        if (closest != null)
        {
            mCenteredObject = closest.gameObject;

            // Figure out the difference between the chosen child and the panel's center in local coordinates
            Vector3 cp = panelTrans.InverseTransformPoint(closest.position);
            Vector3 cc = panelTrans.InverseTransformPoint(pickingCenter);
            Vector3 localOffset = cp - cc;

            // An axis the panel cannot scroll on (scale 0) gets no offset, so snapping never moves
            // the list along it.
            if (mDrag.scale.x == 0f) localOffset.x = 0f;
            if (mDrag.scale.y == 0f) localOffset.y = 0f;
            if (mDrag.scale.z == 0f) localOffset.z = 0f;

            // Moving the panel by minus the offset brings the chosen child onto the center.
            SpringPanel.Begin(mDrag.gameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
        }
        else 
        {
            mCenteredObject = null;
        }
	}
	
	/// <summary>
	/// Centers on the child after the one nearest the center. mDrag must already be set by
	/// Recenter, which OnEnable calls.
	/// </summary>
	public void CenterOnNextChild()
	{
		#region [DraggablePanel centering] - for natural looking grid flow
		GameObject objToCenter = null;
		
		// Calculate the panel's center in world coordinates
        Vector4 clip = mDrag.panel.clipRange;
        Transform cachedTransform = mDrag.panel.cachedTransform;
        Vector3 pickingCenter = cachedTransform.localPosition;
        pickingCenter.x += clip.x;
        pickingCenter.y += clip.y;
        pickingCenter = cachedTransform.parent.TransformPoint(pickingCenter);

        // Calculate the offset based on the scroll momentum
        Vector3 momentum = mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
        mDrag.currentMomentum = Vector3.zero;
        Vector3 worldTarget = pickingCenter - momentum;
        
        // Find the child closest to the picking center
        float min = float.MaxValue;
        Transform closest = null;
        Transform t = transform;
        
        for (int i = 0, imax = t.childCount; i < imax; ++i)
        {
            Transform child = t.GetChild(i);
            float sqrDist = Vector3.SqrMagnitude(child.position - worldTarget);

            if (sqrDist < min)
            {
                min = sqrDist;
                closest = child;
                if (i + 1 < imax)
                {
                    objToCenter = t.GetChild(i + 1).gameObject;
                }
            }
        }
		#endregion
		
		CenterOnChild(objToCenter);
	}
	
	/// <summary>
	/// Mirror of CenterOnNextChild, using the child before the nearest one.
	/// </summary>
	public void CenterOnPreviousChild()
	{
		#region [DraggablePanel centering] - for natural looking grid flow
		GameObject objToCenter = null;
		
		// Calculate the panel's center in world coordinates
        Vector4 clip = mDrag.panel.clipRange;
        Transform cachedTransform = mDrag.panel.cachedTransform;
        Vector3 pickingCenter = cachedTransform.localPosition;
        pickingCenter.x += clip.x;
        pickingCenter.y += clip.y;
        pickingCenter = cachedTransform.parent.TransformPoint(pickingCenter);

        // Calculate the offset based on the scroll momentum
        Vector3 momentum = mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
        mDrag.currentMomentum = Vector3.zero;
        Vector3 worldTarget = pickingCenter - momentum;

        // Find the child closest to the picking center
        float min = float.MaxValue;
        Transform closest = null;
        Transform t = transform;
        
        for (int i = 0, imax = t.childCount; i < imax; ++i)
        {
            Transform child = t.GetChild(i);
            float sqrDist = Vector3.SqrMagnitude(child.position - worldTarget);

            if (sqrDist < min)
            {
                min = sqrDist;
                closest = child;
                if (i - 1 > -1)
                {
                    objToCenter = t.GetChild(i - 1).gameObject;
                }
            }
        }
		#endregion
		
		CenterOnChild(objToCenter);
	}
	
	public void CenterOnChild(GameObject pObject)
	{
		// A null target does nothing and leaves IsCentering unchanged.
		if (pObject == null)
		{
			return;
		}
		#region [DraggablePanel centering] - for precise placement
		
		Vector4 clip = mDrag.panel.clipRange;
        Transform cachedTransform = mDrag.panel.cachedTransform;
        Vector3 pickingCenter = cachedTransform.localPosition;
        pickingCenter.x += clip.x;
        pickingCenter.y += clip.y;
        pickingCenter = cachedTransform.parent.TransformPoint(pickingCenter);

        // Calculate the offset based on the scroll momentum
        Vector3 momentum = mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f);
        mDrag.currentMomentum = Vector3.zero;
		
		mCenteredObject = pObject;
		
        // Figure out the difference between the chosen child and the panel's center in local coordinates
        Vector3 cp = cachedTransform.InverseTransformPoint(pObject.transform.position);
        Vector3 cc = cachedTransform.InverseTransformPoint(pickingCenter);
        Vector3 localOffset = cp - cc;

        if (mDrag.scale.x == 0f) localOffset.x = 0f;
        if (mDrag.scale.y == 0f) localOffset.y = 0f;
        if (mDrag.scale.z == 0f) localOffset.z = 0f;

		// Set before the spring starts so a drag ending meanwhile cannot recenter elsewhere.
		_isManualCentering = true;
        SpringPanel.Begin(mDrag.gameObject, cachedTransform.localPosition - localOffset, springStrength).onFinished = OnFinished;
		#endregion
	}
	
	/// <summary>
	/// The user callback runs before the flag clears, so IsCentering is still true inside it.
	/// </summary>
	private void OnFinished()
	{
		if (onFinished != null)
		{
			onFinished();
		}
		_isManualCentering = false;
	}
}
