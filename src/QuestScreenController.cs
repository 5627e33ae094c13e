/*
 * Shows the active quests, one QuestPanel each, and the big reward given once all of them are
 * finished. UpdatePanels pairs Panels[i] with StaticData.ActiveQuests[i] and the 1-based
 * IsQuestFinished(i + 1), drawing either the open state with progress or the finished state with a
 * tick; FinishQuest completes one quest through QuestManager and redraws. Start must build
 * IconsByType before UpdatePanels runs, since every panel looks its quest icon up there.
 */
using System.Collections.Generic;
using Assets.Scripts.Gui.GUIv2;
using UnityEngine;
using UnityEngine.UI;

class QuestScreenController : MonoBehaviour
{
    public Text RewardButtonText;
    public Button BigRewardButton;
    public Text GuideText;
    public QuestPanel[] Panels;
    public QuestType[] Types;
    public Sprite[] Icons;
    public Sprite[] QuestImages;
    public Sprite TickMark;
    public Sprite TopButtonPart;

    public Dictionary<QuestType, Sprite> IconsByType;

    public void Start()
    {
        IconsByType = new Dictionary<QuestType, Sprite>();

        // Types and QuestImages are parallel arrays: QuestImages needs at least Types.Length
        // entries, and a repeated type makes Dictionary.Add throw.
        for (int i = 0; i < Types.Length; i++)
        {
            IconsByType.Add(Types[i], QuestImages[i]);
        }
    }

    public void CollectBigReward()
    {
        // The flag makes the reward pay out only once; later calls do nothing.
        if (StaticData.IsBigQuestFinished) return;

        RewardButtonText.text = string.Empty;
        BigRewardButton.GetComponent<Animator>().SetTrigger("Finish");
        CurrencyManager.AddResources(StaticData.BigRewardResources, 0f, 1.5f);
        StaticData.IsBigQuestFinished = true;
    }

    public void UpdatePanels()
    {
        // Starts true and is cleared by any unfinished quest, so with no panels the big reward
        // button shows.
        bool questsFinished = true;

        for (int i = 0; i < Panels.Length; i++)
        {
            Quest quest = StaticData.ActiveQuests[i];

            if (!StaticData.IsQuestFinished(i + 1))
            {
                Panels[i].QuestObjective.text = quest.ObjectiveString;
                Panels[i].RewardAmount.text = quest.RewardAmount.ToString();
                Panels[i].RewardLabel.text = LanguageManager.Get("reward") + ": ";
                Panels[i].RewardIcon.sprite = Icons[(int)quest.RewardType];
                Panels[i].QuestIcon.sprite = IconsByType[quest.Type];
                Panels[i].ProgressText.text = string.Format("{0}/{1}", quest.Value(), quest.Threshold);
                Panels[i].ButtonText.text = LanguageManager.Get("complete");
                Panels[i].RewardIcon.gameObject.SetActive(true);
                Panels[i].RewardLabel.gameObject.SetActive(true);
                Panels[i].RewardAmount.gameObject.SetActive(true);
                Panels[i].QuestObjective.gameObject.SetActive(true);
                Panels[i].FinishedText.gameObject.SetActive(false);
                Panels[i].ButtonTopIcon.sprite = TopButtonPart;
                // A quest that is complete but not yet finished hides its progress and shows the
                // success button in its place.
                Panels[i].ProgressText.gameObject.SetActive(!quest.IsComplete);
                Panels[i].SuccessButton.gameObject.SetActive(quest.IsComplete);
                Panels[i].SuccessButton.interactable = true;
                questsFinished = questsFinished && StaticData.IsQuestFinished(i + 1);
            }
            else
            {
                Panels[i].FinishedText.text = quest.ObjectiveString;
                Panels[i].ButtonTopIcon.sprite = TickMark;
                Panels[i].QuestIcon.sprite = IconsByType[quest.Type];
                Panels[i].RewardIcon.gameObject.SetActive(false);
                Panels[i].RewardLabel.gameObject.SetActive(false);
                Panels[i].RewardAmount.gameObject.SetActive(false);
                Panels[i].QuestObjective.gameObject.SetActive(false);
                Panels[i].FinishedText.gameObject.SetActive(true);
                Panels[i].SuccessButton.interactable = false;
                Panels[i].ButtonText.text = string.Empty;
            }
        }

        GuideText.gameObject.SetActive(!questsFinished);
        BigRewardButton.gameObject.SetActive(questsFinished);
    }

    public void FinishQuest(int num)
    {
        VillageSoundManager.Instance.Play(VillageSoundManager.Instance.BuyWeaponSound);

        // num is the 0-based panel index; the finish animation plays even when the quest is
        // already finished, but CompleteQuest only runs for an unfinished one.
        Panels[num].GetComponent<Animator>().SetTrigger("Finish");

        if (!StaticData.IsQuestFinished(num + 1))
        {
            QuestManager.CompleteQuest(num);
        }

        UpdatePanels();
    }
}
