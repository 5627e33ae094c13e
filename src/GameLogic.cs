/*
 * Runs one play session of a match-three runner on the camera object. Awake scales the scene, and
 * Start launches theBejewed and spawns the first two obstacles. Each Update then moves the hero,
 * dino, background and obstacles, switches between walking and fighting, and counts down enemy
 * hits. Match results come in through destroyedTiles and destroyedTilesPosition, which add
 * resources, charges and queued attacks. QueueAttack feeds a single AttackEnemy coroutine that
 * plays animations and then applies damage, and a killed obstacle goes through EnemyDead into
 * CreateObstacles. At zero HP, HeroDead leads through ShowRewards to Finish, and
 * OnPayToContinueBought restarts play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Util;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Assets.Scripts;
using Debug = UnityEngine.Debug;
using GameObject = UnityEngine.GameObject;


public class GameLogic : MonoBehaviour
{
    private const float EffectResourceAnimation = 2; // how long does it take for resources to appear in the top orb things?
    private GameObject Container;
    private Bejewed theBejewed;
    private WebCommunication WEB;
    public VictoryScreenController FinishScreen;
    public StartZoomer Zoomer;
    private Texture2D WrongItemUsed;
    public bool AllowObstacleToMove = true,
                isAtObstacle;
    public GameObject ChainLabel,
                      RangeProjectile;
    public Healthbar CurrentObstacleHealth,
                     NextObstacleHealth,
                     HeroHealth,
                     HeroShieldHealth;
    private Texture2D[] ObjectiveIconsTxt = new Texture2D[4];
    public GameObject[] AvailableObstacles = new GameObject[25];
    private GameObject MatchTar, MatchRock, MatchSpell,
                       blackWndSprite, TheCave, BossRunForYouLife;
    public GameObject LabelPoolParent;
    private int MatchTarCount, MatchRockCount, MatchShieldCount;
    private GameObject LoadingAnimation;
    /// <summary>
    /// Only the first six SpellPool slots are filled, in InitPools. Slot 0 is the scene's
    /// MatchSpell object and the others are clones sharing its end position.
    /// </summary>
    private MatchResources[] TarPool = new MatchResources[10],
        RockPool = new MatchResources[10],
        SpellPool = new MatchResources[10];
    /// <summary>
    /// A ring of five reused labels for floating numbers. PoolLabelCounter is the index
    /// ShowStatLabel writes next, and it wraps to 0 after the last slot.
    /// </summary>
    private GameObject[] PoolLabels = new GameObject[5];
    private byte PoolLabelCounter;
    /// <summary>
    /// GameSpeed multiplies enemy damage by GameSpeed * 1.2 in EnemyHit. DeadTimeout equal to
    /// exactly 1 marks that the current enemy's death animation has not started yet, and Update
    /// counts it down to 0 before calling EnemyDead.
    /// </summary>
    private float GameSpeed = 1,
                  DeadTimeout = 1,
                  flyToOrbTime = 0.45f,      // how long does it fly from the match to the center of the hud
                  flyToOrbTimeFast = 0.35f;  // faster flight, used for trails towards the enemy
    private int ObstaclesTillBossSpawn = 9;
    public float MatchResourcesScale = 2;
    private bool ItemAnimation;
    public GameObject devmenu;

    public Obstacle currentObstacle, nextObstacle;
    public GameObject[] DinoLevels;
    /// <summary>
    /// Holds one entry per attack charge. AttackEnemy dequeues one at a time and drains the queue,
    /// and it clears the queue when the fight ends or the enemy dies.
    /// </summary>
    private Queue<TileType> queuedAttacks = new Queue<TileType>();
    private Monster deadMonster;
    private ParticlesRepository particles;
    private int maxCharacterOnLine = 35,
        continuePlayPrice = 200;
	/// <summary>
	/// Countdowns to the next hit of the current and next enemy, reset to AttackTime * (1 +
	/// ArmorAttackDelay / 100). For example, AttackTime 2 with ArmorAttackDelay 25 gives 2.5
	/// seconds between hits.
	/// </summary>
	private float CurrentEnemyNextHitTimeout, NextEnemyNextHitTimeout,
                  EnemyOnScreenTime, OnPauseTime, 
        moveSpeed = StaticData.DumpyMoveSpeed,
        pitchStep = 0.05f;
	/// <summary>
	/// Make the enemy attack animation start once per hit cycle, when its countdown first drops to
	/// 0.6 seconds or less. They are cleared again when the hit lands.
	/// </summary>
	private bool CurrentEnemyAnimateHit, NextEnemyAnimateHit;
    public bool ShowHPBars = true;
    public VictoryScreenController VictoryScreen;
    public enum PlayerState { Moving, Fighting, Dead };
    /// <summary>
    /// Compared against the PlayerState casts: 0 is Moving, 1 is Fighting and 2 is Dead. Several
    /// places test the raw numbers 0 and 1.
    /// </summary>
    public int currentState;
    /// <summary>
    /// While invulnerable, Update counts invulnerableTimeout down and walks 1.5 times faster. Any
    /// monster not named "The Shaman" that reaches the hero has its HP set to 0 instead of starting
    /// a fight.
    /// </summary>
    public bool isInvulnerable = false;
    public float invulnerableTimeout = 0;
    public LevelGenerator LvlGen;
    /// <summary>
    /// ChangeHeroAnimation and ChangeDinoAnimation keep the last requested state here, so asking
    /// for the same animation again each frame does not restart it.
    /// </summary>
    string currentAnimationState = string.Empty,
            currentDinoAnimState = string.Empty;
    public bool
        OnPause = false,
        OnPauseTutorial = false;
    Queue<GameObject> backgrounds = new Queue<GameObject>();
    public int SessionsCount;
    #region Session save
    //save the progress in session vars and update the player vars ones you ressurect or quit
    private int PlayerAmber;
    private int PlayerRock;
    private int PlayerTar;
    private int PlayerExperience;
    private int PlayerRank;
    private float RankMultiplier;
    private int HighScore;
    private byte SessionRank;
    /// <summary>
    /// Reset to 0 in InitMainGame and raised by AddAmber, AddRock and AddTar for the current run.
    /// </summary>
    public int SessionAmber, SessionRock, SessionTar, SessionExperience;
    /// <summary>
    /// Start at 9999 in InitMainGame. EnemyDead lowers each one to the EnemyOnScreenTime of a
    /// faster kill or door opening, so they hold the quickest time of the run.
    /// </summary>
    private float SessionDoorTime, SessionKillArmoredTime, SessionKillRangedTime;
    /// <summary>
    /// Flags set when EnemyDead or destroyedTiles see their condition, and reset in InitMainGame at
    /// session start.
    /// </summary>
    private bool SessionLastMomentKill,
                 SessionLastMomentFood, 
                 SessionSingleHitKill, 
                 SessionSingleHitOpen,
                 SessionFourInARowWithWild, 
                 SessionFiveInARowWithWild, 
                 SessionKillMonsterWithScroll, 
                 SessionKillArmoredWithPhysicalOnly, 
                 SessionKillRangedWithPhysicalOnly,
                 SessionKillMonsterWithMegaclub, 
                 SessionKillMonsterWithMegamagic, 
                 SessionOpenChestWithScroll,
                 SessionMatchWithScroll, 
                 SessionCurrentMonsterOnlyPhysical, 
                 WaitForTheCave;
    private int SessionHitCount;
    private ushort SessionCollectedItems;
    private float sessionTime;
    public float SessionPoints;
    public float SessionHP;
    private float SessionStartTime, LastTimeMoving, TotalTimeMoving;
    public int SessionMaxHP;
    private int SessionShield;
    private bool SessionBossSpawned;
    private byte PhysicalDamageMin, PhysicalDamageMax;
    private float PhysicalCriticalHit;
    /// <summary>
    /// Percentages from armor. ArmorDamageReduction cuts each enemy hit in EnemyHit, and
    /// ArmorAttackDelay lengthens every enemy attack interval.
    /// </summary>
    private byte ArmorDamageReduction, ArmorAttackDelay;
    /// <summary>
    /// ShieldPerMatch is the equipped shield's Damage and ShieldMax is three times it. A shield of
    /// 10 gives a maximum of 30, which is also the starting SessionShield.
    /// </summary>
    private int ShieldPerMatch, ShieldMax;
    private byte MagicalDamageMin, MagicalDamageMax;
    private float MagicalCriticalHit;
    #endregion
    #region Background blur
    public Texture2D MaskTexture;
    public GameObject PermanentBlurTexture;
    public UnityEngine.RenderTexture blurTex;
    [HideInInspector]
    public float CameraSizeHeight;              //visible height of the main camera
    [HideInInspector]
    public float CameraSizeWidth;          //visible width of the main camera
    [HideInInspector]
    public float ScaleWidth;                    //width of the game container scale factor
    [HideInInspector]
    public float ScaleHeight;                   //height of the game container scale factor
    /// <summary>
    /// Start as copies of the container scale, and Awake clamps them to the range 0 to 1 on a
    /// 640x1136 screen.
    /// </summary>
    [HideInInspector]
    public float GUIScaleWidth;
    [HideInInspector]
    public float GUIScaleHeight;
    private SkeletonAnimation HeroSkeleton, 
                              DinoSkeleton;
    private GameObject TheDino;
    public GameObject TheHero;
    public Assets.Scripts.HeroEquipmentAssister HeroEquipment;
    bool screenshotready;
    #endregion
    GameObject MenuBackground;
    GameObject EnemyDrop, MaskingObject, TutorialSwap;
	private float BackgroundY, EnemyY;
    private bool BananaBonus;
#region Background Filter Blur

    public Material BlurMaterial;
    public GameObject BlurTexture;
    public Vector4 FinalBlurVector;

#endregion
    #region Banana bomb

    /// <summary>
    /// bananaProgress goes up by one per destroyedTiles call up to bananaProgressMax, which is 10 +
    /// SessionRank. A tap on the BananaBomb collider fires only when the two are equal.
    /// </summary>
    private byte bananaProgress, bananaProgressMax;
    private float bananaAnimationTimeOut = 0;
    private Rect emptyBananaPosition;
    private GameObject bananaSprite;
    private Animator bananaAnimation;

    #endregion
    private float EffectAmberTimeLeft,
                  EffectRockTimeLeft,
                  EffectTarTimeLeft,
                  EffectExpTimeLeft;
    private int EffectAmberOldValue,
                EffectRockOldValue,
                EffectTarOldValue,
                EffectExpOldValue;
    /// <summary>
    /// attackLoopRunning keeps AttackEnemy to a single running instance. playerIsAttacking keeps
    /// that loop alive while an attack animation is playing, even when the queue is already empty.
    /// </summary>
    private bool playerIsAttacking,
        attackLoopRunning,
        BananaFirstTime,
        ShieldFirstTime,
        TarFirstTime,
        RockFirstTime,
        BackpackFirstTime,
        DangerZoneFirstTime;
    Animator WoodenSwing;
    Animator DangerGlow;
    Animator PauseBtn;
    public ResourcePanel ResourcePanel;
    Rect unableToBuyAnimationRect;
    /// <summary>
    /// Buff skill state. UseSkill stores the bonus in extraDamage, the next hit only arms
    /// canDoExtraDamage, and the hit after it adds the bonus and clears both.
    /// </summary>
    private int extraDamage;
    private bool canDoExtraDamage;
    /// <summary>
    /// Raised by pitchStep for each matched type so that sounds from quick matches climb in pitch.
    /// ModulatePitch resets it to 0 after 0.75 seconds without a new match.
    /// </summary>
    private float pitchModifier = 0;
    private bool ModulatingPitch,
        pitchModulatorRunning;
    /// <summary>
    /// isPayToContinueUsed allows one paid continue per session. EnemyWillDie is set when the
    /// attack now animating is predicted to kill, and it makes orb taps show NotNow until EnemyDead
    /// clears it.
    /// </summary>
    private bool isPayToContinueUsed,
                 EnemyWillDie,
                 endPassiveSkill;
    GameObject tutorialArrow;
    bool hasPlayedAllQuestsDone;
    bool shieldIsActive;
	public bool HeroIsFlying;
    /// <summary>
    /// Handshake between AttackEnemy and DinoAttack. DinoTriggerAttack asks the dino, while it
    /// stands forward, to play its attack. DinoCanReturn becomes true when the attack loop ends,
    /// which lets the dino run back.
    /// </summary>
    bool DinoCanReturn, DinoTriggerAttack;
    public bool delayOrbAnimation;
    public float delayOrbTime;
    bool isImmortal;
    /// <summary>
    /// skipObstacles is true during dove flight, so CreateObstacles treats the current obstacle as
    /// defeated without destroying its object. isResurrecting keeps Update from switching to the
    /// walk animation while the revive plays.
    /// </summary>
    bool skipObstacles;
    bool isResurrecting;
    #region rewardScreen

    /// <summary>
    /// Used by HandleRewardInput to tell a tap from a drag on the rewards screen.
    /// </summary>
    private Vector2 beginningPos;
    private bool touchHasMoved;
    private bool rewardsOngoing;

    #endregion
    /// <summary>
    /// Per tile type, whether matched tiles of that type fly to their orb as trails in
    /// destroyedTilesPosition. SetFlyBools recomputes it every frame.
    /// </summary>
    public Dictionary<TileType, bool> CanFly = new Dictionary<TileType, bool> { { TileType.Attack, true}, {TileType.Dino, true}, {TileType.Shield, true}, {TileType.Spell, true}, { TileType.Mushroom, true}};
    GameResources newGameResources;
    private int[] SessionTiles = new int[7];
    static Dictionary<string, int> aid = null;
    /// <summary>
    /// AttackEnemy takes a new charge from the queue only when chargeUsed is true. This keeps one
    /// charge in currentCharge across the frames its animation takes.
    /// </summary>
    private TileType currentCharge = TileType.Unused;
    private bool chargeUsed = true;
    private float FlyTime = 10f;
    /// <summary>
    /// False while the dino stands forward after DinoAttack ran it ahead. Update then leaves the
    /// dino in place instead of pulling it behind the hero.
    /// </summary>
    private bool DinoCanGo = true;

    /// <summary>
    /// True when the player holds at least continuePlayPrice amber (200) and has not yet continued
    /// this session. With 199 amber, or after one continue, it is false.
    /// </summary>
    private bool CanUsePayToContinue
    {
        get { return PlayerAmber >= continuePlayPrice && !isPayToContinueUsed; }
    }

    /// <summary>
    /// Started by OnPayToContinueBought after it plays "revive". It hides the blurred snapshot,
    /// waits for the hero's current track 0 animation to end, then clears isResurrecting so Update
    /// may switch back to walking.
    /// </summary>
    private IEnumerator Resurrect()
    {
        PermanentBlurTexture.SetActive(false);
        yield return new WaitForSeconds(HeroSkeleton.state.GetCurrent(0).EndTime);
        isResurrecting = false;
    }

    #region Fail

    /// <summary>
    /// Started once when Update sees HP at 0. It pauses play, hides the HP bars and waits 1.3 times
    /// the death animation's length so the death plays out. It then ends the move timer, calls
    /// WEB.UpdateScore when FB reports initialized and logged in, and opens the rewards flow.
    /// </summary>
    private IEnumerator HeroDead()
    {
        InitializeAd();
        ShowHPBars = false;
        OnPause = true;
        yield return new WaitForSeconds(HeroSkeleton.state.GetCurrent(0).EndTime * 1.3f);
        MoveCounter.EndTimer();
        if (FB.IsInitialized && FB.IsLoggedIn)
            WEB.UpdateScore();

        StartCoroutine(ShowRewards());
    }

    /// <summary>
    /// Copies the current frame buffer into a new RGB24 texture with mipmaps and shows it on
    /// PermanentBlurTexture. ShowRewards waits on screenshotready for it.
    /// </summary>
    public IEnumerator TakeSnapshot(int width, int height)
    {
        Texture2D texture = new Texture2D( width, height, TextureFormat.RGB24, true );

        // ReadPixels copies whatever was last rendered, so the caller starts this after
        // WaitForEndOfFrame, while the blur is at full strength.
        texture.ReadPixels( new Rect( 0, 0, width, height), 0, 0);
        texture.Apply();
        PermanentBlurTexture.SetActive(true);
        PermanentBlurTexture.GetComponent<RawImage>().texture = texture;

        screenshotready = true;
        yield break;
    }

    /// <summary>
    /// Blurs the screen over 0.3 seconds, freezes that frame as a snapshot, shows Rewards until the
    /// player has stepped through them, then undoes the blur and moves on to Finish. With no
    /// rewards at all it goes straight to Finish.
    /// </summary>
    public IEnumerator ShowRewards()
    {
        Rewards.Initialize();
        if (Rewards.TotalCount > 0)
        {   // show the rewards panel
            // After a paid continue with nothing new to show, the session ends without a second
            // rewards screen.
            if (isPayToContinueUsed
                && !Rewards.MoreRewardsAvailable)
            {   // no more rewards to show, this is the second screen seen, the end game screen
                StartCoroutine(Finish());
                yield break;
            }

            #region SnapshotBackgroundBlur

            var animationTime = 0.3f;
            var elapsed = 0.0f;
            Vector4 startVector = new Vector4(0, 0, 0, 0);
            BlurTexture.SetActive(true);
            screenshotready = false;
            // Lerps the shader's _Direction from zero to FinalBlurVector, which Start sets to (3,
            // 0, 0, 3). At 0.15 of the 0.3 seconds, t is 0.5 and the vector is (1.5, 0, 0, 1.5).
            while (elapsed < animationTime)
            {
                elapsed += Time.deltaTime;
                var t = elapsed / animationTime;

                BlurTexture.GetComponent<Image>().material.SetVector("_Direction",
                                                                    Vector4.Lerp(startVector, FinalBlurVector, t));
                yield return new WaitForEndOfFrame();
            }

            // The snapshot keeps the blurred look as a still background, so the live blur object
            // can be switched off.
            StartCoroutine(TakeSnapshot(Screen.width, Screen.height));
            BlurTexture.SetActive(false);
            while (!screenshotready)
            {
                yield return new WaitForEndOfFrame();
            }
            #endregion
            Rewards.Show();
            Container.SetActive(false);

            rewardsOngoing = true;
            // Update keeps calling InputHandler even while OnPause is set, and with rewardsOngoing
            // true it routes touches to HandleRewardInput. That is what lets the player advance
            // this loop.
            while (Rewards.ShouldShow)
            {
                yield return new WaitForEndOfFrame();
            }

            rewardsOngoing = false;
            Rewards.Stop();

            #region SnapshotBackgroundBlurReverse

            // Runs the same 0.3 second ramp backwards, from FinalBlurVector to zero.
            elapsed = 0.0f;
            while (elapsed < animationTime)
            {
                elapsed += Time.deltaTime;
                var t = elapsed / animationTime;

                BlurTexture.GetComponent<Image>().material.SetVector("_Direction",
                                                                     Vector4.Lerp(FinalBlurVector, startVector, t));
                yield return new WaitForEndOfFrame();
            }

            #endregion

        }
        StartCoroutine(Finish());
    }

    /// <summary>
    /// Shows the finish screen and fills in its text. It waits one frame before hiding the game
    /// container and triggering the "StartEnd" animation.
    /// </summary>
    private IEnumerator Finish()
    {
        FinishScreen.gameObject.SetActive(true);
        FinishScreen.UpdateText();
        yield return new WaitForEndOfFrame();
        Container.SetActive(false);
        FinishScreen.GetComponent<Animator>().SetTrigger("StartEnd");
    }

    /// <summary>
    /// Looks only at the first touch. A move of more than 10 pixels from where it began marks a
    /// drag, and a release that was not a drag calls Rewards.Next. For example, a 6 pixel wobble
    /// still counts as a tap. touchHasMoved is cleared only once no finger is down.
    /// </summary>
    void HandleRewardInput()
    {
        if (Input.touches.Length > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                beginningPos = Input.touches[0].position;
            }
            else if (Input.touches[0].phase == TouchPhase.Moved)
            {
                if ((beginningPos - Input.touches[0].position).magnitude > 10f)
                {
                    Debug.Log("MOVED A LOT !!!");
                    touchHasMoved = true;
                }
            }
            else if (Input.touches[0].phase == TouchPhase.Ended)
            {
                if (touchHasMoved)
                    return; //don't go to next

                Rewards.Next();
            }
        }
        else
            touchHasMoved = false;
    }
    #endregion

    /// <summary>
    /// Logs the end of the level, plays the click, shows the loading screen and tells
    /// BoosterManager the game ended. transitionStarted lets only the first call start EndGame;
    /// later calls still run the steps before it.
    /// </summary>
    public void ReturnHome()
    {
        MaskingObject.SetActive(true);
        var values = new Dictionary<CustomMetric, string>
        {
            { CustomMetric.PlayerRock, CurrencyManager.Resources.Rock.ToString()},
            { CustomMetric.PlayerTar, CurrencyManager.Resources.Tar.ToString()},
            { CustomMetric.Level, StaticData.CurrentPlayerLevel.ToString()}
        };
        StaticMethods.LogEvent("LevelAnalytics", "Level", "End", null, values);

        GameSoundsManager.Instance.Play(GameSoundsManager.Instance.GenericButtonClick);
        LoadingAnimation.SetActive(true);
        Resources.UnloadUnusedAssets();
        BoosterManager.OnGameEnd();
        if (!transitionStarted)
        {
            transitionStarted = true;
            StartCoroutine(EndGame());
        }
    }

    bool transitionStarted;

    /// <summary>
    /// Zooms out, waits one second and loads the "Main" scene in the background with activation
    /// held back. Once loading reaches 0.9 it destroys the zoom canvas and the LoadingCanvas, then
    /// lets the scene activate.
    /// </summary>
    IEnumerator EndGame()
    {
        var zoomer = FindObjectOfType<StartZoomer>();
        zoomer.Offset = new Vector3(0, 0, 10f);
        zoomer.AnimationTime = 0.8f;
        StartCoroutine(zoomer.Zoom(Vector2.one * 5f, Vector2.zero));
        yield return new WaitForSeconds(1);
        var loader = Application.LoadLevelAsync("Main");
        loader.allowSceneActivation = false;
        // While allowSceneActivation is false, Unity stops reporting progress at 0.9, so reaching
        // it means loading is done apart from activation.
        while (loader.progress < 0.9f)
        {
            yield return new WaitForEndOfFrame();
        }

        Destroy(zoomer.transform.parent.gameObject); // destroy the canvas before we enter the new one
        Destroy(GameObject.Find("LoadingCanvas"));
        loader.allowSceneActivation = true;
    }

    /// <summary>
    /// Resumes a dead session after the continue is paid for. It shows the game, restarts the move
    /// timer, unpauses, plays "revive" (the one state ChangeHeroAnimation accepts after "death")
    /// and refills HP. It returns the state to walking. CreateObstacles either advances past a dead
    /// enemy or respawns the next one.
    /// </summary>
    public void OnPayToContinueBought()
    {
        var values = new Dictionary<CustomMetric, string>
        {
            { CustomMetric.MatchesPerSecond, (MoveCounter.MatchesPerSecond*1000).ToString()}
        };
        StaticMethods.LogEvent("PlayerResurrect", "Player", "Ressurrect", null, values);
        Container.SetActive(true);
        ShowHPBars = true;
        MoveCounter.StartTimer();
        OnPause = false;
        ChangeHeroAnimation(0, "revive", false, false);
        isPayToContinueUsed = true;
		GameSoundsManager.Instance.Play(GameSoundsManager.Instance.GenericButtonClick);
        CreateObstacles();
        SessionData.TimesUsedResurrection.SessionVal++;
        currentState = 0;
        SessionHP = SessionMaxHP;
        isResurrecting = true;
        StartCoroutine(Resurrect());
        GameSoundsManager.Instance.PlayMusic(GameSoundsManager.Instance.BackgroundMusic);
    }
    /// <summary>
    /// Pauses the game. If walking, it also switches the hero to idle, and Update keeps it idle and
    /// counts OnPauseTime while paused.
    /// </summary>
    private void OnPauseClick()
    {
        OnPause = true;
        if (currentState == 0)
            ChangeHeroAnimation(0, "idle", true, false);
    }

    #region Banana bomb
    /// <summary>
    /// The bomb is used: it fills again from empty.
    /// </summary>
    public void BananaCompleted()
    {
        bananaProgress = 0;
    }

    /// <summary>
    /// Fills the bomb to its maximum and fires it at once.
    /// </summary>
    public void SetBananaBomb()
    {
        bananaProgress = bananaProgressMax;
        ActivateBananaBombShake();
    }
    #endregion


    /// <summary>
    /// Sets 60 fps and sizes everything from the screen. The container height scale is
    /// Screen.height / 1333. The orthographic half-height is Screen.height / 200 world units, so a
    /// 750x1334 screen gives 6.67 high and 750 / 1334 * 6.67 ≈ 3.75 wide. InitGameObjects must run
    /// before InitPools, which clones the MatchSpell object it finds.
    /// </summary>
    void Awake()
    {
        Resources.UnloadUnusedAssets();

        Application.targetFrameRate = 60;
        Application.runInBackground = false;        

        Container = GameObject.Find("TheGame");
        ScaleWidth = StaticData.ScaleWidth;
        ScaleHeight = Screen.height / 1333.0f;
        GUIScaleWidth = ScaleWidth;
        GUIScaleHeight = ScaleHeight;
        Container.transform.localScale = new Vector3(ScaleWidth, ScaleHeight, 1.0f);

        if (Screen.width == 640 && Screen.height == 1136)
        {
            GUIScaleWidth = Mathf.Clamp01(ScaleWidth);
            GUIScaleHeight = Mathf.Clamp01(ScaleHeight);
        }

        CameraSizeHeight = (Screen.height / 2.0f) / 100.0f;
        CameraSizeWidth = (Screen.width / (float)Screen.height) * CameraSizeHeight;
        GetComponent<Camera>().orthographicSize = CameraSizeHeight;

        InitPlayerStats();
        InitGameObjects();
        InitPools();
    }
    /// <summary>
    /// SessionMaxHP and LoadingAnimation must be set before InitMainGame, which copies the HP and
    /// hides the loading screen. CreateObstacles follows InitMainGame so the enemy timers use the
    /// fresh session values. It then starts the music and the intro zoom, and logs the level start
    /// with the equipped items.
    /// </summary>
    private void Start()
    {
        SessionMaxHP = StaticData.DumpyHealth;
        LoadingAnimation = GameObject.Find("LoadingScreen");
        ChargeManager.PurgeCharges();

        StaticData.PlayerStartLevel = StaticData.CurrentPlayerLevel;

        FinalBlurVector = new Vector4(3, 0, 0, 3);

        VictoryScreen.InitDotPool();

        HeroEquipment.SwitchShield(StaticData.CurrentWeaponShield());
        HeroEquipment.SwitchWeapon(StaticData.CurrentWeaponAttack());

        theBejewed.StartBejewed(this);
        particles = transform.GetComponent<ParticlesRepository>();

        // The ActivateBanana preference is reset as soon as it is read, so it gives the
        // half-filled bomb to one session only.
        if (PlayerPrefs.GetInt("ActivateBanana", 0) == 1)
        {
            BananaBonus = true;
            PlayerPrefs.SetInt("ActivateBanana", 0);
        }

        HeroHealth.Parent = TheHero;
        HeroShieldHealth.Parent = TheHero;

        InitMainGame();
        CreateObstacles();
        GameSoundsManager.Instance.PlayMusic(GameSoundsManager.Instance.BackgroundMusic);

        var zoomer = FindObjectOfType<StartZoomer>();
        zoomer.Offset = new Vector3(-3f * ScaleWidth, 2.75f, 10f);
        zoomer.AnimationTime = 1.0f;
        StartCoroutine(zoomer.Zoom(Vector2.zero, Vector2.one * 5f));
        InitializeTexts();

        Dictionary<CustomDimension, string> values = new Dictionary<CustomDimension, string>
        {
            {CustomDimension.WeaponType, StaticData.CurrentWeaponAttack().Name},
            {CustomDimension.SpellType, StaticData.CurrentWeaponSpell().Name},
            {CustomDimension.DinoType, StaticData.CurrentWeaponDino().Name},
            {CustomDimension.ShieldType, StaticData.CurrentWeaponShield().Name}
        };

        Dictionary<CustomMetric, string> metrics = new Dictionary<CustomMetric, string>
        {
            {CustomMetric.PlayerRock, CurrencyManager.Resources.Rock.ToString()},
            {CustomMetric.PlayerTar, CurrencyManager.Resources.Tar.ToString()},
            {CustomMetric.Level, StaticData.CurrentPlayerLevel.ToString()}
        };

        StaticMethods.LogEvent("LevelAnalytics", "Level", "Begin", values, metrics);

        InitializeAd();

        VillageInterfaceManager.ClosePanel();
    }

    void InitializeAd()
    {
        Heyzap.HZIncentivizedAd.Fetch();
    }

    /// <summary>
    /// Resets the walking speed and dove-flight skipping, and reads the stored SessionCount.
    /// </summary>
    private void InitPlayerStats()
    {
        moveSpeed = StaticData.DumpyMoveSpeed;
        skipObstacles = false;
        SessionsCount = PlayerPrefs.GetInt("SessionCount");
    }

    /// <summary>
    /// Finds scene objects by their names. The theBejewed and WebCommunication components are taken
    /// from this same camera object.
    /// </summary>
    private void InitGameObjects()
    {
        HeroSkeleton=TheHero.GetComponent<SkeletonAnimation>();

        MaskingObject = GameObject.Find("EffectObject");
		MatchTar = GameObject.Find("MatchTar");
		MatchRock = GameObject.Find("MatchRock");
		MatchSpell = GameObject.Find("MatchSpell");
        TheCave = GameObject.Find("TheCave");

        theBejewed = (Bejewed)GetComponent<Camera>().GetComponent("Bejewed");

        WEB = (WebCommunication)GetComponent<Camera>().GetComponent("WebCommunication");
    }
    /// <summary>
    /// Creates the five label clones far off screen. Parenting with worldPositionStays false and
    /// then setting scale 1 keeps them from inheriting the container's scale.
    /// </summary>
    private void InitPools()
    {
        for (int i = 0; i < PoolLabels.Length; i++)
        {
            PoolLabels[i] = Instantiate(ChainLabel, new Vector3(-10f, -10f, -1f), Quaternion.Euler(new Vector3(0,0,0)));
            PoolLabels[i].transform.SetParent(LabelPoolParent.transform,false);//reset their local scales to 1!!!
            PoolLabels[i].transform.localScale = Vector3.one;
            PoolLabels[i].SetActive(false);
        }
        for (int i = 0; i < 6; i++)
        {
			SpellPool [i] = new MatchResources ();
            SpellPool[i].theGameObject = i == 0 ? MatchSpell : Instantiate<GameObject>(MatchSpell);
            SpellPool[i].endPos = i == 0 ? SpellPool[i].theGameObject.transform.position : SpellPool[0].endPos;
            SpellPool[i].theGameObject.transform.SetParent(Container.transform, false);
            SpellPool[i].theGameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Creates the dino only once per session (while TheDino is null) and only if it is unlocked.
    /// The prefab is picked by the equipped dino's PositionInHierarchy, and the dino starts at the
    /// hero's position on the Character layer with sorting order 9, walking.
    /// </summary>
    public void InitDino()
    {
        if (StaticData.DinoUnlocked && TheDino == null)
        {
            var lvl = StaticData.CurrentWeaponDino().PositionInHierarchy;
            TheDino = Instantiate(DinoLevels[lvl]);
            var rend = TheDino.GetComponent<Renderer>();
            rend.sortingLayerName = "Character";
            rend.sortingOrder = 9;
            TheDino.transform.SetParent(Container.transform);
            TheDino.transform.localScale = DinoLevels[lvl].transform.localScale;
            TheDino.transform.position = TheHero.transform.position;
            DinoSkeleton = TheDino.GetComponent<SkeletonAnimation>();

            DinoSkeleton.AutoReset = true;

            ChangeDinoAnimation(0, "walk", true, false);
        }
    }
    /// <summary>
    /// Resets every per-session counter and flag, fills the shield and HP, and sizes the banana
    /// bomb. Rank 4 gives a maximum of 14, and with the bonus 14 / 2 = 7. Rank 5 gives 15, and
    /// integer division also gives 7 before Ceil is applied.
    /// </summary>
    private void InitMainGame()
    {
        MaskingObject.SetActive(false, 2);
        VillageInterfaceManager.ClosePanel();

        BoosterManager.OnGameStart();

        LoadingAnimation.SetActive(false, 2);

        SessionRank = (byte)PlayerRank;
        SessionAmber = 0;
        SessionRock = 0;
        SessionTar = 0;
        SessionExperience = 0;

        SessionLastMomentKill = false;
        SessionLastMomentFood = false;
        SessionSingleHitKill = false;
        SessionSingleHitOpen = false;
        SessionFourInARowWithWild = false;
        SessionFiveInARowWithWild = false;
        SessionKillMonsterWithScroll = false;

        SessionKillArmoredWithPhysicalOnly = false;
        SessionKillRangedWithPhysicalOnly = false;
        SessionKillMonsterWithMegaclub = false;
        SessionKillMonsterWithMegamagic = false;
        SessionCurrentMonsterOnlyPhysical = false;
        SessionOpenChestWithScroll = false;
        SessionMatchWithScroll = false;

        SessionHitCount = 0;
        SessionCollectedItems = 0;

        SessionDoorTime = 9999f;
        SessionKillArmoredTime = 9999f;
        SessionKillRangedTime = 9999f;

        ShieldPerMatch = StaticData.CurrentWeaponShield().Damage;
        ShieldMax = ShieldPerMatch * 3;
        SessionShield = ShieldMax;
        SessionHP = SessionMaxHP;

        DeadTimeout = 1;
        SessionPoints = 0;
        sessionTime = 0;
        SessionStartTime = Time.time;
        GameSpeed = 1;
        OnPauseTime = 0;
        SessionBossSpawned = false;
        ObstaclesTillBossSpawn = 9;

        bananaProgress = 0;
        bananaProgressMax = (byte) (10 + SessionRank);
        if (BananaBonus)
        {
            bananaProgress = (byte) Mathf.Ceil(bananaProgressMax/2);
        }

        for (int i = 0; i < SessionTiles.Length; i++)
        {
            SessionTiles[i] = 0;
        }

        EnemyY = 4.55f;

        RankMultiplier = Mathf.Sqrt(PlayerRank);

        InitDino();

        Resources.UnloadUnusedAssets();
    }

    #region Texts
    /// <summary>
    /// Shows the placeholder text "-1832 HP" on three pooled labels at x 1000. This leaves
    /// PoolLabelCounter at 3.
    /// </summary>
    private void InitializeTexts()
    {
        ShowStatLabel("-1832 HP", Color.red, new Vector3(1000, 1000, 0), 1f);
        ShowStatLabel("-1832 HP", Color.red, new Vector3(1000, 1000, 0), 1f);
        ShowStatLabel("-1832 HP", Color.red, new Vector3(1000, 1000, 0), 1f);
    }

    /// <summary>
    /// position is a boxed Vector3 or null, and only its x is used. The label always sits at the
    /// hero's y plus the hero's height / 1.3. Labels are reused in turn, so a sixth call overwrites
    /// the text of the first.
    /// </summary>
    private void ShowStatLabel(string text, Color txtColor, object position = null, float size = 1f, bool fadeOut = false)
    {
        var label = PoolLabels[PoolLabelCounter];
        var labelY = TheHero.transform.position.y + TheHero.GetComponent<Renderer>().bounds.size.y / 1.3f;
        if (position == null)
            label.transform.position = new Vector3(TheHero.transform.position.x, labelY, TheHero.transform.position.z);
        else
            label.transform.position = new Vector3(((Vector3)position).x, labelY, TheHero.transform.position.z);

        label.transform.localScale = new Vector3(size, size, size);

        var labelText = label.GetComponent<Text>();
        labelText.text = text;
        labelText.color = txtColor;
        label.SetActive(true);

        PoolLabelCounter++;
        if (PoolLabelCounter >= PoolLabels.Length)
            PoolLabelCounter = 0;
    }

    #endregion

    /// <summary>
    /// Adds a percentage of max HP, clamped to 0..SessionMaxHP. With max 200, 25 percent adds 50,
    /// and from 180 the result is capped at 200.
    /// </summary>
    public void HealDumpyPercent(float percent)
    {
        SessionHP = Mathf.Clamp(SessionHP + ((SessionMaxHP/100.0f)*percent), 0, SessionMaxHP);
    }

    /// <summary>
    /// On the first call it builds both obstacles from the level generator. When the current one is
    /// dead or skipped, the next one is promoted. In every case it then respawns the next obstacle
    /// behind the current one and resets both enemy hit timers. It always ends in the walking
    /// state.
    /// </summary>
    void CreateObstacles()
    {
        if (currentObstacle == null)
        {
            LvlGen.BeginLevel();
            currentObstacle = new Obstacle();
            nextObstacle = new Obstacle();

            currentObstacle.theMonster = LvlGen.CurrentLevel.CurrentEnemy;
            nextObstacle.theMonster = LvlGen.CurrentLevel.NextEnemy;
            currentObstacle.HP = currentObstacle.theMonster.HP;
            currentObstacle.InitialHP = currentObstacle.theMonster.HP;
            currentObstacle.MonsterId = currentObstacle.theMonster.Id;
            // Spawns at x = 4 * ScaleWidth and y = (EnemyY + the monster's OffsetY) * ScaleHeight.
            // The scale is saved before reparenting and restored after, so the container scale
            // does not change it.
            currentObstacle.theObstacle = Instantiate(AvailableObstacles[currentObstacle.MonsterId], new Vector3(4.0f * ScaleWidth, (EnemyY + StaticData.Monsters[currentObstacle.MonsterId].OffsetY) * ScaleHeight, -5), Quaternion.Euler(new Vector3(0, 0, 0)));

            var size = currentObstacle.theObstacle.transform.localScale;
            currentObstacle.theObstacle.transform.parent = Container.transform;
            currentObstacle.theObstacle.transform.localScale = size;
            currentObstacle.theObstacle.GetComponent<Renderer>().sortingLayerName = "Character";

        }
        else if (currentObstacle.HP <= 0 || skipObstacles)
        {
            QuestData.NumberOfEnemiesKilledToday.PersistentVal++;
            LvlGen.CurrentLevel.EnemyDefeated();
            currentObstacle.theMonster = null;     //data
            if(!skipObstacles)
                Destroy(currentObstacle.theObstacle);   //unity 3d object

            currentObstacle = nextObstacle;
            currentObstacle.SkeletonAnimation.state.AddAnimation(0, "Idle", true, 0);
            SessionData.KilledEnemies.SessionVal++;

            nextObstacle = new Obstacle();
        }

        #region next obstacle
        // The new next obstacle is placed DistanceToNext to the right of the current one.
        var sizeBetween = LvlGen.CurrentLevel.DistanceToNext;
        // A revive with the current enemy alive spawns the next one again, so the old one goes.
        if (nextObstacle.theObstacle != null)
            Destroy(nextObstacle.theObstacle);
        nextObstacle.theMonster = LvlGen.CurrentLevel.NextEnemy;
        nextObstacle.MonsterId = nextObstacle.theMonster.Id;
        nextObstacle.HP = nextObstacle.theMonster.HP;
        nextObstacle.InitialHP = nextObstacle.theMonster.HP;
        nextObstacle.theObstacle = Instantiate(AvailableObstacles[nextObstacle.theMonster.Id], new Vector3(currentObstacle.theObstacle.transform.position.x + sizeBetween, (EnemyY + nextObstacle.theMonster.OffsetY) * ScaleHeight, -5), Quaternion.Euler(new Vector3(0, 0, 0)));

        var nsize = nextObstacle.theObstacle.transform.localScale;
        nextObstacle.theObstacle.transform.parent = Container.transform;
        nextObstacle.theObstacle.transform.localScale = nsize;
        nextObstacle.theObstacle.GetComponent<Renderer>().sortingLayerName = "Character";

        CurrentObstacleHealth.Parent = currentObstacle.theObstacle;
        NextObstacleHealth.Parent = nextObstacle.theObstacle;
        // Monster id 0 with the mushroom unlocked starts at 0 HP. When it becomes current, Update
        // finds it dead and plays its death.
        if (nextObstacle.MonsterId == 0 && StaticData.MushroomUnlocked)
        {
            nextObstacle.HP = 0;
            nextObstacle.InitialHP = nextObstacle.HP;
        }
        #endregion

        // Both timers restart from AttackTime scaled by ArmorAttackDelay. EnemyOnScreenTime
        // restarts from 0 for the kill time records.
        EnemyOnScreenTime = 0;
        CurrentEnemyNextHitTimeout = currentObstacle.theMonster.AttackTime + currentObstacle.theMonster.AttackTime * (ArmorAttackDelay / 100f);
        CurrentEnemyAnimateHit = false;
        NextEnemyAnimateHit = false;
        NextEnemyNextHitTimeout = nextObstacle.theMonster.AttackTime + nextObstacle.theMonster.AttackTime * (ArmorAttackDelay / 100f);

        currentState = 0;
        SessionCurrentMonsterOnlyPhysical = true;
    }

    #region Saving before death
    private void SaveGameProgress()
    {
    }
    #endregion

    #region Update

    /// <summary>
    /// Obstacle bars show 0.01 + 0.99 * HP / InitialHP, so an empty bar keeps a sliver. The shield
    /// bar divides by three times the equipped shield's Damage, the same value as ShieldMax.
    /// </summary>
    private void UpdateHealthBars()
    {
        CurrentObstacleHealth.HealthFraction = 0.01f + (currentObstacle.HP / currentObstacle.InitialHP) * 0.99f;
        NextObstacleHealth.HealthFraction = 0.01f + (nextObstacle.HP / nextObstacle.InitialHP) * 0.99f;
        //HealthFraction from 1 to 0.01; in size; so natural progression
        HeroHealth.HealthFraction = SessionHP / SessionMaxHP;
        HeroShieldHealth.HealthFraction = (float)SessionShield / (StaticData.CurrentWeapon(TileType.Shield).Damage * 3);
    }

#endregion

    /// <summary>
    /// Handles input first, so touches and the rewards screen still work while paused. It then
    /// stops early when paused, dead or flying. DumpyFly moves the world while the hero flies.
    /// </summary>
    void Update()
    {
        InputHandler();
        SetFlyBools();
        // During a tutorial pause the hero idles but OnPauseTime does not grow.
        if (OnPause || OnPauseTutorial)
        {
            if (HeroSkeleton.isActiveAndEnabled)
            {
                ChangeHeroAnimation(0, "idle", true, true);
            }
            if (!OnPauseTutorial)
                OnPauseTime += Time.deltaTime;
            return;
        }

        if (currentState == (int) PlayerState.Dead)
            return;
        if (HeroIsFlying)
            return;

        sessionTime += Time.deltaTime;

        #region behavior between battles
        if (isInvulnerable) //Invulnerable Potion Logic
        {
            invulnerableTimeout -= Time.deltaTime;
            if (invulnerableTimeout <= 0)
            {
                isInvulnerable = false;
            }
        }

        // The death check comes before any movement, so the frame HP reaches 0 does not move
        // anything, and HeroDead starts only once because the state becomes Dead.
        if (SessionHP <= 0 && currentState != (int) PlayerState.Dead && !isImmortal)
        {
			GameSoundsManager.Instance.Stop(GameSoundsManager.Instance.BackgroundMusic);
            ChangeHeroAnimation(0, "death", false, false);
            HeroSkeleton.state.ClearTrack(1);
            currentState = (int) PlayerState.Dead;
            StartCoroutine(HeroDead());
            SaveGameProgress();
            return;
        }

        // Doors disappear at once. Other enemies start their death animation (Spine or Animator)
        // on the first frame and are removed after one second of DeadTimeout.
        if (currentObstacle.HP <= 0)
        {
            if (currentObstacle.theMonster.Type == EnemyType.Door)
                EnemyDead();
            else
            {
                if (DeadTimeout == 1)
                {
                    if (currentObstacle.SkeletonAnimation != null)
                    {
                        currentObstacle.SkeletonAnimation.loop = false;
                        currentObstacle.SkeletonAnimation.state.ClearTrack(1);
                        currentObstacle.SkeletonAnimation.state.SetAnimation(0, "Death", false);
                        currentObstacle.SkeletonAnimation.state.GetCurrent(0).Time = 0;
                    }
                    else
                    {
                        var animator = (Animator)currentObstacle.theObstacle.GetComponent("Animator");
                        animator.SetBool("Dead", true);
                    }
                }

                DeadTimeout -= Time.deltaTime;
                if (DeadTimeout <= 0)
                {
                    DeadTimeout = 1f;
                    EnemyDead();
                }
            }
        }
        #endregion

        // The hero's target x moves with health. With CameraSizeWidth 3.75, full HP gives
        // healthFactor 0.05625 + 1.25 * 0.5 = 0.68125 and a target of 7.5 * 0.68125 - 3.75 ≈ 1.36.
        // At 0 HP the target is ≈ -2.39. The step is the distance times deltaTime, so the hero
        // eases toward it.
        var healthFactor = (CameraSizeWidth * 0.015f) + ((SessionHP + (float)SessionMaxHP / 4) / SessionMaxHP) * 0.5f;
        var heroGoalX = (CameraSizeWidth * 2) * healthFactor - CameraSizeWidth;
        var HeroMoveSpeed = (TheHero.transform.position.x - heroGoalX) * Time.deltaTime;

        var DinoMoveSpeed = 0.0f;

        // The dino is pulled toward a spot one half-width of each sprite behind the hero, using
        // fixedDeltaTime.
        if (StaticData.DinoUnlocked)
            DinoMoveSpeed =  (TheDino.transform.position.x - (TheHero.transform.position.x - ((TheDino.GetComponent<Renderer>().bounds.size.x / 2) + (TheHero.GetComponent<Renderer>().bounds.size.x / 2)))) * Time.fixedDeltaTime;

        if (currentState == (int) PlayerState.Moving && !isResurrecting)
        {
            ChangeHeroAnimation(0, "walk", true, true);

            if (DinoCanGo && StaticData.DinoUnlocked)
            {
                ChangeDinoAnimation(0, "walk", true, true);
                TheDino.transform.position -= new Vector3(DinoMoveSpeed, 0, 0);
            }
            TheHero.transform.position -= new Vector3(HeroMoveSpeed, 0, 0);

            // The world scrolls left at the base move speed times ScaleWidth, 1.5 times faster
            // while invulnerable. The hero only eases toward its health target.
            var MoveSpeed = (StaticData.DumpyMoveSpeed * ScaleWidth) * Time.deltaTime;
            if (isInvulnerable)
                MoveSpeed *= 1.5f;
            //Background Move
            MoveBackground(MoveSpeed);

            if (AllowObstacleToMove)
            {
                //Obstacle Move
                currentObstacle.theObstacle.transform.position -= new Vector3(MoveSpeed, 0.0f, 0.0f);
                nextObstacle.theObstacle.transform.position -= new Vector3(MoveSpeed, 0.0f, 0.0f);

                // A fight begins when the obstacle, less its monster's DistanceToHero *
                // ScaleWidth, is left of the hero.
                if (currentObstacle.theObstacle.transform.position.x - (currentObstacle.theMonster.DistanceToHero * ScaleWidth) < TheHero.transform.position.x)
                {
                    if (isInvulnerable && currentObstacle.theMonster.Name != "The Shaman")
                    {// if Invulnerable Potion is active and the monster is not a shaman we skip it
                        currentObstacle.HP = 0;
                    }
                    else
                    {//otherwise if the shaman is around or the invulnerability has ended we still fight him
                        currentState = (int) PlayerState.Fighting;
                    }
                }
            }
        }
        else if (currentState == (int) PlayerState.Fighting)
        {
            EnemyOnScreenTime += Time.deltaTime;
            // After 5 seconds at a door, its NotificationSpawned flag is set once.
            if (!currentObstacle.NotificationSpawned && EnemyOnScreenTime >= 5 && currentObstacle.theMonster.Type == EnemyType.Door)
                currentObstacle.NotificationSpawned = true;
            UpdateEnemyHit();
            ChangeHeroAnimation(0, "idle",  true, true);
            //Background Move
            MoveBackground(HeroMoveSpeed);
            TheHero.transform.position -= new Vector3(HeroMoveSpeed, 0, 0);
            if (StaticData.DinoUnlocked)
            {
                if (DinoCanGo)
                {
                    TheDino.transform.position -= new Vector3(DinoMoveSpeed, 0, 0);
                }

                //If hero pass dino make dino running
                if (DinoCanGo && TheHero.transform.position.x > TheDino.transform.position.x + ((TheDino.GetComponent<Renderer>().bounds.size.x / 2) + (TheHero.GetComponent<Renderer>().bounds.size.x / 2)) + 0.2f)
                {
                    ChangeDinoAnimation(0, "walk", true, true);
                }
                else
                {
                    ChangeDinoAnimation(0, "idle", true, true);
                }
            }

            currentObstacle.theObstacle.transform.position -= new Vector3(HeroMoveSpeed, 0.0f, 0.0f);
            nextObstacle.theObstacle.transform.position -= new Vector3(HeroMoveSpeed, 0.0f, 0.0f);

            // A damage-over-time effect on the obstacle takes DOTDamage every 2.5 seconds.
            if (currentObstacle.DamageOverTime)//Make Damage For Over Time
            {
                currentObstacle.DOTTimeout -= Time.deltaTime;
                if (currentObstacle.DOTTimeout <= 0)
                {
                    currentObstacle.DOTTimeout = 2.5f;
                    currentObstacle.HP -= currentObstacle.DOTDamage;
                }
            }
        }


        UpdateHealthBars();
    }
    /// <summary>
    /// The current enemy starts its attack animation 0.6 seconds before the hit lands. A ranged
    /// next enemy also attacks once it is left of CameraSizeWidth. Its projectile appears at 0.5
    /// seconds and moves at (0.5 - timeout) * 2 of the way to the hero, so at 0.25 seconds left it
    /// is halfway.
    /// </summary>
    private void UpdateEnemyHit()
    {
        CurrentEnemyNextHitTimeout -= Time.deltaTime;


        if (CurrentEnemyNextHitTimeout <= 0.6f && !CurrentEnemyAnimateHit)
		{
			CurrentEnemyAnimateHit = true;
			EnemyAnimationHit(currentObstacle);
		}

        if (CurrentEnemyNextHitTimeout < 0)
        {
            CurrentEnemyNextHitTimeout = currentObstacle.theMonster.AttackTime + currentObstacle.theMonster.AttackTime * (ArmorAttackDelay / 100f);
            CurrentEnemyAnimateHit = false;
            EnemyHit(currentObstacle);

            if(currentObstacle.theMonster.Weapon == "Ranged")
            {
                RangeProjectile.SetActive(false);
            }
        }

        if (nextObstacle.theMonster.Weapon == "Ranged")
        {
            if (nextObstacle.theObstacle.transform.position.x < CameraSizeWidth)
            {
                NextEnemyNextHitTimeout -= Time.deltaTime;

                if (NextEnemyNextHitTimeout <= 0.6f && !NextEnemyAnimateHit)
                {
                    NextEnemyAnimateHit = true;
                    EnemyAnimationHit(nextObstacle);
                }
                if (NextEnemyNextHitTimeout <= 0.5f)
                {
                    RangeProjectile.SetActive(true);
                    RangeProjectile.transform.position = Vector3.Lerp(nextObstacle.theObstacle.transform.position, TheHero.transform.position, (0.5f - NextEnemyNextHitTimeout) * 2);
                }

                if (NextEnemyNextHitTimeout < 0)
                {
                    NextEnemyNextHitTimeout = nextObstacle.theMonster.AttackTime + nextObstacle.theMonster.AttackTime * (ArmorAttackDelay / 100f);
                    NextEnemyAnimateHit = false;

                    EnemyHit(nextObstacle);
                    RangeProjectile.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Frozen enemies, doors and dead enemies do not animate. For Spine enemies, "Attack" goes on
    /// track 1 and "Idle" is queued on track 0 after the attack's end time; other enemies get an
    /// Animator trigger.
    /// </summary>
    private void EnemyAnimationHit(Obstacle obstacleObject)
    {
        if (obstacleObject.Frozen || obstacleObject.theMonster.Type == EnemyType.Door)
            return;
        if (obstacleObject.HP <= 0)
            return;

        if (obstacleObject.SkeletonAnimation != null)
        {
            obstacleObject.SkeletonAnimation.state.AddAnimation(1, "Attack", false, 0);
            obstacleObject.SkeletonAnimation.state.AddAnimation(0, "Idle", true, obstacleObject.SkeletonAnimation.state.GetCurrent(1).EndTime);
        }
        else
        {
            var animator = (Animator)obstacleObject.theObstacle.GetComponent("Animator");
            animator.SetTrigger("Attack");
        }
    }

    /// <summary>
    /// Enemy damage is scaled by GameSpeed * 1.2 and cut by ArmorDamageReduction. The shield
    /// absorbs it first. For example, 10 damage gives 12, and 25 percent armor leaves 9. With 5
    /// shield the hero loses 4 HP and the shield drops to 0. When the shield covers the whole hit,
    /// the fraction is truncated. Any absorbed amount shows "blocked".
    /// </summary>
    private void EnemyHit(Obstacle obstacleObject)
    {
        if (obstacleObject.HP <= 0 || obstacleObject.Frozen)
            return;

        float damage = obstacleObject.theMonster.Damage * (GameSpeed * 1.2f);
        if (ArmorDamageReduction > 0)
            damage -= damage * (ArmorDamageReduction / 100f);

        float blocked = 0;
        if (SessionShield >= damage)
        {
            SessionShield -= (int)damage;
            blocked = damage;
            damage = 0;
        }
        else
        {
            damage -= SessionShield;
            blocked = SessionShield;
            SessionShield = 0;
            if (!isImmortal)
                SessionHP -= damage;
        }

        if (SessionShield <= 0)
            HideHeroShield();

        if (blocked > 0)
            ShowStatLabel(LanguageManager.Get("blocked"), StaticData.DefaultColors[1], null, 0.55f);
        else
            ShowStatLabel("-" + Mathf.Round(damage) + " HP", StaticData.DefaultColors[1], null, 0.75f);
    }

    /// <summary>
    /// Updates the run records: low HP (under 30), ranged or armored kills with physical attacks
    /// only, the fastest kill and door times, and single-hit kills. It then keeps the dead
    /// monster's data in deadMonster and calls CreateObstacles to advance.
    /// </summary>
    private void EnemyDead()
    {
        EnemyWillDie = false;
        if (SessionHP < 30)
            SessionLastMomentKill = true;

        GameSoundsManager.Instance.Play(GameSoundsManager.Instance.EnemyDead);

        if (currentObstacle.theMonster.Type != EnemyType.Door)
        {
            if (currentObstacle.theMonster.Weapon == "Ranged")
            {
                if (SessionCurrentMonsterOnlyPhysical)
                    SessionKillRangedWithPhysicalOnly = true;
                if (SessionKillRangedTime > EnemyOnScreenTime)
                    SessionKillRangedTime = EnemyOnScreenTime;
            }
            if (currentObstacle.theMonster.Armor > 0)
            {
                if (SessionCurrentMonsterOnlyPhysical)
                    SessionKillArmoredWithPhysicalOnly = true;
                if (SessionKillArmoredTime > EnemyOnScreenTime)
                    SessionKillArmoredTime = EnemyOnScreenTime;
            }
            if (SessionHitCount == 1)
                SessionSingleHitKill = true;
        }
        else
        {
            if (SessionDoorTime > EnemyOnScreenTime)
                SessionDoorTime = EnemyOnScreenTime;
            if (SessionHitCount == 1)
                SessionSingleHitOpen = true;
        }

        deadMonster = StaticData.Monsters[currentObstacle.MonsterId];
        CreateObstacles();
    }

    private void HideHeroShield()
    {
        if (shieldIsActive)
            shieldIsActive = false;
    }

    /// <summary>
    /// Ignores a repeat of the current state. Once "death" is set, only "revive" gets through. With
    /// queue true the animation is added after the current one instead of replacing it. "hit" calls
    /// AllowAnimation after the track 1 end time / 2.25, for example 0.4 seconds for a 0.9 second
    /// hit.
    /// </summary>
    void ChangeHeroAnimation(int track, string state, bool repeat, bool queue)
    {
        if (state == currentAnimationState || (currentAnimationState == "death" && state != "revive"))
            return;

        currentAnimationState = state;
        if (!queue)
            HeroSkeleton.state.SetAnimation(track, state, repeat);
        else
            HeroSkeleton.state.AddAnimation(track, state, repeat, 0);

        if (state == "hit")
        {
            StartCoroutine(Routines.DelayAction(() =>
                TheHero.GetComponent<HeroAnimActions>().AllowAnimation(), 
                HeroSkeleton.state.GetCurrent(1).EndTime/(2.25f)));
        }
    }
    /// <summary>
    /// Works like ChangeHeroAnimation, but without the death lock. Its "hit" branch schedules the
    /// same hero callback and timing as ChangeHeroAnimation.
    /// </summary>
    void ChangeDinoAnimation(int track, string state, bool repeat, bool queue)
    {
        if (state == currentDinoAnimState)
            return;

        currentDinoAnimState = state;
        if (!queue)
            DinoSkeleton.state.SetAnimation(track, state, repeat);
        else
            DinoSkeleton.state.AddAnimation(track, state, repeat, 0);

        if (state == "hit")
        {
            StartCoroutine(Routines.DelayAction(() =>
                TheHero.GetComponent<HeroAnimActions>().AllowAnimation(),
                HeroSkeleton.state.GetCurrent(1).EndTime / (2.25f)));
        }
    }
    /// <summary>
    /// Sends one fast trail per charge from the type's orb to the current obstacle, 0.1 seconds
    /// apart.
    /// </summary>
    IEnumerator CreateChargeTrails(int number, TileType type)
    {
        var trail = GetComponent<TrailController>();
        while (number > 0)
        {
            number--;
            trail.CreateTrail(ChargeOrb.GetOrbByType(type).transform.position, currentObstacle.theObstacle.transform.position, type, flyToOrbTimeFast);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Spends every stored charge of the type at once. Spell charges also get trails, and
    /// QueueAttack turns the count into queued attacks or shield.
    /// </summary>
    public void DoChargeDamage(TileType type)
    {
        if (ChargeManager.ChargesByType.ContainsKey((int)type))
        {
            var charges = ChargeManager.UseCharges((int)type);
            if (type == TileType.Spell)
                StartCoroutine(CreateChargeTrails(charges, TileType.Spell));
            QueueAttack(type, charges);
        }
    }

    /// <summary>
    /// The shield type flies to its orb only while the shield is above five sixths of its maximum,
    /// for example above 25 of 30. At exactly 25 it keeps its last value. Other types fly while
    /// walking. While fighting a non-door enemy, only the shield flies. At a door, the other types
    /// keep their previous values.
    /// </summary>
    void SetFlyBools()
    {
        foreach (var pair in CanFly.ToArray())
        {
            if (pair.Key == TileType.Shield && SessionShield < ShieldMax - ShieldMax / 6)
            {
                CanFly[pair.Key] = false;
            }
            else if (pair.Key == TileType.Shield && SessionShield > (ShieldMax - ShieldMax / 6))
            {
                CanFly[pair.Key] = true;
            }
            else if (currentState == 0 && pair.Key != TileType.Shield)
            {
                CanFly[pair.Key] = true;
            }
        }

        if (currentObstacle.theMonster.Type != EnemyType.Door && currentState == 1)
        {
            foreach (var pair in CanFly.ToArray())
            {
                if (pair.Key == TileType.Shield)
                    CanFly[pair.Key] = true;
                else
                    CanFly[pair.Key] = false;
            }
        }
    }
    void InputHandler()
    {
        if (rewardsOngoing)
        {
            HandleRewardInput();
        }

        // Escape toggles the dove flight panel unless the hero is dead.
        if (currentState != (int)PlayerState.Dead && Input.GetKeyUp(KeyCode.Escape))
        {
            ResourcePanel.ToggleDoveFlight();
        }

        if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
        {
            // A raycast with zero direction finds the 2D collider under the start of the first
            // touch.
            RaycastHit2D result = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.touches[0].position), Vector2.zero);
            if (result.collider != null)
            {

                var chargeOrb = result.transform.GetComponent<ChargeOrb>();
                if (chargeOrb != null)
                {
                    if (
                        (chargeOrb.Type == TileType.Mushroom && !StaticData.MushroomUnlocked) ||
                        (chargeOrb.Type == TileType.Dino && !StaticData.DinoUnlocked)
                    )
                    {   // item is locked
                    }
                    else if (currentState == 1 && currentObstacle.HP > 0 && currentObstacle.theMonster.Type != EnemyType.Door)
                    {   // currently battlig something and the orb is useable
                        if (chargeOrb.Type == TileType.Attack && chargeOrb.NumberOfCharges == 3)
                            StaticData.Matched3Attack = true;
                        if (chargeOrb.Type == TileType.Spell && chargeOrb.NumberOfCharges == 3)
                            StaticData.Matched3Spell = true;
                        if (chargeOrb.Type == TileType.Shield && chargeOrb.NumberOfCharges == 3)
                            StaticData.Matched3Shield = true;

                        if (chargeOrb.Type != TileType.Mushroom || chargeOrb.Type == TileType.Shield)
                        {
                            if (chargeOrb.Type == TileType.Shield && SessionShield >= ShieldMax - ShieldMax / 6)
                            {
                                chargeOrb.NotNow();
                            }
                            else if (EnemyWillDie)
                            {
                                chargeOrb.NotNow();
                            }
                            else
                            {
                                chargeOrb.ChargeAnim();
                                DoChargeDamage(chargeOrb.Type);
                            }
                        }
                        else if (ChargeManager.ChargesByType.ContainsKey((int)chargeOrb.Type) && ChargeManager.ChargesByType[(int)chargeOrb.Type] > 0)
                        {   //mushroom can not be used against enemies
                            chargeOrb.NotNow();
                        }
                    }
                    else if (currentState == 1 && currentObstacle.HP > 0 && currentObstacle.theMonster.Type == EnemyType.Door)
                    {   //special case for doors
                        if (chargeOrb.Type == TileType.Mushroom ||
                            chargeOrb.Type == TileType.Shield)
                        {
                            if (chargeOrb.Type == TileType.Shield && SessionShield >= ShieldMax - ShieldMax / 6)
                            {
                                chargeOrb.NotNow();
                            }
                            else
                            {
                                chargeOrb.ChargeAnim();
                                DoChargeDamage(chargeOrb.Type);
                            }
                        }
                        else if (ChargeManager.ChargesByType.ContainsKey((int)chargeOrb.Type) && ChargeManager.ChargesByType[(int)chargeOrb.Type] > 0)
                        {
                            chargeOrb.NotNow();
                        }
                    }
                    else
                    {   //not fighting: only the shield can be used while the hero walks
                        if (ChargeManager.ChargesByType.ContainsKey((int)chargeOrb.Type))
                        {
                            if (ChargeManager.ChargesByType[(int)chargeOrb.Type] > 0 && chargeOrb.Type == TileType.Shield)
                            {
                                if (chargeOrb.Type == TileType.Shield && SessionShield >= ShieldMax - ShieldMax / 6)
                                    chargeOrb.NotNow();
                                else
                                {
                                    chargeOrb.ChargeAnim();
                                    DoChargeDamage(chargeOrb.Type);
                                }
                            }
                            if (ChargeManager.ChargesByType[(int)chargeOrb.Type] > 0)
                                chargeOrb.NotNow();
                        }
                    }
                }

                // Also checks the collider's name, so the pause and banana buttons work whether or
                // not a charge orb was hit.
                switch (result.collider.name)
                {
                    case "PauseBtn":
                        OnPauseClick();
                        break;

                    case "BananaBomb":
                        if (bananaProgress == bananaProgressMax)
                        {
                            ActivateBananaBombShake();
                        }
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Sets theBejewed's DestroyAllSelected flag.
    /// </summary>
    private void ActivateBananaBombShake()
    {
        theBejewed.DestroyAllSelected = true;
    }

    /// <summary>
    /// Only positive distances reach the level generator, so nothing moves back.
    /// </summary>
    private void MoveBackground(float moveWidth)
    {
        if (moveWidth > 0)
        {
            LvlGen.MovedEvent(moveWidth);
        }
    }
    /// <summary>
    /// Index 0 is attack, 1 spell, 2 dino, 3 tar, 4 shield, 5 mushroom, 6 rock and 7 gives both tar
    /// and rock, so the array needs at least eight entries. A group of n tiles is worth n - 2: a
    /// 3-match gives 1 and a 5-match gives 3. Every entry of 4, 5, or 6 and more counts toward the
    /// match-size statistics.
    /// </summary>
    public void destroyedTiles(int[] tiles, byte chain = 0, bool isScroll = false, bool isAmberSpirit = false)
    {
        // Each match fills the banana bomb by one, up to its 10 + rank.
        if (bananaProgress < bananaProgressMax)
            bananaProgress++;

        foreach (var a in tiles)
        {
            if (a == 4)
            {
                SessionData.TimesMatchedFour.SessionVal++;
                StaticData.NumberOf4Matches++;
            }
            else if (a == 5)
            {
                SessionData.TimesMatchedFive.SessionVal++;
                StaticData.NumberOf5OrMoreMatches++;
            }
            else if (a >= 6)
            {
                SessionData.TimesMatchedSixOrMore.SessionVal++;
            }
        }

        if (chain > 0)
            SessionData.ChainCount.SessionVal++;

        // Each type present raises the match sound pitch by pitchStep and restarts ModulatePitch's
        // quiet window. The first sound of a burst plays at 1.05, the next at 1.10.
        if (tiles[7] > 0)
        {
            if (!pitchModulatorRunning)
                StartCoroutine(ModulatePitch());

            pitchModifier += pitchStep;
            ModulatingPitch = true;
            BoardSoundsManager.Instance.PlayMusicWithIncreasedPitch(BoardSoundsManager.Instance.MatchTar, 1 + pitchModifier);
            AddTar(tiles[7]);
            AddRock(tiles[7]);
        }

        if (tiles[0] > 0) //Attack
        {
            if (!pitchModulatorRunning)
                StartCoroutine(ModulatePitch());

            pitchModifier += pitchStep;
            ModulatingPitch = true;
            BoardSoundsManager.Instance.PlayMusicWithIncreasedPitch(BoardSoundsManager.Instance.MatchAttack, 1 + pitchModifier);
            // Attack, spell and dino groups become stored charges only while walking or at a door.
            // While fighting an enemy they become queued attacks further down.
            if (currentState == 0 || currentObstacle.theMonster.Type == EnemyType.Door)
            {
                int value = tiles[0] - 2;
                ChargeManager.AddCharge(value, (int)TileType.Attack);
            }
        }
        if (tiles[1] > 0) //Spell
        {
            if (!pitchModulatorRunning)
                StartCoroutine(ModulatePitch());

            pitchModifier += pitchStep;
            ModulatingPitch = true;
            BoardSoundsManager.Instance.PlayMusicWithIncreasedPitch(BoardSoundsManager.Instance.MatchDino, 1 + pitchModifier);
            if (currentState == 0 || currentObstacle.theMonster.Type == EnemyType.Door)
            {
                int value = tiles[1] - 2;
                ChargeManager.AddCharge(value, (int)TileType.Spell);
            }
        }
        if (tiles[2] > 0) //Dino
        {
            if (!pitchModulatorRunning)
                StartCoroutine(ModulatePitch());

            pitchModifier += pitchStep;
            ModulatingPitch = true;
            BoardSoundsManager.Instance.PlayMusicWithIncreasedPitch(BoardSoundsManager.Instance.MatchDino, 1 + pitchModifier);
            if (currentState == 0 || currentObstacle.theMonster.Type == EnemyType.Door)
            {
                int value = tiles[2] - 2;
                ChargeManager.AddCharge(value, (int)TileType.Dino);
            }
        }
        if (tiles[3] > 0) //Tar
        {
            if (!pitchModulatorRunning)
                StartCoroutine(ModulatePitch());

            pitchModifier += pitchStep;
            ModulatingPitch = true;
            BoardSoundsManager.Instance.PlayMusicWithIncreasedPitch(BoardSoundsManager.Instance.MatchTar, 1 + pitchModifier);
            AddTar(tiles[3]);
        }
        if (tiles[4] > 0) //Shield
        {
            if (!pitchModulatorRunning)
                StartCoroutine(ModulatePitch());

            pitchModifier += pitchStep;
            ModulatingPitch = true;
            BoardSoundsManager.Instance.PlayMusicWithIncreasedPitch(BoardSoundsManager.Instance.MatchShield, 1 + pitchModifier);
            // Shield tiles become stored charges only when the shield is nearly full. Separately,
            // any shield group of 3 or more goes to QueueAttack below.
            if (SessionShield >= ShieldMax - ShieldMax / 6)
            {
                int value = tiles[4] - 2;
                ChargeManager.AddCharge(value, (int)TileType.Shield);
            }
        }
        if (tiles[5] > 0) //Mushroom
        {
            if (currentState == 0 || currentObstacle.theMonster.Type != EnemyType.Door)
            {
                int value = tiles[5] - 2;
                ChargeManager.AddCharge(value, (int)TileType.Mushroom);
            }
        }
        if (tiles[6] > 0) //Rock
        {
            if (!pitchModulatorRunning)
                StartCoroutine(ModulatePitch());

            pitchModifier += pitchStep;
            ModulatingPitch = true;
            BoardSoundsManager.Instance.PlayMusicWithIncreasedPitch(BoardSoundsManager.Instance.MatchRock, 1 + pitchModifier);
            AddRock(tiles[6]);
        }

        // Against a door only mushrooms deal damage, n - 2 per group, and SessionHitCount counts
        // these hits for the single-hit record. Against an enemy, attack, spell and dino groups
        // queue n - 2 attacks, capped at 3, so a 7-match still queues 3.
        if (currentState == 1)
        {
            if (currentObstacle.theMonster.Type == EnemyType.Door)
            {
                if (tiles[5] >= 3)
                {
                    SessionHitCount++;
                    currentObstacle.HP -= (tiles[5] - 2);
                }
                if (isScroll && currentObstacle.HP <= 0)
                    SessionOpenChestWithScroll = true;
            }
            else
            {
                if (tiles[0] >= 3)
                {
                    int amp = tiles[0] - 2;
                    amp = amp > 3 ? 3 : amp;
                    QueueAttack(TileType.Attack, amp);
                }
                if (tiles[1] >= 3)
                {
                    int amp = tiles[1] - 2;
                    amp = amp > 3 ? 3 : amp;
                    QueueAttack(TileType.Spell, amp);
                }
                if (tiles[2] >= 3)
                {
                    int amp = tiles[2] - 2;
                    amp = amp > 3 ? 3 : amp;
                    QueueAttack(TileType.Dino, amp);
                }
            }
        }

        if (tiles[4] >= 3)
        {
            int amp = tiles[4] - 2;
            amp = amp > 3 ? 3 : amp;
            QueueAttack(TileType.Shield, amp);
        }
    }

    /// <summary>
    /// Indexed like destroyedTiles. Each tar and rock tile sends a trail to its resource orb, and
    /// type 7 tiles send one to each. Spell tiles fly straight to the enemy while fighting a
    /// non-door.
    /// </summary>
    public void destroyedTilesPosition(List<Vector3>[] tilePositions)
    {
        if (tilePositions[7] != null && tilePositions[7].Count > 0)
        {
            foreach (var pos in tilePositions[7])
            {
                Camera.main.GetComponent<TrailController>().CreateTrail(pos, MatchTar.transform.position, TileType.Tar, flyToOrbTime);
                Camera.main.GetComponent<TrailController>().CreateTrail(pos, MatchRock.transform.position, TileType.Rock, flyToOrbTime);
            }
        }
        if (tilePositions[3] != null && tilePositions[3].Count > 0)
        {
            foreach (var pos in tilePositions[3])
            {
                Camera.main.GetComponent<TrailController>().CreateTrail(pos, MatchTar.transform.position, TileType.Tar, flyToOrbTime);
            }
        }
        if (tilePositions[6] != null && tilePositions[6].Count > 0)
        {
            foreach (var pos in tilePositions[6])
            {
                Camera.main.GetComponent<TrailController>().CreateTrail(pos, MatchRock.transform.position, TileType.Rock, flyToOrbTime);
            }
        }
        //spell matches fly straight to the enemy while fighting
        if (tilePositions[1] != null && tilePositions[1].Count > 0
            && currentState == (int)PlayerState.Fighting && currentObstacle.theMonster.Type != EnemyType.Door)
        {
            foreach (var pos in tilePositions[1])
            {
                Camera.main.GetComponent<TrailController>().CreateTrail(pos, currentObstacle.theObstacle.transform.position, TileType.Spell, flyToOrbTimeFast);
            }
        }

        // Casts 0, 1, 2, 5 and 4 to TileType, so those values must be keys of CanFly. Trails go to
        // the orbs only for groups of three or more positions whose type may fly.
        int[] sideBySideOrb = new int[] { 0, 1, 2, 5, 4 };
        foreach (var orb in sideBySideOrb)
        {
            if (tilePositions[orb] != null && tilePositions[orb].Count > 2 && CanFly[(TileType)orb])
            {
                for (int i = 0; i < tilePositions[orb].Count; i++)
                {
                    Camera.main.GetComponent<TrailController>().CreateTrail(tilePositions[orb][i], (TileType)orb, flyToOrbTime);
                }
            }
        }
    }

    #region resources
    /// <summary>
    /// Adds the amber to both the session and the player totals and reports it to CurrencyManager.
    /// </summary>
    private void AddAmber(int amber)
    {
        SessionAmber += amber;
        PlayerAmber += amber;
        CurrencyManager.AddResources(new GameResources { Amber = amber }, 0.5f, 0f);
    }

    /// <summary>
    /// An active rock booster adds its percentage, truncated. For example, 3 rock with a 50 percent
    /// booster becomes 3 + 1 = 4. The boosted amount goes to the quest counter, CurrencyManager and
    /// both totals.
    /// </summary>
    private void AddRock(int rock)
    {
        if (BoosterManager.BoosterIsActive(BoosterType.Rock))
            rock += (int)(rock * (StaticData.Boosters[BoosterType.Rock].Amount / 100f));

        QuestData.RockGatheredToday.PersistentVal += rock;
        CurrencyManager.AddResources(new GameResources { Rock = rock }, 0.5f, 0f);
        SessionRock += rock;
        PlayerRock += rock;
    }

    /// <summary>
    /// Same as AddRock, using the tar booster and quest counter.
    /// </summary>
    private void AddTar(int tar)
    {
        if (BoosterManager.BoosterIsActive(BoosterType.Tar))
            tar += (int)(tar * (StaticData.Boosters[BoosterType.Tar].Amount / 100f));

        SessionTar += tar;
        PlayerTar += tar;
        QuestData.TarGatheredToday.PersistentVal += tar;
        CurrencyManager.AddResources(new GameResources { Tar = tar }, 0.5f, 0f);
    }
    #endregion

    #region do damage over time
    /// <summary>
    /// With a buff active, the first hit does normal damage and arms the bonus. The second adds
    /// extraDamage, clears the buff and sets endPassiveSkill so TimeOutObject removes the effect.
    /// With extraDamage 5 and hits of 10, the labels read "-10 hp" then "-10 + 5 hp".
    /// </summary>
    private void DoDamageToCurrentObstacle(int damage, TileType type)
    {
        #region passive/buffs
        if (extraDamage > 0 && !canDoExtraDamage)
        {
            currentObstacle.HP -= damage;

            canDoExtraDamage = true;
            ShowStatLabel("-" + Mathf.Round(damage) + " hp", StaticData.DefaultColorsByTile[type], currentObstacle.theObstacle.transform.position, 0.75f);
        }
        else if(extraDamage > 0 && canDoExtraDamage)
        {
            currentObstacle.HP -= (damage + extraDamage);

            canDoExtraDamage = false;
            endPassiveSkill = true;

            ShowStatLabel("-" + Mathf.Round(damage) + " + " + extraDamage+ " hp",
                         StaticData.DefaultColorsByTile[type],
                         currentObstacle.theObstacle.transform.position,
                         0.75f);  

            extraDamage = 0;
        }
        else if(extraDamage <= 0)
        {
            currentObstacle.HP -= damage;
            ShowStatLabel("-" + Mathf.Round(damage) + " hp",
                         StaticData.DefaultColorsByTile[type],
                         currentObstacle.theObstacle.transform.position,
                         0.75f);  
        }
        #endregion
    }

    /// <summary>
    /// Only one instance runs, guarded by pitchModulatorRunning. Each 0.75 second wait ends the
    /// loop unless a match set ModulatingPitch again, and only then is the pitch reset.
    /// </summary>
    IEnumerator ModulatePitch()
    {
        pitchModulatorRunning = true;
        ModulatingPitch = true;
        while (true)
        {
            ModulatingPitch = false;
            yield return new WaitForSeconds(0.75f);
            if (!ModulatingPitch)
            {
                break;
            }
        }

        pitchModifier = 0;
        pitchModulatorRunning = false;
    }

    /// <summary>
    /// Each pass is one frame. A charge first starts its animation phase. The pass after
    /// HeroAnimActions.AnimationReady reports ready applies the damage, with a possible weapon
    /// skill. Doors skip the animation phase.
    /// </summary>
    IEnumerator AttackEnemy()
    {
        attackLoopRunning = true;
        while (queuedAttacks.Count > 0 || playerIsAttacking)
        {
            var againstDoor = currentObstacle.theMonster.Type == EnemyType.Door;
            // When the fight is over or the enemy is dead, leftover queued attacks are dropped so
            // they do not hit the next enemy.
            if (currentState != (int)PlayerState.Fighting || currentObstacle.HP <= 0)
            {
                queuedAttacks = new Queue<TileType>();
                playerIsAttacking = false;
                chargeUsed = true;
                break;
            }

            if (chargeUsed)
            {
                currentCharge = queuedAttacks.Dequeue();
                chargeUsed = false;
            }

            if (HeroAnimActions.AnimationReady || againstDoor)
            {
                playerIsAttacking = false;

                #region casting skills

                SkillV2 SkillToCast = null;
                bool willUseSkill = false;

                // Only upgraded weapons (PositionInHierarchy above 0) roll for skills, and a skill
                // also needs its PlayerPrefs Id set to 1. Chances add up from the last skill: with
                // chances 10 and 20, a roll of 0–20 picks the last skill and 21–30 the first.
                if (!againstDoor && StaticData.CurrentWeapon(currentCharge).PositionInHierarchy > 0)
                {
                    int substractedRandomPercent = 0;
                    int rng = Random.Range(0, 100);
                    for (int i = StaticData.CurrentWeapon(currentCharge).Skills.Count() - 1; i >= 0; i--)
                    {                                                                                               //if skill.Chance = 70% and after roll random is 50, then we substract 70from 50 and get negative 20
                        if (!willUseSkill && 
                            StaticData.CurrentWeapon(currentCharge).Skills[i].Chance + substractedRandomPercent >= rng 
                                && PlayerPrefs.GetInt(StaticData.CurrentWeapon(currentCharge).Skills[i].Id) == 1)
                        {
                            SkillToCast = StaticData.CurrentWeapon(currentCharge).Skills[i];
                            willUseSkill = true;
                        }
                        substractedRandomPercent += StaticData.CurrentWeapon(currentCharge).Skills[i].Chance;
                    }
                }

                if (willUseSkill)
                {
                    UseSkill(SkillToCast);
                }

                #endregion

                switch (currentCharge)
                {
                    case TileType.Dino:
                        GameSoundsManager.Instance.Play(GameSoundsManager.Instance.DinoAttack);
                        break;
                    case TileType.Attack:
                        GameSoundsManager.Instance.Play(GameSoundsManager.Instance.Attack);
                        break;
                    case TileType.Spell:
                        GameSoundsManager.Instance.Play(GameSoundsManager.Instance.Spell);                
                        break;
                    // The shield adds one shield charge and the mushroom takes 1 HP. Both still
                    // fall through to the normal damage call after the switch.
                    case TileType.Shield:
                        ChargeShield(1);
                        chargeUsed = true;
                        break;
                    case TileType.Mushroom:    
                        currentObstacle.HP--;
                        chargeUsed = true;                    
                        break;
                    default:    
                        break;
                }
                DoDamageToCurrentObstacle(StaticData.CurrentPlayerDamage(currentCharge), currentCharge);
                chargeUsed = true;
            }
            else if (!playerIsAttacking && !againstDoor)
            {
                EnemyWillDie = currentObstacle.HP <= StaticData.CurrentPlayerDamage(currentCharge);
                switch (currentCharge)
                {
                    case TileType.Attack:
                        ChangeHeroAnimation(1, "hit", false, false);
                        playerIsAttacking = true;
                        break;

                    case TileType.Spell:
                        Instantiate(particles.BaseSpellParticles, currentObstacle.theObstacle.transform.position, Quaternion.identity);
                        StartCoroutine(HeroAnimActions.SetTimeout(0.3f));
                        playerIsAttacking = true;
                        break;
                    // If the dino already stands forward it only attacks again through
                    // DinoTriggerAttack. Otherwise DinoAttack runs it forward for 0.5 seconds, and
                    // the timeout is extended by the same 0.5.
                    case TileType.Dino:
                        DinoTriggerAttack = true;
                        if (!DinoCanGo)
                        {
                            StartCoroutine(HeroAnimActions.SetTimeout(DinoSkeleton.state.GetCurrent(0).EndTime/1.5f));
                        }
                        else
                        {
                            StartCoroutine(DinoAttack(0.5f));
                            StartCoroutine(HeroAnimActions.SetTimeout(DinoSkeleton.state.GetCurrent(0).EndTime / 1.5f + 0.5f));
                            DinoCanReturn = false;
                        }
                        playerIsAttacking = true;
                        break;
                }
            }

            yield return new WaitForEndOfFrame();
        }
        // Lets a waiting DinoAttack run back now that the attacks have stopped.
        DinoCanReturn = true;
        attackLoopRunning = false;
	}
    /// <summary>
    /// Splits the damage evenly with integer division, so 10 over 3 ticks deals 3 each, 9 in total.
    /// It stops early once the current obstacle is dead.
    /// </summary>
    private IEnumerator DamageOverTime(int damage, int ticks, float interval)
    {
        int tickDamage = damage / ticks;
        while (ticks > 0)
        {
            DoDamageToCurrentObstacle(tickDamage, TileType.Attack);
            ticks--;

            if (currentObstacle.HP <= 0)
            {
                break;
            }

            yield return new WaitForSeconds(interval);
        }
    }
    /// <summary>
    /// While Frozen, the obstacle neither attacks nor animates attacks. Frozen is cleared on
    /// whichever obstacle is current when the wait ends.
    /// </summary>
    private IEnumerator StunEnemy(float duration)
    {
        currentObstacle.Frozen = true;
        yield return new WaitForSeconds(duration);
        currentObstacle.Frozen = false;
    }

    /// <summary>
    /// Spawns the skill's particle effect and attaches it to the hero or the enemy at the head,
    /// center or feet. Enemy heights subtract the monster's OffsetY. It then applies the effect.
    /// Durability adds shield and Heal adds HP, both capped at their maximum. HelpfulEffect only
    /// shows the particles.
    /// </summary>
    private void UseSkill(SkillV2 Skill)
    {
        var SkillObject = Instantiate(particles.GetParticles(Skill));

        Vector3 SkillPos = Vector3.zero;
        switch (Skill.SkillPosition)
        {
            case SkillPosition.OverHeroHead:
                SkillPos = new Vector3(TheHero.transform.position.x, TheHero.transform.position.y + TheHero.transform.GetComponent<Renderer>().bounds.size.y / 2, TheHero.transform.position.z);
                SkillObject.transform.parent = TheHero.transform;
                break;

            case SkillPosition.OverEnemyHead:
                SkillObject.transform.parent = currentObstacle.theObstacle.transform;
                SkillPos = new Vector3(currentObstacle.theObstacle.transform.position.x, currentObstacle.theObstacle.transform.position.y + currentObstacle.theObstacle.GetComponent<Renderer>().bounds.size.y / 2 - currentObstacle.theMonster.OffsetY, currentObstacle.theObstacle.transform.position.z);
                break;

            case SkillPosition.OnHeroCenter:
                SkillObject.transform.parent = TheHero.transform;
                SkillPos = new Vector3(TheHero.transform.position.x, TheHero.transform.position.y, TheHero.transform.position.z);
                break;

            case SkillPosition.OnEnemyCenter:
                SkillObject.transform.parent = currentObstacle.theObstacle.transform;
                SkillPos = new Vector3(currentObstacle.theObstacle.transform.position.x, currentObstacle.theObstacle.transform.position.y, currentObstacle.theObstacle.transform.position.z);
                break; 
            case SkillPosition.AtHeroFeet:
                SkillObject.transform.parent = TheHero.transform;
                SkillPos = new Vector3(TheHero.transform.position.x, TheHero.transform.position.y - TheHero.transform.GetComponent<Renderer>().bounds.size.y / 2, TheHero.transform.position.z);
                break;

            case SkillPosition.AtEnemyFeet:
                SkillObject.transform.parent = currentObstacle.theObstacle.transform;
                SkillPos = new Vector3(currentObstacle.theObstacle.transform.position.x, currentObstacle.theObstacle.transform.position.y - currentObstacle.theObstacle.GetComponent<Renderer>().bounds.size.y / 2 - currentObstacle.theMonster.OffsetY, currentObstacle.theObstacle.transform.position.z);
                break;
        }

        SkillObject.transform.position = SkillPos;

        switch (Skill.SkillType)
        {
            case SkillType.Buff:
                extraDamage = Skill.Damage;
                StartCoroutine(TimeOutObject(SkillObject));
                break;  
            case SkillType.DamageOverTime:
                StartCoroutine(InterruptSkillAnim(SkillObject.gameObject));
                StartCoroutine(DamageOverTime(Skill.Damage, Skill.NumberOfTicks, Skill.TickTime));
                break;
            case SkillType.Attack:
                DoDamageToCurrentObstacle(Skill.Damage, TileType.Attack);
                break;
            case SkillType.HelpfulEffect:
                
                break;
            case SkillType.Stun:
                StartCoroutine(StunEnemy(Skill.Duration));
                break;
            case SkillType.Durability:
                SkillObject.transform.parent = TheHero.transform;

                if (SessionShield + Skill.Damage >= ShieldMax)
                {
                    SessionShield = ShieldMax;
                }
                else
                {
                    SessionShield += Skill.Damage;
                }
                break;
            case SkillType.Heal:
                SessionHP += Skill.Damage;
                if (SessionHP > SessionMaxHP)
                    SessionHP = SessionMaxHP;
                break;
        }

    }
    /// <summary>
    /// Keeps the buff effect until DoDamageToCurrentObstacle spends the bonus, then destroys it and
    /// clears the signal.
    /// </summary>
    IEnumerator TimeOutObject(GameObject obj)
    {
        while (!endPassiveSkill)
        {
            yield return new WaitForEndOfFrame();
        }

        Destroy(obj);
        endPassiveSkill = false;
    }

    /// <summary>
    /// Waits until the current obstacle dies. It then stops the effect's particles, children
    /// included, so they fade out, or destroys the object when it has no ParticleSystem.
    /// </summary>
    private IEnumerator InterruptSkillAnim(GameObject SkillObject)
    {
        while (currentObstacle.HP > 0)
        {
            yield return new WaitForEndOfFrame();
        }

        if (SkillObject != null)
        {
            bool canStop = SkillObject.GetComponent<ParticleSystem>() != null;
            if (canStop)
                SkillObject.GetComponent<ParticleSystem>().Stop(true);
            else
                Destroy(SkillObject);
        }
    }

    /// <summary>
    /// Adds the shield weapon's Damage per charge and caps the total at ShieldMax. With Damage 10,
    /// 25 shield and one charge, 35 is capped to 30.
    /// </summary>
    private void ChargeShield(int charges)
    {
        GameSoundsManager.Instance.Play(GameSoundsManager.Instance.Shield);
        if (SessionShield <= 0 && !shieldIsActive)
            shieldIsActive = true;
        if (SessionShield <= ShieldMax)
        {
            SessionShield += StaticData.CurrentWeaponShield().Damage * charges;
        }

        if (SessionShield > ShieldMax)
            SessionShield = ShieldMax;
    }

    #endregion

    #region Dove flight 
    /// <summary>
    /// Fully heals the hero, queues "takeoff" then "fly" and starts DumpyFly. Update stops while
    /// HeroIsFlying, so the coroutine drives the world.
    /// </summary>
    public void OnPurchaseDoveWings()
    {
        HealDumpyPercent(100);
        ChangeHeroAnimation(0, "takeoff", true, true);

        ChangeHeroAnimation(0, "fly", true, true);

        if (StaticData.DinoUnlocked)
        {
            ChangeDinoAnimation(0, "Running", true, false);
        }
        SessionData.TimesUsedDoveBoots.SessionVal++;
        HeroIsFlying = true;
        HeroHealth.HealthFraction = 1;
        skipObstacles = true;
        StartCoroutine(DumpyFly());
    }

    List<GameObject> deadObstacles = new List<GameObject>();
    /// <summary>
    /// Scrolls the world at three times moveSpeed for FlyTime seconds. Each obstacle that comes
    /// within 3 units ahead of the hero is handed to TimeOutObstacle, and CreateObstacles, with
    /// skipObstacles set, counts it as passed. Speed and flags are restored afterwards.
    /// </summary>
    public IEnumerator DumpyFly()
    {
        moveSpeed *= 3f;
        var elapsed = 0.0f;
        while (elapsed < FlyTime)
        {
            
            elapsed += Time.deltaTime;
            var MoveSpeed = (moveSpeed * ScaleWidth) * Time.deltaTime;
            MoveBackground(MoveSpeed);
            currentObstacle.theObstacle.transform.position -= new Vector3(MoveSpeed, 0.0f, 0.0f);
            nextObstacle.theObstacle.transform.position -= new Vector3(MoveSpeed, 0.0f, 0.0f);
            #region TIME OUT OBSTACLE
            // Handed-off obstacle objects keep scrolling with the world until TimeOutObstacle
            // destroys them.
            foreach (var obstacle in deadObstacles)
            {
                obstacle.transform.position -= new Vector3(MoveSpeed, 0.0f, 0.0f);
            }
            if (currentObstacle.theObstacle.transform.position.x < TheHero.transform.position.x + 3)
            {
                //time out object
                deadObstacles.Add(currentObstacle.theObstacle);
                StartCoroutine(TimeOutObstacle(currentObstacle.theObstacle, 5));
                CreateObstacles();
            }
            #endregion
            yield return new WaitForEndOfFrame();
        }
        moveSpeed /= 3f;
        skipObstacles = false;
        HeroIsFlying = false;

        HeroSkeleton.state.AddAnimation(0, "idle", true, 0);
        if (StaticData.DinoUnlocked)
            ChangeDinoAnimation(0, "idle", true, false);
    }

    /// <summary>
    /// Destroys the passed obstacle after the given time, or earlier when the flight ends.
    /// </summary>
    IEnumerator TimeOutObstacle(GameObject obstacle, float time)
    {
        var elapsed = 0.0f;

        while(elapsed < time && HeroIsFlying)
        {
            elapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        deadObstacles.Remove(obstacle);
        Destroy(obstacle);
    }

    /// <summary>
    /// Runs the dino forward two thirds of its width over animationTime and keeps it there. Each
    /// DinoTriggerAttack plays "Attack" on track 1. After DinoCanReturn and a 0.3 second pause, it
    /// runs back facing left to its start.
    /// </summary>
    IEnumerator DinoAttack(float animationTime)
    {
        var elapsed = 0.0f;
        var xDistance = TheDino.GetComponent<Renderer>().bounds.size.x /1.5f;
        Vector3 DinoStart = TheDino.transform.position;
        if (DinoCanGo)
        {
            ChangeDinoAnimation(0, "Running", true, false);
            while (elapsed < animationTime)
            {
                elapsed += Time.deltaTime;
                var t = elapsed / animationTime;

                TheDino.transform.position = Vector3.Lerp(DinoStart, DinoStart + Vector3.right * xDistance, t);

                yield return new WaitForEndOfFrame();
            }

            DinoCanGo = false;
            ChangeDinoAnimation(0, "idle", true, true);
        }

        while (!DinoCanReturn)
        {
            if (DinoTriggerAttack)
            {
                ChangeDinoAnimation(1, "Attack", false, false);
                DinoTriggerAttack = false;
            }
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(0.3f);
        ChangeDinoAnimation(0, "Running", true, false);

        elapsed = 0.0f;
        while (elapsed < animationTime)
        {
            elapsed += Time.deltaTime;
            var t = elapsed / animationTime;

            // A negative x scale mirrors the dino so it faces back while returning.
            TheDino.transform.localScale = new Vector3(-Mathf.Abs(TheDino.transform.localScale.x), TheDino.transform.localScale.y, TheDino.transform.localScale.z);
            TheDino.transform.position = Vector3.Lerp(DinoStart + Vector3.right * xDistance, DinoStart,t);
            yield return new WaitForEndOfFrame();
        }

        TheDino.transform.position = DinoStart;
        DinoCanReturn = false;
        DinoCanGo = true;
        ChangeDinoAnimation(0, "idle", true, true);

        // Flipping the sign restores the positive x scale used while walking forward.
        TheDino.transform.localScale = new Vector3(TheDino.transform.localScale.x * -1, TheDino.transform.localScale.y, TheDino.transform.localScale.z);
    }
    #endregion

    /// <summary>
    /// Adds the charges to MoveCounter's per-type totals. Shield charges go straight into the
    /// shield, and other types are queued once per charge for AttackEnemy.
    /// </summary>
    private void QueueAttack(TileType type, int charges)
    {
        if (!MoveCounter.ChargesByType.ContainsKey(type))
        {
            MoveCounter.ChargesByType.Add(type, charges);
        }
        else
        {
            MoveCounter.ChargesByType[type] += charges;
        }
        if (type == TileType.Shield)
        {
            ChargeShield(charges);
        }
        else
        {
            for (int i = 0; i < charges; i++)
            {
                queuedAttacks.Enqueue(type);
            }
            // One AttackEnemy loop drains the whole queue. A new loop starts only when none is
            // running; otherwise the running loop picks up the newly queued items.
            if (!attackLoopRunning)
                StartCoroutine(AttackEnemy());
        }
    }
}
