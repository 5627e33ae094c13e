/*
 * Checks the core services: building purchases and their event, resource checks and amber
 * conversion in GameResources, delayed wallet announcements, daily quests timed by the server,
 * language switching, notification scheduling, analytics calls and the exported upgrade curve.
 * Wallet writes amber, rock and tar straight to PlayerPrefs. Tests that subscribe to a static
 * event remove the handler in a finally block so later tests start without it. CheckQuests blocks
 * until the server-time event fires, and CostOf turns an exported line's label back into a cost
 * from StaticData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CoreTests : Play
{
    private static void Wallet(int amber, int rock, int tar)
    {
        PlayerPrefs.SetInt("PlayerAmber", amber);
        PlayerPrefs.SetInt("PlayerRock", rock);
        PlayerPrefs.SetInt("PlayerTar", tar);
    }

    [Fact]
    public void ABuildingPurchaseRaisesItsEventAndAFailedCheckChangesNothing()
    {
        var home = StaticData.VillageBuildings["Home"];
        // The 10 rock left below is 100 less Home's 90-rock level-1 cost.
        Wallet(0, 100, 130);
        VillageBuildingV2 bought = null;
        Action<VillageBuildingV2> onBought = b => bought = b;
        LevelsManager.OnBuildingPurchased += onBought;
        try
        {
            // The event must hand over the very building object that was bought.
            LevelsManager.BuildBuilding(home);
            Assert.Same(home, bought);

            // Level 2 costs 2500 of each: the failed check changes nothing.
            bought = null;
            LevelsManager.BuildBuilding(home);
            Assert.Null(bought);
            Assert.Equal(1, home.Level);
            Assert.Equal(10, CurrencyManager.Resources.Rock);
        }
        finally { LevelsManager.OnBuildingPurchased -= onBought; }
    }

    [Fact]
    public void AmberPurchasesPayTheConvertedCostAndFallBackToResources()
    {
        var skill = StaticData.Skills["Weapon-1-Skill-1"];
        // 80 rock + 80 tar at 30 a piece of amber is 6 amber (rounded up).
        Assert.Equal(6, skill.Cost.GetAmberCost());
        // Exactly 6 amber suffices and is spent down to zero; the skill's Id key in PlayerPrefs
        // becomes 1.
        Wallet(6, 0, 0);
        LevelsManager.LearnSkill(skill, true);
        Assert.Equal(1, PlayerPrefs.GetInt(skill.Id));
        Assert.Equal(0, CurrencyManager.PlayerAmber);

        var weapon = StaticData.Weapons["Attack-Weapon-1"];
        // Holds 1 amber but exactly the first level's rock and tar; even with the amber flag set,
        // the resources must pay and the amber stay.
        Wallet(1, weapon.ResourceCost[0].Rock, weapon.ResourceCost[0].Tar);
        LevelsManager.LevelUpWeapon(weapon, true);
        Assert.Equal(1, weapon.Level);
        Assert.Equal(1, CurrencyManager.PlayerAmber);
        Assert.Equal(0, CurrencyManager.Resources.Rock);
    }

    [Fact]
    public void CanBuyNeedsEveryResourceCovered()
    {
        var wallet = new GameResources { Amber = 5, Rock = 100, Tar = 50 };
        Assert.True(wallet.CanBuy(new GameResources { Amber = 5, Rock = 100, Tar = 50 }));
        // Going one unit over on any one resource fails.
        Assert.False(wallet.CanBuy(new GameResources { Rock = 101 }));
        Assert.False(wallet.CanBuy(new GameResources { Tar = 51 }));
        Assert.False(wallet.CanBuy(new GameResources { Amber = 6 }));
        Assert.Equal(0, new GameResources().GetAmberCost());
        // A single tar beyond 30 rock already costs a second amber, and Amber in a cost counts one
        // for one.
        Assert.Equal(1, new GameResources { Rock = 30 }.GetAmberCost());
        Assert.Equal(2, new GameResources { Rock = 30, Tar = 1 }.GetAmberCost());
        Assert.Equal(5, new GameResources { Amber = 5 }.GetAmberCost());
    }

    [Fact]
    public void WalletChangesAreAnnouncedAfterTheirDelay()
    {
        var seen = new List<int>();
        Action<GameResources> onUpdate = r => seen.Add(r.Tar);
        CurrencyManager.OnResourcesUpdate += onUpdate;
        try
        {
            // The 0.5-second delay holds back only the event: Resources changes at once, and
            // OnResourcesUpdate fires once, with Tar 40, after the wait.
            CurrencyManager.AddResources(new GameResources { Tar = 40 }, 0.5f, 0f);
            Assert.Equal(40, CurrencyManager.Resources.Tar);
            Assert.Empty(seen);
            Run.Wait(0.6f);
            Assert.Equal(new[] { 40 }, seen);
        }
        finally { CurrencyManager.OnResourcesUpdate -= onUpdate; }
    }

    /// <summary>Checks the quests and waits until the server's time has been handled.</summary>
    private void CheckQuests()
    {
        bool arrived = false;
        Action<DateTime> onTime = t => arrived = true;
        QuestManager.CheckActiveQuests();
        // Subscribes after CheckActiveQuests returns, so the server time must arrive after that
        // call or WaitFor never sees it.
        StaticMethods.OnServerTimeUpdated += onTime;
        try { WaitFor(() => arrived); }
        finally { StaticMethods.OnServerTimeUpdated -= onTime; }
    }

    [Fact]
    public void DailyQuestsAreIssuedByServerTimeOnceADay()
    {
        CheckQuests();
        var types = StaticData.ActiveQuests.Select(q => q.Type).ToList();
        // Three distinct quest types, and never CompleteLevel20.
        Assert.Equal(3, types.Distinct().Count());
        Assert.All(types, t => Assert.NotEqual(QuestType.CompleteLevel20, t));

        // Checked again the same day: the quests stay.
        var issued = StaticData.QuestsIssueDateTime;
        CheckQuests();
        Assert.Equal(issued, StaticData.QuestsIssueDateTime);
    }

    [Fact]
    public void QuestsRenewAfterADayUnlessACompletedOneIsUnclaimed()
    {
        // Two days old, with quest 1 a Kill30Enemies at 30 kills but no completed flag: the issue
        // date must stay.
        StaticData.QuestsIssueDateTime = DateTime.Now - TimeSpan.FromDays(2);
        PlayerPrefs.SetInt("ActiveQuest1", (int)QuestType.Kill30Enemies);
        QuestData.NumberOfEnemiesKilledToday.PersistentVal = 30;
        var old = StaticData.QuestsIssueDateTime;
        CheckQuests();
        Assert.Equal(old, StaticData.QuestsIssueDateTime);

        // With ActiveQuest1Completed set, the quests renew: a new date, the kill count back to 0,
        // and quest 1 unfinished.
        PlayerPrefs.SetInt("ActiveQuest1Completed", 1);
        CheckQuests();
        Assert.NotEqual(old, StaticData.QuestsIssueDateTime);
        Assert.Equal(0, QuestData.NumberOfEnemiesKilledToday.PersistentVal);
        Assert.False(StaticData.IsQuestFinished(1));
    }

    [Fact]
    public void EveryEligibleQuestTypeCanBeDrawn()
    {
        // With Attack built to level 1, BuildAttack1 is no longer eligible and BuildAttack2 is.
        PlayerPrefs.SetInt("Attack", 1);
        var drawn = new HashSet<QuestType>();
        // 300 rounds give each eligible type many chances to be drawn; the three types checked
        // absent below must never be.
        for (int i = 0; i < 300; i++)
        {
            QuestManager.GenerateQuests();
            foreach (var q in StaticData.ActiveQuests) drawn.Add(q.Type);
        }
        Assert.Contains(QuestType.Match5TilesInRow, drawn);
        Assert.Contains(QuestType.BuildAttack2, drawn);
        Assert.DoesNotContain(QuestType.BuildAttack1, drawn);
        Assert.DoesNotContain(QuestType.CastTripleOfEachType, drawn);
        Assert.DoesNotContain(QuestType.Use1Booster, drawn);
    }


    [Fact]
    public void ChangingLanguageSwitchesTextsMergesAndAnnounces()
    {
        // A key absent from the English table, so the check below shows ChangeLanguage merges
        // rather than replaces.
        LanguageManager.ActiveLanguage = new Dictionary<string, string> { { "kept-key", "kept" } };
        int raised = 0;
        Action onChanged = () => raised++;
        LanguageManager.OnLanguageChanged += onChanged;
        try
        {
            LanguageManager.ChangeLanguage(LanguageType.English);
            Assert.Equal(1, raised);
            Assert.Equal(LanguageType.English, StaticData.ActiveLanguage);
            Assert.Equal("kept", LanguageManager.Get("kept-key"));
            Assert.Equal("Repair", LanguageManager.Get("repair"));
            Assert.Equal("Green Meadow", StaticData.GetZone(Zone.GreenMeadow));
            // A missing key comes back upper-cased with _ph appended.
            Assert.Equal("NO-SUCH-KEY_ph", LanguageManager.Get("no-such-key"));
        }
        finally { LanguageManager.OnLanguageChanged -= onChanged; }
    }

    [Fact]
    public void NotificationsAreScheduledAndCancelled()
    {
        // Cleared first so Pending holds only this notification, scheduled three days out in
        // seconds.
        ELANManager.CancelAllNotifications();
        int id = PushNotificationManager.AddNotification(StaticData.Notifications[0]);
        var sent = Assert.Single(ELANManager.Pending);
        Assert.Equal((long)TimeSpan.FromDays(3).TotalSeconds, sent.Seconds);
        PushNotificationManager.CancelNotification(id);
        Assert.Empty(ELANManager.Pending);
    }

    [Fact]
    public void AnalyticsReachTheStandIns()
    {
        // Created before InitAnalytics, whose latest recorded event must be Loaded.
        var ga = new GameObject("GA").AddComponent<GoogleAnalyticsV3>();
        StaticMethods.InitAnalytics();
        Assert.Equal("Loaded", ga.Events.Last().Action);
        // The building type must land under its dimension's index in the component's event, and
        // the same event name must reach Mixpanel.Sent.
        StaticMethods.LogEvent("OpenBuilding", "Player", "Click", new Dictionary<CustomDimension, string> { { CustomDimension.BuildingType, "Home" } });
        Assert.Equal("Home", ga.Events.Last().Dimensions[(int)CustomDimension.BuildingType]);
        Assert.Equal("OpenBuilding", Mixpanel.Sent.Last().name);
        StaticMethods.LogScreen("VillageScreen");
        Assert.Contains("VillageScreen", ga.Screens);
        // The purchase reaches the SDK instance's Tracked list as "purchase:" plus the item name.
        StaticMethods.LogPurchase("Stone Axe");
        Assert.Equal("purchase:Stone Axe", IQU.SDK.IQUSDK.Instance.Tracked.Last());
    }

    /// <summary>An upgrade's cost in StaticData by its name in the curve: "Id level N" or a skill's Id.</summary>
    private static GameResources CostOf(string name)
    {
        // "Id level N" gives ResourceCost[N - 1] of the building with that Id, or else of the
        // weapon; any other label is a skill Id. Example: "Shield-Wood-Shield level 2" reads
        // ResourceCost[1]. Single throws unless exactly one match exists.
        var m = System.Text.RegularExpressions.Regex.Match(name, @"^(.+) level (\d+)$");
        if (!m.Success) return StaticData.Skills.Values.Single(s => s.Id == name).Cost;
        int level = int.Parse(m.Groups[2].Value) - 1;
        var building = StaticData.VillageBuildings.Values.FirstOrDefault(b => b.Id == m.Groups[1].Value);
        return building != null ? building.ResourceCost[level] : StaticData.Weapons.Values.Single(w => w.Id == m.Groups[1].Value).ResourceCost[level];
    }

    [Fact]
    public void TheUpgradeCurveExportSumsEachUpgradesCostCheapestIncluded()
    {
        // Fixed seed, so any random choice during the export repeats between runs.
        UnityEngine.Random.InitState(1);
        Run.Export();
        // DirectoryGetFiles(...).Single() requires exactly one file in DJOutput.
        var lines = File.ReadAllLines(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "DJOutput")).Single());
        Assert.Equal(192, lines.Length);
        int rock = 0, tar = 0;
        foreach (var line in lines)
        {
            // Each line is split on '|': field 0 is the running rock total, field 1 the running
            // tar total and field 3 the label in parentheses; both totals must equal the sums of
            // the labels' costs so far.
            var parts = line.Split('|');
            var cost = CostOf(parts[3].Trim('(', ')'));
            rock += cost.Rock;
            tar += cost.Tar;
            Assert.Equal((rock, tar), (int.Parse(parts[0]), int.Parse(parts[1])));
        }
        // The text from the first '(' on differs across all 192 lines, so no upgrade is listed
        // twice.
        Assert.Equal(192, lines.Select(l => l.Substring(l.IndexOf('('))).Distinct().Count());
        Assert.Contains(lines, l => l.EndsWith("(Shield-Wood-Shield level 2)"));
    }
}
