using System.Collections.Generic;

namespace almost
{
    /// <summary>
    /// Record of a pot: the plant growing in it (null when empty) and its supplements.
    /// </summary>
    [System.Serializable]
    public class PotData : SpotData
    {
        public WeedData weed;
        public List<SupplementData> supplements = new List<SupplementData>();
    }
}
