/*
 * A timed pickup carrying a drop type and amount. Initialize places it and resets its lifetime;
 * Activate shows it and starts a countdown coroutine that deactivates it when the time runs out.
 * PickUp spawns a collect particle and deactivates it early.
 */
using UnityEngine;
using System.Collections;

public class ItemDrop : MonoBehaviour 
{
	public static float LIFE_TIME = 10f;
	
	public ItemDropType dropType;
	public int itemAmount;
	public bool isInited;
	float _tmrExpire;
	bool _isActive;
	
	public bool IsActive
	{
		get { return _isActive;}	
	}
	
	public void Initialize(ItemDropType pDropType , int pDropAmount ,  Vector3 pWorldPosition)
	{
		dropType = pDropType;
		itemAmount = pDropAmount;
		transform.position = pWorldPosition;
		isInited = true;
		// The timer is reset only here, so a reused drop needs Initialize before each Activate or
		// it expires at once.
		_tmrExpire = LIFE_TIME;
	}
	
	public void Activate()
	{
		_isActive = true;
		gameObject.SetActive(true);
		StartCoroutine("__LifeCounter");
	}
	
	public void Deactivate()
	{
		_isActive = false;
		rigidbody.velocity = Vector3.zero;
		gameObject.SetActive(false);
		StopCoroutine("__LifeCounter");
	}
	
	public void PickUp()
	{
		ParticleManager.Instance.LoadParticleFromResources("Gold_Collect" , transform.position , LayerMask.NameToLayer("ItemDrop") , 0f);
		Deactivate();		
	}
	
	IEnumerator __LifeCounter()
	{
		// Deactivate on expire
		while (_tmrExpire > 0f)
		{
			_tmrExpire -= Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		Deactivate();
	}
}
