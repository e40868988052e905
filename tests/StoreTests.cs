// The store: cash shop and its deals, gems for gold, the energy window, the boost store, videos for rewards,
// banners and analytics, each through the game's own windows and managers.
using System;
using UnityEngine;
using Xunit;

public class StoreTests : IDisposable
{
	public void Dispose() { Host.Stop(); }

	/// <summary>
	/// Each test gets a new save and an empty Flurry log, so event checks see only what that test
	/// did.
	/// </summary>
	private static GameManager StartStore()
	{
		GameManager gm = TestGame.Start();
		Prime31.FlurryAndroid.loggedEvents.Clear();
		return gm;
	}

	/// <summary>
	/// Unlike TestGame.Tap, this waits half a second of game time, so windows that move in or out
	/// have settled, and then fails if the engine recorded an exception. It does not check the
	/// collider.
	/// </summary>
	private static void Tap(string pName)
	{
		GameObject go = GameObject.Find(pName);
		Assert.True(go != null, "no active object named " + pName);
		Host.Tap(go);
		Run();
		Assert.True(Engine.LastException == null, "after tapping " + pName + ": " + Engine.LastException);
	}

	private static void Run()
	{
		Host.Wait(0.5f);
	}

	/// <summary>
	/// Counts the active panels with exactly this name among the spawn root's direct children. This
	/// tells one window from none and from a duplicate; deeper or inactive panels count as zero.
	/// </summary>
	private static int Shown(string pName)
	{
		int count = 0;
		foreach(Transform screen in MenuManager.Instance.uiPanelSpawnRoot.transform)
			if(screen.name == pName && screen.gameObject.activeInHierarchy) count++;
		return count;
	}

	/// <summary>
	/// Fails with an exception, not an assertion message, when no active object has the name.
	/// </summary>
	private static string Label(string pName)
	{
		return GameObject.Find(pName).GetComponent<UILabel>().text;
	}

	[Fact]
	public void UnpaidPackGrantsNothingAndTheButtonsComeBack()
	{
		GameManager gm = StartStore();
		int gold = gm.playerData.SoftCash;
		MenuManager.Instance.BtnAction_OpenIAPWin_Currency();
		Run();
		// The return labels sit beside the buy buttons under the same parent and are read as the
		// shop formats them, with a thousands separator.
		Assert.Equal("3,000", GameObject.Find("Item_00_BuyBtn").transform.parent.Find("Label_CashReturn").GetComponent<UILabel>().text);
		Assert.Equal("1,400", GameObject.Find("Item_11_BuyBtn").transform.parent.Find("Label_CashReturn").GetComponent<UILabel>().text);

		// Without testMarkNextPurchasePaid the purchase ends unpaid: no gold, a cancel message and
		// the button enabled again. Neither the reconnect window nor the deal opens, but the
		// attempt event is still logged.
		Tap("Item_00_BuyBtn");

		Assert.Equal("Purchase Canceled.", Label("TextLabel_Message"));
		Assert.Equal(gold, gm.playerData.SoftCash);
		Assert.True(GameObject.Find("Item_00_BuyBtn").GetComponent<UIButtonMessageEx>().IsEnabled);
		Assert.Equal(0, Shown("Panel_ReconnectWindow"));
		Assert.Equal(0, Shown("Panel_IAPWin_ConfirmCashDeal"));
		Assert.Contains(FlurryManager.EVENT_CASH_ATTEMPT_299, Prime31.FlurryAndroid.loggedEvents);
		Tap("Button_CloseShop");
		Assert.Equal(0, Shown("Panel_CurrencyVidAdOffer"));	// the video offer is only for a shop closed unbought
	}

	[Fact]
	public void PaidPackIsGrantedThenItsDealAndTheThanks()
	{
		GameManager gm = StartStore();
		int gems = gm.playerData.HardCash;
		MenuManager.Instance.BtnAction_OpenIAPWin_Currency();
		Run();

		// The paid 30-gem pack closes both the shop and the connecting panel and offers a deal of
		// 15 more gems for $1.99.
		GoogleIAB.testMarkNextPurchasePaid();
		Tap("Item_06_BuyBtn");

		Assert.Equal(gems + 30, gm.playerData.HardCash);
		Assert.Equal(0, Shown("Panel_ConnectingToITunes(Clone)"));
		Assert.Equal(0, Shown("Panel_IAPWin_Currency"));
		Assert.Equal("30", Label("lblCashValuePurchased"));
		Assert.Equal("15 Gems", Label("lblCashDealValue"));
		Assert.Equal("$1.99", Label("lblCashDealCostValue"));

		// Only the next purchase counts as paid, so the mark is set again for the deal.
		GoogleIAB.testMarkNextPurchasePaid();
		Tap("Button_ConfirmDeal");

		// The deal adds its 15 gems, 45 in all, and the thanks window names them; the attempt and
		// completion events of both purchases are logged.
		Assert.Equal(gems + 45, gm.playerData.HardCash);
		Assert.Equal("more Gems!", Label("cashTypeLbl"));
		Assert.Equal("15", Label("cashAmountLbl"));
		foreach(string e in new string[] { FlurryManager.EVENT_DIAMONDS_ATTEMPT_299, FlurryManager.EVENT_DIAMONDS_COMPLETE_299,
			FlurryManager.EVENT_DIAMONDS_DEAL_ATTEMPT_299, FlurryManager.EVENT_DIAMONDS_DEAL_COMPLETE_299 })
			Assert.Contains(e, Prime31.FlurryAndroid.loggedEvents);
	}

