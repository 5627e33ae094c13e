/*
 * Runs a 6 by 6 match-three board in Unity. It spawns tile objects above the board, slides them
 * into grid slots, reads touch input for swapping neighbours, and clears runs of three or more
 * while refilling each column from the top. StartBejewed builds the board and sets
 * PendingAnimation. Each frame, Update moves every flagged tile toward its MoveTo; once nothing
 * moves, it either commits the pending swap through swapTiles or re-tests tiles flagged check
 * through checkMarkedTiles. matchCheck marks runs as boom and fires bonuses through applyEffect,
 * and boomTiles removes them, shifts columns, spawns replacements and reports counts to GameLogic,
 * so cascades repeat until no match remains. When idle, Update probes for any legal move with
 * findMatch: it calls SetBananaBomb when there is none and shows a hint after HintTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bejewed : MonoBehaviour
{
    /// <summary>
    /// Raised through InvokeMatch at the end of each boomTiles call whose makeItCount is true,
    /// after GameLogic has been given the counts.
    /// </summary>
    public event Action OnMatch;

    /// <summary>
    /// UpdateTileSprites indexes this and the next three arrays by the equipped weapon's
    /// PositionInHierarchy, so that value must stay within each array's length.
    /// </summary>
    public Sprite[] AttackTiles = new Sprite[4];
    public Sprite[] SpellTiles = new Sprite[4];
    public Sprite[] DinoTiles = new Sprite[4];

    public Sprite[] ShieldTiles = new Sprite[4];

    /// <summary>
    /// Prefabs indexed by tile type id: a Tile's type and the entries of AvailableTypes are used
    /// directly as indexes here when tiles are spawned.
    /// </summary>
    public GameObject[] AvailableTiles = new GameObject[8];

    /// <summary>
    /// Tile x and y are stored as bytes and every board loop runs from 0 to these bounds.
    /// </summary>
    public const int boardWidth = 6;
    public const int boardHeight = 6;

    /// <summary>
    /// Indexed [column, row]; row 0 is the top, since slot positions are startPosition.y minus row
    /// times tileHeight. Each stored Tile's own x and y must equal its indexes; swapTiles keeps the
    /// two in step.
    /// </summary>
    private Tile[,] tiles = new Tile[boardWidth, boardHeight];
    public Tile[,] Tiles
    {
        get { return tiles; }
        private set { tiles = value; }
    }
    /// <summary>
    /// Parent object for every spawned tile, flame and the selection highlight, looked up by name
    /// in StartBejewed.
    /// </summary>
    private GameObject Container;
    public TouchAssistPointer PtrAssist;
    public ClickMaskController TutorialMatchingMask;
    /// <summary>
    /// Static, so shared by every instance; while false during the match tutorial, Update ignores
    /// touches, hints and the no-move check.
    /// </summary>
    public static bool MatchingEnabled = true;

    /// <summary>
    /// Holds the highlight prefab until InitActiveTile swaps it for the spawned instance, which
    /// then marks the selected tile.
    /// </summary>
    public GameObject ActiveTile;
    public GameObject WildTile;
    public GameObject AmberSpirit;
    public GameObject TarBomb;
    public GameObject Blinker;

    /// <summary>
    /// Ring of five flame effects, built once in StartBejewed; flamePoolCurrent is the next slot
    /// effectFlameAt will use.
    /// </summary>
    private FlameEffect[] flamePool;
    private int flamePoolCurrent;

    private bool WildOnScreen = false;

    public GameLogic theGameLogic;

    /// <summary>
    /// Slot spacing in world units, set in StartBejewed to 1.25 times the game's scale; all slot
    /// positions are startPosition plus multiples of these.
    /// </summary>
    public float tileWidth, tileHeight;

    /// <summary>
    /// Selection state: selectedTile is true once a first tile is chosen and the next tap or drag
    /// goes to SecondTileSelect.
    /// </summary>
    private bool selectedTile = false;
    private Tile selectedTileSource = null;
    private Tile selectedTileDestination = null;

    /// <summary>
    /// While true, Update only animates tiles and returns before input or hint logic.
    /// SwapInProgress tells it that the end of this animation must commit the swap in the array.
    /// </summary>
    public bool PendingAnimation = false;
    public bool SwapInProgress = false;

    /// <summary>
    /// World units per second before scaling, used for both axes.
    /// </summary>
    private float AnimationSpeed = 10f;
    /// <summary>
    /// Seconds during which all tile movement is held; bonus effects set 0.6 or 0.8 so their flash
    /// is seen before tiles fall.
    /// </summary>
    private float AnimationTimeout = 0f;
    /// <summary>
    /// Seconds between MoveCounter.GetRoundResults calls.
    /// </summary>
    private int TrackingInterval = 5;

    /// <summary>
    /// Hint delay in seconds measured from lastBoom.
    /// </summary>
    public float HintTime = 4.0f;
    /// <summary>
    /// Update probes for a legal move whenever the time since lastBoom reaches currentInterval,
    /// then raises currentInterval by checkInterval, so probes run about every 0.2 s until the
    /// clock resets.
    /// </summary>
    private float checkInterval = 0.2f;
    private float currentInterval = 0.2f;
    public bool HintsEnabled = true;

    /// <summary>
    /// Overwritten by UpdateTileTypes with the length of AvailableTiles.
    /// </summary>
    public byte numberOfTileTypes = 4; // Standard number of tile types

    /// <summary>
    /// Set from outside; while true, Update shakes the board and the next tapped tile's type is
    /// cleared from the whole board.
    /// </summary>
    [HideInInspector]
    public bool DestroyAllSelected = false;
    /// <summary>
    /// Set by PredefinedTiles and cleared by Update once the first drop has settled.
    /// </summary>
    [HideInInspector]
    public bool InitialAnimation = false;

    /// <summary>
    /// Type ids that random spawns draw from, each entry equally likely.
    /// </summary>
    public List<int> AvailableTypes;

    /// <summary>
    /// World position of the centre of the top-left slot (column 0, row 0).
    /// </summary>
    Vector3 startPosition;
    /// <summary>
    /// Time of the last clear, hint or reset; it drives the hint and no-move clock and the
    /// three-second window for multiMatchCount.
    /// </summary>
    private float lastBoom = 0f;
    private byte multiMatchCount = 0;
    /// <summary>
    /// Reset to 0 by each player swap and passed to GameLogic post-incremented by boomTiles, so the
    /// clears of one move report 0, 1, 2 and so on.
    /// </summary>
    private byte Chain;
    private int SessionsCount;
    /// <summary>
    /// Set only at the end of StartBejewed, after the board exists.
    /// </summary>
    public bool isReady;

    /// <summary>
    /// Builds the spawn list from unlock flags. An empty list starts as 0, 4, 1, 3, 6. With the
    /// dino unlocked and 2 absent, it becomes 0, 4, 1, 2, 7. Locking the dino again removes only 2,
    /// leaving 7 in and 3 and 6 out. The Contains tests make repeated calls with the same flags
    /// change nothing.
    /// </summary>
    public void UpdateTileTypes()
    {
        // Truncates to a byte, so a prefab array longer than 255 would wrap the count.
        numberOfTileTypes = (byte)AvailableTiles.Length;

        if (AvailableTypes == null || AvailableTypes.Count == 0)
        {
            AvailableTypes = new List<int>();
            AvailableTypes.AddRange(new int[5] { 0, 4, 1, 3, 6 });
        }

        bool dino  = StaticData.DinoUnlocked;
        bool mushroom = StaticData.MushroomUnlocked;

        if (dino && !AvailableTypes.Contains(2))
        {
            AvailableTypes.Add(2);
            
            AvailableTypes.Add(7);
            AvailableTypes.Remove(3);
            AvailableTypes.Remove(6);
        }
        else if (!dino && AvailableTypes.Contains(2))
        {
            AvailableTypes.Remove(2);
        }

        if (mushroom && !AvailableTypes.Contains(5))
        {
            AvailableTypes.Add(5);
        }
        else if (!mushroom && AvailableTypes.Contains(5))
        {
            AvailableTypes.Remove(5);
        }
        
    }

    /// <summary>
    /// Gives the prefabs at indexes 0, 1, 2 and 4 the sprite for the tier of the current weapon of
    /// each kind; prefabs at other indexes keep their own sprite. Tiles already spawned are not
    /// updated.
    /// </summary>
    public void UpdateTileSprites()
    {
        // [0] Attack [1] Spell [2] Dino [4] Shield
        //attack
        AvailableTiles[0].GetComponent<SpriteRenderer>().sprite = AttackTiles[StaticData.CurrentWeaponAttack().PositionInHierarchy];
        AvailableTiles[1].GetComponent<SpriteRenderer>().sprite = SpellTiles[StaticData.CurrentWeaponSpell().PositionInHierarchy];
        AvailableTiles[2].GetComponent<SpriteRenderer>().sprite = DinoTiles[StaticData.CurrentWeaponDino().PositionInHierarchy];
        AvailableTiles[4].GetComponent<SpriteRenderer>().sprite = ShieldTiles[StaticData.CurrentWeaponShield().PositionInHierarchy];
    }

    /// <summary>
    /// Started once in StartBejewed and never stopped by this class, so it runs for as long as
    /// Unity keeps this behaviour's coroutines alive. The int interval is converted to float
    /// seconds.
    /// </summary>
    public System.Collections.IEnumerator MeasurePlayerPerformance() {
        while (true)
        {
            MoveCounter.GetRoundResults();
            yield return new WaitForSeconds(TrackingInterval);
        }
    }

    /// <summary>
    /// The order matters. startPosition needs prefab 0's sprite bounds. Container must exist before
    /// flames and tiles are parented to it. AvailableTypes and tileWidth and tileHeight must be set
    /// before any tile is generated.
    /// </summary>
    public void StartBejewed(GameLogic gameLogicComponent)
    {
        // Offsets the marker by half a sprite right and down, both halves scaled by ScaleWidth, so
        // startPosition is a slot centre rather than a corner.
        startPosition = GameObject.Find("BejewedStartPosition").transform.position + new Vector3(AvailableTiles[0].GetComponent<SpriteRenderer>().bounds.size.x / 2,
            -AvailableTiles[0].GetComponent<SpriteRenderer>().bounds.size.y / 2)*StaticData.ScaleWidth;

        Container = GameObject.Find("TheGame");
        theGameLogic = gameLogicComponent;

        // Five inactive flame objects are made once and reused round-robin instead of spawning one
        // per bonus.
        flamePool = new FlameEffect[5];
        for (int i = 0; i < flamePool.Length; i++)
        {
            var flame = new GameObject("Flame" + i);
            flame.transform.parent = Container.transform;
            flame.AddComponent<ParticleSystem>();
            flamePool[i] = flame.AddComponent<FlameEffect>();
            flame.SetActive(false);
        }

        UpdateTileTypes();
        UpdateTileSprites();
        MoveCounter.StartTimer();

        StartCoroutine(MeasurePlayerPerformance());

        tileWidth = 1.25f * theGameLogic.ScaleWidth;
        tileHeight = 1.25f * theGameLogic.ScaleHeight;
        
        // The tutorial uses a fixed layout; otherwise the layout is random with no starting
        // matches.
        if (StaticData.MatchTutorialEnabled)
            PredefinedTiles();
        else
            GenerateTiles();

        InitActiveTile();

        // Starts the drop animation, so input stays blocked until the tiles land, and starts the
        // hint clock from now.
        PendingAnimation = true;
        lastBoom = Time.time;

        isReady = true;
    }

    /// <summary>
    /// Replaces the prefab reference in ActiveTile with its spawned copy, hidden until a tile is
    /// selected. It draws on the UI layer at order 101.
    /// </summary>
    public void InitActiveTile()
    {

        ActiveTile = Instantiate(ActiveTile, new Vector3(
            0f,
            0f,
            1f
        ), Quaternion.Euler(new Vector3(0f, 0f, 0f)));
        ActiveTile.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
        ActiveTile.GetComponent<SpriteRenderer>().sortingOrder = 101;
        ActiveTile.transform.parent = Container.transform;
        ActiveTile.transform.localScale = new Vector3(1, 1, 1);
        ActiveTile.SetActive(false);
    }

    /// <summary>
    /// Fills the board column by column, top to bottom. Only tiles to the left of and above each
    /// slot exist yet, so those are the only runs the reroll has to avoid. Tiles spawn above the
    /// board in formation and slide to their slots.
    /// </summary>
    private void GenerateTiles()
    {
        for (byte i = 0; i < boardWidth; i++)
        {
            for (byte j = 0; j < boardHeight; j++)
            {
                // Spawn height is 3 plus boardHeight scale units above the origin, minus the row
                // offset. With scale 1, row 0 starts at 9 and row 5 at 9 - 6.25 = 2.75, so rows
                // keep their order while falling.
                int randType = UnityEngine.Random.Range(0, AvailableTypes.Count);
                // Check for tiles and if there are not three in a row create new tile in this place
                GameObject theTileObject = Instantiate(AvailableTiles[AvailableTypes[randType]], new Vector3(
                    startPosition.x + (i * tileWidth),
                    (3 * theGameLogic.ScaleHeight) + ((boardHeight * theGameLogic.ScaleHeight) - (j * tileHeight)),
                    1f
                ), Quaternion.Euler(new Vector3(0f, 0f, 0f)));
                Tile tile = theTileObject.AddComponent<Tile>();
                Tiles[i, j] = tile;
                Tiles[i, j].x = i;
                Tiles[i, j].y = j;

                Tiles[i, j].type = (byte)AvailableTypes[randType];
                Tiles[i, j].name = "Buggy mess";

                // Rerolls while this type would complete a run of three with the placed
                // neighbours. The left run and the run above can rule out at most two types, so
                // with three or more types a roll that passes exists.
                while (matchCheck(Tiles[i, j], true))
                {
                    randType = UnityEngine.Random.Range(0, AvailableTypes.Count);
                    Tiles[i, j].type = (byte)AvailableTypes[randType];
                }

                // The first object was spawned from the first roll's prefab, so it is destroyed
                // and respawned to make the sprite match the final type.
                Destroy(Tiles[i, j].gameObject);
                theTileObject = Instantiate(AvailableTiles[AvailableTypes[randType]], new Vector3(
                    startPosition.x + (i * tileWidth),
                    (3 * theGameLogic.ScaleHeight) + ((boardHeight * theGameLogic.ScaleHeight) - (j * tileHeight)),
                    1f
                ), Quaternion.Euler(new Vector3(0f, 0f, 0f)));
                tile = theTileObject.AddComponent<Tile>();
                Tiles[i, j] = tile;
                Tiles[i, j].x = i;
                Tiles[i, j].y = j;

                Tiles[i, j].type = (byte)AvailableTypes[randType];
                Tiles[i, j].GetComponent<SpriteRenderer>().sortingLayerName = "UI";
                Tiles[i, j].transform.parent = Container.transform;
                Tiles[i, j].transform.localScale = new Vector3(1, 1, 1);


                Tiles[i, j].name = "Tile" + i + ":" + j;
                // Sets the tile moving so Update slides it from its spawn height down to its slot.
                Tiles[i, j].move = true;
                Tiles[i, j].MoveTo = new Vector2(startPosition.x + (i * tileWidth),
                    startPosition.y - (j * tileHeight));
            }
        }
    }

    /// <summary>
    /// Builds the tutorial board from a fixed table read row by row: index iterator = i * 6 + j
    /// goes to column j, row i. For example, entry 7 lands at column 1, row 1. Every value in the
    /// table must be in AvailableTypes, since IndexOf gives -1 otherwise and the list lookup
    /// throws.
    /// </summary>
    private void PredefinedTiles()
    {
        int[] typesArray = new int[boardWidth * boardHeight] { 4, 1, 1, 3, 3, 0, 6, 1, 3, 0, 4, 6, 4, 0, 6, 1, 0, 4, 0, 1, 6, 1, 6, 4, 3, 0, 4, 0, 1, 6, 3, 0, 3, 3, 4, 6 };

        int iterator = 0;
        for (byte i = 0; i < boardHeight; i++)
            for (byte j = 0; j < boardWidth; j++)
            {
                // Looking a value up by IndexOf and indexing back returns the same value when
                // present, so the prefab used is the table's type itself.
                GameObject theTileObject = Instantiate(AvailableTiles[AvailableTypes[AvailableTypes.IndexOf(typesArray[iterator])]], new Vector3(
                startPosition.x + (j * tileWidth),
                (3 * theGameLogic.ScaleHeight) + ((boardHeight * theGameLogic.ScaleHeight) - (i * tileHeight)),
                1f
                ), Quaternion.Euler(new Vector3(0f, 0f, 0f)));
                Tile tile = theTileObject.AddComponent<Tile>();
                Tiles[j, i] = tile;
                Tiles[j, i].x = j;
                Tiles[j, i].y = i;
                Tiles[j, i].type = (byte)AvailableTypes[AvailableTypes.IndexOf(typesArray[iterator])];
                Tiles[j, i].GetComponent<SpriteRenderer>().sortingLayerName = "UI";
                Tiles[j, i].transform.parent = Container.transform;
                Tiles[j, i].transform.localScale = new Vector3(1, 1, 1);
                Tiles[j, i].move = true;
                Tiles[j, i].MoveTo = new Vector2(startPosition.x + (j * tileWidth),
                    startPosition.y - (i * tileHeight));
                iterator++;
            }

        // Marks this as the opening drop; Update clears the flag when movement ends.
        InitialAnimation = true;
    }

    /// <summary>
    /// Snaps every tile back to its exact slot, undoing the random shake offsets Update applies in
    /// destroy-all mode.
    /// </summary>
    private void MoveToDefault()
    {
        if (DestroyAllSelected)
        {
            for (int i = 0; i < boardWidth; i++)
                for (int j = 0; j < boardHeight; j++)
                {

                    Tiles[i, j].transform.position = new Vector3(
                        startPosition.x + (i * tileWidth),
                        startPosition.y - (j * tileHeight),
                        1f);
                }
        }
    }

#region Update

    /// <summary>
    /// Has two phases. While PendingAnimation is set it only moves tiles and returns. Otherwise it
    /// runs the shake, the no-move and hint checks, and touch selection.
    /// </summary>
    void Update()
    {
        #region AnimationHandling
        if (PendingAnimation)
        {
            // A positive timeout freezes every tile in place until it counts down to zero.
            if (AnimationTimeout > 0)
                AnimationTimeout -= Time.deltaTime;
            else
            {
                AnimationTimeout = 0;
                bool movement = false;

                // Each moving tile steps deltaTime times AnimationSpeed times scale on each axis
                // and is clamped if it passes the target. At 0.02 s per frame and scale 1, that is
                // 0.2 units a frame, so one 1.25 slot takes about seven frames. A diagonal target
                // moves on both axes at once.
                for (int i = 0; i < boardWidth; i++)
                    for (int j = 0; j < boardHeight; j++)
                    {
                        bool horMove;
                        bool verMove;
                        if (Tiles[i, j].move)
                        {
                            movement = true;

                            horMove = false;
                            verMove = false;

                            if (Tiles[i, j].MoveTo.x > Tiles[i, j].transform.position.x)
                            {
                                Tiles[i, j].transform.position = new Vector3(
                                    Tiles[i, j].transform.position.x + (Time.deltaTime * AnimationSpeed)*theGameLogic.ScaleWidth,
                                    Tiles[i, j].transform.position.y,
                                    Tiles[i, j].transform.position.z
                                );
                                horMove = true;
                                if (Tiles[i, j].transform.position.x > Tiles[i, j].MoveTo.x)
                                {
                                    // End movement
                                    Tiles[i, j].transform.position = new Vector3(
                                    Tiles[i, j].MoveTo.x,
                                    Tiles[i, j].transform.position.y,
                                    Tiles[i, j].transform.position.z
                                    );
                                    horMove = false;
                                }
                            }
                            else if (Tiles[i, j].MoveTo.x < Tiles[i, j].transform.position.x)
                            {
                                Tiles[i, j].transform.position = new Vector3(
                                    Tiles[i, j].transform.position.x - (Time.deltaTime * AnimationSpeed) * theGameLogic.ScaleWidth ,
                                    Tiles[i, j].transform.position.y,
                                    Tiles[i, j].transform.position.z
                                );
                                horMove = true;
                                if (Tiles[i, j].transform.position.x < Tiles[i, j].MoveTo.x)
                                {
                                    // End movement
                                    Tiles[i, j].transform.position = new Vector3(
                                    Tiles[i, j].MoveTo.x,
                                    Tiles[i, j].transform.position.y,
                                    Tiles[i, j].transform.position.z
                                    );
                                    horMove = false;
                                }
                            }

                            if (Tiles[i, j].MoveTo.y > Tiles[i, j].transform.position.y)
                            {
                                Tiles[i, j].transform.position = new Vector3(
                                    Tiles[i, j].transform.position.x,
                                    Tiles[i, j].transform.position.y + (Time.deltaTime * AnimationSpeed) * theGameLogic.ScaleHeight,
                                    Tiles[i, j].transform.position.z
                                );
                                verMove = true;
                                if (Tiles[i, j].transform.position.y > Tiles[i, j].MoveTo.y)
                                {
                                    // End movement
                                    Tiles[i, j].transform.position = new Vector3(
                                    Tiles[i, j].transform.position.x,
                                    Tiles[i, j].MoveTo.y,
                                    Tiles[i, j].transform.position.z
                                    );
                                    verMove = false;
                                }
                            }
                            else if (Tiles[i, j].MoveTo.y < Tiles[i, j].transform.position.y)
                            {
                                Tiles[i, j].transform.position = new Vector3(
                                    Tiles[i, j].transform.position.x,
                                    Tiles[i, j].transform.position.y - (Time.deltaTime * AnimationSpeed) * theGameLogic.ScaleHeight,
                                    Tiles[i, j].transform.position.z
                                );
                                verMove = true;
                                if (Tiles[i, j].transform.position.y < Tiles[i, j].MoveTo.y)
                                {
                                    // End movement
                                    Tiles[i, j].transform.position = new Vector3(
                                    Tiles[i, j].transform.position.x,
                                    Tiles[i, j].MoveTo.y,
                                    Tiles[i, j].transform.position.z
                                    );
                                    verMove = false;
                                }
                            }
                            // Tiles more than one tile height above the top slot centre are
                            // hidden, so refills waiting above the board stay unseen until they
                            // drop into view.
                            if (Tiles[i, j].transform.position.y > startPosition.y + tileHeight)
                            {
                                Tiles[i, j].gameObject.SetActive(false);
                            }
                            else
                            {
                                Tiles[i, j].gameObject.SetActive(true);
                            }


                            // A tile stops only when neither axis moved this frame.
                            if (!horMove && !verMove)
                            {
                                Tiles[i, j].move = false;
                                Tiles[i, j].gameObject.SetActive(true);
                            }

                        }
                    }

                // The frame on which the last tile lands still counts as movement, so the end is
                // handled on the next frame. A finished swap animation is then committed by
                // swapTiles. Any other animation leads to a re-test of the flagged tiles, which
                // can start the next cascade.
                if (!movement)
                {
                    if (InitialAnimation)
                    {
                        InitialAnimation = false;
                    }

                    PendingAnimation = false;

                    if (SwapInProgress)
                    {
                        swapTiles(selectedTileSource, selectedTileDestination, false);
                        SwapInProgress = false;
                    }
                    else
                        checkMarkedTiles();
                }
            }

            return;
        }
        #endregion
        
        // Nothing below runs while the game is paused.
        if (theGameLogic.OnPause)
            return;

        if (!MatchingEnabled && StaticData.MatchTutorialEnabled)
            return;

        // On even frames each tile is placed at its slot plus a random offset of up to 0.015 scale
        // units, giving a shake; MoveToDefault removes it.
        if (DestroyAllSelected && Time.frameCount % 2 == 0)
            for (int i = 0; i < boardWidth; i++)
                for (int j = 0; j < boardHeight; j++)
                    Tiles[i, j].transform.position = new Vector3(
                        startPosition.x + (i * tileWidth),
                        startPosition.y - (j * tileHeight),
                        1f) + UnityEngine.Random.insideUnitSphere * 0.015f * theGameLogic.ScaleWidth;

        #region Banana
        // No-move and hint checks are skipped once the player is dead.
        if (theGameLogic.currentState != (int)GameLogic.PlayerState.Dead)
        {
            // With lastBoom at 10 s, probes run at 10.2, 10.4 and so on. boomTiles moves lastBoom
            // but does not reset currentInterval, so after a clear the next probe waits the
            // interval reached so far.
            if (Time.time - lastBoom >= currentInterval)
            {
                // findMatch only swaps tiles in the array for the test and swaps them back;
                // nothing is animated.
                bool hasMatch = findMatch(false);
                currentInterval += checkInterval;
                if (!hasMatch)
                {
                    // No legal move is left, so GameLogic is told and the clock restarts.
                    theGameLogic.SetBananaBomb();
                    // Reset clock
                    lastBoom = Time.time;
                    currentInterval = checkInterval;
                }
                else if (Time.time - lastBoom > HintTime && HintsEnabled)
                {
                    // find a match and show hint pointer
                    findMatch(true);
                    // Reset clock
                    lastBoom = Time.time;
                    currentInterval = checkInterval;
                }

            }
                
        }
        #endregion

        #region Swap 

        // Swap Tiles
        if (Input.touchCount > 0)
        {
            // Only the first touch is read. A new touch selects a tile. Dragging onto a different
            // tile counts as choosing the second tile, so a swipe performs a swap.
            if (Input.touches[0].phase == TouchPhase.Began || Input.touches[0].phase == TouchPhase.Moved)
            {
                if (theGameLogic.currentState != (int)GameLogic.PlayerState.Dead)
                {
                    // A zero-length ray returns the collider under the touch point in world space.
                    RaycastHit2D theHit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.touches[0].position), Vector2.zero);
                    if (theHit.collider != null && theHit.transform.GetComponent<Tile>() != null)
                    {
                        Tile selected = theHit.transform.GetComponent<Tile>();
                        if (Input.touches[0].phase == TouchPhase.Began)
                        {
                            // In destroy-all mode any earlier selection is dropped, so this tap
                            // goes to FirstTileSelect and triggers the clear.
                            if (DestroyAllSelected && selectedTile)
                            {
                                 selectedTile = false;
                                selectedTileSource = null;
                                selectedTileDestination = null;
                                ActiveTile.SetActive(false);
                            }
                            if (!selectedTile)
                                FirstTileSelect(selected.x, selected.y);
                            else
                                SecondTileSelect(selected.x, selected.y);
                        }
                        else if (Input.touches[0].phase == TouchPhase.Moved && selectedTileSource != null)
                        {
                            // Compares slot coordinates so that moving within the source tile does
                            // not trigger a selection.
                            if (selected.x != selectedTileSource.x || selected.y != selectedTileSource.y)
                                SecondTileSelect(selected.x, selected.y);
                        }
                    }
                }
            }
        }
        #endregion
    }
#endregion

    /// <summary>
    /// In destroy-all mode the tapped tile's type is cleared from the whole board instead of
    /// starting a swap. The tiles snap back to their places, then the flag is cleared so the
    /// shake in Update stops.
    /// </summary>
    public void FirstTileSelect(int x, int y)
    {
        if (DestroyAllSelected)
        {
            MoveToDefault();
            DestroyAllSelected = false;
            DestroyAllOf(Tiles[x, y].type);
            return;
        }
        // Remembers the source and shows the highlight over it.
        selectedTileSource = Tiles[x, y];
        selectedTile = true;
        ActiveTile.transform.position = selectedTileSource.transform.position;
        ActiveTile.SetActive(true);
    }

    /// <summary>
    /// Handles the second choice in one of three ways. Choosing the same tile deselects. A
    /// neighbour starts the swap animation. Any other tile becomes the new source.
    /// </summary>
    public void SecondTileSelect(int x, int y)
    {
        selectedTileDestination = Tiles[x, y];
        // Equal positions mean the same tile was chosen again.
        if (selectedTileSource.transform.position == selectedTileDestination.transform.position)
        {
            selectedTile = false;
            selectedTileSource = null;
            selectedTileDestination = null;
            ActiveTile.SetActive(false);
        }
        else if (((selectedTileDestination.x == selectedTileSource.x - 1 || selectedTileDestination.x == selectedTileSource.x + 1)
               && selectedTileDestination.y == selectedTileSource.y) ||
              ((selectedTileDestination.y == selectedTileSource.y - 1 || selectedTileDestination.y == selectedTileSource.y + 1)
                && selectedTileDestination.x == selectedTileSource.x))
               
        {
            // Reached only for orthogonal neighbours: source (2,3) with (3,3) or (2,4) qualifies,
            // (3,4) does not. The byte coordinates are promoted to int, so x - 1 at column 0 is -1
            // and matches nothing. Only the transforms are set moving here; the array is updated
            // when Update sees the animation end and calls swapTiles.
            Chain = 0;
            Tiles[selectedTileSource.x ,selectedTileSource.y].move = true;
            Tiles[selectedTileSource.x, selectedTileSource.y].MoveTo = new Vector2(
                selectedTileDestination.transform.position.x,
                selectedTileDestination.transform.position.y);
            Tiles[selectedTileDestination.x, selectedTileDestination.y].move = true;
            Tiles[selectedTileDestination.x, selectedTileDestination.y].MoveTo = new Vector2(
                selectedTileSource.transform.position.x,
                selectedTileSource.transform.position.y);
            PendingAnimation = true;
            SwapInProgress = true;
            ActiveTile.SetActive(false);
        }
        else
        {
            // A tile that is not a neighbour becomes the new first selection instead of
            // cancelling.
            selectedTile = true;
            selectedTileDestination = null;
            selectedTileSource = Tiles[x, y];
            ActiveTile.transform.position = selectedTileSource.transform.position;
            ActiveTile.SetActive(true);
        }
    }

    /// <summary>
    /// Swaps two tiles' array slots, coordinates and names, so each Tile's x and y still match its
    /// slot. With onlySwap this bookkeeping is all it does. Otherwise the visual swap has already
    /// finished: an amber tile, type 11, triggers its clear, a match clears, and with no match both
    /// tiles slide back and the array swap is undone.
    /// </summary>
    public void swapTiles(Tile sourceTile, Tile destinationTile,bool onlySwap = false)
    {
        byte x1 = sourceTile.x;
        byte y1 = sourceTile.y;
        byte x2 = destinationTile.x;
        byte y2 = destinationTile.y;
        sourceTile.x = x2;
        sourceTile.y = y2;
        destinationTile.x = x1;
        destinationTile.y = y1;
        Tiles[x1, y1] = destinationTile;
        Tiles[x2, y2] = sourceTile;
        // Names follow the slot, so the object named for a slot is always the one in it.
        string tempName = Tiles[x1, y1].name;
        Tiles[x1, y1].name = Tiles[x2, y2].name;
        Tiles[x2, y2].name = tempName;
        if (onlySwap)
            return;
        if (Tiles[x1, y1].type == 11 || Tiles[x2, y2].type == 11)
        {
            if (Tiles[x1, y1].type == 11)
                activateAmberSpirit(Tiles[x1, y1], Tiles[x2, y2]);
            else
                activateAmberSpirit(Tiles[x2, y2], Tiles[x1, y1]);
        }
        else
        {
            // Both are evaluated without short-circuiting, so runs formed at either end of the
            // swap are all marked.
            bool checkBefore1 = matchCheck(Tiles[x1, y1]);
            bool checkBefore2 = matchCheck(Tiles[x2, y2]);
            if (checkBefore1 || checkBefore2)
            {
                boomTiles();
            }
            else
            {
                // After the array swap, sourceTile sits in the destination slot with its transform
                // still there, so it is sent back to the position of destinationTile's transform,
                // where the source began, and the reverse.
                Tiles[sourceTile.x, sourceTile.y].move = true;
                Tiles[sourceTile.x, sourceTile.y].MoveTo = new Vector2(
                    destinationTile.transform.position.x,
                    destinationTile.transform.position.y);
                Tiles[destinationTile.x, destinationTile.y].move = true;
                Tiles[destinationTile.x, destinationTile.y].MoveTo = new Vector2(
                    sourceTile.transform.position.x,
                    sourceTile.transform.position.y);
                swapTiles(sourceTile, destinationTile, true);
                PendingAnimation = true;
            }
        }
        // The selection is cleared on every path except onlySwap, which returns early.
        selectedTile = false;
        selectedTileSource = null;
        selectedTileDestination = null;
    }

    /// <summary>
    /// Clears every row or column from the amber tile's slot to the edge on the side away from its
    /// partner, including its own line. Vertical swap: bonus at row 2 with partner at row 1 clears
    /// rows 2 to 5; partner at row 3 clears rows 0 to 2. Horizontal swaps do the same with columns.
    /// </summary>
    private void activateAmberSpirit(Tile bonusPlace, Tile sourcePlace)
    {
        bonusPlace.boom = true;
        if (bonusPlace.x == sourcePlace.x)
        {
            if (bonusPlace.y > sourcePlace.y)
            {
                for (int i = bonusPlace.y; i < boardHeight; i++)
                    for (int j = 0; j < boardWidth; j++)
                        Tiles[j, i].boom = true;
            }
            else
            {
                for (int i = 0; i < bonusPlace.y + 1; i++)
                    for (int j = 0; j < boardWidth; j++)
                        Tiles[j, i].boom = true;
            }
        }
        else
        {
            if (bonusPlace.x > sourcePlace.x)
            {
                for (int i = bonusPlace.x; i < boardWidth; i++)
                    for (int j = 0; j < boardHeight; j++)
                        Tiles[i, j].boom = true;
            }
            else
            {
                for (int i = 0; i < bonusPlace.x + 1; i++)
                    for (int j = 0; j < boardHeight; j++)
                        Tiles[i, j].boom = true;
            }
        }
        boomTiles(true,false,true);
    }

    /// <summary>
    /// Clears each check flag and runs the full matchCheck, which marks boom, then clears every
    /// marked tile in one boomTiles call. Without the reset, a flag would be tested again after
    /// every later animation.
    /// </summary>
    private void checkMarkedTiles(bool isScroll = false)
    {
        bool isBoom = false;
        for (byte i = 0; i < boardWidth; i++)
        {
            for (byte j = 0; j < boardHeight; j++)
            {
                if (Tiles[i, j].check)
                {
                    Tiles[i, j].check = false;
                    if (matchCheck(Tiles[i, j]))
                        isBoom = true;
                }
            }
        }
        if (isBoom)
        {
                boomTiles(true, isScroll);
        }
    }

    /// <summary>
    /// Walks up, down, left and right from the tile, collecting consecutive neighbours of the same
    /// type or wild ones. Up and down feed one list and left and right the other, so a tile in the
    /// middle of a line counts both sides. Two collected in either list means a run of three or
    /// more.
    /// </summary>
    public bool matchCheck(Tile checkTile, bool justCheck = false)
    {
        List<Tile> horPlane = new List<Tile>();
        List<Tile> verPlane = new List<Tile>();
        Tile tileOnBoard;
        bool outReach = false;
        int addition = 1;

        //VerticalCheck
        while (!outReach)
        {
            outReach = true;
            // Rows above are read without a null test; only the walks below and to the right test
            // for null, because GenerateTiles has not yet placed those tiles.
            if (checkTile.y - addition >= 0)
            {
                tileOnBoard = Tiles[checkTile.x, checkTile.y - addition];
                // A wild tile still typed 10 takes the type of the first neighbour it inspects,
                // upward first, and keeps it, even when only testing.
                if (checkTile.isWild && checkTile.type == 10)
                    checkTile.type = tileOnBoard.type;
                // A wild neighbour extends the run whatever its type.
                if (tileOnBoard.type == checkTile.type || tileOnBoard.isWild)
                {
                    verPlane.Add(tileOnBoard);
                    addition++;
                    outReach = false;
                }
            }
        }
        outReach = false;
        addition = 1;
        while (!outReach)
        {
            outReach = true;
            if (checkTile.y + addition <= boardHeight - 1 && Tiles[checkTile.x, checkTile.y + addition] != null)
            {
                tileOnBoard = Tiles[checkTile.x, checkTile.y + addition];
                if (checkTile.isWild && checkTile.type == 10)
                    checkTile.type = tileOnBoard.type;
                if (tileOnBoard.type == checkTile.type || tileOnBoard.isWild)
                {
                    verPlane.Add(tileOnBoard);
                    addition++;
                    outReach = false;
                }
            }
        }

        // Horizontal check
        outReach = false;
        addition = 1;
        while (!outReach)
        {
            outReach = true;
            if (checkTile.x - addition >= 0)
            {
                tileOnBoard = Tiles[checkTile.x - addition, checkTile.y];
                if (checkTile.isWild && checkTile.type == 10)
                    checkTile.type = tileOnBoard.type;
                if (tileOnBoard.type == checkTile.type || tileOnBoard.isWild)
                {
                    horPlane.Add(tileOnBoard);
                    addition++;
                    outReach = false;
                }
            }
        }
        outReach = false;
        addition = 1;
        while (!outReach)
        {
            outReach = true;
            if (checkTile.x + addition <= boardWidth - 1 && Tiles[checkTile.x + addition, checkTile.y] != null)
            {
                tileOnBoard = Tiles[checkTile.x + addition, checkTile.y];
                if (checkTile.isWild && checkTile.type == 10)
                    checkTile.type = tileOnBoard.type;
                if (tileOnBoard.type == checkTile.type || tileOnBoard.isWild)
                {
                    horPlane.Add(tileOnBoard);
                    addition++;
                    outReach = false;
                }
            }
        }

        bool ret = false;

        // In test mode nothing is marked and no bonus fires.
        if (justCheck)
        {
 
            if (horPlane.Count >= 2 || verPlane.Count >= 2)
                return true;
            else
                return false;
        }

        if (horPlane.Count >= 2)
        {
            // The tile itself is added only after the count test, so a run of three yields three
            // marked tiles.
            horPlane.Add(checkTile);
            foreach (Tile hPlaneTile in horPlane)
            {
                Tiles[hPlaneTile.x, hPlaneTile.y].boom = true;
                // Bonuses fire while marking. applyEffect clears each bonus flag before it
                // spreads, so one bonus cannot fire twice.
                if (Tiles[hPlaneTile.x, hPlaneTile.y].horizontalBonus || Tiles[hPlaneTile.x, hPlaneTile.y].verticalBonus || Tiles[hPlaneTile.x, hPlaneTile.y].bombBonus)
                {
                    applyEffect(Tiles[hPlaneTile.x, hPlaneTile.y]);
                }
            }
            ret = true;
        }
        if (verPlane.Count >= 2)
        {
            verPlane.Add(checkTile);
            foreach (Tile vPlaneTile in verPlane)
            {
                Tiles[vPlaneTile.x, vPlaneTile.y].boom = true;
                if (Tiles[vPlaneTile.x, vPlaneTile.y].horizontalBonus || Tiles[vPlaneTile.x, vPlaneTile.y].verticalBonus || Tiles[vPlaneTile.x, vPlaneTile.y].bombBonus)
                {
                    applyEffect(Tiles[vPlaneTile.x, vPlaneTile.y]);
                }
            }
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// Tries each slot's swap with the tile below it and, if that fails, with the tile to its
    /// right. Each trial swap is undone in the array and the first legal move found ends the scan.
    /// With enableBlinker it also points at and highlights that pair.
    /// </summary>
    public bool findMatch(bool enableBlinker)
    {
        bool hasMatch = false;
        for (byte i = 0; i < boardWidth; i++)
            for (byte j = 0; j < boardHeight; j++)
            {
                // check the tile below 
                if (j + 1 < boardHeight)
                {
                    swapTiles(Tiles[i, j], Tiles[i, j + 1], true);
                    if (matchCheck(Tiles[i, j], true) || matchCheck(Tiles[i, j + 1], true))
                    {
                        if (enableBlinker)
                        {
                            // Only the array is swapped at this point, so tiles[i, j] is the tile
                            // whose transform still sits in the lower slot; the pointer runs from
                            // the lower slot to the upper one.
                            PtrAssist.PointerFromTo(tiles[i, j].transform.position, tiles[i, j + 1].transform.position);
                            AddBlinker(i, j);
                            AddBlinker(i, (byte)(j + 1));
                        }
                        hasMatch = true;
                    }
                    swapTiles(Tiles[i, j], Tiles[i, j + 1], true);
                }
                // The right-hand trial runs only if the downward one found nothing.
                if (!hasMatch)
                {
                    // check the tile to the right 
                    if (i + 1 < boardWidth)
                    {
                        swapTiles(Tiles[i, j], Tiles[i + 1, j], true);
                        if (matchCheck(Tiles[i, j], true) || matchCheck(Tiles[i + 1, j], true))
                        {
                            if (enableBlinker)
                            {
                                PtrAssist.PointerFromTo(tiles[i, j].transform.position, tiles[i + 1, j].transform.position);
                                AddBlinker(i, j);
                                AddBlinker((byte)(i + 1), j);
                            }
                            hasMatch = true;
                        }
                        swapTiles(Tiles[i, j], Tiles[i + 1, j], true);
                    }
                }
                if (hasMatch)
                    return true;
            }
        return false;
    }

   

    /// <summary>
    /// Spreads a tile's bonus recursively. A vertical bonus marks its whole column, a horizontal
    /// bonus its whole row, and a bomb the 3 by 3 block around it. Each flag is cleared before
    /// recursing, so chains between bonuses end once every reached flag is spent.
    /// </summary>
    private void applyEffect(Tile theTile)
    {
        if (theTile.verticalBonus)
        {
            effectFlameAt(theTile.transform.position, false);
            theTile.verticalBonus = false;
            // Holds tile movement for 0.8 s so the flame plays before the board falls.
            AnimationTimeout = 0.8f;

            for (int i = 0; i < boardHeight; i++)
            {
                Tiles[theTile.x, i].boom = true;
                applyEffect(Tiles[theTile.x, i]);
            }
        }

        if (theTile.horizontalBonus)
        {
            effectFlameAt(theTile.transform.position, true);
            theTile.horizontalBonus = false;
            AnimationTimeout = 0.8f;
            for (int i = 0; i < boardWidth; i++)
            {
                Tiles[i, theTile.y].boom = true;
                applyEffect(Tiles[i, theTile.y]);
            }

        }
        if (theTile.bombBonus)
        {
            theTile.bombBonus = false;
            // Moves the bomb visual to the tile with a fixed scaled offset; the movement hold is
            // 0.6 s.
            TarBomb.transform.position = theTile.transform.position + new Vector3(0.55f * theGameLogic.ScaleWidth, -0.46f * theGameLogic.ScaleHeight, 0f);
            AnimationTimeout = 0.6f;

            // The block is clipped to the board: a bomb at (0,0) marks only rows 0 and 1 of
            // columns 0 and 1, four tiles.
            for (int i = theTile.y - 1; i<theTile.y+2;i++)
            {
                if (i < 0 || i > (boardHeight - 1))
                    continue;
                for (int j = theTile.x - 1; j<theTile.x + 2;j++)
                {
                    if (j < 0 || j > (boardWidth - 1))
                        continue;
                    Tiles[j, i].boom = true;
                    applyEffect(Tiles[j, i]);
                }
            }
        }
    }

    /// <summary>
    /// Cycles through the pool's slots.
    /// </summary>
    private void effectFlameAt(Vector3 position, bool horizontal)
    {
        flamePool[flamePoolCurrent].FlameAt(position, horizontal);
        flamePoolCurrent++;
        // With five flames, the sixth call reuses slot 0, restarting that effect if it is still
        // playing.
        if (flamePoolCurrent >= flamePool.Length)
            flamePoolCurrent = 0;
    }

    /// <summary>
    /// Clears every tile marked boom, drops the tiles above into the gaps and refills from the top.
    /// Within 3 s of the previous clear, multiMatchCount keeps growing; otherwise it restarts at 1.
    /// </summary>
    private void boomTiles(bool makeItCount = true, bool isScroll = false, bool isAmberSpirit = false, bool finalBoom = false)
    {
        // For clears at 10 s, 12 s and 16 s, the count goes up by one at 12 and is back to 1 at
        // 16. It is a byte, so it wraps after 255.
        if (Time.time - lastBoom <= 3f)
            multiMatchCount++;
        else
        {
            multiMatchCount = 0;
            multiMatchCount++;
        }
        lastBoom = Time.time;
        byte addition = 1;

        byte moveSkip = 0;
        int destroyedCount = 0;


        byte theTileType = 0;
        // Per-type counts and positions indexed by tile type, so types must be below 12; index 10
        // also counts wild tiles cleared.
        int[] destroyedTiles = new int[12];
        List<Vector3>[] destroyedTilesPositions = new List<Vector3>[12];

        Vector3 tilePosition;
        //boomTiles
        for (byte i = 0; i < boardWidth; i++)
        {
            // Each column is scanned bottom to top, and moveSkip counts the tiles cleared so far
            // in that column.
            moveSkip = 0;
            for (int j = boardHeight - 1; j >= 0; j--)
            {
                if (Tiles[i, j].boom)
                {

                    // For each marked tile, a new tile is placed in its slot and swapped up to row
                    // 0, one slot at a time, while every tile above shifts down one index. j is
                    // then raised so the slot is tested again with the tile that moved into it.
                    destroyedCount++;


                    theTileType = Tiles[i, j].type;
                    MoveCounter.AddTiles(1, theTileType);

                    if (destroyedTilesPositions[theTileType] == null)
                        destroyedTilesPositions[theTileType] = new List<Vector3>();
                    destroyedTilesPositions[theTileType].Add(Tiles[i, j].transform.position);
                    destroyedTiles[theTileType]++;

                    if (Tiles[i, j].isWild)
                    {
                        destroyedTiles[10]++;
                    }

                    moveSkip++;
                    tilePosition = Tiles[i, j].transform.position;

                    // The old tile shrinks and is destroyed by the coroutine; its slot is taken by
                    // the new tile at once.
                    StartCoroutine(RemoveTile(Tiles[i, j]));
                    int randType = UnityEngine.Random.Range(0, AvailableTypes.Count);
                    GameObject TheTileObject = Instantiate(AvailableTiles[AvailableTypes[randType]], new Vector3(
                        startPosition.x + (i * tileWidth),
                        (3 * theGameLogic.ScaleHeight) + ((boardHeight * theGameLogic.ScaleHeight) - (j * tileHeight)),
                        1f
                    ), Quaternion.Euler(new Vector3(0f, 0f, 0f)));
                    Tile tile = TheTileObject.AddComponent<Tile>();

                    tile.x = i;
                    tile.y = (byte)j;
                    Tiles[i, j] = tile;
                    Tiles[i, j].type = (byte)AvailableTypes[randType];

                    Tiles[i, j].GetComponent<SpriteRenderer>().sortingLayerName = "UI";
                    Tiles[i, j].name = "Tile" + i.ToString() + ":" + j.ToString();
                    Tiles[i, j].transform.parent = Container.transform;
                    Tiles[i, j].transform.localScale = new Vector3(1, 1, 1);
                    Tiles[i, j].isWild = false;

                    byte moveDownIndex = (byte)j;
                    addition = 1;
                    while ((j - addition) > -1)
                    {
                        // Each tile above is flagged for a re-test and sent moveSkip slots below
                        // where it is drawn. A later clear lower in the column resets this target
                        // from the same position with a larger moveSkip, so it falls by the total.
                        Tiles[i, j - addition].check = true;
                        Tiles[i, j - addition].move = true;
                        Tiles[i, j - addition].MoveTo = new Vector2(tilePosition.x,
                            Tiles[i, j - addition].transform.position.y - (moveSkip * tileHeight));

                        tilePosition = Tiles[i, j - addition].transform.position;

                        swapTiles(Tiles[i, moveDownIndex], Tiles[i, j - addition],true);

                        moveDownIndex = (byte)(j - addition);
                        addition++;
                    }
                    // Offsets the loop's decrement so the same row is examined again.
                    j++;

                    // Example: rows 4 and 2 of a column cleared. The first refill waits one slot
                    // above row 0 aiming at row 0. On the second clear, moveSkip is 2, so it
                    // retargets to row 1, and the second refill waits two slots above and lands in
                    // row 0.
                    Tiles[i, moveDownIndex].gameObject.SetActive(false);
                    Tiles[i, moveDownIndex].transform.position = new Vector3(
                        startPosition.x + (i * tileWidth),
                        startPosition.y + (moveSkip * tileHeight),
                        1f );
                    Tiles[i, moveDownIndex].check = true;
                    Tiles[i, moveDownIndex].move = true;
                    Tiles[i, moveDownIndex].MoveTo = new Vector2(Tiles[i, moveDownIndex].transform.position.x,
                            Tiles[i, moveDownIndex].transform.position.y - (moveSkip * tileHeight));
                    addition = 1;
                    PendingAnimation = true;

                    // Gives a short pause before falling without shortening a longer hold set by a
                    // bonus.
                    if (AnimationTimeout <= 0)
                        AnimationTimeout = 0.2f;

                }

            }
        }
        // If a wild tile was cleared, any type with exactly two cleared is reported as three.
        if (destroyedTiles[10] > 0)
        {
            for (int i = 0; i < destroyedTiles.Length; i++)
                if (destroyedTiles[i] == 2)
                    destroyedTiles[i] = 3;
            if (WildOnScreen)
                WildOnScreen = false;
        }
        if (makeItCount)
        {
            // Chain is passed before it is incremented, so the first clear after a swap reports 0.
            theGameLogic.destroyedTiles(destroyedTiles, Chain++, isScroll, isAmberSpirit);
            theGameLogic.destroyedTilesPosition(destroyedTilesPositions);
            InvokeMatch();
        }
    }

    /// <summary>
    /// Shrinks the tile to zero over animationTime and then destroys it.
    /// </summary>
    public IEnumerator RemoveTile(Tile tile, float animationTime = 0.3f)
    {
        float elapsed = 0;
        Vector3 startScale = tile.transform.localScale;
        while (elapsed < animationTime)
        {

            elapsed += Time.deltaTime;
            // t passes 1 on the last frame, and Vector3.Lerp clamps it, so the scale ends at zero.
            float t = elapsed / animationTime;
            tile.transform.localScale = Vector3.Lerp(startScale, Vector3.zero, t);
            yield return new WaitForEndOfFrame();
        }    
        Destroy(tile.gameObject);
    }

    /// <summary>
    /// Replaces ten random slots, which may repeat, with new tiles of the given type, or of random
    /// spawnable types when tile_type is 255. Each new tile drops in from above, and the board is
    /// then tested for matches. The 255 case passes false on to GameLogic as isScroll, any other
    /// type true.
    /// </summary>
    public void FillTheGridWith(byte tile_type)
    {
        bool checkAll = true;
        byte randomPositiveX = 0;
        byte randomPositiveY = 0;

        for (int i = 0; i < 10; i++)
        {

            randomPositiveX = (byte)UnityEngine.Random.Range(0, boardWidth);
            randomPositiveY = (byte)UnityEngine.Random.Range(0, boardHeight);

            if (tile_type == 255)
            {
                Tiles[randomPositiveX, randomPositiveY].type = (byte)AvailableTypes[UnityEngine.Random.Range(0, AvailableTypes.Count)];
                checkAll = false;
            }
            else
            {
                Tiles[randomPositiveX, randomPositiveY].type = tile_type;
            }
            Tiles[randomPositiveX, randomPositiveY].check = true;

            // Destroy takes effect only at the end of the frame, and type is a field on the Tile,
            // so it can still be read on the next lines.
            Destroy(Tiles[randomPositiveX, randomPositiveY].gameObject);

            // The new tile is made from the prefab of the type chosen above.
            byte newType = Tiles[randomPositiveX, randomPositiveY].type;
            GameObject TheTileObject = Instantiate(AvailableTiles[newType], new Vector3(
                startPosition.x + (randomPositiveX * tileWidth),
                (3 * theGameLogic.ScaleHeight) + ((boardHeight * theGameLogic.ScaleHeight) - (randomPositiveY * tileHeight)),
                1f
            ), Quaternion.Euler(new Vector3(0f, 0f, 0f)));
            Tile tile = TheTileObject.AddComponent<Tile>();
            Tiles[randomPositiveX, randomPositiveY] = tile;

            tile.x = randomPositiveX;
            tile.y = randomPositiveY;
            tile.type = newType;
            tile.check = true;
            // It drops from above the board into its slot, as in GenerateTiles.
            tile.move = true;
            tile.MoveTo = new Vector2(startPosition.x + (randomPositiveX * tileWidth), startPosition.y - (randomPositiveY * tileHeight));

            Tiles[randomPositiveX, randomPositiveY].GetComponent<SpriteRenderer>().sortingLayerName = "UI";
            Tiles[randomPositiveX, randomPositiveY].transform.parent = Container.transform;
            Tiles[randomPositiveX, randomPositiveY].transform.localScale = new Vector3(1, 1, 1);
        }

        // Every replaced tile was flagged check, so checkMarkedTiles tests them all at once.
        checkMarkedTiles(checkAll);

    }

    /// <summary>
    /// Marks every tile of one type, clears them in one boomTiles call, then tells GameLogic the
    /// banana action is done.
    /// </summary>
    public void DestroyAllOf(byte tile_type)
    {
        for (byte i = 0; i < boardWidth; i++)
        {
            for (byte j = 0; j < boardHeight; j++)
            {
                if (Tiles[i, j].type == tile_type)
                    Tiles[i, j].boom = true;
            }
        }

        boomTiles();   
        theGameLogic.BananaCompleted();
    }

    /// <summary>
    /// The slots are nulled after destroying their tiles so GenerateTiles' null tests for the rows
    /// below and the columns to the right see an empty board. Selection, swap state and the hint
    /// clock are then reset and the new board drops in.
    /// </summary>
    public void StartNewGame()
    {
        selectedTileSource = null;
        selectedTileDestination = null;

        for (byte i = 0; i < boardWidth; i++)
            for (byte j = 0; j < boardHeight; j++)
            {
                Destroy(Tiles[i, j].gameObject);
                Tiles[i, j] = null;
            }

        GenerateTiles();
        SwapInProgress = false;
        selectedTile = false;
        PendingAnimation = true;
        ActiveTile.SetActive(false);
        lastBoom = Time.time;
    }

    /// <summary>
    /// tile_types is indexed by tile type, with 1 meaning highlight, so it needs at least seven
    /// entries; types 7 and up are skipped. Tiles already blinking get no second blinker.
    /// </summary>
    public void StartBlinker(byte[] tile_types)
    {
        for (byte i = 0; i < boardWidth; i++)
            for (byte j = 0; j < boardHeight; j++)
            {
                if (Tiles[i, j].type < 7 && tile_types[Tiles[i, j].type] == 1 && Tiles[i,j].theBlinker == null)
                {
                    AddBlinker(i, j);
                }
            }
    }

    /// <summary>
    /// The blinker is parented to the tile, so it moves with it and is destroyed along with it.
    /// </summary>
    public void AddBlinker(byte x, byte y)
    {
        GameObject theBlinker = Instantiate(Blinker, Vector3.zero, Quaternion.Euler(Vector3.zero));
        theBlinker.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
        theBlinker.GetComponent<SpriteRenderer>().sortingOrder = 101;
        theBlinker.transform.parent = Tiles[x, y].transform;
        theBlinker.transform.localPosition = new Vector3(0f, 0f, -1f);
        theBlinker.transform.localScale = new Vector3(1, 1, 1);
        Tiles[x, y].theBlinker = theBlinker;
    }

    /// <summary>
    /// Destroys every blinker on the board and clears the references so StartBlinker can add new
    /// ones.
    /// </summary>
    public void RemoveBlinker()
    {
        for (byte i = 0; i < boardWidth; i++)
            for (byte j = 0; j < boardHeight; j++)
            {
                if (Tiles[i, j].theBlinker != null)
                {
                    Destroy(Tiles[i, j].theBlinker);
                    Tiles[i, j].theBlinker = null;
                }
            }
    }

    /// <summary>
    /// Returns where the tile in that slot is drawn, which differs from the slot itself while it is
    /// moving.
    /// </summary>
    public Vector3 GetTileCoords(byte x, byte y)
    {
        return Tiles[x, y].transform.position;
    }
    
    public void AddRandomEffect()
    {
        byte check_x = (byte)UnityEngine.Random.Range(0, boardWidth);
        byte check_y = (byte)UnityEngine.Random.Range(0, boardHeight);
    }

    /// <summary>
    /// Fires every tile holding a bonus or a wild flag and marks it, then clears everything marked
    /// in a single boomTiles call. The bottom-to-top order does not matter, because applyEffect
    /// only marks tiles.
    /// </summary>
    public void UseAllEffects()
    {
        // destroy tiles
        for (byte i = 0; i < boardWidth; i++)
        {
            for (int j = boardHeight - 1; j >= 0; j--)
            {
                if (Tiles[i,j].horizontalBonus || Tiles[i,j].verticalBonus || Tiles[i, j].bombBonus || Tiles[i, j].isWild)
                {
                    applyEffect(Tiles[i, j]);
                    Tiles[i, j].boom = true;
                }
            }
        }

        boomTiles(true,false,false,true);
    }

    protected virtual void InvokeMatch()
    {
        // The event is read once into a local, so the null test and the call use the same delegate
        // list.
        Action temp = OnMatch;
        if (temp != null)
        {
            temp();
        }
    }

}
