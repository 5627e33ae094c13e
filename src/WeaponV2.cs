/// <summary>
/// Weapon data whose level is read from player prefs under Id. Damage is BaseDamage plus
/// UpgradeDamage per level, and EffectiveDamage adds the active booster's Amount as a truncated
/// percentage. For example, base 10, upgrade 5 and level 2 give 20, and a booster Amount of 50
/// raises that to 30. The display name comes from "weapon-" plus Id, or else from the setter's
/// value.
/// </summary>
public class WeaponV2
{
    public string Id;
    public GameResources[] ResourceCost;
    string fallbackName;
    /// <summary>
    /// what the player sees
    /// </summary>
    public string Name
    {
        get
        {
            if (LanguageManager.ActiveLanguage != null && LanguageManager.ActiveLanguage.ContainsKey("weapon-" + Id))
            {
                return LanguageManager.ActiveLanguage["weapon-" + Id];
            }
            else
                return fallbackName;
        }
        set
        {
            fallbackName = value;
        }
    }
    public string WeaponIconPath;
    public int BaseDamage;
    public int UpgradeDamage;
    public BoosterType EffectingType;
    public int PositionInHierarchy;
    public bool IsUnlocked
    {
        get
        {
            return StaticData.UnlockLevelsById[Id] <= StaticData.CurrentPlayerLevel;
        }
    }
    public SkillV2[] Skills;
    public int Level
    {
        get
        {
            // With no default given, an unset key reads as 0, so a new weapon starts at level 0.
            return UnityEngine.PlayerPrefs.GetInt(Id);
        }
    }
    public int Damage
    {
        get
        {
            return BaseDamage + Level * UpgradeDamage;
        }
    }
    public int EffectiveDamage
    {
        get
        {
            if (BoosterManager.BoosterIsActive(EffectingType))
            {
                return Damage + (int)(Damage * (StaticData.Boosters[EffectingType].Amount / 100f));
            }
            return Damage;
        }
    }
}
