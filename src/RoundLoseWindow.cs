/*
 * Runs the lost-round window, which shows a banner ad and the revive cost. Revive spends hard
 * cash, waits a second, restarts the round passing true and destroys the window. Try Again
 * restarts passing false, or, when every party slot is below zero, exits the round and opens the
 * hero menu once back in the menu.
 */
using UnityEngine;
using System.Collections;

public class RoundLoseWindow : MonoBehaviour 
{
	public UILabel lblHardCashCostValue;
	public UIButtonEx btnRevive;
	
	private bool _iAdsActiveOnOpen;
	
	public void BtnAction_Revive()
	{
		if(GameManager.Instance.SpendHardCash(GameManager.REVIVE_HARDCASH_COST))
		{
			ReviveCharacters();
			// Disabled only after a successful spend, so a failed purchase leaves the button
			// usable.
			btnRevive.isEnabled = false;
		}
	}
	
	public void BtnAction_TryAgain()
	{
		// Fallen heroes have left the party: with none left, as Play does, the player makes a party first.
		if(System.Array.TrueForAll(GameManager.Instance.playerData.PartyMemberIDs, id => id < 0))
		{
			MenuManager.Instance.BtnAction_ExitGameRound();
			MenuManager.Instance.StartCoroutine(__CreateParty());
			return;
		}
		MenuManager.Instance.DisplayGameRoundGUI();
		GameRoundInterface grInterface = FindObjectOfType(typeof(GameRoundInterface)) as GameRoundInterface;
		grInterface.RestartGameRound(false);
		MenuManager.Instance.BtnAction_CloseWindow();
	}
	
	private static IEnumerator __CreateParty()
	{
		// Waits until the game is in Menu state and the cloud-swipe panel is gone before showing
		// the hero menu.
		while(GameManager.Instance.gameState != GameState.Menu || GameObject.Find("Panel_CloudScreenSwipe") != null)
		{
			yield return new WaitForEndOfFrame();
		}
		MenuManager.Instance.DisplayHeroMenu();
		MenuManager.Instance.DisplayTextLabel("Create your party", 2f);
	}
	
	public void BtnAction_CloseWindow()
	{
		AdManager.Instance.HideBanner();
		MenuManager.Instance.BtnAction_CloseWindow();
	}
	
	public void Initialize()
	{
		AdManager.Instance.ShowBanner(true);
		lblHardCashCostValue.text = GameManager.REVIVE_HARDCASH_COST.ToString();
		MenuManager.Instance.DisplayCharacterMainHUD();
	}
	
	private void OnDisable()
	{
		// Hides the banner that Initialize showed, however the window goes away.
		AdManager.Instance.HideBanner();
	}
	
	private void ReviveCharacters()
	{
		StartCoroutine(__ReviveCharacters());
	}
	
	private IEnumerator __ReviveCharacters()
	{
		yield return new WaitForSeconds(1.0f);
		MenuManager.Instance.DisplayGameRoundGUI();
		GameRoundInterface grInterface = FindObjectOfType(typeof(GameRoundInterface)) as GameRoundInterface;
		grInterface.RestartGameRound(true);
		Destroy(gameObject);
	}
}
