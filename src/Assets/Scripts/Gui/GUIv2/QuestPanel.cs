/*
 * Holds the inspector-assigned images, texts and button of one quest row, which
 * QuestScreenController fills in or hides per quest in UpdatePanels.
 */
using UnityEngine.UI;

namespace Assets.Scripts.Gui.GUIv2
{
    public class QuestPanel : UnityEngine.MonoBehaviour
    {
        public Image QuestIcon;
        public Image RewardIcon;
        public Image ButtonTopIcon;
        public Text RewardLabel;
        public Text RewardAmount;
        public Text ProgressText;
        public Text QuestObjective;
        public Text FinishedText;
        public Button SuccessButton;
        public Text ButtonText;
    }
}
