/*
 * Holds an Inspector-set array of GameObjects; Initialize has an empty body.
 */
using UnityEngine;

public class GameObjectList : MonoBehaviour 
{
	public GameObject[] gameObjectList;

	public void Initialize()
	{
	}
}
