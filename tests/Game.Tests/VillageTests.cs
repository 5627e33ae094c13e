/*
 * Scene-level tests that drive the game through Run by loading scenes, waiting simulated seconds,
 * and clicking or tapping named objects. They then check StaticData, PlayerPrefs, animator trigger
 * histories and which objects are active. Most tests enter the village through EnterVillage, some
 * passing a callback that sets saved values the village then reads. The intro, comic and
 * first-launch tests load scenes directly instead. Assertions rely on scene object names such as
 * Colider2 or Home-lv-2, found through Named.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VillageTests : Play
{
    private static GameObject Named(string name) => Runner.Named(name);

    [Fact]
    public void TheIntroLeadsToTheVillage()
    {
        Run.Load("Intro");
        // The wait has to cover the intro's hand-off to Main before the level name is checked.
        Run.Wait(3.2f);
        Assert.Equal("Main", Application.loadedLevelName);
        Assert.NotNull(MenuLogic.instance);
    }

    [Fact]
    public void PlayStartsTheComicWhoseTapsLeadIntoTheVillage()
    {
        // Storing the current GAME_VERSION keeps Main from treating this run as a first launch,
        // which the first-launch test shows would reset the save and reload.
        PlayerPrefs.SetInt("GAME_VERSION", StaticData.GAME_VERSION);
        Run.Load("Main");
        Run.Wait(0.1f);
        Run.Click("Play");
        Run.Wait(1.2f);
        Assert.True(StaticData.GameStarted);
        Assert.True(StaticData.BeginningIntroEnabled);
        var page1 = Named("ComicPage1").GetComponent<Animator>();
        var page2 = Named("ComicPage2").GetComponent<Animator>();
        // Animators keep their triggers in order, so the whole sequence is compared, not only the
        // last trigger.
        Assert.Equal(new[] { "Start" }, page1.Triggers);
        // At most four taps, each followed by three seconds; the loop stops as soon as the intro
        // flag clears, so no tap lands after the comic has closed.
        for (int tap = 0; tap < 4 && StaticData.BeginningIntroEnabled; tap++)
        {
            Run.Tap("Comic");
            Run.Wait(3f);
        }
        Assert.Equal(new[] { "Start", "Exit" }, page1.Triggers);
        Assert.Equal(new[] { "Start", "Exit" }, page2.Triggers);
        Assert.False(StaticData.BeginningIntroEnabled);
        Assert.False(Named("Container").activeSelf);
    }

    [Fact]
    public void AFirstLaunchResetsTheSaveAndReloadsTheVillage()
    {
        // No GAME_VERSION is stored beforehand, so Main sees a first launch.
        Run.Load("Main");
        Run.Wait(0.1f);
        // Exactly one load request, the Main reload that follows the reset.
        Assert.Equal(new[] { "Main" }, Engine.LoadRequests);
        Assert.Equal(StaticData.GAME_VERSION, PlayerPrefs.GetInt("GAME_VERSION"));
        Assert.Contains("intro.mp4", Handheld.PlayedMovies);
        // The reloaded village takes the device's language.
        Assert.Equal(LanguageType.English, StaticData.ActiveLanguage);
        Assert.Equal(2, PlayerPrefs.GetInt("SessionCount"));
    }

    [Fact]
    public void StartUpSetsTheVillageFromTheSave()
    {
        // Cleared first so the single pending notification asserted below comes from this start-up
        // alone.
        ELANManager.CancelAllNotifications();
        EnterVillage(_ =>
        {
            PlayerPrefs.SetInt("Home", 2);
            PlayerPrefs.SetInt("SessionCount", 4);
            StaticData.ActiveLanguage = LanguageType.English;
        });
        // Both follow the screen size, to three decimals: a 1000-pixel-high screen gives an
        // orthographic size of 5, and an 888-pixel-wide screen gives an x scale of 1.
        Assert.Equal(Screen.height / 200f, Camera.main.orthographicSize, 3);
        Assert.Equal(Screen.width / 888f, Named("GameObjects").transform.localScale.x, 3);
        Assert.True(VillageSoundManager.Instance.BackgroundMusic.isPlaying);
        Assert.True(Named("Home-lv-2").activeSelf);
        Assert.False(Named("Home-lv-0").activeSelf);
        // Attack has no saved level in this setup, so its level-0 object is the one shown.
        Assert.True(Named("Attack-lv-0").activeSelf);
        Assert.Single(ELANManager.Pending);
        // Start-up adds one session to the saved count of 4.
        Assert.Equal(5, PlayerPrefs.GetInt("SessionCount"));
        // The quest issue time appears later, so the test polls for it instead of asserting at
        // once.
        WaitFor(() => PlayerPrefs.HasKey("QuestsIssueTime"));
    }

    [Fact]
    public void TappingABuildingWalksTheHeroThereAndOpensItsPanel()
    {
        EnterVillage();
        var repairs = Named("Repairs").GetComponent<Animator>();
        // Colider2 is the Attack building's collider, as the SelectedBuilding check below shows.
        Run.Tap("Colider2");
        Run.Wait(0.3f);
        Assert.True(Named("Hero_Right").activeSelf);
        Assert.False(Named("Hero_Idle").activeSelf);
        Assert.False(VillageInterfaceManager.ThereIsActivePanel);
        Run.Wait(3f);
        Assert.True(Named("Hero_Idle").activeSelf);
        // The hero stops at the collider's x, within one decimal place.
        Assert.Equal(Named("Colider2").transform.position.x, Named("Hero_Idle").transform.position.x, 1);
        Assert.True(VillageInterfaceManager.ThereIsActivePanel);
        Assert.Equal("Attack", VillageInterfaceManager.SelectedBuilding);
        Assert.Equal(new[] { "Open" }, repairs.Triggers);

        // Taps are ignored while a panel is open.
        Run.Tap("Colider3");
        Run.Wait(0.3f);
        Assert.True(Named("Hero_Idle").activeSelf);
        Run.Click("RepairsClose");
        Assert.False(VillageInterfaceManager.ThereIsActivePanel);
        Assert.Equal(new[] { "Open", "Close" }, repairs.Triggers);

        // Walking back to base with nothing left to walk does not throw.
        Camera.main.GetComponent<HeroVilageMovement>().GoTo(8);
        Run.Wait(3f);
        // Engine.Exceptions gathers anything thrown during the wait above.
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheHomeBuildingOpensItsOwnPanel()
    {
        EnterVillage(_ => PlayerPrefs.SetInt("Home", 1));
        Run.Tap("Colider1");
        // Colider1 belongs to Home, which opens its own panel and leaves Repairs without triggers.
        Assert.Contains("Open", Named("Home").GetComponent<Animator>().Triggers);
        Assert.Empty(Named("Repairs").GetComponent<Animator>().Triggers);
    }

    [Fact]
    public void TheResourceBarFollowsTheWallet()
    {
        EnterVillage(_ => PlayerPrefs.SetInt("CurrentLevel", 7));
        var bar = Named("ResourcePanel").GetComponent<ResourcePanel>();
        // The labels are read straight after the add, with no wait in between; Score shows the
        // saved CurrentLevel.
        CurrencyManager.AddResources(new GameResources { Amber = 3, Rock = 40, Tar = 25 });
        Assert.Equal("3", bar.Amber.text);
        Assert.Equal("40", bar.Rock.text);
        Assert.Equal("25", bar.Tar.text);
        Assert.Equal("7", bar.Score.text);
    }

    [Fact]
    public void SoundsTakeTheSavedVolumesAndFollowChanges()
    {
        EnterVillage(_ => PlayerPrefs.SetFloat("VOLUME_SOUND", 40));
        var sounds = VillageSoundManager.Instance;
        Run.Wait(0.1f);
        // Going by the assertions, the first argument sets the music volume and the second sets
        // the click sound.
        Named("OptionsManager").GetComponent<OptionsManager>().ChangeVolume(0, 100);
        Assert.Equal(0, sounds.BackgroundMusic.volume);
        Assert.Equal(100, sounds.BuildingClick.volume);
        int played = sounds.BuildingClick.PlayCount;
        sounds.Play(sounds.BuildingClick);
        Assert.Equal(played + 1, sounds.BuildingClick.PlayCount);
        Named("OptionsManager").GetComponent<OptionsManager>().ChangeVolume(100, 0);
        // With the click volume at 0, Play no longer plays the clip, so the count stays where it
        // was.
        sounds.Play(sounds.BuildingClick);
        Assert.Equal(played + 1, sounds.BuildingClick.PlayCount);
    }

    [Fact]
    public void AchievementsGoThroughTheSocialPlatform()
    {
        EnterVillage();
        // Cleared so that the click must initialise the social platform before it shows
        // achievements.
        StaticData.SocialInitialized = false;
        int shown = Social.AchievementsShown;
        Run.Click("Achievements");
        Assert.True(StaticData.SocialInitialized);
        Assert.Equal(shown + 1, Social.AchievementsShown);
    }
}
