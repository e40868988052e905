/*
 * Tracks which child of a dragged NGUI panel sits nearest the panel's center, and can spring the
 * panel to center a chosen child. Initialize sets the swipe axis and caches the children; Start
 * then centers the child whose MetaMapSectionContainer has section ID 0. GetFocalChild runs every
 * frame and after drags, measuring along the swipe axis and firing onFinished when the nearest
 * child changes. CenterOnChild starts a manual centering that lasts until the spring's completion
 * callback clears it.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Free Scroll View")]
public class UIFreeScrollView : MonoBehaviour
{
    public SpringPanel.OnFinished onFinished;
    private UIDraggablePanel mDrag;
    public GameObject mCenteredObject = null;
    public Camera scrollCam;
    
    public GameObject[] _childObjects;
    public int _currentChildIndex;
    public int _currentChildCount;
    GameObject _objToLeft;
    GameObject _objToRight;

    /// <summary>
    /// True from CenterOnChild until its spring finishes; OnDragFinished skips refocusing during
    /// that time.
    /// </summary>
    bool _isManualCentering = false;
    public SwipeAxis _swipeAxis;
    
	public GameObject centeredObject { get { return mCenteredObject; } }
    public bool IsCentering { get { return _isManualCentering; } }

    public void Initialize(SwipeAxis pScrollAxis)
    {
        SetScrollAxis(pScrollAxis);

        _currentChildIndex = 0;
        _currentChildCount = transform.childCount;
        _childObjects = new GameObject[_currentChildCount];

        for (int i = 0; i < _currentChildCount; i++)
        {
            _childObjects[i] = transform.GetChild(i).gameObject;
        }

        GetFocalChild();
    }
    
    public void Start()
    {
        GameObject startSection = null;
        // If Initialize has not run, the count is zero, startSection stays null and CenterOnChild
        // returns without moving anything.
        for( int i = 0; i < _currentChildCount; i++)
        {
            MetaMapSectionContainer sectionContainer = _childObjects[i].GetComponent<MetaMapSectionContainer>();
            
            if(sectionContainer.mapSectionID == 0)
            {
                startSection = _childObjects[i];
            }
        }

        CenterOnChild(startSection);
    }
	
	public void Update ()
    {
        GetFocalChild();        
	}
    
    void OnDragFinished() { if (enabled && !_isManualCentering) GetFocalChild(); }

	/// <summary>
    /// Finds the child closest to the panel's center.
	/// </summary>

	public void GetFocalChild ()
    {
		// The draggable panel is looked up on the first call and cached; the drag-finished
		// callbacks of the panel and of both scroll bars are hooked up at that point.
		if (mDrag == null)
        {
            mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);

			if (mDrag == null)
            {
                Debug.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work", this);
                enabled = false;
                return;
            }

            mDrag.onDragFinished = OnDragFinished;
            
            if (mDrag.horizontalScrollBar != null) 
                mDrag.horizontalScrollBar.onDragFinished = OnDragFinished;

            if (mDrag.verticalScrollBar != null) 
                mDrag.verticalScrollBar.onDragFinished = OnDragFinished;
        }

		if (mDrag.panel == null) 
            return;

        Vector4 clip = mDrag.panel.clipRange;
		Transform panelTrans = mDrag.panel.cachedTransform;
        Vector3 panelCenter = panelTrans.localPosition;
        // The panel center is its local position shifted by the x and y of the clip range.
        panelCenter.x += clip.x;
        panelCenter.y += clip.y;

        // World-based panel center
        panelCenter = panelTrans.parent.TransformPoint(panelCenter);

        // Clears the panel's stored momentum on every call, and Update makes that call each frame.
        mDrag.currentMomentum = Vector3.zero;
        
        float min = float.MaxValue;
        Transform closest = null;
        Transform myT = transform;
        Vector3 fromPos = Vector3.zero;

        Vector3 targetPos = Vector3.zero;
        // The center and each child are projected onto the swipe axis, so only that coordinate
        // counts; with neither axis set, the full 3D distance is used. For a horizontal axis with
        // the center at x 0.5 and children at x -2, 0 and 2, the distances are 2.5, 0.5 and 1.5,
        // so index 1 wins.
        if (_swipeAxis == SwipeAxis.Vertical) panelCenter = new Vector3(0, panelCenter.y, 0);
        else if (_swipeAxis == SwipeAxis.Horizontal) panelCenter = new Vector3(panelCenter.x, 0, 0);

        for (int i = 0, imax = _currentChildCount; i < imax; ++i)
        {
            Transform t = _childObjects[i].transform;

            if (_swipeAxis == SwipeAxis.Vertical) fromPos = new Vector3(0, t.position.y, 0);
            else if (_swipeAxis == SwipeAxis.Horizontal) fromPos = new Vector3(t.position.x, 0, 0);
            else fromPos = t.position;

            float dist = Vector3.Distance(fromPos, panelCenter);
            // Strict less-than keeps the earlier child on a tie.
            if (dist < min)
            {
                min = dist;
                closest = t;
                _currentChildIndex = i;
            }
        }

        if (closest != null)
        {
            bool isNewFocus = mCenteredObject != closest.gameObject;
            mCenteredObject = closest.gameObject;

            // This fires once each time another child becomes the closest, not on every frame.
            if (onFinished != null && isNewFocus)
                onFinished();
        }
        else mCenteredObject = null;
	}

	/// <summary>
	/// Called when the spring to the centered object has finished.
	/// </summary>

	void OnFinished ()
    {
        // Spring completion also notifies onFinished, then ends manual centering so that
        // drag-finished refocusing resumes.
        if (onFinished != null) onFinished();
        _isManualCentering = false;
	}

    public void SetScrollAxis(SwipeAxis pScrollAxis) { _swipeAxis = pScrollAxis; }

	public void CenterOnChild (GameObject pObject)
    {
        if (pObject == null) return;

        Vector4 clip = mDrag.panel.clipRange;
        Transform panelTrans = mDrag.panel.cachedTransform;
        Vector3 panelCenter = panelTrans.localPosition;
        panelCenter.x += clip.x;
        panelCenter.y += clip.y;

        // World-based panel center
        panelCenter = panelTrans.parent.TransformPoint(panelCenter);

		// Calculate the local offset that would place the object in the center
		Vector3 localOffset = panelCenter - (mDrag.currentMomentum * (mDrag.momentumAmount * 0.1f));
        mDrag.currentMomentum = Vector3.zero;
        
        mCenteredObject = pObject;

        // Both the target and the panel center are converted into panel-local space; their
        // difference is how far the panel must move.
        Vector3 to = panelTrans.InverseTransformPoint(pObject.transform.position);
        Vector3 from = panelTrans.InverseTransformPoint(panelCenter);
        Vector3 offset = to - from;
        
		Vector3 constraint = mDrag.scale;

		// Constrain on movement that is disabled
        if (constraint.x == 0f) offset.x = 0f;
        if (constraint.y == 0f) offset.y = 0f;
        if (constraint.z == 0f) offset.z = 0f;

        _isManualCentering = true;
        // Spring the panel to this calculated position
        SpringPanel.Begin(mDrag.gameObject, panelTrans.localPosition - offset, 8f).onFinished = OnFinished;
    }
}
