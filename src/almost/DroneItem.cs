/*
 * Shop item asset that links a drone to another shop item as its package.
 */
using UnityEngine;

namespace almost
{
        [CreateAssetMenu(menuName = "Items/DroneItem")]
    public class DroneItem : ShopItem
    {
        public ShopItem packageItem;
    }
}
