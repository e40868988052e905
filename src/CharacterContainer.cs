/*
 * Holds a character prefab and, for arms, boots, torso and weapon, arrays of materials and
 * particle objects set in the Inspector; Initialize has an empty body.
 */
using UnityEngine;

public class CharacterContainer : MonoBehaviour 
{
	public BaseCharacter characterPrefab;
    public Material[] armsMaterials;
    public Material[] bootsMaterials;
    public Material[] torsoMaterials;
    public Material[] weaponMaterials;

    public GameObject[] armsParticles;
    public GameObject[] bootsParticles;
    public GameObject[] torsoParticles;
    public GameObject[] weaponParticles;

	public void Initialize()
	{
	}
}
