/*
 * A game-specific SoundManager that publishes itself as Instance on Awake and, on Start, sorts its
 * clips into the base class's music and sound lists, with the background music set to loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSoundsManager : SoundManager
{
    public static GameSoundsManager Instance;

    public AudioSource GenericButtonClick;
    public AudioSource BackgroundMusic;
    public AudioSource EnemyDead;
    public AudioSource DinoAttack;
    public AudioSource Attack;
    public AudioSource Spell;
    public AudioSource Shield;
    public AudioSource FoodPickup;
    public AudioSource OpenBuilding;

    public override void Awake()
    {
        base.Awake();
        // Assigned after base.Awake, so the last instance to wake becomes Instance.
        Instance = this;
    }

    public override void Start()
    {
        base.Start();

        BackgroundMusic.loop = true;

        MusicList = new List<AudioSource> {BackgroundMusic};

        SoundList = new List<AudioSource> {GenericButtonClick, EnemyDead, DinoAttack, Attack, Spell,
        Shield, FoodPickup, OpenBuilding};
    }
}
