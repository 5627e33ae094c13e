using System.Linq;
using UnityEngine;

/// <summary>
/// Boosters bought in the village stay active for the coming run and through it, on the
/// "booster-&lt;Type&gt;" flags of BoosterV2; the run's end uses them up.
/// </summary>
public static class BoosterManager
{
    public static bool BoosterIsActive(BoosterType type)
    {
        return StaticData.Boosters[type].IsActive;
    }

    public static void ActivateBooster(BoosterType type)
    {
        StaticData.Boosters[type].Activate();
        PlayerPrefs.Save();
    }

    public static void DeactivateBooster(BoosterType type)
    {
        StaticData.Boosters[type].Use();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each booster taken into the run counts towards the daily booster quests.
    /// </summary>
    public static void OnGameStart()
    {
        QuestData.BoostersUsedToday.PersistentVal += StaticData.Boosters.Values.Count(b => b.IsActive);
    }

    public static void OnGameEnd()
    {
        foreach (var booster in StaticData.Boosters.Values)
            booster.Use();
        PlayerPrefs.Save();
    }
}
