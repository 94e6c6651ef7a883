/*
 * Shelf asset type: a WFItem adding nothing, created from the WeedFactory/Shelf menu.
 */
using UnityEngine;

namespace almost.WF
{
    [CreateAssetMenu(fileName = "WFShelf", menuName = "WeedFactory/Shelf", order = 1)]
    public class ShelfItem : WFItem
    {
        #region PublicVars
        #endregion

        #region PrivateVars
        #endregion
    }
}
