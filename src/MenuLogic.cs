/*
 * Runs the village scene. Start calls InitGame, which scales the camera and the object container
 * to the screen, starts music, and runs service setup on the first start. It also plays the intro
 * when the stored game version differs, reads building levels, shows the matching level objects
 * and refreshes notifications. Update turns a touch into a 2D raycast: building colliders go to
 * HeroVilageMovement.GoTo, and other colliders get an OnRayHit message. When the hero arrives,
 * HeroVilageMovement calls OpenBuilding, which picks a panel by building and level. A static
 * instance gives other code access to the first MenuLogic created.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MenuLogic : MonoBehaviour {
	#region Variable declaration
	#region Minigame Unlock Requirements
	[HideInInspector]
	private Texture2D btnGold;
	#endregion
	#region Payment variables

	public bool simulatePayments = true;
	public OptionsManager Options;

	#endregion
	#region GUI variables

	/// <summary>
	/// Levels indexed by the int value of StaticData.BuildingId. InitGame and SetBuildingLevels
	/// fill them, and ActivateBuildingsByLevel reads them.
	/// </summary>
	private int[] BuildingLevels = new int[7];

	private int SessionsCount;
	#region BuildingLevels

	/// <summary>
	/// One object per level, with the array index equal to the level. ActivateBuildingsByLevel
	/// loops over these with fixed bounds of 5, 4 and 2.
	/// </summary>
	public GameObject[] TrainerLevels = new GameObject[5];
	public GameObject[] BlacksmithLevels = new GameObject[4];
	public GameObject[] StaffLevels = new GameObject[4];
	public GameObject[] ShieldLevels = new GameObject[4];
	public GameObject[] DinoLevels = new GameObject[4];
	public GameObject[] AlchemistLevels = new GameObject[2];

	#endregion

	private ParticleSystem[] childParticles;
	private HeroVilageMovement HeroMove;
	private RandomAnimationManager RandomManager;
	public WebCommunication WEB;
	private GameObject Container;
	private float ScaleWidth;
	private float ScaleHeight;
	[HideInInspector]
	public float GUIScaleWidth;
	[HideInInspector]
	public float GUIScaleHeight;
	private float CameraSizeHeight;
	#region Repair variables

	public ParticleSystem SmokeEffect;
	public GameObject[] SmokePositions;

	#endregion

	private int TrainerPages;
	private int TrainerCurrentPage;
	private bool isInTransition;
	private bool isPlayClicked;
	private bool isShowingSmoke;
	private Rect animatedSpriteRectangle;
	#endregion
	private bool WaitingForFacebook;
	private bool isOnInitScreen = true;
	private bool GetRankingRetry = false;
	private bool isiPhoneFive = false;

    public ScrollRect RectView;
    public LeaderboardEntry LBTemplate;
    public Sprite TestSprite;
    #endregion

	public static MenuLogic instance{
		get; private set;
	}
	/// <summary>
	/// The first instance claims instance. A later one destroys only this component, not its
	/// GameObject.
	/// </summary>
	void Awake(){
		if(instance == null){
			instance = this;
		}
		else if(this != instance){
			Destroy(this);
		}
	}

    #region ENTERPRISE
    private static Action<bool> authenticationCallback;
    private static Dictionary<string, int> achievementValues;

    /// <summary>
    /// Starts the social platform if needed, then shows the achievements screen. If the user is not
    /// yet authenticated, it authenticates first and shows the screen whatever the result flag is.
    /// </summary>
    public void ShowAchievements(){

        if( !StaticData.SocialInitialized )
        {
            AchievementController.InitSocialPlatform();
        }

        if(Social.Active.localUser.authenticated){
            Social.ShowAchievementsUI();
        }else{
            Social.Active.localUser.Authenticate(delegate(bool b){
                Social.ShowAchievementsUI();
            });
        }
    }
    #endregion

    /// <summary>
    /// Where a weapon's value is stored under its lowercased Id key and is nonzero, that value is
    /// copied to the key with the Id as written.
    /// </summary>
    private void FixMistakes(){
		foreach(KeyValuePair<string, WeaponV2> item in StaticData.Weapons){
			if(PlayerPrefs.GetInt(item.Value.Id.ToLower(), 0) != 0){
				PlayerPrefs.SetInt(item.Value.Id,  PlayerPrefs.GetInt(item.Value.Id.ToLower(), 0));
			}
		}
	}

    private void InitGame(){
		
		Application.targetFrameRate = 60;
		Application.runInBackground = false;
		Container = GameObject.Find("GameObjects");

		// The width scale is Screen.width / 750, reduced by the amount the aspect ratio exceeds
		// 0.5622189. For example, at 1536x2048 (ratio 0.75) it is 2.048 × (1 − 0.1877811), about
		// 1.663. Narrower screens get the plain Screen.width / 750.
		ScaleWidth = 0.5622189f < (float)Screen.width / Screen.height
			? Screen.width / 750f - (((float)Screen.width / Screen.height) - 0.5622189f) * (Screen.width / 750f)
			: Screen.width / 750f;
		// For example, a 2048-pixel-high screen gives about 1.536.
		ScaleHeight = Screen.height / 1333f;
		
		LanguageManager.ChangeLanguage(StaticData.ActiveLanguage);
		Resources.UnloadUnusedAssets();
		
		GUIScaleWidth = ScaleWidth;
		GUIScaleHeight = ScaleHeight;
		
		#region Camera Size calculation
		
		// On a 640 by 1136 screen the GUI scales are clamped into 0 to 1.
		if(Screen.width == 640 && Screen.height == 1136){ // Iphone 5
			isiPhoneFive = true;
			GUIScaleWidth = Mathf.Clamp01(ScaleWidth);
			GUIScaleHeight = Mathf.Clamp01(ScaleHeight);
		}	
		// Orthographic size is half the visible height in world units, so 100 pixels equal one
		// unit. A 1920-pixel-high screen gives 9.6.
		CameraSizeHeight = Screen.height / 2f / 100;
		GetComponent<Camera>().orthographicSize = CameraSizeHeight;
		
		#endregion
		// An 888 by 1334 screen leaves the container at scale 1.
		Container.transform.localScale = new Vector3(Screen.width / 888f,Screen.height / 1334f,1);
		
		RandomManager = (RandomAnimationManager)GetComponent(typeof(RandomAnimationManager));
		WEB = (WebCommunication)GetComponent(typeof(WebCommunication));
		RandomManager.LoadAnimations(this);
		#region First Run conditions - Start BackgroundMusic
		VillageSoundManager.Instance.PlayMusic(VillageSoundManager.Instance.BackgroundMusic);
		// Payments, analytics, the Facebook refresh and the language upload run only while
		// StaticData.GameStarted is false.
		if(!StaticData.GameStarted){
			#region Initialize Area
			//Init Payments
			PaymentsManager.Init();
			//Init Analytics
			StaticMethods.InitAnalytics();
			//Init facebook if it has been initialized and logged in
			if(StaticData.HasConnectedWithFacebook){
				// Init facebook if fb conected
				WEB.InitializeFacebook();
				WEB.RefreshScores();
			}
			// The key "SessionCount" is incremented at the end of InitGame.
			if(PlayerPrefs.GetInt("SessionCount", 0) < 2){
				// The stored count is read before this session's increment, so this runs only
				// while the count is 0 or 1.
				WEB.UpdateLanguage();
			}
			#endregion
		}
		QuestManager.CheckActiveQuests();
		#region Play intro on major gameVersion update
		// A stored version that differs from StaticData.GAME_VERSION resets progress and plays the
		// intro; a missing key reads as 0.
		if(PlayerPrefs.GetInt("GAME_VERSION", 0)  != StaticData.GAME_VERSION){
			Options.ResetProgress();
			StaticMethods.LogEvent("MovieBegin", string.Empty, string.Empty, null, null);
			Handheld.PlayFullScreenMovie("intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.None);
			StaticMethods.LogScreen("StartScreen");
		}
		#endregion
		#endregion
		
		HeroMove = (HeroVilageMovement)GetComponent(typeof(HeroVilageMovement));
		// The hero's pace follows the width scale, and HeroVilageMovement uses it from the first
		// GoTo onward.
		HeroMove.AnimationSpeed = 4f * ScaleWidth;

		#region Initializing GameVariables
		// Read before the increment at the end of InitGame, so it holds the number of earlier
		// sessions.
		SessionsCount = PlayerPrefs.GetInt("SessionCount");
		// Seeds levels from the loaded building data; SetBuildingLevels below then overwrites six
		// entries from PlayerPrefs.
		foreach(KeyValuePair<string, VillageBuildingV2> village in StaticData.VillageBuildings){
			BuildingLevels[(int)village.Value.BuildingNumber] = village.Value.Level;
		}
		RandomManager.scaleWidth = ScaleWidth;
		RandomManager.scaleHeight = ScaleHeight;
		RandomManager.StartAnimations();
		#endregion
		VillageSoundManager.Instance.Play(VillageSoundManager.Instance.BackgroundMusic);
		SetBuildingLevels();
		ActivateBuildingsByLevel();
		Resources.UnloadUnusedAssets();
		// Already scheduled notifications are cancelled before the current list is added, so they
		// are replaced rather than stacked each session.
		ClearNotifications();
        SetWeaponRanks();
		AddNotifications();

		// Keeps the screen from dimming during the village scene.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Unlike the first-start block, the score and permission update runs on every InitGame
		// while the Facebook SDK is initialized and logged in.
		if(FB.IsInitialized && FB.IsLoggedIn){
			WEB.UpdateScore();
			WEB.UpdatePermissions();
		}
		if(!StaticData.GameStarted){
			//Initializing Heyzap ads
			Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
		}
		PlayerPrefs.SetInt("SessionCount", PlayerPrefs.GetInt("SessionCount", 0) + 1);
	}

	void Start () {
		InitGame();
	}
	public void SetBuildingLevels(){
		// Each level is read from PlayerPrefs under the building's Id; a missing key gives level
		// 0.
		BuildingLevels[(int)StaticData.BuildingId.Home] = PlayerPrefs.GetInt (StaticData.VillageBuildings[StaticData.BuildingId.Home.ToString()].Id);
		BuildingLevels[(int)StaticData.BuildingId.Attack] = PlayerPrefs.GetInt (StaticData.VillageBuildings[StaticData.BuildingId.Attack.ToString()].Id);
		BuildingLevels[(int)StaticData.BuildingId.Spell] = PlayerPrefs.GetInt (StaticData.VillageBuildings[StaticData.BuildingId.Spell.ToString()].Id);
		BuildingLevels[(int)StaticData.BuildingId.Shield] = PlayerPrefs.GetInt (StaticData.VillageBuildings[StaticData.BuildingId.Shield.ToString()].Id);
		BuildingLevels[(int)StaticData.BuildingId.Dino] = PlayerPrefs.GetInt (StaticData.VillageBuildings[StaticData.BuildingId.Dino.ToString()].Id);
		BuildingLevels[(int)StaticData.BuildingId.Booster] = PlayerPrefs.GetInt (StaticData.VillageBuildings[StaticData.BuildingId.Booster.ToString()].Id);	
	}

    void Update () {
		// Only the first touch, in the frame it begins, is handled. A zero-direction ray returns
		// the collider that contains the touch point.
		if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began){
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.touches[0].position), Vector2.zero);
			if (hit.collider != null){
				// Taps are ignored while any panel, intro, popup, tutorial or equipment load is
				// active, or before the game has started.
				if(VillageInterfaceManager.ThereIsActivePanel || !StaticData.GameStarted || StaticData.BeginningIntroEnabled || DinoPopup.HasPoppedUp || VillageTutorialController.BonkoIsActive || EquipmentMenuController.LoadIsStarting)
				{
					return;
				}
				#region Play Building Selection Sound
				VillageSoundManager.Instance.Play(VillageSoundManager.Instance.BuildingClick);
				HeroMove = (HeroVilageMovement)GetComponent(typeof(HeroVilageMovement));
				#endregion
				// Colliders named Colider1 to Colider7 send the hero to that id; any other
				// collider gets an OnRayHit message.
				switch (hit.collider.name){
				case "Colider1": HeroMove.GoTo(1); break;
				case "Colider2": HeroMove.GoTo(2); break;
				case "Colider3": HeroMove.GoTo(3); break;
				case "Colider4": HeroMove.GoTo(4); break;
				case "Colider5": HeroMove.GoTo(5); break;
				case "Colider6": HeroMove.GoTo(6); break;
				case "Colider7": HeroMove.GoTo(7); break;
				default : hit.collider.gameObject.SendMessage ("OnRayHit"); break;
					
				}
			}
		}
	}

    #region Finetuning or new added section
    public void SetWeaponRanks() {
    }
    #endregion
		
    #region Village building section
    /// <summary>
    /// For each building, objects for levels 1 up to one below the current level are destroyed and
    /// their slots nulled. Every other slot is shown only if its index equals the level. Example:
    /// Home level 3 hides index 0, destroys 1 and 2, shows 3 and hides 4.
    /// </summary>
    private void ActivateBuildingsByLevel() {
		#region "Disable The unnecessary areas"

		for(int i = 0 ; i < 5 ; i++) {

		    if (BuildingLevels[(int) StaticData.BuildingId.Home] > i && i > 0)
		    {
		        Destroy(TrainerLevels[i]);
		        TrainerLevels[i] = null;
		    }
		    else
		    {
		        TrainerLevels[i].SetActive(BuildingLevels[(int) StaticData.BuildingId.Home] == i);
		    }

		    if (i < 4)
		    {

                if (BuildingLevels[(int) StaticData.BuildingId.Attack] > i && i > 0) {
				    Destroy(BlacksmithLevels[i]);
				    BlacksmithLevels[i] = null;
		        }
                else
                {
                    BlacksmithLevels[i].SetActive(BuildingLevels[(int) StaticData.BuildingId.Attack] == i);
                }

			    if (BuildingLevels[(int)StaticData.BuildingId.Spell] > i && i > 0) {
				    Destroy(StaffLevels[i]);
				    StaffLevels[i] = null;
			    } else {
                    StaffLevels[i].SetActive(BuildingLevels[(int) StaticData.BuildingId.Spell] == i);
                }

			    if (BuildingLevels[(int)StaticData.BuildingId.Shield] > i && i > 0) {
				    Destroy(ShieldLevels[i]);
				    ShieldLevels[i] = null;
			    } else {
                    ShieldLevels[i].SetActive(BuildingLevels[(int) StaticData.BuildingId.Shield] == i);
                }

			    if (BuildingLevels[(int)StaticData.BuildingId.Dino] > i && i > 0) {
				    Destroy(DinoLevels[i]);
				    DinoLevels[i] = null;
			    } else {
                    DinoLevels[i].SetActive(BuildingLevels[(int) StaticData.BuildingId.Dino] == i);
                }

            }

			if(i < 2) {
				// The two level objects for this building are never destroyed; they only toggle on
				// Booster level 0 or 1.
				AlchemistLevels[i].SetActive(BuildingLevels[(int)StaticData.BuildingId.Booster] == i);
			}
		}
		
		
		#endregion
	}
	public void OnFacebookClicked(){
		WEB.InitializeFacebook();
	}
    #endregion

    #region Village Delete-Reset-Repair-Notice
    /// <summary>
    /// Wipes all PlayerPrefs and resources, then sets FirstRun and saves before reloading, so the
    /// flag survives the reload. Clearing GameStarted makes the reloaded Main scene repeat the
    /// first-start setup.
    /// </summary>
    private void ResetProgress(EventHandlerParam prm) {
		PlayerPrefs.DeleteAll();
		CurrencyManager.RemoveResources(CurrencyManager.Resources);
		PlayerPrefs.SetInt("FirstRun", 1);
		StaticMethods.LogEvent("ResetProgress", string.Empty, string.Empty, null, null);
		PlayerPrefs.Save();
		StaticData.GameStarted = false;
		Debug.Log("RESET ALL DATA!!!!");
		Application.LoadLevel("Main");
	}
	/// <summary>
	/// Re-reads levels and refreshes the visible level objects, then restarts the smoke at the
	/// repaired building.
	/// </summary>
	public void RepairBuilding(int buildingId){
		VillageSoundManager.Instance.Play(VillageSoundManager.Instance.BuyWeaponSound);
		SetBuildingLevels();
		ActivateBuildingsByLevel();
		SmokeEffect.Stop(true);
		// Building ids start at 1 here, so id 1 uses SmokePositions[0].
		SmokeEffect.transform.position = SmokePositions[buildingId - 1].transform.position;	
		SmokeEffect.Play(true);
	}
	/// <summary>
	/// Reached from HeroVilageMovement.WeAreThere on arrival. Level 0 opens the repair panel.
	/// Otherwise Booster and Home get their own panels, and the rest share the buildings panel. Ids
	/// are turned into the VillageBuildings keys by the enum name.
	/// </summary>
	public void OpenBuilding(int buildingId){	
		if(StaticData.VillageBuildings[((StaticData.BuildingId)buildingId).ToString()].Level == 0){
			VillageInterfaceManager.OpenPanel(VillagePanel.Repairs, ((StaticData.BuildingId)buildingId).ToString(), false);
		}
		else {
			if(buildingId == (int)StaticData.BuildingId.Booster){
				VillageInterfaceManager.OpenPanel(VillagePanel.Boosters, ((StaticData.BuildingId)buildingId).ToString(), false);
			}else if(buildingId == (int) StaticData.BuildingId.Home) {
                VillageInterfaceManager.OpenPanel(VillagePanel.Home, false);
			}else{
				VillageInterfaceManager.OpenPanel(VillagePanel.Buildings, ((StaticData.BuildingId)buildingId).ToString(), false);
			}
		}
	}
    #endregion

    #region PlayOption
    /// <summary>
    /// Option 1 also starts a Facebook login, guarded so a second call while WaitingForFacebook is
    /// set does not log in again. Every option then goes on to StartGame.
    /// </summary>
    public void OnPlayOptionClicked(int playOption, TouchPhase touchPhase, GameObject buttonPushed){
		if(playOption == 1){
		    if (!WaitingForFacebook) {
				WaitingForFacebook = true;
				FB.Login(StaticData.FacebookPermissions, null);
			}
			isInTransition = false;
			isPlayClicked = false;
		}

		StartGame();
	}
	private void StartGame(){
		isInTransition = false;
		isOnInitScreen = false;
	}
    #endregion
    #region Notification Section
    private void AddNotifications(){
		for (int i = 0; i < StaticData.Notifications.Length; i++) {
			PushNotificationManager.AddNotification( StaticData.Notifications[i]);		
		}
	}
	private void ClearNotifications(){
		PushNotificationManager.CancelAllNotifications();
	}
    #endregion
}
