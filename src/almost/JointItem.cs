/*
 * Joint shop item whose name and THC derive from its assigned strain.
 */
using UnityEngine;

namespace almost
{
        [CreateAssetMenu(menuName = "Items/JointItem")]
    public class JointItem : ShopItem
    {
        public JointItem jointBase;
        public StrainItem strain; 
        
        public override string ItemName
        {
            get
            {
                // Replaces [W] with the strain name, so "[W] Joint" with strain "Alpha" gives
                // "Alpha Joint".
                return itemName.Replace("[W]", strain.ItemName);
            }
        }

        public int THC
        {
            get
            {
                // Returns the lower of the two THC values; for example, strain 20 and joint 15
                // gives 15.
                if (strain.GetRealValue(Value.Type.THC) > GetRealValue(Value.Type.THC))
                    return GetRealValue(Value.Type.THC);
                return strain.GetRealValue(Value.Type.THC);
            }
        }
    }
}
