/*
 * Drives an enemy character as a loop of moves and shots. Update acts only while the state is IDLE
 * and chooses the next step from _prevState; each move tween or shot returns the state to IDLE
 * when it ends. Incoming damage is reduced by the element's defence percentage and shown as a
 * floating label and on the health slider. At zero health the enemy plays its death animation and
 * reports to GameRoundControl. Initialize must run first, since it fetches the weapon, sets up the
 * animations and copies stats from CharacterData.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class EnemyController : BaseCharacter {
	public enum BEHAVIOUR_STATES {
		SHOOTING,
		HIDING,
		MOVING_VERT,
		MOVING_HOR,
		SPAWNING,
		IDLE,
		HIT
	}

	public BEHAVIOUR_STATES _currentState = BEHAVIOUR_STATES.IDLE;
	public Animation myAnimation;
	public UISlider healthProgBar;
	public float _moveSpeed;
	public float _shootTime;
	public float _projectileSpeed;

	public bool _isDead;

	private int _currentTarget;
	private BEHAVIOUR_STATES _prevState = BEHAVIOUR_STATES.IDLE;

	private bool _isInited;
	private bool _isActive;

	private bool canMove;

	public bool IsDead
	{
		get {return _isDead;}
	}

	public bool IsActive
	{
		get {return _isActive;}
	}

	public override void Initialize (GameRoundControl pRoundControl, CharacterData pCharacterData) 
	{
    _currentWeapon = GetComponent<Weapon>();

	  _gameRoundControl = pRoundControl;
		_isDead = false;
		canMove = true;
    if (_currentWeapon != null) {
		 	CurrentWeapon.Initialize(pCharacterData);
    }
    
		_isPaused = false;

		// Idle loops on layer 0 while Death, Hit and Shoot sit on layer 1, so they play over idle;
		// Idle starts at a random time, so enemies set up together are out of step.
		myAnimation["Idle"].wrapMode = WrapMode.Loop;
		myAnimation["Death"].wrapMode = WrapMode.ClampForever;
		myAnimation["Hit"].wrapMode = WrapMode.Once;
		myAnimation["Shoot"].wrapMode = WrapMode.Once;

		myAnimation["Idle"].layer = 0;
		myAnimation["Death"].layer = 1;
		myAnimation["Hit"].layer = 1;
		myAnimation["Shoot"].layer = 1;

		myAnimation.CrossFade("Idle");
		myAnimation["Idle"].time = Random.Range(0f, myAnimation["Idle"].length);

		SetStats(pCharacterData);

		_isInited = true;
		UpdateHealthProgressBar();
	}

	public override void Activate ()
	{
		_isActive = true;
		// Undoes the trigger set by __OnDefeat, so the collider is solid again.
		gameObject.collider.isTrigger = false;
		gameObject.SetActive(true);
	}

	public override void Deactivate ()
	{
		_isActive = false;
		gameObject.SetActive(false);
  }

	private void Update ()
	{
		if (_isPaused) {
			return;
		}

		if (IsDead || !_isActive || !canMove) {
			return;
		}
		// From SHOOTING a move is made and _prevState becomes MOVING_VERT, from MOVING_VERT
		// another move follows and MOVING_HOR, and from MOVING_HOR a shot and SHOOTING. So each
		// shot is followed by two moves, each randomly vertical or horizontal. From IDLE the first
		// move sets _prevState to the axis taken, so a vertical first move gives one extra move
		// before shooting.
		if (_currentState == BEHAVIOUR_STATES.IDLE) 
		{
			bool shouldChangeDirection = false;
			switch (_prevState) 
			{
        case BEHAVIOUR_STATES.IDLE:
				  ChooseTarget();
				  if (Random.Range(0,2) == 1) 
				  {
					  _prevState = BEHAVIOUR_STATES.MOVING_VERT;
					  MoveVertically();
				  } 
				  else 
				  {
					  MoveHorizontally();
					  _prevState = BEHAVIOUR_STATES.MOVING_HOR;
				  }
				  break;
			  case BEHAVIOUR_STATES.SHOOTING:
				  ChooseTarget();
				  shouldChangeDirection = Random.Range(0,2) == 1?true:false;
				  _prevState = BEHAVIOUR_STATES.MOVING_VERT;
				  if (shouldChangeDirection) 
				  {
					    MoveVertically();
				  } 
				  else 
				  {
					  MoveHorizontally();
				  }
				  break;
			  case BEHAVIOUR_STATES.MOVING_VERT:
				  shouldChangeDirection = Random.Range(0,2) == 1?true:false;
				  _prevState = BEHAVIOUR_STATES.MOVING_HOR;
				  if (shouldChangeDirection) 
				  {
					  MoveVertically();
				  } 
				  else 
				  {
					  MoveHorizontally();
				  }
				  break;
			  case BEHAVIOUR_STATES.MOVING_HOR:
				  Shoot();
				  _prevState = BEHAVIOUR_STATES.SHOOTING;
				  break;
			}
		}
	}

	public void UpdateHealthProgressBar() {
		// The slider shows current health as a fraction of the starting health set in SetStats,
		// e.g. 30 of 120 gives 0.25.
		float healthPercentage = health / maxHealth;
		healthProgBar.sliderValue = healthPercentage;
	}

	public override void PlayIdleAnim() 
  {
		myAnimation.CrossFade("Idle");
	}

	public void SetStats(CharacterData pCharacterData) {
		health = pCharacterData.health;
		maxHealth = pCharacterData.health;

    myData = pCharacterData;
    CurrentWeapon.SetWeaponStats(pCharacterData);
    
		// A random per-enemy multiplier in seconds per unit of distance for move tweens: 0.8 over
		// 5 units takes 4 seconds.
		_moveSpeed = Random.Range(0.5f,1.0f);
    _shootTime = pCharacterData.reloadSpeed;
		_projectileSpeed = pCharacterData.range;
	}

	public void MoveVertically() {
		
		// An out-of-range or null target returns to IDLE with _prevState IDLE, so the next Update
		// picks a new target instead of moving.
		if (_currentTarget > _gameRoundControl.Players.Length - 1
		    || _gameRoundControl.Players[_currentTarget] == null) {
			Retarget();
			_prevState = BEHAVIOUR_STATES.IDLE;
		} else if (_gameRoundControl.PlayerCount > 0) {
			_MoveVertical(_gameRoundControl.Players[_currentTarget].transform.position.z);
		} else {
			Debug.Log("Undefined state. All Players dead. Game ended");
		}
	}

	public void MoveHorizontally() {
		// The integer overload truncates both bounds and excludes the upper one, so walls at x 2.4
		// and 8.7 give a whole-number x from 3 to 7.
		float randX = Random.Range((int)(_gameRoundControl.enemyCenterWall.transform.position.x+1),(int)_gameRoundControl.rightWall.transform.position.x);
		_MoveHorizontal(randX);
	}
	public void _MoveVertical(float z) {
		_currentState = BEHAVIOUR_STATES.MOVING_VERT;
		float distance = Mathf.Abs(z - gameObject.transform.localPosition.z);
		Vector3 finalPos = new Vector3(gameObject.transform.localPosition.x, 
		                               gameObject.transform.localPosition.y, z);
		// A zero distance skips the tween and goes straight back to IDLE, so Update can move on in
		// the next frame.
		if (distance > 0) {
			HOTween.To(gameObject.transform, (_moveSpeed * distance), new TweenParms().
				Prop("localPosition", finalPos).OnComplete(ResetState).Ease(EaseType.Linear));
		} else {
			ResetState();
		}
	}

	public void _MoveHorizontal(float x) {
		_currentState = BEHAVIOUR_STATES.MOVING_HOR;
		float distance = Mathf.Abs(x-gameObject.transform.localPosition.x);
		Vector3 finalPos = new Vector3(x, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
		if (distance > 0) {
			HOTween.To(gameObject.transform, (_moveSpeed * distance), new TweenParms().
				Prop("localPosition", finalPos).OnComplete(ResetState).Ease(EaseType.Linear));
		} else {
			ResetState();
		}
	}

	private void ChooseTarget() {
		// The integer range excludes its upper bound, so the index runs from 0 to PlayerCount - 1.
		_currentTarget = Random.Range(0, _gameRoundControl.PlayerCount);
	}

  public override void ApplyDamage(float pAmount, ElementType pElementType) 
  {
		if (IsDead) {
			return;
		}
    StartCoroutine(__ApplyDamage(pAmount, pElementType));
  }

  private IEnumerator __ApplyDamage(float pAmount, ElementType pElementType) {
    float amountToReduce = 0;

    switch (pElementType) {
      case (ElementType.Physical):
        // Defence is a percentage: 50 fire damage against fireDefence 20 removes 10, leaving 40
        // taken off health and a label of -40.
        amountToReduce = pAmount * ((float)myData.physicalDefence/100);
        break;
      case (ElementType.Poison):
        amountToReduce = pAmount * ((float)myData.poisonDefence/100);
        break;
      case (ElementType.Fire):
        amountToReduce = pAmount * ((float)myData.fireDefence/100);
        break;
      case (ElementType.Ice):
        amountToReduce = pAmount * ((float)myData.iceDefence/100);
        break;
    }
		pAmount -= amountToReduce;

		health -= pAmount;

    // The world position goes to screen space through the game camera, then into the NGUI camera's
    // world space at z 0, where the label is drawn.
    Vector3 labelScreenPosition = _gameRoundControl.gameWorldCam.WorldToScreenPoint(transform.position);
		Vector3 labelWorldPosition = GameManager.Instance.nguiCam.ScreenToWorldPoint(labelScreenPosition);
		labelWorldPosition.z = 0;
    MenuManager.Instance.DisplayFloatingLabel((int)-pAmount, Color.red, labelWorldPosition, 1.75f, Screen.height/4f);

    UpdateHealthProgressBar();

    if (health <= 0) {
      health = 0;
      _isDead = true;

			_currentWeapon.CleanUp();

			// Pauses any move tween on this transform, so the body stays where it fell.
			HOTween.Pause(gameObject.transform);
      myAnimation.CrossFade("Death");
			// Picks 1 or 2, since the integer upper bound is excluded.
			int randIndex = Random.Range(1,3);
			_gameRoundControl.sfxContainer.PlayClip("Dragon_Hurt_" + randIndex);

      // __OnDefeat starts at 90% of the death animation's length.
      yield return new WaitForSeconds(myAnimation["Death"].length * 0.9f);

      StartCoroutine(__OnDefeat());
    } else if(_currentState !=  BEHAVIOUR_STATES.SHOOTING) {
      myAnimation.CrossFade("Hit", 0.1f);
			yield return new WaitForEndOfFrame();
    }

  }

	public override void HealHealth(int pHealthPoints) {
		base.HealHealth(pHealthPoints);

    UpdateHealthProgressBar();

    Vector3 labelScreenPosition = _gameRoundControl.gameWorldCam.WorldToScreenPoint(transform.position);
		Vector3 labelWorldPosition = GameManager.Instance.nguiCam.ScreenToWorldPoint(labelScreenPosition);
		labelWorldPosition.z = 0;
    MenuManager.Instance.DisplayFloatingLabel(pHealthPoints, Color.green, labelWorldPosition, 2f, Screen.height/4f);
	}

	public override int HealHealthFully() {
		int amountHealed = base.HealHealthFully();

    Vector3 labelScreenPosition = _gameRoundControl.gameWorldCam.WorldToScreenPoint(transform.position);
		Vector3 labelWorldPosition = GameManager.Instance.nguiCam.ScreenToWorldPoint(labelScreenPosition);
		labelWorldPosition.z = 0;
    MenuManager.Instance.DisplayFloatingLabel(amountHealed, Color.green, labelWorldPosition, 2f, Screen.height/4f);

		return amountHealed;
	}




	public override void Shoot() {
		_currentState = BEHAVIOUR_STATES.SHOOTING;
		StartCoroutine(__Shoot());
	}

	private IEnumerator __Shoot() {
		myAnimation.CrossFade("Shoot", 0.1f);
		// The delay is two thirds of the Shoot clip: a 1.5 second clip fires at 1 second and
		// returns to IDLE at 2 seconds.
		float shootDelay = myAnimation["Shoot"].length / 3f * 2f;
		
		yield return new WaitForSeconds(shootDelay);
		// If the state changed during the wait, as UnpauseAction or Retarget do, no shot is fired
		// and this coroutine leaves the state alone.
		if (_currentState == BEHAVIOUR_STATES.SHOOTING) {
			PlayShootSFX();

			_currentWeapon.ShootFixedCharge(_projectileSpeed);

			yield return new WaitForSeconds(shootDelay);
	    ResetState();
		}
	}

	private IEnumerator __OnDefeat()
  {
		// Becomes a trigger, so the dead enemy no longer collides physically until Activate
		// reverses it.
		gameObject.collider.isTrigger = true;
		_gameRoundControl.EnemyDied(this);
		yield return new WaitForEndOfFrame();
	}

	public void Retarget() {
		ResetState();
	}

	private void ResetState() {
		_currentState = BEHAVIOUR_STATES.IDLE;
	}

	/// <summary>
	/// Resets to IDLE before unpausing, so Update decides the next step from _prevState instead of
	/// staying in a move or shot state.
	/// </summary>
	public override void UnpauseAction() {
		ResetState();
		_isPaused = false;
	}
}
