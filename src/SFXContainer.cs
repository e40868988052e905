/*
 * Finds an audio clip by name in a serialized list and plays it through AudioManager; unknown
 * names play nothing.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SFXContainer {
	public List<AudioClip> audioClipList;
	
	public void PlayClip(string pClipName) {
		AudioClip clip = GetClip(pClipName);
		
		if (clip != null) {
			AudioManager.Instance.PlaySFXClip(clip, AudioPriority.Player, 0f, false);
		}
	}
	
	/// <summary>
	/// First name match wins; null if none.
	/// </summary>
	public AudioClip GetClip(string pClipName) {
		AudioClip clipFound = audioClipList.Find(delegate (AudioClip element) {
			return element.name == pClipName;
		});
		
		return clipFound;
	}
}
