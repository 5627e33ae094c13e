using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The building upgrade row of the Buildings panel: three level backdrops and sprites, their locks,
/// the next level's costs and the Upgrade button.
/// </summary>
public class UpgradePanelController : MonoBehaviour
{
    public Image[] Backdrops = new Image[3];
    public Image[] LevelSprites = new Image[3];
    public Image[] Locks = new Image[3];
    public Text TarCost;
    public Text RockCost;
    public Text UpgradeText;
    public Button UpgradeButton;
    public Image ButtonTopPart;
}
