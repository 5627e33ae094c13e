/*
 * Manages the daily quest set stored in PlayerPrefs as "ActiveQuest1", "ActiveQuest2" and so on,
 * plus a matching "Completed" flag for each. CheckActiveQuests subscribes a one-shot handler and
 * then starts a server time request; when the time arrives and the issue time is more than a day
 * old, new quests are generated unless some completed quest is still unclaimed. GenerateQuests
 * resets the daily counters, stamps the issue time from the stored server time and draws distinct
 * eligible quest types. CompleteQuest pays the quest's reward and marks its slot claimed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

internal static class QuestManager
{
    /// <summary>
    /// Set only by the CheckActiveQuests handler; GenerateQuests called before that stamps the
    /// default DateTime value.
    /// </summary>
    private static DateTime now;
    public static void GenerateQuests()
    {
        QuestData.ResetAll();
        StaticData.QuestsIssueDateTime = now;
        var usedQuests = new List<QuestType>();

        // make one quest for each active quest slot
        for (int i = 1; i <= StaticData.ActiveQuests.Length; i++)
        {
            // Starting at 0 means type 0 is taken without a draw when it is eligible and unused.
            var randomType = 0;

            // This loop only ends if at least as many distinct eligible quest types exist as there
            // are active quest slots.
            while (!StaticData.QuestsByType[(QuestType)randomType].IsEligible() || usedQuests.Contains((QuestType)randomType))
            {
                // Unity's integer Random.Range excludes the max, so every QuestType can be drawn.
                randomType = Random.Range(0, Enum.GetValues(typeof(QuestType)).Length);
            }

            usedQuests.Add((QuestType)randomType);

            // Slots are numbered from 1 in the keys, matching the loop counter, and each new quest
            // starts unclaimed.
            PlayerPrefs.SetInt("ActiveQuest" + i, randomType);
            PlayerPrefs.SetInt("ActiveQuest" + i + "Completed", 0);
        }

        StaticData.IsBigQuestFinished = false;
    }

    public static void CheckActiveQuests()
    {
        Action<DateTime> action = null;
        // The handler captures its own variable so it can remove itself; every path through it
        // unsubscribes, so it runs for one server time update only.
        action = now =>
        {
            DateTime expirationTime = StaticData.QuestsIssueDateTime + TimeSpan.FromDays(1);
            
            if (DateTime.Compare(now, expirationTime) == 1) // when current date is bigger than expiration
            {
                // check every quest for completeness, if even one set isn't claimed, return
                for (var i = 0; i < StaticData.ActiveQuests.Length; i++)
                {
                    // A quest that is complete but not yet finished blocks regeneration, so the
                    // player keeps the chance to claim it; slot i in the array is slot i + 1 in
                    // storage.
                    if (StaticData.ActiveQuests[i].IsComplete && !StaticData.IsQuestFinished(i + 1))
                    {
                        StaticMethods.OnServerTimeUpdated -= action;
                        return;
                    }
                }

                // The lambda parameter shadows the field, so the class name is needed to store the
                // server time for GenerateQuests.
                QuestManager.now = now;
                GenerateQuests();
            }

            StaticMethods.OnServerTimeUpdated -= action;
            return;
        };

        // Subscribing before the request starts ensures the handler is in place when the time
        // arrives.
        StaticMethods.OnServerTimeUpdated += action;
        Coroutiner.StartCoroutine(TimeManager.UpdateServerTime());
    }

    public static void CompleteQuest(int i)
    {
        var amount = new GameResources();
        // Star rewards are paid as Rock; any reward type other than Amber, Tar or Star throws.
        switch (StaticData.ActiveQuests[i].RewardType)
        {
            case ResourceType.Amber:
                amount.Amber += StaticData.ActiveQuests[i].RewardAmount;
                break;
            case ResourceType.Tar:
                amount.Tar += StaticData.ActiveQuests[i].RewardAmount;
                break;
            case ResourceType.Star:
                amount.Rock += StaticData.ActiveQuests[i].RewardAmount;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        CurrencyManager.AddResources(amount, 0f, 1.25f);
        // i is the zero-based array index, so the stored completion key uses i + 1, for example
        // index 0 writes "ActiveQuest1Completed".
        PlayerPrefs.SetInt("ActiveQuest" + (i + 1) + "Completed", 1);
    }
}
