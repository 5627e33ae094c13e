using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Rewards {

	static Queue<RewardData> rewards = null;
	private static int oldRewardCount = 0;

	public static int TotalCount {
		get {
			return rewards.Count;
		}
	}

	public static int UnshownCount {
		get {
			return RewardsPanel.Instance.RewardCount;
		}
	}

	public static bool ShouldShow {
		get {
			return RewardsPanel.Instance.ShouldShow;
		}
	}

	static RewardsPanel Panel{
		get{
			return RewardsPanel.Instance;
		}
	}

	public static void Initialize(){

		// The previous count is kept before re-evaluating, so MoreRewardsAvailable can tell
		// whether this evaluation found more rewards than the last one.
		oldRewardCount = rewards == null ? 0 : rewards.Count;
		
		rewards = RewardAsserter.EvaluateRewards ();
	}

	public static void Show(){

		// Nothing can be shown before the first Initialize. The panel takes a copy to draw from,
		// so the counts here stay whole.
		if (rewards == null)
			return;
		
		Panel.BeginRewards (new Queue<RewardData>(rewards));
	}

	public static void Stop(){
		Panel.StopRewards ();
	}

	public static void Next(){
		Panel.NextReward ();
	}

	public static bool MoreRewardsAvailable {
		get {
			return rewards.Count > oldRewardCount;
		}
	}
}
