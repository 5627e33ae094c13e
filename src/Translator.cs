/*
 * Keeps a UI Text in the active language by looking up Id in LanguageManager.ActiveLanguage,
 * falling back to the text set in the scene. Awake records that scene text, Start and OnEnable
 * apply the lookup, and the OnLanguageChanged event redraws it later.
 */
using UnityEngine;
using UnityEngine.UI;

internal class Translator : MonoBehaviour
{
    public Text Text;

    public string Id;

    /// <summary>
    /// Captured once in Awake, so it always holds the text the scene was authored with.
    /// </summary>
    private string defaultText;

    public void Awake()
    {
        if (Text == null)
        {
            Text = gameObject.GetComponent<Text>();
        }
        // Awake runs before Start and OnEnable read defaultText, which is why it is captured here.
        defaultText = Text.text;
    }

    public void Start()
    {
        if (Text.IsDestroyed())
        {
            return;
        }

        if (Text == null)
        {
            Text = gameObject.GetComponent<Text>();
        }

        // Before any language is loaded, or when Id has no entry, the authored text is restored.
        if (LanguageManager.ActiveLanguage != null)
        {
            if (LanguageManager.ActiveLanguage.ContainsKey(Id))
            {
                UpdateLanguage();
            }
            else
            {
                Text.text = defaultText;
            }
        }
        else
        {
            Text.text = defaultText;
        }

        // Start runs again from OnEnable, so this subscription is added on each enable.
        LanguageManager.OnLanguageChanged += this.UpdateLanguage;
    }

    private void OnLevelWasLoaded()
    {
        // Removes only this component, leaving the Text itself in place.
        Destroy(this);
    }

    //gets called every time a panel changes, if you are using a manager
    public void OnEnable()
    {
        Start();
    }

    public void UpdateLanguage()
    {
        if (LanguageManager.ActiveLanguage.ContainsKey(Id) && Text != null)
        {
            // An empty translation, as produced for generated keys when dummy text is off, keeps
            // the authored text.
            if (!string.IsNullOrEmpty(LanguageManager.ActiveLanguage[Id]))
            {
                Text.text = LanguageManager.ActiveLanguage[Id];
            }
            else
            {
                Text.text = defaultText;
            }
        }
    }

}
