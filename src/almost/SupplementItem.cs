/*
 * Shop item asset adding a supplementFX GameObject reference.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;



namespace almost
{
        [CreateAssetMenu(menuName = "Items/SupplementItem")]
    public class SupplementItem : ShopItem
    {
        public GameObject supplementFX;
    }
}
