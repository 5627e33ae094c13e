using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One booster of the booster shop; its Animator takes Purchased, Return and Touched.
/// </summary>
public class BoosterItem : MonoBehaviour
{
    public BoosterType Type;
    public Text Name;
    public Text RockCost;
    public Text TarCost;
    public Text Status;
    public Text Description;
    public GameObject Lock;
    public GameObject CostPanel;
    public Image DescriptionPanel;
    public Image Icon;
    public Image Panel;
}
