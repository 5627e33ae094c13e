using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A weapon or skill card of the Buildings panel; its Animator (FlyIn, Unlock, Learn, WeaponUp) is
/// the one on the card.
/// </summary>
public class SkillController : MonoBehaviour
{
    public Text RockCost;
    public Text TarCost;
    public Text Name;
    public Text Description;
    public Text ButtonText;
    public Text LevelText;
    public Image RockIcon;
    public Image TarIcon;
    public Image Icon;
    public Image ButtonTopPart;
    public Button Button;
    public SkillLockPanel LockPanel;

    public Animator Animator
    {
        get { return GetComponent<Animator>(); }
    }

    /// <summary>
    /// Shows the weapon's upgrade level, 0 to 13.
    /// </summary>
    public void SetLevel(int level)
    {
        LevelText.text = level + "/13";
    }
}
