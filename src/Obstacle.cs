/*
 * Holds one obstacle's game object, its monster and id, hit points, damage-over-time and frozen
 * state, and flags for damage kinds used; SkeletonAnimation looks the component up on every read.
 */
using UnityEngine;

public class Obstacle 
{
    public GameObject theObstacle;
    public Monster theMonster;
    public int MonsterId;
    
    public SkeletonAnimation SkeletonAnimation
    {
        get { return theObstacle.GetComponent<SkeletonAnimation>(); }
    }
    
    public float HP = 0;
    public float InitialHP = 0;
    
    public bool DamageOverTime = false;
    public float DOTTimeout = 0.0f;
    public float DOTDamage = 0.0f;
    public bool Frozen = false;
    public bool NotificationSpawned = false;
    
    public bool UsedPoison;
    public bool UsedPhysical;
    public bool UsedMagical;
}
