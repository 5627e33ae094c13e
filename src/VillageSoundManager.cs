/*
 * Village-scene sound manager that exposes itself through the static Instance set in Awake. In
 * Start it makes the background music and footsteps loop and registers its sources in the base
 * lists, so that volume changes reach them.
 */
using UnityEngine;
using System.Collections.Generic;

public class VillageSoundManager : SoundManager 
{
    public static VillageSoundManager Instance;

    public AudioClip[] LevelUpSounds;

    public AudioSource GenericButtonClick;
    public AudioSource WeaponLevelIncrease;
    public AudioSource BuyWeaponSound;
    public AudioSource ChangeTab;
    public AudioSource EquipmentMenuBack;
    public AudioSource BuildingClick;

    public AudioSource BackgroundMusic;

    public AudioSource OpenOrCloseBuilding;
    public AudioSource StartGame;

    public AudioSource Steps;

    public AudioSource BuyAmberSuccess;

    public override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override void Start()
    {
        base.Start();

        BackgroundMusic.loop = true;
        Steps.loop = true;

        // The lists are replaced after base.Start, so the volumes read in the base Awake reach
        // these sources only at the next level change.
        MusicList = new List<AudioSource> {BackgroundMusic};
        
        SoundList = new List<AudioSource> {GenericButtonClick, WeaponLevelIncrease, BuyWeaponSound, 
        ChangeTab, EquipmentMenuBack, BuildingClick, OpenOrCloseBuilding, StartGame, Steps, BuyAmberSuccess};
    }


}
