// Stand-in for Prime31's Google In-App Billing plug-in (GoogleIAB, GoogleIABManager, and its Prime31 types): a billing
// service, not rebuilt. It answers unpaid: every purchase fails unless a test's own call has approved
// it with ApproveNextPurchase. Prices come only from the catalogue a run gives in Prices.
using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;

namespace Prime31
{
    public class GoogleSkuInfo
    {
        public string productId;
        public string price;
        public string priceCurrencyCode;
    }

    public class GooglePurchase
    {
    }
}

public static class GoogleIABManager
{
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
    internal static void Inventory(List<GoogleSkuInfo> skus) => queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), skus);
    internal static void Purchased(GooglePurchase p) => purchaseSucceededEvent?.Invoke(p);
    internal static void Failed(string error, int response) => purchaseFailedEvent?.Invoke(error, response);
}

public static class GoogleIAB
{
    /// <summary>The store's catalogue: sku to (price text, currency code). Empty unless a run gives it.</summary>
    public static readonly Dictionary<string, (string price, string currency)> Prices = new Dictionary<string, (string, string)>();
    public static readonly List<string> Attempts = new List<string>();
    private static bool approveNext;

    /// <summary>A test's own call: the next purchase succeeds.</summary>
    public static void ApproveNextPurchase() => approveNext = true;

    public static void init(string publicKey) { }

    public static void queryInventory(string[] skus) =>
        GoogleIABManager.Inventory(skus.Where(Prices.ContainsKey).Select(s => new GoogleSkuInfo { productId = s, price = Prices[s].price, priceCurrencyCode = Prices[s].currency }).ToList());

    public static void purchaseProduct(string sku)
    {
        Attempts.Add(sku);
        if (approveNext)
        {
            approveNext = false;
            GoogleIABManager.Purchased(new GooglePurchase());
        }
        else
        {
            Debug.Log("GoogleIAB: the purchase of " + sku + " is refused (the billing stand-in takes no payment)");
            GoogleIABManager.Failed("the billing stand-in takes no payment", 6);
        }
    }

    public static void consumeProduct(string sku) { }
}
