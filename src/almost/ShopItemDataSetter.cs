/*
 * At Start, fills the BO component on this object with item data built from the fields and this
 * object's current position and rotation, and links it to the shop.
 */
using UnityEngine;

namespace almost
{
    public class ShopItemDataSetter : MonoBehaviour
    {
        public BI item;
        public int quality;
        public Shop shop;
        public void Start()
        {
            var bo = GetComponent<BO>();
            bo.itemData = new ItemData()
            {
                Item = item,
                Quality = quality,
                shopID = shop.shopID,
                position = transform.position,
                rotation = transform.rotation
            };
            bo.shop = shop;
        }
    }

}
