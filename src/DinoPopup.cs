using UnityEngine;

/// <summary>
/// The popup shown when the dino is unlocked; while it is up, taps on the village are ignored.
/// </summary>
public class DinoPopup : MonoBehaviour
{
    public static bool HasPoppedUp;
}
