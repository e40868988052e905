using UnityEngine;

public class RotateObject : MonoBehaviour
{
    public Vector3 rotation;
    public float speed;
	// Use this for initialization
	
	public void Initialize() { }
	
	// Update is called once per frame
	public void Update(){
		// Degrees per second about local axes. For example, rotation (0,1,0) at speed 90 turns
		// 90°/s about Y.
		transform.localEulerAngles += rotation * speed * Time.deltaTime;
	}
	
}
