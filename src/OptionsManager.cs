/*
 * Keeps music and sound volume, loads them from PlayerPrefs on Awake with 100 as default, saves
 * them on each change and announces both through the static OnSoundLevelsChanged event.
 * ResetProgress wipes all saved preferences, writes a fresh starting profile and reloads the Main
 * scene; WatchVideo only replays the intro movie.
 */
using System;
using UnityEngine;

public class OptionsManager : MonoBehaviour
{
    public float MusicVolume;
    public float SoundVolume;

    /// <summary>
    /// Static, so listeners subscribe without a reference to this component; it fires from Awake
    /// and again on every ChangeVolume, always with music first.
    /// </summary>
    public static event Action<float, float> OnSoundLevelsChanged;

    public void Awake()
    {
        MusicVolume = PlayerPrefs.GetFloat("VOLUME_MUSIC", 100);
        SoundVolume = PlayerPrefs.GetFloat("VOLUME_SOUND", 100);
        OnSoundLevelsChangedHandler(MusicVolume, SoundVolume);
    }

    /// <summary>
    /// Values are stored as given, with no clamping; the options toggles pass only 0 or 100.
    /// </summary>
    public void ChangeVolume(float music, float sound)
    {
        Debug.Log("Music = " + music);
        Debug.Log("Sound = " + sound);
        MusicVolume = music;
        SoundVolume = sound;

        PlayerPrefs.SetFloat("VOLUME_MUSIC", music);
        PlayerPrefs.SetFloat("VOLUME_SOUND", sound);

        OnSoundLevelsChangedHandler(MusicVolume, SoundVolume);
    }

    public void ResetProgress()
    {
        StaticMethods.LogEvent("MovieBegin");
        Handheld.PlayFullScreenMovie("intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.None);

        StaticMethods.LogScreen("StartScreen");

        // DeleteAll also clears the saved volumes, so the next read of them falls back to the
        // default of 100.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("PlayerRank", 1);
        PlayerPrefs.SetInt("PlayerAmber", 0);
        PlayerPrefs.SetInt("PlayerRock", 0);
        PlayerPrefs.SetInt("PlayerTar", 0);
        PlayerPrefs.SetInt("PlayerExperience", 0);
        // A level of 0 marks each of the six buildings, stored under its Id, as not yet built.
        foreach (var building in StaticData.VillageBuildings.Values)
        {
            PlayerPrefs.SetInt(building.Id, 0);
        }
        PlayerPrefs.SetInt("ActiveQuest1", 0);
        PlayerPrefs.SetInt("ActiveQuest2", 0);
        PlayerPrefs.SetInt("ActiveQuest3", 0);
        PlayerPrefs.SetInt("GAME_VERSION", StaticData.GAME_VERSION);
        PlayerPrefs.SetInt("SessionCount", 0);
        PlayerPrefs.SetInt("ActiveQuest1", 11);
        PlayerPrefs.SetInt("CurrenGameRank", 1);
        PlayerPrefs.Save();

        CurrencyManager.RefreshMoney();
        // Back to the title screen, as a new game starts.
        StaticData.GameStarted = false;
        Application.LoadLevel("Main");
    }

    public void WatchVideo()
    {
        StaticMethods.LogEvent("MovieBegin");
        Handheld.PlayFullScreenMovie("intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.None);
    }

    protected virtual void OnSoundLevelsChangedHandler(float music, float sound)
    {
        // Copied to a local before the null test so the check and the call see the same delegate.
        var handler = OnSoundLevelsChanged;
        if (handler != null) handler(music, sound);
    }
}
