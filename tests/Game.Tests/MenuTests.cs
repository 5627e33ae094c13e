/*
 * Drives the village scene through its menus, seeding PlayerPrefs before the scene loads. Village
 * wraps EnterVillage to turn the match tutorial off and apply any further seeding. Tests then tap
 * colliders or click named UI objects and assert on PlayerPrefs, static data, currencies, animator
 * triggers and the scene load requests. FriendsFile writes a friends JSON file and points the
 * FACEBOOK_DATA environment variable at it; the Facebook and leaderboard tests read from that
 * file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    private static GameObject Named(string name) => Runner.Named(name);

    /// <summary>
    /// Seeds before Main loads: the match tutorial is switched off first, then the caller's extra
    /// keys are written.
    /// </summary>
    private void Village(Action more = null) =>
        EnterVillage(_ =>
        {
            PlayerPrefs.SetInt("Match_Tutorial_On", 0);
            more?.Invoke();
        });

    [Fact]
    public void EquipmentSelectionIsSavedAndGoLoadsTheBattleOnce()
    {
        Village(() =>
        {
            // Owning the stone axe and an attack booster gives the equipment menu something to
            // show.
            PlayerPrefs.SetInt("Attack-Stone-Axe", 1);
            PlayerPrefs.SetInt("booster-Attack", 1);
        });
        Run.Tap("Colider7");
        Run.Wait(6f);
        Assert.True(EquipmentMenuController.IsOpen);
        // The third weapon is not selectable, while the second is, and picking it saves its key
        // under Player-Weapon-Attack.
        Assert.False(Named("SelectWeapon3").GetComponent<Button>().interactable);
        Run.Click("SelectWeapon2");
        Assert.Equal("Attack-Weapon-2", PlayerPrefs.GetString("Player-Weapon-Attack"));
        // The attack label shows the chosen weapon's EffectiveDamage, and only the attack sign
        // pulses.
        Assert.Equal(StaticData.Weapons["Attack-Weapon-2"].EffectiveDamage.ToString(), Named("AttackText").GetComponent<Text>().text);
        Assert.True(Named("AttackSign").GetComponent<StatLabelPulse>().IsPulsing);
        Assert.False(Named("SpellSign").GetComponent<StatLabelPulse>().IsPulsing);
        var loading = Named("LoadingCanvas/LoadingAnimation");
        // A double click on Go must still produce exactly one Game load request.
        Run.Click("Go");
        Run.Click("Go");
        Run.Wait(2f);
        Assert.Equal(new[] { "Game" }, Engine.LoadRequests);
        Run.Wait(3f);
        // The loading animation is hidden again after the load.
        Assert.False(loading.activeSelf);
    }

    [Fact]
    public void InTheMatchTutorialTheJungleLoadsTheBattleOnce()
    {
        EnterVillage();
        Run.Tap("Colider7");
        Run.Wait(6f);
        // With the match tutorial left on, tapping the jungle loads the battle directly, once,
        // with no equipment menu step.
        Assert.Equal(new[] { "Game" }, Engine.LoadRequests);
    }

    [Fact]
    public void OptionsSetTheVolumesPlayTheVideoAndResetTheSave()
    {
        Village(() => PlayerPrefs.SetInt("Home", 2));
        Run.Click("OpenOptions");
        Run.Click("MusicOff");
        Run.Click("SoundOff");
        // GetFloat defaults to 100 here, so reading 0 proves the value was actually written, not
        // missing.
        Assert.Equal(0, PlayerPrefs.GetFloat("VOLUME_MUSIC", 100));
        Assert.Equal(0, PlayerPrefs.GetFloat("VOLUME_SOUND", 100));
        Assert.Equal(0, VillageSoundManager.Instance.BackgroundMusic.volume);
        Run.Click("MusicOn");
        Assert.Equal(100, PlayerPrefs.GetFloat("VOLUME_MUSIC"));
        Run.Click("Video");
        // The Video button plays intro.mp4 as the most recent movie.
        Assert.Equal("intro.mp4", Handheld.PlayedMovies.Last());

        Run.Click("ResetProgress");
        Run.Wait(0.1f);
        // Resetting requests Main again, sets the Home building back to level 0, deletes
        // CurrentQuest_1, keeps an ActiveQuest2 key and clears GameStarted.
        Assert.Equal(new[] { "Main" }, Engine.LoadRequests);
        Assert.Equal(0, StaticData.VillageBuildings["Home"].Level);
        Assert.False(PlayerPrefs.HasKey("CurrentQuest_1"));
        Assert.True(PlayerPrefs.HasKey("ActiveQuest2"));
        Assert.False(StaticData.GameStarted);
    }

    [Fact]
    public void TheOptionsPanelSwitchesToTheCredits()
    {
        Village();
        Run.Click("OpenOptions");
        Run.Wait(0.5f);
        Run.Click("ShowCredits");
        Assert.Contains("SwitchToCredits", Named("Options").GetComponent<Animator>().Triggers);
        var names = Named("Credits").GetComponentsInChildren<CreditsTemplate>().Select(c => c.Name.text).ToList();
        // The credits list these four sections, in this order.
        Assert.Equal(new[] { "Programming", "Art", "Design", "Music" }, names);
    }

    [Fact]
    public void TheFlagCarouselSwitchesTheLanguageAndTheTextsFollow()
    {
        Village(() => StaticData.ActiveLanguage = LanguageType.English);
        Run.Click("OpenOptions");
        var title = Named("OptionsTitle").GetComponent<Text>();
        // The title is overwritten so the assertion below proves the language switch rewrote it.
        title.text = "stale";
        Run.Click("NextFlag");
        Run.Wait(0.5f);
        Assert.Equal(LanguageType.Polish, StaticData.ActiveLanguage);
        Assert.Equal("Opcje", title.text);
        // Two steps back from Polish land on Bulgarian.
        Run.Click("PreviousFlag");
        Run.Click("PreviousFlag");
        Run.Wait(0.5f);
        Assert.Equal(LanguageType.Bulgarian, StaticData.ActiveLanguage);
        // A further step back from Bulgarian leaves the language unchanged: the carousel does not
        // wrap.
        Run.Click("PreviousFlag");
        Run.Wait(0.5f);
        Assert.Equal(LanguageType.Bulgarian, StaticData.ActiveLanguage);
    }

    [Fact]
    public void DailyQuestsAreClaimedAndTheBigRewardPaidOnce()
    {
        Village(() =>
        {
            // Quests issued now are current; 30 kills and 300 rock complete their quests, while
            // 100 tar leaves the third at 100/300.
            PlayerPrefs.SetString("QuestsIssueTime", DateTime.Now.ToString());
            PlayerPrefs.SetInt("ActiveQuest1", (int)QuestType.Kill30Enemies);
            PlayerPrefs.SetInt("ActiveQuest2", (int)QuestType.Collect300Rock);
            PlayerPrefs.SetInt("ActiveQuest3", (int)QuestType.Collect300Tar);
            PlayerPrefs.SetInt("NumberOfEnemiesKilledToday", 30);
            PlayerPrefs.SetInt("RockGatheredToday", 300);
            PlayerPrefs.SetInt("TarGatheredToday", 100);
        });
        Run.Click("OpenQuests");
        Assert.Equal("100/300", Named("Quest3/ProgressText").GetComponent<Text>().text);
        // An unfinished quest shows no claim button.
        Assert.False(Named("ClaimQuest3").activeSelf);
        int amber = CurrencyManager.PlayerAmber;
        Run.Click("ClaimQuest1");
        // Claiming twice pays the kill quest's reward once.
        Run.Click("ClaimQuest1");
        Assert.Equal(amber + StaticData.QuestsByType[QuestType.Kill30Enemies].RewardAmount, CurrencyManager.PlayerAmber);
        Run.Click("ClaimQuest2");
        // The big reward stays hidden while one quest is still unclaimed.
        Assert.False(Named("BigReward").activeSelf);

        // Raising tar to 300 completes the third quest; reopening the panel is needed for the
        // claim to show.
        QuestData.TarGatheredToday.PersistentVal = 300;
        Run.Click("OpenQuests");
        Run.Click("ClaimQuest3");
        Assert.True(Named("BigReward").activeSelf);
        var before = CurrencyManager.Resources;
        Run.Click("BigReward");
        // Two clicks pay the big reward's rock once and mark the big quest finished.
        Run.Click("BigReward");
        Assert.Equal(before.Rock + StaticData.BigRewardResources.Rock, CurrencyManager.Resources.Rock);
        Assert.True(StaticData.IsBigQuestFinished);
    }

    /// <summary>The friends a run supplies in a file of its own: Ana and Bora have joined, Cem has not.</summary>
    private string FriendsFile(string me = "")
    {
        // The file sits in a run folder under persistentDataPath; me, when given, is spliced in
        // right after the opening brace. Two friends are marked installed, the third has no
        // installed flag.
        var file = Path.Combine(Application.persistentDataPath, "run", "friends.json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, "{" + me + "\"friends\": [{\"id\": \"f1\", \"first_name\": \"Ana\", \"score\": 42, \"installed\": true}, "
            + "{\"id\": \"f2\", \"first_name\": \"Bora\", \"score\": 7, \"installed\": true}, {\"id\": \"f3\", \"first_name\": \"Cem\"}]}");
        // FACEBOOK_DATA points at this file; Play's constructor clears it for the next test.
        Environment.SetEnvironmentVariable("FACEBOOK_DATA", file);
        return file;
    }

    [Fact]
    public void ConnectingToFacebookRecordsFriendsWhoJoinedAndPaysForThem()
    {
        var supplied = FriendsFile();
        // The text is kept to check that connecting never rewrites the supplied file.
        var text = File.ReadAllText(supplied);
        Village();
        Run.Click("OpenFacebook");
        // Before logging in, the panel's button reads Connect.
        Assert.Equal("Connect", Named("InviteFriendsOrConnectText").GetComponent<Text>().text);
        Run.Click("InviteOrConnect");
        Assert.True(FB.IsLoggedIn);
        Assert.True(StaticData.HasConnectedWithFacebook);
        // All three friends are recorded, but friends.bin lists only the two marked installed.
        Assert.Equal(new[] { "f1", "f2", "f3" }, StaticData.FacebookFriends.Keys.OrderBy(k => k));
        Assert.Equal(new[] { "f1", "f2" }, File.ReadAllLines(Path.Combine(Application.persistentDataPath, "friends.bin")));

        int amber = CurrencyManager.PlayerAmber;
        Run.Click("OpenFacebook");
        // Reopening the panel pays the per-friend reward for each of the two installed friends.
        Assert.Equal(amber + 2 * StaticData.FacebookAmberRewardPerFriend, CurrencyManager.PlayerAmber);
        Assert.Equal("f1", PlayerPrefs.GetString("AcceptedPlayer0Id"));
        Assert.Equal("f2", PlayerPrefs.GetString("AcceptedPlayer1Id"));
        Run.Click("InviteOrConnect");
        // An invite after connecting writes request-1 into facebook.json.
        Assert.Contains("request-1", File.ReadAllText(Path.Combine(Application.persistentDataPath, "facebook.json")));
        Assert.Equal(text, File.ReadAllText(supplied));

        // A friend pays once.
        Run.Click("FacebookClose");
        Run.Click("OpenFacebook");
        Assert.Equal(amber + 2 * StaticData.FacebookAmberRewardPerFriend, CurrencyManager.PlayerAmber);
    }

    [Fact]
    public void FriendSlotsStopAtTheLimit()
    {
        Village();
        // Adds two more distinct ids than the limit, then a duplicate; with a limit of 5, seven
        // ids are offered and five accepted.
        for (int i = 0; i < StaticData.InvitedUsersLimit + 2; i++)
            FacebookMenuController.AddInvitationalId("friend" + i);
        FacebookMenuController.AddInvitationalId("friend0");
        Named("Facebook").GetComponent<FacebookMenuController>().RefreshFriends();
        Assert.Equal(StaticData.InvitedUsersLimit, FacebookMenuController.AcceptedFriends.Count);
        // Amber must equal exactly one reward for each accepted slot.
        Assert.Equal(StaticData.InvitedUsersLimit * StaticData.FacebookAmberRewardPerFriend, CurrencyManager.PlayerAmber);
    }

    [Fact]
    public void TheLeaderboardListsThePlayerAndFriendsByScore()
    {
        // The player's own entry scores 12, between the two installed friends at 42 and 7.
        FriendsFile("\"me\": {\"id\": \"me\", \"first_name\": \"Jack\", \"score\": 12}, ");
        Village();
        Run.Click("LeaderboardConnect");
        Run.Click("ShowLeaderboard");
        var rows = Named("Leaderboard").GetComponentsInChildren<LeaderboardEntry>().Where(e => e.name.StartsWith("LeaderboardRow")).ToList();
        // Rows are ordered by score, highest first, and only the player's row is flagged IsPlayer.
        Assert.Equal(new[] { "Ana", "Jack", "Bora" }, rows.Select(r => r.Name.text));
        Assert.Equal(new[] { "42", "12", "7" }, rows.Select(r => r.Score.text));
        Assert.Equal(new[] { false, true, false }, rows.Select(r => r.IsPlayer));
    }

    [Fact]
    public void TheVillageTutorialGrantsCashOnceAndFollowsThePanels()
    {
        Village(() => PlayerPrefs.SetInt("Village_Tutorial_On", 1));
        Run.Wait(0.5f);
        Run.Tap("Colider3");
        Run.Wait(2f);
        // The tutorial's first panel grants cash: rock reaches 340, tutorial_cash_recieved becomes
        // 10 and the pointer is shown.
        Assert.Equal(340, CurrencyManager.Resources.Rock);
        Assert.Equal(10, PlayerPrefs.GetInt("tutorial_cash_recieved"));
        Assert.True(Named("Pointer").activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("village-tutorial-step-0-started"));
        Assert.Equal(0, PlayerPrefs.GetInt("village-tutorial-step-1-started"));

        // Opening another building's panel is not the step.
        Run.Tap("Colider3");
        Run.Wait(3f);
        Assert.False(Named("Pointer").activeSelf);
        Run.Click("RepairsClose");
        Assert.Equal(0, PlayerPrefs.GetInt("village-tutorial-step-1-started"));
        Run.Tap("Colider1");
        Run.Wait(3f);
        Assert.Equal(1, PlayerPrefs.GetInt("village-tutorial-step-1-started"));
        // Repair starts step 2 and closing the home panel starts step 3.
        Run.Click("Repair");
        Run.Wait(0.2f);
        Assert.Equal(1, PlayerPrefs.GetInt("village-tutorial-step-2-started"));
        Run.Click("HomeClose");
        Run.Wait(0.2f);
        Assert.Equal(1, PlayerPrefs.GetInt("village-tutorial-step-3-started"));

        // The cash comes once.
        Run.Load("Main");
        Run.Wait(2f);
        Run.Tap("Colider3");
        Run.Wait(2f);
        // After reloading the village, rock reads 340 less 90 rather than receiving the tutorial
        // cash again.
        Assert.Equal(340 - 90, CurrencyManager.Resources.Rock);
    }
}
