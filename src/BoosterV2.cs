/*
 * Describes one booster. Its display text comes from the active language table, keyed by its type,
 * and falls back to values assigned through the setters. Its active state lives in player prefs
 * under "booster-" plus the type name. Activate writes 1 there and Use writes 0, so IsActive stays
 * true across sessions until Use is called.
 */
using System;

public class BoosterV2
{
    public BoosterType Type;
    public float Amount;
    public string BoosterTranslationId;
    public string SpritePath;

    string fallbackName;
    public string Description
    {
        get
        {
            // The key looked up is "booster-<Type>-description". If the key is absent, this
            // returns whatever was last assigned through the setter, which may be null.
            if (LanguageManager.ActiveLanguage.ContainsKey("booster-" + Type.ToString() + "-description"))
            {
                return LanguageManager.ActiveLanguage["booster-" + Type.ToString() + "-description"];
            }
            else
                return fallbackDescription;
        }

        set{
            fallbackDescription = value;
        }
    }
    string fallbackDescription;
    public string Name
    {
        get
        {
            if (LanguageManager.ActiveLanguage.ContainsKey("booster-"+ Type.ToString()))
            {
                return LanguageManager.ActiveLanguage["booster-"+ Type.ToString()];
            }
            else
                return fallbackName;
        }
        set
        {
            fallbackName = value;
        }
    }

    public bool IsActive 
    {
        get
        {
            return UnityEngine.PlayerPrefs.GetInt("booster-"+ Type.ToString(), 0) > 0;
        }
    }
    
	public Func<bool> CanUse;
    public GameResources Cost;

    public void Activate()
    {
        UnityEngine.PlayerPrefs.SetInt("booster-"+ Type.ToString(), 1);
    }
    public void Use()
    {
        UnityEngine.PlayerPrefs.SetInt("booster-"+ Type.ToString(), 0);
    }
}
