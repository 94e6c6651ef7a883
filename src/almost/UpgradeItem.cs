/*
 * Upgrade shop item carrying materials, each tagged with a surface type (casting, floor, ceiling
 * or wall), plus a canSwitchTo flag.
 */
using UnityEngine;

namespace almost
{
        [CreateAssetMenu(menuName = "Items/UpgradeItem")]
    public class UpgradeItem : ShopItem
    {
        public MaterialInfo[] materialInfo;
        public bool canSwitchTo;
    }

        [System.Serializable]
    public class MaterialInfo
    {
        public enum MaterialType
        {
            CASTING,
            FLOOR,
            CEILING,
            WALL,
        }

        public MaterialType materialType;
        public Material material;
    }
}
