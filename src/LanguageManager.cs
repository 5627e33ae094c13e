/*
 * Loads translations from a JSON text resource and merges the chosen language into one shared
 * key-to-text dictionary that UI code reads through Get or directly. ChangeLanguage lazily creates
 * that dictionary and caches the resource, parses the file into per-language objects, copies the
 * selected language's pairs in, and then raises OnLanguageChanged so listeners such as Translator
 * can redraw. PopulateKeysList builds keys from game data (buildings, weapons, skills, boosters,
 * quests, zones, zone rewards) and registers each through AddWord, which both records the key and
 * sets its current value. IsLanguageSupported matches a Unity SystemLanguage to LanguageType by
 * enum name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

internal class LanguageManager
{
    /// <summary>
    /// When false, generated keys get empty values, which Translator treats as "keep the default
    /// text"; when true they get the source name or description.
    /// </summary>
    private static bool enableDummyText = false;

    /// <summary>
    /// Loaded on the first ChangeLanguage call and reused afterwards, so edits to the resource at
    /// run time are not picked up.
    /// </summary>
    private static TextAsset translationFile;

    /// <summary>
    /// Stays null until ChangeLanguage runs; Get dereferences it without a check, so it must not be
    /// called before the first language load.
    /// </summary>
    public static Dictionary<string, string> ActiveLanguage;

    /// <summary>
    /// Several codes can point to the same language, for example both "BG" and "MKD" give
    /// Bulgarian.
    /// </summary>
    public static Dictionary<string, LanguageType> CountryToLanguageMap = new Dictionary<string, LanguageType>
        {
            {"BG", LanguageType.Bulgarian},
            {"MKD", LanguageType.Bulgarian},
            {"US", LanguageType.English},
            {"UK", LanguageType.English},
            {"PL", LanguageType.Polish},
            {"TK", LanguageType.Turkish},
            {"HU", LanguageType.Hungarian},
            {"RU", LanguageType.Russian},
            {"RO", LanguageType.Romanian}
        };

    public static Dictionary<string, Dictionary<string, string>> AllLanguages;

    /// <summary>
    /// This list must include all of the unique building, weapon, skill, titles and other keys so they can be included by default in the language file
    /// </summary>
    private static List<string> availableKeys = new List<string>
        {
            "repair-building",
            "reset-progress",
            "jungle",
            "unlock",
            "level",
            "booster-active",
            "booster-locked",
            "achievements",
            "credits",
            "video",
            "options",
            "loading",
            "friends",
            "amber",
            "attack",
            "spell",
            "shield",
            "login-with-fb-and-get",
            "amber-packs",
            "get-reward",
            "bonkos-shop",
            "complete-all-text",
            "complete",
            "invite-friends-to-get-amber",
            "connect-to-invite-friends",
            "invite-friends",
            "3-amber-for-each-friend",
            "choose-your-equipment",
            "no-resources-use-amber",
            "finish-intro-to-unlock",
            "reach-level",
            "to-unlock",
            "leaderboard",
            "daily-quests",
            "finish-current-zone-and-unlock",
            "beat-the-shaman-and-save-me",
            "dove-wings",
            "dove-wings-buy",
            "continue",
            "go-home",
            "blocked",
            "hp",
            "repair",
            "locked",
            "buy",
            "upgrade",
            "reward",
            "plus-100-percent-hp",
            "plus-extra-flight",
            "lets-fight-tutorial",
            "charge-tutorial-text",
            "bonko-resources-text",
            "building-level-1-required",
            "skill-unlocked",
            "quest-completed",
            "building-unlocked",
            "zone-discovered",
            "tap-to-continue",
            "get-from",
        };

    /// <summary>
    /// Raised at the end of a successful ChangeLanguage, after the dictionary has been updated.
    /// </summary>
    public static event Action OnLanguageChanged;

    /// <summary>
    /// A missing key returns a visible placeholder made from the key: "hp" gives "HP_ph".
    /// </summary>
    public static string Get(string key)
    {
        if (ActiveLanguage.ContainsKey(key))
        {
            return ActiveLanguage[key];
        }
        return key.ToUpper() + "_ph";
    }

    /// <summary>
    /// Merges rather than replaces: keys that the new language lacks keep the text from the
    /// previously loaded language.
    /// </summary>
    public static void ChangeLanguage(LanguageType lang)
    {
        if (ActiveLanguage == null)
        {
            ActiveLanguage = new Dictionary<string, string>();
        }

        if (translationFile == null)
        {
            translationFile = Resources.Load<TextAsset>("Text/Languages");
        }

        // With an empty file the method returns early, so ActiveLanguage keeps its old contents,
        // the event is not raised and StaticData.ActiveLanguage is not changed.
        if (string.IsNullOrEmpty(translationFile.text))
        {
            GenerateEmptyTranslationFile();
            return;
        }

        var languages = Json.Deserialize(translationFile.text) as Dictionary<string, object>;

        // The top-level JSON key must be the enum name of lang (for example "Polish"); if it is
        // absent, the dictionary indexer throws KeyNotFoundException.
        var translations = languages[lang.ToString()] as Dictionary<string, object>;

        foreach (KeyValuePair<string, object> kv in translations)
        {
            if (ActiveLanguage.ContainsKey(kv.Key))
            {
                // Values are stored through ToString, so a JSON number such as 3 becomes the
                // string "3".
                ActiveLanguage[kv.Key] = kv.Value.ToString();
            }
            else
            {
                ActiveLanguage.Add(kv.Key, kv.Value.ToString());
            }
        }
        // Listeners run before StaticData.ActiveLanguage is updated, so a handler that reads that
        // field still sees the previous language.
        LanguageChangedHandler();
        StaticData.ActiveLanguage = lang;
    }

    public static void LanguageChangedHandler()
    {
        if (OnLanguageChanged != null)
        {
            OnLanguageChanged.Invoke();
        }
    }

    /// <summary>
    /// This method populates the list of available strings so they can be included by default in the LanguageFile.
    /// This makes translating easier and localization friendly as it removes the need for developers to include new strings in the file manually everytime. The keys are generated by the game.
    /// </summary>
    private static void PopulateKeysList()
    {
        foreach (KeyValuePair<string, VillageBuildingV2> s in StaticData.VillageBuildings)
        {
            // Keys are a prefix plus the item's identifier, for example building number 4 gives
            // "building-4".
            string key = "building-" + s.Value.BuildingNumber;
            AddWord(key, enableDummyText ? s.Value.Name : string.Empty);
        }

        foreach (KeyValuePair<string, WeaponV2> s in StaticData.Weapons)
        {
            string key = "weapon-" + s.Value.Id;
            AddWord(key, enableDummyText ? s.Value.Name : string.Empty);
            availableKeys.Add(key);
        }

        foreach (KeyValuePair<string, SkillV2> s in StaticData.Skills)
        {
            string key = "skill-" + s.Value.Id;
            AddWord(key, enableDummyText ? s.Value.Name : string.Empty);
        }

        foreach (KeyValuePair<string, SkillV2> s in StaticData.Skills)
        {
            // A second pass over the same skills adds the description key, for example
            // "skill-7-description" next to "skill-7".
            string key = "skill-" + s.Value.Id + "-description";
            AddWord(key, enableDummyText ? s.Value.Description : string.Empty);
        }

        foreach (KeyValuePair<BoosterType, BoosterV2> s in StaticData.Boosters)
        {
            string key = "booster-" + s.Value.Type;
            AddWord(key, enableDummyText ? s.Value.Name : string.Empty);
        }

        foreach (KeyValuePair<BoosterType, BoosterV2> s in StaticData.Boosters)
        {
            string key = "booster-" + s.Value.Type + "-description";
            AddWord(key, enableDummyText ? s.Value.Description : string.Empty);
        }

        foreach (KeyValuePair<QuestType, Quest> s in StaticData.QuestsByType)
        {
            string key = "quest-" + s.Value.Type + "-description";
            AddWord(key, enableDummyText ? s.Value.ObjectiveString : string.Empty);
        }

        foreach (Zone s in StaticData.ZoneThresholds.Keys)
        {
            // Spaces become hyphens and the text is lower-cased, so a zone whose text is "Big
            // Lake" gives "zone-big-lake".
            string key = "zone-" + s.ToString().Replace(" ", "-").ToLower();
            AddWord(key, enableDummyText ? s.ToString() : string.Empty);
        }

        var i = 0;
        foreach (string s in HomeTentController.ZoneRewards)
        {
            // The pre-increment numbers rewards from 1, so the first entry is "zone-1-reward".
            var key = "zone-" + ++i + "-reward";
            // A null reward string is stored as empty when dummy text is on.
            AddWord(key, enableDummyText ? s ?? string.Empty : string.Empty);
        }
    }

    /// <summary>
    /// Adds the key to the known list once and sets its value, overwriting any translation already
    /// loaded for that key.
    /// </summary>
    private static void AddWord(string key, string value)
    {
        if (!availableKeys.Contains(key))
        {
            availableKeys.Add(key);
        }

        if (!ActiveLanguage.ContainsKey(key))
        {
            ActiveLanguage.Add(key, value);
        }
        else
        {
            ActiveLanguage[key] = value;
        }
    }

    public static bool IsLanguageSupported(SystemLanguage lang)
    {
        foreach (object language in Enum.GetValues(typeof(LanguageType)))
        {
            // Matching is by enum name text, so a SystemLanguage counts as supported only if
            // LanguageType has a member spelled exactly the same.
            if (language.ToString() == lang.ToString())
            {
                return true;
            }
        }
        return false;
    }

    public static void GenerateEmptyTranslationFile()
    {
    }

}
