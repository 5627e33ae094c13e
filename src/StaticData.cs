/*
 * Holds the game's fixed tuning tables and its PlayerPrefs-backed player settings in one static
 * class. The tables are linked by string keys. Weapon entries pull their skills out of Skills by
 * key, village buildings pull their weapons out of Weapons by key, and quest delegates read
 * VillageBuildings and the in-memory counters each time they are invoked. Static field
 * initializers run in declaration order, so Skills must stay above Weapons and Weapons above
 * VillageBuildings, or type initialization fails. The chosen weapons are stored as Weapons keys
 * such as "Attack-Weapon-2" under "Player-Weapon-<type>"; the CurrentWeapon getters turn them back
 * into entries, and damage and health are derived from those entries and the stored level on each
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public static class StaticData {

    /// <summary>
    /// Reference width in pixels. HorizontalMultiplier divides the live Screen.width by it, so a
    /// 1776-pixel-wide screen gives a factor of 2.0.
    /// </summary>
    public const int GameWidth = 888;
    /// <summary>
    /// Reference height paired with GameWidth. VerticalMultiplier divides Screen.height by it, and
    /// ScaleHeight divides by the same 1334 written as a literal, so the two stay in step only
    /// while both numbers are kept equal.
    /// </summary>
    public const int GameHeight = 1334;

    /// <summary>
    /// In-memory flag, not stored in PlayerPrefs, so it starts as false on every launch.
    /// </summary>
    public static bool IsTutorialMode = false;
    
    /// <summary>
    /// Declared as a static int rather than a const, so it can be reassigned at runtime and is not
    /// baked into other assemblies at compile time.
    /// </summary>
    public static int GAME_VERSION = 1;
	
	public static bool GameStarted = false;

	/// <summary>
	/// Building identifiers. The code uses their names, not their numbers: ToString() turns a
	/// member into the key for VillageBuildings (in LvlNeededToBuild and the build quests), so each
	/// name must match a key there. Numbering starts at 1, so default(BuildingId), which is 0,
	/// matches no member.
	/// </summary>
	public enum BuildingId  {
		Home = 1,
		Attack = 2,
		Spell = 3,
		Shield = 4,
		Dino = 5,
		Booster = 6
	}
	
	#region Data_Blogs

	//paths
	public static string BaseSpellEffect = "Skills/testsystem";

	public static string API_SECRET = @"YOUR_API_SECRET";
	public static string API_URL = @"http://gameportal.example/index.php";
	public static string LANDING_URL = @"http://gameportal.example";
	public static string TESTING_API_URL = @"http://localhost/dinojack/index.php";

	//Links
	public static string FACEBOOK_PAGE = "https://www.facebook.com/example-game-page/";

	#endregion

	/// <summary>
	/// Persists the chosen language as the enum member's name under "active-language". The getter
	/// parses that name back with Enum.Parse, which throws ArgumentException if the stored text no
	/// longer names a LanguageType member, for example after a member is renamed. When the key is
	/// absent, the fallback is Bulgarian.
	/// </summary>
	public static LanguageType ActiveLanguage {
		get {
			return (LanguageType)System.Enum.Parse( typeof(LanguageType), PlayerPrefs.GetString( "active-language", LanguageType.Bulgarian.ToString() ) );
		}
		set {
			PlayerPrefs.SetString( "active-language", value.ToString() );
		}
	}
	/// <summary>
	/// Stored as a plain string under "CurrencyCode" with no fallback argument, so an unset key
	/// reads as PlayerPrefs' own default for a missing string. Nothing here checks the value's
	/// format.
	/// </summary>
	public static string CurrencyCode {
		get{ return PlayerPrefs.GetString("CurrencyCode"); }
		set{ PlayerPrefs.SetString ("CurrencyCode",value); }
	}
    

    /// <summary>
    /// Persists a timestamp as text. The setter uses DateTime.ToString() and the getter uses
    /// DateTime.Parse, both with the current culture, so the round trip depends on the culture
    /// being the same at both ends. Fractional seconds are dropped because the default format stops
    /// at whole seconds. With no key stored, the fallback text is a moment in year 1, so an unset
    /// value reads as far in the past.
    /// </summary>
    public static DateTime QuestsIssueDateTime
    {
        get { return DateTime.Parse(PlayerPrefs.GetString("QuestsIssueTime", "0001-01-01T00:01:00+00:00")); }
        set { PlayerPrefs.SetString("QuestsIssueTime", value.ToString()); }
    }

    #region Ranking


    /// <summary>
    /// Match statistics kept only in memory, not in PlayerPrefs, so they start at zero after every
    /// launch. NumberOfLevelsGoneAtOnce feeds the three Achieve…LevelsSameRun quests,
    /// NumberOf4Matches and NumberOf5OrMoreMatches feed the Match4 and Match5 quests, and the three
    /// Matched3 flags are counted by TripleMatchesKindCount.
    /// </summary>
    public static int NumberOfLevelsGoneAtOnce = 0;
    public static int NumberOf5OrMoreMatches = 0;
    public static int NumberOf4Matches = 0;
	public static bool Matched3Attack = false;
	public static bool Matched3Shield = false;
	public static bool Matched3Spell = false;
    #endregion


    /// <summary>
    /// Scale factor from the 888-pixel reference width to the current screen, recomputed on every
    /// read. The cast to double matters: without it int/int division would truncate, so 1080/888
    /// would give 1 instead of about 1.216.
    /// </summary>
    public static double HorizontalMultiplier{
        get{ return Screen.width/ (double)StaticData.GameWidth;}
	}

	/// <summary>
	/// Vertical counterpart of HorizontalMultiplier. For a 1920-pixel-tall screen it gives
	/// 1920/1334 ≈ 1.439.
	/// </summary>
	public static double VerticalMultiplier{
		get{ return Screen.height/ (double)StaticData.GameHeight;}
	}

	/// <summary>
	/// Counts how many of the three Matched3 flags are set, giving 0 to 3. For example, attack and
	/// spell set but not shield gives 2. The CastTripleOfEachType quest uses a threshold of 3,
	/// which this count reaches only when all three flags are set.
	/// </summary>
	public static int TripleMatchesKindCount{
		get{ 
			int count = 0;
			count += Matched3Attack?1:0;
			count += Matched3Shield?1:0;
			count += Matched3Spell?1:0;
			return count;
		}
	}

    #region Permissions
    public static List<string> AvailablePermissions = new List<string>();
    #endregion

	/// <summary>
	/// Boolean stored as an int under "FacebookConnected". The setter writes 1 or 0, and the getter
	/// treats any positive value as true, so a missing key reads as false.
	/// </summary>
	public static bool HasConnectedWithFacebook{
		get{ return PlayerPrefs.GetInt( "FacebookConnected", 0 ) > 0; }
		set{ PlayerPrefs.SetInt( "FacebookConnected", value ? 1 : 0 ); }
	}

	/// <summary>
	/// Same int-backed boolean pattern under "FacebookLiked", false until set.
	/// </summary>
	public static bool HasLikedFacebookPage{
		get{ return PlayerPrefs.GetInt( "FacebookLiked", 0 ) > 0; }
		set{ PlayerPrefs.SetInt( "FacebookLiked", value ? 1 : 0 ); }
	}

	public static int PlayerStartLevel;

    /// <summary>
    /// Integer per Zone, rising in declaration order from 0 for GreenMeadow to 144 for TheIslands.
    /// </summary>
    public static Dictionary<Zone, int> ZoneThresholds = new Dictionary<Zone, int>()
    {
        {Zone.GreenMeadow, 0 },
        {Zone.WildForest, 16 },
        {Zone.Waterfalls, 34 },
        {Zone.Wasteland, 66 },
        {Zone.MesozoicRuins, 95 },
        {Zone.Hills, 119 },
        {Zone.TheIslands, 144 }
    };
    #region FB Related

    /// <summary>
    /// Social state held only in memory. FacebookMe is created empty at startup, FacebookFriends is
    /// keyed by one string per friend, and FacebookTopRanking nests two int keys above each
    /// FBRanking. None of these is written to PlayerPrefs in this class.
    /// </summary>
    public static FBUser FacebookMe = new FBUser();
    /// <summary>
    /// Requested permissions as one comma-separated string, with a space after each comma.
    /// </summary>
    public static string FacebookPermissions = "email, user_friends";
    public static Dictionary<string, FBUser> FacebookFriends = new Dictionary<string, FBUser>();
    public static Dictionary<int, Dictionary<int, FBRanking>> FacebookTopRanking = new Dictionary<int, Dictionary<int, FBRanking>>();
    public static List<FBRanking> FacebookMeRanking = new List<FBRanking>();
    #endregion


    /// <summary>
    /// Builds a localization key from the zone's enum name and returns LanguageManager's text for
    /// it. Spaces become hyphens and the result is lowercased, so Zone.WildForest looks up
    /// "zone-wildforest"; the localization data must hold keys in exactly that form.
    /// </summary>
    public static string GetZone( Zone zone ) {
        return LanguageManager.Get( "zone-" + zone.ToString().Replace( " ", "-" ).ToLower() );
    }

    // ---- BEGIN SWEET SETTINGS ---

    public static float DumpyMoveSpeed = 2;

    /// <summary>
    /// Intro flag stored as an int under "Intro_On". Its fallback is 1, so on a fresh install it
    /// reads true until something sets it false.
    /// </summary>
    public static bool BeginningIntroEnabled {
        get { return PlayerPrefs.GetInt("Intro_On", 1) > 0; }
        set { PlayerPrefs.SetInt("Intro_On", value ? 1 : 0); }
    }

    /// <summary>
    /// Same int-backed pattern under "Match_Tutorial_On", also reading true when the key is absent.
    /// </summary>
    public static bool MatchTutorialEnabled {
        get { return PlayerPrefs.GetInt("Match_Tutorial_On", 1) > 0; }
        set { PlayerPrefs.SetInt("Match_Tutorial_On", value ? 1 : 0); }
    }

    /// <summary>
    /// Same pattern under "Charge_Tutorial_On", reading true when the key is absent.
    /// </summary>
    public static bool ChargeTutorialEnabled {
        get { return PlayerPrefs.GetInt("Charge_Tutorial_On", 1) > 0; }
        set { PlayerPrefs.SetInt("Charge_Tutorial_On", value ? 1 : 0); }
    }

    /// <summary>
    /// Same pattern, but the fallback is 0, so unlike the three flags above this one reads false on
    /// a fresh install.
    /// </summary>
    public static bool VillageTutorialEnabled {
        get { return PlayerPrefs.GetInt("Village_Tutorial_On", 0) > 0; }
        set { PlayerPrefs.SetInt("Village_Tutorial_On", value ? 1 : 0); }
    }

    /// <summary>
    /// Unlock flag read by the Mushroom booster's CanUse delegate and, together with DinoUnlocked,
    /// by the Score booster's. It reads false until set.
    /// </summary>
    public static bool MushroomUnlocked {
        get { return PlayerPrefs.GetInt("MushroomUnlocked", 0) > 0; }
        set { PlayerPrefs.SetInt("MushroomUnlocked", value ? 1 : 0); }
    }

    /// <summary>
    /// Unlock flag read by the Dino booster's CanUse delegate and by the Score booster's. It reads
    /// false until set.
    /// </summary>
    public static bool DinoUnlocked {
        get { return PlayerPrefs.GetInt("DinoUnlocked", 0) > 0; }
        set { PlayerPrefs.SetInt("DinoUnlocked", value ? 1 : 0); }
    }

	public static bool FacebookAccountAuth = false;


    #region Colors

    /// <summary>
    /// Display colour per GameColor, as Unity Color channels in the 0–1 range with full alpha. Blue
    /// is written with more decimal places than the others.
    /// </summary>
    public static Dictionary<GameColor, Color> DefaultColorsNew = new Dictionary<GameColor, Color> (){
		{ GameColor.Green  ,  new Color(0.66f, 0.820f, 0.058f, 1) },
		{ GameColor.Red    ,  new Color(1.00f, 0.235f, 0.235f, 1) },
		{ GameColor.Gray   ,  new Color(0.776f, 0.776f, 0.776f, 1) },
		{ GameColor.Brown  ,  new Color(0.815f, 0.674f, 0.627f, 1) },
		{ GameColor.Yellow ,  new Color(1.00f, 0.615f, 0.200f, 1) },
		{ GameColor.Blue   ,  new Color(0.2862745098f, 0.5568627451f, 0.7725490196f, 1f) },
		{ GameColor.Purple ,  new Color(0.909f, 0.000f, 0.909f, 1) },
		{ GameColor.Orange ,  new Color(1.00f, 0.360f, 0.149f, 1) }
	};

	/// <summary>
	/// Colour per tile type. Several channels are written as n/255f. A leading zero such as 032 is
	/// still decimal in C#, which has no octal literals, so 032/255f is 32/255 ≈ 0.125.
	/// </summary>
	public static Dictionary<TileType, Color> DefaultColorsByTile = new Dictionary<TileType, Color>(){
		{ TileType.Tar       	,  new Color(0.34f,0.762f, 0.078f, 1f) },//green
		{ TileType.Attack    	,  new Color(187/255f, 032/255f, 018/255f, 1) },//red
		{ TileType.Rock      	,  new Color(198/255f, 198/255f, 198/255f, 1) },//gray
		{ TileType.Shield    	,  new Color(1.000f, 0.737f, 0.000f, 1) },//yellow
		{ TileType.Spell     	,  new Color(0.34f, 0.762f, 0.778f, 1) },//blue
		{ TileType.Mushroom  	,  new Color(0.459f, 0.000f, 0.909f, 1) },//purple
		{ TileType.Dino 		,  new Color(1.000f, 0.36f, 0.149f, 1) }//Orange

	};


	/// <summary>
	/// The three-argument Color constructor sets alpha to 1, so this colour is fully opaque.
	/// </summary>
	public static Color ActiveBuyColor = new Color(4/255f,40/255f,60/255f);

	/// <summary>
	/// Positional colour list of eight entries. It has no keys, so meaning rests on index order,
	/// and inserting or reordering entries shifts every index after the change.
	/// </summary>
	public static Color[] DefaultColors = new Color[] {	new Color(1.2156f, 0.0000f, 0.0000f, 1 ),	
		new Color(0.845098f,   0f,  0f,  1),
		new Color(0.66f, 0.820f, 0.058f, 1),
		new Color(0.776f, 0.776f, 0.776f, 1 ),
		new Color(0.815f, 0.674f, 0.627f, 1 ),
		new Color(1.00f, 0.615f, 0.200f, 1 ),
		new Color(0.909f, 0.000f, 0.909f, 1 ),
		new Color(1.00f, 0.360f, 0.149f, 1 )
		};
	#endregion
	/// <summary>
	/// Notification definitions. The single entry pairs a three-day TimeSpan with its title and
	/// text.
	/// </summary>
	public static NotificationData[] Notifications = new NotificationData[] {
		new NotificationData() { Span = TimeSpan.FromDays( 3 ), Title = "Jungle Jack!", Text = "Thanks for checking out jungle jack!" }
	};

	public static float LevelOffset = 0f;
	/// <summary>
	/// Base value of DumpyHealth before any level bonus is added.
	/// </summary>
	private static int dumpyHealth = 250;
	/// <summary>
	/// Health added per player level in DumpyHealth. The booster branch scales only this part, not
	/// the base.
	/// </summary>
	private static int dumpyHealthPerLevel = 1;

	/// <summary>
	/// Computed on every read from the stored player level, so it follows "CurrentLevel" in
	/// PlayerPrefs at once. Reading it also refreshes lastKnownPlayerLevel through
	/// CurrentPlayerLevel. With no level stored, both branches return 250. The booster percentage
	/// comes from the Health entry in Boosters, whose Amount is 30.
	/// </summary>
	public static int DumpyHealth{
		get {
			if( BoosterManager.BoosterIsActive( BoosterType.Health ) ) {
				// The booster branch raises only the per-level part by Amount percent, and the cast
				// truncates. Example: at level 40 with Amount 30, 250 + 1 * 40 * 1.30 = 302; the
				// branch below gives 250 + 40 = 290.
				return (int)( dumpyHealth + dumpyHealthPerLevel * CurrentPlayerLevel * ( 1f + Boosters[BoosterType.Health].Amount / 100f ) );
			} else {
				return dumpyHealth + dumpyHealthPerLevel * CurrentPlayerLevel;
			}
		}
	}

   

    /// <summary>
    /// Amber amounts and limits for social actions: 12 for connecting, 3 per friend and 12 for a
    /// page like, with InvitedUsersLimit set to 7.
    /// </summary>
    public static int FacebookConnectRewardAmber = 12;
    public static int FacebookAmberRewardPerFriend = 3;
    public static int FacebookPageLikeAmberReward = 12;
    public static int InvitedUsersLimit = 7;
    public static float AmberForResourcesConversionRate = 30;

    public static int PayToContinuePrice = 5;
    public static int DoveFlightAmberCost = 3;


    public static bool CanWatchVideo = true;

    /// <summary>
    /// Pickup tuning. Healing is split into a base of 10 and 2 per rank, and the distance is given
    /// as a range from 100 to 120.
    /// </summary>
    public static int LevelPickupHealPerRank = 2;
    public static int LevelPickupHealBase = 10;
    public static float LevelPickupDistanceMin = 100;
    public static float LevelPickupDistanceMax = 120;
    /// <summary>
    /// Player level required per item id. Two id families live here. Skill ids such as
    /// "Attack-1-Skill-1" match SkillV2.Id, not the Skills dictionary keys, which use
    /// "Weapon-1-Skill-1" for attack skills. Weapon ids such as "Attack-Stone-Axe" match
    /// WeaponV2.Id and are read by LvlNeededToBuild. The extra "booster-unlock-lvl" entry gates the
    /// Booster building. Rank-0 weapons have no entry, so looking one up throws
    /// KeyNotFoundException.
    /// </summary>
    public static Dictionary<string, int> UnlockLevelsById = new Dictionary<string, int>()
    {
        {"Attack-1-Skill-1", 1},
        {"Attack-1-Skill-2", 4},
        {"Attack-1-Skill-3", 10},
        {"Attack-2-Skill-1", 18},
        {"Attack-2-Skill-2", 24},
        {"Attack-2-Skill-3", 30},
        {"Attack-3-Skill-1", 54},
        {"Attack-3-Skill-2", 79},
        {"Attack-3-Skill-3", 92},

        {"Spell-1-Skill-1", 1},
        {"Spell-1-Skill-2", 3},
        {"Spell-1-Skill-3", 6},
        {"Spell-2-Skill-1", 20},
        {"Spell-2-Skill-2", 26},
        {"Spell-2-Skill-3", 32},
        {"Spell-3-Skill-1", 46},
        {"Spell-3-Skill-2", 58},
        {"Spell-3-Skill-3", 72},

        {"Shield-1-Skill-1", 2},
        {"Shield-1-Skill-2", 5},
        {"Shield-1-Skill-3", 8},
        {"Shield-2-Skill-1", 19},
        {"Shield-2-Skill-2", 22},
        {"Shield-2-Skill-3", 29},
        {"Shield-3-Skill-1", 44},
        {"Shield-3-Skill-2", 50},
        {"Shield-3-Skill-3", 63},


        {"Attack-Wood-Club", 0},
        {"Attack-Stone-Axe", 9},
        {"Attack-Bone-Sword", 42},

        {"Spell-Nature-Spell", 0},
        {"Spell-Arcane-Spell", 12},
        {"Spell-Dark-Spell", 40},

        {"Dino-Raptor", 34},
        {"Dino-Spinosaurus", 75},
        {"Dino-Trex", 140},

        {"Shield-Wood-Shield", 0},
        {"Shield-Turtle-Shield", 15},
        {"Shield-Stone-Shield", 38},

        {"booster-unlock-lvl", 108}

    };

	/// <summary>
	/// Skill definitions keyed by slot. Attack skills use "Weapon-N-Skill-M" keys while their Id
	/// says "Attack-N-Skill-M"; spell and shield keys equal their Id. The Weapons initializer below
	/// indexes this dictionary by key, so a renamed key must be renamed there too. This field must
	/// also stay declared above Weapons: static initializers run in textual order, and a later
	/// position would leave it null while Weapons is built, failing type initialization.
	/// </summary>
	public static Dictionary<string, SkillV2> Skills = new Dictionary<string, SkillV2>() {
		{ "Weapon-1-Skill-1", new SkillV2() {
                Cost = new GameResources() { Rock = 80, Tar = 80 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Attack,
                Damage = 105,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0f,
                Duration = 0.25f,
                Chance = 15,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/Attack1Skill1",
                Description = "Attacks the enemy with sharp spikes",
                Name = "Blazing Spikes",
                Id = "Attack-1-Skill-1",
                SkillIconPath = "GUI/Icons/attack1_1"
            }
        },
		{ "Weapon-1-Skill-2", new SkillV2() {
                Cost = new GameResources() { Rock = 120, Tar = 90 },
                SkillPosition = SkillPosition.AtEnemyFeet,
                EffectingType = BoosterType.Attack,
                Damage = 71,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0f,
                Duration = 1.5f,
                Chance = 30,
                SkillType = SkillType.Stun,
                ParticleSystem = "Skills/Attack1Skill2",
                Description = "Stuns the enemy and deals damage",
                Name = "Stun",
                Id = "Attack-1-Skill-2",
                SkillIconPath = "GUI/Icons/attack1_2"
            }
        },
		{ "Weapon-1-Skill-3", new SkillV2() {
                Cost = new GameResources() { Rock = 310, Tar = 340 },
                SkillPosition = SkillPosition.OverHeroHead,
                EffectingType = BoosterType.Attack,
                Damage = 332,
                ExtraDamage = 20,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 30,
                Chance = 20,
                SkillType = SkillType.Buff,
                ParticleSystem = "Skills/Attack1Skill3",
                Description = "Increases the battle powers",
                Name = "Bear Rage",
                Id = "Attack-1-Skill-3",
                SkillIconPath = "GUI/Icons/attack1_3"
            }
        },
        { "Weapon-2-Skill-1", new SkillV2() {
                Cost = new GameResources() { Rock = 160, Tar = 140 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Attack,
                Damage = 131,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 20,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/Attack2Skill1",
                Description = "Bait with the fury of a wolf",
                Name = "Fury Haul",
                Id = "Attack-2-Skill-1",
                SkillIconPath = "GUI/Icons/attack2_1"
            }
        },
		{ "Weapon-2-Skill-2", new SkillV2() {
                Cost = new GameResources() { Rock = 280, Tar = 260 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Attack,
                Damage = 459,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 10,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/Attack2Skill2",
                Description = "Mesozoic stones rushes the enemy",
                Name = "Mesozoic Rush",
                Id = "Attack-2-Skill-2",
                SkillIconPath = "GUI/Icons/attack2_2"
            }
        },
		{ "Weapon-2-Skill-3", new SkillV2() {
                Cost = new GameResources() { Rock = 580, Tar = 620 },
                SkillPosition = SkillPosition.OverHeroHead,
                EffectingType = BoosterType.Attack,
                Damage = 600,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 6,
                SkillType = SkillType.Buff,
                ParticleSystem = "Skills/Attack2Skill3",
                Description = "Improves the attack strength",
                Name = "Bull Endurance",
                Id = "Attack-2-Skill-3",
                SkillIconPath = "GUI/Icons/attack2_3"
            }
        },
		{ "Weapon-3-Skill-1", new SkillV2() {
                Cost = new GameResources() { Rock = 970, Tar = 900 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Attack,
                Damage = 974,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 12,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/Attack3Skill1",
                Description = "Hits the enemy with full force",
                Name = "Heavy Blow",
                Id = "Attack-3-Skill-1",
                SkillIconPath = "GUI/Icons/attack3_1"
            }
        },
		{ "Weapon-3-Skill-2", new SkillV2() {
                Cost = new GameResources() { Rock = 1380, Tar = 1500 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Attack,
                Damage = 1495,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 12,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/Attack3Skill2",
                Description = "Instantly smashes the target",
                Name = "Rhino Smash",
                Id = "Attack-3-Skill-2",
                SkillIconPath = "GUI/Icons/attack3_2"
            }
        },
		{ "Weapon-3-Skill-3", new SkillV2() {
                Cost = new GameResources() { Rock = 3660, Tar = 3610 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Attack,
                Damage = 7_574,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 6,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/Attack3Skill3",
                Description = "Uses the primitive animal instincts",
                Name = "Animal Instinct",
                Id = "Attack-3-Skill-3",
                SkillIconPath = "GUI/Icons/attack3_3"
            }
        },
		{ "Spell-1-Skill-1", new SkillV2() {
                Cost = new GameResources() { Rock = 70, Tar = 40 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Spell,
                Damage = 56,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 20,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/Spell1Skill1",
                Description = "Strikes the target with green burst",
                Name = "Green Burst",
                Id = "Spell-1-Skill-1",
                SkillIconPath = "GUI/Icons/spell_1_1"
            }
        },
		{ "Spell-1-Skill-2", new SkillV2() {
                Cost = new GameResources() { Rock = 60, Tar = 90 },
                SkillPosition = SkillPosition.AtEnemyFeet,
                EffectingType = BoosterType.Spell,
                Damage = 97,
                ExtraDamage = 0,
                NumberOfTicks = 3,
                TickTime = 1.3f,
                Duration = 3,
                Chance = 15,
                SkillType = SkillType.DamageOverTime,
                ParticleSystem = "Skills/Spell1Skill2",
                Description = "Multiple imps surrounds the enemy",
                Name = "Forest Imps",
                Id = "Spell-1-Skill-2",
                SkillIconPath = "GUI/Icons/spell_1_2"
            }
        },
		{ "Spell-1-Skill-3", new SkillV2() {
                Cost = new GameResources() { Rock = 210, Tar = 200 },
                SkillPosition = SkillPosition.AtEnemyFeet,
                EffectingType = BoosterType.Spell,
                Damage = 167,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 25,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/Spell1Skill3",
                Description = "Traps the enemy for few seconds",
                Name = "Liana Roots",
                Id = "Spell-1-Skill-3",
                SkillIconPath = "GUI/Icons/spell_1_3"
            }
        },
        { "Spell-2-Skill-1", new SkillV2() {
                Cost = new GameResources() { Rock = 90, Tar = 80 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Spell,
                Damage = 78,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 18,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/Spell2Skill1",
                Description = "A bolt smites the target from above",
                Name = "Thunderbolt",
                Id = "Spell-2-Skill-1",
                SkillIconPath = "GUI/Icons/spell_2_1"
            }
        },
		{ "Spell-2-Skill-2", new SkillV2() {
                Cost = new GameResources() { Rock = 120, Tar = 150 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Spell,
                Damage = 334,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 7,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/Spell2Skill2",
                Description = "Twists the mystical fusion energies",
                Name = "Mystical Vortex",
                Id = "Spell-2-Skill-2",
                SkillIconPath = "GUI/Icons/spell_2_2"
            }
        },
		{ "Spell-2-Skill-3", new SkillV2() {
                Cost = new GameResources() { Rock = 370, Tar = 350 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Spell,
                Damage = 206,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 30,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/Spell2Skill3",
                Description = "Etherialy discharges into the target",
                Name = "Ethereal Discharge",
                Id = "Spell-2-Skill-3",
                SkillIconPath = "GUI/Icons/spell_2_3"
            }
        },
		{ "Spell-3-Skill-1", new SkillV2() {
                Cost = new GameResources() { Rock = 530, Tar = 620 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Spell,
                Damage = 357,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 20,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/Spell3Skill1",
                Description = "Dealing massive damage",
                Name = "Shadow Fire",
                Id = "Spell-3-Skill-1",
                SkillIconPath = "GUI/Icons/spell_3_1"
            }
        },
		{ "Spell-3-Skill-2", new SkillV2() {
                Cost = new GameResources() { Rock = 960, Tar = 870 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Spell,
                Damage = 2_282,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 5,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/Spell3Skill2",
                Description = "Curses the enemy with dark spell",
                Name = "Voodoo Curse",
                Id = "Spell-3-Skill-2",
                SkillIconPath = "GUI/Icons/spell_3_2"
            }
        },
		{ "Spell-3-Skill-3", new SkillV2() {
                Cost = new GameResources() { Rock = 2310, Tar = 2200 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Spell,
                Damage = 1565,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 18,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/Spell3Skill3",
                Description = "Invokes the dark and brings chaos",
                Name = "Midnight chaos",
                Id = "Spell-3-Skill-3",
                SkillIconPath = "GUI/Icons/spell_3_3"
            }
        },
		{ "Shield-1-Skill-1", new SkillV2() {
                Cost = new GameResources() { Rock = 40, Tar = 70 },
                SkillPosition = SkillPosition.AtHeroFeet,
                EffectingType = BoosterType.Shield,
                Damage = 67,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 5,
                SkillType = SkillType.Heal,
                ParticleSystem = "Skills/Shield1Skill1",
                Description = "Enhance the shield with nature force",
                Name = "Jungle Heal",
                Id = "Shield-1-Skill-1",
                SkillIconPath = "GUI/Icons/shield_1_1"
            }
        },
		{ "Shield-1-Skill-2", new SkillV2() {
                Cost = new GameResources() { Rock = 130, Tar = 90 },
                SkillPosition = SkillPosition.OnHeroCenter,
                EffectingType = BoosterType.Shield,
                Damage = 44,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 15,
                SkillType = SkillType.Durability,
                ParticleSystem = "Skills/Shield1Skill2",
                Description = "Absorbs a lot of damage",
                Name = "Stardust Resistance",
                Id = "Shield-1-Skill-2",
                SkillIconPath = "GUI/Icons/shield_1_2"
            }
        },
		{ "Shield-1-Skill-3", new SkillV2() {
                Cost = new GameResources() { Rock = 220, Tar = 240 },
                SkillPosition = SkillPosition.AtHeroFeet,
                EffectingType = BoosterType.Shield,
                Damage = 139,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 10,
                SkillType = SkillType.Durability,
                ParticleSystem = "Skills/Shield1Skill3",
                Description = "Boosts your wooden shield",
                Name = "Boost Protection",
                Id = "Shield-1-Skill-3",
                SkillIconPath = "GUI/Icons/shield_1_3"
            }
        },
		{ "Shield-2-Skill-1", new SkillV2() {
                Cost = new GameResources() { Rock = 110, Tar = 140 },
                SkillPosition = SkillPosition.AtHeroFeet,
                EffectingType = BoosterType.Shield,
                Damage = 16,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 40,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/testsystem",
                Description = "Casts protective magic aura",
                Name = "Ground Aura",
                Id = "Shield-2-Skill-1",
                SkillIconPath = "GUI/Icons/shield_2_1"
            }
        },
		{ "Shield-2-Skill-2", new SkillV2() {
                Cost = new GameResources() { Rock = 220, Tar = 230 },
                SkillPosition = SkillPosition.OnHeroCenter,
                EffectingType = BoosterType.Shield,
                Damage = 114,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 10,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/testsystem",
                Description = "Uses the hidden powers of turtle shell",
                Name = "Energy Pulse",
                Id = "Shield-2-Skill-2",
                SkillIconPath = "GUI/Icons/shield_2_2"
            }
        },
		{ "Shield-2-Skill-3", new SkillV2() {
                Cost = new GameResources() { Rock = 500, Tar = 450 },
                SkillPosition = SkillPosition.OnHeroCenter,
                EffectingType = BoosterType.Shield,
                Damage = 296,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 8,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/testsystem",
                Description = "Reflects the damage back to enemy",
                Name = "Reflect Damage",
                Id = "Shield-2-Skill-3",
                SkillIconPath = "GUI/Icons/shield_2_3"
            }
        },
		{ "Shield-3-Skill-1", new SkillV2() {
                Cost = new GameResources() { Rock = 860, Tar = 790 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Shield,
                Damage = 378,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 8,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/testsystem",
                Description = "The rock wall stops enemy attacks",
                Name = "Rock Barrier",
                Id = "Shield-3-Skill-1",
                SkillIconPath = "GUI/Icons/shield_3_1"
            }
        },
		{ "Shield-3-Skill-2", new SkillV2() {
                Cost = new GameResources() { Rock = 1430, Tar = 1300 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Shield,
                Damage = 200,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 25,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/testsystem",
                Description = "Onyx durability strengthens the shield",
                Name = "Onyx Strength",
                Id = "Shield-3-Skill-2",
                SkillIconPath = "GUI/Icons/shield_3_2"
            }
        },
		{ "Shield-3-Skill-3", new SkillV2() {
                Cost = new GameResources() { Rock = 2_960, Tar = 3_160 },
                SkillPosition = SkillPosition.OnEnemyCenter,
                EffectingType = BoosterType.Shield,
                Damage = 562,
                ExtraDamage = 0,
                NumberOfTicks = 1,
                TickTime = 0.5f,
                Duration = 3,
                Chance = 20,
                SkillType = SkillType.Attack,
                ParticleSystem = "Skills/testsystem",
                Description = "Makes you almost invulnerable",
                Name = "Indestructible",
                Id = "Shield-3-Skill-3",
                SkillIconPath = "GUI/Icons/shield_3_3"
            }
        }
	};



	/// <summary>
	/// Weapon tiers keyed as "&lt;Type&gt;-Weapon-&lt;rank&gt;", with rank 0 to 3. SetWeaponRank
	/// and SetWeaponVariables store these keys and the CurrentWeapon getters read them back, so the
	/// key format must stay in step with both. Id is a separate name used for unlock flags and
	/// UnlockLevelsById. Rank-0 entries set only icon, type, Id, position, name and base damage.
	/// Ranks 1–3 carry 13 ResourceCost entries (one large cost, then small rising steps) plus the
	/// UpgradeDamage used by CurrentPlayerDamage. Dino tiers have empty skill arrays; the other
	/// tiers each take three entries from Skills.
	/// </summary>
	public static Dictionary<string, WeaponV2> Weapons = new Dictionary<string, WeaponV2>() {
		{ "Attack-Weapon-0", new WeaponV2() {
				WeaponIconPath = "GUI/Icons/placeholder-icon",
				EffectingType  = BoosterType.Attack,
				Id = "Attack-Jungle-Stick",
				PositionInHierarchy = 0,
				Name = "Jungle Stick",
				BaseDamage = 28
			}
		},
		{ "Attack-Weapon-1", new WeaponV2() {
				WeaponIconPath = "GUI/Icons/attack_1",
				EffectingType  = BoosterType.Attack,
				Id = "Attack-Wood-Club",
				PositionInHierarchy = 1,
				Name = "Wooden Club",
				BaseDamage = 32,
				ResourceCost = new GameResources[] {
					new GameResources() { Rock = 140, Tar = 160 },
					new GameResources() { Rock = 1, Tar = 1 },
					new GameResources() { Rock = 2, Tar = 2 },
					new GameResources() { Rock = 3, Tar = 3 },
					new GameResources() { Rock = 4, Tar = 4 },
					new GameResources() { Rock = 5, Tar = 5 },
					new GameResources() { Rock = 6, Tar = 6 },
					new GameResources() { Rock = 7, Tar = 7 },
					new GameResources() { Rock = 8, Tar = 8 },
					new GameResources() { Rock = 9, Tar = 9 },
					new GameResources() { Rock = 10, Tar = 10 },
					new GameResources() { Rock = 11, Tar = 11 },
					new GameResources() { Rock = 12, Tar = 12 }
				},
				UpgradeDamage = 1,
				Skills = new SkillV2[] { Skills["Weapon-1-Skill-1"], Skills["Weapon-1-Skill-2"], Skills["Weapon-1-Skill-3"] }
			}
		},
		{ "Attack-Weapon-2", new WeaponV2() {
				WeaponIconPath = "GUI/Icons/attack_2",
				EffectingType  = BoosterType.Attack,
				Id = "Attack-Stone-Axe",
				PositionInHierarchy = 2,
				Name = "Stone Axe",
				BaseDamage = 86,
				ResourceCost = new GameResources[] {
					new GameResources() { Rock = 290, Tar = 310 },
					new GameResources() { Rock = 8, Tar = 8 },
					new GameResources() { Rock = 10, Tar = 10 },
					new GameResources() { Rock = 12, Tar = 12 },
					new GameResources() { Rock = 13, Tar = 13 },
					new GameResources() { Rock = 15, Tar = 15 },
					new GameResources() { Rock = 18, Tar = 18 },
					new GameResources() { Rock = 20, Tar = 20 },
					new GameResources() { Rock = 22, Tar = 22 },
					new GameResources() { Rock = 24, Tar = 24 },
					new GameResources() { Rock = 25, Tar = 25 },
					new GameResources() { Rock = 27, Tar = 27 },
					new GameResources() { Rock = 30, Tar = 30 }
				},
				UpgradeDamage = 3,
				Skills = new SkillV2[] { Skills["Weapon-2-Skill-1"], Skills["Weapon-2-Skill-2"], Skills["Weapon-2-Skill-3"] }
			}
		},
		{ "Attack-Weapon-3", new WeaponV2() {
				WeaponIconPath = "GUI/Icons/attack_3",
				EffectingType  = BoosterType.Attack,
				Id = "Attack-Bone-Sword",
				PositionInHierarchy = 3,
				Name = "Bone Sword",
				BaseDamage = 376,
				ResourceCost = new GameResources[] {
					new GameResources() { Rock = 1690, Tar = 1840 },
					new GameResources() { Rock = 42, Tar = 42 },
					new GameResources() { Rock = 54, Tar = 54 },
					new GameResources() { Rock = 65, Tar = 65 },
					new GameResources() { Rock = 76, Tar = 76 },
					new GameResources() { Rock = 88, Tar = 88 },
					new GameResources() { Rock = 99, Tar = 99 },
					new GameResources() { Rock = 110, Tar = 110 },
					new GameResources() { Rock = 121, Tar = 121 },
					new GameResources() { Rock = 133, Tar = 133 },
					new GameResources() { Rock = 144, Tar = 144 },
					new GameResources() { Rock = 155, Tar = 155 },
					new GameResources() { Rock = 167, Tar = 167 }
				},
				UpgradeDamage = 19,
				Skills = new SkillV2[] { Skills["Weapon-3-Skill-1"], Skills["Weapon-3-Skill-2"], Skills["Weapon-3-Skill-3"] }
			}
		},

        {
            "Spell-Weapon-0", new WeaponV2() {
                WeaponIconPath = "GUI/Icons/placeholder-icon",
                EffectingType  = BoosterType.Spell,
                Id = "Spell-Wind-Spell",
                PositionInHierarchy = 0,
                Name = "Wind Spell",
                BaseDamage = 18
            }
        },
		{ "Spell-Weapon-1", new WeaponV2() {
				WeaponIconPath = "GUI/Icons/spell_1",
				EffectingType  = BoosterType.Spell,
				Id = "Spell-Nature-Spell",
				PositionInHierarchy = 1,
				Name = "Nature Spell",
				BaseDamage = 32,
				ResourceCost = new GameResources[] {
					new GameResources() { Rock = 90, Tar = 110 },
					new GameResources() { Rock = 1, Tar = 1 },
					new GameResources() { Rock = 2, Tar = 2 },
					new GameResources() { Rock = 3, Tar = 3 },
					new GameResources() { Rock = 4, Tar = 4 },
					new GameResources() { Rock = 5, Tar = 5 },
					new GameResources() { Rock = 6, Tar = 6 },
					new GameResources() { Rock = 7, Tar = 7 },
					new GameResources() { Rock = 8, Tar = 8 },
					new GameResources() { Rock = 9, Tar = 9 },
					new GameResources() { Rock = 10, Tar = 10 },
					new GameResources() { Rock = 11, Tar = 11 },
					new GameResources() { Rock = 12, Tar = 12 }
				},
				UpgradeDamage = 1,
				Skills = new SkillV2[] { Skills["Spell-1-Skill-1"], Skills["Spell-1-Skill-2"], Skills["Spell-1-Skill-3"] }
			}
		},
		{ "Spell-Weapon-2", new WeaponV2() {
				WeaponIconPath = "GUI/Icons/spell_2",
				EffectingType  = BoosterType.Spell,
				Id = "Spell-Arcane-Spell",
				PositionInHierarchy = 2,
				Name = "Arcane Spell",
				BaseDamage = 49,
				ResourceCost = new GameResources[] {
					new GameResources() { Rock = 200, Tar = 150 },
					new GameResources() { Rock = 8, Tar = 8 },
					new GameResources() { Rock = 10, Tar = 10 },
					new GameResources() { Rock = 12, Tar = 12 },
					new GameResources() { Rock = 14, Tar = 14 },
					new GameResources() { Rock = 17, Tar = 17 },
					new GameResources() { Rock = 19, Tar = 19 },
					new GameResources() { Rock = 21, Tar = 21 },
					new GameResources() { Rock = 23, Tar = 23 },
					new GameResources() { Rock = 25, Tar = 25 },
					new GameResources() { Rock = 27, Tar = 27 },
					new GameResources() { Rock = 30, Tar = 30 },
					new GameResources() { Rock = 32, Tar = 32 }
				},
				UpgradeDamage = 2,
				Skills = new SkillV2[] { Skills["Spell-2-Skill-1"], Skills["Spell-2-Skill-2"], Skills["Spell-2-Skill-3"] }
			}
		},
		{ "Spell-Weapon-3", new WeaponV2() {
				WeaponIconPath = "GUI/Icons/spell_3",
				EffectingType  = BoosterType.Spell,
				Id = "Spell-Dark-Spell",
				PositionInHierarchy = 3,
				Name = "Dark Spell",
				BaseDamage = 233,
				ResourceCost = new GameResources[] {
					new GameResources() { Rock = 1080, Tar = 1140 },
					new GameResources() { Rock = 26, Tar = 26 },
					new GameResources() { Rock = 34, Tar = 34 },
					new GameResources() { Rock = 41, Tar = 41 },
					new GameResources() { Rock = 48, Tar = 48 },
					new GameResources() { Rock = 55, Tar = 55 },
					new GameResources() { Rock = 63, Tar = 63 },
					new GameResources() { Rock = 69, Tar = 69 },
					new GameResources() { Rock = 77, Tar = 77 },
					new GameResources() { Rock = 84, Tar = 84 },
					new GameResources() { Rock = 91, Tar = 91 },
					new GameResources() { Rock = 98, Tar = 98 },
					new GameResources() { Rock = 106, Tar = 106 }
				},
				UpgradeDamage = 12,
				Skills = new SkillV2[] { Skills["Spell-3-Skill-1"], Skills["Spell-3-Skill-2"], Skills["Spell-3-Skill-3"] }
			}
		},
        {
            "Dino-Weapon-0", new WeaponV2() {
                WeaponIconPath = "GUI/Icons/placeholder-icon",
                EffectingType  = BoosterType.Dino,
                Id = "Dino-Roachsaur",
                PositionInHierarchy = 0,
                Name = "Roachsaur",
                BaseDamage = 47
            }
        },
		{ "Dino-Weapon-1", new WeaponV2() {
				WeaponIconPath = "GUI/Icons/dino_1",
				EffectingType  = BoosterType.Dino,
				Id = "Dino-Raptor",
				PositionInHierarchy = 1,
				Name = "Raptor",
				BaseDamage = 82,
				ResourceCost = new GameResources[] {
					new GameResources() { Rock = 220, Tar = 280 },
					new GameResources() { Rock = 5, Tar = 5 },
					new GameResources() { Rock = 7, Tar = 7 },
					new GameResources() { Rock = 8, Tar = 8 },
					new GameResources() { Rock = 10, Tar = 10 },
					new GameResources() { Rock = 11, Tar = 11 },
					new GameResources() { Rock = 12, Tar = 12 },
					new GameResources() { Rock = 14, Tar = 14 },
					new GameResources() { Rock = 15, Tar = 15 },
					new GameResources() { Rock = 17, Tar = 17 },
					new GameResources() { Rock = 19, Tar = 19 },
					new GameResources() { Rock = 20, Tar = 20 },
					new GameResources() { Rock = 21, Tar = 21 }
				},
				UpgradeDamage = 2,
				Skills = new SkillV2[0] { }
			}
		},
		{ "Dino-Weapon-2", new WeaponV2() {
				WeaponIconPath = "GUI/Icons/dino_2",
				EffectingType  = BoosterType.Dino,
				Id = "Dino-Spinosaurus",
				PositionInHierarchy = 2,
				Name = "Spinosaurus",
				BaseDamage = 210,
				ResourceCost = new GameResources[] {
					new GameResources() { Rock = 690, Tar = 750 },
					new GameResources() { Rock = 18, Tar = 18 },
					new GameResources() { Rock = 22, Tar = 22 },
					new GameResources() { Rock = 27, Tar = 27 },
					new GameResources() { Rock = 32, Tar = 32 },
					new GameResources() { Rock = 36, Tar = 36 },
					new GameResources() { Rock = 42, Tar = 42 },
					new GameResources() { Rock = 46, Tar = 46 },
					new GameResources() { Rock = 52, Tar = 52 },
					new GameResources() { Rock = 56, Tar = 56 },
					new GameResources() { Rock = 61, Tar = 61 },
					new GameResources() { Rock = 66, Tar = 66 },
					new GameResources() { Rock = 70, Tar = 70 }
				},
				UpgradeDamage = 8,
				Skills = new SkillV2[0] { }
			}
		},
		{ "Dino-Weapon-3", new WeaponV2() {
				WeaponIconPath = "GUI/Icons/dino_3",
				EffectingType  = BoosterType.Dino,
				Id = "Dino-Trex",
				PositionInHierarchy = 3,
				Name = "T-Rex",
				BaseDamage = 1454,
				ResourceCost = new GameResources[] {
					new GameResources() { Rock = 7250, Tar = 6880 },
					new GameResources() { Rock = 131, Tar = 131 },
					new GameResources() { Rock = 166, Tar = 166 },
					new GameResources() { Rock = 201, Tar = 201 },
					new GameResources() { Rock = 238, Tar = 238 },
					new GameResources() { Rock = 273, Tar = 273 },
					new GameResources() { Rock = 308, Tar = 308 },
					new GameResources() { Rock = 343, Tar = 343 },
					new GameResources() { Rock = 378, Tar = 378 },
					new GameResources() { Rock = 414, Tar = 414 },
					new GameResources() { Rock = 450, Tar = 450 },
					new GameResources() { Rock = 485, Tar = 485 },
					new GameResources() { Rock = 520, Tar = 520 }
				},
				UpgradeDamage = 74,
				Skills = new SkillV2[0] { }
			}
		},
        {
            "Shield-Weapon-0", new WeaponV2() {
                WeaponIconPath = "GUI/Icons/placeholder-icon",
                EffectingType  = BoosterType.Shield,
                Id = "Shield-Leaf-Shield",
                PositionInHierarchy = 0,
                Name = "Leaf Shield",
                BaseDamage = 6
            }
        },
		{ "Shield-Weapon-1", new WeaponV2() {
				WeaponIconPath = "GUI/Icons/shield_1",
				EffectingType  = BoosterType.Shield,
				Id = "Shield-Wood-Shield",
				PositionInHierarchy = 1,
				Name = "Wood Shield",
				BaseDamage = 11,
				ResourceCost = new GameResources[] {
					new GameResources() { Rock = 100, Tar = 110 },
					new GameResources() { Rock = 1, Tar = 1 },
					new GameResources() { Rock = 2, Tar = 2 },
					new GameResources() { Rock = 3, Tar = 3 },
					new GameResources() { Rock = 4, Tar = 4 },
					new GameResources() { Rock = 5, Tar = 5 },
					new GameResources() { Rock = 6, Tar = 6 },
					new GameResources() { Rock = 7, Tar = 7 },
					new GameResources() { Rock = 8, Tar = 8 },
					new GameResources() { Rock = 9, Tar = 9 },
					new GameResources() { Rock = 10, Tar = 10 },
					new GameResources() { Rock = 11, Tar = 11 },
					new GameResources() { Rock = 12, Tar = 12 }
				},
				UpgradeDamage = 1,
				Skills = new SkillV2[] { Skills["Shield-1-Skill-1"], Skills["Shield-1-Skill-2"], Skills["Shield-1-Skill-3"] }
			}
		},
		{ "Shield-Weapon-2", new WeaponV2() {
				WeaponIconPath = "GUI/Icons/shield_2",
				EffectingType  = BoosterType.Shield,
				Id = "Shield-Turtle-Shield",
				PositionInHierarchy = 2,
				Name = "Turtle Shield",
				BaseDamage = 21,
				ResourceCost = new GameResources[] {
					new GameResources() { Rock = 230, Tar = 280 },
					new GameResources() { Rock = 7, Tar = 7 },
					new GameResources() { Rock = 9, Tar = 9 },
					new GameResources() { Rock = 10, Tar = 10 },
					new GameResources() { Rock = 12, Tar = 12 },
					new GameResources() { Rock = 14, Tar = 14 },
					new GameResources() { Rock = 15, Tar = 15 },
					new GameResources() { Rock = 18, Tar = 18 },
					new GameResources() { Rock = 19, Tar = 19 },
					new GameResources() { Rock = 21, Tar = 21 },
					new GameResources() { Rock = 23, Tar = 23 },
					new GameResources() { Rock = 24, Tar = 24 },
					new GameResources() { Rock = 26, Tar = 26 }
				},
				UpgradeDamage = 3,
				Skills = new SkillV2[] { Skills["Shield-2-Skill-1"], Skills["Shield-2-Skill-2"], Skills["Shield-2-Skill-3"] }
			}
		},
		{ "Shield-Weapon-3", new WeaponV2() {
				WeaponIconPath = "GUI/Icons/shield_3",
				EffectingType  = BoosterType.Shield,
				Id = "Shield-Stone-Shield",
				PositionInHierarchy = 3,
				Name = "Stone Shield",
				BaseDamage = 96,
				ResourceCost = new GameResources[] {
					new GameResources() { Rock = 1520, Tar = 1600 },
					new GameResources() { Rock = 37, Tar = 37 },
					new GameResources() { Rock = 47, Tar = 47 },
					new GameResources() { Rock = 58, Tar = 58 },
					new GameResources() { Rock = 68, Tar = 68 },
					new GameResources() { Rock = 78, Tar = 78 },
					new GameResources() { Rock = 88, Tar = 88 },
					new GameResources() { Rock = 99, Tar = 99 },
					new GameResources() { Rock = 109, Tar = 109 },
					new GameResources() { Rock = 119, Tar = 119 },
					new GameResources() { Rock = 129, Tar = 129 },
					new GameResources() { Rock = 140, Tar = 140 },
					new GameResources() { Rock = 150, Tar = 150 }
				},
				UpgradeDamage = 17,
				Skills = new SkillV2[] { Skills["Shield-3-Skill-1"], Skills["Shield-3-Skill-2"], Skills["Shield-3-Skill-3"] }
			}
		}

	};

	/// <summary>
	/// Village buildings keyed by the BuildingId member names, so BuildingId.X.ToString() finds
	/// them. Each weapon building lists its rank 1–3 weapons in rank order, taken from Weapons,
	/// which is why this field sits below Weapons; LvlNeededToBuild indexes that array with
	/// level-1. Home, Attack, Spell, Dino and Shield have four level textures and four costs.
	/// Booster has two textures, one cost and a null Weapons array, and Home sets no Weapons at
	/// all.
	/// </summary>
	public static Dictionary<string, VillageBuildingV2> VillageBuildings = new Dictionary<string, VillageBuildingV2> {
		{"Home", new VillageBuildingV2() {
				BuildingNumber   = BuildingId.Home,
				Id               = "Home",
				BackpanelTexture = "GUI/Buildings/attack-backplate",
				BuildingLevels   = new string[] {
					"GUI/Buildings/home-lv-0",
					"GUI/Buildings/home-lv-1",
					"GUI/Buildings/home-lv-2",
					"GUI/Buildings/home-lv-3"
				},
				ResourceCost = new GameResources[] {
					new GameResources() { Tar = 120, Rock = 90 },
					new GameResources() { Tar = 2_500, Rock = 2_500 },
					new GameResources() { Tar = 7_250, Rock = 7_250 },
					new GameResources() { Tar = 12_500, Rock = 12_500 }
				},
				Name = "Home Tent"
			}
		},
		{"Attack", new VillageBuildingV2() {
				BuildingNumber   = BuildingId.Attack,
				Id               = "Attack",
				BackpanelTexture = "GUI/Buildings/attack-backplate",
				BuildingLevels   = new string[] {
					"GUI/Buildings/attack-lv-0",
					"GUI/Buildings/attack-lv-1",
					"GUI/Buildings/attack-lv-2",
					"GUI/Buildings/attack-lv-3"
				},
				ResourceCost = new GameResources[] {
					new GameResources() { Tar = 90, Rock = 110 },
					new GameResources() { Tar = 210, Rock = 230 },
					new GameResources() { Tar = 1_180, Rock = 1_320 },
					new GameResources() { Tar = 123, Rock = 123 }
				},
				Name = "Attack Workshop",
				Weapons = new WeaponV2[] {
					Weapons["Attack-Weapon-1"] ,
					Weapons["Attack-Weapon-2"] ,
					Weapons["Attack-Weapon-3"]
				}


			}
		},
		{"Spell", new VillageBuildingV2() {
				BuildingNumber   = BuildingId.Spell,
				Id               = "Spell",
				BackpanelTexture = "GUI/Buildings/spell-backplate",
				BuildingLevels   = new string[] {
					"GUI/Buildings/spell-lv-0",
					"GUI/Buildings/spell-lv-1",
					"GUI/Buildings/spell-lv-2",
					"GUI/Buildings/spell-lv-3"
				},
				ResourceCost = new GameResources[] {
					new GameResources() { Tar = 60, Rock = 80 },
					new GameResources() { Tar = 130, Rock = 90 },
					new GameResources() { Tar = 740, Rock = 800 },
					new GameResources() { Tar = 123, Rock = 123 }
				},
				Name = "Spell Lair",
				Weapons = new WeaponV2[] {
					Weapons["Spell-Weapon-1"] ,
					Weapons["Spell-Weapon-2"] ,
					Weapons["Spell-Weapon-3"]
				}
			}
		},
		{"Dino", new VillageBuildingV2() {
				BuildingNumber   = BuildingId.Dino,
				Id               = "Dino",
				BackpanelTexture = "GUI/Buildings/dino-backplate",
				BuildingLevels   = new string[] {
					"GUI/Buildings/dino-lv-0",
					"GUI/Buildings/dino-lv-1",
					"GUI/Buildings/dino-lv-2",
					"GUI/Buildings/dino-lv-3"
				},
				ResourceCost = new GameResources[] {
					new GameResources() { Tar = 130, Rock = 190 },
					new GameResources() { Tar = 480, Rock = 540 },
					new GameResources() { Tar = 4_770, Rock = 4_400 },
					new GameResources() { Tar = 123, Rock = 123 }
				},
				Name = "Dino Hall",
				Weapons = new WeaponV2[] {
					Weapons["Dino-Weapon-1"] ,
					Weapons["Dino-Weapon-2"] ,
					Weapons["Dino-Weapon-3"]
				}
			}
		},
		{"Shield", new VillageBuildingV2() {
				BuildingNumber   = BuildingId.Shield,
				Id               = "Shield",
				BackpanelTexture = "GUI/Buildings/shield-backplate",
				BuildingLevels   = new string[] {
					"GUI/Buildings/shield-lv-0",
					"GUI/Buildings/shield-lv-1",
					"GUI/Buildings/shield-lv-2",
					"GUI/Buildings/shield-lv-3"
				},
				ResourceCost = new GameResources[] {
					new GameResources() { Tar = 80, Rock = 90 },
					new GameResources() { Tar = 150, Rock = 190 },
					new GameResources() { Tar = 1_020, Rock = 1_100 },
					new GameResources() { Tar = 123, Rock = 123 },
				},
				Name = "Shield Blacksmith",
				Weapons = new WeaponV2[] {
					Weapons["Shield-Weapon-1"] ,
					Weapons["Shield-Weapon-2"] ,
					Weapons["Shield-Weapon-3"]
				}
			}
		},
		{"Booster", new VillageBuildingV2() {
				BuildingNumber   = BuildingId.Booster,
				Id               = "Booster",
				BackpanelTexture = "GUI/Buildings/attack-backplate",
				BuildingLevels   = new string[] {
					"GUI/Buildings/booster-lv-0",
					"GUI/Buildings/booster-lv-1",
				},
				ResourceCost = new GameResources[] {
					new GameResources() { Tar = 170, Rock = 140 },
				},
				Name = "Extra Boosters",
				Weapons = null
			}
		}
	};

	/// <summary>
	/// Returns the player level needed before the given building level can be built. Home needs 0
	/// at any level. Booster needs the "booster-unlock-lvl" value of 108 at any level. Every other
	/// building maps its level through its Weapons array to a weapon Id and looks that Id up in
	/// UnlockLevelsById.
	/// </summary>
	public static int LvlNeededToBuild( StaticData.BuildingId building, int level ) {
		// Home and Booster are settled here without touching Weapons, since Booster's Weapons is
		// null and Home sets none.
		if( building == BuildingId.Home || building == BuildingId.Booster ) {
			return building == BuildingId.Booster ? UnlockLevelsById["booster-unlock-lvl"] : 0;
		} else {
            
            // level is 1-based. Spell level 2 reads Weapons[1], the Arcane Spell with Id
            // "Spell-Arcane-Spell", which gives 12; Dino level 1 gives "Dino-Raptor" and 34. A
            // level of 0 or above 3 throws IndexOutOfRangeException.
            return UnlockLevelsById[VillageBuildings[building.ToString()].Weapons[level-1].Id];
		}
	}

	#region Monsters

	/// <summary>
	/// Enemy table indexed by position, with each Id equal to its index from 0 to 24. The declared
	/// size of 25 must match the initializer count or the code won't compile. ChanceByLevel turns a
	/// level x into a float weight through a fitted polynomial: Jungle Bandit at x = 1 gives about
	/// 15.640 − 1.715 + 0.064 − 0.001 ≈ 13.99. Several polynomials go negative at some levels
	/// (Proto Hulk gives −4.93 at x = 0), and six entries return 0 for every level. Names repeat
	/// ("The Shaman" is both Id 19 and Id 24), so identify entries by Id.
	/// </summary>
	public static Monster[] Monsters = new Monster[25] {
		new Monster() {
			// Entry 0 has a chance of 0 at every level, a single hit point, and a reward of points
			// only.
			Name = "Door",
			Type = EnemyType.Door,
			ChanceByLevel = x => 0f,
			Id = 0,
			Weapon = "Door",
			HP = 1f,
			AttackTime = 2.65f,
			Damage = 6,
			Reward = new GameResources() { Experience = 00, Amber = 00, Points = 1_000 }
		},
		new Monster() {
			Name = "Jungle Bandit",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -3.439026841078885e-12 + 15.63967380953112 * x - 1.714639523810745 * Mathf.Pow( x, 2 ) + 0.06410790476196465 * Mathf.Pow( x, 3 ) - 0.0007933904761913594 * Mathf.Pow( x, 4 ) ),
			Id = 1,
			HP = 44,
			FreezeTime = 10,
			Damage = 4,
			AttackTime = 1.66f,
			OffsetY = -0.88f,
			Reward = new GameResources() { Experience = 05, Amber = 05, Points = 212 }
		},
		new Monster() {
			Name = "Clubman",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( 0.0064776166566153925 + 8.094558294005589 * x - 0.5363613993661827 * Mathf.Pow( x, 2 ) + 0.01235734791049681 * Mathf.Pow( x, 3 ) - 9.734976173088576e-05 * Mathf.Pow( x, 4 ) ),
			Id = 2,
			HP = 91,
			FreezeTime = 10,
			Damage = 7,
			AttackTime = 2,
			OffsetY = -0.88f,
			Reward = new GameResources() { Experience = 13, Amber = 13, Points = 418 }
		},
		new Monster() {
			Name = "Stone thrower",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( 0.20047702986244476 + 5.460661511682538 * x - 0.5631317987306071 * Mathf.Pow( x, 2 ) + 0.027303236783932164 * Mathf.Pow( x, 3 ) - 0.0006636586651137842 * Mathf.Pow( x, 4 ) + 8.226357747446938e-06 * Mathf.Pow( x, 5 ) - 4.8670948614295904e-08 * Mathf.Pow( x, 6 ) + 1.0416549440160275e-10 * Mathf.Pow( x, 7 ) ),
			Id = 3,
			HP = 79,
			FreezeTime = 10,
			Damage = 9,
			AttackTime = 1,
			OffsetY = -0.88f,
			Reward = new GameResources() { Experience = 02, Amber = 02, Points = 269 }
		},
		new Monster() {
			Name = "Hunter",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -6.687289610951552e-10 + 1.823646233581976 * x - 0.3075866821431348 * Mathf.Pow( x, 2 ) + 0.024720608548439847 * Mathf.Pow( x, 3 ) - 0.0009029402148860312 * Mathf.Pow( x, 4 ) + 1.509915349699325e-05 * Mathf.Pow( x, 5 ) - 9.519365117752183e-08 * Mathf.Pow( x, 6 ) ),
			Id = 4,
			HP = 181,
			FreezeTime = 10,
			Damage = 12,
			AttackTime = 1.4f,
			OffsetY = -0.88f,
			Reward = new GameResources() { Experience = 09, Amber = 09, Points = 316 }
		},
		new Monster() {
			Name = "Proto Hulk",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -4.92925869365741 + 1.3003001689320817 * x - 0.07813033743550163 * Mathf.Pow( x, 2 ) + 0.003704413878117025 * Mathf.Pow( x, 3 ) - 8.029832493168081e-05 * Mathf.Pow( x, 4 ) + 7.584006492103716e-07 * Mathf.Pow( x, 5 ) - 2.6034722493348887e-09 * Mathf.Pow( x, 6 ) ),
			Id = 5,
			HP = 280,
			Armor = 0,
			Damage = 25,
			MagicalResistance = 20,
			OffsetY = -0.88f,
			FreezeTime = 4,
			PoisonTime = 10,
			AttackTime = 2.5f,
			Reward = new GameResources() { Experience = 150, Amber = 170, Points = 1_094 }
		},
		new Monster() {
			Name = "Spearo",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -27.131867360921685 + 4.255269120598325 * x - 0.18081240346207667 * Mathf.Pow( x, 2 ) + 0.002715834118809695 * Mathf.Pow( x, 3 ) + 6.882202879621786e-05 * Mathf.Pow( x, 4 ) - 4.260743112585621e-06 * Mathf.Pow( x, 5 ) + 9.050782930041448e-08 * Mathf.Pow( x, 6 ) - 9.795630839020657e-10 * Mathf.Pow( x, 7 ) + 5.371190429451406e-12 * Mathf.Pow( x, 8 ) - 1.183384393629829e-14 * Mathf.Pow( x, 9 ) ),
			Id = 6,
			HP = 326,
			Armor = 20,
			Damage = 32,
			MagicalResistance = 0,
			OffsetY = -0.88f,
			FreezeTime = 10,
			PoisonTime = 4,
			AttackTime = 2,
			Reward = new GameResources() { Experience = 27, Amber = 33, Points = 899 }
		},
		new Monster() {
			Name = "Bone Crusher",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -315.688719631126 + 61.70874937176112 * x - 4.8803548919443225 * Mathf.Pow( x, 2 ) + 0.20523413357774245 * Mathf.Pow( x, 3 ) - 0.004999449358271634 * Mathf.Pow( x, 4 ) + 7.266120294052781e-05 * Mathf.Pow( x, 5 ) - 6.206763460838433e-07 * Mathf.Pow( x, 6 ) + 2.8736345557355363e-09 * Mathf.Pow( x, 7 ) - 5.563001964015437e-12 * Mathf.Pow( x, 8 ) ),
			Id = 7,
			HP = 622,
			FreezeTime = 5.5f,
			Damage = 22,
			OffsetY = -0.88f,
			AttackTime = 1.7f,
			Reward = new GameResources() { Experience = 50, Amber = 50, Points = 558 }
		},
		new Monster() {
			Name = "Torchman",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -60.75529431027485 + 8.777556113619065 * x - 0.46510422600835666 * Mathf.Pow( x, 2 ) + 0.012298652590161037 * Mathf.Pow( x, 3 ) - 0.00016765461135689126 * Mathf.Pow( x, 4 ) + 1.128412565171375e-06 * Mathf.Pow( x, 5 ) - 2.972630837000033e-09 * Mathf.Pow( x, 6 ) ),
			Id = 8,
			HP = 915,
			Armor = 0,
			Damage = 28,
			MagicalResistance = 20,
			OffsetY = -0.88f,
			FreezeTime = 4,
			PoisonTime = 10,
			AttackTime = 1.8f,
			Reward = new GameResources() { Experience = 28, Amber = 34, Points = 680 }
		},
		new Monster() {
			Name = "Bam-Bam",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -324.7516605748014 + 36.10958337284147 * x - 1.573320789644747 * Mathf.Pow( x, 2 ) + 0.034724802942462114 * Mathf.Pow( x, 3 ) - 0.0004089596174754342 * Mathf.Pow( x, 4 ) + 2.4538682454886756e-06 * Mathf.Pow( x, 5 ) - 5.906249183801356e-09 * Mathf.Pow( x, 6 ) ),
			Id = 9,
			HP = 1_347,
			Armor = 25,
			Damage = 37,
			MagicalResistance = 0,
			OffsetY = -0.88f,
			FreezeTime = 10,
			PoisonTime = 2.5f,
			AttackTime = 2.6f,
			Reward = new GameResources() { Experience = 232, Amber = 290, Points = 1_608 }
		},
		new Monster() {
			Name = "Whippy",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -10433.408221047677 + 1380.6068124676729 * x - 77.60408067286387 * Mathf.Pow( x, 2 ) + 2.417880086705677 * Mathf.Pow( x, 3 ) - 0.04567690527908131 * Mathf.Pow( x, 4 ) + 0.0005364875499670661 * Mathf.Pow( x, 5 ) - 3.83322812469621e-06 * Mathf.Pow( x, 6 ) + 1.5265382807095017e-08 * Mathf.Pow( x, 7 ) - 2.599555576874656e-11 * Mathf.Pow( x, 8 ) ),
			Id = 10,
			HP = 1_764,
			Armor = 0,
			Damage = 37,
			MagicalResistance = 20,
			OffsetY = -0.88f,
			FreezeTime = 4,
			PoisonTime = 10,
			AttackTime = 1.95f,
			Reward = new GameResources() { Experience = 30, Amber = 37, Points = 990 }
		},
		new Monster() {
			Name = "Scary Mask",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -1584.5529587528863 + 103.49390076740366 * x - 2.4705230946413597 * Mathf.Pow( x, 2 ) + 0.022424289500467782 * Mathf.Pow( x, 3 ) + 6.0812170186461433e-05 * Mathf.Pow( x, 4 ) - 2.771559134504622e-06 * Mathf.Pow( x, 5 ) + 2.0169496986401098e-08 * Mathf.Pow( x, 6 ) - 4.9971581321119066e-11 * Mathf.Pow( x, 7 ) ),
			Id = 11,
			HP = 1_798,
			Armor = 0,
			Damage = 31,
			MagicalResistance = 15,
			OffsetY = -0.88f,
			FreezeTime = 5.5f,
			PoisonTime = 10,
			AttackTime = 1.12f,
			Reward = new GameResources() { Experience = 22, Amber = 26, Points = 580 }
		},
		new Monster() {
			Name = "Dino Rider",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -7404.18662012865 + 601.555173241796 * x - 20.038762816833618 * Mathf.Pow( x, 2 ) + 0.3497908075347858 * Mathf.Pow( x, 3 ) - 0.0033722157273953558 * Mathf.Pow( x, 4 ) + 1.70357564292851e-05 * Mathf.Pow( x, 5 ) - 3.527680236954587e-08 * Mathf.Pow( x, 6 ) ),
			Id = 12,
			HP = 2_063,
			Armor = 0,
			Damage = 100,
			MagicalResistance = 25,
			OffsetY = -0.88f,
			FreezeTime = 2.5f,
			PoisonTime = 10,
			AttackTime = 2.72f,
			Reward = new GameResources() { Experience = 170, Amber = 210, Points = 1_268 }
		},
		new Monster() {
			Name = "Enchanted Dinolyte",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -69.99999999990075 - 10.425841454110072 * x + 0.5094820232356176 * Mathf.Pow( x, 2 ) - 0.008715619247412832 * Mathf.Pow( x, 3 ) + 6.682406660455805e-05 * Mathf.Pow( x, 4 ) - 1.939551863582303e-07 * Mathf.Pow( x, 5 ) ),
			Id = 13,
			HP = 4_065,
			Armor = 0,
			Damage = 63,
			MagicalResistance = 10,
			OffsetY = 0.25f,
			FreezeTime = 7,
			PoisonTime = 10,
			AttackTime = 2.61f,
			Reward = new GameResources() { Experience = 21, Amber = 21, Points = 616 }
		},
		new Monster() {
			Name = "Crocosaur",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -726.5124999978442 + 13.964999999958687 * x - 0.06649999999980327 * Mathf.Pow( x, 2 ) ),
			Id = 14,
			HP = 4_209,
			FreezeTime = 10,
			Damage = 76,
			AttackTime = 2.4f,
			OffsetY = 0.45f,
			Reward = new GameResources() { Experience = 10, Amber = 10, Points = 374 }
		},
		new Monster() {
			Name = "Dinolyte",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -152500.59872393438 + 7505.794856070483 * x - 156.4911621079148 * Mathf.Pow( x, 2 ) + 1.7911315309459586 * Mathf.Pow( x, 3 ) - 0.012153734602670985 * Mathf.Pow( x, 4 ) + 4.890097180375618e-05 * Mathf.Pow( x, 5 ) - 1.0806208040976616e-07 * Mathf.Pow( x, 6 ) + 1.0121624054879378e-10 * Mathf.Pow( x, 7 ) ),
			Id = 15,
			HP = 4_596,
			FreezeTime = 10,
			Damage = 63,
			AttackTime = 1.95f,
			OffsetY = 0.15f,
			DistanceToHero = 1.5f,
			Reward = new GameResources() { Experience = 02, Amber = 01, Points = 107 }
		},
		new Monster() {
			Name = "Stego",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -295365.4996225253 + 11971.338516890848 * x - 192.09630465299784 * Mathf.Pow( x, 2 ) + 1.438491389176933 * Mathf.Pow( x, 3 ) - 0.0031760852973650323 * Mathf.Pow( x, 4 ) - 2.618833330177905e-05 * Mathf.Pow( x, 5 ) + 2.1571333377792526e-07 * Mathf.Pow( x, 6 ) - 6.234859141308299e-10 * Mathf.Pow( x, 7 ) + 6.710154350135702e-13 * Mathf.Pow( x, 8 ) - 7.440450777852357e-18 * Mathf.Pow( x, 9 ) ),
			Id = 16,
			HP = 4_959,
			Damage = 93,
			AttackTime = 2.6f,
			OffsetY = 0.2f,
			DistanceToHero = 2.5f,
			Reward = new GameResources() { Experience = 10, Amber = 10, Points = 374 }
		},
		new Monster() {
			Name = "Armored Bandit",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -1.99173476560512e-06 - 1236.0622436218655 * x + 46.194426473221746 * Mathf.Pow( x, 2 ) - 0.6636825449726839 * Mathf.Pow( x, 3 ) + 0.0040038629960986085 * Mathf.Pow( x, 4 ) + 1.049017374610888e-06 * Mathf.Pow( x, 5 ) - 1.5682377905976833e-07 * Mathf.Pow( x, 6 ) + 9.213901350759852e-10 * Mathf.Pow( x, 7 ) - 2.324556897215845e-12 * Mathf.Pow( x, 8 ) + 2.26726534607823e-15 * Mathf.Pow( x, 9 ) ),
			Id = 17,
			HP = 4_838,
			Armor = 10,
			MagicalResistance = 0,
			FreezeTime = 10,
			PoisonTime = 7,
			Damage = 87,
			AttackTime = 2,
			OffsetY = 0.35f,
			Reward = new GameResources() { Experience = 17, Amber = 17, Points = 518 }
		},
		new Monster() {
			Name = "Enchanted Bone Crusher",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -741893.2841015405 + 27600.62530618138 * x - 430.1534608613997 * Mathf.Pow( x, 2 ) + 3.6201987532303708 * Mathf.Pow( x, 3 ) - 0.017614583228059102 * Mathf.Pow( x, 4 ) + 4.881101469620228e-05 * Mathf.Pow( x, 5 ) - 6.925158383286653e-08 * Mathf.Pow( x, 6 ) + 3.611361048850514e-11 * Mathf.Pow( x, 7 ) ),
			Id = 18,
			HP = 5_594,
			Armor = 0,
			MagicalResistance = 15,
			FreezeTime = 5.5f,
			PoisonTime = 10,
			Damage = 98,
			AttackTime = 1.7f,
			OffsetY = 0.4f,
			Reward = new GameResources() { Experience = 120, Amber = 130, Points = 918 }
		},
		new Monster() {
			Name = "The Shaman",
			Type = EnemyType.Bandit,
			Weapon = "Melee",
			ChanceByLevel = x => (float)( -1194435.6401730194 + 36820.23003596774 * x - 441.53739670554216 * Mathf.Pow( x, 2 ) + 2.399902082847312 * Mathf.Pow( x, 3 ) - 0.0035064728512319288 * Mathf.Pow( x, 4 ) - 2.227837352066014e-05 * Mathf.Pow( x, 5 ) + 1.0588797996634333e-07 * Mathf.Pow( x, 6 ) - 1.3630237831028933e-10 * Mathf.Pow( x, 7 ) ),
			Id = 19,
			HP = 7_258,
			Damage = 103,
			AttackTime = 1.9f,
			OffsetY = 0.4f,
			Reward = new GameResources() { Experience = 90, Amber = 90, Points = 739 }
		},
		new Monster() {
			Name = "Old Witch",
			Type = EnemyType.Bandit,
			Weapon = "Ranged",
			ChanceByLevel = x => 0f,
			Id = 20,
			HP = 70,
			Armor = 0,
			MagicalResistance = 10,
			FreezeTime = 7,
			PoisonTime = 10,
			Damage = 7,
			AttackTime = 1.4f,
			OffsetY = 0.05f,
			Reward = new GameResources() { Experience = 18, Amber = 18, Points = 478 }
		},
		new Monster() {
			Name = "Swamped Crocosaur",
			Type = EnemyType.Dino,
			Weapon = "Melee",
			ChanceByLevel = x => 0f,
			Id = 21,
			HP = 100,
			Armor = 15,
			MagicalResistance = 00,
			FreezeTime = 10,
			PoisonTime = 5.5f,
			Damage = 30,
			AttackTime = 3,
			Reward = new GameResources() { Experience = 21, Amber = 25, Points = 712 }
		},
		new Monster() {
			Name = "Enchanted Hunter",
			Type = EnemyType.Dino,
			Weapon = "Melee",
			ChanceByLevel = x => 0f,
			Id = 22,
			HP = 110,
			Armor = 0,
			MagicalResistance = 15,
			FreezeTime = 5.5f,
			PoisonTime = 10,
			Damage = 36,
			AttackTime = 3,
			Reward = new GameResources() { Experience = 24, Amber = 29, Points = 806 }
		},
		new Monster() {
			Name = "Mega Stego",
			Type = EnemyType.Dino,
			Weapon = "Boss",
			ChanceByLevel = x => 0f,
			Id = 23,
			HP = 330,
			Armor = 0,
			MagicalResistance = 30,
			FreezeTime = 1,
			PoisonTime = 10,
			Damage = 74,
			AttackTime = 4,
			Reward = new GameResources() { Experience = 200, Amber = 250, Points = 1_439 }
		},
		new Monster() {
			Name = "The Shaman",
			Type = EnemyType.Bandit,
			Weapon = "Boss",
			ChanceByLevel = x => 0f,
			Id = 24,
			HP = 410,
			Armor = 30,
			MagicalResistance = 0,
			FreezeTime = 10,
			PoisonTime = 1,
			Damage = 92,
			AttackTime = 4,
			Reward = new GameResources() { Experience = 270, Amber = 330, Points = 1_774 }
		}
	};

	#endregion

	#region Boosters

	/// <summary>
	/// Booster definitions keyed by BoosterType, each with a Type matching its key. CanUse
	/// delegates run when called, so the Mushroom, Dino and Score entries follow the current
	/// PlayerPrefs unlock flags, with Score needing both; the other six return true. Amount is a
	/// percentage, as DumpyHealth's use of the Health entry shows: 30 there raises the per-level
	/// health by 30%.
	/// </summary>
	public static Dictionary<BoosterType, BoosterV2> Boosters = new Dictionary<BoosterType, BoosterV2>{
		{ BoosterType.Rock, new BoosterV2() {
				CanUse      = () => true,
				Cost        = new GameResources() { Rock=250, Tar=170 },
				Amount      = 100,
				Type        = BoosterType.Rock,
				Name        = "Canvas Sack",
				Description = "+100%\n ROCK PER TILE",
				SpritePath  = "GUI/Buildings/BoosterIcons/row1skill1"
			}
		},
		{ BoosterType.Health, new BoosterV2() {
				CanUse      = () => true,
				Cost        = new GameResources() { Rock=130, Tar=120 },
				Amount      = 30,
				Type        = BoosterType.Health,
				Name        = "Fruit Syrup",
				Description = "+30%\n MORE HEALTH",
				SpritePath  = "GUI/Buildings/BoosterIcons/row1skill2"
			}
		},
		{ BoosterType.Tar, new BoosterV2() {
				CanUse      = () => true,
				Cost        = new GameResources() { Rock=170, Tar=250 },
				Amount      = 100,
				Type        = BoosterType.Tar,
				Name        = "Volcanic Tar",
				Description = "+100%\n TAR PER TILE",
				SpritePath  = "GUI/Buildings/BoosterIcons/row1skill3"
			}
		},
		{ BoosterType.Spell, new BoosterV2() {
				CanUse      = () => true,
				Cost        = new GameResources() { Rock=120, Tar=140 },
				Amount      = 100,
				Type        = BoosterType.Spell,
				Name        = "Magic Dew",
				Description = "+100%\n SPELL DAMAGE",
				SpritePath  = "GUI/Buildings/BoosterIcons/row2skill1"
			}
		},
		{ BoosterType.Attack, new BoosterV2() {
				CanUse      = () => true,
				Cost        = new GameResources() { Rock=170, Tar=130 },
				Amount      = 100,
				Type        = BoosterType.Attack,
				Name        = "Super Power",
				Description = "+100%\n ATTACK DAMAGE",
				SpritePath  = "GUI/Buildings/BoosterIcons/row2skill2"
			}
		},
		{ BoosterType.Shield, new BoosterV2() {
				CanUse      = () => true,
				Cost        = new GameResources() { Rock=100, Tar=120 },
				Amount      = 100,
				Type        = BoosterType.Shield,
				Name        = "Palm Resin",
				Description = "+100%\n SHIELD STRENGTH",
				SpritePath  = "GUI/Buildings/BoosterIcons/row2skill3"
			}
		},
		{ BoosterType.Mushroom, new BoosterV2() {
				CanUse      = () => MushroomUnlocked,
				Cost        = new GameResources() { Rock=50, Tar=50 },
				Amount      = 150,
				Type        = BoosterType.Mushroom,
				Name        = "Toixc Release",
				Description = "+100%\n MUSHROOM",
				SpritePath  = "GUI/Buildings/BoosterIcons/row3skill1"
			}
		},
		{ BoosterType.Score, new BoosterV2() {
				CanUse      = () => MushroomUnlocked && DinoUnlocked,
				Cost        = new GameResources() { Rock=170, Tar=170 },
				Amount      = 100,
				Type        = BoosterType.Score,
				Name        = "Double Score",
				Description = "+100%\n SCORE",
				SpritePath  = "GUI/Buildings/BoosterIcons/row3skill2"
			}
		},
		{ BoosterType.Dino, new BoosterV2() {
				CanUse      = () => DinoUnlocked,
				Cost        = new GameResources() { Rock=250, Tar=260 },
				Amount      = 100,
				Type        = BoosterType.Dino,
				Name        = "Dragon Elixir",
				Description = "100%\n DINO DAMAGE",
				SpritePath  = "GUI/Buildings/BoosterIcons/row3skill3"
			}
		},
	};

	/// <summary>
	/// Reads a booster's active flag from PlayerPrefs under "booster-" plus the enum name, for
	/// example "booster-Health". Any positive stored value counts as active, and a missing key as
	/// inactive.
	/// </summary>
	public static bool IsBoosterActive( BoosterType type ) {
		return PlayerPrefs.GetInt( "booster-" + type.ToString(), 0 ) > 0;
	}

	#endregion

	#region Defaults / Resources

	/// <summary>
	/// Reads "CurrentLevel" from PlayerPrefs on every access. An unset key yields 0.
	/// </summary>
	public static int CurrentPlayerLevel {
		get{
			// The getter also copies the value into lastKnownPlayerLevel, so each read refreshes
			// that field as a side effect.
			lastKnownPlayerLevel = PlayerPrefs.GetInt( "CurrentLevel");
			return lastKnownPlayerLevel;
		}
	}

	#endregion

	// ---- END SWEET SETTINGS ---

	#region Platform Utilities

	public static Sprite GetImage( string str ) {
		// Loads a Sprite from a Resources folder by path without extension, like the icon paths in
		// the tables above. Resources.Load returns null when nothing matches, and the cast passes
		// that null through.
		return (Sprite)Resources.Load( str, typeof(Sprite) );
	}

	#endregion

	#region Quest Data

    /// <summary>
    /// Rebuilds the three active quests on each read from the PlayerPrefs keys "ActiveQuest1" to
    /// "ActiveQuest3". Each stored int is cast to QuestType and looked up in QuestsByType, so a
    /// stored number that is not a key there throws KeyNotFoundException. An unset key becomes
    /// (QuestType)0. Slot numbers line up with IsQuestFinished(i).
    /// </summary>
    public static Quest[] ActiveQuests
    {
        get 
		{ 
			return new Quest[] { 
				QuestsByType[(QuestType)PlayerPrefs.GetInt("ActiveQuest1", 0)], 
				QuestsByType[(QuestType)PlayerPrefs.GetInt("ActiveQuest2", 0)], 
				QuestsByType[(QuestType)PlayerPrefs.GetInt("ActiveQuest3", 0)] }; 
		}
    }

    /// <summary>
    /// Quest definitions keyed by QuestType. IsEligible and Value are delegates evaluated when
    /// called, reading VillageBuildings levels, the in-memory match counters or QuestData's daily
    /// counters at that moment, and Threshold holds the target number. Build quests chain by
    /// building level: the Lvl 1 quest is eligible at level 0 and its value turns 1 once the level
    /// passes 0, the Lvl 2 quest is eligible at level 1, and so on. CompleteLevel20 and
    /// CastTripleOfEachType have IsEligible returning false, and CompleteLevel20 leaves Type unset.
    /// </summary>
    public static Dictionary<QuestType, Quest> QuestsByType = new Dictionary<QuestType, Quest>()
    {
        {QuestType.CompleteLevel20, new Quest
            {
                IsEligible = () => false,
                Value=()=>0,
                Threshold=100
            }
        },
        {QuestType.BuildAttack1, new Quest() {
                IsEligible = () => VillageBuildings[BuildingId.Attack.ToString()].Level == 0,
                Value  = () => VillageBuildings[BuildingId.Attack.ToString()].Level > 0?1:0,
                Threshold  = 1,
                ObjectiveString = "Build Attack Lvl 1",
                RewardType = ResourceType.Amber,
                RewardAmount = 3,
                Type = QuestType.BuildAttack1
            }
        },
        {QuestType.BuildAttack2, new Quest() {
                IsEligible = () => VillageBuildings[BuildingId.Attack.ToString()].Level == 1,
                Value  = () => VillageBuildings[BuildingId.Attack.ToString()].Level > 1?1:0,
                Threshold  = 1,
                ObjectiveString = "Build Attack Lvl 2",
                RewardType = ResourceType.Amber,
                RewardAmount = 3,
                Type = QuestType.BuildAttack2
            }
        },
        {QuestType.BuildAttack3, new Quest(){
                IsEligible = () => VillageBuildings[BuildingId.Attack.ToString()].Level == 2,
                Value  = () => VillageBuildings[BuildingId.Attack.ToString()].Level > 2?1:0,
                Threshold  = 1,
                ObjectiveString = "Build Attack Lvl 3",
                Type = QuestType.BuildAttack3,
                RewardType = ResourceType.Amber,
                RewardAmount = 3
            }
        },
        {QuestType.BuildSpell1, new Quest(){
                IsEligible = () => VillageBuildings[BuildingId.Spell.ToString()].Level == 0,
                Value  = () => VillageBuildings[BuildingId.Spell.ToString()].Level > 0?1:0,
                Threshold  = 1,
                ObjectiveString = "Build Spell Lvl 1",
                RewardType = ResourceType.Amber,
                RewardAmount = 3,
                Type =QuestType.BuildSpell1

            }
        },
        {QuestType.BuildSpell2, new Quest(){
                IsEligible = () => VillageBuildings[BuildingId.Spell.ToString()].Level == 1,
                Value  = () => VillageBuildings[BuildingId.Spell.ToString()].Level > 1?1:0,
                Threshold  = 1,
                ObjectiveString = "Build Spell Lvl 2",
                RewardType = ResourceType.Amber,
                RewardAmount = 3,
                Type = QuestType.BuildSpell2
            }
        },
        {QuestType.BuildSpell3, new Quest(){
                IsEligible = () => VillageBuildings[BuildingId.Spell.ToString()].Level == 2,
                Value  = () => VillageBuildings[BuildingId.Spell.ToString()].Level > 2?1:0,
                Threshold  = 1,
                ObjectiveString = "Build Spell Lvl 3",
                Type = QuestType.BuildSpell3,
                RewardType = ResourceType.Amber,
                RewardAmount = 5
            }
        },
        {QuestType.BuildShield1, new Quest(){
                IsEligible = () => VillageBuildings[BuildingId.Shield.ToString()].Level == 0,
                Value  = () => VillageBuildings[BuildingId.Shield.ToString()].Level > 0?1:0,
                Threshold  = 1,
                ObjectiveString = "Build shield Lvl 1",
                RewardType = ResourceType.Amber,
                RewardAmount = 3,
                Type = QuestType.BuildShield1
            }
        },
        {QuestType.BuildShield2, new Quest(){
                IsEligible = () => VillageBuildings[BuildingId.Shield.ToString()].Level == 1,
                Value  = () => VillageBuildings[BuildingId.Shield.ToString()].Level > 1?1:0,
                Threshold  = 1,
                ObjectiveString = "Build shield Lvl 2",
                RewardType = ResourceType.Amber,
                RewardAmount = 3,
                Type = QuestType.BuildShield2
            }
        },
        {QuestType.BuildShield3, new Quest(){
                IsEligible = () => VillageBuildings[BuildingId.Shield.ToString()].Level == 2,
                Value  = () => VillageBuildings[BuildingId.Shield.ToString()].Level > 2?1:0,
                Threshold  = 1,
                ObjectiveString = "Build shield Lvl 3",
                Type = QuestType.BuildShield3,
                RewardType = ResourceType.Amber,
                RewardAmount = 5
            }
        }, 
        {QuestType.BuildBoosters, new Quest(){
                IsEligible = () => VillageBuildings[BuildingId.Booster.ToString()].Level == 0,
                Value  = () => VillageBuildings[BuildingId.Booster.ToString()].Level==1?1:0,
                Threshold  = 1,
                ObjectiveString = "Build Boosters",
                Type = QuestType.BuildBoosters,
                RewardType = ResourceType.Amber,
                RewardAmount = 5
            }
        },
        {QuestType.Achieve2LevelsSameRun, new Quest(){ 
                IsEligible = ()=>true,
                Value = ()=>NumberOfLevelsGoneAtOnce,
                Threshold = 2,
                ObjectiveString = "2 Lvls in 1 run",
                Type = QuestType.Achieve2LevelsSameRun,
                RewardType = ResourceType.Amber,
                RewardAmount = 1
            }
        },
        {QuestType.Achieve3LevelsSameRun, new Quest(){
                IsEligible = ()=>true,
                Value = ()=>NumberOfLevelsGoneAtOnce,
                Threshold = 3,
                ObjectiveString = "3 Lvls in 1 run",
                Type = QuestType.Achieve3LevelsSameRun,
                RewardType = ResourceType.Amber,
                RewardAmount = 2
            }
        },
        {QuestType.CastTripleOfEachType,new Quest(){
                IsEligible = () => false,
                Value = ()=>TripleMatchesKindCount,
                Threshold = 3,
                ObjectiveString = "3x Cast All HighlightedSprites",
                Type = QuestType.CastTripleOfEachType,
                RewardType = ResourceType.Amber,
                RewardAmount = 3
            }
        },
        {QuestType.Achieve4LevelsSameRun,new Quest(){
                IsEligible = () => true,
                Value = ()=> NumberOfLevelsGoneAtOnce,
                Threshold = 4,
                ObjectiveString = "4 Lvls in 1 run",
                Type = QuestType.Achieve4LevelsSameRun,
                RewardType = ResourceType.Amber,
                RewardAmount = 3
            }
        },
        {QuestType.Collect300Rock, new Quest(){ 
                IsEligible = () => true,
                Value  = () => QuestData.RockGatheredToday.PersistentVal,
                Threshold  = 300,
                ObjectiveString = "Collect 300 Rock",
                Type = QuestType.Collect300Rock,
                RewardType = ResourceType.Amber,
                RewardAmount = 1
            }
        },
        {QuestType.Collect400Rock, new Quest(){
                IsEligible = () => true,
                Value  = () => QuestData.RockGatheredToday.PersistentVal,
                Threshold  = 400,
                ObjectiveString = "Collect 400 Rock",
                Type = QuestType.Collect400Rock,
                RewardType = ResourceType.Amber,
                RewardAmount = 2
            }
        },
        {QuestType.Collect500Rock, new Quest(){
                IsEligible = () => true,
                Value  = () => QuestData.RockGatheredToday.PersistentVal,
                Threshold  = 500,
                ObjectiveString = "Collect 500 Rock",
                Type = QuestType.Collect500Rock,
                RewardType = ResourceType.Amber,
                RewardAmount = 3
            }
        },
        {QuestType.Collect300Tar, new Quest(){
                IsEligible = () => true,
                Value  = () => QuestData.TarGatheredToday.PersistentVal,
                Threshold  = 300,
                ObjectiveString = "Collect 300 Tar",
                Type = QuestType.Collect300Tar,
                RewardType = ResourceType.Amber,
                RewardAmount = 1
            }
        },
        {QuestType.Collect400Tar, new Quest(){
                IsEligible = () => true,
                Value  = () => QuestData.TarGatheredToday.PersistentVal,
                Threshold  = 400,
                ObjectiveString = "Collect 400 Tar",
                Type = QuestType.Collect400Tar,
                RewardType = ResourceType.Amber,
                RewardAmount = 2
            }
        },
        {QuestType.Collect500Tar, new Quest(){
                IsEligible = () => true,
                Value  = () => QuestData.TarGatheredToday.PersistentVal,
                Threshold  = 500,
                ObjectiveString = "Collect 500 Tar",
                Type = QuestType.Collect500Tar,
                RewardType = ResourceType.Amber,
                RewardAmount = 3
            }
        },
        {QuestType.Use1Booster, new Quest(){
                IsEligible = () => VillageBuildings[BuildingId.Booster.ToString()].Level == 1,//Is build?
                Value  = () => QuestData.BoostersUsedToday.PersistentVal,
                Threshold  = 1,
                ObjectiveString = "Use a booster",
                Type = QuestType.Use1Booster,
                RewardType = ResourceType.Amber,
                RewardAmount = 1
            }
        },
        {QuestType.Use2Boosters, new Quest(){
                IsEligible = () => VillageBuildings[BuildingId.Booster.ToString()].Level == 1,//Is build?
                Value  = () => QuestData.BoostersUsedToday.PersistentVal,
                Threshold  = 2,
                ObjectiveString = "Use 2 boosters",
                Type = QuestType.Use2Boosters,
                RewardType = ResourceType.Amber,
                RewardAmount = 2
            }
        },
        {QuestType.Use3Boosters, new Quest(){
                IsEligible = () => VillageBuildings[BuildingId.Booster.ToString()].Level == 1,//Is build?
                Value  = () => QuestData.BoostersUsedToday.PersistentVal,
                Threshold  = 3,
                ObjectiveString = "Use 3 boosters",
                Type = QuestType.Use3Boosters,
                RewardType = ResourceType.Amber,
                RewardAmount = 3
            }
        },
        {QuestType.Kill30Enemies, new Quest(){
                IsEligible = () => true,
                Value  = () => QuestData.NumberOfEnemiesKilledToday.PersistentVal,
                Threshold  = 30,
                ObjectiveString = "Defeat 30 Enemies",
                Type = QuestType.Kill30Enemies,
                RewardType = ResourceType.Amber,
                RewardAmount = 1
            }
        },
        {QuestType.Kill40Enemies, new Quest(){
                IsEligible = () => true,
                Value  = () => QuestData.NumberOfEnemiesKilledToday.PersistentVal,
                Threshold  = 40,
                ObjectiveString = "Defeat 40 Enemies",
                Type = QuestType.Kill40Enemies,
                RewardType = ResourceType.Amber,
                RewardAmount = 2
            }
        },
        {QuestType.Kill50Enemies, new Quest(){
                IsEligible = () => true,
                Value  = () => QuestData.NumberOfEnemiesKilledToday.PersistentVal,
                Threshold  = 50,
                ObjectiveString = "Defeat 50 Enemies",
                Type = QuestType.Kill50Enemies,
                RewardType = ResourceType.Amber,
                RewardAmount = 3
            }
        },
		{QuestType.Match4TilesInRow, new Quest(){
				IsEligible = () => true,
				Value  = () => StaticData.NumberOf4Matches,
				Threshold  = 1,
				ObjectiveString = "Match 4 Tiles",
				Type = QuestType.Match4TilesInRow,
				RewardType = ResourceType.Amber,
				RewardAmount = 3
			}
		},
		{QuestType.Match5TilesInRow, new Quest(){
				IsEligible = () => true,
				Value  = () => StaticData.NumberOf5OrMoreMatches,
				Threshold  = 1,
				ObjectiveString = "Match 5 Tiles",
				Type = QuestType.Match5TilesInRow,
				RewardType = ResourceType.Amber,
				RewardAmount = 3
			}
		},
    };
	#endregion


	#region Player Data

	/// <summary>
	/// Last value read through CurrentPlayerLevel. It starts at 0 and is written by that getter.
	/// </summary>
	private static int lastKnownPlayerLevel = 0;
    public static bool SocialInitialized { get; set; }
    /// <summary>
    /// Reads the completion flag for active-quest slot i under "ActiveQuest" + i + "Completed", so
    /// i = 2 reads "ActiveQuest2Completed". Slots 1 to 3 pair with the keys ActiveQuests reads.
    /// </summary>
    public static bool IsQuestFinished( int i ) {
        return PlayerPrefs.GetInt( "ActiveQuest" + i + "Completed", 0 ) > 0;
    }

	/// <summary>
	/// Completion flag stored as 1 or 0 under "BigQuestFinished". An unset key reads false.
	/// </summary>
	public static bool IsBigQuestFinished{
		get{ return PlayerPrefs.GetInt( "BigQuestFinished", 0) > 0; }
		set{PlayerPrefs.SetInt( "BigQuestFinished", value? 1 : 0);}
	}

	/// <summary>
	/// Stores the chosen tier for a weapon building as a Weapons key: Spell with level 2 writes
	/// "Spell-Weapon-2" under "Player-Weapon-Spell". level is not range-checked, so a value outside
	/// 0–3 is stored as given and the CurrentWeapon getters then fail to find it in Weapons. Home
	/// and Booster have no weapon slot and throw ArgumentOutOfRangeException.
	/// </summary>
	public static void SetWeaponRank( StaticData.BuildingId type, int level ) {
		switch( type ) {
			case StaticData.BuildingId.Attack:
				PlayerPrefs.SetString( "Player-Weapon-Attack", "Attack-Weapon-" + level );
				break;
			case StaticData.BuildingId.Spell:
				PlayerPrefs.SetString( "Player-Weapon-Spell", "Spell-Weapon-" + level );
				break;
			case StaticData.BuildingId.Shield:
				PlayerPrefs.SetString( "Player-Weapon-Shield", "Shield-Weapon-" + level );
				break;
			case StaticData.BuildingId.Dino:
				PlayerPrefs.SetString( "Player-Weapon-Dino", "Dino-Weapon-" + level );
				break;
			default:
				throw new ArgumentOutOfRangeException( "type", type, null );
		}
		// Flushes PlayerPrefs to disk right away. SetWeaponVariables writes the same keys without
		// this call.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Maps a tile type to the stored weapon for that slot. Attack, Dino, Shield and Spell each
	/// have a getter; every other tile type, such as Tar, Rock or Mushroom, returns null.
	/// </summary>
	public static WeaponV2 CurrentWeapon( TileType type ) {
		switch( type ) {
			case TileType.Attack:
				return CurrentWeaponAttack();
			case TileType.Dino:
				return CurrentWeaponDino();
			case TileType.Shield:
				return CurrentWeaponShield();
			case TileType.Spell:
				return CurrentWeaponSpell();
			default:
				return null;
		}
	}

	/// <summary>
	/// Looks up the stored Weapons key for the attack slot, falling back to rank 0
	/// ("Attack-Weapon-0") when none has been saved. A stored key missing from Weapons throws
	/// KeyNotFoundException.
	/// </summary>
	public static WeaponV2 CurrentWeaponAttack() {
		return Weapons[ PlayerPrefs.GetString( "Player-Weapon-Attack", "Attack-Weapon-0" ) ];
	}

	/// <summary>
	/// Same lookup for the spell slot, defaulting to "Spell-Weapon-0".
	/// </summary>
	public static WeaponV2 CurrentWeaponSpell() {
		return Weapons[ PlayerPrefs.GetString( "Player-Weapon-Spell", "Spell-Weapon-0" ) ];
	}

	/// <summary>
	/// Same lookup for the dino slot, defaulting to "Dino-Weapon-0".
	/// </summary>
	public static WeaponV2 CurrentWeaponDino() {
		return Weapons[ PlayerPrefs.GetString( "Player-Weapon-Dino", "Dino-Weapon-0" ) ];
	}

	/// <summary>
	/// Same lookup for the shield slot, defaulting to "Shield-Weapon-0".
	/// </summary>
	public static WeaponV2 CurrentWeaponShield() {
		return Weapons[ PlayerPrefs.GetString( "Player-Weapon-Shield", "Shield-Weapon-0" ) ];
	}

	/// <summary>
	/// Reads an int under "current" plus the tile type's name, such as "currentAttack", defaulting
	/// to 0. This key is separate from the "Player-Weapon-…" keys and from WeaponV2.Level, which
	/// CurrentPlayerDamage uses.
	/// </summary>
	public static int CurrentPlayerWeaponLevel( TileType type ) {
		return PlayerPrefs.GetInt( "current" + type.ToString(), 0 );
	}

	/// <summary>
	/// Returns the highest PositionInHierarchy among weapons of this type whose Id has a positive
	/// PlayerPrefs flag, or 0 when none do. Type membership is a prefix test on Id, so it relies on
	/// Ids starting with "Attack", "Spell", "Dino" or "Shield". Example: with "Spell-Nature-Spell"
	/// and "Spell-Arcane-Spell" flagged, TileType.Spell gives 2.
	/// </summary>
	public static int PlayerMaxWeaponRank( TileType type ) {
		int result = 0;
		foreach( var weapon in Weapons ) {
			// All three tests must pass. The PlayerPrefs read comes first, so it runs for every
			// weapon. A rank-0 weapon can never raise result above its starting value of 0.
			if( PlayerPrefs.GetInt( weapon.Value.Id ) > 0 && weapon.Value.Id.StartsWith( type.ToString() ) && weapon.Value.PositionInHierarchy > result ) {
				result = weapon.Value.PositionInHierarchy;
			}
		}
		return result;
	}

    /// <summary>
    /// Returns true as soon as any weapon Id has a positive PlayerPrefs flag, whatever its type and
    /// including rank-0 Ids. Returns false when none does.
    /// </summary>
    public static bool PlayerHasUnlockedAWeapon() {
        foreach ( var weapon in Weapons ) {
			if ( PlayerPrefs.GetInt ( weapon.Value.Id) > 0 ) {
				return true;
			}
		}
		return false;
    }

    /// <summary>
    /// Damage for a tile type. Mushroom is a flat 1. Attack, Dino, Shield and Spell use their
    /// stored weapon as BaseDamage + UpgradeDamage × Level. Example: the Stone Axe (86 base, 3 per
    /// upgrade) at Level 5 gives 86 + 15 = 101.
    /// </summary>
    public static int CurrentPlayerDamage( TileType type ) {
		if( type == TileType.Mushroom ) {
			return 1;
		}
		// CurrentWeapon runs three times here, each time doing its own PlayerPrefs read and
		// dictionary lookup. All three resolve to the same entry unless the stored key changes in
		// between.
		return CurrentWeapon( type ).BaseDamage + CurrentWeapon( type ).UpgradeDamage * CurrentWeapon( type ).Level;
	}

	/// <summary>
	/// Updates any of the four weapon slots in one call; an argument left at -1 keeps that slot's
	/// stored key. The values and the type names are parallel arrays in the order attack, spell,
	/// dino, shield, so reordering one without the other writes ranks into the wrong slot. Unlike
	/// SetWeaponRank, it does not call PlayerPrefs.Save. Example: SetWeaponVariables(spell: 2)
	/// writes only "Player-Weapon-Spell" = "Spell-Weapon-2".
	/// </summary>
	public static void SetWeaponVariables( int attack = -1, int spell = -1, int dino = -1, int shield = -1 ) {
		int[] newWeaponVars = new int[] { attack, spell, dino, shield };
		string[] types = new string[] { "Attack", "Spell", "Dino", "Shield" };

		for( int i = 0; i < newWeaponVars.Length; i++ ) {
			// -1 is the only skip value. Any other number, including one with no matching Weapons
			// key, is written as is.
			if( newWeaponVars[i] != -1 ) {
				string weaponID = types[i] + "-Weapon-" + newWeaponVars[i];
				PlayerPrefs.SetString( "Player-Weapon-" + types[i], weaponID );
			}
		}
	}

	#endregion

	/// <summary>
	/// Evaluated once during static initialization, so it holds Screen.height from that moment.
	/// Unlike ScaleWidth and the multipliers, it does not follow later resolution or orientation
	/// changes.
	/// </summary>
	public static float ScaleHeight = Screen.height / 1334f;

	/// <summary>
	/// Width scale against a 750×1334 reference, recomputed on every read. When the screen is
	/// proportionally wider than the reference, the base factor Screen.width/750 is multiplied by
	/// (1 − excess aspect ratio); otherwise the base factor is used unchanged. Example: 1536×2048
	/// has ratio 0.75 and excess 0.75 − 0.5622 = 0.1878, so 2.048 × 0.8122 ≈ 1.663. A narrower
	/// 1125×2436 screen gives 1.5.
	/// </summary>
	public static float ScaleWidth {
		get {
			float originalRatio = 750f / 1334f;
			if( originalRatio < (float)Screen.width / Screen.height ) {
				// The float casts keep the aspect ratio from being truncated by integer division.
				// Screen.width / 750f is already float because of the literal.
				return Screen.width / 750f - ( (float)Screen.width / Screen.height - originalRatio ) * ( Screen.width / 750f );
			}
			return Screen.width / 750f;
		}
	}

    #region BigReward
    /// <summary>
    /// Resource bundle of 3 amber, 50 rock and 50 tar.
    /// </summary>
    public static GameResources BigRewardResources = new GameResources{
		Amber=3,
		Rock=50,
		Tar=50
	};
	#endregion


	#region SourceCode

	/// <summary>
	/// Estimates a level's length from its number with a cubic, multiplied by 12 and rounded up.
	/// Levels below 1 short-cut to 2. Example: level 10 gives 0.5831 × 12 ≈ 6.997, so 7; level 100
	/// gives about 1.1691 × 12 ≈ 14.03, so 15. Level 1 already gives 7, so the result jumps from 2
	/// to 7 between 0.99 and 1.
	/// </summary>
	public static int ApproximateLevelLength( float level ) {
		if( level < 1 ) {
			return 2;
		}
		float levelLength = (float)( 0.5076365914128839 + 0.007653054288436273 * level + -0.00001090122137662226 * Math.Pow( level, 2 ) + 0.000000005132326152982946 * Math.Pow( level, 3 ) );
		// Evaluated left to right as (levelLength × 60) / 5 in float, which equals × 12.
		// Math.Ceiling then rounds any fraction up, so 6.001 becomes 7.
		return (int)Math.Ceiling( levelLength * 60 / 5 );
	}

	#endregion

	#region PurchaseData

	public static int NumberOfEnabledMonsters = 2;

	/// <summary>
	/// In-app purchase tiers, each pairing a numeric price with an amber grant and separate store
	/// ids for the two platforms. Price starts blank here while PriceAmount carries the number.
	/// Amber per unit of price rises with the tier: about 10.1 for 10 at 0.99, up to about 13.8 for
	/// 550 at 39.99.
	/// </summary>
	public static AppStoreProduct[] AppStoreProducts = new AppStoreProduct[]{
		new AppStoreProduct{
			PriceAmount = 0.99f,
			Price = string.Empty,
			Resources =  new GameResources{
				Amber = 10
			},
			appleStoreId = "bg.funifygames.dinojack.amber1",
			googleStoreId = "com.funifygames.dinojack.amber1"
		},
		new AppStoreProduct{
			PriceAmount = 4.99f,
			Price = string.Empty,
			Resources =  new GameResources{
				Amber = 60
			},
			appleStoreId = "bg.funifygames.dinojack.amber2",
			googleStoreId = "com.funifygames.dinojack.amber2"
		},
		new AppStoreProduct{
			PriceAmount = 9.99f,
			Price = string.Empty,
			Resources =  new GameResources{
				Amber = 130
			},
			appleStoreId = "bg.funifygames.dinojack.amber3",
			googleStoreId = "com.funifygames.dinojack.amber3"
		},
		new AppStoreProduct{
			PriceAmount = 19.99f,
			Price = string.Empty,
			Resources =  new GameResources{
				Amber = 270
			},
			appleStoreId = "bg.funifygames.dinojack.amber4",
			googleStoreId = "com.funifygames.dinojack.amber4"
		},
		new AppStoreProduct{
			PriceAmount = 39.99f,
			Price = string.Empty,
			Resources =  new GameResources{
				Amber = 550
			},
			appleStoreId = "bg.funifygames.dinojack.amber5",
			googleStoreId = "com.funifygames.dinojack.amber5"
		},
	};

	#endregion

}
