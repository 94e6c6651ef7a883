/*
 * Shop item for a grinder whose GrindSpeed and ShakeAccuracy both read its ItemLevel value,
 * yielding 0 when that value is absent.
 */
using UnityEngine;

namespace almost
{
        
    [CreateAssetMenu(menuName = "Items/GrinderItem")]
    public class GrinderItem : ShopItem
    {
        public int GrindSpeed
        {
            get { return GetRealValue(Value.Type.ItemLevel); }
        }
        public int ShakeAccuracy
        {
            get { return GetRealValue(Value.Type.ItemLevel); }
        }
    }
}
