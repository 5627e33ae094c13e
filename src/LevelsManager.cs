/*
 * Applies purchases of skills, weapon levels and building levels, charging amber or resources when
 * TakesCash is on and then raising the matching purchased event. Each purchase writes the new
 * state to PlayerPrefs under the item's Id before the event fires, so listeners can read the saved
 * value. When a cost check fails, nothing is written and no event fires.
 */
using System;
using UnityEngine;

public static class LevelsManager
{
    /// <summary>
    /// When false, every purchase is granted for free and no currency check is made.
    /// </summary>
    public static bool TakesCash = true;
    public static event Action<WeaponV2> OnWeaponPurchased;
    public static event Action<VillageBuildingV2> OnBuildingPurchased;
    public static event Action<SkillV2> OnSkillPurchased;

    public static void LearnSkill(SkillV2 skill, bool takesAmber = false)
    {
        // A skill with no Cost is also granted free, even while TakesCash is on.
        if (TakesCash && skill.Cost != null)
        {
            // If amber is requested but cannot cover the cost, the code falls through and tries
            // ordinary resources instead.
            if(takesAmber && CurrencyManager.CanBuyWithAmber(skill.Cost))
            {
                CurrencyManager.RemoveAmber(skill.Cost.GetAmberCost());
                PlayerPrefs.SetInt(skill.Id, 1);
                OnSkillPurchasedHandler(skill);
            }
            else if (CurrencyManager.CanBuy(skill.Cost))
            {
                CurrencyManager.RemoveResources(skill.Cost, 0, 1);
                PlayerPrefs.SetInt(skill.Id, 1);
                OnSkillPurchasedHandler(skill);
            }
        }
        else
        {
            PlayerPrefs.SetInt(skill.Id, 1);
            OnSkillPurchasedHandler(skill);
        }
    }

    public static void LevelUpWeapon(WeaponV2 weapon, bool takesAmber = false)
    {
        // The saved level selects the cost entry, for example saved level 2 uses ResourceCost[2],
        // while the value written back is weapon.Level + 1.
        var lvl = PlayerPrefs.GetInt(weapon.Id, 0);
        // Level 13 is the cap: at that level or above, or with no cost table, the call does
        // nothing, even with TakesCash off.
        if (weapon.Level < 13 && weapon.ResourceCost != null)
        {
            if (TakesCash)
            {
                if (takesAmber && CurrencyManager.CanBuyWithAmber(weapon.ResourceCost[lvl]))
                {
                    CurrencyManager.RemoveAmber(weapon.ResourceCost[lvl].GetAmberCost());
                    PlayerPrefs.SetInt(weapon.Id, weapon.Level + 1);
                    OnWeaponPurchasedHandler(weapon);
                }
                else if (CurrencyManager.CanBuy(weapon.ResourceCost[lvl]))
                {
                    CurrencyManager.RemoveResources(weapon.ResourceCost[lvl], 0, 1);
                    PlayerPrefs.SetInt(weapon.Id, weapon.Level + 1);
                    OnWeaponPurchasedHandler(weapon);
                }
            }
            else
            {
                PlayerPrefs.SetInt(weapon.Id, weapon.Level + 1);
                OnWeaponPurchasedHandler(weapon);
            }
        }
    }

    public static void BuildBuilding(VillageBuildingV2 building, bool takesAmber = false)
    {
        // As with weapons, the saved level indexes the cost table and building.Level + 1 is what
        // gets stored.
        var lvl = PlayerPrefs.GetInt(building.Id, 0);
        if (TakesCash && building.ResourceCost != null)
        {
            if (building.Id == StaticData.BuildingId.Dino.ToString() && !StaticData.DinoUnlocked)
            {
                StaticData.DinoUnlocked = true;
            }

            if (takesAmber && CurrencyManager.CanBuyWithAmber(building.ResourceCost[lvl]))
            {
                CurrencyManager.RemoveAmber(building.ResourceCost[lvl].GetAmberCost());
                PlayerPrefs.SetInt(building.Id, building.Level + 1);
                OnBuildingPurchasedHandler(building);
            }
            else if (CurrencyManager.CanBuy(building.ResourceCost[lvl]))
            {
                CurrencyManager.RemoveResources(building.ResourceCost[lvl], 0, 1);
                PlayerPrefs.SetInt(building.Id, building.Level + 1);
                OnBuildingPurchasedHandler(building);
            }
        }
        else
        {
            PlayerPrefs.SetInt(building.Id, building.Level + 1);
            OnBuildingPurchasedHandler(building);
        }
    }

    private static void OnWeaponPurchasedHandler(WeaponV2 obj)
    {
        // The delegate is copied to a local before the null check so that an unsubscribe between
        // the check and the call cannot leave a null delegate to invoke.
        var handler = OnWeaponPurchased;
        if (handler != null) handler(obj);
    }

    private static void OnBuildingPurchasedHandler(VillageBuildingV2 obj)
    {
        var handler = OnBuildingPurchased;
        if (handler != null) handler(obj);
    }

    private static void OnSkillPurchasedHandler(SkillV2 obj)
    {
        var handler = OnSkillPurchased;
        if (handler != null) handler(obj);
    }
}
