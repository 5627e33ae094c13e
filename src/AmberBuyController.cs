/*
 * Shows the amber packs from the store product list and sells them through Google in-app billing,
 * opened either plainly or from a purchase popup that waits for an answer. When opened from the
 * popup, packs that would still leave too little amber for the item are disabled. The popup's
 * callback is answered once: with the purchase result after a pack is pressed, or with false if
 * the panel closes before any press. PanelPressed clears the callback and the popup flag before
 * calling the store, so a later Close skips the answer.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class AmberBuyController : MonoBehaviour, IToggleablePanel
{

    public static AmberBuyController Instance;

    private System.Action<bool> popupCallback;
    
    public AmberBuyPanel[] Panels = new AmberBuyPanel[5];
    private bool openedViaPopup = false;
    private bool isActive;

    /// <summary>
    /// Fills panels in step with the product list, so Panels needs at least as many entries as
    /// there are products. With the default minAmber of 0, a plain Open disables only the packs
    /// that have no price.
    /// </summary>
    private void InitPrices(int minAmber = 0)
    {
        var i = 0;
        foreach (var product in StaticData.AppStoreProducts)
        {
            Panels[i].Product = product;
            // An empty price means the store gave none, so the panel shows a grey no-connection
            // label in place of a price.
            Panels[i].Cost.text = string.IsNullOrEmpty(product.Price) ? "NO CONNECTION" : product.Price;
            Panels[i].Cost.color = string.IsNullOrEmpty(product.Price) ? new Color32(155, 155, 155, 255) : new Color32(33, 49, 1, 255);
            Panels[i].Description.text = product.Resources.Amber + " " + LanguageManager.Get("amber");

            if (Panels[i].DescriptionGradient != null)
            {
                Panels[i].DescriptionGradient.text = product.Resources.Amber + LanguageManager.Get("amber");
            }

            // Disabled if owning this pack still leaves less than minAmber: with 10 amber owned, a
            // 30 amber pack and minAmber 50, 40 < 50 and the button is off.
            if (Panels[i].Product.Resources.Amber + CurrencyManager.Resources.Amber < minAmber || string.IsNullOrEmpty(product.Price))
            {
                Panels[i].BuyButton.interactable = false;
            } else
            {
                Panels[i].BuyButton.interactable = true;
            }
                
            i += 1;
        }

    }

    public void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Set by a pack press and reset only when a popup opens again, so Close after a press never
    /// sends the popup a false answer.
    /// </summary>
    private bool sucessfulTransaction = false;

    public void InititalizeAmberPurchase(GameResources priceOfItem, System.Action<bool> callback)
    {
        var minAmber = priceOfItem.GetAmberCost();
        InitPrices(minAmber);
        sucessfulTransaction = false;

        this.openedViaPopup = true;
        this.transform.GetComponent<Animator>().SetTrigger("Open");
        
        this.popupCallback = callback;
    }

    public void PanelPressed(int num)
    {
        sucessfulTransaction = true;
        // The answer belongs to the popup that set it, and is given once.
        var popupCallback = this.popupCallback;
        this.popupCallback = null;
        openedViaPopup = false;

        VillageInterfaceManager.ClosePanel();
        // The store calls back with a result string; only "ok" grants the pack and logs revenue,
        // while the product is consumed either way so it can be bought again.
        PaymentsManager.GooglePurchaseProduct(Panels[num].Product.googleStoreId, (s) =>
        {
            GoogleIAB.consumeProduct(Panels[num].Product.googleStoreId);
            if (s == "ok")
            {
                VillageSoundManager.Instance.Play(VillageSoundManager.Instance.BuyAmberSuccess);
                CurrencyManager.AddResources(Panels[num].Product.Resources, 0f, 2f);
                StaticMethods.LogRevenue(Panels[num].Product.PriceAmount, Panels[num].Product.Resources.Amber);
            }

            if (popupCallback != null)
            {
                popupCallback(s == "ok");
            }
        });
    }

    public void Open()
    {
        this.InitPrices();
        this.transform.GetComponent<Animator>().SetTrigger("Open");
    }

    public void Close()
    {
        // Only a popup opening that no pack press has answered reports false here.
        if (openedViaPopup && !sucessfulTransaction)
        {
            popupCallback(false);
            popupCallback = null;
            openedViaPopup = false;
        }

        this.transform.GetComponent<Animator>().SetTrigger("Close");
    }
}

/// <summary>
/// Holds one pack's UI parts; AmberBuyController fills them and stores the product that pressing
/// this pack buys.
/// </summary>
public class AmberBuyPanel : MonoBehaviour
{
    public Text Cost;
    public Text Description;
    public Text DescriptionGradient;
    public Button BuyButton;
    public AppStoreProduct Product;
}
