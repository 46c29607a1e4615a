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
			menus.DoYouHaveThisCard_No();
			menus.PurchaseAnimals();
			Engine.Run(0.1f);
			True(iap.alertPurchaseFail.activeSelf);
			iap.ButtonPurchaseBad();
			False(PenAnimalStats.CreatureUnlocked(C.Dolphin));

			GoogleIAB.MarkPaid(IAPHandler.PENANIMAL_UNLOCK);
			menus.PurchaseAnimals();
			Engine.Run(0.1f);
			True(iap.alertPurchaseSuccessful.activeSelf);
			iap.ButtonPurchaseGood();
			False(iap.mLocalMenu.activeSelf);
			True(menus.IAPSuccessScreen.activeSelf);
			True(PenAnimalStats.CreatureUnlocked(C.Dolphin) && PenAnimalStats.CreatureUnlocked(C.Turtle));
			menus.UnlockFinished();
			True(menus.chooseARVRMode.activeSelf);
			Empty(Engine.Errors);
		}

		[Fact]
		public void RestoringChecksTheStoreButNeitherBuysNorUnlocks()
		{
			BuildPen();
			GoogleIAB.MarkPaid(IAPHandler.PENANIMAL_UNLOCK);
			menus.DoYouHaveThisCard_No();
			menus.RestoreAnimals();
			Engine.Step();
			True(iap.alertCheckingPurchase.activeSelf);
			Engine.Run(0.1f);
			False(iap.alertCheckingPurchase.activeSelf || iap.alertPurchaseSuccessful.activeSelf);
			False(IAPHandler.ownedProducts.ContainsKey(IAPHandler.PENANIMAL_UNLOCK));
			iap.ButtonRestoreBad();
			False(PenAnimalStats.CreatureUnlocked(C.Dolphin));
		}

		[Fact]
		public void CoinShopShowsThePackPriceAndAddsAThousandCoinsWhenPaid()
		{
			GoogleIAB.AddToCatalogue(IAPHandler.COINS_SMALL, "$0.99");
			BuildPen();
			PenCoinShop shop = PenCoinShop.instance;
			shop.PromptBuyCoinsScreen();
			Equal("$0.99", shop.priceLabel.text);
			True(shop.BuyCoinsScreen.activeSelf);
			shop.BuyCoins();
			Engine.Run(0.1f);
			iap.ButtonPurchaseBad();
			Equal(0, PenPlayerStats.playerCoins);

			GoogleIAB.MarkPaid(IAPHandler.COINS_SMALL);
			shop.BuyCoins();
			Engine.Run(0.1f);
			iap.ButtonPurchaseGood();
			Equal(1000, PenPlayerStats.playerCoins);
			True(shop.SuccessScreen.activeSelf && shop.SuccessButton_OpenChest.activeSelf);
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
			True(((GameObject)typeof(IAPHandler).GetField(alert).GetValue(iap)).activeSelf);
			False(iap.alertProcessing.activeSelf);
			Equal(unlocked, IAPHandler.IsProductUnlocked(id));
			Equal(unlocked, PlayerPrefs.GetString("savedUnlocks").Contains(id));
			Equal(unlocked, IAPHandler.ownedProducts.ContainsKey(id));
		}
	}
}
