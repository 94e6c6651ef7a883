/*
 * Shop item asset naming the shop item that this packaging makes.
 */
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "Items/PackagingItem")]
    public class PackagingItem : ShopItem
    {
        public ShopItem makesItem;
    }
}
