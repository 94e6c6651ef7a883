/*
 * A merch display. It tracks placed objects in its saved data and keeps a runtime list of merch
 * standing on real spots. Only MerchObjects may be placed on it. A "UseInventoryItem" event either
 * fills free spots with units of the item or, when SetDefaultItem was set first, records the item
 * as preferred merch. RemoveMerch sends every merch unit back to shop stock and clears that
 * preference.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace almost
{
    public class DisplayObject : SpotObjectBase<DisplayData>, IOptionsMode
    {
        public bool OptionsMode
        {
            get; set;
        }

        public bool isMerchDisplay;

        public virtual string OptionsMessage
        {
            get
            {
                if (OptionsMode)
                {
                    return "Back to basics";
                }
                return "Display Options";
            }
        }

        /// <summary>
        /// Adds a green "[PREF MERCH: …]" suffix when a preferred item is set.
        /// </summary>
        public override string ItemName => base.ItemName + (DefaultItem == null ? "" : ColorString("#70FF8EFF", "  [PREF MERCH: " + DefaultItem.ItemName + "]"));

        public MovableBase.Placement Placement {
            get
            {
                return (m_Movable as MovableBase).placement;
            }
        }

        public Transform[] seekToTargets;

        /// <summary>
        /// The hint appears only when the value actually changes.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return Data.isActive;
            }
            set
            {
                if (Data.isActive != value)
                {
                    Opsive.Shared.Events.EventHandler.ExecuteEvent("ShowHint", new HintData { message = "The merch on this display is now " + (value ? "for sale" : "not for sale") + "!" });
                }
                Data.isActive = value;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Opsive.Shared.Events.EventHandler.RegisterEvent<InventoryItem>(gameObject, "UseInventoryItem", UseInventoryItem);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Opsive.Shared.Events.EventHandler.UnregisterEvent<InventoryItem>(gameObject, "UseInventoryItem", UseInventoryItem);
        }

        /// <summary>
        /// Data.placedItems records every attached child. The merch list only gets MerchObjects
        /// with a spot index other than -1, the same cut RemoveMerch uses.
        /// </summary>
        public override void OnChildAttached(BO childBO)
        {
            base.OnChildAttached(childBO);
            if (!Data.placedItems.Contains(childBO.itemData as SpotData))
            {
                Data.placedItems.Add(childBO.itemData as SpotData);
            }

            // add to merch
            if (childBO is MerchObject && !merch.Contains(childBO) && (childBO.itemData as SpotData).spot != -1)
            {
                merch.Add(childBO as MerchObject);
            }
        }

        public override void OnChildDetached(BO childBO)
        {
            if (childBO != null && Data.placedItems.Contains(childBO.itemData as SpotData))
            {
                Data.placedItems.Remove(childBO.itemData as SpotData);
            }

            // remove from merch
            if (childBO is MerchObject && merch.Contains(childBO))
            {
                merch.Remove(childBO as MerchObject);
            }

            base.OnChildDetached(childBO);
        }

        public override void OnAddPlacable<T1>(PlacableBaseObject<T1> placableBaseObject)
        {
            base.OnAddPlacable(placableBaseObject);
        }

        public override void OnRemovePlacable<T1>(PlacableBaseObject<T1> placableBaseObject)
        {
            base.OnRemovePlacable(placableBaseObject);
        }

        // ================ MERCH STUFF ====================

        private List<MerchObject> merch = new List<MerchObject>();

        public BI DefaultItem
        {
            get
            {
                if (Data == null || Data.defaultItem == null || Data.defaultItem.Item == null)
                {
                    return null;
                }
                return Data.defaultItem.Item;
            }
        }

        public bool SetDefaultItem { get; set; }

        /// <summary>
        /// Interacting always leaves options mode.
        /// </summary>
        public override void Interact(GameObject character)
        {
            OptionsMode = false;
            base.Interact(character);
        }

        /// <summary>
        /// Non-shop items are ignored. SetDefaultItem is a one-shot flag, cleared after every use
        /// event whether or not it was acted on.
        /// </summary>
        private void UseInventoryItem(InventoryItem item)
        {
            // add to display
            if (item.Item is ShopItem)
            {
                if (!SetDefaultItem)
                {
                    AddMerch(item, null);
                }
                else
                {
                    // or set default item
                    SetDefault(item);
                }
            }
            SetDefaultItem = false;
        }

        /// <summary>
        /// Places one unit on each free spot until the quantity runs out, lowering the passed
        /// item's quantity as it goes. Example: 3 free spots and quantity 2 place 2 units, leave
        /// quantity 0 and return 2.
        /// </summary>
        public int AddMerch(InventoryItem inventoryItem, GameObject character)
        {
            int merchCount = 0;
            for (int ii = 0; ii < placementSpots.Count; ii++)
            {
                if (placementSpots[ii].IsAvailable && inventoryItem.Quantity > 0)
                {
                    merchCount++;
                    (Manager as DisplayManager).AddItems(this, inventoryItem, placementSpots[ii], character);
                    inventoryItem.Quantity--;
                }
            }
            return merchCount;
        }

        /// <summary>
        /// Stores only the item, with no quality or quantity.
        /// </summary>
        public void SetDefault(InventoryItem item)
        {
            Data.defaultItem = new InventoryItem { Item = item.Item };
        }

        /// <summary>
        /// Walks backwards so that if picking up or destroying an entry removes it from
        /// attachedObjects, the unvisited entries keep their indices. Entries with spot -1 are
        /// skipped; each returned unit goes to shop inventory with quantity 1.
        /// </summary>
        public void RemoveMerch()
        {
            for (var i = attachedObjects.Count - 1; i >= 0; i--)
            {
                var placable = attachedObjects[i] as PlacableBaseObject<SpotData>;
                if (placable != null && placable.Data.spot != -1)
                {
                    placable.PickupObject();
                    shop.shopInventory.Add(placable.itemData.Item, placable.itemData.Quality, 1);
                    GameObject.Destroy(placable.gameObject);
                }
            }
            Data.defaultItem = null;
        }

        public List<MerchObject> AvailableMerch
        {
            get { return merch; }
        }

        public int Capacity
        {
            get
            {
                return Data.GetItem<ShopItem>().GetRealValue(Value.Type.Capacity);
            }
        }

        /// <summary>
        /// Counts only spots not holding merch from the runtime list, not Capacity.
        /// </summary>
        public int AvailableSpots
        {
            get
            {
                return spots.Length - AvailableMerch.Count;
            }
        }

        /// <summary>
        /// Non-merch placables are refused, so furniture can't snap onto display spots.
        /// </summary>
        public override bool GetPlacement(Vector3 hitPoint, IPlacable placable, out PlacementSpot spot)
        {
            if (placable is MerchObject)
            {
                return base.GetPlacement(hitPoint, placable, out spot);
            }
            spot = null;
            return false;
        }

        public override bool GetSpot(int index, IPlacable placable, out PlacementSpot spot)
        {
            if (placable is MerchObject)
            {
                return base.GetSpot(index, placable, out spot);
            }
            spot = null;
            return false;
        }
    }
}
