/*
 * Runs the round-won screen. Initialize takes the round's results and turns the surviving
 * characters into rotatable display models on the spawn points. It then starts a timed reveal of
 * the stars, villagers saved and cash, which ends by paying out and enabling the Next button.
 * Update turns mouse presses on those models into RotateThrow press and release calls. The button
 * handlers restart the round, leave for the following level or close the window, and the ad banner
 * shown in Initialize is hidden on close or disable.
 */
using UnityEngine;
using System.Collections;

public class RoundWinWindow : MonoBehaviour
{
	public UISprite icoStar1;
	public UISprite icoStar2;
	public UISprite icoStar3;

	public UILabel lblVillagersSavedValue;
	public UILabel lblRewardSoftCashValue;
	public UILabel lblSurvivalSoftCashValue;

	public UIButtonEx btnNext;

	public Transform[] charSpawnPoints;
	public Vector3 _modelSpawnSize = new Vector3(0.8f, 0.8f, 0.8f);

	/// <summary>
	/// Set by Initialize; BtnAction_NextLevel reads its levelID, so that button relies on
	/// Initialize having run first.
	/// </summary>
	public RoundOverDetails _roundOverDetails = null;
	public bool _didUnlockNextLevel = false;

	/// <summary>
	/// Marks that Initialize showed the banner, so OnDisable only hides a banner this window
	/// opened.
	/// </summary>
	private bool _iAdsActiveOnOpen = false;

	public void BtnAction_ContinueLevel()
	{
		MenuManager.Instance.DisplayGameRoundGUI();
		GameRoundInterface roundInterface = FindObjectOfType<GameRoundInterface>();
		roundInterface.RestartGameRound(true);
		
		MenuManager.Instance.BtnAction_CloseWindow();
	}

	public void BtnAction_NextLevel()
	{
		// Exits to the level whose ID is one above the finished round's, e.g. finishing level 4
		// asks for level 5.
		GameManager.Instance.ExitLevel(_roundOverDetails.levelID + 1);
		MenuManager.Instance.BtnAction_CloseWindow();
	}

	public void BtnAction_CloseWindow()
	{
		AdManager.Instance.HideBanner();
		MenuManager.Instance.BtnAction_CloseWindow();
	}

	public void Initialize(RoundOverDetails pRoundOverDetails, bool pDidUnlockNextLevel)
	{
		AdManager.Instance.ShowBanner(true);
		_iAdsActiveOnOpen = true;

		_roundOverDetails = pRoundOverDetails;
		_didUnlockNextLevel = pDidUnlockNextLevel;

		icoStar1.gameObject.SetActive(false);
		icoStar2.gameObject.SetActive(false);
		icoStar3.gameObject.SetActive(false);

		// Next stays disabled until __RunRoundOverInfoDisplay has paid out, so it cannot be
		// pressed during the reveal.
		btnNext.isEnabled = false;

		// Setup character models
		for (int i = 0; i < pRoundOverDetails.charactersInRound.Length; ++i)
		{
			// Survivors with Health above zero are reused as display models. Character i goes to
			// charSpawnPoints[i], so that array needs at least as many entries as
			// charactersInRound.
			if (pRoundOverDetails.charactersInRound[i].Health > 0)
			{
				pRoundOverDetails.charactersInRound[i].transform.parent = charSpawnPoints[i];
				pRoundOverDetails.charactersInRound[i].transform.localPosition = Vector3.zero;
				pRoundOverDetails.charactersInRound[i].transform.localRotation = Quaternion.identity;
				pRoundOverDetails.charactersInRound[i].transform.localScale = _modelSpawnSize;
			
				GameObject handleCollider = GameManager.FindRecursively(pRoundOverDetails.charactersInRound[i].gameObject, "HandleCollider");
				if (handleCollider != null)
				{
					handleCollider.GetComponent<Collider>().enabled = false;
				}

				// Every non-capsule collider in the model is switched off; capsule colliders stay
				// on so the raycast in Update can still pick the model.
				Collider[] colliders = pRoundOverDetails.charactersInRound[i].gameObject.GetComponentsInChildren<Collider>();
				for (int j = 0; j < colliders.Length; ++j)
				{
					if (colliders[j] as CapsuleCollider == null)
					{
						colliders[j].enabled = false;
					}
				}

				pRoundOverDetails.charactersInRound[i].Deactivate();
				pRoundOverDetails.charactersInRound[i].PlayWinThenMenuIdleAnim();
			
				// Update looks up RotateThrow on the hit object, and the NGUI_Layer move below
				// matches both Update's raycast mask and the nguiCam it casts from.
				pRoundOverDetails.charactersInRound[i].gameObject.AddComponent<RotateThrow>();
				
				GameManager.SetLayerRecursively(pRoundOverDetails.charactersInRound[i].gameObject, LayerMask.NameToLayer("NGUI_Layer"));
			}
			else
			{
				// Characters at zero or less health are destroyed rather than shown, which leaves
				// their spawn point empty.
				Object.Destroy(pRoundOverDetails.charactersInRound[i].gameObject);
			}
		}

		StartCoroutine(__RunRoundOverInfoDisplay(pRoundOverDetails));

		MenuManager.Instance.DisplayCharacterMainHUD();
	}

