using UnityEngine;

/// <summary>
/// Marks a child of the free scroll view as one section of the meta map.
/// </summary>
public class MetaMapSectionContainer : MonoBehaviour
{
	public int mapSectionID;
}
