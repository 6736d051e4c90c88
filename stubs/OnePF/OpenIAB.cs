// Stand-in for the OpenIAB billing plug-in (not the plug-in): no store is reached. The store answers
// through OpenIABEventManager's events on a later frame; a purchase fails, since nothing was paid.
// Only a test's own call to PayNextPurchase makes the next purchase succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Options
	{
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public class Purchase
	{
		public string Sku { get; internal set; }
		public string OrderId { get; internal set; }

		public override string ToString()
		{
			return "Purchase sku=" + Sku + ", orderId=" + OrderId;
		}
	}

	public class Inventory
	{
		private List<Purchase> purchases;

		internal Inventory(List<Purchase> purchases)
		{
			this.purchases = purchases;
		}

		public List<Purchase> GetAllPurchases()
		{
			return purchases;
		}

		public override string ToString()
		{
			return "Inventory purchases=" + purchases.Count;
		}
	}

	public static class OpenIAB
	{
		private static HashSet<string> skus = new HashSet<string>();
		private static List<Purchase> owned = new List<Purchase>();
		private static bool paid;
		private static int orders;

		/// <summary>
		/// This stub ignores storeName and storeSku and only records the sku as known, unlike
		/// OpenIAB, which maps the sku to the store's own sku.
		/// </summary>
		public static void mapSku(string sku, string storeName, string storeSku)
		{
			skus.Add(sku);
		}

		/// <summary>
		/// This stub ignores the options and their store keys and always reports billing as
		/// supported a frame later, unlike OpenIAB, which binds to the store's billing service with
		/// them.
		/// </summary>
		public static void init(Options options)
		{
			OpenIABEventManager.Later(OpenIABEventManager.BillingSupported);
		}

		public static void queryInventory()
		{
			Inventory inventory = new Inventory(new List<Purchase>(owned));
			OpenIABEventManager.Later(() => OpenIABEventManager.QueryInventorySucceeded(inventory));
		}

		/// <summary>
		/// Fails unless a test called PayNextPurchase; a paid purchase is held until consumed.
		/// </summary>
		public static void purchaseProduct(string sku, string developerPayload)
		{
			if (!skus.Contains(sku)) {
				OpenIABEventManager.Later(() => OpenIABEventManager.PurchaseFailed("Unknown sku " + sku));
			} else if (!paid) {
				OpenIABEventManager.Later(() => OpenIABEventManager.PurchaseFailed("Payment declined, nothing was paid"));
			} else {
				paid = false;
				Purchase purchase = new Purchase { Sku = sku, OrderId = "order-" + (++orders) };
				owned.Add(purchase);
				OpenIABEventManager.Later(() => OpenIABEventManager.PurchaseSucceeded(purchase));
			}
		}

		public static void consumeProduct(Purchase purchase)
		{
			if (owned.Remove(purchase)) {
				OpenIABEventManager.Later(() => OpenIABEventManager.ConsumePurchaseSucceeded(purchase));
			} else {
				OpenIABEventManager.Later(() => OpenIABEventManager.ConsumePurchaseFailed("Not owned: " + purchase));
			}
		}

		/// <summary>
		/// Empty in this stub, unlike OpenIAB, which unbinds from the store's billing service here.
		/// </summary>
		public static void unbindService()
		{
		}

		/// <summary>
		/// For tests only: the next purchase is paid.
		/// </summary>
		public static void PayNextPurchase()
		{
			paid = true;
		}
	}

	/// <summary>
	/// The scene's event object: its Update delivers the store's answers given in earlier frames.
	/// </summary>
	public class OpenIABEventManager : MonoBehaviour
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;
		public static event Action<string> transactionRestoredEvent;
		public static event Action restoreSucceededEvent;
		public static event Action<string> restoreFailedEvent;

		private static List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();

		internal static void Later(Action answer)
		{
			answers.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
		}

		void Update()
		{
			List<KeyValuePair<int, Action>> due = answers.FindAll(a => a.Key < Time.frameCount);
			answers.RemoveAll(a => a.Key < Time.frameCount);
			foreach (KeyValuePair<int, Action> a in due) {
				a.Value();
			}
		}

		internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void QueryInventorySucceeded(Inventory inventory) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }
		internal static void PurchaseSucceeded(Purchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
		internal static void PurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
		internal static void ConsumePurchaseSucceeded(Purchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
		internal static void ConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	}
}
