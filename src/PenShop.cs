/*
 * Handles shop purchases. BuyItem charges the button's effectiveCost, closes the shop and plays a
 * success or fail clip; on success, PurchaseItem applies the item according to its category.
 * SetCategory and SelectCategory switch which category panel shows, closing the shop when the
 * already open category is chosen again, and CloseShop resets every category.
 */
using UnityEngine;

public class PenShop : MonoBehaviour {
    
    public enum PurchaseCategory {None, Food, Clean, FirstAid, Repair, Upgrade};

    public PenShopCategory[] categories;

    public GameObject shopArea;

    public AudioClip purchaseSuccessSound;
    public AudioClip purchaseFailSound;

    public GameObject[] foodGroups;

    public PenQuestController questController;

    public void BuyItem (PenShopButton _purchaseItemStats) {

        // Stopping first lets a new clip replace one still playing; each branch swaps in its clip,
        // and it is played once at the end.
        GetComponent<AudioSource>().Stop();

        // Coins are removed before the item's effect is applied, and the stats GUI is refreshed
        // between the two steps.
        if (PenPlayerStats.RemoveCoins(_purchaseItemStats.effectiveCost))  {
            GetComponent<AudioSource>().clip = purchaseSuccessSound;
            CloseShop();

            PenModeGUI.i.UpdateStats();

            PurchaseItem(_purchaseItemStats);

        } else {
            // When there are not enough coins, a prompt appears and the shop still closes.
            PenCoinShop.instance.PromptNotEnoughCoinsScreen();
            GetComponent<AudioSource>().clip = purchaseFailSound;

            CloseShop();
        }
        GetComponent<AudioSource>().Play();

    }

    public void PlayFailSound () {
        GetComponent<AudioSource>().Stop();
        GetComponent<AudioSource>().clip = purchaseFailSound;
        GetComponent<AudioSource>().Play();
    }

    void PurchaseItem (PenShopButton _purchaseItemStats) {

        if (_purchaseItemStats.myCategory == PenShop.PurchaseCategory.Food) {

            // Food purchases progress LunchTime and then feed the pen's animal at the bought
            // grade.
            PenModeController.i.medalController.ProgressAchievement(PenMedals.MedalList.LunchTime, 0);

            PenController.activePen.FeedAnimal(_purchaseItemStats.productGrade);
        } else if (_purchaseItemStats.myCategory == PenShop.PurchaseCategory.Clean) {
            PenController.activePen.PurifyWater(_purchaseItemStats.productGrade);
        } else if (_purchaseItemStats.myCategory == PenShop.PurchaseCategory.FirstAid || _purchaseItemStats.myCategory == PenShop.PurchaseCategory.Repair) {

            // First-aid and repair items are passed by product name to the quest controller.
            // "Medicine" also progresses DrSea, and every repair progresses FixerUpper.
            if (_purchaseItemStats.myCategory == PenShop.PurchaseCategory.FirstAid) {
                if (_purchaseItemStats.productName == "Medicine") {
                    PenModeController.i.medalController.ProgressAchievement(PenMedals.MedalList.DrSea, 1);
                }
            }

            if (_purchaseItemStats.myCategory == PenShop.PurchaseCategory.Repair) {
                PenModeController.i.medalController.ProgressAchievement(PenMedals.MedalList.FixerUpper, 1);
            }
            
            questController.BuyFromShop(_purchaseItemStats.productName);

        } else if (_purchaseItemStats.myCategory == PenShop.PurchaseCategory.Upgrade) {

            // Upgrades dispatch on product name, and an unmatched name does nothing. Of the
            // upgrades, only FundRelease is also reported to the quest controller.
            if (_purchaseItemStats.productName == "AddMate") {
                PenController.activePen.AddMate();
            } else if (_purchaseItemStats.productName == "AddBaby") {
                PenController.activePen.AddBaby();
            } else if (_purchaseItemStats.productName == "BiggerPen") {
                PenController.activePen.UpgradePen();
            } else if (_purchaseItemStats.productName == "FundRelease") {
                PenController.activePen.FundRelease();
                questController.BuyFromShop(_purchaseItemStats.productName);
            }
        }
    }

    public void SelectCategory () {
        foreach (PenShopCategory c in categories) {
            // UIButton.current is the NGUI button being clicked, so this lookup works only when
            // called from a button's click handler.
            if (UIButton.current.gameObject == c.gameObject) {
                SetCategory(c.myCategory);
                break;
            }
        }
    }

    public void SetCategory (PenShop.PurchaseCategory _category, bool _keepOpen = false) {
        bool shouldShowShop = true;

        // Only the food group whose index equals the animal's foodGroup stays shown; for example,
        // foodGroup 1 shows foodGroups[1] and hides the rest.
        if (_category == PurchaseCategory.Food) {
            for (int i = 0; i < foodGroups.Length; i++) {
                foodGroups[i].SetActive(PenController.activePen.myAnimal.foodGroup == i);
            }
        }

        foreach (PenShopCategory c in categories) {

            // Choosing the category that is already open closes the shop instead, unless _keepOpen
            // is set. The loop can stop there because CloseShop has already reset every category.
            if (c.myCategory == _category && c.categoryAndOpen && !_keepOpen) {
                CloseShop();
                shouldShowShop = false;
                break;
            } else {
                c.SetCategoryActive(_category);
            }
        }

        if (shouldShowShop) {
            shopArea.SetActive(true);
        }
    }

    public void CloseShop () {
        shopArea.SetActive(false);
        foreach (PenShopCategory c in categories) {
                c.SetCategoryActive(PenShop.PurchaseCategory.None);
        }
    }
}
