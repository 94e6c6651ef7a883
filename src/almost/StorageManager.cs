/*
 * Tracks storage objects and keeps the weed fill shown in jars, jar containers and cabinets in
 * step with the shop's inventory. Adding or removing an object whose item has weed or cash
 * capacity raises the matching shop-wide event. This manager also listens for those events,
 * filtered to its own shop. Weed changes are debounced, and UpdateWeedVisuals then pours the total
 * weed into storage in order: jars first, then containers, then cabinets, filling each to capacity
 * before moving on.
 */
using Opsive.Shared.Events;
using UnityEngine;
using Opsive.Shared.Game;

namespace almost
{
    public class StorageManager : BaseObjectManager<SpotData>
    {
        private ScheduledEventBase weedUpdate;
        public int WeedStorageCapacity { get; set; }
        public int CashStorageCapacity { get; set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Registered on enable and removed on disable, so a disabled manager ignores changes.
            EventHandler.RegisterEvent<Shop>("OnWeedChanged", OnWeedChanged);
            EventHandler.RegisterEvent<Shop>("OnCashChanged", OnCashChanged);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventHandler.UnregisterEvent<Shop>("OnWeedChanged", OnWeedChanged);
            EventHandler.UnregisterEvent<Shop>("OnCashChanged", OnCashChanged);
        }

        public override void AddObject(BaseObject<SpotData> bo, bool includeData)
        {
            base.AddObject(bo, includeData);
            // Raises the change events after the base list is updated, so the refresh already sees
            // the new object.
            OnStorageAdded(bo, true);
        }

        public override void RemoveObject(BaseObject<SpotData> bo)
        {
            base.RemoveObject(bo);
            OnStorageAdded(bo, false);
        }

        private void OnStorageAdded(BaseObject<SpotData> bo, bool isAdded)
        {
            var item = bo.Data.Item as ShopItem;
            if (item == null)
            {
                return;
            }

            // Only items with positive weed capacity raise the weed event, and nothing is raised
            // while shop is unset.
            if (item.GetRealValue(Value.Type.CapacityWeed) > 0 && shop != null)
            {
                EventHandler.ExecuteEvent<Shop>("OnWeedChanged", shop);
            }

            if (item.GetRealValue(Value.Type.CapacityCash) > 0 && shop != null)
            {
                EventHandler.ExecuteEvent<Shop>("OnCashChanged", shop);
            }
        }

        private void OnWeedChanged(Shop shop)
        {
            // Both events are global, so changes for other shops are ignored here.
            if (shop == this.shop)
            {
                if (weedUpdate != null)
                {
                    // Cancelling the pending refresh before scheduling a new one collapses a burst
                    // of changes into a single refresh 0.1 s after the last change.
                    SchedulerBase.Cancel(weedUpdate);
                }
                weedUpdate = SchedulerBase.Schedule(0.1f, () => {
                     UpdateWeedVisuals();
                });
            }
        }

        private void OnCashChanged(Shop shop)
        {
            if (shop == this.shop)
            {
                UpdateCashVisuals();
            }
        }

        private void UpdateWeedVisuals()
        {
            var jars = objectList.FindAll(x => x is JarObject);
            var containers = objectList.FindAll(x => x is JarContainerObject);
            var cabinets = objectList.FindAll(x => x is JarCabinetObject);
            float total = shop.shopInventory.TotalWeed;
            // Example: with 25 weed and three jars of capacity 10, the first two show 1 (full),
            // the third shows 0.5, and everything after shows 0. Picked-up objects are skipped and
            // take no share.
            for (int i = 0; i < jars.Count; i++)
            {
                if (!jars[i].IsPickedUp)
                {
                    var max = (jars[i].Data.Item as ShopItem).GetRealValue(Value.Type.CapacityWeed);
                    var jar = jars[i] as JarObject;
                    // The comparison is strict, so a total equal to a jar's capacity takes the
                    // else branch, shows 1 and leaves nothing for later storage.
                    if (total > max)
                    {
                        jar.UpdateWeed(1);
                        total -= max;
                    } 
                    else
                    {
                        if (total > 0)
                        {
                            jar.UpdateWeed(total/max);
                        }
                        else
                        {
                            jar.UpdateWeed(0);
                        }
                        total = 0;
                    }
                }
            }

            // Containers only receive what the jars could not hold.
            for (int i = 0; i < containers.Count; i++)
            {
                if (!containers[i].IsPickedUp)
                {
                    var max = (containers[i].Data.Item as ShopItem).GetRealValue(Value.Type.CapacityWeed);
                    var jar = containers[i] as JarContainerObject;
                    if (total > max)
                    {
                        jar.UpdateWeed(1);
                        total -= max;
                    } 
                    else
                    {
                        if (total > 0)
                        {
                            jar.UpdateWeed(total/max);
                        }
                        else
                        {
                            jar.UpdateWeed(0);
                        }
                        total = 0;
                    }
                }
            }

            // Cabinets receive whatever is left after jars and containers.
            for (int i = 0; i < cabinets.Count; i++)
            {
                if (!cabinets[i].IsPickedUp)
                {
                    var max = (cabinets[i].Data.Item as ShopItem).GetRealValue(Value.Type.CapacityWeed);
                    var box = cabinets[i] as JarCabinetObject;
                    if (total > max)
                    {
                        box.UpdateWeed(1);
                        total -= max;
                    } 
                    else
                    {
                        if (total > 0)
                        {
                            box.UpdateWeed(total/max);
                        }
                        else
                        {
                            box.UpdateWeed(0);
                        }
                        total = 0;
                    }
                }
            }
        }

        private void UpdateCashVisuals()
        {
        }

    }
}
