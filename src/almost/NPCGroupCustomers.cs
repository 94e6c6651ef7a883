/*
 * NPCGroup asset with customer settings: minimum shop level and population, spending, THC level,
 * wait time range, purchase quantity range and preferred strains.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "WeedShop3/NPCGroupCustomers")]
    public class NPCGroupCustomers : NPCGroup
    {

        public int minShopLevel;
        public int weedCash;
        public int merchCash;
        public int thcLevel;
        public int minPop;
        public Vector2 waitTime;

        public Vector2 minQuantity;
        public int Quantity
        {
            get
            {
                // The float range is truncated, so (1, 3) gives 1 or 2, and 3 only when the roll
                // lands exactly on 3.
                return (int)Random.Range(minQuantity.x, minQuantity.y);
            }
        }

        public List<StrainItem> preferredStrains = new List<StrainItem>();
    }
}
