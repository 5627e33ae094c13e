/*
 * Builds the rewards earned between StaticData.PlayerStartLevel and the current level, in a fixed
 * order: zones reached, completed quests not yet finished, Facebook friends overtaken, then
 * building and skill unlocks. Each call replaces the static queue, and ParseRewardId adds to the
 * queue of the call in progress.
 */
using System.Collections.Generic;
using UnityEngine;

public static class RewardAsserter {
   
	private static Queue<RewardData> queuedRewards;
   
	public static Queue<RewardData> EvaluateRewards(){
		queuedRewards = new Queue<RewardData>();

		int prevLevel = StaticData.PlayerStartLevel;
		int newLevel = StaticData.CurrentPlayerLevel;

		foreach(KeyValuePair<Zone, int> pair in StaticData.ZoneThresholds){
			// A threshold counts when it is above the start level and at or below the new level,
			// e.g. start 10 and new 20 counts 14 but not 10.
			if(pair.Value <= newLevel && pair.Value > prevLevel){
				queuedRewards.Enqueue(new RewardData{RewardType = RewardType.ZoneDiscovered, Zone = pair.Key});
			}
		}

		for(int i = 0; i < StaticData.ActiveQuests.Length; i++){
			// Quest ids are one-based, so the id is the array index plus one.
			int id = i + 1;

			if(StaticData.ActiveQuests[i].IsComplete && !StaticData.IsQuestFinished(id))
				queuedRewards.Enqueue(new RewardData{Quest = StaticData.ActiveQuests[i], RewardType = RewardType.Quest});
		}

		if(FB.IsInitialized && FB.IsLoggedIn){
			
			List<FBUser> beatenFriends = new List<FBUser>();

			foreach(KeyValuePair<string, FBUser> pair in StaticData.FacebookFriends){
				// Both bounds are strict here, unlike the zone and unlock checks; every friend
				// passed goes into a single reward.
				if(pair.Value.Ranking.scoreValue < newLevel && pair.Value.Ranking.scoreValue > prevLevel){
					beatenFriends.Add(pair.Value);
				}
			}
			
			if(beatenFriends.Count > 0){
				queuedRewards.Enqueue(new RewardData{OvertakenPlayers = beatenFriends.ToArray(), RewardType = RewardType.FacebookWin});
			}
		}

		foreach (KeyValuePair<string, int> unlockPair in StaticData.UnlockLevelsById){
			if(unlockPair.Value > prevLevel && unlockPair.Value <= newLevel)
				ParseRewardId(unlockPair.Key);
		}

		return queuedRewards;
	}

	/// <summary>
	/// One id can yield both a building reward and a skill reward. The weapon search goes on past
	/// the first weapon holding the skill, since break only leaves the inner loop, so the last
	/// match in dictionary order is kept; the building search for that weapon works the same way,
	/// and either can stay null.
	/// </summary>
	static void ParseRewardId(string id){

		foreach (KeyValuePair<string, VillageBuildingV2> buildingPair in StaticData.VillageBuildings) {
			if(buildingPair.Value.Id == id){
				queuedRewards.Enqueue(new RewardData{Building = buildingPair.Value, RewardType = RewardType.BuildingUnlocked});
				break;
			}
		}

		foreach (KeyValuePair<string, SkillV2> skillPair in StaticData.Skills) {
			if(skillPair.Value.Id == id){

				WeaponV2 weapon = null;
				VillageBuildingV2 building = null;

				foreach (KeyValuePair<string, WeaponV2> wepPair in StaticData.Weapons) {
					if(wepPair.Value.Skills != null){
						foreach (var skill in wepPair.Value.Skills) {
							if(skill.Id == skillPair.Value.Id){
								weapon = wepPair.Value;
								break;
							}
						}
					}
				}

				foreach (KeyValuePair<string, VillageBuildingV2> bPair in StaticData.VillageBuildings) {
					if(bPair.Value.Weapons != null){
						foreach (var weap in bPair.Value.Weapons) {
							if(weapon != null && weap.Id == weapon.Id){
								building = bPair.Value;
								break;
							}
						}
					}
				}

				queuedRewards.Enqueue(new RewardData{Skill = skillPair.Value, RewardType = RewardType.SkillUnlocked, Weapon = weapon, Building = building});
			}
		}
	}
}
