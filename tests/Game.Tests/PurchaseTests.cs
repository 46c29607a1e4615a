/*
 * Drives the in-app purchase flow end to end through the pen menus, the VR unlock screen, the coin
 * shop and the purchase handler, with the store faked by GoogleIAB.MarkPaid and AddToCatalogue.
 * Each purchase follows the same order: ask, run the engine briefly so the store's answer arrives,
 * check which alert is shown, then press that alert's button so the result is applied. PlayerPrefs
 * key "savedUnlocks" and IAPHandler.ownedProducts are checked as the local record of what was
 * bought.
 */
using Prime31;
using UnityEngine;
using Xunit;
using static Xunit.Assert;
using C = PenModeController.SelectedPenCreature;

namespace Game.Tests
{
	public class PurchaseTests : PenTest
	{
		[Fact]
		public void AnimalsUnlockOnlyWhenThePurchaseIsPaid()
		{
			BuildPen();
			// Answering No to the card question takes the menus down the paid path, so the store
			// is asked.
			menus.DoYouHaveThisCard_No();
			menus.PurchaseAnimals();
			Engine.Run(0.1f);
			// Nothing is marked paid yet, so the store refuses and the fail alert must show.
			True(iap.alertPurchaseFail.activeSelf);
			iap.ButtonPurchaseBad();
			False(PenAnimalStats.CreatureUnlocked(C.Dolphin));

			// Only from here does the fake store report the animal unlock as paid.
			GoogleIAB.MarkPaid(IAPHandler.PENANIMAL_UNLOCK);
			menus.PurchaseAnimals();
			Engine.Run(0.1f);
			True(iap.alertPurchaseSuccessful.activeSelf);
			// The success button applies the unlock: it closes the local menu, shows the success
			// screen and unlocks both creatures checked below.
			iap.ButtonPurchaseGood();
			False(iap.mLocalMenu.activeSelf);
			True(menus.IAPSuccessScreen.activeSelf);
			True(PenAnimalStats.CreatureUnlocked(C.Dolphin) && PenAnimalStats.CreatureUnlocked(C.Turtle));
			menus.UnlockFinished();
			True(menus.chooseARVRMode.activeSelf);
			Empty(Engine.Errors);
		}

		VRTrackingAndUnlock unlock;

		/// <summary>
		/// Builds a scene with only the purchase handler, the pen menus and the VR unlock screen;
		/// it is called again after the simulated reinstall to start from fresh objects.
		/// </summary>
		void BuildStore()
		{
			using (Engine.Scene())
			{
				iap = Add<IAPHandler>("IAP");
				menus = Add<EnterPenMenus>("EnterPen");
				unlock = Add<VRTrackingAndUnlock>("VR");
			}
			Engine.Step();
		}

		[Fact]
		public void RestoreUnlocksWhatTheStoreOwnsAfterAReinstallElseFindsNothing()
		{
			BuildStore();
			// With nothing paid, a restore finds nothing and shows the not-found alert.
			menus.RestoreAnimals();
			Engine.Run(0.1f);
			True(iap.alertPurchaseNotFound.activeSelf);
			iap.ButtonRestoreBad();
			GoogleIAB.MarkPaid(IAPHandler.VRMODE_UNLOCK);
			unlock.BuyVRMode();
			Engine.Run(0.1f);
			iap.ButtonPurchaseGood();
			False(PenAnimalStats.CreatureUnlocked(C.Dolphin));
			GoogleIAB.MarkPaid(IAPHandler.PENANIMAL_UNLOCK);
			menus.PurchaseAnimals();
			Engine.Run(0.1f);
			iap.ButtonPurchaseGood();

			// Reinstalled: the local data is gone, the store still owns both.
			Application.LoadLevel("Menu");
			Engine.Step();
			// Wiping PlayerPrefs after reloading a level stands in for a reinstall, while the fake
			// store still marks both products as paid.
			PlayerPrefs.DeleteAll();
			BuildStore();
			False(IAPHandler.IsProductUnlocked(IAPHandler.VRMODE_UNLOCK) || PenAnimalStats.CreatureUnlocked(C.Dolphin));
			// With no local record, the VR screen opens on its prompt to unlock.
			True(unlock.promptUnlockMenus.activeSelf);
			unlock.RestorePurchases();
			Engine.Run(0.1f);
			True(iap.alertPurchaseRestored.activeSelf);
			iap.ButtonRestoreGood();
			True(unlock.unlockAcquiredMenu.activeSelf);
			// A restore writes the product id back into the saved unlocks list.
			Contains(IAPHandler.VRMODE_UNLOCK, PlayerPrefs.GetString("savedUnlocks"));
			menus.RestoreAnimals();
			Engine.Run(0.1f);
			True(iap.alertPurchaseRestored.activeSelf);
			iap.ButtonRestoreGood();
			True(menus.IAPSuccessScreen.activeSelf && PenAnimalStats.CreatureUnlocked(C.Turtle));
			Contains(IAPHandler.PENANIMAL_UNLOCK, PlayerPrefs.GetString("savedUnlocks"));
			False(iap.mLocalMenu.activeSelf);
			Empty(Engine.Errors);
		}

