/*
 * Base MonoBehaviour for placables that holds an IDisplay and a PlacementSpot. It tells the
 * display when the object is placed, and when it is picked up, reassigned or destroyed.
 */
using UnityEngine;

namespace almost
{
    public abstract class PlacableBaseObject<T> : AlmostMonoBehaviour, IPlacable where T : SpotData, new()
    {
        private IDisplay _display;

        public IDisplay display
        {
            get => _display;
            set
            {
                // This runs while _display still holds the old display, so the old display is the
                // one told to remove this object.
                PickupObject();
                _display = value;
            }
        }
        private PlacementSpot _spot;

        public PlacementSpot spot { get => _spot; set { _spot = value; } }

        public void PlaceObject(GameObject parentObject)
        {
            transform.SetParent(parentObject.transform);
            // display must be assigned first, because a null display throws here.
            display.OnAddPlacable(this);
        }

        public void PickupObject()
        {
            if (display != null)
                display.OnRemovePlacable(this);
        }

        private void OnDestroy()
        {
            PickupObject();
        }
    }

}
