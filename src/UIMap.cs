/*
 * Component whose Start is empty, so attaching it adds no behaviour.
 */
using UnityEngine;

public class UIMap : MonoBehaviour {
	
	void Start () {
	}
}
