/*
 * Rolling-papers shop item with a paper object, a linked joint item, and a level read from its
 * ItemLevel value.
 */
using UnityEngine;

namespace almost
{
        [CreateAssetMenu(menuName = "Items/PapersItem")]
    public class PapersItem : ShopItem
    {
        public GameObject paperObject;
        public ShopItem jointItem;
        public int PapersLevel
        {
            get { return GetRealValue(Value.Type.ItemLevel); }
        }
    }
}