		[Fact]
		public void CoinShopShowsThePackPriceAndAddsAThousandCoinsWhenPaid()
		{
			// The catalogue price is what the coin shop shows on its price label.
			GoogleIAB.AddToCatalogue(IAPHandler.COINS_SMALL, "$0.99");
			BuildPen();
			PenCoinShop shop = PenCoinShop.instance;
			shop.PromptBuyCoinsScreen();
			Equal("$0.99", shop.priceLabel.text);
			True(shop.BuyCoinsScreen.activeSelf);
			shop.BuyCoins();
			Engine.Run(0.1f);
			iap.ButtonPurchaseBad();
			// An unpaid coin purchase leaves the balance at zero.
			Equal(0, PenPlayerStats.playerCoins);

			GoogleIAB.MarkPaid(IAPHandler.COINS_SMALL);
			shop.BuyCoins();
			Engine.Run(0.1f);
			iap.ButtonPurchaseGood();
			Equal(1000, PenPlayerStats.playerCoins);
			True(shop.SuccessScreen.activeSelf && shop.SuccessButton_OpenChest.activeSelf);
			// The coins land when the purchase succeeds, but the GUI is told to refresh only once
			// the chest is opened.
			False(PenModeGUI.updateValues);
			shop.OpenChest();
			True(PenModeGUI.updateValues && shop.SuccessButton_Ok.activeSelf);
		}

		[Theory]
		[InlineData(IAPHandler.VRMODE_UNLOCK, false, "alertPurchaseFail", false)]
		[InlineData(IAPHandler.VRMODE_UNLOCK, true, "alertPurchaseSuccessful", true)]
		[InlineData(IAPHandler.COINS_SMALL, true, "alertPurchaseSuccessful", false)]
		public void PurchaseAlertsItsOutcomeAndUnlocksOnlyAPaidProductNotConsumed(string id, bool paid, string alert, bool unlocked)
		{
			using (Engine.Scene()) iap = Add<IAPHandler>("IAP");
			Engine.Step();
			if (paid) GoogleIAB.MarkPaid(id);
			IAPHandler.MakePurchase(id);
			Engine.Run(0.1f);
			// Reads the alert field named by the case, so "alertPurchaseFail" checks
			// iap.alertPurchaseFail; the processing alert must be gone either way.
			True(((GameObject)typeof(IAPHandler).GetField(alert).GetValue(iap)).activeSelf);
			False(iap.alertProcessing.activeSelf);
			// The coin pack succeeds yet is never recorded as unlocked, saved or owned, unlike the
			// paid VR unlock.
			Equal(unlocked, IAPHandler.IsProductUnlocked(id));
			Equal(unlocked, PlayerPrefs.GetString("savedUnlocks").Contains(id));
			Equal(unlocked, IAPHandler.ownedProducts.ContainsKey(id));
		}
	}
}
