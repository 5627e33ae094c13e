using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;

/// <summary>
/// Google Play billing for the amber packs: Init asks the store for their prices (an empty price
/// shows the pack as unavailable); a purchase answers "ok" or the store's error.
/// </summary>
public static class PaymentsManager
{
    private static bool subscribed;
    private static Action<string> purchaseCallback;

    public static void Init()
    {
        if (!subscribed)
        {
            subscribed = true;
            GoogleIABManager.queryInventorySucceededEvent += OnInventory;
            GoogleIABManager.purchaseSucceededEvent += purchase => Answer("ok");
            GoogleIABManager.purchaseFailedEvent += (error, response) => Answer(error);
        }
        GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        GoogleIAB.queryInventory(StaticData.AppStoreProducts.Select(p => p.googleStoreId).ToArray());
    }

    public static void GooglePurchaseProduct(string sku, Action<string> callback)
    {
        purchaseCallback = callback;
        GoogleIAB.purchaseProduct(sku);
    }

    private static void OnInventory(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        foreach (var sku in skus)
        {
            foreach (var product in StaticData.AppStoreProducts.Where(p => p.googleStoreId == sku.productId))
                product.Price = sku.price;
            StaticData.CurrencyCode = sku.priceCurrencyCode;
        }
    }

    private static void Answer(string result)
    {
        var callback = purchaseCallback;
        purchaseCallback = null;
        if (callback != null) callback(result);
    }
}
