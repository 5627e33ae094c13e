/*
 * Shows the repair dialog for one village building and builds it when asked. OpenBuilding looks
 * the building up by name, logs the visit and fills in its first cost entry, then shows either a
 * locked state with the reason or an unlocked repair button. RepairBuilding builds the building
 * straight away when resources allow, or first goes through a purchase popup, and then opens the
 * Home or Buildings panel. Close and RepairBuilding rely on currentBuilding, which only
 * OpenBuilding sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RepairBuildingMenu : MonoBehaviour, IToggleablePanel
{
    public Sprite Lock;
    public Image BuildingIcon;
    public Image BackdropIcon;
    public Image BackdropButtonColor;
    public Text TarCost;
    public Text RockCost;
    public Text Description;
    public Text TarCostBg;
    public Text RockCostBg;
    public Text BuildingName;
    public Text BuildingNameBg;
    public Button UnlockButton;
    public MenuLogic MenuLogic;
    public Text ButtonText;

    /// <summary>
    /// Null until OpenBuilding has run; Close dereferences it for its log entry.
    /// </summary>
    private VillageBuildingV2 currentBuilding;

    public void Open()
    {
        this.OpenBuilding(VillageInterfaceManager.SelectedBuilding);
    }

    public void OpenBuilding(string buildingName)
    {
        gameObject.SetActive(true);
        transform.GetComponent<Animator>().SetTrigger("Open");
        // A name missing from VillageBuildings makes the indexer throw KeyNotFoundException.
        currentBuilding = StaticData.VillageBuildings[buildingName];
        Dictionary<CustomDimension, string> dimensions = new Dictionary<CustomDimension, string>()
        {
            { CustomDimension.BuildingType, currentBuilding.Name }
        };
        StaticMethods.LogEvent("OpenRepairMenu", "Player", "Open", dimensions: dimensions);
        StaticMethods.LogScreen("RepairScreen");
        BuildingNameBg.text = currentBuilding.Name;
        // ResourceCost[0] is the cost shown here and the one checked in RepairBuilding.
        TarCostBg.text = currentBuilding.ResourceCost[0].Tar.ToString();
        RockCostBg.text = currentBuilding.ResourceCost[0].Rock.ToString();

        // Locked when the player level is below the Waterfalls threshold for the Dino building or
        // below the Hills threshold for Booster, or when the tutorial is on and the building is
        // neither Attack nor Home.
        if ((currentBuilding.BuildingNumber == StaticData.BuildingId.Dino && StaticData.CurrentPlayerLevel < StaticData.ZoneThresholds[Zone.Waterfalls])
            || (currentBuilding.BuildingNumber == StaticData.BuildingId.Booster && StaticData.CurrentPlayerLevel < StaticData.ZoneThresholds[Zone.Hills])
            || (VillageTutorialController.Enabled && buildingName != "Attack" && buildingName != "Home"))
        {
            // Dino needs the Waterfalls threshold and every other building the Hills one; when
            // only the tutorial locks it, this value is computed but the tutorial text is shown
            // instead. For example, Booster with a Hills threshold of 5 reads the reach-level
            // text, a space and 5.
            int requiredLevel = currentBuilding.BuildingNumber == StaticData.BuildingId.Dino ? StaticData.ZoneThresholds[Zone.Waterfalls] : StaticData.ZoneThresholds[Zone.Hills];
            Description.text = VillageTutorialController.Enabled ? LanguageManager.Get("finish-intro-to-unlock") : LanguageManager.Get("reach-level") + " " + requiredLevel;
            ButtonText.text = LanguageManager.Get("locked");
            UnlockButton.interactable = false;
            ButtonText.color = new Color32(176, 176, 176, 255);
            BuildingIcon.overrideSprite = Lock;
        }
        else
        {
            // Index 1 of the building's sprite list is used as the unlocked preview.
            BuildingIcon.overrideSprite = BuildingController.SpritesByBuilding[currentBuilding.Id][1];
            UnlockButton.interactable = true;
            ButtonText.color = new Color32(8, 43, 5, 255);
            Description.text = LanguageManager.ActiveLanguage["level"] + " 1";
            ButtonText.text = LanguageManager.Get("repair");
        }
    }

    public void Close()
    {
        Dictionary<CustomDimension, string> dimensions = new Dictionary<CustomDimension, string>()
        {
            { CustomDimension.BuildingType, currentBuilding.Name }
        };
        StaticMethods.LogEvent("CloseRepairMenu", "Player", "Close", dimensions: dimensions);
        StaticMethods.LogScreen("VillageScreen");
        // Only triggers the close animation; the object stays active here.
        transform.GetComponent<Animator>().SetTrigger("Close");
    }

    public void RepairBuilding()
    {
        // Only an unbuilt building (Level below 1) is handled; for a built one the method does
        // nothing.
        if (currentBuilding.Level < 1 && CurrencyManager.Resources.CanBuy(currentBuilding.ResourceCost[0]))
        {
            LevelsManager.BuildBuilding(currentBuilding, false);
            VillageInterfaceManager.ClosePanel();
            MenuLogic.RepairBuilding((int) currentBuilding.BuildingNumber);
            if (currentBuilding.BuildingNumber == StaticData.BuildingId.Home)
            {
                VillageInterfaceManager.OpenPanel(VillagePanel.Home, false);
            }
            else
            {
                VillageInterfaceManager.OpenPanel(VillagePanel.Buildings, currentBuilding.Id, false);
            }
        }
        else if (currentBuilding.Level < 1 && !CurrencyManager.Resources.CanBuy(currentBuilding.ResourceCost[0]))
        {
            // When the cost can't be met, the popup reports through its callback whether the
            // resources were obtained; only on success is the building built, with true instead of
            // false as BuildBuilding's second argument, and this path does not call ClosePanel
            // first.
            VillageInterfaceManager.Popup(currentBuilding.ResourceCost[0], success =>
            {
                if (success)
                {
                    LevelsManager.BuildBuilding(currentBuilding, true);
                    MenuLogic.RepairBuilding((int) currentBuilding.BuildingNumber);

                    if (currentBuilding.BuildingNumber == StaticData.BuildingId.Home)
                    {
                        VillageInterfaceManager.OpenPanel(VillagePanel.Home, false);
                    }
                    else
                    {
                        VillageInterfaceManager.OpenPanel(VillagePanel.Buildings, currentBuilding.Id, false);
                    }
                }
            });
        }
    }
}
