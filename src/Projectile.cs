/*
 * Pooled projectile that delivers direct and area damage. Initialize copies weapon stats, caches
 * particle baselines and leaves the object inactive; Activate re-enables it with a damage
 * multiplier and schedules a timed Deactivate. OnCollisionEnter picks an outcome from the layer
 * pair and calls Explode. Explode freezes physics, snaps to the ground, plays the impact and
 * starts the area-damage coroutine, which finally calls Deactivate. _hasCollided blocks repeat
 * hits, and _curDamagePercent scales both direct damage and area timing.
 */
using UnityEngine;
using System.Collections;

public class Projectile : MonoBehaviour {

	public Rigidbody myRigidbody;
	public GameObject myProjectileObj;
	public ParticleSystem projectileEffect;
	public ParticleSystem impactEffect;
	public ParticleSystem areaEffectInner;
	public ParticleSystem areaEffectOutter;
	
	public AudioClip impactSFX;
	
	public MeshRenderer meshRenderer;
	
	/// <summary>
	/// Deactivate reattaches the transform here, so an inactive projectile returns under the parent
	/// given to Initialize.
	/// </summary>
	Transform _myParent;
	
	int _layerToIgnore;

    public bool _explodeOnGroundImpact;

    ElementType _elementType;
	float _damage;
	float _damageTimeLength;
	float _damageTriggerInterval;

    float _aoeDamage;
	float _aoeRadius;
	float _aoeTimeLength;
	float _aoeTriggerInterval;
	
	/// <summary>
	/// Set by each Activate; it multiplies direct damage and the area duration and interval, so
	/// damage 20 at 0.5 hits for 10.
	/// </summary>
	float _curDamagePercent;

	float _range;
	float _speed;
	
	/// <summary>
	/// Cached in Initialize so area scaling starts from the original values instead of compounding:
	/// 50 base particles at radius 2 gives 100 on every explosion.
	/// </summary>
	float baseAOEInnerMaxParticles;
	float baseAOEInnerEmissionRate;
	float baseAOEOutterMaxParticles;
	float baseAOEOutterEmissionRate;
	
	bool _isActive;
	/// <summary>
	/// Set by Explode and cleared by Activate; once set, later collisions are ignored until the
	/// next launch.
	/// </summary>
	bool _hasCollided;
	/// <summary>
	/// Reset to false by Initialize; when true, Deactivate destroys the object rather than only
	/// disabling it.
	/// </summary>
	bool _destroyMeOnImpact;
	
	Quaternion _originRot;
	
	#region Properties

	public float Damage {
		get {
			return _damage;
		}
		set {
			_damage = value;
		}
	}

    public bool ExplodeOnGroundImpact {
        get {
            return _explodeOnGroundImpact;
        }
        set {
            _explodeOnGroundImpact = value;
        }
    }

    public bool DestroyOnImpact {
        get {
            return _destroyMeOnImpact;
        }
        set {
            _destroyMeOnImpact = value;
        }
    }

    public Transform MyParent {
        get {
            return _myParent;
        }
    }
	
	#endregion

	void OnCollisionEnter(Collision pCollision) {
		if (_hasCollided) {
			return;
		}
		if (gameObject.layer == LayerMask.NameToLayer("PlayerProjectile") && pCollision.gameObject.layer == LayerMask.NameToLayer("Enemy")) {
			
			EnemyController enemy = pCollision.gameObject.GetComponent<EnemyController>();
			if (!enemy.IsDead) {
				enemy.ApplyDamage(_damage * _curDamagePercent, _elementType);
				Explode(enemy.transform.position);
			}
		}
		else if (gameObject.layer == LayerMask.NameToLayer("EnemyProjectile") && pCollision.gameObject.layer == LayerMask.NameToLayer("Player")) {
			PlayerController player = pCollision.gameObject.GetComponent<PlayerController>();
			
			if (player != null && !player.IsDead) {
				player.ApplyDamage(_damage * _curDamagePercent, _elementType);
				Explode(player.transform.position);
			}
		}
		else if ((gameObject.layer == LayerMask.NameToLayer("EnemyProjectile") && pCollision.gameObject.layer == LayerMask.NameToLayer("PlayerProjectile")) 
			|| (gameObject.layer == LayerMask.NameToLayer("PlayerProjectile") && pCollision.gameObject.layer == LayerMask.NameToLayer("EnemyProjectile"))) {
			
			// In a projectile clash each side explodes at the other's position; Explode sets the
			// other's _hasCollided, so its own collision callback returns early if it runs
			// afterward.
			Projectile otherProjectile = pCollision.gameObject.GetComponent<Projectile>();
			otherProjectile.Explode(transform.position);
			Explode(otherProjectile.transform.position);
		}
		else if (pCollision.gameObject.layer == LayerMask.NameToLayer("Walkable") && _explodeOnGroundImpact) {
			Explode(transform.position);
		}
		else if (pCollision.gameObject.layer == LayerMask.NameToLayer("WorldBounds") || pCollision.gameObject.layer == LayerMask.NameToLayer("Walkable")) {
			// Cancelling first replaces the lifetime scheduled by Activate, so the projectile
			// disappears one second after touching bounds or ground.
			CancelInvoke("Deactivate");
			Invoke("Deactivate", 1.0f);
		}
	}
	
