/*
 * Drives a developer panel that flips saved unlock flags, changes the match bot's on/off state and
 * speed, and shows live match statistics. The toggle methods write PlayerPrefs, save at once, and
 * then refresh the board tile types and every ChargeOrb so the change is seen without a restart.
 * While the panel is open, Update copies counters from the static MoveCounter into the text fields
 * every frame, so those values are only read, never written here. The bot buttons change the
 * AutoMatcher found in the scene and rewrite the speed label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dev Menu Panel
/// Toggle properties you want turned on or off
/// </summary>
internal class DevMenu : MonoBehaviour
{
    public Text totalMatched;
    public Text matchesPerSecond;
    public bool menuIsOpen;
    public GameObject menu;
    public Text BotText;
    /// <summary>
    /// Slots are filled by Update in a fixed order: 0 Mushroom, 1 Spell, 2 Attack, 3 Shield, 4
    /// Dino, so the scene must wire five Text objects in that order.
    /// </summary>
    public Text[] OrbText = new Text[5];
    public Text MushroomText;
    public Text DinoText;
    public Text elapsedTimeText;
    public Text BotSpeed;
    public Text TarText;
    public Text RockText;

    public void TurnDino()
    {
        // Flips the saved flag; the board tile types and charge orbs are refreshed so the change
        // shows at once, and a battle without its dino gets one.
        var isDinoUnlocked = PlayerPrefs.GetInt("DinoUnlocked", 0) > 0;
        // Reading with default 0 treats a missing key as off, so the first press on a fresh
        // install turns the flag on.
        PlayerPrefs.SetInt("DinoUnlocked", isDinoUnlocked ? 0 : 1);
        PlayerPrefs.Save();
        
        Camera.main.GetComponent<Bejewed>().UpdateTileTypes();
        Camera.main.GetComponent<GameLogic>().InitDino();

        TurnOrbs();
    }

    /// <summary>
    /// Same flip as TurnDino but for the mushroom flag; it refreshes tile types and orbs and does
    /// not touch GameLogic.
    /// </summary>
    public void ToggleMushroom()
    {
        var isMushroomUnlocked = PlayerPrefs.GetInt("MushroomUnlocked", 0) > 0;
        PlayerPrefs.SetInt("MushroomUnlocked", isMushroomUnlocked ? 0 : 1);
        PlayerPrefs.Save();

        Camera.main.GetComponent<Bejewed>().UpdateTileTypes();

        TurnOrbs();
    }

    private void UpdateText()
    {
        // The labels read the StaticData flags rather than PlayerPrefs directly.
        MushroomText.text = StaticData.MushroomUnlocked ? "ON" : "OFF";
        DinoText.text = StaticData.DinoUnlocked ? "ON" : "OFF";
    }

    public void TurnOrbs()
    {
        // Searches the scene for every ChargeOrb on each call, so orbs created later are covered
        // the next time a toggle runs.
        var allOrbs = FindObjectsOfType<ChargeOrb>();
        foreach (var orb in allOrbs)
        {
            orb.ReUpdate();
        }
    }

    public void Update()
    {
        // Tracks the real hierarchy state each frame, so the flag stays correct even when the
        // panel is hidden by something other than ToggleMenu.
        menuIsOpen = menu.activeInHierarchy;

        if (menuIsOpen)
        {
            // A tile type with no entry in ChargesByType shows "0" instead of throwing on the
            // dictionary lookup.
            OrbText[0].text = MoveCounter.ChargesByType.ContainsKey(TileType.Mushroom) ? MoveCounter.ChargesByType[TileType.Mushroom].ToString() : "0";
            OrbText[1].text = MoveCounter.ChargesByType.ContainsKey(TileType.Spell)    ? MoveCounter.ChargesByType[TileType.Spell].ToString() : "0";
            OrbText[2].text = MoveCounter.ChargesByType.ContainsKey(TileType.Attack)   ? MoveCounter.ChargesByType[TileType.Attack].ToString() : "0";
            OrbText[3].text = MoveCounter.ChargesByType.ContainsKey(TileType.Shield)   ? MoveCounter.ChargesByType[TileType.Shield].ToString() : "0";
            OrbText[4].text = MoveCounter.ChargesByType.ContainsKey(TileType.Dino)     ? MoveCounter.ChargesByType[TileType.Dino].ToString() : "0";

            TarText.text = string.Format("Tar: {0}", MoveCounter.FinalResultsList.ContainsKey(3) ? MoveCounter.FinalResultsList[3].ToString() : "0");
            RockText.text = string.Format("Rok: {0}", MoveCounter.FinalResultsList.ContainsKey(6) ? MoveCounter.FinalResultsList[6].ToString() : "0");
            totalMatched.text = string.Format("{0} Total Matches", MoveCounter.TotalMatched);
            // The format keeps one decimal, so 2.345 matches per second shows as "2.3".
            matchesPerSecond.text = string.Format("Matching {0:0.0} per sec", MoveCounter.MatchesPerSecond);
            // Only the Minutes and Seconds parts of the TimeSpan are shown, so hours drop out: 1 h
            // 2 min 5 s displays as "02 : 05".
            elapsedTimeText.text = String.Format("{0:00} : {1:00} Have Elapsed", MoveCounter.timer.Elapsed.Minutes, MoveCounter.timer.Elapsed.Seconds);

            UpdateText();
        }
    }

    public void SpeedUpBot()
    {
        BotSpeed.text = string.Format("Bot Speed : {0}", FindObjectOfType<AutoMatcher>().MatchesPerSecond);
        // Each press changes the speed by a fixed 0.25; FindObjectOfType runs on every call, so an
        // AutoMatcher must exist in the scene or the lookup returns null.
        FindObjectOfType<AutoMatcher>().MatchesPerSecond += 0.25F;
    }

    public void SpeedDownBot()
    {
        FindObjectOfType<AutoMatcher>().MatchesPerSecond -= 0.25F;
        BotSpeed.text = string.Format("Bot Speed : {0}", FindObjectOfType<AutoMatcher>().MatchesPerSecond);
    }

    public void ToggleMenu()
    {
        menu.SetActive(!menu.activeInHierarchy);
        menuIsOpen = menu.activeInHierarchy;

        if(menu.activeInHierarchy)
        {
            // The speed label is only refreshed when the panel is being opened, not when it
            // closes.
            BotSpeed.text = string.Format("Bot Speed : {0}", FindObjectOfType<AutoMatcher>().MatchesPerSecond);
        }
    }

    public void ToggleBot()
    {
        // IsEnabled is static, so this switches the bot for every AutoMatcher at once.
        AutoMatcher.IsEnabled = !AutoMatcher.IsEnabled;

        BotText.text = AutoMatcher.IsEnabled ? "Bot Enabled" : "Bot Disabled";
        BotSpeed.text = "Bot Speed : 0";
    }
}
