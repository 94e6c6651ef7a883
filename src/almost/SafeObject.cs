/*
 * Makes a placeable object whose pickup and placement simply defer to the base class, with nothing
 * of its own.
 */
using Opsive.UltimateCharacterController.Inventory;
using UnityEngine;
using Opsive.Shared.Events;

namespace almost {
    public class SafeObject : PlacableBaseObject<SpotData> {
        public override void PickupObject() {
            base.PickupObject();
        }

        public override void PlaceObject(GameObject parentObject) {
            base.PlaceObject(parentObject);
        }
    }
}
