/*
 * Moves a structure's indoorParent to this object's world position when SetAnchorPos is called.
 */
using UnityEngine;

namespace almost
{
    public class IndoorAnchor : MonoBehaviour
    {
        public void SetAnchorPos(StructureController shop)
        {
            print("set anchorpos");
            shop.indoorParent.position = transform.position;
        }
    }
}