	/// <summary>
	/// Call before Activate: the overload fetches myRigidbody, and it ends by deactivating the
	/// object.
	/// </summary>
	public void Initialize(Transform pParentObject, WeaponData pWeaponData, int pLayerToIgnore) {
		_myParent = pParentObject;
		transform.parent = pParentObject;

        _elementType = pWeaponData.elementType;
		_damage = pWeaponData.damage;
		_damageTimeLength = pWeaponData.damageTimeLength;
		_damageTriggerInterval = pWeaponData.damageTriggerInterval;

        _aoeDamage = pWeaponData.aoeDamage;
		_aoeRadius = pWeaponData.aoeRadius;
		_aoeTimeLength = pWeaponData.aoeTimeLength;
		_aoeTriggerInterval = pWeaponData.aoeTriggerInterval;
		_range = pWeaponData.maxWeaponRange;
		
		Initialize(pLayerToIgnore);
	}
		
	public void Initialize(int pLayerToIgnore) {
		myRigidbody = gameObject.GetComponent<Rigidbody>();
		_isActive = true;
		_layerToIgnore = pLayerToIgnore;
		_destroyMeOnImpact = false;
        _explodeOnGroundImpact = false;
		// Restored by Deactivate, which undoes the identity rotation that Explode applies.
		_originRot = transform.localRotation;
		
		if (projectileEffect) {
			projectileEffect.Stop();
			projectileEffect.Clear();
		}
		if (impactEffect != null) {
			impactEffect.Stop();
			impactEffect.Clear();
		}
		if (areaEffectInner) {
			baseAOEInnerMaxParticles = areaEffectInner.maxParticles;
			baseAOEInnerEmissionRate = areaEffectInner.emissionRate;
		}
		if (areaEffectOutter) {
			baseAOEOutterMaxParticles = areaEffectOutter.maxParticles;
			baseAOEOutterEmissionRate = areaEffectOutter.emissionRate;
		}
		Deactivate();
	}
	
