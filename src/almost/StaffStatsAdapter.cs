/*
 * Forwards a stat update to every row, and each row works out for itself whether the stat type
 * concerns it.
 */
using UnityEngine;

namespace almost
{
    public class StaffStatsAdapter : ListAdapter<StatValue>
    {
        public void UpdateStat(Stat.Type type, int value, int maxValue, float frequency)
        {
            // Every holder must be a StatValueBar, because the cast result is used without a
            // check.
            foreach (ItemHolder<StatValue> item in holders)
            {
                (item as StatValueBar).UpdateValue(type, value, maxValue, frequency);
            }
        }
    }
}
