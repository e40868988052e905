/*
 * Finds the character component on the first child under the spawn point, returning null when
 * there is none.
 */
using UnityEngine;


public class HeroPreviewStage : MonoBehaviour
{
	public Transform heroSpawnPoint;
	public Camera heroCamera;
	
	public BaseCharacter GetPreviewHero()
	{
        var trans = (heroSpawnPoint.childCount > 0) ? heroSpawnPoint.GetChild(0) : null;
        if (trans != null)
            return trans.GetComponent<BaseCharacter>();

        return null;
	}

}
