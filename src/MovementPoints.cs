using UnityEngine;

/// <summary>
/// One waypoint of the hero's walk; speed and heroDirection are filled in when the leg starts.
/// </summary>
public class MovementPoints
{
    public Vector3 moveTo;
    public float speed;
    public byte heroDirection;
}