	[Fact]
	public void PurchaseWithoutTheServerLinkShowsTheReconnectWindow()
	{
		GameManager gm = StartStore();
		MenuManager.Instance.BtnAction_OpenIAPWin_Currency();
		Run();
		// The link flag is cleared directly. Even a purchase marked paid must then stop at a
		// single reconnect window, keep the starting gold and leave the button usable.
		PHPConnectManager.Instance._isConnected = false;

		GoogleIAB.testMarkNextPurchasePaid();
		Tap("Item_00_BuyBtn");

		Assert.Equal(1, Shown("Panel_ReconnectWindow"));
		Assert.Equal(PlayerData.STARTING_SOFT_CASH, gm.playerData.SoftCash);
		Assert.True(GameObject.Find("Item_00_BuyBtn").GetComponent<UIButtonMessageEx>().IsEnabled);
	}

	[Fact]
	public void GemsSwapForGoldAtTheTableRateAndNotWithoutEnoughGems()
	{
		GameManager gm = StartStore();
		// This is exactly one swap's cost. The first swap leaves 0 gems and 300 more gold; the
		// second is refused with the not-enough message, and its cash shop button opens the
		// currency shop.
		gm.playerData.HardCash = 2;
		int gold = gm.playerData.SoftCash;
		MenuManager.Instance.BtnAction_OpenIAPWin_Currency();
		Run();
		Assert.Equal("2", Label("lblCashConvertHardCost"));
		Assert.Equal("300", Label("lblCashConvertSoftReturn"));

		Tap("Button_SwapHardForSoftCash");

		Assert.Equal(0, gm.playerData.HardCash);
		Assert.Equal(gold + 300, gm.playerData.SoftCash);
		Assert.Contains(FlurryManager.EVENT_GEM_TO_CASH_SWAP, Prime31.FlurryAndroid.loggedEvents);

		Tap("Button_SwapHardForSoftCash");

		Assert.Equal(gold + 300, gm.playerData.SoftCash);
		Assert.Equal("Not enough Gems.", Label("lblCashTypePhrase"));
		Tap("Button_OpenCashShop");
		Assert.Equal(1, Shown("Panel_IAPWin_Currency"));
	}

	[Fact]
	public void GemRefillFillsEnergyAndIsRefusedWhenFullOrShortOfGems()
	{
		GameManager gm = StartStore();
		MenuManager.Instance.BtnAction_OpenIAPWin_Energy();
		Run();
		// At full energy, as in a new save, the timer shows dashes and the paid refill is
		// disabled; the gem refill is refused with Energy Full and costs no gems.
		Assert.Equal("---", Label("lblEnergyTimer"));
		Assert.False(GameObject.Find("btnRefillEnergy").GetComponent<UIButtonEx>().isEnabled);

		Tap("Button_GemEnergyRefill");
		Assert.Equal("Energy Full!", Label("lblTitle"));
		Assert.Equal(PlayerData.STARTING_HARD_CASH, gm.playerData.HardCash);

		// One gem short of the cost, the refill is refused and energy stays at 4.
		gm.playerData.PlayerEnergy = 4;
		gm.playerData.HardCash = GameManager.ENERGY_REFILL_GEM_COST - 1;
		Tap("Button_GemEnergyRefill");
		Assert.Equal("Not enough Gems.", Label("lblCashTypePhrase"));
		Assert.Equal(4, gm.playerData.PlayerEnergy);

		// Gems become twice the cost minus one, and the window is opened again. One refill fills
		// energy and leaves exactly the cost minus one.
		gm.AwardHardCash(GameManager.ENERGY_REFILL_GEM_COST);
		MenuManager.Instance.BtnAction_OpenIAPWin_Energy();
		Run();
		Tap("Button_GemEnergyRefill");
		Assert.Equal(PlayerData.MAX_ENERGY, gm.playerData.PlayerEnergy);
		Assert.Equal(GameManager.ENERGY_REFILL_GEM_COST - 1, gm.playerData.HardCash);
	}

	[Fact]
	public void EnergyWithoutAVideoCanStillBeBoughtAndPaidRefillsWithThanks()
	{
		GameManager gm = StartStore();
		gm.playerData.PlayerEnergy = 2;
		MenuManager.Instance.BtnAction_OpenIAPWin_Energy();
		Run();

		// With no video to give, one no-videos panel opens, and the paid refill is enabled at
		// energy 2.
		Tap("btnWatchVidForEnergy");
		Assert.Equal(1, Shown("Panel_NoVideosAvailable"));
		Assert.True(GameObject.Find("btnRefillEnergy").GetComponent<UIButtonEx>().isEnabled);

		GoogleIAB.testMarkNextPurchasePaid();
		// A paid refill fills energy, replaces the energy window with the final thanks panel, and
		// logs both the attempt and the completion.
		Tap("btnRefillEnergy");

		Assert.Equal(PlayerData.MAX_ENERGY, gm.playerData.PlayerEnergy);
		Assert.Equal(1, Shown("Panel_IAPWin_ConfirmEnergyFinal"));
		Assert.Equal(0, Shown("Panel_IAPWin_Energy"));
		Assert.Contains(FlurryManager.EVENT_ENERGY_ATTEMPT, Prime31.FlurryAndroid.loggedEvents);
		Assert.Contains(FlurryManager.EVENT_ENERGY_COMPLETE, Prime31.FlurryAndroid.loggedEvents);
	}

