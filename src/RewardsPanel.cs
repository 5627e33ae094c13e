/*
 * Shows reward entries one at a time on an animated panel. BeginRewards takes a queue and shows
 * its first entry; NextReward only triggers the Next animation, and the following entry is drawn
 * by UpdatePanel when OnTransitionCentered runs. StopRewards clears the queue and sets ShouldShow
 * false, so a later BeginRewards shows only entries beyond the count already shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

internal class RewardsPanel : MonoBehaviour {

	public Image MainIcon;
	public Image BigIcon;
	public Image SubIcon;

	public GameObject GetFromParent;
	public Image GetFromImage;
	
	public Sprite[] ZoneImages;
	public Sprite[] QuestImages;
	public Sprite[] BuildingImages;
	public StaticData.BuildingId[] BuildingIds;

	public Sprite BackgroundBigImage;

	public Dictionary<StaticData.BuildingId, Sprite> BuildingSpriteById;

	[HideInInspector]
	public bool ShouldShow = true;

	private int lastRewardCount;

	/// <summary>
	/// Entries still waiting to be shown, with the current one already removed.
	/// </summary>
	public int RewardCount {
		get {
			return queuedRewards.Count;
		}
	}

	public Text Description;
	public Text Headline;
	public Animator PanelAnimator;

	//Dataset
	private Queue<RewardData> queuedRewards;
	public static RewardsPanel Instance;

	void Start(){

		BuildingSpriteById = new Dictionary<StaticData.BuildingId, Sprite>();
		// BuildingIds and BuildingImages are paired by index, so they need the same length, and a
		// duplicate id makes Add throw.
		for (int i = 0; i < BuildingIds.Length; i++) {
			BuildingSpriteById.Add(BuildingIds[i], BuildingImages[i]);
		}

		if (Instance == null) {
			Instance = this;
		} else {
			Destroy (this);
		}
	}
	
	public void BeginRewards(Queue<RewardData> rewards){
		if (ShouldShow && rewards.Count > 0) {
				
			queuedRewards = rewards;
			lastRewardCount = queuedRewards.Count;

			PanelAnimator.SetTrigger("Start");
			UpdatePanel ();
				
		} else if (rewards.Count > lastRewardCount) {
			ShouldShow = true;
			
				queuedRewards = rewards;
			int totalCount = queuedRewards.Count;
				for (int i = lastRewardCount; i > 0 ; i--) {
					queuedRewards.Dequeue();
				}
			lastRewardCount = totalCount;
			
			PanelAnimator.SetTrigger("Start");
			UpdatePanel();
		}
	}

	public void NextReward(){
		
		// An empty queue ends the sequence instead of animating to nothing.
		if(queuedRewards.Count <= 0){
			StopRewards();
			return;
		}
		
		PanelAnimator.SetTrigger("Next");

	}

	public void StopRewards(){
		ShouldShow = false;
		queuedRewards = new Queue<RewardData>();
		PanelAnimator.SetTrigger("End");
	}
	
	public void UpdatePanel(){

		// Takes the next entry off the queue, so callers must make sure it is not empty.
		var data = queuedRewards.Dequeue();
		
		switch (data.RewardType) {
			case RewardType.BuildingUnlocked:
				MainIcon.gameObject.SetActive(true);
				BigIcon.gameObject.SetActive(true);
				SubIcon.gameObject.SetActive(false);
				GetFromParent.SetActive(false);

				MainIcon.sprite = StaticData.GetImage(data.Building.BuildingLevels[data.Building.Level]);
				BigIcon.sprite = BackgroundBigImage;
				Headline.text = LanguageManager.Get("building-unlocked");
				Description.text = LanguageManager.Get("level") + " " + data.Building.Level;
				break;

			case RewardType.ZoneDiscovered:
				MainIcon.gameObject.SetActive(true);
				SubIcon.gameObject.SetActive(false);
				GetFromParent.SetActive(false);
				BigIcon.gameObject.SetActive(false);

				// Every zone uses the first zone image; only the text names the zone.
				MainIcon.sprite = ZoneImages[0];
				Headline.text = LanguageManager.Get("zone-discovered");
				Description.text = data.Zone.ToString();
				break;

			case RewardType.SkillUnlocked:
				MainIcon.gameObject.SetActive(true);
				GetFromParent.SetActive(data.Building != null);
				SubIcon.gameObject.SetActive(data.Weapon != null);
				BigIcon.gameObject.SetActive(true);

				BigIcon.sprite = BackgroundBigImage;
				MainIcon.sprite = StaticData.GetImage(data.Skill.SkillIconPath);
				if (data.Weapon != null)
					SubIcon.sprite =  StaticData.GetImage(data.Weapon.WeaponIconPath);
				if (data.Building != null)
					GetFromImage.sprite = BuildingSpriteById[data.Building.BuildingNumber];
				
				Headline.text = LanguageManager.Get("skill-unlocked");
				Description.text = data.Skill.Name;
				break;

			case RewardType.FacebookWin:
				MainIcon.gameObject.SetActive(true);
				BigIcon.gameObject.SetActive(false);
				// Only the first overtaken friend is shown, though the entry may hold several.
				MainIcon.sprite = data.OvertakenPlayers[0].picture;
				SubIcon.gameObject.SetActive(false);
				GetFromParent.SetActive(false);
				
				Headline.text = "You beat your friend!";
				Description.text = data.OvertakenPlayers[0].FirstName;
				break;

			case RewardType.Quest:
				BigIcon.gameObject.SetActive(true);
				MainIcon.gameObject.SetActive(false);
				SubIcon.gameObject.SetActive(false);
				GetFromParent.SetActive(false);

				Headline.text = LanguageManager.Get("quest-completed");
				// Quest art is a random pick from QuestImages each time.
				BigIcon.sprite = QuestImages[Random.Range(0, QuestImages.Length)];
				Description.text = data.Quest.ObjectiveString;
				break;

			default:
				break;
		}

	}

	public void OnTransitionCentered(){
		if (queuedRewards.Count > 0)
			UpdatePanel ();
	}
}
