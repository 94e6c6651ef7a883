/*
 * Claims every base item, since IsManager returns true whatever it receives.
 */
using Opsive.Shared.Utility;
using UnityEngine;

namespace almost
{
    public class DefaultManager : BaseObjectManager<ItemData>
    {
        public override bool IsManager(BI baseItem)
        {
            return true;
        }
    }
}
