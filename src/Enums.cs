/// <summary>
/// Board tile kinds; the value is the tile's type byte and the index of its prefab. Names prefix the
/// weapon Ids ("Attack-Weapon-1").
/// </summary>
public enum TileType
{
    Attack = 0,
    Spell = 1,
    Dino = 2,
    Tar = 3,
    Shield = 4,
    Mushroom = 5,
    Rock = 6,
    Unused = 7
}

/// <summary>
/// Names are used in the "booster-&lt;Type&gt;" flags and translation keys.
/// </summary>
public enum BoosterType
{
    Rock,
    Tar,
    Health,
    Spell,
    Attack,
    Shield,
    Mushroom,
    Score,
    Dino
}

/// <summary>
/// In ascending order of StaticData.ZoneThresholds.
/// </summary>
public enum Zone
{
    GreenMeadow,
    WildForest,
    Waterfalls,
    Wasteland,
    MesozoicRuins,
    Hills,
    TheIslands
}

/// <summary>
/// Names equal the SystemLanguage names and the top-level keys of Text/Languages.
/// </summary>
public enum LanguageType
{
    Bulgarian,
    English,
    Polish,
    Turkish,
    Hungarian,
    Russian,
    Romanian
}

/// <summary>
/// Stored as ints in the ActiveQuest1..3 keys; in the order of StaticData.QuestsByType.
/// </summary>
public enum QuestType
{
    CompleteLevel20,
    BuildAttack1,
    BuildAttack2,
    BuildAttack3,
    BuildSpell1,
    BuildSpell2,
    BuildSpell3,
    BuildShield1,
    BuildShield2,
    BuildShield3,
    BuildBoosters,
    Achieve2LevelsSameRun,
    Achieve3LevelsSameRun,
    CastTripleOfEachType,
    Achieve4LevelsSameRun,
    Collect300Rock,
    Collect400Rock,
    Collect500Rock,
    Collect300Tar,
    Collect400Tar,
    Collect500Tar,
    Use1Booster,
    Use2Boosters,
    Use3Boosters,
    Kill30Enemies,
    Kill40Enemies,
    Kill50Enemies,
    Match4TilesInRow,
    Match5TilesInRow
}

/// <summary>
/// The int indexes QuestScreenController.Icons. Star pays rock.
/// </summary>
public enum ResourceType
{
    Amber,
    Tar,
    Star
}

public enum RewardType
{
    ZoneDiscovered,
    Quest,
    FacebookWin,
    BuildingUnlocked,
    SkillUnlocked
}

public enum SkillType
{
    Buff,
    DamageOverTime,
    Attack,
    HelpfulEffect,
    Stun,
    Durability,
    Heal
}

public enum SkillPosition
{
    OverHeroHead,
    OverEnemyHead,
    OnHeroCenter,
    OnEnemyCenter,
    AtHeroFeet,
    AtEnemyFeet
}

public enum EnemyType
{
    Door,
    Bandit,
    Dino
}

public enum GameColor
{
    Green,
    Red,
    Gray,
    Brown,
    Yellow,
    Blue,
    Purple,
    Orange
}

/// <summary>
/// The int is the layer's sorting order; the name plus "s" is its container's name.
/// </summary>
public enum LevelLayer
{
    BackgroundMountain,
    FarMountain,
    NearMountain,
    BackgroundTree,
    NearTree,
    NearSkyObject,
    Focused,
    ForegroundObject,
    Terrain,
    Bonuses
}

/// <summary>
/// The int is the analytics custom-metric slot.
/// </summary>
public enum CustomMetric
{
    PlayerRock = 1,
    PlayerTar,
    Level,
    MatchesPerSecond,
    MatchedAttack,
    MatchedSpell,
    MatchedShield,
    MatchedDino,
    MatchedMushroom,
    MatchedRock,
    MatchedTar,
    PlayerHealth,
    Session_Duration
}

/// <summary>
/// The int is the analytics custom-dimension slot.
/// </summary>
public enum CustomDimension
{
    WeaponType = 1,
    SpellType,
    DinoType,
    ShieldType,
    BuildingType,
    SkillType,
    BoosterType
}
