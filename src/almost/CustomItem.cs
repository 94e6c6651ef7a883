/*
 * Shop item asset that adds only a flag marking it as default.
 */
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "Items/CustomItem")]
    public class CustomItem : ShopItem
    {
        public bool isDefault;
    }

}
