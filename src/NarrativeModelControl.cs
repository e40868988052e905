/*
 * On Awake, loads and spawns the NarrativeCharacter prefab under modelSpawnPoint and starts its
 * Gesture animation looping.
 */
using UnityEngine;

public class NarrativeModelControl : MonoBehaviour 
{
	public Transform modelSpawnPoint;

	public CharacterAnimationControl narAnimControl;

	private GameObject narrativeModel;

	public void Awake()
	{
		Initialize ();
	}

	public void Initialize()
	{
		narrativeModel = Instantiate(Resources.Load("InterfaceObjects/NarrativeCharacter"), modelSpawnPoint.position, modelSpawnPoint.rotation) as GameObject;
		narrativeModel.transform.parent = modelSpawnPoint;
		// Parenting keeps the world scale, so local scale is reset to one to take the spawn
		// point's scale.
		narrativeModel.transform.localScale = Vector3.one;

		narAnimControl = narrativeModel.GetComponent<CharacterAnimationControl>();
		narAnimControl.myAnimation["Gesture"].wrapMode = WrapMode.Loop;
		narAnimControl.myAnimation.Play("Gesture");
	}
}
