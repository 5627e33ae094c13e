/*
 * A quest whose progress and eligibility come from assigned delegates. IsComplete calls Value on
 * each read and compares it with Threshold, so Value must be set first. The objective text comes
 * from "quest-<Type>-description", or else from the setter's fallback.
 */
using System;

public class Quest
{
    public GameResources Reward;
    string fallbackString;
    public Func<bool> IsEligible;
    public Func<int> Value;
    public bool IsComplete { get { return Value() >= Threshold; } }
    public string ObjectiveString
    {
        get
        {
            if (LanguageManager.ActiveLanguage.ContainsKey("quest-" + Type.ToString()
                + "-description"))
            {
                return LanguageManager.ActiveLanguage["quest-" + Type.ToString() + "-description"];
            }
            else
                return fallbackString;
        }

        set
        {
            fallbackString = value;
        }
    }
    public int Threshold;
    public int RewardAmount;
    public QuestType Type;
    public ResourceType RewardType;
}
