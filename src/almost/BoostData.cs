/*
 * Holds one boost or infection entry and can work out its remaining time from a pot.
 * UpdateTimeRemaining averages the timeRemaining of the pot's supplements whose item has this
 * entry's value type and still has time left.
 */
using System;
using UnityEngine;

namespace almost
{
    [System.Serializable]
    public class BoostData
    {
        public Value valueType;
        public int boostAmount;
        public int timeReamining;
        public bool displayNameOnly; //used for infections, so that they don't get absolutely spammed over time

        public void UpdateTimeRemaining(PotData Data)
        {
            // Entries flagged this way keep whatever timeReamining they were given.
            if (displayNameOnly) { return; }

            float sumTime = 0;
            int capCount = 0;
            for (int i = 0; i < Data.supplements.Count; i++)
            {
                SupplementData sd = Data.supplements[i];
                ShopItem value = sd.Item as ShopItem;

                if (value.GetValue(this.valueType.type) != null)
                {
                    if (sd.timeRemaining > 0)
                    {
                        sumTime += sd.timeRemaining;
                        capCount += 1;
                    }
                }
            }

            if (capCount > 0)
            {
                // Truncated average: supplements with 10 and 15 left give 12, and no matching
                // supplement gives 0.
                timeReamining = (int)(sumTime / (float)capCount);
            }
            else
            {
                timeReamining = 0;
            }
        }
    }
}
