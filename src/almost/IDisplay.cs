/*
 * Contract for a display that holds placables. It resolves a placement spot from a hit position or
 * an index, returning success with the spot as an out value, and is notified when placables are
 * added or removed.
 */
using UnityEngine;

namespace almost
{
    public interface IDisplay
    {
        GameObject m_GameObject { get; }
        bool GetPlacement(Vector3 hitPosition, IPlacable placable, out PlacementSpot spot);
        bool GetSpot(int index, IPlacable placable, out PlacementSpot spot);
        /// <summary>
        /// PlacableBaseObject calls OnAddPlacable from PlaceObject and OnRemovePlacable from
        /// PickupObject, passing itself in both cases.
        /// </summary>
        void OnAddPlacable<T>(PlacableBaseObject<T> placableBaseObject) where T : SpotData, new();
        void OnRemovePlacable<T>(PlacableBaseObject<T> placableBaseObject) where T : SpotData, new();
    }
}
