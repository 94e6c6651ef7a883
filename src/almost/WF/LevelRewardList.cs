/*
 * An asset holding the list of level rewards. Each reward's awarded flag is stored in VSS under a
 * key built from its level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost.WF {
	[CreateAssetMenu(fileName = "WFRewardList", menuName = "WeedFactory/RewardList", order = 1)]
	public class LevelRewardList : ScriptableObject {
		public List<LevelReward> rewards = new List<LevelReward>();
		[ContextMenu("Set rewards Levels")]
		void SetLevel()
		{
			// Numbers the rewards in list order starting at 2. Index 0 becomes level 2 and index 3
			// becomes level 5.
			for (int i = 0; i < rewards.Count; i++)
			{
				rewards[i].level = i + 2;
			}
		}
	}

	[System.Serializable]
	public class LevelReward {
		public WFItem rewardItem;
		public int level = -1;
		public int cash;
		public bool IsAwarded {
			get
			{
				// The key looks like "Reward_5". Rewards with the same level share one flag, and
				// the flag reads false until it is set.
				return VSS.Get<bool>("Reward_" + level, false);
			}
			set
			{
				VSS.Set<bool>("Reward_" + level, value);
			}
		}
	}
}
