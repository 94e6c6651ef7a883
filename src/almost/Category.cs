/*
 * Item category asset with a display name, a parent or subcategory type, a priority and an icon,
 * where the display name falls back to the asset name.
 */
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "Items/ItemCategory")]
    public class Category : ScriptableObject
    {
        public enum Type { Parent, Subcat }
        public string categoryName;
        public Type categoryType;
        public int priority;
        public Sprite icon;
        public string CategoryName
        {
            get
            {
                // A null or empty categoryName makes an asset named "Herbs" report "Herbs".
                if (string.IsNullOrEmpty(categoryName))
                {
                    return name;
                }

                return categoryName;
            }
        }
    }
}
