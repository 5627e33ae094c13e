/*
 * A skill whose damage figures grow with the booster named by EffectingType while that booster is
 * active. Its display text comes from the language table under "skill-" keys. IsUnlocked compares
 * the static unlock level for Id with the player's current level. HasBeenUnlocked reads a stored
 * "<Id>-unlocked" flag written by SetUnlocked, so the two can differ, and IsLearned reads yet
 * another flag.
 */
using UnityEngine;

public class SkillV2
{
    int damage;
    int extraDamage;
    public int PowerValue;
    /// <summary>
    /// A generic id used both for playerprefs and for translations
    /// </summary>
    public string Id;
    public int Damage
    {
        get
        {
            if (BoosterManager.BoosterIsActive(EffectingType))
            {
                // Adds Amount percent of the stored value, truncated: damage 50 with a booster
                // Amount of 20 gives 50 + (int)(50 * 0.2) = 60. The setter stores the unboosted
                // value, so the boost is never compounded.
                return damage + (int)(damage * (StaticData.Boosters[EffectingType].Amount / 100f));
            }
            return damage;
        }
        set
        {
            damage = value;
        }
    }

    public int ExtraDamage
    {
        get
        {
            if (BoosterManager.BoosterIsActive(EffectingType))
            {
                // Applies the same percentage rule as Damage to the stored extra damage.
                return extraDamage + (int)(extraDamage * (StaticData.Boosters[EffectingType].Amount / 100f));
            }
            return extraDamage;
        }
        set
        {
            extraDamage = value;
        }
    }
    public string SkillIconPath;
    public string ParticleSystem;
    string fallbackName;
    string fallbackDescription;
    public bool IsUnlocked
    {
        get
        {
            return StaticData.UnlockLevelsById[Id] <= StaticData.CurrentPlayerLevel;
        }
    }
    public bool HasBeenUnlocked
    {
        get
        {
            return PlayerPrefs.GetInt(Id + "-unlocked", 0) > 0;
        }
    }
    public void SetUnlocked(bool unlocked)
    {
        PlayerPrefs.SetInt(Id + "-unlocked", unlocked ? 1 : 0);
    }
    public string Description
    {
        get
        {
            if (LanguageManager.ActiveLanguage.ContainsKey("skill-"+Id + "-description"))
            {
                return LanguageManager.ActiveLanguage["skill-"+Id + "-description"];
            }
            else
                return fallbackDescription;
        }

        set{
            fallbackDescription = value;
        }
    }
    /// <summary>
    /// what the player sees
    /// </summary>
    public string Name
    {
        get
        {
            if (LanguageManager.ActiveLanguage.ContainsKey("skill-" + Id))
            {
                return LanguageManager.ActiveLanguage["skill-" + Id];
            }
            else
                return fallbackName;
        }

        set
        {
            fallbackName = value;
        }
    }

    public GameResources Cost;
    public BoosterType EffectingType;
    public SkillPosition SkillPosition;
    public float Duration;
    public int Chance;
    public float TickTime;
    public int NumberOfTicks;
    public SkillType SkillType;
    public bool IsLearned
    {
        get
        {
            // The learned flag is stored under the bare Id, separate from the "<Id>-unlocked" key;
            // any positive value counts as learned.
            return PlayerPrefs.GetInt(Id, 0) > 0;
        }
    }
}
