/*
 * Brings a battle to its end and checks what follows: the rewards panel showing each reward once,
 * the end screen's counts, continuing for amber, going home, sharing the score, the first-battle
 * tutorials, and the dev menu and its bot. DieAfterALevel and ToTheEndScreen take a battle to the
 * end screen in that order, and several tests call them after Battle. The tutorial tests instead
 * load the Game scene through TutorialBattle with only the version plus their own prefs saved.
 * Scene objects are found by name, and animation callbacks are raised by hand with Run.Event.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndTests : BattleTest
{
    private static string Text(string name) => Runner.Named(name).GetComponent<Text>().text;
    private static Animator Animator(string name) => Runner.Named(name).GetComponent<Animator>();

    /// <summary>Beats the first level (two skills unlock at level 1), then dies.</summary>
    private void DieAfterALevel()
    {
        // Kills the current obstacle at most 20 times, stopping as soon as the player reaches
        // level 1; each one-second wait lets the kill register.
        for (int i = 0; i < 20 && StaticData.CurrentPlayerLevel == 0; i++)
        {
            UntilFighting();
            logic.currentObstacle.HP = 0;
            Run.Wait(1f);
        }
        Assert.Equal(1, StaticData.CurrentPlayerLevel);
        UntilFighting();
        // Zero HP and three seconds must leave the player in the Dead state.
        logic.SessionHP = 0;
        Run.Wait(3f);
        Assert.Equal((int)GameLogic.PlayerState.Dead, logic.currentState);
    }

    /// <summary>Taps through the rewards to the end screen and lets it count up.</summary>
    private void ToTheEndScreen()
    {
        // Each reward advances by a tap, then the panel's OnTransitionCentered event; then
        // VictoryScreen's OnTransitionEnd and a wait let the end screen count up.
        Run.Tap("RewardsPanel");
        while (Rewards.ShouldShow)
        {
            Run.Event("RewardsPanel", "OnTransitionCentered");
            Run.Tap("RewardsPanel");
        }
        Run.Wait(1f);
        Run.Event("VictoryScreen", "OnTransitionEnd");
        Run.Wait(3f);
    }

    [Fact]
    public void DeathShowsEachRewardOnceThenTheEndScreenCountsTheRun()
    {
        Battle();
        // The rock match gives the run some SessionRock for the end screen to show.
        Match((byte)TileType.Rock);
        DieAfterALevel();
        Assert.Contains("Start", Animator("RewardsPanel").Triggers);
        Assert.Equal("Skill unlocked", Text("RewardsPanel/Headline"));
        var first = Text("RewardsPanel/Description");
        // The first tap only adds Next; the description changes once the transition centres.
        Run.Tap("RewardsPanel");
        Assert.Equal(new[] { "Start", "Next" }, Animator("RewardsPanel").Triggers);
        Run.Event("RewardsPanel", "OnTransitionCentered");
        Assert.NotEqual(first, Text("RewardsPanel/Description"));
        Run.Tap("RewardsPanel");
        Assert.False(Rewards.ShouldShow);
        Run.Wait(1f);
        Assert.Contains("StartEnd", Animator("VictoryScreen").Triggers);
        // Two rewards in all, the two skills unlocked at level 1.
        Assert.Equal(2, Rewards.TotalCount);
        Run.Event("VictoryScreen", "OnTransitionEnd");
        Run.Wait(3f);
        Assert.Equal(logic.SessionRock.ToString(), Text("VictoryScreen/RockText"));
        Assert.Equal("Level 1", Text("VictoryScreen/LevelText"));
    }

    [Fact]
    public void ATransitionThatCentersAfterTheLastRewardEndedChangesNothing()
    {
        Battle();
        DieAfterALevel();
        // Two taps without a centring event in between, so the panel reaches its last reward
        // before that event arrives.
        Run.Tap("RewardsPanel");
        Run.Tap("RewardsPanel");
        Run.Event("RewardsPanel", "OnTransitionCentered");
        var last = Text("RewardsPanel/Description");
        Run.Tap("RewardsPanel");
        // This late centring event must change neither the description nor the counts.
        Run.Event("RewardsPanel", "OnTransitionCentered");
        Assert.False(Rewards.ShouldShow);
        Assert.Equal(0, Rewards.UnshownCount);
        Assert.Equal(last, Text("RewardsPanel/Description"));
    }

    [Fact]
    public void AFriendBeatenAfterAQuestIsPicturedAndNoRewardsOpenNothing()
    {
        Battle();
        var panel = RewardsPanel.Instance;
        // An empty queue must not start the panel.
        panel.BeginRewards(new System.Collections.Generic.Queue<RewardData>());
        Assert.DoesNotContain("Start", Animator("RewardsPanel").Triggers);
        var friend = new FBUser { FirstName = "Ana" };
        // A quest reward, then a Facebook win over one friend; once centred, the friend's first
        // name becomes the description and the main icon shows, not the big one.
        panel.BeginRewards(new System.Collections.Generic.Queue<RewardData>(new[] {
            new RewardData { RewardType = RewardType.Quest, Quest = StaticData.ActiveQuests[0] },
            new RewardData { RewardType = RewardType.FacebookWin, OvertakenPlayers = new[] { friend } } }));
        Assert.False(panel.MainIcon.gameObject.activeSelf);
        panel.NextReward();
        panel.OnTransitionCentered();
        Assert.Equal("Ana", panel.Description.text);
        Assert.True(panel.MainIcon.gameObject.activeSelf);
        Assert.False(panel.BigIcon.gameObject.activeSelf);
    }

    [Fact]
    public void AContinueIsPaidInAmberAndKeepsTheRun()
    {
        // 12 amber saved before the battle loads.
        Battle(save: () => PlayerPrefs.SetInt("PlayerAmber", 12));
        Match((byte)TileType.Rock);
        DieAfterALevel();
        ToTheEndScreen();
        int rock = logic.SessionRock;
        var oldNext = logic.nextObstacle.theObstacle;
        Run.Click("Continue");
        // The second click must not fire Return again.
        Run.Click("Continue");
        Assert.Equal(1, Animator("VictoryScreen").Triggers.Count(t => t == "Return"));
        Run.Event("VictoryScreen", "OnTransitionBecomeVisible");
        Run.Wait(0.5f);
        // Amber drops by PayToContinuePrice, HP is back to max and rock is kept.
        Assert.Equal(12 - StaticData.PayToContinuePrice, CurrencyManager.PlayerAmber);
        Assert.NotEqual((int)GameLogic.PlayerState.Dead, logic.currentState);
        Assert.Equal(logic.SessionMaxHP, logic.SessionHP, 0);
        Assert.Equal(rock, logic.SessionRock);
        // Unity's overloaded == reports a destroyed object as null, so the old next obstacle must
        // be gone.
        Assert.True(oldNext == null);
    }

    [Fact]
    public void WithoutAmberTheShopOpensAndTheAdIsNotThere()
    {
        Battle();
        DieAfterALevel();
        ToTheEndScreen();
        // No incentivized ad is available, so WatchAd leaves the player dead, and Continue without
        // amber opens the shop.
        Run.Click("WatchAd");
        Run.Click("Continue");
        Assert.Contains("Open", Animator("AmberShop").Triggers);
        // An unpaid pack must not return to the battle.
        Run.Click("BuyAmber0");
        Assert.DoesNotContain("Return", Animator("VictoryScreen").Triggers);
        Assert.Equal((int)GameLogic.PlayerState.Dead, logic.currentState);
        Assert.False(Heyzap.HZIncentivizedAd.IsAvailable());
    }

    [Fact]
    public void GoingHomeEndsTheBoostersKeepsTheGainsAndLoadsTheVillageOnce()
    {
        Battle(save: () => PlayerPrefs.SetInt("booster-Rock", 1));
        // Going home mid-battle requests no scene load.
        Run.Click("GoHome");
        Assert.Empty(Engine.LoadRequests);
        Match((byte)TileType.Rock);
        DieAfterALevel();
        ToTheEndScreen();
        int rock = CurrencyManager.Resources.Rock;
        Assert.True(rock > 0);
        // Two clicks still load Main only once; the rock booster ends and the rock banked stays.
        Run.Click("GoHome");
        Run.Click("GoHome");
        Run.Wait(3f);
        Assert.False(BoosterManager.BoosterIsActive(BoosterType.Rock));
        Assert.Equal(new[] { "Main" }, Engine.LoadRequests);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Equal(rock, CurrencyManager.Resources.Rock);
    }

    [Fact]
    public void SharingTheScorePostsTheLevelAsThePlayersScore()
    {
        Battle();
        DieAfterALevel();
        ToTheEndScreen();
        // Sharing asks for publish_actions and saves the level, 1, as the score in facebook.json.
        Run.Click("ShareScore");
        Assert.Contains("publish_actions", StaticData.AvailablePermissions);
        var saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "facebook.json"));
        Assert.Contains("\"score\":1", saved);
    }

    /// <summary>A first battle, with the tutorials the save leaves on.</summary>
    private void TutorialBattle(Action save = null)
    {
        // Loads the Game scene directly, waits five seconds, then takes logic and board from the
        // main camera.
        PlayerPrefs.SetInt("GAME_VERSION", StaticData.GAME_VERSION);
        save?.Invoke();
        Run.Load("Game");
        Run.Wait(5f);
        logic = Camera.main.GetComponent<GameLogic>();
        board = Camera.main.GetComponent<Bejewed>();
    }

    [Fact]
    public void TheFirstBattleTeachesTheMatchThenTheChargeAndClearsItsFlags()
    {
        TutorialBattle();
        // The tutorial deals a fixed first row, 4,1,1,3,3,0 across x; the swap below is the taught
        // match.
        Assert.Equal("411330", string.Concat(Enumerable.Range(0, 6).Select(x => board.Tiles[x, 0].type)));
        Assert.True(logic.OnPauseTutorial);
        Run.Swap(0, 3, 1, 3);
        Run.Wait(2f);
        Assert.False(StaticData.MatchTutorialEnabled);
        Assert.False(logic.OnPauseTutorial);

        // Walking, a match stores a charge; at the next enemy the game waits for it to be used.
        WaitFor(() => { Run.Wait(0.1f); return logic.currentState == (int)GameLogic.PlayerState.Moving; });
        Match((byte)TileType.Attack);
        UntilFighting();
        Run.Wait(1f);
        // The game must pause at the enemy until the charge is used by tapping AttackOrb, which
        // then turns the village tutorial on.
        Assert.True(logic.OnPause);
        Assert.True(StaticData.ChargeTutorialEnabled);
        Run.Tap("AttackOrb");
        Run.Wait(2f);
        Assert.False(logic.OnPause);
        Assert.False(StaticData.ChargeTutorialEnabled);
        Assert.True(StaticData.VillageTutorialEnabled);
    }

    [Fact]
    public void WithTheChargeTutorialOffTheMatchTutorialEndsTheTeaching()
    {
        TutorialBattle(() => PlayerPrefs.SetInt("Charge_Tutorial_On", 0));
        Run.Swap(0, 3, 1, 3);
        Run.Wait(2f);
        WaitFor(() => { Run.Wait(0.1f); return logic.currentState == (int)GameLogic.PlayerState.Moving; });
        Match((byte)TileType.Attack);
        UntilFighting();
        Run.Wait(1f);
        // With the charge tutorial off, no pause follows, and the village tutorial stays off.
        Assert.False(logic.OnPause);
        Assert.False(StaticData.VillageTutorialEnabled);
    }

    [Fact]
    public void TheDevMenuUnlocksTilesAndRunsTheBot()
    {
        Battle();
        Run.Click("ToggleDevMenu");
        // The dino orb stays hidden until TurnDino, which also adds tile type 2; the mushroom
        // toggle adds type 5.
        Assert.False(Runner.Named("DinoOrb").GetComponent<SpriteRenderer>().enabled);
        Run.Click("TurnDino");
        Assert.True(StaticData.DinoUnlocked);
        Assert.Contains(2, board.AvailableTypes);
        Assert.True(Runner.Named("DinoOrb").GetComponent<SpriteRenderer>().enabled);
        Run.Click("ToggleMushroom");
        Assert.Contains(5, board.AvailableTypes);
        Assert.True(Runner.Named("MushroomOrb").GetComponent<SpriteRenderer>().enabled);

        int matches = 0;
        board.OnMatch += () => matches++;
        Run.Click("ToggleBot");
        Assert.True(AutoMatcher.IsEnabled);
        Run.Click("SpeedUpBot");
        // One SpeedUpBot click sets the bot to 1.25 matches per second.
        Assert.Equal(1.25f, Camera.main.GetComponent<AutoMatcher>().MatchesPerSecond);
        Run.Wait(5f);
        // Five seconds at that rate must yield at least three matches.
        Assert.True(matches >= 3);
        Run.Click("ToggleBot");
        Assert.False(AutoMatcher.IsEnabled);
    }

    [Fact]
    public void TheBotWaitsWhileThePlayerCannotMatch()
    {
        Battle();
        int matches = 0;
        board.OnMatch += () => matches++;
        // Paused, the bot makes no match; DoveFlight unpauses, and matches follow.
        Run.Tap("PauseBtn");
        Run.Click("ToggleDevMenu");
        Run.Click("ToggleBot");
        Run.Wait(3f);
        Assert.Equal(0, matches);
        Run.Click("DoveFlight");
        Run.Wait(3f);
        Assert.True(matches > 0);
        // Dead, and the dove menu's button unpauses the game: the player's touches are refused.
        logic.SessionHP = 0;
        Run.Wait(0.1f);
        Run.Click("DoveFlight");
        Run.Wait(1f);
        Assert.False(logic.OnPause);
        matches = 0;
        Run.Wait(3f);
        Assert.Equal(0, matches);
    }
}
