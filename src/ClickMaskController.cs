using UnityEngine;

/// <summary>
/// A tutorial mask: it darkens the screen around its hole, so that only the hole takes taps.
/// </summary>
public class ClickMaskController : MonoBehaviour
{
}