	void OnDisable()
	{
		if (AdManager.Instance != null && _iAdsActiveOnOpen)
		{
			AdManager.Instance.HideBanner();
		}
	}

	/// <summary>
	/// Holds the model pressed on mouse down so the release reaches it even after the pointer has
	/// moved off; null when nothing is held.
	/// </summary>
	private RotateThrow _curRotatingChar = null;

	public void Update()
	{
		Ray ray;
		RaycastHit hit;

		RotateThrow charRotation = null;

		if (Input.GetMouseButtonDown(0))
		{
			ray = GameManager.Instance.nguiCam.ScreenPointToRay(Input.mousePosition);
			// Only colliders on NGUI_Layer count. A RotateThrow is found only if the hit collider
			// sits on the same object as that component.
			if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("NGUI_Layer")))
			{
				charRotation = hit.collider.transform.gameObject.GetComponent<RotateThrow>();
				_curRotatingChar = charRotation;

				if (charRotation != null)
				{
					charRotation.OnMousePressDown();
				}
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			if (_curRotatingChar != null)
			{
				_curRotatingChar.OnMousePressUp();
				_curRotatingChar = null;
			}
		}
	}

	private IEnumerator __RunRoundOverInfoDisplay(RoundOverDetails pRoundOverDetails)
	{
		// Summed up front, e.g. 120 reward plus 30 survival pays 150 in one AwardSoftCash call
		// after all three labels are shown.
		int totalSoftCashAwarded = pRoundOverDetails.rewardSoftCash + pRoundOverDetails.survivalSoftCash;

		lblVillagersSavedValue.text = string.Empty;
		lblRewardSoftCashValue.text = string.Empty;
		lblSurvivalSoftCashValue.text = string.Empty;

		yield return new WaitForSeconds(0.5f);
		// Stars animate in a parallel coroutine, so the labels below do not wait for them; both
		// sequences begin half a second after Initialize.
		StartCoroutine(__ShowStarIcons(pRoundOverDetails.starRating));

		float prizeTimeDelay = 0.5f;

		lblVillagersSavedValue.text = pRoundOverDetails.villagersSaved.ToString();
		MenuManager.Instance.BloopObject(lblVillagersSavedValue.gameObject);
		ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Small, lblVillagersSavedValue.transform);
		yield return new WaitForSeconds(prizeTimeDelay);
		
		lblRewardSoftCashValue.text = pRoundOverDetails.rewardSoftCash.ToString();
		MenuManager.Instance.BloopObject(lblRewardSoftCashValue.gameObject);
		ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Small, lblRewardSoftCashValue.transform);
		yield return new WaitForSeconds(prizeTimeDelay);

		lblSurvivalSoftCashValue.text = pRoundOverDetails.survivalSoftCash.ToString();
		MenuManager.Instance.BloopObject(lblSurvivalSoftCashValue.gameObject);
		ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Small, lblSurvivalSoftCashValue.transform);
		yield return new WaitForSeconds(prizeTimeDelay);

		// Payout and level-up come at the end of the reveal, about two seconds after Initialize,
		// not when the window opens.
		GameManager.Instance.AwardSoftCash(totalSoftCashAwarded);

		if (_didUnlockNextLevel)
		{
			GameManager.Instance.OnPlayerLevelUp();
		}

		yield return new WaitForEndOfFrame();

		btnNext.isEnabled = true;
	}

	private IEnumerator __ShowStarIcons(int pStarRating)
	{
		float starIconDelay = 0.25f;

		// Each star is always shown and turns gold only when the rating exceeds its index. Rating
		// 2 makes stars 1 and 2 gold and leaves star 3 with the sprite it already has.
		icoStar1.gameObject.SetActive(true);
		if (pStarRating > 0) { icoStar1.spriteName = "Star_Gold"; }
		yield return new WaitForEndOfFrame();
		MenuManager.Instance.BloopObject(icoStar1.gameObject);
		ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, icoStar1.transform);
		yield return new WaitForSeconds(starIconDelay);

		icoStar2.gameObject.SetActive(true);
		if (pStarRating > 1) { icoStar2.spriteName = "Star_Gold"; }
		yield return new WaitForEndOfFrame();
		MenuManager.Instance.BloopObject(icoStar2.gameObject);
		ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, icoStar2.transform);
		yield return new WaitForSeconds(starIconDelay);

		icoStar3.gameObject.SetActive(true);
		if (pStarRating > 2) { icoStar3.spriteName = "Star_Gold"; }
		yield return new WaitForEndOfFrame();
		MenuManager.Instance.BloopObject(icoStar3.gameObject);
		ParticleManager.Instance.StartParticleEffect(ParticleEffectType.StarExplosion_Medium, icoStar3.transform);
		yield return new WaitForSeconds(starIconDelay);
	}
}
