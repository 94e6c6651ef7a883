/*
 * Contract for objects placed onto an IDisplay at a PlacementSpot; PlacableBaseObject shows one
 * implementation of placing and picking up.
 */
using UnityEngine;

namespace almost
{
    public interface IPlacable
    {
        GameObject m_GameObject { get; }
        IDisplay display
        {
            get;
            set;
        }

        PlacementSpot spot
        {
            get;
            set;
        }

        void PlaceObject(GameObject parentObject);
        void PickupObject();
    }
}
