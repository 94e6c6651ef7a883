using System.Collections.Generic;

namespace almost
{
    /// <summary>
    /// Record of a grow setup: its pots and components. water, light and nutrients are kept only
    /// for the saves that hold them.
    /// </summary>
    [System.Serializable]
    public class SetupData : ItemData
    {
        public List<PotData> pots = new List<PotData>();
        public List<ComponentData> attachedComponents = new List<ComponentData>();
        public int water;
        public int light;
        public int nutrients;
    }
}
