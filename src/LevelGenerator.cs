/*
 * Drives the scrolling scenery and the level sequence. Start builds one LayerObjectGenerator per
 * LevelLayer, gives each a fresh ActiveQueue and its own child GameObject, and calls Generate to
 * fill every layer. MovedEvent passes each movement delta to all generators and slides the cave
 * and sign itself. BeginLevel and EndLevel chain Level objects through OnAllEnemiesDead and keep
 * the level number in the PlayerPrefs key CurrentLevel, so each finished level starts the next
 * one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LevelGenerator : MonoBehaviour {
    public Sprite[] BackgroundMountains, FarMountains, NearMountains;
    public Sprite[] BackgroundTree, NearTree;
    public Sprite[] FocusObjects;
    public Sprite[] ForegroundObjects;
    public Sprite[] SkyObjects;
    public Sprite[] Bonuses;
    [HideInInspector]
    public GameObject[] Terrain;
    /// <summary>
    /// NextLevel is built one level ahead and becomes CurrentLevel in EndLevel.
    /// </summary>
    public Level CurrentLevel, NextLevel;
    public Sprite TerrainSprite;
    public GameObject Player;
    public GameObject[] Enemies;
    public GameObject Sign;
    public EasyFontTextMesh SignText;
    public GameObject CaveFront, CaveBack;
    /// <summary>
    /// The sign moves with the scenery from the outset; the cave moves only once Start sets
    /// caveEnabled.
    /// </summary>
    private bool signEnabled = true, caveEnabled;

    private Dictionary<LevelLayer, LayerObjectGenerator> levelGeneratorsByLayer;
    /// <summary>
    /// Cached terrain generator whose MinHorizontalSpacing sets how far left MoveObject lets the
    /// cave and sign travel.
    /// </summary>
    private LayerObjectGenerator terrainGenerator;
    public Animator LevelUpNotification;

    public GameObject HealSystem;

    /// <summary>
    /// Counts EndLevel calls on this component and feeds the best-run record in
    /// StaticData.NumberOfLevelsGoneAtOnce.
    /// </summary>
    public int SequentialNumberOfLevels;


    public void Start() {

        caveEnabled = true;

        // Per-layer settings: StartY is a multiple of half of ScaleHeight, spacings are multiples
        // of ScaleWidth, and MovementSpeed grows from 0.15 on background mountains to 1.5 on
        // foreground objects. Every layer but Bonuses starts with DistanceSinceLast 100.
        // TerrainSprite must be assigned before Start, as its bounds set the terrain spacing,
        // which has equal minimum and maximum.
        levelGeneratorsByLayer = new Dictionary<LevelLayer, LayerObjectGenerator>() {
            {
                LevelLayer.BackgroundMountain, new LayerObjectGenerator() {
                    SortingLayer = "Background",
                    ScaleFactor = 1,
                    ObjectSprites = BackgroundMountains,
                    Multiplier = 1,
                    Layer = LevelLayer.BackgroundMountain,
                    StartY = 11f * StaticData.ScaleHeight / 2,
                    VariationY = StaticData.ScaleHeight / 10,
                    MinHorizontalSpacing = 7.9f * StaticData.ScaleWidth,
                    MaxHorizontalSpacing = 10.5f * StaticData.ScaleWidth,
                    DistanceSinceLast = 100,
                    MovementSpeed = 0.15f
                }
            },
            {
                LevelLayer.FarMountain, new LayerObjectGenerator() {
                    SortingLayer = "Background",
                    ScaleFactor = 1,
                    ObjectSprites = FarMountains,
                    Multiplier = 1,
                    Layer = LevelLayer.FarMountain,
                    StartY = 10.55f * StaticData.ScaleHeight / 2,
                    VariationY = StaticData.ScaleHeight / 10,
                    MinHorizontalSpacing = 6.4f * StaticData.ScaleWidth,
                    MaxHorizontalSpacing = 9.5f * StaticData.ScaleWidth,
                    DistanceSinceLast = 100,
                    MovementSpeed = 0.25f
                }
            },
            {
                LevelLayer.NearMountain, new LayerObjectGenerator() {
                    SortingLayer = "Background",
                    ScaleFactor = 1,
                    ObjectSprites = NearMountains,
                    Multiplier = 1,
                    Layer = LevelLayer.NearMountain,
                    StartY = 9.95f * StaticData.ScaleHeight / 2,
                    VariationY = StaticData.ScaleHeight / 10,
                    MinHorizontalSpacing = 5.9f * StaticData.ScaleWidth,
                    MaxHorizontalSpacing = 8.5f * StaticData.ScaleWidth,
                    DistanceSinceLast = 100,
                    MovementSpeed = 0.35f
                }
            },
            {
                LevelLayer.BackgroundTree, new LayerObjectGenerator() {
                    SortingLayer = "Background",
                    ScaleFactor = 0.6f,
                    ObjectSprites = BackgroundTree,
                    Multiplier = 1,
                    Layer = LevelLayer.BackgroundTree,
                    StartY = 9.59f * StaticData.ScaleHeight / 2,
                    VariationY = StaticData.ScaleHeight / 10,
                    MinHorizontalSpacing = 1.4f * StaticData.ScaleWidth,
                    MaxHorizontalSpacing = 2.5f * StaticData.ScaleWidth,
                    DistanceSinceLast = 100,
                    MovementSpeed = 0.7f
                }
            },
            {
                LevelLayer.NearTree, new LayerObjectGenerator() {
                    SortingLayer = "Background",
                    ScaleFactor = 1,
                    ObjectSprites = NearTree,
                    Multiplier = 1,
                    Layer = LevelLayer.NearTree,
                    StartY = 9.8f * StaticData.ScaleHeight / 2,
                    VariationY = StaticData.ScaleHeight / 20,
                    MinHorizontalSpacing = 1.9f * StaticData.ScaleWidth,
                    MaxHorizontalSpacing = 3.2f * StaticData.ScaleWidth,
                    DistanceSinceLast = 100,
                    MovementSpeed = 0.9f
                }
            },
            {
                LevelLayer.NearSkyObject, new LayerObjectGenerator() {
                    SortingLayer = "Background",
                    ScaleFactor = 1,
                    ObjectSprites = SkyObjects,
                    Multiplier = 1,
                    Layer = LevelLayer.NearSkyObject,
                    StartY = 11.8f * StaticData.ScaleHeight / 2,
                    VariationY = StaticData.ScaleHeight * 3.5f / 2,
                    MinHorizontalSpacing = 4.5f * StaticData.ScaleWidth,
                    MaxHorizontalSpacing = 7.5f * StaticData.ScaleWidth,
                    DistanceSinceLast = 100,
                    MovementSpeed = 0.45f
                }
            },
            {
                LevelLayer.Focused, new LayerObjectGenerator() {
                    SortingLayer = "Background",
                    ScaleFactor = 1,
                    ObjectSprites = FocusObjects,
                    Multiplier = 1,
                    Layer = LevelLayer.Focused,
                    StartY = 7.744f * StaticData.ScaleHeight / 2,
                    VariationY = StaticData.ScaleHeight * 2 / 5,
                    MinHorizontalSpacing = 0.52f * StaticData.ScaleWidth,
                    MaxHorizontalSpacing = 0.84f * StaticData.ScaleWidth,
                    DistanceSinceLast = 100,
                    MovementSpeed = 1f
                }
            },
            {
                LevelLayer.ForegroundObject, new LayerObjectGenerator() {
                    SortingLayer = "Foreground",
                    ScaleFactor = 1,
                    ObjectSprites = ForegroundObjects,
                    Multiplier = 1,
                    Layer = LevelLayer.ForegroundObject,
                    StartY = 7.0f * StaticData.ScaleHeight / 2,
                    VariationY = StaticData.ScaleHeight * 4 / 100,
                    MinHorizontalSpacing = 0.9f * StaticData.ScaleWidth,
                    MaxHorizontalSpacing = 2.5f * StaticData.ScaleWidth,
                    DistanceSinceLast = 100,
                    MovementSpeed = 1.5f
                }
            },
            {
                LevelLayer.Terrain, new LayerObjectGenerator() {
                    SortingLayer = "Background",
                    ScaleFactor = 0.9f,
                    ObjectSprites = new[] { TerrainSprite },
                    Multiplier = 1,
                    Layer = LevelLayer.Terrain,
                    StartY = 7.4f * StaticData.ScaleHeight / 2,
                    VariationY = 0,
                    MinHorizontalSpacing = TerrainSprite.bounds.size.x * StaticData.ScaleWidth / 2,
                    MaxHorizontalSpacing = TerrainSprite.bounds.size.x * StaticData.ScaleWidth / 2,
                    DistanceSinceLast = 100,
                    MovementSpeed = 1f
                }
            },
            {
                LevelLayer.Bonuses, new BuffObjectGenerator() {
                    HealParticleSystem = HealSystem,
                    SortingLayer = "Background",
                    ScaleFactor = 1.25f,
                    ObjectSprites = Bonuses,
                    Multiplier = 1,
                    Layer = LevelLayer.Bonuses,
                    StartY = 8.4f * StaticData.ScaleHeight / 2,
                    VariationY = 0,
                    MinHorizontalSpacing = StaticData.LevelPickupDistanceMin,
                    MaxHorizontalSpacing = StaticData.LevelPickupDistanceMax,
                    MovementSpeed = 1f
                }
            },
        };

        // Kept apart so MoveObject can use the terrain spacing without a dictionary lookup.
        terrainGenerator = levelGeneratorsByLayer[LevelLayer.Terrain];

        foreach (var pair in levelGeneratorsByLayer) {
            // Each queue must exist before Generate, which reads and translates every ActiveQueue.
            pair.Value.ActiveQueue = new Queue<LevelLayerObject>();
            // One named container per layer, such as Terrains, placed under this object with its
            // local scale reset to one and stored as the generator's ParentObject.
            var emptyParent = new GameObject(pair.Value.Layer + "s");
            emptyParent.transform.parent = gameObject.transform;
            emptyParent.transform.localScale = new Vector3(1f, 1f, 1f);
            pair.Value.ParentObject = emptyParent;
        }

        // Pre-fills every layer before the first move.
        Generate();
    }

    public void MovedEvent(float delta) {
        foreach (var pair in levelGeneratorsByLayer) {
            // Every layer gets the same raw delta; the cave and sign below are moved by that full
            // delta with no speed factor.
            pair.Value.PlayerMove(delta);
        }
        if (caveEnabled) {
            MoveObject(CaveFront, delta);
            MoveObject(CaveBack, delta);
        }

        if (signEnabled) {
            MoveObject(Sign, delta);
        }
    }

    private void MoveObject(GameObject obj, float delta) {
        // With orthographicSize 5 and terrain spacing 2, an object keeps sliding left only while x
        // > -7 and then stays where it is until moved elsewhere, as EndLevel does for the sign.
        if (obj.transform.position.x > -(Camera.main.orthographicSize + terrainGenerator.MinHorizontalSpacing)) {
            obj.transform.Translate(-delta, 0, 0);
        }
    }

    /// <summary>
    /// Generates single random object per layer until Camera can see that object.
    /// </summary>
    public void Generate() {
        foreach (var pair in levelGeneratorsByLayer) {

            while (true) {
                // The shift below is MinHorizontalSpacing plus twice this draw: with spacing 1.4
                // to 2.5 each round moves all objects left by 1.4 to 3.6, while for terrain the
                // shift is fixed.
                var extraSpacing = UnityEngine.Random.Range(0, pair.Value.MaxHorizontalSpacing - pair.Value.MinHorizontalSpacing);
                pair.Value.GenerateObject();
                
                foreach (var obj in pair.Value.ActiveQueue) {
                    // Every queued object, including the one just generated, moves left, so
                    // earlier objects end further left.
                    obj.transform.Translate(-(pair.Value.MinHorizontalSpacing + extraSpacing * 2), 0, 0);
                }

                if (pair.Value.ActiveQueue == null)
                    continue;
                if (pair.Value.ActiveQueue.Count <= 0)
                    continue;

                // The loop ends once the oldest object sits far enough left: with orthographicSize
                // 5 and MinHorizontalSpacing 2 it needs x + 2.4 < -2.5, so x < -4.9. Until then it
                // generates again, also when the queue is still empty.
                if (pair.Value.ActiveQueue.Peek().transform.position.x + pair.Value.MinHorizontalSpacing * 1.2f < -(Camera.main.orthographicSize / 2)) {
                    pair.Value.DistanceSinceLast = 100;
                    break;
                }
            }
        }

        // Unlike the other layers, which leave Generate at 100, bonuses restart from
        // DistanceSinceLast 0 after the pre-fill.
        levelGeneratorsByLayer[LevelLayer.Bonuses].DistanceSinceLast = 0;

    }

    public void BeginLevel() {
        // Reads the saved level, or 0 when nothing is stored.
        int level = PlayerPrefs.GetInt("CurrentLevel", 0);
        CurrentLevel = new Level(level);
        // Closes the chain: when this level's queue empties, EndLevel promotes NextLevel and
        // starts it.
        CurrentLevel.OnAllEnemiesDead = EndLevel;
        CurrentLevel.Begin();
        SignText.Text = "Lvl" + level;

        // Prepared one ahead so EndLevel can switch to it; its number matches the level EndLevel
        // then saves.
        NextLevel = new Level(level + 1);

    }

    public void EndLevel() {
        // Analytics values, all as strings: matches per second times 1000, match counts for tile
        // ids 0, 1, 4, 2 and 5 with 0 for ids never matched, the rock and tar counters, and the
        // player level.
        Dictionary<CustomMetric, string> customMetrics = new Dictionary<CustomMetric, string>()
            {
                    {CustomMetric.MatchesPerSecond, (MoveCounter.MatchesPerSecond*1000).ToString() },
                    {CustomMetric.MatchedAttack, MoveCounter.MatchesByTile.ContainsKey(0) ? MoveCounter.MatchesByTile[0].ToString() : "0" },
                    {CustomMetric.MatchedSpell, MoveCounter.MatchesByTile.ContainsKey(1) ? MoveCounter.MatchesByTile[1].ToString() : "0" },
                    {CustomMetric.MatchedShield, MoveCounter.MatchesByTile.ContainsKey(4) ? MoveCounter.MatchesByTile[4].ToString() : "0" },
                    {CustomMetric.MatchedDino, MoveCounter.MatchesByTile.ContainsKey(2) ? MoveCounter.MatchesByTile[2].ToString() : "0" },
                    {CustomMetric.MatchedMushroom, MoveCounter.MatchesByTile.ContainsKey(5) ? MoveCounter.MatchesByTile[5].ToString() : "0" },
                    {CustomMetric.MatchedRock, MoveCounter.Rock.ToString() },
                    {CustomMetric.MatchedTar, MoveCounter.Tar.ToString() },
                    {CustomMetric.Level, StaticData.CurrentPlayerLevel.ToString() }
            };
        StaticMethods.LogEvent("LevelAnalytics", "Level", "Update", null, customMetrics);

        SequentialNumberOfLevels++;
        QuestData.LevelsGoneToday.PersistentVal++;
        // Keeps the longest run: after three levels in a row with a stored best of 2, the best
        // becomes 3.
        if (StaticData.NumberOfLevelsGoneAtOnce < SequentialNumberOfLevels) {
            StaticData.NumberOfLevelsGoneAtOnce = SequentialNumberOfLevels;
        }
        SessionData.BeatLevels.SessionVal++;


        // With 4 saved, nextLevel is 5: the sign reads Lvl5, 5 is saved, and the Level prepared
        // after it is 6.
        int nextLevel = PlayerPrefs.GetInt("CurrentLevel", 0) + 1;

        CurrencyManager.ForceResourceUpdate();


        signEnabled = true;
        // Puts the sign right of view at 1.5 times orthographicSize, from where MovedEvent slides
        // it left.
        Sign.transform.position = new Vector3(Camera.main.orthographicSize * 1.5f, Sign.transform.position.y, 0);
        SignText.Text = "Lvl" + nextLevel;

        // Clears the finished level's queue before NextLevel, built with the number saved below,
        // takes over.
        CurrentLevel.End();
        CurrentLevel = NextLevel;

        // Writes the new number into the Text on the notification's first child, then fires the
        // animator's LevelUp trigger.
        LevelUpNotification.transform.GetChild(0).GetComponent<Text>().text = "Level " + nextLevel.ToString();
        LevelUpNotification.SetTrigger("LevelUp");

        // Progress is saved and the following level prepared before the next level starts, as
        // Begin can end the level at once when it has a single enemy.
        PlayerPrefs.SetInt("CurrentLevel", nextLevel);

        NextLevel = new Level(nextLevel + 1);

        // The callback must be set before Begin.
        CurrentLevel.OnAllEnemiesDead = EndLevel;
        CurrentLevel.Begin();
    }
}
