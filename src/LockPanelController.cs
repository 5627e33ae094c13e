using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown over the skills of a weapon the player does not own yet: why, and what unlocking costs.
/// </summary>
public class LockPanelController : MonoBehaviour
{
    public Text Header;
    public Text ErrorText;
    public Text RockCost;
    public Text TarCost;
    public GameObject CostParent;
    public Button Button;
    public Image WeaponIcon;
}
