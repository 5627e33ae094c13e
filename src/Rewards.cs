using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Rewards {

	static Queue<RewardData> datas = null;
	private static int oldRewardCount = 0;

	public static int TotalCount {
		get {
			return datas.Count;
		}
	}

	public static int UnshowedCount {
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
		oldRewardCount = datas == null ? 0 : datas.Count;
		
		datas = RewardAsserter.EvaluateRewards ();
	}

	public static void Show(){

		// Nothing can be shown before the first Initialize. The panel takes a copy to draw from,
		// so the counts here stay whole.
		if (datas == null)
			return;
		
		Panel.BeginRewards (new Queue<RewardData>(datas));
	}

	public static void Stop(){
		Panel.StopRewards ();
	}

	public static void Next(){
		Panel.NextReward ();
	}

	public static bool MoreRewardsAvailable {
		get {
			return datas.Count > oldRewardCount;
		}
	}
}
