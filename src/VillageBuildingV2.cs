/*
 * Village building data. Level is read from player prefs under Id and defaults to 0. The display
 * name comes from "building-" plus the BuildingNumber enum name, and falls back to the setter's
 * value when no language table is loaded or the key is missing.
 */
using UnityEngine;

public class VillageBuildingV2
{
    public string BackpanelTexture;
    public string[] BuildingLevels;

    public int Level
    {
        get
        {
            return PlayerPrefs.GetInt(Id, 0);
        }
    }
    public string Id;
    string fallbackName;
    /// <summary>
    /// what the player sees
    /// </summary>
    public string Name
    {
        get
        {
            if (LanguageManager.ActiveLanguage != null && LanguageManager.ActiveLanguage.ContainsKey("building-" + BuildingNumber.ToString()))
            {
                return LanguageManager.ActiveLanguage["building-" + BuildingNumber.ToString()];
            }
            else
                return fallbackName;
        }
        set
        {
            fallbackName = value;
        }
    }
    public string BuildingNameLanguageId;

    public StaticData.BuildingId BuildingNumber { get; set; }

    public GameResources[] ResourceCost;
    public WeaponV2[] Weapons;


}
