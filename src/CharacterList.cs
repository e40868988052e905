/*
 * Holds Inspector-set character objects: a full array, one single object and its flag.
 */
using UnityEngine;

public class CharacterList : MonoBehaviour 
{
	public bool exportSingleChar = false;
	public GameObject singleCharExport;
	public GameObject[] allCharacters;

	public void Initialize()
	{
	}
}
