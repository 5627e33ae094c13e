/*
 * Serializable bundle of game currencies, with arithmetic for combining costs and rewards, an
 * amber price for the whole bundle and an affordability check. Each operator builds a new instance
 * and carries only Amber, Tar, Rock and Points. Experience and Rank are left at their defaults,
 * and subtraction keeps the left side's Points unchanged.
 */
using UnityEngine;
using System;

[Serializable]
public class GameResources
{
    public int Amber;
    public int Rock;
    public int Tar;
    public int Experience;
    public int Points;
    public byte Rank;

    public override string ToString()
    {
        return string.Format("Amber : {0}, Tar : {1}, Rock : {2}, Points {3}", Amber, Tar, Rock, Points);
    }

    /// <summary>
    /// The amber this costs: its amber plus what its rock and tar are worth, at
    /// StaticData.AmberForResourcesConversionRate resources per amber, rounded up.
    /// </summary>
    public int GetAmberCost()
    {
        int val1 = Amber + Mathf.CeilToInt((Rock + Tar) / StaticData.AmberForResourcesConversionRate);

        return val1;
    }


    public static GameResources Lerp(GameResources one, GameResources two, float t)
    {
        // Blends field by field: t = 0 gives one's values and t = 1 gives two's. Each scaled part
        // is truncated to int before summing, so Amber 10 and 20 at t = 0.5 gives 5 + 10 = 15.
        return one * (1 - t) + two * t;
    }


    /// <summary>
    /// Whether these resources cover the other's amber, rock and tar.
    /// </summary>
    public bool CanBuy(GameResources other)
    {
        // Points, Experience and Rank play no part in affordability.
        return Amber >= other.Amber && Rock >= other.Rock && Tar >= other.Tar;
    }

    public static GameResources operator +(GameResources one, GameResources two)
    {
        return new GameResources
        {
            Amber = one.Amber + two.Amber,
            Tar = one.Tar + two.Tar,
            Rock = one.Rock + two.Rock,
            Points = one.Points + two.Points
        };
    }

    public static GameResources operator -(GameResources one, GameResources two)
    {
        return new GameResources
        {
            Amber = one.Amber - two.Amber,
            Tar = one.Tar - two.Tar,
            Rock = one.Rock - two.Rock,
            Points = one.Points
        };
    }

    public static GameResources operator *(GameResources one, float two)
    {
        return new GameResources
        {
            Amber = (int)(one.Amber * two),
            Tar = (int)(one.Tar * two),
            Rock = (int)(one.Rock * two),
            Points = (int)(one.Points * two)
        };
    }
}
