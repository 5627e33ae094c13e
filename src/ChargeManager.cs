using System;
using System.Collections.Generic;

/// <summary>
/// Charges stored by tile type while the hero walks: a match of n tiles adds n - 2, up to MaxCharges
/// a type; using a type spends all of its charges.
/// </summary>
public static class ChargeManager
{
    public const int MaxCharges = 3;

    public static Dictionary<int, int> ChargesByType = new Dictionary<int, int>();

    public static event Action OnChargesAdded;
    public static event Action OnChargesUsed;

    public static void AddCharge(int amount, int type)
    {
        if (amount <= 0)
            return;
        int current;
        ChargesByType.TryGetValue(type, out current);
        ChargesByType[type] = Math.Min(MaxCharges, current + amount);
        var handler = OnChargesAdded;
        if (handler != null) handler();
    }

    /// <summary>
    /// Spends every charge of the type and returns how many there were.
    /// </summary>
    public static int UseCharges(int type)
    {
        int charges;
        ChargesByType.TryGetValue(type, out charges);
        ChargesByType[type] = 0;
        var handler = OnChargesUsed;
        if (handler != null) handler();
        return charges;
    }

    public static void PurgeCharges()
    {
        ChargesByType.Clear();
    }

    public static int ChargeCount(TileType type)
    {
        int charges;
        ChargesByType.TryGetValue((int)type, out charges);
        return charges;
    }
}
