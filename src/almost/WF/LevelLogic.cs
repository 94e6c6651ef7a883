/*
 * Converts a player's total XP into a level and a progress fraction. SetXP stores the total and
 * reports progress. It then levels up repeatedly while the total reaches the next level's
 * threshold, and each level-up sends onLevelUp followed by fresh progress through onXPChanged.
 */
using System;
using UnityEngine;
using com.ootii.Messages;

namespace almost.WF
{

    [Serializable]
    public class LevelLogic
    {
        public float baseXP = 100;
        public float percentIncrease = 1.08f;

        public void SetXP(GameData data, int xp)
        {
            data.xp = xp;
            UpdateXP(data);
            CheckLevelUP(data);
        }

        public int GetXPForLevel(int level)
        {
            // The threshold for level n is WhackXP(n-1): with the default fields, level 1 needs 0,
            // level 2 needs 100 and level 3 needs 216 (two passes of 100 * 1.08).
            return WhackXP(level-1);         // Exponential increase in XP required at each level
        }

        private int WhackXP(int level)
        {
            float xp = 0;
            for (int levelCount = 1; levelCount <= level; levelCount++)
            {
                xp += baseXP * Mathf.Pow(percentIncrease, level - 1); // Exponential increase in XP required at each level
            }
            return Mathf.FloorToInt(xp); // Round off the required XP
        }

        private void CheckLevelUP(GameData data)
        {
            while (data.xp >= GetXPForLevel(data.level + 1)) // Level up while player has enough XP
            {
                DoLevelUp(data);
            }
        }

        public void DoLevelUp(GameData data)
        {
            data.level += 1;
            MessageDispatcher.SendMessage(this, "onLevelUp", data.level, .1f);
            UpdateXP(data);
        }

        public void UpdateXP(GameData data)
        {
            // Fraction of the way from the current level's threshold to the next: 158 XP at level
            // 2 gives (158-100)/(216-100) = 0.5.
            float progress = (float)(data.xp - GetXPForLevel(data.level)) / (float)(GetXPForLevel(data.level + 1) - GetXPForLevel(data.level));
            MessageDispatcher.SendMessage(this, "onXPChanged", new XPData { progress = progress, level = data.level }, 0);
        }

        private void GetLevelRange()
        {
            for (int level = 0; level < 50; level++)
            {
                Debug.Log("Level #" + level + " ---- XP Required: " + (GetXPForLevel(level + 1) - GetXPForLevel(level)));
            }
        }
    }
}