	[Fact]
	public void BoostStoreBundlePaidInATestIsAddedToTheSave()
	{
		GameManager gm = StartStore();
		gm.playerData.SetMenuTutorialAsFinished();	// a new player's save is made again at each start
		// Clone copies the counts, so later changes to the player's array leave this snapshot
		// unchanged.
		int[] before = (int[])gm.playerData.SabotagesAvailable.Clone();
		MenuManager.Instance.DisplaySabotageBoostWindow();
		Run();

		Tap("Button_BuyHeal");
		Assert.Equal("Purchase Canceled.", Label("TextLabel_Message"));
		Assert.Equal(before[0], gm.playerData.SabotagesAvailable[0]);
		Assert.False(GameObject.Find("Button_BuyShield").GetComponent<UIButtonEx>().isEnabled);	// level 2 boost, player level 1

		GoogleIAB.testMarkNextPurchasePaid();
		// A paid bundle adds three of each boost. The first slot's label shows it at once, and
		// Start(false) reloads the save to prove all five slots were written.
		Tap("Button_BuyBundle");
		Assert.Equal((before[0] + 3).ToString(), GameObject.Find("Sabotage_00").GetComponent<UISabotageSelectButton>().lblPlayerAmount.text);
		Assert.Contains(FlurryManager.EVENT_SAB_BUNDLE_PURCHASE_COMPLETE, Prime31.FlurryAndroid.loggedEvents);

		gm = TestGame.Start(false);
		for(int i = 0; i < 5; i++)
			Assert.Equal(before[i] + 3, gm.playerData.SabotagesAvailable[i]);
	}

	[Fact]
	public void ShopClosedUnboughtOffersVideosThatRewardAtMostThreeASession()
	{
		GameManager gm = StartStore();
		int gold = gm.playerData.SoftCash;
		MenuManager.Instance.BtnAction_OpenIAPWin_Currency();
		Run();
		// Closing the currency shop with nothing bought opens the video offer of 2,000 gold.
		Tap("Button_CloseShop");
		Assert.Equal("2,000", Label("lblSoftCashAmount"));

		Tap("btnSoftCashOffer");
		// With no video provided, the offer waits out the video timeout plus a second, then shows
		// the no-videos panel and grants nothing.
		Host.Wait(NativeXManager.VIDEO_TIMEOUT_DELAY + 1f);
		Assert.Equal(1, Shown("Panel_NoVideosAvailable"));
		Assert.Equal(gold, gm.playerData.SoftCash);
		Tap("Button_CloseNoVideos");

		// Each round provides one video, so the i-th reward leaves gold at the start plus i times
		// 2000, 6,000 more after the third. The offer is opened directly for the next round.
		for(int i = 1; i <= 3; i++)
		{
			NativeXCore.testProvideVideo(NativeXManager.VIDEO_OFFER_AMOUNT_SOFTCASH, "Gold");
			Tap("btnSoftCashOffer");
			Assert.Equal(gold + i * 2000, gm.playerData.SoftCash);
			Assert.Equal("more Gold!", Label("cashTypeLbl"));
			Tap("Button_CloseThanks");
			MenuManager.Instance.DisplayIAPWin_CurrencyVidAdOffer();
		}

		// A fourth video is provided but refused. Gold stays at three rewards, and exactly three
		// completion events are logged.
		NativeXCore.testProvideVideo(NativeXManager.VIDEO_OFFER_AMOUNT_SOFTCASH, "Gold");
		Tap("btnSoftCashOffer");
		Assert.Equal(1, Shown("Panel_NoVideosAvailable"));
		Assert.Equal(gold + 3 * 2000, gm.playerData.SoftCash);
		Assert.Equal(3, Prime31.FlurryAndroid.loggedEvents.FindAll(e => e == FlurryManager.EVENT_VIDEO_OFFER_COMPLETE_SOFTCASH).Count);
	}

	[Fact]
	public void ShopShowsTheBannerAndClosingItHidesIt()
	{
		// The banner shows while the currency shop is open, and closing the shop hides both the
		// banner and the panel.
		StartStore();
		MenuManager.Instance.BtnAction_OpenIAPWin_Currency();
		Run();
		Assert.True(AdManager.Instance.IsBannerShowing);

		Tap("Button_CloseShop");

		Assert.False(AdManager.Instance.IsBannerShowing);
		Assert.Equal(0, Shown("Panel_IAPWin_Currency"));
	}
}
