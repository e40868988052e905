/*
 * Keeps a pool of particle-effect instances for each effect type and plays them on request.
 * Initialize clones each prefab INSTANCES_PER_EFFECT times under particlePoolParent and leaves the
 * clones inactive. SpawnParticleEffect returns the first inactive instance of the requested type,
 * or clones a new one when all are busy. The StartParticleEffect and StartLoopingParticleEffect
 * paths place and initialize an instance, then run __HandleParticlePlayback, which plays it and
 * deactivates it back into the pool once it stops. _currentPlaybacks holds a token for each
 * instance's latest playback, so an older coroutine on a reused instance exits without touching
 * it; until Initialize runs, SpawnParticleEffect returns null for every type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ParticleManager : MonoBehaviour {
    /// <summary>
    /// Pooled instances are parented here; playback reparents finished instances back under it.
    /// </summary>
    public GameObject particlePoolParent;
    public GameObject starPowerPrefab;
    public GameObject levelUpDiamondPrefab;
    public GameObject energyConsumePrefab;
    public GameObject gemConsumePrefab;
    public GameObject buttonGlitterPrefab;
    public GameObject starExplosionSmallPrefab;
    public GameObject starExplosionMediumPrefab;
    public GameObject starExplosionLargePrefab;
    public GameObject dragonDeathSmokePrefab;
    public GameObject dizzySparklesPrefab;
    public GameObject boostShieldEffectPrefab;
    public GameObject boostRageEffectPrefab;

    //Lists
    private List<BaseParticleEffect> _starPowerEffectList;
    /// <summary>
    /// Each list holds the pooled instances of one prefab; it grows by one whenever every instance
    /// is busy and is never trimmed.
    /// </summary>
    private List<BaseParticleEffect> _levelUpDiamondEffectList;
    private List<BaseParticleEffect> _energyConsumeList;
    private List<BaseParticleEffect> _gemConsumeList;
    private List<BaseParticleEffect> _buttonGlitterList;
    private List<BaseParticleEffect> _starExplosionSmallList;
    private List<BaseParticleEffect> _starExplosionMediumList;
    private List<BaseParticleEffect> _starExplosionLargeList;
    private List<BaseParticleEffect> _dragonDeathSmokeList;
    private List<BaseParticleEffect> _dizzySparklesList;
    private List<BaseParticleEffect> _boostShieldList;
    private List<BaseParticleEffect> _boostRageList;

    // Instance
    public static int INSTANCES_PER_EFFECT = 3; //How many instances of a looping particle effect to have pooled
    /// <summary>
    /// Set by Awake, or found lazily by the Instance getter.
    /// </summary>
    private static ParticleManager _instance;
    // The latest playback of each effect; an older playback of a reused instance leaves it alone.
    private Dictionary<BaseParticleEffect, object> _currentPlaybacks = new Dictionary<BaseParticleEffect, object>();
    public static ParticleManager Instance
    {
        get
        {
            // When no ParticleManager exists, the getter logs, returns null and repeats the scene
            // search on every later access.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ParticleManager)) as ParticleManager;
                if (_instance == null)
                {
                    Debug.Log("Could not locate a ParticleManager object. You must have exactly one ParticleManager in the scene.");
                }
            }
            return _instance;
        }
    }

    // Initialization
    void Awake()
    {
        // Whichever ParticleManager wakes last becomes the instance; DontDestroyOnLoad keeps it
        // across scene loads.
        _instance = this;
        DontDestroyOnLoad(this);
    }

    public void Initialize()
    {
        // Capacity is INSTANCES_PER_EFFECT + 5, which is 8 by default, leaving room for five extra
        // clones before a list reallocates.
        _starPowerEffectList = new List<BaseParticleEffect>(INSTANCES_PER_EFFECT + 5);
        _levelUpDiamondEffectList = new List<BaseParticleEffect>(INSTANCES_PER_EFFECT + 5);
        _energyConsumeList = new List<BaseParticleEffect>(INSTANCES_PER_EFFECT + 5);
        _gemConsumeList = new List<BaseParticleEffect>(INSTANCES_PER_EFFECT + 5);
        _buttonGlitterList = new List<BaseParticleEffect>(INSTANCES_PER_EFFECT + 5);
        _starExplosionSmallList = new List<BaseParticleEffect>(INSTANCES_PER_EFFECT + 5);
        _starExplosionMediumList = new List<BaseParticleEffect>(INSTANCES_PER_EFFECT + 5);
        _starExplosionLargeList = new List<BaseParticleEffect>(INSTANCES_PER_EFFECT + 5);
        _dragonDeathSmokeList = new List<BaseParticleEffect>(INSTANCES_PER_EFFECT + 5);
        _dizzySparklesList = new List<BaseParticleEffect>(INSTANCES_PER_EFFECT + 5);
        _boostShieldList = new List<BaseParticleEffect>(INSTANCES_PER_EFFECT + 5);
        _boostRageList = new List<BaseParticleEffect>(INSTANCES_PER_EFFECT + 5);

        InitParticleList(starPowerPrefab, _starPowerEffectList);
        InitParticleList(levelUpDiamondPrefab, _levelUpDiamondEffectList);
        InitParticleList(energyConsumePrefab, _energyConsumeList);
        InitParticleList(gemConsumePrefab, _gemConsumeList);
        InitParticleList(buttonGlitterPrefab, _buttonGlitterList);
        InitParticleList(starExplosionSmallPrefab, _starExplosionSmallList);
        InitParticleList(starExplosionMediumPrefab, _starExplosionMediumList);
        InitParticleList(starExplosionLargePrefab, _starExplosionLargeList);
        InitParticleList(dragonDeathSmokePrefab, _dragonDeathSmokeList);
        InitParticleList(dizzySparklesPrefab, _dizzySparklesList);
        InitParticleList(boostShieldEffectPrefab, _boostShieldList);
        InitParticleList(boostRageEffectPrefab, _boostRageList);
    }

    /// <summary>
    /// Adds INSTANCES_PER_EFFECT clones of the prefab to the list, for example 3. Each clone is
    /// reset to the pool parent's local origin and then deactivated, so SpawnParticleEffect, which
    /// tests activeInHierarchy, sees it as free.
    /// </summary>
    public void InitParticleList(GameObject pParticlePrefab, List<BaseParticleEffect> pParticleList)
    {
        for (int i = 0; i < INSTANCES_PER_EFFECT; i++)
        {
            GameObject obj = Instantiate(pParticlePrefab) as GameObject;
            obj.transform.parent = particlePoolParent.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;

            DontDestroyOnLoad(obj);
            BaseParticleEffect effectCompRef = obj.GetComponent<BaseParticleEffect>();
            effectCompRef.Deactivate();
            pParticleList.Add(effectCompRef);
        }
    }

    /// <summary>
    /// Maps the type to its list; a type without a case here leaves the list null and returns null.
    /// The returned instance is not activated or played here, because callers do that through
    /// Initialize and Play.
    /// </summary>
    public BaseParticleEffect SpawnParticleEffect(ParticleEffectType pParticleEffectType)
    {
        List<BaseParticleEffect> particleListRef = null;
        switch (pParticleEffectType)
        {
            case ParticleEffectType.LevelUpDiamonds:
                particleListRef = _levelUpDiamondEffectList;
                break;
            case ParticleEffectType.StarPowerShower:
                particleListRef = _starPowerEffectList;
                break;
            case ParticleEffectType.EnergyConsume:
                particleListRef = _energyConsumeList;
                break;
            case ParticleEffectType.GemConsume:
                particleListRef = _gemConsumeList;
                break;
            case ParticleEffectType.ButtonGlitter:
                particleListRef = _buttonGlitterList;
                break;
            case ParticleEffectType.StarExplosion_Small:
                particleListRef = _starExplosionSmallList;
                break;
            case ParticleEffectType.StarExplosion_Medium:
                particleListRef = _starExplosionMediumList;
                break;
            case ParticleEffectType.StarExplosion_Large:
                particleListRef = _starExplosionLargeList;
                break;
            case ParticleEffectType.DragonDeathSmoke:
                particleListRef = _dragonDeathSmokeList;
                break;
            case ParticleEffectType.DizzySparkles:
                particleListRef = _dizzySparklesList;
                break;
            case ParticleEffectType.Boost_ShieldEffect:
                particleListRef = _boostShieldList;
                break;
            case ParticleEffectType.Boost_RageEffect:
                particleListRef = _boostRageList;
                break;
        }

        if (particleListRef != null)
        {
            //Get pooled instance
            BaseParticleEffect retEffect = null;
            int pooledIdx = -1;
            // Linear scan in which the first inactive entry wins: with 3 instances where 0 and 1
            // are active, index 2 is returned.
            for (int i = 0; i < particleListRef.Count; i++)
            {
                if (!particleListRef[i].gameObject.activeInHierarchy)
                {
                    pooledIdx = i;
                    break;
                }
            }
            if (pooledIdx == -1)
            {
                // All instances are busy, so the first entry is cloned in its current, possibly
                // playing, state; Stop and Deactivate return the clone to a fresh, idle state
                // before it joins the list for good.
                GameObject obj = Instantiate(particleListRef[0].gameObject, Vector3.zero, Quaternion.identity) as GameObject;
                obj.transform.parent = particlePoolParent.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                retEffect = obj.GetComponent<BaseParticleEffect>();
                retEffect.Stop();
                retEffect.Deactivate();
                DontDestroyOnLoad(obj);
                particleListRef.Add(retEffect);
            }
            else if (pooledIdx > -1)
            {
                retEffect = particleListRef[pooledIdx];
            }
            return retEffect;
        }
        return null;
    }

    // One Shot Particle Effect usage
    public void StartParticleEffect(ParticleEffectType pEffectType, Transform pTransform)
    {
        // A layer of -1 keeps the prefab's own layer.
        StartParticleEffect(pEffectType, pTransform, -1);
    }
    public void StartParticleEffect(ParticleEffectType pEffectType, Transform pTransform, int pLayer)
    {
        StartParticleEffect(pEffectType, pTransform, pLayer, 0);
    }

    public void StartParticleEffect(ParticleEffectType pEffectType, Transform pTransform, int pLayer, float pStartDelay)
    {
        // The position is read once, when the call is made; a one-shot effect does not follow the
        // transform afterwards.
        StartParticleEffect(pEffectType, pTransform.position, pLayer, pStartDelay);
    }

    public void StartParticleEffect(ParticleEffectType pEffectType, Vector3 pPosition, int pLayer, float pStartDelay)
    {
        StartCoroutine(__StartParticleEffect(pEffectType, pPosition, pLayer, pStartDelay));
    }

    private IEnumerator __StartParticleEffect(ParticleEffectType pEffectType, Vector3 pPosition, int pLayer, float pStartDelay)
    {
        // The instance is taken from the pool only after the delay, so the pool state at that
        // moment decides which instance is used or whether a clone is made.
        yield return new WaitForSeconds(pStartDelay);

        BaseParticleEffect retEffect = SpawnParticleEffect(pEffectType);
        retEffect.transform.position = pPosition;

        if (pLayer > -1)
        {
            // The layer change sticks to the pooled instance after it returns to the pool, because
            // nothing resets it.
            GameManager.SetLayerRecursively(retEffect.gameObject, pLayer);
        }

        BaseParticleEffect particleEffect = retEffect.GetComponent<BaseParticleEffect>();

        particleEffect.Initialize();

        // Not yielded: the one-shot path finishes now while the playback coroutine reclaims the
        // instance later.
        StartCoroutine(__HandleParticlePlayback(particleEffect, null, false));

        yield return new WaitForEndOfFrame();
    }

    public void LoadParticleFromResources(String pParticleName, Vector3 pPosition, int pLayer, float pStartDelay)
    {
        StartCoroutine(__LoadParticleFromResources(pParticleName, pPosition, pLayer, pStartDelay));
    }

    private IEnumerator __LoadParticleFromResources(String pParticleName, Vector3 pPosition, int pLayer, float pStartDelay)
    {
        yield return new WaitForSeconds(pStartDelay);

        // The path is relative to a Resources folder. This path bypasses the pool, so every call
        // instantiates a fresh object and destroys it after playback.
        UnityEngine.Object particleObj = Resources.Load("Particles/" + pParticleName);
        GameObject newParticleObj = Instantiate(particleObj) as GameObject;
        newParticleObj.transform.position = pPosition;

        if (pLayer > -1)
        {
            newParticleObj.layer = pLayer;
            GameManager.SetLayerRecursively(newParticleObj, pLayer);
        }

        BaseParticleEffect particleEffect = newParticleObj.GetComponent<BaseParticleEffect>();

        particleEffect.Initialize();

        // Yielding waits for playback to end, so Destroy runs only after the effect has stopped
        // and been deactivated.
        yield return StartCoroutine(__HandleParticlePlayback(particleEffect, null, false));

        Destroy(particleEffect.gameObject);
        // Removes the playback token so the dictionary keeps no entry for a destroyed effect.
        _currentPlaybacks.Remove(particleEffect);
        yield return new WaitForEndOfFrame();
    }

    //Looping Paritcle - returns a particle instance ref out to the calling function so it can handle controlling the particle in it's own way
    public BaseParticleEffect StartLoopingParticleEffect(ParticleEffectType pEffectType, Transform pTransform)
    {
        return StartLoopingParticleEffect(pEffectType, pTransform, false, -1);
    }
    /// <summary>
    /// Returns the instance so the caller can stop it; the playback coroutine then reclaims it.
    /// pTransform must be non-null because its position is read here. With pAttachAsChild the
    /// effect is not parented; the coroutine copies the target's position onto it every frame.
    /// </summary>
    public BaseParticleEffect StartLoopingParticleEffect(ParticleEffectType pEffectType, Transform pTransform, bool pAttachAsChild, int pLayer)
    {
        BaseParticleEffect particleEffect = SpawnParticleEffect(pEffectType);
        particleEffect.transform.position = pTransform.position;

        if (pLayer > -1)
        {
            GameManager.SetLayerRecursively(particleEffect.gameObject, pLayer);
        }

        particleEffect.Initialize();

        StartCoroutine(__HandleParticlePlayback(particleEffect, pTransform, pAttachAsChild));

        return particleEffect;
    }

    /// <summary>
    /// Shared playback loop for pooled and resource-loaded effects. It runs until the effect stops
    /// playing, then stops it, deactivates it and reparents it under the pool parent so it can be
    /// handed out again. A playback whose instance was stopped and handed out again just ends.
    /// </summary>
    public IEnumerator __HandleParticlePlayback(BaseParticleEffect pEffect, Transform pTrans, bool pAttachedAsChild)
    {
        // A new object serves as this playback's identity token. Storing it replaces any earlier
        // token for the same instance. For example, StopAllButtonGlitter deactivates instance A
        // while playback 1 waits for the end of the frame, and a spawn hands A out to playback 2.
        // Playback 1 then sees token 2, leaves its loop, and stops without deactivating A.
        object playback = new object();
        _currentPlaybacks[pEffect] = playback;
        pEffect.Play();

        // The loop ends when the effect stops on its own, when a caller stops it, or when a newer
        // playback takes over the instance.
        while (pEffect.IsPlaying && _currentPlaybacks[pEffect] == playback)
        {
            if (pAttachedAsChild)
            {
                // A destroyed target compares equal to null in Unity, so losing the target stops
                // the effect and the loop ends at its next check.
                if (pTrans != null)
                {
                    pEffect.transform.position = pTrans.position;
                }
                else
                {
                    pEffect.Stop();
                }
            }
            // The loop re-checks once per frame, after rendering.
            yield return new WaitForEndOfFrame();
        }
        // An instance stopped and handed out again belongs to its newer playback.
        if (_currentPlaybacks[pEffect] != playback)
        {
            yield break;
        }
        // Restores the pool parent in case a caller re-parented the instance while it was in use.
        pEffect.Stop();
        pEffect.Deactivate();
        pEffect.transform.parent = particlePoolParent.transform;
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Stops and deactivates every button-glitter instance, including clones added on demand, and
    /// does nothing before Initialize has created the list.
    /// </summary>
    public void StopAllButtonGlitter()
    {
        if (_buttonGlitterList != null)
        {
            for (int i = 0; i < _buttonGlitterList.Count; i++)
            {
                if (_buttonGlitterList[i] != null)
                {
                    _buttonGlitterList[i].Stop();
                    _buttonGlitterList[i].Deactivate();
                }
            }
        }
    }

}
