using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    /// <summary>
    /// Record of a growing plant. The outbreak times (mite, mite2, mold) are -1 when there is no
    /// outbreak; their *Progress fields count the time passed since the plant started.
    /// </summary>
    [System.Serializable]
    public class WeedData : ItemData
    {
        public float growTime;
        public float growProgress;
        public float growYield;
        public float waterRemaining;
        public float mite = -1;
        public float mold = -1;
        public float miteProgress;
        public float moldProgress;
        public List<SupplementData> supplements = new List<SupplementData>();
        public float mite2 = -1;
        public float miteProgress2;
        public bool infected;

        /// <summary>
        /// Grown share, 0 to 1: the boosted time grown over the strain's grow time.
        /// </summary>
        public float Progress
        {
            get { return growTime > 0 ? Mathf.Clamp01(growProgress / growTime) : 0; }
        }

        public new StrainItem Item
        {
            get { return base.Item as StrainItem; }
            set { base.Item = value; }
        }
    }
}
