/*
 * Tracks a mouse swipe that starts on this panel's contents. A press is recorded only when the
 * raycast hits a UIDragPanelContents whose draggable panel has a Grid child carrying this very
 * component.
 */
using UnityEngine;

public class UIDragPanelSwipeNavigation : MonoBehaviour 
{
	public UICenterOnChildEx centerOnChild;
	public SwipeAxis swipeAxis = SwipeAxis.Horizontal;
	public float swipeSensitivity = 40f;
	private bool _isDown;
	
	private Vector3 _startPos = Vector3.zero;
	
	private void Start()
	{
		_isDown = false;
	}
	
	private void Update()
	{
		// Release is handled before press, so a press that arrives in the same frame is not
		// cleared straight away.
		if(Input.GetMouseButtonUp(0) && _isDown)
		{
			Vector3 finalPos = Input.mousePosition;
			
			float diff = 0f;
			if(swipeAxis == SwipeAxis.Horizontal)
			{
				// Start minus end: a swipe from x 300 to x 200 gives 100, positive for leftward
				// moves.
				diff = _startPos.x - finalPos.x;
			}
			else if(swipeAxis == SwipeAxis.Vertical)
			{
				diff = _startPos.y - finalPos.y;
			}
			
			_startPos = Vector3.zero;
			_isDown = false;
		}
		
		
		if(Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			Ray ray = GameManager.Instance.nguiCam.ScreenPointToRay(Input.mousePosition);

			if ( Physics.Raycast( ray, out hit ))
			{
				if ( hit.collider != null )
				{
					UIDragPanelContents panelContents = hit.collider.gameObject.GetComponent<UIDragPanelContents>();
					if (panelContents != null)
					{
						Transform gridObj = panelContents.draggablePanel.transform.Find("Grid");
						if(gridObj)
						{
							UIDragPanelSwipeNavigation dragPanelSwipe = gridObj.gameObject.GetComponent<UIDragPanelSwipeNavigation>();
							if(dragPanelSwipe == this)
							{
								_startPos = Input.mousePosition;
								_isDown = true;
							}
						}
					}
				}
			}
		}
	}
}
