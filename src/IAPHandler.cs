/*
 * Sells and restores in-app products through the GoogleIAB billing plugin and keeps the set of
 * unlocked products, saved to PlayerPrefs as a comma-separated string. The static MakePurchase and
 * RestorePurchase show a modal menu, store the product in workingPurchaseID and start coroutines.
 * Those coroutines check reachability, then either re-run billing init or send the store request.
 * The plugin callbacks wired in Start move the flow on: billing support starts an inventory query,
 * and a successful query fills prices and owned products, then buys or restores the pending
 * product. Purchase and consume callbacks unlock products and switch alerts, and the Button
 * methods close the menu and raise the finish events. The static purchase and restore calls go
 * through the instance i, which Awake assigns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Prime31;

public class IAPHandler : MonoBehaviour
{
	public const string VRMODE_UNLOCK = "com.telranix.sealifebook.vrmode";
	public const string PENANIMAL_UNLOCK = "com.telranix.sealifebook.penunlock";
	public const string COINS_SMALL = "com.telranix.sealifebook.coinpacksmall";

	/// <summary>
	/// Every inventory query asks the store for exactly these products.
	/// </summary>
	private static string[] productIDS = new string[] { VRMODE_UNLOCK, PENANIMAL_UNLOCK, COINS_SMALL };
	
	/// <summary>
	/// Loaded from PlayerPrefs in Awake and grown only by UnlockProduct, which never adds the coin
	/// pack.
	/// </summary>
	public static List<string> unlockedProducts;
	/// <summary>
	/// Store price strings keyed by product ID. Null until the first inventory query succeeds, then
	/// replaced on each success.
	/// </summary>
	private static Dictionary<string, string> priceByProductID;
	/// <summary>
	/// Maps product ID to purchase token for products the store reports as owned and for products
	/// bought this session. Entries are added or overwritten here, never removed.
	/// </summary>
	private static Dictionary<string, string> _ownedProducts;
	
	public static string[] productIDs { get { return productIDS; } }
	
	public GameObject mLocalMenu;
	public GameObject alertProcessing;
	public GameObject alertCheckingPurchase;
	public GameObject alertCannotPurchase;
	public GameObject alertPurchaseFail;
	public GameObject alertPurchaseCancelled;
	public GameObject alertPurchaseSuccessful;
	public GameObject alertPurchaseRestored;
	public GameObject alertRestoreFailed;
	public GameObject alertPurchaseNotFound;
	public GameObject alertStoreListFail;
	
	/// <summary>
	/// Null until a purchase succeeds, then holds that purchase's token.
	/// </summary>
	private static string _lastPurchaseOrderID = null;
	
	public static string lastPurchaseOrderID { get { return _lastPurchaseOrderID; } }

	/// <summary>
	/// Set by RestorePurchase and cleared by the restore buttons. The inventory handler reads it to
	/// choose between buying and restoring the pending product.
	/// </summary>
	private static bool isRestoringPurchase;
	
	/// <summary>
	/// Assigned in Awake. MakePurchase and RestorePurchase dereference it, so they need this
	/// component to have woken first.
	/// </summary>
	public static IAPHandler i;

	/// <summary>
	/// Becomes true only in the billing-supported handler. Until then the coroutines call init
	/// again instead of sending a request.
	/// </summary>
	private bool canMakeRequests;

	/// <summary>
	/// Returns false, rather than throwing, when the list has not been loaded yet.
	/// </summary>
	public static bool IsProductUnlocked(string productID)
	{
		if (unlockedProducts == null) return false;
		return unlockedProducts.Contains(productID);
	}

	/// <summary>
	/// Null before any inventory query succeeds, and also for IDs the store did not return.
	/// </summary>
	public static string GetFormattedPrice(string productID)
	{
		if (priceByProductID == null) return null;
		if (priceByProductID.ContainsKey(productID))
			return priceByProductID[productID];
		return null;
	}
	
	public void UnlockProduct(string productID)
	{
		// The coin pack is consumed on purchase, so it is never recorded as unlocked.
		if (productID == COINS_SMALL) return;
		
		if (unlockedProducts == null)
		{
			unlockedProducts = new List<string>();
		}
		
		// A duplicate returns here, so PlayerPrefs is rewritten only when the list grows.
		if (unlockedProducts.Contains(productID)) return;
		unlockedProducts.Add(productID);
		
		// Each entry gets a trailing comma, e.g. [a, b] is saved as "a,b,".
		StringBuilder sb = new StringBuilder();
		foreach (string p in unlockedProducts)
		{
			sb.Append(p);
			sb.Append(",");
		}
		
		PlayerPrefs.SetString("savedUnlocks", sb.ToString());
	}
	
	#region Events
	public delegate void GetProducts(Dictionary<string, string> ownedProducts);
	public delegate void PurchaseFinished(bool wasSuccessful, string productID);
	public delegate void RestoreFinished(bool wasSuccessful, string productID);

	public static event PurchaseFinished OnPurchaseFinished;
	public static event RestoreFinished OnRestoreFinished;
	public static event GetProducts OnGetProducts;

	/// <summary>
	/// ID of the request in progress, or empty when none is pending. The inventory and
	/// purchase-failed handlers check it before acting.
	/// </summary>
	private string workingPurchaseID = string.Empty;
	
	public static Dictionary<string, string> ownedProducts { get { return _ownedProducts; } }
	
	/// <summary>
	/// Set by the first successful inventory query and never cleared.
	/// </summary>
	private static bool _isGetProductsFinished = false;
	public static bool isGetProductsFinished { get { return _isGetProductsFinished;  } }
	
	#endregion Events

	#region Android Stuff

	void Awake()
	{
		i = this;
		
		mLocalMenu.SetActive(false);
		
		_ownedProducts = new Dictionary<string, string>();
		
		string savedUnlocks = PlayerPrefs.GetString("savedUnlocks", string.Empty);
		// "a,b," splits into [a, b, ""], and an empty saved string gives [""]. The RemoveAll below
		// strips those empty entries, leaving [a, b] or an empty list.
		string[] products = savedUnlocks.Split(',');
		unlockedProducts = new List<string>();
		unlockedProducts.AddRange(products);
		unlockedProducts.RemoveAll(obj => obj.Length == 0);

		StringBuilder sb = new StringBuilder("unlocked categories: ");
		if (unlockedProducts.Count > 0)
		{
			foreach (string p in unlockedProducts)
			{
				sb.Append("\n");
				sb.Append(p);
			}
		}
		Debug.Log(sb.ToString());
	}

	void OnDisable()
	{
		if (mLocalMenu.activeSelf)
			mLocalMenu.SetActive(false);
		
		// Hides every alert so none is left visible when the component is enabled again.
		HideAlertMenus();
	}
	
	void OnDestroy()
	{
		// Unsubscribes from the static manager events, which would otherwise keep calling handlers
		// on this destroyed object.
		RemoveListeners();
	}

	void HideAlertMenus()
	{
		if (alertProcessing.activeSelf)
			alertProcessing.SetActive(false);
		if (alertCheckingPurchase.activeSelf)
			alertCheckingPurchase.SetActive(false);
		if (alertPurchaseFail.activeSelf)
			alertPurchaseFail.SetActive(false);
		if (alertPurchaseCancelled.activeSelf)
			alertPurchaseCancelled.SetActive(false);
		if (alertPurchaseSuccessful.activeSelf)
			alertPurchaseSuccessful.SetActive(false);
		if (alertPurchaseRestored.activeSelf)
			alertPurchaseRestored.SetActive(false);
		if (alertRestoreFailed.activeSelf)
			alertRestoreFailed.SetActive(false);
		if (alertPurchaseNotFound.activeSelf)
			alertPurchaseNotFound.SetActive(false);
		if (alertCannotPurchase.activeSelf)
			alertCannotPurchase.SetActive(false);
		if (alertStoreListFail.activeSelf)
			alertStoreListFail.SetActive(false);
	}
	
	public static void MakePurchase(string productID)
	{
		i.HideAlertMenus();
		
		i.mLocalMenu.SetActive(true);
		i.workingPurchaseID = productID;
		
		// In the editor on macOS or Windows no store request is made, and the success alert is
		// shown at once.
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			i.alertPurchaseSuccessful.SetActive(true);
			return;
		}
		i.StartCoroutine(i.MakePurchaseCo(productID));
	}
	
	private IEnumerator MakePurchaseCo(string productID)
	{
		workingPurchaseID = productID;
		yield return null;

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			alertCannotPurchase.SetActive(true);
			yield break;
		}

		// If billing is not ready, init is called again and the coroutine stops. The
		// billing-supported handler then queries inventory, and the inventory handler buys
		// workingPurchaseID, so the purchase goes on without a second call.
		if (!canMakeRequests)
		{
			alertProcessing.SetActive(true);
			
			yield return null;
			GoogleIAB.init(key);

			yield break;
		}
		
		alertProcessing.SetActive(true);

		yield return null;
		// The outcome arrives through the purchase-succeeded or purchase-failed handler.
		GoogleIAB.purchaseProduct(productID);
	}
	
	public static void RestorePurchase(string productID)
	{
		i.HideAlertMenus();
		
		i.mLocalMenu.SetActive(true);
		i.workingPurchaseID = productID;

		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
		{
			i.alertPurchaseSuccessful.SetActive(true);
			return;
		}
		// Set before the coroutine starts, so that the inventory handler takes the restore path
		// when the query returns.
		isRestoringPurchase = true;
		i.StartCoroutine(i.RestorePurchaseCo(productID));
	}
	
	private IEnumerator RestorePurchaseCo(string productID)
	{
		yield return null;

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			alertCannotPurchase.SetActive(true);
			yield break;
		}
		
		if (!canMakeRequests)
		{
			alertProcessing.SetActive(true);
			
			yield return null;
			GoogleIAB.init(key);

			yield break;
		}

		alertCheckingPurchase.SetActive(true);
		
		yield return null;
		// A restore is a fresh inventory query. The succeeded handler then checks whether
		// workingPurchaseID is among the owned products.
		GoogleIAB.queryInventory(productIDS);
	}
	
	/// <summary>
	/// Raises both finish events with success while workingPurchaseID still holds the product, then
	/// clears it and closes the menu and alerts.
	/// </summary>
	public void ButtonPurchaseGood()
	{
		if (OnPurchaseFinished != null)
			OnPurchaseFinished(true, workingPurchaseID);
		
		if (OnRestoreFinished != null)
			OnRestoreFinished(true, workingPurchaseID);
		
		workingPurchaseID = string.Empty;
		
		mLocalMenu.SetActive(false);
		HideAlertMenus();
	}
	
	/// <summary>
	/// Only purchase listeners hear of the failure, and isRestoringPurchase is left as it is.
	/// </summary>
	public void ButtonPurchaseBad()
	{
		if (OnPurchaseFinished != null)
			OnPurchaseFinished(false, workingPurchaseID);
		
		workingPurchaseID = string.Empty;
		
		mLocalMenu.SetActive(false);
		HideAlertMenus();
	}
	
	public void ButtonRestoreGood()
	{
		if (OnRestoreFinished != null)
			OnRestoreFinished(true, workingPurchaseID);
		
		// With this cleared, later inventory results go back to the buy path for a pending
		// product.
		isRestoringPurchase = false;
		workingPurchaseID = string.Empty;
		
		mLocalMenu.SetActive(false);
		HideAlertMenus();
	}
	
	public void ButtonRestoreBad()
	{
		if (OnRestoreFinished != null)
			OnRestoreFinished(false, workingPurchaseID);
		
		isRestoringPurchase = false;
		workingPurchaseID = string.Empty;

		mLocalMenu.SetActive(false);
		HideAlertMenus();
	}
	
	/// <summary>
	/// Removes every subscriber from both finish events instead of notifying them, so listeners
	/// must subscribe again for later requests.
	/// </summary>
	public void ButtonOtherBad()
	{
		OnPurchaseFinished = null;
		OnRestoreFinished = null;		
		
		workingPurchaseID = string.Empty;
		
		mLocalMenu.SetActive(false);
		HideAlertMenus();
	}
	
	private void Start()
	{
		// Listeners are attached before init, so the billing-supported or not-supported callback
		// that init leads to has a handler.
		SetupListeners();
		GoogleIAB.enableLogging(true);
		GoogleIAB.init(key);
	}
	private string key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	
	/// <summary>
	/// Marks billing ready and queries inventory at once. The checking alert stays up until one of
	/// the inventory handlers hides it.
	/// </summary>
	private void HandleGoogleIABManager_billingSupportedEvent()
	{
		alertProcessing.SetActive(false);
		alertCheckingPurchase.SetActive(true);
		
		canMakeRequests = true;
		
		GoogleIAB.queryInventory(productIDS);
	}
	
	private void HandleGoogleIABManager_billingNotSupportedEvent(string response)
	{
		alertCheckingPurchase.SetActive(false);
		alertCannotPurchase.SetActive(true);
		
		Debug.Log("IAB not supported - " + response);
	}
	
	private void HandleGoogleIABManager_queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		alertCheckingPurchase.SetActive(false);
		
		Debug.Log("Query Succeed");
		
		priceByProductID = new Dictionary<string, string>();
		foreach (GoogleSkuInfo sku in skus)
		{
			// Add throws on a repeated product ID. The map is new for each query, so results from
			// earlier queries cannot collide.
			priceByProductID.Add(sku.productId, sku.price);
		}
		
		for (int i=0; i<purchases.Count; i++)
		{
			GooglePurchase purchase = purchases[i];
			// The indexer overwrites, so repeated queries refresh tokens instead of throwing.
			_ownedProducts[purchase.productId] = purchase.purchaseToken;
			Debug.Log("PURCHASE STATUS:\n" + purchase);
		}
		
		_isGetProductsFinished = true;
		if (OnGetProducts != null)
			OnGetProducts(_ownedProducts);
		
		// A request left pending by init or restore goes on here. The buy path calls
		// purchaseProduct, and the restore path unlocks the product if it is owned or shows the
		// not-found alert.
		if (workingPurchaseID != string.Empty)
		{
			if (!isRestoringPurchase)
				GoogleIAB.purchaseProduct(workingPurchaseID);
			else if (_ownedProducts.ContainsKey(workingPurchaseID))
			{
				UnlockProduct(workingPurchaseID);
				alertPurchaseRestored.SetActive(true);
			}
			else
				alertPurchaseNotFound.SetActive(true);
		}
	}
	
	private void HandleGoogleIABManager_queryInventoryFailedEvent(string error)
	{
		Debug.Log( "Query Error:\n" + error );
		alertCheckingPurchase.SetActive(false);
		
		alertRestoreFailed.SetActive(true);
	}
	
	private void HandleGoogleIABManager_purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
	{
		Debug.Log("Purchase Data: " + purchaseData + "\nSignature: " + signature);
	}
	
	private void HandleGoogleIABManager_purchaseSucceededEvent(GooglePurchase purchase)
	{
		_lastPurchaseOrderID = purchase.purchaseToken;
		
		switch (purchase.productId)
		{
		// The coin pack is consumed instead of unlocked. The consume handlers then close the
		// processing alert.
		case "com.telranix.sealifebook.coinpacksmall":
			GoogleIAB.consumeProduct(purchase.productId);
			break;
			
		default:
			alertProcessing.SetActive(false);
			alertPurchaseSuccessful.SetActive(true);
			
			_ownedProducts.Add(purchase.productId, purchase.purchaseToken);
			
			// NEW add to unlock
			UnlockProduct(purchase.productId);
			break;
		}
		
		Debug.Log("Coin Purchase here");
	}
	
	private void HandleGoogleIABManager_purchaseFailedEvent(string error, int code)
	{
		alertProcessing.SetActive(false);
		// The error text is matched by substring, not by the code argument, and the first branch
		// that matches decides the outcome.
		if (error.Contains("1005"))
		{
			alertPurchaseCancelled.SetActive(true);
			Debug.Log("Purchase Fail Error 1005?:\n" + error);
		}
		else if (error.Contains("response: 7"))
		{
			// With a pending product, that product is consumed and the consume handlers finish
			// with a success or failure alert. With none pending, only the log line runs.
			if (workingPurchaseID != string.Empty)
			{
				alertProcessing.SetActive(true);
				
				// product already purchased, consume it so purchase will succeed again
				GoogleIAB.consumeProduct(workingPurchaseID);
			}
			Debug.Log("Forcing Success: Purchase Exists:\n" + error);
		}
		else
		{
			Debug.Log("Purchase Fail Error:\n" + error);
			alertPurchaseFail.SetActive(true);
		}
	}
	
	private void HandleGoogleIABManager_consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		// For the coin pack UnlockProduct returns at once, so this only closes processing and
		// shows success.
		UnlockProduct(purchase.productId);
		
		alertProcessing.SetActive(false);
		alertPurchaseSuccessful.SetActive(true);
	}
	
	private void HandleGoogleIABManager_consumePurchaseFailedEvent(string error)
	{
		alertProcessing.SetActive(false);
		alertPurchaseFail.SetActive(true);
	}

	/// <summary>
	/// Each subscription here has a matching removal in RemoveListeners, and the two lists must
	/// stay in step.
	/// </summary>
	private void SetupListeners()
	{
		GoogleIABManager.billingSupportedEvent += HandleGoogleIABManager_billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += HandleGoogleIABManager_billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += HandleGoogleIABManager_queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += HandleGoogleIABManager_queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += HandleGoogleIABManager_purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += HandleGoogleIABManager_purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += HandleGoogleIABManager_purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += HandleGoogleIABManager_consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += HandleGoogleIABManager_consumePurchaseFailedEvent;
	}
	
	private void RemoveListeners()
	{
		GoogleIABManager.billingSupportedEvent -= HandleGoogleIABManager_billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= HandleGoogleIABManager_billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= HandleGoogleIABManager_queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= HandleGoogleIABManager_queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= HandleGoogleIABManager_purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= HandleGoogleIABManager_purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= HandleGoogleIABManager_purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= HandleGoogleIABManager_consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= HandleGoogleIABManager_consumePurchaseFailedEvent;
	}
	#endregion Android Stuff
}
