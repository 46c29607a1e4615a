using UnityEngine;

/// <summary>
/// One shop tab. SetCategoryActive shows its items and highlight only when the given category is
/// its own, and categoryAndOpen reports whether the tab is selected with its items visible.
/// </summary>
public class PenShopCategory : MonoBehaviour {
    public PenShop.PurchaseCategory myCategory;
    public GameObject myItems;

    public GameObject mySelectedHighlight;

    bool categoryActive = false;

    public bool categoryAndOpen {
        get {
            return categoryActive && myItems.activeSelf;
        }
    }

    public void SetCategoryActive(PenShop.PurchaseCategory _category) {
        categoryActive = (_category == myCategory);
        myItems.SetActive(categoryActive);
        mySelectedHighlight.SetActive(categoryActive);
    }

    
}
