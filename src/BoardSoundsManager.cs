/*
 * Keeps the board's five match sounds and exposes the last awakened instance through Instance;
 * Start assigns SoundList after base.Start, replacing anything the base set there.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardSoundsManager : SoundManager
{
    public static BoardSoundsManager Instance;

    public AudioSource MatchAttack;
    public AudioSource MatchDino;
    public AudioSource MatchTar;
    public AudioSource MatchShield;
    public AudioSource MatchRock;

    public override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    public override void Start()
    {
        base.Start();

        SoundList = new List<AudioSource> {MatchAttack, MatchDino, MatchTar, MatchShield, MatchRock};
    }
}
