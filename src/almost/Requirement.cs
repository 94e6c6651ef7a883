/*
 * Requirement asset typed as an item, a category or an item value, with an icon and a color that
 * defaults to white.
 */
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "GameValue/Requirement")]
    public class Requirement : ScriptableObject
    {
        public enum Type { Item, Category, ItemValue }
        public Type type;
        public Sprite icon;
        public Color color=Color.white;
    }
}
