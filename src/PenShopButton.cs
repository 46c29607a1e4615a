/*
 * One shop item button. It shows the localized name and effectiveCost and greys itself out with
 * myBlocker when ButtonBlockCheck gives a reason. On click it either reports that reason or passes
 * itself to PenShop.BuyItem. The same check runs on enable and again on click, so a state change
 * in between is caught.
 */
using UnityEngine;

public class PenShopButton : MonoBehaviour
{

    public PenShop penShop;

    public PenShop.PurchaseCategory myCategory;

    public string productName;
    public float productCost;
    public UILabel nameLabel;
    public UILabel costLabel;
    public int productGrade;

    public GameObject myBlocker;

    public GameObject myBlockerCheck;

    public float effectiveCost
    {
        get
        {
            // The cost rises by 20% of the base price for each animal of the selected creature
            // already released; for example, productCost 100 with 2 released gives 100 + 100 * 2 *
            // 0.2 = 140.
            return productCost + productCost * PenPlayerStats.AnimalsReleased(PenModeController.selectedCreature) * 0.2f;
        }
    }

	void OnEnable () {
        nameLabel.text = LanguageDictionary.GetText(productName);
        // The labels are rebuilt each time the button is enabled, so the cost shown follows the
        // current release count.
        costLabel.text = LanguageDictionary.GetText("Cost") + ": " + effectiveCost;

        string blockReason = ButtonBlockCheck ();
        myBlocker.SetActive(blockReason != string.Empty);

        if (myBlockerCheck != null) {
            myBlockerCheck.SetActive(false);
        }

        // Raised by ButtonBlockCheck when a baby is already added; the plain blocker is then
        // hidden and myBlockerCheck shown in its place.
        if (overrideSpecialCircumstanceCheck) {
            overrideSpecialCircumstanceCheck = false;
            myBlocker.SetActive(false);
            myBlockerCheck.SetActive(true);
        }
    }

    /// <summary>
    /// Reset at the start of each ButtonBlockCheck and raised only when a baby is already added;
    /// OnEnable consumes it.
    /// </summary>
    bool overrideSpecialCircumstanceCheck = false;

    /// <summary>
    /// Returns string.Empty when the item may be bought, otherwise a localized reason. With no
    /// active pen, nothing is blocked.
    /// </summary>
    public string ButtonBlockCheck () {

        overrideSpecialCircumstanceCheck = false;

        if (PenController.activePen == null) {
            return string.Empty;
        }

        if (myCategory == PenShop.PurchaseCategory.FirstAid) {
            if (productName == "Medicine" && !PenQuestController.animalSick) {
                return LanguageDictionary.GetText("MedicineError");
            } else if (productName == "ShopVet" && !PenQuestController.animalHurt) {
                return LanguageDictionary.GetText("ShopVetError");
            }
        } else if (myCategory == PenShop.PurchaseCategory.Repair) {
            if (productName == "Toy" && !PenQuestController.toyRepair) {
                return LanguageDictionary.GetText("RepairToyError");
            } else if (productName == "Camera" && !PenQuestController.cameraRepair) {
                return LanguageDictionary.GetText("RepairCameraError");
            } else if (productName == "Fence" && !PenQuestController.fenceRepair) {
                return LanguageDictionary.GetText("RepairFenceError");
            }
        } else if (myCategory == PenShop.PurchaseCategory.Upgrade) {
            if (productName == "AddMate" && PenAnimalStats.MateAdded(PenController.activePen.myAnimal.creatureType)) {
                return LanguageDictionary.GetText("AddMateError");
            } else if (productName == "AddBaby") {
                if (!PenAnimalStats.MateAdded(PenController.activePen.myAnimal.creatureType)) {
                    return LanguageDictionary.GetText("AddBabyMateError");
                } else if (PenAnimalStats.BabyAdded(PenController.activePen.myAnimal.creatureType)) {
                    overrideSpecialCircumstanceCheck = true;
                    return LanguageDictionary.GetText("AddBabyError");
                }
            } else if (productName == "BiggerPen" && PenAnimalStats.LargePenUnlocked(PenController.activePen.myAnimal.creatureType)) {
                return LanguageDictionary.GetText("UpgradePenError");
            } else if (productName == "FundRelease") {
                // Release needs full happiness (0.99 and up) and a mate.
                if (PenAnimalStats.GetHappinessValue(PenController.activePen.myAnimal.creatureType) < .99f ||
                    !PenAnimalStats.MateAdded(PenController.activePen.myAnimal.creatureType)) {
                    return LanguageDictionary.GetText("ReleaseAnimalError");
                }
            }
        }

        return string.Empty;
    }

    void OnClick ()
    {
        // Checked again at click time. A blocked item plays the fail sound and shows the reason as
        // a center notification instead of buying.
        string whyBlocked = ButtonBlockCheck();
        if (whyBlocked != string.Empty) {
            penShop.PlayFailSound();

            PenCaretakerController.i.SetCenterNotification(whyBlocked);

        } else {
            penShop.BuyItem(this);
        }
    }

}
