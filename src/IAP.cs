/*
 * Handles the in-app purchase of a 100-hint pack through OpenIAB and credits the hints to the
 * GameController. Awake subscribes the handlers to OpenIAB's static events and starts
 * initialisation; once billing is reported supported, the inventory is queried and any owned
 * purchase of SKU is consumed. BuyHints starts a purchase only after that report, a successful
 * purchase is consumed too, and each successful consumption adds 100 hints. OnDestroy unbinds the
 * service and removes every subscription.
 */
using UnityEngine;
using OnePF;

public class IAP : MonoBehaviour
{
    /// <summary>
    /// Used both as the product id mapped for the Google store and as the id compared against
    /// purchase Sku values.
    /// </summary>
    public const string SKU = "hints_100";
    public const string PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    private GameController gameController;

    /// <summary>
    /// Set only by billingSupportedEvent; until then BuyHints does nothing.
    /// </summary>
    private bool billingSupported = false;


    // Use this for initialization
    void Start()
    {
        // Needs a scene object tagged GameController carrying a GameController component;
        // consumePurchaseSucceededEvent credits hints through it.
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    /// <summary>
    /// Subscribing before InitIAP means no event raised once initialisation starts is missed.
    /// </summary>
    void Awake()
    {
        // Listen to all events for illustration purposes
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
        OpenIABEventManager.transactionRestoredEvent += OnTransactionRestored;
        OpenIABEventManager.restoreSucceededEvent += OnRestoreSucceeded;
        OpenIABEventManager.restoreFailedEvent += OnRestoreFailed;
        InitIAP();
    }

    /// <summary>
    /// The events belong to the type, not this instance, so without removing the handlers a
    /// destroyed IAP would still be called.
    /// </summary>
    void OnDestroy()
    {
        OpenIAB.unbindService();

        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
        OpenIABEventManager.transactionRestoredEvent -= OnTransactionRestored;
        OpenIABEventManager.restoreSucceededEvent -= OnRestoreSucceeded;
        OpenIABEventManager.restoreFailedEvent -= OnRestoreFailed;
    }

    /// <summary>
    /// SKU is mapped to the same id on the Google store before init is called.
    /// </summary>
    public void InitIAP()
    {
        // Map the SKU to the store name.  Can be called multiple times with different Stores and SKUs.       
        OpenIAB.mapSku(SKU, OpenIAB_Android.STORE_GOOGLE, SKU);

        var options = new Options();
        options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, PUBLIC_KEY);
        OpenIAB.init(options);
    }

    /// <summary>
    /// Silently ignored until billing is reported supported; the hints are granted later, by the
    /// consume handler, not here.
    /// </summary>
    public void BuyHints()
    {
        if (billingSupported)
        {
            DebugText.Write("Purchasing: " + SKU);
            DebugText.ClearTxt(20);
            OpenIAB.purchaseProduct(SKU, string.Empty);
        }
    }

    /// <summary>
    /// Querying the inventory right after billing is confirmed lets any owned but unconsumed
    /// purchase of SKU be consumed and credited.
    /// </summary>
    private void billingSupportedEvent()
    {
        billingSupported = true;
        Debug.Log("Billing Supported");
        DebugText.ClearTxt(10);

        Debug.Log("Querying Inventory");
        OpenIAB.queryInventory();
    }

    private void billingNotSupportedEvent(string error)
    {
        Debug.Log("Billing Not Supported " + error);
        DebugText.ClearTxt(10);
    }

    private void queryInventorySucceededEvent(Inventory inventory)
    {
        Debug.Log("Inventory Succeeded: " + inventory);

        // Check purchases
        foreach (Purchase p in inventory.GetAllPurchases())
        {
            Debug.Log("   Found purchase sku=" + p.Sku + ", orderId=" + p.OrderId);
            // Only this SKU is consumed; other owned products are just logged.
            if (p.Sku == SKU)
            {
                DebugText.Write("   Consuming unused purchase (" + p.Sku + ")");
                DebugText.ClearTxt(10);
                OpenIAB.consumeProduct(p);
            }
        }
    }

    private void queryInventoryFailedEvent(string error)
    {
        Debug.Log("Query Inventory Failed " + error);
    }

    /// <summary>
    /// A purchase is credited only after its consumption succeeds, not here.
    /// </summary>
    private void purchaseSucceededEvent(Purchase purchase)
    {
        DebugText.ClearTxt(20);
        Debug.Log("Purchase Succeeded: " + purchase + " SKU=" + purchase.Sku);
        if (purchase.Sku == SKU)
        {
            Debug.Log("Consuming: " + purchase);
            OpenIAB.consumeProduct(purchase);
        }
    }

    private void purchaseFailedEvent(string error)
    {
        DebugText.Write("Purchase Failed: " + error);
        DebugText.ClearTxt(20);
    }

    /// <summary>
    /// Every successful consumption, whether from a new purchase or from the inventory check, adds
    /// 100 hints.
    /// </summary>
    private void consumePurchaseSucceededEvent(Purchase purchase)
    {
        Debug.Log("Consume Purchase Succeeded " + purchase);
        gameController.AddHints(100);
    }

    private void consumePurchaseFailedEvent(string error)
    {
        DebugText.Write("Consume Purchase Failed " + error);
        DebugText.ClearTxt(20);
    }

    private void OnTransactionRestored(string sku)
    {
        DebugText.Write("Transaction restored: " + sku);
        DebugText.ClearTxt(20);
    }

    private void OnRestoreSucceeded()
    {
        DebugText.Write("Transactions restored successfully");
        DebugText.ClearTxt(20);
    }

    private void OnRestoreFailed(string error)
    {
        DebugText.Write("Transaction restore failed: " + error);
        DebugText.ClearTxt(20);
    }

    public bool BillingSupported()
    {
        return this.billingSupported;
    }
}
