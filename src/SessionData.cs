/// <summary>
/// Declares the lifetime gameplay counters, each backed by PlayerPrefs under the string given to
/// its constructor. The stored key is that string, not the field name, so TimesUsedResurrection
/// saves under "TimesUsedRessurection"; renaming a field keeps the saved data, while changing a
/// string starts that counter from zero. Each one is built with the one-argument constructor, which
/// writes and saves its current total once when the class is first used. Adding to SessionVal
/// raises the stored total by the same amount.
/// </summary>
public static class SessionData
{
    public static PersistentInt KilledEnemies = new PersistentInt("KilledEnemies");
    public static PersistentInt BeatLevels = new PersistentInt("BeatLevels");
    public static PersistentInt ConsumedBoosters = new PersistentInt("ConsumedBoosters");
    public static PersistentInt TimesWentToJungle = new PersistentInt("TimesWentToJungle");
    public static PersistentInt BuildingsRebuilt = new PersistentInt("BuildingsRebuilt");
    public static PersistentInt TimesMatchedFour = new PersistentInt("TimesMatchedFour");
    public static PersistentInt TimesMatchedFive = new PersistentInt("TimesMatchedFive");
    public static PersistentInt TimesMatchedSixOrMore = new PersistentInt("TimesMatchedSixOrMore");
    public static PersistentInt EnemiesKilledWithDinoOnly = new PersistentInt("EnemiesKilledWithDinoOnly");
    public static PersistentInt EnemiesKilledWithSpellOnly = new PersistentInt("EnemiesKilledWithSpellOnly");
    public static PersistentInt EnemiesKilledWithAttackOnly = new PersistentInt("EnemiesKilledWithAttackOnly");
    public static PersistentInt TimesUsedResurrection = new PersistentInt("TimesUsedRessurection");
    public static PersistentInt TimesUsedDoveBoots = new PersistentInt("TimesUsedDoveBoots");
    public static PersistentInt ChainCount = new PersistentInt("ChainCount");
    public static PersistentInt TimesUsedAllOffensiveBoosters = new PersistentInt("TimesUsedAllOffensiveBoosters");
    public static PersistentInt TimesUsedAllGatheringBoosters = new PersistentInt("TimesUsedAllGatheringBoosters");
    public static PersistentInt TimesUsedAllBoosters = new PersistentInt("TimesUsedAllBoosters");
}
