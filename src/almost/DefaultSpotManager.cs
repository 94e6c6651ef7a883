/*
 * Manager for spot data that adds nothing to the base manager.
 */
using Opsive.Shared.Inventory;
using Opsive.Shared.Utility;
using UnityEngine;

namespace almost
{
    public class DefaultSpotManager : BaseObjectManager<SpotData>
    {

    }
}
