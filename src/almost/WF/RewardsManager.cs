/*
 * Handles "onLevelUp", whose data is the new level as an int. For each configured reward at that
 * level that has not yet been awarded, it marks the reward awarded and sends "onReward" with it.
 * If nothing was sent, it builds a reward for that level from the product at the current unlock
 * level and sends that instead.
 */
using UnityEngine;
using com.ootii.Messages;

namespace almost.WF {
	public class RewardsManager : MonoBehaviour {
		
		public MR mr;
		public LevelRewardList rewardsList;

		void OnEnable () {
			MessageDispatcher.AddListener("onLevelUp", OnLevelUp);
		}
		void OnDisable () {
			MessageDispatcher.RemoveListener("onLevelUp", OnLevelUp);
		}

		void OnLevelUp(IMessage message)
		{
			bool hasReward = false;
			int level = (int)message.Data;
			for (int i = 0; i < rewardsList.rewards.Count; i++)
			{
				if(rewardsList.rewards[i].level == level)
				{
					if(!rewardsList.rewards[i].IsAwarded)
					{
						// The flag is set before sending, so a second level-up to the same level
						// cannot award the reward again.
						rewardsList.rewards[i].IsAwarded = true;
						// A missing item is filled in from the current unlock level. This writes
						// into the list asset's entry.
						if(rewardsList.rewards[i].rewardItem == null) rewardsList.rewards[i].rewardItem = WFDB.GetProductLevel(mr.productUnlock.CurrentLevel);
						MessageDispatcher.SendMessage(this, "onReward", rewardsList.rewards[i], 0f);
						hasReward = true;
					}
				}
			}
			// Falls back to a generated reward when no entry exists for the level, and also when
			// the entry was already awarded. For example, a second "onLevelUp" for level 5 still
			// sends a reward.
			if(hasReward) return;

			LevelReward reward = new LevelReward() {
				rewardItem = WFDB.GetProductLevel(mr.productUnlock.CurrentLevel),
				level = level
			};
			MessageDispatcher.SendMessage(this, "onReward", reward, 0f);
		}
	}
}
