/*
 * Pans the main camera with one touch and zooms it with two. A drag keeps the first touched ground
 * point under the finger, while a pinch changes an orthographic camera's size or slides a
 * perspective camera along its view axis.
 */
using UnityEngine;

public class CameraDragScroll : MonoBehaviour {
  private bool isDragging;
  private Vector3 cursorDownPos = Vector3.zero;

  public float minZoom = 0.5f;
	public float maxZoom = 10.0f;
	public float perspectiveZoomSpeed = 0.5f;
	public float orthoZoomSpeed = 0.5f;

  void Update() {
    if (Input.touchCount == 1) {
			float enter;
			Ray mouseRay = (Camera.main).ScreenPointToRay(Input.mousePosition);
			// The ground is the horizontal plane y = 0. Each drag frame moves the camera by the
			// gap between the grabbed point and the point now under the finger, so the grabbed
			// point stays put on screen.
			Vector3 normal = new Vector3(0.0f, 1.0f, 0.0f);
			Vector3 point = new Vector3(0.0f, 0.0f, 0.0f);
			Plane plane = new Plane(normal, point);

      if (isDragging) {
				if (!plane.Raycast(mouseRay, out enter)) return;	// a ray that misses the ground moves nothing
				Vector3 mouseWorldPos = mouseRay.GetPoint(enter);
        Camera.main.transform.position += cursorDownPos - mouseWorldPos;
      } else {
				if (!plane.Raycast(mouseRay, out enter)) return;
        cursorDownPos = mouseRay.GetPoint(enter);
        isDragging = true;
      }
		} else {
      // Any touch count other than one ends the drag, so the next single touch grabs a new point.
      isDragging = false;
    }

    if (Input.touchCount == 2) {
			Touch touch0 = Input.GetTouch(0);
			Touch touch1 = Input.GetTouch(1);
			Vector2 touch0PrevPos = touch0.position - touch0.deltaPosition;
			Vector2 touch1PrevPos = touch1.position - touch1.deltaPosition;
			float prevTouchDelta = (touch0PrevPos - touch1PrevPos).magnitude;
			float touchDelta = (touch0.position - touch1.position).magnitude;
			// This is positive when the fingers move together: 200 pixels apart last frame and 180
			// now gives 20, which raises the orthographic size by 10 at speed 0.5.
			float deltaMagnitudeDiff = prevTouchDelta - touchDelta;

			if (camera.isOrthoGraphic) {
				camera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
				camera.orthographicSize = Mathf.Max(camera.orthographicSize, 0.1f);
				
			} else {
				float zoomAmount = deltaMagnitudeDiff * perspectiveZoomSpeed;
				Vector3 newPosition = camera.transform.position + ((-camera.transform.forward) * zoomAmount);
				// A step back (positive zoom) is taken only while the new height stays under
				// maxZoom, and a step forward only while it stays above minZoom; otherwise the
				// camera holds.
				if (((newPosition.y > minZoom) && (zoomAmount < 0f)) || ((newPosition.y < maxZoom) && (zoomAmount > 0f)))
				{
					camera.transform.position = newPosition;
				}  
			}
    }
  }
}
