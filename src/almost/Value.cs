/*
 * Value type asset that names a per-item stat, adds an id and a maxValue, and inherits display
 * formatting from ValueBase; ShopItem keys its values by this asset's type.
 */
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "GameValue/ValueType")]
    public class Value : ValueBase
    {
        public string valueName;
        public string ValueName
        {
            get
            {
                // Falls back to the enum name; an empty valueName with type WaterCapacity gives
                // "WaterCapacity".
                if (!string.IsNullOrEmpty(valueName))
                    return valueName;
                return type.ToString();
            }
        }
        public int id = -1;
        /// <summary>
        /// Unity stores enum fields as integers, so inserting or reordering members shifts what
        /// existing assets hold; add new members at the end.
        /// </summary>
        public enum Type
        {
            BoostGrow,
            BoostPotency,
            BoostQuality,
            BoostYield,
            Capacity,
            CureMites,
            CureMold,
            Durability,
            GrowTime,
            THC,
            PreventMites,
            PreventMold,
            WaterCapacity,
            WaterRemaining,
            Yield,
            ItemLevel,
            Quality,
            Speed,
            Cash,
            Popularity,
            Promo,
            CapacityWeed,
            CapacityCash,
            Mite,
            Mold,
            WaitTime,
            BoostSales,
            XP,
            Service,
            PreventMites2,
            Mite2,
            CureMites2,
        }
        public Type type;
        public int maxValue = 100;
    }
}