	public void Explode(Vector3 pColliderPosition) {
		// The pending timed Deactivate is cancelled because the area coroutine ends with its own
		// Deactivate.
		CancelInvoke("Deactivate");
		_hasCollided = true;
		if (!myRigidbody.isKinematic) {
			myRigidbody.velocity = Vector3.zero;
			myRigidbody.angularVelocity = Vector3.zero;
			myRigidbody.isKinematic = true;
		}
		if (impactSFX != null) {
			AudioManager.Instance.PlaySFXClip(impactSFX, AudioPriority.Player, 0f, false);
		}
		
		transform.rotation = Quaternion.identity;
		RaycastHit _hit = new RaycastHit();
		// Drops the impact point straight down onto the first Walkable surface below the hit
		// object; with no ground below, the projectile stays where it is.
		if (Physics.Raycast(pColliderPosition, Vector3.down, out _hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Walkable"))) {
			transform.position = _hit.point;
		}
				
		myProjectileObj.SetActive(false);
		if (impactEffect) {
			impactEffect.Clear();
			impactEffect.Play();
		}
		// Area timing scales with the shot: a length of 3 s and an interval of 0.5 s at 0.5 become
		// 1.5 s and 0.25 s.
		TriggerAOEEffect(_aoeTimeLength * _curDamagePercent, _aoeTriggerInterval * _curDamagePercent);
	}
	
	/// <summary>
	/// Velocity is zeroed here, so any launch force must come after this call; the lifetime is 5 s
	/// for gravity-driven shots and 1.2 s otherwise.
	/// </summary>
	public void Activate(float pDamagePercent) {
		_curDamagePercent = pDamagePercent;
		gameObject.SetActive(true);
		myProjectileObj.SetActive(true);
		
		_isActive = true;
		_hasCollided = false;
		myRigidbody.isKinematic = false;
		myRigidbody.velocity = Vector3.zero;
		myRigidbody.angularVelocity = Vector3.zero;
		
		if (projectileEffect) {
			projectileEffect.Play();
		}
		
		if (impactEffect != null) {
			impactEffect.Stop();
			impactEffect.Clear();
		}
		Invoke("Deactivate", rigidbody.useGravity ? 5.0f : 1.2f);
	}
	
	public void Deactivate() {
		transform.parent = _myParent;
		_isActive = false;
		
		if (projectileEffect) {
			projectileEffect.Stop();
			projectileEffect.Clear();
		}
		if (impactEffect != null) {
			impactEffect.Stop();
			impactEffect.Clear();
		}
		
		transform.localRotation = _originRot;
		gameObject.SetActive(false);
		if (_destroyMeOnImpact) {
			Destroy(gameObject);
		}
	}
	
	public void SetMaterial(Material pMaterial) {
		if (meshRenderer != null) {
			meshRenderer.materials = new Material[]{pMaterial};			
		}
	}
	
	public void TriggerAOEEffect(float pTimeLength, float pInterval) {
		StartCoroutine(__TriggerAOEEffect(pTimeLength, pInterval));
	}
	
	/// <summary>
	/// With a positive radius, scales the effects by radius, waits 0.25 s, then damages each
	/// BaseCharacter in the sphere whose layer differs from _layerToIgnore. The interval timer
	/// starts at 0, so the first tick is immediate, and the do-while runs at least once even for
	/// zero length.
	/// </summary>
	IEnumerator __TriggerAOEEffect(float pTimeLength, float pInterval) {
		_isActive = true;

		if (_aoeRadius > 0) {
			if (areaEffectInner) {
				areaEffectInner.gameObject.transform.localScale = Vector3.one * _aoeRadius;
				areaEffectInner.maxParticles = (int)(baseAOEInnerMaxParticles * _aoeRadius);
				areaEffectInner.emissionRate = baseAOEInnerEmissionRate * _aoeRadius;
				areaEffectInner.Clear();
				areaEffectInner.Play();
			}
			if (areaEffectOutter) {
				areaEffectOutter.gameObject.transform.localScale = Vector3.one * _aoeRadius;
				areaEffectOutter.maxParticles = (int)(baseAOEOutterMaxParticles * _aoeRadius);
				areaEffectOutter.emissionRate = baseAOEOutterEmissionRate * _aoeRadius;
				areaEffectOutter.Clear();
				areaEffectOutter.Play();
			}
			
			yield return new WaitForSeconds(0.25f);
			
			Collider[] colliders = Physics.OverlapSphere(transform.position, _aoeRadius);
			
			float deltaTime = 0f;
			float tmrIntervalTime = 0f;
			float tmrRemainingTime = pTimeLength;
			
			do {
				deltaTime = Time.deltaTime;
				tmrIntervalTime -= deltaTime;
				tmrRemainingTime -= deltaTime;
				
				if (tmrIntervalTime <= 0) {
					colliders = Physics.OverlapSphere(transform.position, _aoeRadius);
					for (int i = 0; i < colliders.Length; i++) {
						if (colliders[i] != null && colliders[i].gameObject.layer != _layerToIgnore) {
							BaseCharacter character = colliders[i].gameObject.GetComponent<BaseCharacter>();
							
							if (character != null) {
								character.ApplyDamage(_aoeDamage, _elementType);
							}
						}
					}
					// Adding the interval instead of resetting carries over frame overshoot: a 1 s
					// length with a 0.25 s interval gives about four ticks, each dealing the
					// unscaled _aoeDamage.
					tmrIntervalTime += pInterval;
				}
				
				yield return new WaitForEndOfFrame();
			}
			while (tmrRemainingTime > 0);
						    			
			if (areaEffectOutter) {
				areaEffectOutter.Stop();
				areaEffectOutter.Clear();
			}
			if (areaEffectInner) {
				areaEffectInner.Stop();
				areaEffectInner.Clear();
			}
		}
		// Waits for the impact particles to finish before deactivating; a zero radius skips
		// straight here.
		while (impactEffect && impactEffect.IsAlive() == true) {
			yield return new WaitForEndOfFrame();
		}
        
        _isActive = false;
		Deactivate();
	}
}
