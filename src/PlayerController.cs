/*
 * Runs one player-side character through a round. It sets up animations and stats from character
 * data, charges and fires its weapon while the player holds it, and otherwise starts a random
 * wander after three seconds without handling. It also takes element-reduced damage, which brings
 * a stun and cooldown or death. Initialize or InitForMenu must run first: until _isInited is set,
 * Update and SetSelected do nothing. Activate starts the wander timer and Deactivate stops it. The
 * private flags, chiefly _isStunned, _isPaused, _isAIOverriding, _isBeingMoved, _isChargingWeapon
 * and _isShooting, are shared by Update and the coroutines and decide which path runs each frame.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerController : BaseCharacter
{
    /// <summary>
    /// Must hold clips named Idle, Run, Walk, HitCooldown, Death1, Hit, ReadyShot, Shoot and Win,
    /// because _Init and the play methods index them by name; MenuIdle is optional.
    /// </summary>
    public Animation myAnimation;
    public GameObject playerHandle;
    public GameObject activeSelector;
    /// <summary>
    /// Its sprite name switches between Handle_Active and Handle_Inactive as weapon charging starts
    /// and ends.
    /// </summary>
    public UISprite handleSprite;
    /// <summary>
    /// Its fill amount is health divided by maxHealth; its parent object is shown by Activate and
    /// hidden by Deactivate.
    /// </summary>
    public UISprite healthSprite;
    public UISprite powerSprite;

    // 3D things
    public Renderer[] headMapRenderers;
    public Renderer[] bodyMapRenderers;
    public Renderer[] armsMapRenderers;
    public Renderer[] bootMapRenderers;
    public Renderer[] weaponMapRenderers;

    [HideInInspector]
    public Material torsoMaterial;
    [HideInInspector]
    public Material bootsMaterial;
    [HideInInspector]
    public Material armsMaterial;
    [HideInInspector]
    public Material weaponsMaterial;

    private bool _isSelected;
    private bool _isBeingMoved;
    /// <summary>
    /// While true and the character is not paused or stunned, Update calls ChargeUp on the weapon
    /// every frame.
    /// </summary>
    private bool _isChargingWeapon;
    private bool _isInited;
    /// <summary>
    /// Set together with _isPaused while a hit plays out; it blocks Update and CanShoot and makes
    /// charge changes wait.
    /// </summary>
    private bool _isStunned;
    private bool _isActive;
    /// <summary>
    /// Becomes true when the three-second timer ends and is cleared only when the player starts
    /// moving the character.
    /// </summary>
    private bool _isAIOverriding;
    private bool _canDrag;
    /// <summary>
    /// True for the length of the Shoot clip; while set, the idle and ReadyShot cross-fades are
    /// skipped so they do not cut the shot short.
    /// </summary>
    private bool _isShooting;

    private Vector3 _dragOffset = Vector3.zero;
    private BaseParticleEffect _dizzyParticles;
    private Vector3 _healthSpriteDefScale;

    /// <summary>
    /// RunAI picks a new move only while this is IDLE, which holds between tweens.
    /// </summary>
    private BEHAVIOUR_STATES _currentState = BEHAVIOUR_STATES.IDLE;
    private BEHAVIOUR_STATES _prevState = BEHAVIOUR_STATES.IDLE;
    public enum BEHAVIOUR_STATES
    {
        SHOOTING,
        HIDING,
        MOVING_VERT,
        MOVING_HOR,
        SPAWNING,
        IDLE,
        HIT
    }

    #region Properties

    public bool IsDead
    {
        // Health of exactly zero counts as dead, as does anything below.
        get { return health <= 0 ? true : false; }
    }

    public bool IsStunned
    {
        get { return _isStunned; }
    }

    public bool IsChargingWeapon
    {
        get { return _isChargingWeapon; }
    }

    public bool IsBeingMoved
    {
        get { return _isBeingMoved; }
    }

    public bool IsAIControlled
    {
        get { return _isAIOverriding; }
    }

    public bool CanShoot
    {
        get
        {
            return _canShoot && health > 0 && !_isStunned;
        }
    }

    public bool CanDrag
    {
        get { return _canDrag && health > 0 && !IsDead; }
        set
        {
            _canDrag = value;
            // Turning dragging off also releases the character, and that release can fire a shot
            // if the weapon holds charge.
            if (!value)
            {
                SetIsBeingMoved(false);
            }
        }
    }

    #endregion

    /// <summary>
    /// Gameplay setup. It stores the round control, which movement, damage labels and shooting
    /// need; InitForMenu does not set it. The Win clip clamps forever here so it holds its last
    /// frame.
    /// </summary>
    public override void Initialize(GameRoundControl pRoundControl, CharacterData pCharacterData)
    {
        _currentWeapon = GetComponent<Weapon>();
        _gameRoundControl = pRoundControl;
        if (_currentWeapon != null)
        {
            CurrentWeapon.Initialize(pCharacterData);
        }

        _Init(pCharacterData);
        myAnimation["Win"].wrapMode = WrapMode.ClampForever;
    }

    public void InitForMenu(CharacterData pCharacterData)
    {
        _currentWeapon = GetComponent<Weapon>();
        if (_currentWeapon != null)
        {
            CurrentWeapon.InitForMenu(pCharacterData);
        }

        _Init(pCharacterData);
        myAnimation["Win"].wrapMode = WrapMode.Once;
    }

    /// <summary>
    /// Shared setup for both entry points. On layers, a higher layer overrides a lower one: Win on
    /// layer 2 covers all others, and the layer 1 clips cover Idle, Walk and HitCooldown on layer
    /// 0. ReadyShot plays at double speed.
    /// </summary>
    private void _Init(CharacterData pCharacterData)
    {
        _isShooting = false;
        _canShoot = true;
        _isPaused = false;
        _isSelected = false;
        _canDrag = true;

        myData = new CharacterData();
        myData.Copy(pCharacterData);

        myAnimation["Idle"].wrapMode = WrapMode.Loop;
        myAnimation["Death1"].wrapMode = WrapMode.ClampForever;
        myAnimation["Hit"].wrapMode = WrapMode.Once;
        myAnimation["HitCooldown"].wrapMode = WrapMode.Loop;
        myAnimation["ReadyShot"].wrapMode = WrapMode.ClampForever;
        myAnimation["Shoot"].wrapMode = WrapMode.Once;
        myAnimation["Run"].wrapMode = WrapMode.Loop;

        myAnimation["Idle"].layer = 0;
        myAnimation["Run"].layer = 1;
        myAnimation["Walk"].layer = 0;
        myAnimation["HitCooldown"].layer = 0;
        myAnimation["Death1"].layer = 1;
        myAnimation["Hit"].layer = 1;
        myAnimation["ReadyShot"].layer = 1;
        myAnimation["Shoot"].layer = 1;
        myAnimation["Win"].layer = 2;
        myAnimation["ReadyShot"].speed = 2f;

        // GetClip returns null when the clip is absent, so only models that carry MenuIdle get it
        // configured.
        if (myAnimation.GetClip("MenuIdle"))
        {
            myAnimation["MenuIdle"].wrapMode = WrapMode.Loop;
            myAnimation["MenuIdle"].layer = 0;
        }

        _healthSpriteDefScale = healthSprite.transform.localScale;
        healthSprite.fillAmount = 1;
        powerSprite.fillAmount = 0f;

        _isChargingWeapon = false;

        // The first child of headPoint, if any, is taken as the current head accessory.
        if (headPoint != null && headPoint.childCount > 0)
        {
            Transform currentAccessory = headPoint.GetChild(0);
            if (currentAccessory)
            {
                _curHeadAccessory = currentAccessory.gameObject;
            }
        }

        // Sets health and maxHealth from this data, so the bar starts full.
        SetStats(myData);
        _isInited = true;
    }

    /// <summary>
    /// While the character is being dragged the timer is not started; the release path starts it
    /// instead.
    /// </summary>
    public override void Activate()
    {
        _isActive = true;
        if (!_isBeingMoved)
        {
            StartAIOverrideTimer();
        }

        healthSprite.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Stopping the timer also kills any running move tween and resets the AI state.
    /// </summary>
    public override void Deactivate()
    {
        _isActive = false;
        StopAIOverrideTimer();
        healthSprite.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// maxHealth is taken from the starting health, so the bar shows a fraction of it. For example,
    /// starting health 120 gives maxHealth 120, and after 30 damage the bar fills to 0.75.
    /// </summary>
    public void SetStats(CharacterData pCharacterData)
    {
        health = pCharacterData.health;
        maxHealth = health;
        myData = pCharacterData;
    }

    private void Update()
    {
        if (_isPaused || !_isInited || !_isActive || _isStunned || IsDead)
        {
            return;
        }

        // Wandering needs dragging to be allowed, but weapon charging below does not depend on it.
        if (_isAIOverriding)
        {
            if (_canDrag)
            {
                RunAI();
            }
        }

        if (_isChargingWeapon)
        {
            if (_currentWeapon != null)
            {
                _currentWeapon.ChargeUp();
            }
        }
    }

    /// <summary>
    /// Random.Range(0, 2) gives 0 or 1, so each coin flip is even. A completed tween calls
    /// ResetAIState, which sets _prevState back to IDLE, so after a normal move the next pick
    /// starts from the IDLE case. The other cases are reached when a move ends at once because its
    /// distance is zero: ResetAIState then runs inside the Move call before _prevState is assigned
    /// here. In the MOVING_HOR case, ResetAIState at once undoes the SHOOTING assignments, so that
    /// frame only resets.
    /// </summary>
    private void RunAI()
    {
        if (_currentState == BEHAVIOUR_STATES.IDLE)
        {
            bool shouldChangeDirection = false;
            switch (_prevState)
            {
                case BEHAVIOUR_STATES.IDLE:
                    if (UnityEngine.Random.Range(0, 2) == 1)
                    {
                        MoveVertically();
                        _prevState = BEHAVIOUR_STATES.MOVING_VERT;
                    }
                    else
                    {
                        MoveHorizontally();
                        _prevState = BEHAVIOUR_STATES.MOVING_HOR;
                    }
                    break;
                case BEHAVIOUR_STATES.SHOOTING:
                    shouldChangeDirection = UnityEngine.Random.Range(0, 2) == 1 ? true : false;
                    if (shouldChangeDirection)
                    {
                        MoveVertically();
                    }
                    else
                    {
                        MoveHorizontally();
                    }
                    _prevState = BEHAVIOUR_STATES.MOVING_VERT;
                    break;
                case BEHAVIOUR_STATES.MOVING_VERT:
                    shouldChangeDirection = UnityEngine.Random.Range(0, 2) == 1 ? true : false;
                    if (shouldChangeDirection)
                    {
                        MoveVertically();
                    }
                    else
                    {
                        MoveHorizontally();
                    }
                    _prevState = BEHAVIOUR_STATES.MOVING_HOR;
                    break;
                case BEHAVIOUR_STATES.MOVING_HOR:
                    _prevState = BEHAVIOUR_STATES.SHOOTING;
                    _currentState = BEHAVIOUR_STATES.SHOOTING;
                    ResetAIState();
                    break;
            }
        }
    }

    public void StartAIOverrideTimer()
    {
        // The coroutine is started by name so that StopCoroutine with the same string can stop it.
        StartCoroutine("__AIOverrideTimer");
    }

    public void StopAIOverrideTimer()
    {
        Holoville.HOTween.HOTween.Kill(transform);
        ResetAIState();
        StopCoroutine("__AIOverrideTimer");
    }

    /// <summary>
    /// Counts three seconds of frame time, about 180 frames at 60 fps, then starts the walk
    /// animation and turns on wandering.
    /// </summary>
    private IEnumerator __AIOverrideTimer()
    {
        float countDownTimer = 3f;
        bool isCountingDown = true;
        while (isCountingDown)
        {
            countDownTimer -= Time.deltaTime;

            if (countDownTimer <= 0f)
            {
                isCountingDown = false;
            }
            yield return new WaitForEndOfFrame();
        }

        PlayWalkAnim();
        _isAIOverriding = true;
    }

    public void MoveVertically()
    {
        // The int overload of Random.Range is used on wall positions truncated toward zero, so 4.6
        // becomes 4 and -3.9 becomes -3, and the target is always a whole number.
        float randomPosition = UnityEngine.Random.Range((int)_gameRoundControl.topWall.transform.position.z, (int)_gameRoundControl.bottomWall.transform.position.z);

        myAnimation["Walk"].speed = 1f;
        _MoveVertical(randomPosition);
    }

    public void MoveHorizontally()
    {
        float randomPosition = UnityEngine.Random.Range((int)_gameRoundControl.leftWall.transform.position.x, (int)_gameRoundControl.playerCenterWall.transform.position.x);

        // A target to the left plays Walk at speed -1, so the character steps backwards instead of
        // turning.
        if (this.transform.position.x > randomPosition)
        {
            myAnimation["Walk"].speed = -1f;
        }
        else
        {
            myAnimation["Walk"].speed = 1f;
        }

        _MoveHorizontal(randomPosition);
    }

    /// <summary>
    /// Tween time is heroAIWalkSpeed times distance, so speed stays constant: 0.5 times a 6-unit
    /// move gives 3 seconds. When the tween completes, ResetAIState returns the state to IDLE for
    /// RunAI's next pick, and a zero distance resets at once.
    /// </summary>
    public void _MoveVertical(float z)
    {
        _currentState = BEHAVIOUR_STATES.MOVING_VERT;

        float distToMove = Mathf.Abs(z - gameObject.transform.localPosition.z);
        Vector3 newPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, z);

        if (distToMove > 0)
        {
            if (!myAnimation.IsPlaying("Walk"))
            {
                PlayWalkAnim();
            }

            Holoville.HOTween.HOTween.To(gameObject.transform,
                (_gameRoundControl.heroAIWalkSpeed * distToMove),
                new Holoville.HOTween.TweenParms()
                    .Prop("localPosition", newPosition)
                    .OnComplete(ResetAIState)
                    .Ease(Holoville.HOTween.EaseType.Linear));
        }
        else
        {
            ResetAIState();
        }
    }

    public void _MoveHorizontal(float x)
    {
        _currentState = BEHAVIOUR_STATES.MOVING_HOR;
        float distToMove = Mathf.Abs(x - gameObject.transform.localPosition.x);
        Vector3 newPosition = new Vector3(x, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);

        if (distToMove > 0)
        {
            if (!myAnimation.IsPlaying("Walk"))
            {
                PlayWalkAnim();
            }

            Holoville.HOTween.HOTween.To(gameObject.transform,
                _gameRoundControl.heroAIWalkSpeed * distToMove,
                new Holoville.HOTween.TweenParms()
                    .Prop("localPosition", newPosition)
                    .OnComplete(ResetAIState)
                    .Ease(Holoville.HOTween.EaseType.Linear));
        }
        else
        {
            ResetAIState();
        }
    }

    /// <summary>
    /// Also called to interrupt a move when the character is selected, hit or stopped, since it
    /// kills tweens on the transform.
    /// </summary>
    private void ResetAIState()
    {
        _currentState = BEHAVIOUR_STATES.IDLE;
        _prevState = BEHAVIOUR_STATES.IDLE;
        Holoville.HOTween.HOTween.Kill(gameObject.transform);
    }

    public override void PlayWalkAnim()
    {
        myAnimation.CrossFade("Walk", 0.2f);
    }

    public void PlayRunAnim()
    {
        myAnimation.CrossFade("Run", 0.2f);
    }

    public override void PlayIdleAnim()
    {
        // Skips the cross-fade when Idle already plays, so repeated calls don't restart the blend.
        if (!myAnimation.IsPlaying("Idle"))
        {
            myAnimation.CrossFade("Idle", 0.2f);
        }
    }

    public override void PlayMenuIdleAnim()
    {
        myAnimation.CrossFade("MenuIdle");
    }

    public override void PlayWinAnim()
    {
        myAnimation.CrossFade("Win");
    }

    public override void PlayWinThenIdleAnim()
    {
        StartCoroutine(__PlayWinThenIdleAnim());
    }

    /// <summary>
    /// Sets Win to play once, which replaces Initialize's ClampForever for later plays. It fades to
    /// Idle at 90% of the clip, so a 2-second Win starts blending out at 1.8 seconds.
    /// </summary>
    private IEnumerator __PlayWinThenIdleAnim()
    {
        myAnimation.CrossFade("Win");
        myAnimation["Win"].wrapMode = WrapMode.Once;
        yield return new WaitForSeconds(myAnimation["Win"].length * 0.9f);
        myAnimation.CrossFade("Idle");
    }

    public override void PlayWinThenMenuIdleAnim()
    {
        StartCoroutine(__PlayWinThenMenuIdleAnim());
    }

    private IEnumerator __PlayWinThenMenuIdleAnim()
    {
        myAnimation.CrossFade("Win");
        myAnimation["Win"].wrapMode = WrapMode.Once;
        yield return new WaitForSeconds(myAnimation["Win"].length * 0.9f);
        myAnimation.CrossFade("MenuIdle");
    }

    /// <summary>
    /// Empties the charge bar display and keeps _isShooting set through the Shoot clip.
    /// </summary>
    public override void Shoot()
    {
        base.Shoot();
        _isShooting = true;
        _currentWeapon.Shoot();
        _gameRoundControl.gameRoundInterface.UpdateChargeBarUnits(0);

        StartCoroutine(__Shoot());
    }

    /// <summary>
    /// PlayNow starts the Shoot fade at once instead of waiting for queued clips.
    /// </summary>
    private IEnumerator __Shoot()
    {
        myAnimation.CrossFadeQueued("Shoot", 0.1f, QueueMode.PlayNow);
        PlayShootSFX();
        yield return new WaitForSeconds(myAnimation["Shoot"].length);
        _isShooting = false;
    }

    /// <summary>
    /// Fires at the weapon's maximum range without calling base.Shoot.
    /// </summary>
    public void ShootFullCharge()
    {
        _isShooting = true;
        _currentWeapon.ShootFixedCharge(CurrentWeapon.myWeaponData.maxWeaponRange);
        _gameRoundControl.gameRoundInterface.UpdateChargeBarUnits(0);

        StartCoroutine(__Shoot());
    }

    /// <summary>
    /// blitzStrength is read as a percentage: 150 becomes 1.5. This path leaves the charge bar
    /// display as it is.
    /// </summary>
    public void ShootBlitzCharge()
    {
        _isShooting = true;
        CurrentWeapon.ShootFixedCharge(CurrentWeapon.myWeaponData.maxWeaponRange, myData.blitzStrength / 100f);
        StartCoroutine(__Shoot());
    }

    public override void ApplyDamage(float pAmount, ElementType pElementType)
    {
        if (IsDead)
        {
            return;
        }

        StartCoroutine(__ApplyDamage(pAmount, pElementType));
    }

    /// <summary>
    /// Any charge is cancelled first, so a hit never fires a shot.
    /// </summary>
    private IEnumerator __ApplyDamage(float pAmount, ElementType pElementType)
    {
        float amountToReduce = 0;
        _isChargingWeapon = false;

        CurrentWeapon.ResetWeapon();

        if (_gameRoundControl.IsVibrateEnabled)
        {
            Handheld.Vibrate();
        }

        // Each defence is a percentage of the incoming damage. For example, 40 fire damage against
        // fireDefence 25 removes 10, so 30 is lost. Element types not listed are not reduced. A
        // defence above 100 makes pAmount negative, which raises health and skips the hit branch.
        switch (pElementType)
        {
            case ElementType.Physical:
                amountToReduce = pAmount * ((float)myData.physicalDefence / 100);
                break;
            case ElementType.Poison:
                amountToReduce = pAmount * ((float)myData.poisonDefence / 100);
                break;
            case ElementType.Fire:
                amountToReduce = pAmount * ((float)myData.fireDefence / 100);
                break;
            case ElementType.Ice:
                amountToReduce = pAmount * ((float)myData.iceDefence / 100);
                break;
        }

        pAmount -= amountToReduce;
        health -= pAmount;

        // Projects the character from the game camera to the screen, then into the UI camera's
        // space, with z zeroed to place the label on the UI plane.
        Vector3 labelScreenPosition = _gameRoundControl.gameWorldCam.WorldToScreenPoint(transform.position);
        Vector3 labelWorldPosition = GameManager.Instance.nguiCam.ScreenToWorldPoint(labelScreenPosition);
        labelWorldPosition.z = 0;

        // The amount is cast to int, so 30.6 damage shows as -30.
        MenuManager.Instance.DisplayFloatingLabel((int)-pAmount,
            Color.red,
            labelWorldPosition,
            1.75f,
            Screen.height / 4f);

        float healthPercent = health / maxHealth;
        healthSprite.fillAmount = healthPercent;

        // Any AI move is halted on every hit.
        Holoville.HOTween.HOTween.Kill(gameObject.transform);
        ResetAIState();

        // On death, the round is told and the weapon cleaned up. Death1 plays, and every child
        // collider is disabled so nothing hits the body again. __OnDefeat removes the object after
        // two seconds.
        if (health <= 0)
        {
            _gameRoundControl.PlayerDied(this);
            _currentWeapon.CleanUp();
            int deathAnim = 1;
            myAnimation.CrossFade("Death" + deathAnim);
            StartCoroutine(__OnDefeat());
            Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();

            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = false;
            }
        }
        else if (pAmount > 0f)
        {
            // Only positive damage stuns. _isPaused and _isStunned freeze Update and make pending
            // charge changes wait. After 80% of the Hit clip, any earlier cooldown and its
            // particles are stopped so each new hit restarts the full three seconds.
            myAnimation.CrossFade("Hit", 0.1f);
            if (IsChargingWeapon)
            {
                CurrentWeapon.ResetWeapon();
            }

            _isPaused = true;
            _isStunned = true;

            yield return new WaitForSeconds(myAnimation["Hit"].length * 0.8f);

            StopCoroutine("__PlayHitCooldown");

            if (_dizzyParticles != null)
            {
                _dizzyParticles.Stop();
            }

            StartCoroutine("__PlayHitCooldown");
        }
    }

    /// <summary>
    /// Runs about three seconds and ends early if the character dies. Only then are the pause and
    /// stun flags cleared, letting Update and waiting charge coroutines resume. Idle is played only
    /// when wandering is off, because otherwise the AI resumes its own animation.
    /// </summary>
    private IEnumerator __PlayHitCooldown()
    {
        float cooldownTime = 3f;
        myAnimation.CrossFade("HitCooldown", 0.25f);

        _dizzyParticles = ParticleManager.Instance.StartLoopingParticleEffect(ParticleEffectType.DizzySparkles,
            transform,
            true,
            LayerMask.NameToLayer("Player"));

        while (cooldownTime >= 0)
        {
            cooldownTime -= Time.deltaTime;
            if (IsDead)
            {
                cooldownTime = -1f;
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
        }

        if (!IsDead)
        {
            if (!_isAIOverriding)
            {
                PlayIdleAnim();
            }
        }

        _dizzyParticles.Stop();

        _isPaused = false;
        _isStunned = false;
        _dizzyParticles = null;
    }

    /// <summary>
    /// The bar is refreshed after base.HealHealth changes Health, and a green label shows the
    /// points given.
    /// </summary>
    public override void HealHealth(int pHealthPoints)
    {
        base.HealHealth(pHealthPoints);
        healthSprite.fillAmount = Health / maxHealth;

        Vector3 labelScreenPosition = _gameRoundControl.gameWorldCam.WorldToScreenPoint(transform.position);
        Vector3 labelWorldPosition = GameManager.Instance.nguiCam.ScreenToWorldPoint(labelScreenPosition);
        labelWorldPosition.z = 0;

        MenuManager.Instance.DisplayFloatingLabel(pHealthPoints,
            Color.green,
            labelWorldPosition,
            2f,
            Screen.height / 4f);
    }

    /// <summary>
    /// The label shows the amount base.HealHealthFully reports as healed.
    /// </summary>
    public override int HealHealthFully()
    {
        int totalHealed = base.HealHealthFully();

        Vector3 labelScreenPosition = _gameRoundControl.gameWorldCam.WorldToScreenPoint(transform.position);
        Vector3 labelWorldPosition = GameManager.Instance.nguiCam.ScreenToWorldPoint(labelScreenPosition);
        labelWorldPosition.z = 0;

        MenuManager.Instance.DisplayFloatingLabel(totalHealed,
            Color.green,
            labelWorldPosition,
            2f,
            Screen.height / 4f);

        return totalHealed;
    }

    /// <summary>
    /// Calls before initialization are ignored. Selecting halts any AI move and, unless stunned,
    /// starts a drag. Deselecting here only hides the selector and resets the AI; it doesn't end
    /// the drag.
    /// </summary>
    public void SetSelected(bool isSelected)
    {
        if (!_isInited)
        {
            return;
        }

        activeSelector.SetActive(isSelected);
        _isSelected = isSelected;

        ResetAIState();

        if (_isSelected && !_isStunned)
        {
            SetIsBeingMoved(true);
        }
    }

    public void SetIsBeingMoved(bool isBeingMoved)
    {
        _isBeingMoved = isBeingMoved;
        // The flag is still recorded while stunned, but no charging or AI changes are made other
        // than a release's, which waits for the stun to end and then restarts the AI timer.
        if (_isStunned)
        {
            if (!isBeingMoved)
            {
                SetIsChargingWeapon(false);
            }
            return;
        }

        // Grabbing stops the wander timer and ends wandering, then starts charging. Releasing
        // while not charging restarts the timer, and releasing while charging ends the charge,
        // which fires if any charge was built.
        if (isBeingMoved)
        {
            StopAIOverrideTimer();
            _isAIOverriding = false;
            if (!_isShooting)
            {
                PlayIdleAnim();
            }
            SetIsChargingWeapon(true);
        }
        else if (!isBeingMoved && !_isChargingWeapon)
        {
            SetIsChargingWeapon(false);
            StartAIOverrideTimer();
        }
        else
        {
            SetIsChargingWeapon(false);
        }
    }

    /// <summary>
    /// Runs as a coroutine so the change can wait out a stun.
    /// </summary>
    public void SetIsChargingWeapon(bool pIsCharging)
    {
        StartCoroutine(__SetIsChargingWeapon(pIsCharging));
    }

    /// <summary>
    /// Waits each frame while stunned and does nothing if the character has died meanwhile.
    /// Starting a charge plays ReadyShot unless a shot is in progress, and stops the wander timer.
    /// </summary>
    private IEnumerator __SetIsChargingWeapon(bool pIsCharging)
    {
        while (IsStunned)
        {
            yield return new WaitForEndOfFrame();
        }

        if (!IsDead)
        {
            _isChargingWeapon = pIsCharging;

            if (pIsCharging)
            {
                if (!_isShooting)
                {
                    myAnimation.CrossFade("ReadyShot");
                }

                handleSprite.spriteName = "Handle_Active";
                StopAIOverrideTimer();
            }
            else
            {
                // A charge of exactly zero fires nothing and only resets the weapon. Any charge
                // above zero fires through Shoot and is then cleared.
                if (_currentWeapon.CurrentCharge == 0)
                {
                    _currentWeapon.ResetWeapon();
                    if (!_isAIOverriding && !_isShooting)
                    {
                        PlayIdleAnim();
                    }
                }
                else
                {
                    Shoot();
                    _currentWeapon.ResetWeapon();
                }
                handleSprite.spriteName = "Handle_Inactive";
            }

            // Reset the AI timer after the player lets go of the weapon
            if (!pIsCharging && !_isBeingMoved)
            {
                StartAIOverrideTimer();
            }
        }
    }

    /// <summary>
    /// Makes the main collider a trigger, then destroys the whole object after two seconds, letting
    /// the death clip play first.
    /// </summary>
    private IEnumerator __OnDefeat()
    {
        gameObject.collider.isTrigger = true;
        yield return new WaitForSeconds(2);
        GameObject.Destroy(gameObject);
    }
}
