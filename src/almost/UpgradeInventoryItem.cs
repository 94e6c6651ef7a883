/*
 * Entry subtype with an extra InUse field; its constructor sets the quantity through the property
 * while no container is attached yet.
 */
using UnityEngine;

namespace almost
{
    public class UpgradeInventoryItem : InventoryItem
    {
        public bool InUse;

        public UpgradeInventoryItem() { }

        public UpgradeInventoryItem(BI itm, int quantity, int quality)
        {
            Item = itm;
            Quantity = quantity;
            SimpleQuality = quality;
        }
    }
}
