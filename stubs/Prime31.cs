// Stand-in for the Prime31 Google Play billing plug-in. It answers unpaid: init reports billing
// supported; queryInventory succeeds with the owned purchases (none, unless a test marked a product
// paid and bought it) and the SKUs of the asked ids that the host put in its catalogue; a purchase
// fails as not paid; consuming fails for what is not owned. Only a test's own call (MarkPaid) may
// let a product's purchase succeed. Events are raised on GoogleIABManager as they happen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId { get; set; }
		public string purchaseToken { get; set; }
		public string orderId { get; set; }
		public override string ToString() => "<GooglePurchase> productId: " + productId + ", orderId: " + orderId;
	}

	public class GoogleSkuInfo
	{
		public string productId { get; set; }
		public string price { get; set; }
		public string title { get; set; }
		public override string ToString() => "<GoogleSkuInfo> productId: " + productId + ", price: " + price;
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void Reset()
		{
			billingSupportedEvent = null;
			billingNotSupportedEvent = null;
			queryInventorySucceededEvent = null;
			queryInventoryFailedEvent = null;
			purchaseCompleteAwaitingVerificationEvent = null;
			purchaseSucceededEvent = null;
			purchaseFailedEvent = null;
			consumePurchaseSucceededEvent = null;
			consumePurchaseFailedEvent = null;
		}

		internal static void BillingSupported() => billingSupportedEvent?.Invoke();
		internal static void QuerySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) => queryInventorySucceededEvent?.Invoke(p, s);
		internal static void PurchaseSucceeded(GooglePurchase p) => purchaseSucceededEvent?.Invoke(p);
		internal static void PurchaseFailed(string error, int code) => purchaseFailedEvent?.Invoke(error, code);
		internal static void ConsumeSucceeded(GooglePurchase p) => consumePurchaseSucceededEvent?.Invoke(p);
		internal static void ConsumeFailed(string error) => consumePurchaseFailedEvent?.Invoke(error);
	}

	public static class GoogleIAB
	{
		static readonly Dictionary<string, string> catalogue = new Dictionary<string, string>();
		static readonly HashSet<string> paid = new HashSet<string>();
		static readonly Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();
		static int orders;

		internal static void Reset()
		{
			catalogue.Clear();
			paid.Clear();
			owned.Clear();
			orders = 0;
			GoogleIABManager.Reset();
		}

		/// <summary>Host side: the store lists this product at this price.</summary>
		public static void AddToCatalogue(string productId, string price) => catalogue[productId] = price;
		/// <summary>A test's own call: the user pays for this product, so its next purchase succeeds.</summary>
		public static void MarkPaid(string productId) => paid.Add(productId);

		public static void enableLogging(bool shouldEnable) { }
		public static void init(string publicKey) => GoogleIABManager.BillingSupported();

		public static void queryInventory(string[] skus)
		{
			GoogleIABManager.QuerySucceeded(
				owned.Values.Where(p => skus.Contains(p.productId)).ToList(),
				skus.Where(catalogue.ContainsKey).Select(id => new GoogleSkuInfo { productId = id, price = catalogue[id], title = id }).ToList());
		}

		public static void purchaseProduct(string sku) => purchaseProduct(sku, string.Empty);
		public static void purchaseProduct(string sku, string developerPayload)
		{
			if (owned.ContainsKey(sku)) { GoogleIABManager.PurchaseFailed("Unable to buy item (response: 7:Item Already Owned)", 7); return; }
			if (!paid.Remove(sku)) { GoogleIABManager.PurchaseFailed("Unable to buy item: not paid", 6); return; }
			var purchase = new GooglePurchase { productId = sku, orderId = "order." + ++orders, purchaseToken = "token." + orders };
			owned[sku] = purchase;
			GoogleIABManager.PurchaseSucceeded(purchase);
		}

		public static void consumeProduct(string sku)
		{
			if (owned.TryGetValue(sku, out GooglePurchase purchase))
			{
				owned.Remove(sku);
				GoogleIABManager.ConsumeSucceeded(purchase);
			}
			else GoogleIABManager.ConsumeFailed("Unable to consume " + sku + ": not owned");
		}
	}
}
