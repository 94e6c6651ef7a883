/*
 * Base asset for shop and database items, holding name, type, sprite, price and level.
 */
using UnityEngine;

namespace almost.WF
{
    public class WFItem : ScriptableObject
    {
        public string itemName;
        public Type type;
        public Sprite sprite;
        public long price;
        public int level; // for layered items

        public string ItemName
        {
            get
            {
                // Falls back to the asset's name when no display name is set.
                if (string.IsNullOrEmpty(itemName))
                    return name;
                else
                    return itemName;
            }
        }

        public string ID { get { return name; } }
    }
}
