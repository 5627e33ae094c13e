using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// UI buttons pass the panel's number, so the order is fixed.
/// </summary>
public enum VillagePanel
{
    Repairs,
    Buildings,
    Boosters,
    Home,
    Equipment,
    AmberShop,
    Options,
    Facebook
}

/// <summary>
/// Opens one village panel at a time. SelectedBuilding is set before the panel's Open and before
/// OnVillagePanelOpen; opening the panel that is already open raises nothing.
/// </summary>
public static class VillageInterfaceManager
{
    private static readonly Dictionary<VillagePanel, Type> panelTypes = new Dictionary<VillagePanel, Type>
    {
        { VillagePanel.Repairs, typeof(RepairBuildingMenu) },
        { VillagePanel.Buildings, typeof(BuildingController) },
        { VillagePanel.Boosters, typeof(BoosterController) },
        { VillagePanel.Home, typeof(HomeTentController) },
        { VillagePanel.Equipment, typeof(EquipmentMenuController) },
        { VillagePanel.AmberShop, typeof(AmberBuyController) },
        { VillagePanel.Options, typeof(PanelToggle) },
        { VillagePanel.Facebook, typeof(FacebookMenuController) }
    };

    private static VillagePanel? openPanel;
    private static UnityEngine.Object openPanelObject;
    private static bool opening;

    /// <summary>
    /// The open panel; none once its scene is gone.
    /// </summary>
    private static VillagePanel? activePanel
    {
        get { return openPanelObject ? openPanel : null; }
        set
        {
            openPanel = value;
            openPanelObject = value == null ? null : (UnityEngine.Object)Find(value.Value);
        }
    }

    public static event Action<VillagePanel> OnVillagePanelOpen;
    public static event Action<VillagePanel> OnVillagePanelClose;

    public static string SelectedBuilding { get; private set; }

    public static bool ThereIsActivePanel
    {
        get { return activePanel != null; }
    }

    public static void OpenPanel(VillagePanel panel)
    {
        OpenPanel(panel, SelectedBuilding, false);
    }

    public static void OpenPanel(VillagePanel panel, bool reopen)
    {
        OpenPanel(panel, SelectedBuilding, reopen);
    }

    /// <summary>
    /// reopen opens the panel again (to refresh it) when it is already the open one. A panel that
    /// hands over to another while opening (Buildings to Repairs) is replaced without a close.
    /// </summary>
    public static void OpenPanel(VillagePanel panel, string buildingId, bool reopen)
    {
        if (activePanel == panel && !opening && !reopen)
            return;

        bool alreadyOpen = activePanel == panel && !opening;
        if (activePanel != null && !alreadyOpen && !opening)
            ClosePanel();

        SelectedBuilding = buildingId;
        activePanel = panel;
        bool outer = !opening;
        opening = true;
        try
        {
            Find(panel).Open();
        }
        finally
        {
            if (outer) opening = false;
        }

        if (activePanel == panel && !alreadyOpen)
        {
            var handler = OnVillagePanelOpen;
            if (handler != null) handler(panel);
        }
    }

    public static void ClosePanel()
    {
        if (activePanel == null)
            return;

        var panel = activePanel.Value;
        activePanel = null;
        Find(panel).Close();

        var handler = OnVillagePanelClose;
        if (handler != null) handler(panel);
    }

    /// <summary>
    /// For a cost that rock and tar don't cover: with amber enough for the whole cost it answers
    /// true at once (the caller pays in amber); otherwise the amber shop replaces the open panel as
    /// a popup for the amber needed, and the answer is whether the amber is there after it. done is
    /// always called. The popup is the open panel, so closing it answers too.
    /// </summary>
    public static void Popup(GameResources cost, Action<bool> done)
    {
        if (CurrencyManager.CanBuyWithAmber(cost))
        {
            done(true);
            return;
        }
        ClosePanel();
        var shop = UnityEngine.Resources.FindObjectsOfTypeAll<AmberBuyController>().First();
        shop.InititalizeAmberPurchase(cost, bought => done(bought && CurrencyManager.CanBuyWithAmber(cost)));
        activePanel = VillagePanel.AmberShop;
    }

    public static void UnsubscribeListeners()
    {
        OnVillagePanelOpen = null;
        OnVillagePanelClose = null;
    }

    private static IToggleablePanel Find(VillagePanel panel)
    {
        return (IToggleablePanel)UnityEngine.Resources.FindObjectsOfTypeAll(panelTypes[panel]).First();
    }
}
