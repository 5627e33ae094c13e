/// <summary>
/// Holds the daily quest counters, each stored in PlayerPrefs under its own key and constructed
/// with a session value of 0 so that creating them does not change the saved totals; ResetAll
/// zeroes only the stored totals and leaves session values as they are.
/// </summary>
public static class QuestData
{

    public static PersistentInt TarGatheredToday = new PersistentInt("TarGatheredToday", 0);
    public static PersistentInt RockGatheredToday = new PersistentInt("RockGatheredToday", 0);
    public static PersistentInt BoostersUsedToday = new PersistentInt("BoostersUsedToday", 0);
    public static PersistentInt LevelsGoneToday = new PersistentInt("LevelsGoneToday", 0);
    public static PersistentInt NumberOfEnemiesKilledToday = new PersistentInt("NumberOfEnemiesKilledToday", 0);

    public static void ResetAll()
    {
        TarGatheredToday.PersistentVal = 0;
        RockGatheredToday.PersistentVal = 0;
        BoostersUsedToday.PersistentVal = 0;
        LevelsGoneToday.PersistentVal = 0;
        NumberOfEnemiesKilledToday.PersistentVal = 0;
    }

}
