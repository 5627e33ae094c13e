using System;

public class Monster
{
    public string Name;
    public EnemyType Type;
    public string Weapon;
    public float HP;
    public float PoisonTime;
    public float FreezeTime;

    public int Id
    {
        get;
        set;
    }
    public float AttackTime;
    public byte Armor;
    public byte MagicalResistance;
    public byte Damage;
    /// <summary>
    /// Offset the hit text and healthbar etc. Should be relative to the height of the enemy's hit center
    /// </summary>
    public float OffsetY;

    /// <summary>
    /// Takes a level and returns a chance.
    /// </summary>
    public Func<float, float> ChanceByLevel;
    public GameResources Reward;


    /// <summary>
    /// Higher value gives bigger knockback when hit.
    /// </summary>
    public float DistanceToHero = 1.9f;
}
