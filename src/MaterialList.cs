/*
 * Holds an Inspector-set array of materials; Initialize has an empty body.
 */
using UnityEngine;

public class MaterialList : MonoBehaviour 
{
	public Material[] materialList;

	public void Initialize()
	{
	}
}
