/*
 * Manages display objects in three ways. When a display is instantiated, it rebuilds the display's
 * placed items as attached spot objects. It places new inventory items on chosen spots. It filters
 * the managed objects into merch displays and counters for other systems. The query methods and
 * properties refill one shared list per kind, so a returned list is overwritten by the next query
 * of the same kind and must be copied if it is kept.
 */
using Opsive.Shared.Inventory;
using Opsive.Shared.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class DisplayManager : BaseObjectManager<DisplayData>
    {
        public override void OnInstantiated(BaseObject<DisplayData> bo, DisplayData dt)
        {
            base.OnInstantiated(bo, dt);

            InstantiateAttachmentList<SpotData>(bo, dt.placedItems);
        }

        /// <summary>
        /// Stores the spot position in the display's local space, so the record stays valid
        /// relative to the display; placedBy is empty when no character is passed.
        /// </summary>
        public void AddItems(BaseObject<DisplayData> display, InventoryItem inventoryItem, PlacementSpot spot, GameObject character = null)
        {
            SpotData sd = new SpotData
            {
                Item = inventoryItem.Item,
                Quality = inventoryItem.SimpleQuality,
                position = display.transform.InverseTransformPoint(spot.spotTransform.position),
                rotation = spot.spotTransform.localRotation,
                spot = spot.index,
                placedBy = character != null ? character.name : ""
            };

            PlacableBaseObject<SpotData> display2 = InstantiateAttachment(display, sd, transform) as PlacableBaseObject<SpotData>;

            MovableBase movable = display2.GetComponent<MovableBase>();
            // With a MovableBase, the item is lifted above the spot along its own up axis by
            // snapOffset; for example, an offset of 0.1 with no rotation raises it 0.1 on local y.
            // Without one, this adjustment is skipped.
            if (movable != null)
            {
                display2.transform.localPosition = sd.position + display2.transform.localRotation * Vector3.up * movable.snapOffset;
            }

            display2.foundSpotIndex = spot.index;
            display2.PlaceObject(display.gameObject);
        }

        List<DisplayObject> displays = new List<DisplayObject>();
        /// <summary>
        /// Returns merch displays with capacity that hold at least one available merch item; when
        /// onlyActive is false, inactive displays are included too.
        /// </summary>
        public List<DisplayObject> GetAvailableDisplays(bool onlyActive)
        {
            displays.Clear();
            for (int i = 0; i < objectList.Count; i++)
            {
                DisplayObject disp = objectList[i] as DisplayObject;
                if (disp != null)
                {
                    if (disp.Capacity > 0 && disp.isMerchDisplay)
                    {
                        if (!onlyActive || disp.IsActive)
                        {
                            if (disp.AvailableMerch.Count > 0) { displays.Add(disp); }
                        }
                    }
                }
            }

            return displays;
        }
        /// <summary>
        /// Returns active merch displays with capacity; when emptyOnly is set, only those holding
        /// fewer available merch items than they have spots.
        /// </summary>
        public List<DisplayObject> GetDisplaysForStaff(bool emptyOnly)
        {
            displays.Clear();
            for (int i = 0; i < objectList.Count; i++)
            {
                DisplayObject disp = objectList[i] as DisplayObject;
                if (disp != null)
                {
                    if (disp.Capacity > 0 && disp.isMerchDisplay && disp.IsActive)
                    {
                        if (!emptyOnly || disp.AvailableMerch.Count < disp.spots.Length) { displays.Add(disp); }
                    }
                }
            }

            return displays;
        }

        /// <summary>
        /// Shared by ExistingCounters and AvailableCounters, so reading one property overwrites the
        /// list the other returned.
        /// </summary>
        List<CounterObject> counters = new List<CounterObject>();
        public List<CounterObject> ExistingCounters
        {
            get
            {
                counters.Clear();
                for (int i = 0; i < objectList.Count; i++)
                {
                    CounterObject disp = objectList[i] as CounterObject;
                    if (disp != null)
                    {
                        if (!disp.IsPickedUp && disp.Data.isCounterActive) { counters.Add(disp); }
                    }
                }

                return counters;
            }
        }
        /// <summary>
        /// Same filter as ExistingCounters, but the counter must also report IsAvailable.
        /// </summary>
        public List<CounterObject> AvailableCounters
        {
            get
            {
                counters.Clear();
                for (int i = 0; i < objectList.Count; i++)
                {
                    CounterObject disp = objectList[i] as CounterObject;
                    if (disp != null)
                    {
                        if (disp.IsAvailable && !disp.IsPickedUp && disp.Data.isCounterActive) { counters.Add(disp); }
                    }
                }

                return counters;
            }
        }
    }
}
