/*
 * Pot shop item exposing its WaterCapacity value, or 0 when that value is absent.
 */
using UnityEngine;

namespace almost
{
        [CreateAssetMenu(menuName = "Items/PotItem")]
    public class PotItem : ShopItem
    {
        public int WaterCapacity
        {
            get { return GetRealValue(Value.Type.WaterCapacity); }
        }
    }
}
