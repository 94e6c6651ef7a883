/*
 * Box asset type: a ProductItem adding nothing, created from the WeedFactory/Box menu.
 */
using UnityEngine;

namespace almost.WF
{
    [CreateAssetMenu(fileName = "WFBox", menuName = "WeedFactory/Box", order = 1)]
    public class BoxItem : ProductItem
    {
        #region PublicVars
        #endregion

        #region PrivateVars
        #endregion
    }
}
