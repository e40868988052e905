/*
 * Holds three public sound-effect clip fields and has no behaviour of its own.
 */
using UnityEngine;

public class AudioContainer : MonoBehaviour {

	public AudioClip 	sfxClickGeneric,
						sfxPositiveFeedback,
						sfxCharacterNotReady;
}
