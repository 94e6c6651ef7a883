/*
 * Min reads the Capacity value directly, so an item without a Capacity value throws.
 */
using UnityEngine;

namespace almost
{
        [CreateAssetMenu(menuName = "Items/SetupItem")]
    public class SetupItem : ShopItem
    {
        public int Min
        {
            get { return GetValue(Value.Type.Capacity).value; }
        }
    }
}
