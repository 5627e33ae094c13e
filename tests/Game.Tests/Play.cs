using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine, save folder and scene table for each test; scenes run through the example's host.</summary>
public abstract class Play : IDisposable
{
    /// <summary>The time server stand-in, on this machine, that TimeManager is pointed at.</summary>
    protected static readonly TimeServer Clock = new TimeServer();
    protected readonly Runner Run;
    private readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected Play()
    {
        Debug.Quiet = true;
        Environment.SetEnvironmentVariable("TIME_SERVER_API", Clock.Url);
        StaticData.GameStarted = false;
        VillageTutorialController.BonkoIsActive = false;
        VillageTutorialController.Enabled = false;
        DinoPopup.HasPoppedUp = false;
        AutoMatcher.IsEnabled = false;
        FB.Reset();
        Environment.SetEnvironmentVariable("FACEBOOK_DATA", null);
        // The Facebook panel caches its friend lists for the game's one save; each test has its own.
        foreach (var name in new[] { "invitedFriends", "acceptedFriends" })
            typeof(FacebookMenuController).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        Run = new Runner(data, fresh: true) { Watch = false };
    }

    /// <summary>Runs frames until the condition holds (or fails after the given seconds of real time).</summary>
    protected void WaitFor(Func<bool> condition, float seconds = 5f)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < end, "timed out " + string.Join("; ", Engine.Exceptions.Select(e => e.Message)));
            Run.Frame();
            System.Threading.Thread.Sleep(1);
        }
    }

    /// <summary>A returning player's village: the save is current and the comic was seen; Play is pressed.</summary>
    protected void EnterVillage(Action<int> seed = null)
    {
        PlayerPrefs.SetInt("GAME_VERSION", StaticData.GAME_VERSION);
        StaticData.BeginningIntroEnabled = false;
        seed?.Invoke(0);
        Run.Load("Main");
        Run.Wait(0.1f);
        Run.Click("Play");
        Run.Wait(1.2f);
    }

    /// <summary>Every test also fails when the engine logged an exception.</summary>
    public void Dispose()
    {
        var thrown = Engine.Exceptions.Select(e => e.GetType().Name + ": " + e.Message).ToList();
        Engine.Reset();
        if (Directory.Exists(data)) Directory.Delete(data, true);
        Assert.Empty(thrown);
    }
}
