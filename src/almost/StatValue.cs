/*
 * Pairs a stat type with a current value and an optional maximum. The Stat asset is resolved
 * lazily through StatManager, and setting Stat also overwrites type.
 */
using UnityEngine;

namespace almost {
    [System.Serializable]
    public class StatValue {
        public Stat.Type type;
        public int value;
        public int maxValue = -1;

        public Stat stat;
        public Stat Stat {
            get {
                if (stat == null) {
                    stat = Singleton<StatManager>.Instance.GetStat(type);
                }
                return stat;
            }
            set {
                type = value.type;
                stat = value;
            }
        }

        public int MaxValue { 
            get {
                // A maxValue of 0 or below means the stat's range.y, truncated: with the default
                // -1 and a range of (0, 100), the maximum is 100.
                if(maxValue <= 0) {
                    return (int)Stat.range.y;
                }
                else {
                    return maxValue;
                } 
            } 
        }
    }
}
