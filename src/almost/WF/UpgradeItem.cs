/*
 * Upgrade asset whose behaviour depends on its type and purchased level. It maps a level to a
 * starting product, a delivery time in seconds or an idle cap in hours, and builds the shop
 * description and preview from these.
 */
using System;
using UnityEngine;

namespace almost.WF
{
    [CreateAssetMenu(fileName = "WFUpgrade", menuName = "WeedFactory/Upgrade", order = 1)]
    public class UpgradeItem : WFItem
    {
        [Header("Upgrade Info")]
        [Space(1)]
        public string appleID;
        public bool nonConsumable;

        public string ProductID { get { return appleID; } }

        /// <summary>
        /// Highest level for each upgrade type; other types have none.
        /// </summary>
        public int MaxUpgrades
        {
            get
            {
                switch (type)
                {
                    case Type.ProductUpgrade: return 10;
                    case Type.IdleUpgrade: return 5;
                    case Type.SpeedUpgrade: return 3;
                    default: return 0;
                }
            }
        }

        public string Description(int level)
        {
            switch (type)
            {
                case Type.ProductUpgrade:
                    // Depends on InitialProduct returning a product for this level.
                    return "Start producing " + InitialProduct(level).ItemName + "s"; 
                case Type.SpeedUpgrade:
                    return "Receive your items in " + DeliverySpeed(level) + "s";
                case Type.IdleUpgrade:
                    return "Double your profitable idle time to " + MaxIdleTime(level) + "hrs";
                default:
                    return "Purchase a " + ItemName;
            }
        }

        public Sprite Preview(int level)
        {
            if (type == Type.ProductUpgrade)
                return InitialProduct(level).sprite;
            else
                return sprite;
        }

        public ProductItem InitialProduct(int level)
        {
            // The product level is three times the upgrade level, clamped to 1..40: level 0 gives
            // 1, level 4 gives 12, and level 14 or more gives 40.
            return WFDB.GetProductLevel(UnityEngine.Mathf.Clamp( (level * 3), 1, 40));
        }

        public int DeliverySpeed(int level)
        {
            // Seconds per grow; levels outside 0..3 give -1.
            switch (level)
            {
                case 0: return 10;
                case 1: return 5;
                case 2: return 2;
                case 3: return 0;

                default: return -1;
            }
        }

        public float MaxIdleTime(int level)
        {
            Mathf.Clamp(level + 1, 1, 100);
            // Hours double per level starting from 3: level 0 gives 3 and level 2 gives 12.
            return 3 * Mathf.Pow(2, level);
        }
    }
}
