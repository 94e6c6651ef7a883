using System.Collections.Generic;

namespace almost
{
    /// <summary>
    /// Record of a display or shelf: the objects on its spots and the item it is set to show.
    /// </summary>
    [System.Serializable]
    public class DisplayData : ItemData
    {
        public List<SpotData> placedItems = new List<SpotData>();
        public bool isActive;
        public bool isCounterActive;
        public InventoryItem defaultItem;
    }
}
