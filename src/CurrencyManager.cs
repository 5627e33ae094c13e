/*
 * Every read goes straight to PlayerPrefs, so the class keeps no wallet of its own. AddResources
 * and RemoveResources take a snapshot, store the new totals, then pass the snapshot to Announce.
 * Announce either raises the stored wallet once or runs CountUp on Coroutiner's lasting host, so
 * listeners can see intermediate amounts while storage already holds the final ones.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The player's wallet (amber, rock, tar, experience), kept in PlayerPrefs under the keys that
/// OptionsManager.ResetProgress seeds. A change is stored at once; OnResourcesUpdate follows after the
/// delay, counting up over the given time.
/// </summary>
public static class CurrencyManager
{
    public static event Action<GameResources> OnResourcesUpdate;

    public static int PlayerAmber
    {
        get { return PlayerPrefs.GetInt("PlayerAmber", 0); }
    }

    public static GameResources Resources
    {
        get
        {
            return new GameResources
            {
                Amber = PlayerAmber,
                Rock = PlayerPrefs.GetInt("PlayerRock", 0),
                Tar = PlayerPrefs.GetInt("PlayerTar", 0),
                Experience = PlayerPrefs.GetInt("PlayerExperience", 0)
            };
        }
    }

    public static bool CanBuy(GameResources cost)
    {
        return Resources.CanBuy(cost);
    }

    public static bool CanBuyWithAmber(GameResources cost)
    {
        return PlayerAmber >= cost.GetAmberCost();
    }

    public static void AddResources(GameResources amount, float delay = 0f, float time = 0f)
    {
        var before = Resources;
        // Experience is added separately and passed on its own because Store writes the experience
        // key from its second argument. For example, Rock 100 plus Rock 30 stores 130.
        Store(before + amount, before.Experience + amount.Experience);
        Announce(before, delay, time);
    }

    public static void RemoveResources(GameResources amount, float delay = 0f, float time = 0f)
    {
        var before = Resources;
        Store(before - amount, before.Experience - amount.Experience);
        Announce(before, delay, time);
    }

    public static void RemoveAmber(int amount)
    {
        RemoveResources(new GameResources { Amber = amount });
    }

    /// <summary>
    /// Re-reads the stored wallet (after the save was reset) and announces it.
    /// </summary>
    public static void RefreshMoney()
    {
        ForceResourceUpdate();
    }

    public static void ForceResourceUpdate()
    {
        Raise(Resources);
    }

    private static void Store(GameResources wallet, int experience)
    {
        PlayerPrefs.SetInt("PlayerAmber", wallet.Amber);
        PlayerPrefs.SetInt("PlayerRock", wallet.Rock);
        PlayerPrefs.SetInt("PlayerTar", wallet.Tar);
        PlayerPrefs.SetInt("PlayerExperience", experience);
        PlayerPrefs.Save();
    }

    private static void Announce(GameResources before, float delay, float time)
    {
        // With both values at zero, the stored wallet is raised at once. A delay with zero time
        // skips CountUp's loop and raises only the final wallet after the wait.
        if (delay <= 0f && time <= 0f)
            Raise(Resources);
        else
            Coroutiner.StartCoroutine(CountUp(before, Resources, delay, time));
    }

    private static IEnumerator CountUp(GameResources from, GameResources to, float delay, float time)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);
        // For example, time 0.5 with 0.1-second frames raises fractions 0, 0.2 up to 0.8, and the
        // Raise(to) after the loop lands exactly on the final wallet.
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            Raise(GameResources.Lerp(from, to, t / time));
            yield return null;
        }
        Raise(to);
    }

    private static void Raise(GameResources wallet)
    {
        // Copying the event to a local keeps an unsubscribe between the null check and the call
        // from leaving it null.
        var handler = OnResourcesUpdate;
        if (handler != null) handler(wallet);
    }
}
