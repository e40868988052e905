/*
 * Covers the screen with a grid of randomly chosen prefab copies that fly in from off-screen, hold
 * still, then fly up and away. Initialize must run first, since it spawns the copies into
 * _assetsList. IntroSequence then chains three coroutines. The intro scatters the copies,
 * activates them and tweens them into grid cells one after another. The still phase sets
 * ScreenHidden, waits stillDuration, waits for any level load and then for AllowOutro. The outro
 * tweens every copy upward, sets IsSequenceFinished and deactivates them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ScreenSwipper : MonoBehaviour
{
	
	public GameObject[] assets;
	/// <summary>
	/// x is the column count and y the row count, so 4 by 3 spawns 12 copies.
	/// </summary>
	public Vector2 numberOfAssetsToSpawn;
	public float introDuration;
	public float stillDuration;
	public float outroDuration;
	public Camera cameraToRenderOn;
	public Transform assetsParent;
	public float scaleMultiplier;
	public float delayBetweenObjects;
	
	/// <summary>
	/// Filled column by column, so the copy for column i and row j sits at index i*y+j, the order
	/// both placement loops rely on.
	/// </summary>
	protected List<GameObject> _assetsList;

	protected bool _sequenceInStill;
	protected bool _sequenceFinished;
	protected bool _canFinish;
	
	public bool ScreenHidden
	{
		get { return _sequenceInStill; }
	}
	
	public bool IsSequenceFinished
	{
		get { return _sequenceFinished; }
	}
	
	public bool AllowOutro
	{
		// Any assignment, even false, sets _canFinish to true.
		set { _canFinish = true; }
	}
	
	public virtual void Initialize()
	{
		float pixelIncrementX = Screen.width / numberOfAssetsToSpawn.x;
		float pixelIncrementY = Screen.height / numberOfAssetsToSpawn.y;
		
		_sequenceInStill = false;
		_sequenceFinished = false;
		_canFinish = false;
		
		_assetsList = new List<GameObject>();
		
		for (int i=0; i<numberOfAssetsToSpawn.x; i++)
		{
			for (int j=0; j<numberOfAssetsToSpawn.y; j++)
			{
				int randomIndex = Random.Range(0, assets.Length);
				
				_assetsList.Add(Instantiate(assets[randomIndex]) as GameObject);
				_assetsList[_assetsList.Count-1].transform.parent = assetsParent;
				// This placement is only provisional, because ShuffleAssetsPosition overwrites the
				// position right after.
				_assetsList[_assetsList.Count-1].transform.localPosition = assets[randomIndex].transform.localPosition;
				_assetsList[_assetsList.Count-1].transform.localScale *= scaleMultiplier;
			}
		}
		
		ShuffleAssetsPosition();
	}
	
	protected virtual void ShuffleAssetsPosition()
	{
		float pixelIncrementX = Screen.width / numberOfAssetsToSpawn.x;
		float pixelIncrementY = Screen.height / numberOfAssetsToSpawn.y;
		
		int index = 0;
		
		for (int i=0; i<numberOfAssetsToSpawn.x; i++)
		{
			for (int j=0; j<numberOfAssetsToSpawn.y; j++)
			{
				// Integer Random.Range gives whole angles from -120 to 119 and distances from 1200
				// to 1999 pixels. Sine gives x and cosine gives y, so angle 0 with distance 1500
				// lands 1500 px straight above the bottom-left screen corner.
				float angle = Random.Range(-120, 120);
				float distance = Random.Range (1200, 2000);
				Vector3 newPos = cameraToRenderOn.ScreenToWorldPoint(new Vector3(Mathf.Sin (angle * Mathf.Deg2Rad) * distance, Mathf.Cos (angle * Mathf.Deg2Rad) * distance));
				
				// Every copy takes the depth of the first prefab, so they share one plane.
				newPos.z = assets[0].transform.position.z;
				
				_assetsList[index].transform.position = newPos;
				
				angle = Random.Range(0, 360);
				
				_assetsList[index].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
				
				index++;
			}
		}
	}
	
	public virtual void IntroSequence()
	{
		StartCoroutine(__IntroSequence());
	}
	
	public virtual IEnumerator __IntroSequence()
	{
		// Cell size in pixels, for example 1024 / 4 columns = 256.
		float pixelIncrementX = Screen.width / numberOfAssetsToSpawn.x;
		float pixelIncrementY = Screen.height / numberOfAssetsToSpawn.y;
		
		_sequenceFinished = false;
		_sequenceInStill = false;
		_canFinish = false;
		
		// Reshuffling first makes each run start from fresh off-screen points.
		ShuffleAssetsPosition();
		
		ShowAllAssets();
		
		int index = 0;
		
		for (int i=0; i<numberOfAssetsToSpawn.x; i++)
		{
			for (int j=0; j<numberOfAssetsToSpawn.y; j++)
			{
				float angle = Random.Range(-120, 120);
				float distance = Random.Range (1000, 2000);
				// Screen.width is added and then subtracted, so the target x is i*pixelIncrementX
				// plus 30 to 89. For column 2 with 256 px cells, that gives 542 to 601, and y is
				// j*pixelIncrementY plus 0 to 59.
				Vector3 newPos = cameraToRenderOn.ScreenToWorldPoint(new Vector3(Screen.width + i*pixelIncrementX + Random.Range(30, 90), j*pixelIncrementY + Random.Range(0, 60)) - new Vector3(Screen.width, 0, 0));
				
				newPos.z = assets[0].transform.position.z;
				
				HOTween.To(_assetsList[index].transform, introDuration, new TweenParms().NewProp("position", newPos));
				
				angle = Random.Range(0, 360);
				
				Quaternion newRot = Quaternion.Euler(new Vector3(0, 0, angle));
				
				HOTween.To(_assetsList[index].transform, introDuration, new TweenParms().NewProp("localRotation", newRot));
				
				// Tweens start one delayBetweenObjects apart, with a wait after the last as well.
				yield return new WaitForSeconds(delayBetweenObjects);
				
				index++;
			}
		}
   		
		// Waiting the full introDuration after the last tween starts lets it finish before the
		// still phase.
		yield return new WaitForSeconds(introDuration);
		
		StillSequence();
	}
	
	protected virtual void StillSequence()
	{
		StartCoroutine(__StillSequence());
	}
	
	protected virtual IEnumerator __StillSequence()
	{
		_sequenceInStill = true;
		
		yield return new WaitForSeconds(stillDuration);
		
		// Holds the outro back while a level is still loading.
		while (Application.isLoadingLevel)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Both reset points clear _canFinish, so AllowOutro must be set again on every run.
		while (!_canFinish)
		{
			yield return new WaitForEndOfFrame();
		}
		
		OutroSequence();
	}
	
	protected virtual void OutroSequence()
	{
		StartCoroutine(__OutroSequence());
	}
	
	protected virtual IEnumerator __OutroSequence()
	{
		_sequenceInStill = false;
		
		for (int i=0; i<_assetsList.Count; i++)
		{
			Vector3 screenPos = cameraToRenderOn.WorldToScreenPoint(_assetsList[i].transform.position);
			
			// The offset is scaled by 1.2. This lifts each copy 1.2 screen heights above where it
			// is and drifts it sideways by up to about 240 px either way.
			Vector3 newPos = cameraToRenderOn.ScreenToWorldPoint(screenPos + new Vector3(Random.Range(-200, 200), Screen.height, 0) * 1.2f);
			
			newPos.z = assets[0].transform.position.z;
			
			HOTween.To(_assetsList[i].transform, outroDuration, new TweenParms().NewProp("position", newPos));
			
			yield return new WaitForSeconds(delayBetweenObjects);
		}
		
		yield return new WaitForSeconds(outroDuration);
		
		// The flag is raised before the copies are hidden.
		_sequenceFinished = true;

		HideAllAssets();
	}

	public virtual void ShowAllAssets()
	{
		for (int i=0; i<_assetsList.Count; i++)
		{
			_assetsList[i].SetActive(true);
		}
	}
	
	public virtual void HideAllAssets()
	{
		for (int i=0; i<_assetsList.Count; i++)
		{
			_assetsList[i].SetActive(false);
		}
	}
}
