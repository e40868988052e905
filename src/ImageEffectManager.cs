/*
 * Scene-wide singleton that plays two screen effects: a colored full-screen flash and a camera
 * shake. FlashScreen restarts a coroutine that shows the flash sprite in the given color, fades
 * its alpha to zero over one second with HOTween, then hides it and resets it to white.
 * ShakeCamera jitters every camera in the scene around its starting position each frame for the
 * given time, then puts them back. Initialize hides the flash sprite and should run before any
 * flash.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class ImageEffectManager : MonoBehaviour
{
	public GameObject uiRootImageEffects;
	public GameObject imageEffectSpawnRoot;
	public Camera imageEffectCam;
	public UISprite screenFlashTexture;
	
	bool _isCameraFlashing;
	Color _curFlashColor;
	
	private static ImageEffectManager _instance = null;
	/// <summary>
	/// Finds the scene's ImageEffectManager on first access and caches it; if none exists it logs a
	/// message and returns null.
	/// </summary>
	public static ImageEffectManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(ImageEffectManager)) as ImageEffectManager;
				
				if (_instance == null)
				{
					Debug.Log("Could not locate a ImageEffectManager object. You must have exactly one ImageEffectManager in the scene.");
				}
			}
			return _instance;
		}
	}
	
	public void Initialize()
	{
		_isCameraFlashing = false;
		_curFlashColor = Color.white;	
		screenFlashTexture.gameObject.SetActive(false);
	}
	
	public void FlashScreen(Color pColor)
	{
		_curFlashColor = pColor;
		// Killing the tween and restarting the named coroutine lets a new flash replace one in
		// progress rather than run beside it.
		HOTween.Kill(screenFlashTexture);
		StopCoroutine("__HandleScreenFlash");
		StartCoroutine("__HandleScreenFlash");
	}
	
	private IEnumerator __HandleScreenFlash()
	{		
		_isCameraFlashing = true;
		bool camFlashing = true;
		float alphaValue = 1;
		
		Color startColor = _curFlashColor;
		Color goalColor = startColor;
		goalColor.a = 0f;
		screenFlashTexture.color = startColor;
		
		screenFlashTexture.gameObject.SetActive(true);
		HOTween.To(screenFlashTexture , 1f , new TweenParms().Prop("color" , goalColor).Ease(EaseType.Linear) );
		// Waits a little longer than the one-second tween so the sprite is hidden only once it is
		// fully transparent.
		yield return new WaitForSeconds(1.1f);
		screenFlashTexture.gameObject.SetActive(false);
		screenFlashTexture.color = Color.white;
		_isCameraFlashing = false;
	}
	
	public void ShakeCamera (float pLength, float pShakeStrength)
	{
		StartCoroutine (__HandleShakeCamera (pLength, pShakeStrength));
	}

	private IEnumerator __HandleShakeCamera (float pShakeLength, float pShakeStrength)
	{
		float shakeTimer = 0;
		bool isShaking = true;
		
		// Cameras and their positions are captured once, so cameras created during the shake are
		// not moved or restored.
		Camera[] camObjs = FindObjectsOfType(typeof(Camera)) as Camera[];
		Vector3[] camPositions = new Vector3[camObjs.Length];
		for(int i = 0, imax = camObjs.Length; i < imax; ++i)
			camPositions[i] = camObjs[i].transform.position;
		
		while (isShaking) {
			// Each camera is placed within pShakeStrength of its own position before the shake.
			for(int i = 0, imax = camObjs.Length; i < imax; ++i)
				camObjs[i].transform.position = camPositions[i] + Random.insideUnitSphere * pShakeStrength;
			
			shakeTimer += Time.deltaTime;

			// The timer is checked after moving the cameras, so even a zero length gives one frame
			// of shake.
			if (shakeTimer >= pShakeLength) {
				isShaking = false;
			}

			yield return new WaitForEndOfFrame();
		}
		
		for(int i = 0, imax = camObjs.Length; i < imax; ++i)
			camObjs[i].transform.position = camPositions[i];
	}
}
