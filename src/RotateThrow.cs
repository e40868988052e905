/*
 * Spins a model by dragging, with inertia. OnMousePressDown and OnMousePressUp bracket a drag, and
 * while it is held LateUpdate rotates the model from touch or mouse input. After release the model
 * keeps spinning at a decaying speed, and a short press that leaves the rotation unchanged plays a
 * win animation.
 */
using UnityEngine;

public class RotateThrow : MonoBehaviour {
	
	public float rotateSpeed = 10;
	public float rotationDamping = 0.8f;
	public Vector3 rotationDirection = new Vector3(0, 1, 0);
	
	private bool isClickDown;
	private bool isManualRotate;
	private bool isAutoRotate;
	private CharacterAnimationControl animControl;
	private Quaternion oldRotation;
	private Quaternion newRotation;
	private float throwSpeed;
	private float tmrClick;
	private Quaternion clickStartRotation;
	private Quaternion clickEndRotation;
	/// <summary>
	/// Press length in seconds below which an unmoved press counts as a click.
	/// </summary>
	public static float CLICK_TIME = 0.5f;
	
	// Use this for initialization
	void Start () {
		isClickDown = false;
		isAutoRotate = false;
		isManualRotate = false;
		tmrClick = 0;
		
		
		animControl = gameObject.GetComponent<CharacterAnimationControl>();
	}
	
	public void LateUpdate() {
		if (isClickDown) {
			tmrClick += Time.deltaTime;
		}
		ObjRotate();
	}
	
	public void OnMousePressDown() {
		isManualRotate = true;
		isClickDown = true;
		tmrClick = 0;
		clickStartRotation = transform.localRotation;
		oldRotation = transform.rotation;
	}
	
	public void OnMousePressUp() {
		
		if (tmrClick < CLICK_TIME) {
			clickEndRotation = transform.localRotation;
			if (clickStartRotation == clickEndRotation) {
				OnMouseClicked();
			}
		}
		
		// Release always switches to auto-rotation with the last throwSpeed, whether or not it was
		// a click.
		isClickDown = false;
		
		isAutoRotate = true;
		isManualRotate = false;
		tmrClick = 0;
	}
	
	public void OnMouseClicked() {
		
		if (animControl != null) {
			animControl.myAnimation.CrossFade("Win", 0.2f);
			animControl.myAnimation.CrossFadeQueued("Idle", 0.2f, QueueMode.CompleteOthers);
		}
	}
	
	public void ObjRotate()
	{
		//-----------------manually rotate-------------
		
		if (isManualRotate)
		{
			
			//get target Rotation
			//calc the speed (angle/Frame)
			//record the direction
			
			float delt = 0;
			
			if (Input.touchCount > 0)
			{
				if(Input.touches[0].phase == TouchPhase.Moved)
				{
					// Touch movement is scaled by frame time, while the mouse axis is used
					// directly.
					delt = Input.touches[0].deltaPosition.x * Time.deltaTime;
				}
			}
			else
			{
				delt = Input.GetAxis("Mouse X");
			}

			transform.Rotate(rotationDirection * -delt * rotateSpeed);

			newRotation = transform.rotation;
			
			// Quaternion.Angle is never negative, so the sign comes from the drag: a leftward drag
			// (negative delt) rotates by positive -delt and yields a positive throwSpeed, matching
			// the auto-rotate direction.
			if ( delt< 0) 
			{
				throwSpeed = Quaternion.Angle(newRotation, oldRotation);
			}
			else 
			{
				throwSpeed  = -Quaternion.Angle(newRotation, oldRotation);
			}
			
			oldRotation = newRotation;
		}
		
		//-----------------Auto rotate-------------
		
		else if (isAutoRotate)
		{
			// Damping is applied per frame: 10 becomes 8, then 6.4, and rotation stops once the
			// magnitude falls to 0.01.
			if(throwSpeed > 0.01 || throwSpeed < -0.01)
			{
				//decreasing the rotate speed
				throwSpeed *= rotationDamping;
				transform.Rotate(rotationDirection * throwSpeed);
			}
		}
	}
}
