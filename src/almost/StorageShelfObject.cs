/*
 * Manages a shelf whose placement spots hold merchandise. Attached children are mirrored into the
 * saved placedItems list on attach and detach. Shop items used on the shelf are spread across free
 * spots through DisplayManager, one unit per spot. RemoveMerch returns each placed SpotData item
 * to shop inventory and destroys it. The item-use handler is registered on enable and removed on
 * disable.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.Utility;

namespace almost
{
    public class StorageShelfObject : SpotObjectBase<DisplayData>
    {
        public override bool CanPlaceAttachment => true;

        protected override void OnEnable()
        {
            base.OnEnable();
            EventHandler.RegisterEvent<InventoryItem>(gameObject, "UseInventoryItem", UseInventoryItem);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventHandler.UnregisterEvent<InventoryItem>(gameObject, "UseInventoryItem", UseInventoryItem);
        }

        public override void OnChildAttached(BO childBO)
        {
            base.OnChildAttached(childBO);

            // Child data is cast to SpotData; the Contains check keeps repeated attach events from
            // adding duplicates.
            if (!Data.placedItems.Contains(childBO.itemData as SpotData))
            {
                Data.placedItems.Add(childBO.itemData as SpotData);
            }
        }

        public override void OnChildDetached(BO childBO)
        {
            if (childBO != null)
            {
                // The entry is dropped from placedItems before the base handles the detach; a null
                // child is passed straight to the base.
                if (Data.placedItems.Contains(childBO.itemData as SpotData))
                {
                    Data.placedItems.Remove(childBO.itemData as SpotData);
                }
            }
            base.OnChildDetached(childBO);
        }

        /// <summary>
        /// These overrides only forward to the base.
        /// </summary>
        public override void OnAddPlacable<T1>(PlacableBaseObject<T1> placableBaseObject)
        {
            base.OnAddPlacable(placableBaseObject);
        }

        public override void OnRemovePlacable<T1>(PlacableBaseObject<T1> placableBaseObject)
        {
            base.OnRemovePlacable(placableBaseObject);
        }

        private void UseInventoryItem(InventoryItem item)
        {
            // Only ShopItem items are handled; anything else used on the shelf is ignored.
            if (item.Item is ShopItem)
            {
                AddItems(item);
            }
        }

        public void AddItems(InventoryItem inventoryItem)
        {
            // Each free spot takes one unit until Quantity reaches zero: 5 units on a shelf with 3
            // free spots places 3 and leaves 2.
            foreach (var spot in placementSpots)
            {
                if (spot.IsAvailable && inventoryItem.Quantity > 0)
                {
                    ((DisplayManager)Manager).AddItems(this, inventoryItem, spot);
                    inventoryItem.Quantity--;
                }
            }
        }

        public void RemoveMerch()
        {
            // Every placed item is refunded one unit at its quality, whatever that quality is,
            // unlike pot removal on setups.
            foreach (var obj in attachedObjects)
            {
                if (obj is PlacableBaseObject<SpotData>)
                {
                    (obj as PlacableBaseObject<SpotData>).PickupObject();
                    shop.shopInventory.Add(obj.itemData.Item, obj.itemData.Quality, 1);
                    Destroy(obj.gameObject);
                }
            }
        }
    }
}
