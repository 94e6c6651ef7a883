/*
 * Manages a grow setup in the shop that holds pots and at most one component per function. It
 * keeps the saved lists pots and attachedComponents in step with what is attached. It routes each
 * inventory item used on it to pots, seeds, supplements or components. UpdateSetup receives
 * elapsed time; while any pot holds weed it wears down components and drains water, then
 * recalculates every pot's boosts and raises OnSetupDataChanged. Attaching a component first
 * removes any attached one of the same function, then records the new data and schedules a
 * debounced OnSetupChanged. On removal, attached items with quality above zero go back to shop
 * inventory.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.Utility;
using DarkTonic.MasterAudio;
using DG.Tweening;
namespace almost
{
    public class SetupObject : SpotObjectBase<SetupData>, IOptionsMode
    {
        public Transform componentParent;
        /// <summary>
        /// Handle of the pending debounced change, kept so that a newer change can cancel it.
        /// </summary>
        private ScheduledEventBase scheduledSetupChange;

        protected override void OnEnable()
        {
            base.OnEnable();
            // Registered on enable and removed on disable, so only an active setup reacts to items
            // used on this object.
            EventHandler.RegisterEvent<InventoryItem>(gameObject, "UseInventoryItem", UseInventoryItem);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventHandler.UnregisterEvent<InventoryItem>(gameObject, "UseInventoryItem", UseInventoryItem);
        }

        //Options
        public bool OptionsMode { get; set; }

        public string OptionsMessage
        {
            get
            {
                // Label names the mode the player would switch to, not the current one.
                if (OptionsMode) {return "Back to basics";}
                return "Advanced Options";
            }
        }

        public override void PlaceObject(GameObject parentObject)
        {
            // Placement goes ahead only while the shop's Capacity value is greater than the
            // current setup count: capacity 3 with SetupCount 3 is refused.
            if (Data != null && shop != null && shop.shopValues.GetValue(Value.Type.Capacity) > ((SetupManager)Manager).SetupCount)
            {
                base.PlaceObject(parentObject);
                return;
            }
            else
            {
                MasterAudio.PlaySoundAndForget("alert");
                EventHandler.ExecuteEvent("ShowHint", new HintData{message="You've maxed out your grow setup capacity", instant=true,  timeShown = 2});
                // On refusal the object sinks 3 units over 2 seconds; then the item returns to
                // shop inventory at its quality and the object is destroyed.
                transform.DOMove(transform.position - Vector3.up * 3, 2).OnComplete(() =>
                {
                    shop.shopInventory.Add(itemData.Item, itemData.Quality);
                    Destroy(gameObject);
                });
            }
        }

        /// <summary>
        /// A setup cannot be picked up while any of its pots is growing weed.
        /// </summary>
        public override bool CanAddToInventory => !IsGrowingWeed;

        public override void OnChildAttached(BO childBO)
        {
            // The order matters: OnComponentAttached searches attachedComponents for the same
            // function, so it must run before AddComponentData, or it would find and remove the
            // new component itself.
            if (childBO is SetupComponentObject)
            {
                OnComponentAttached(childBO as SetupComponentObject);
                AddComponentData(childBO as SetupComponentObject);
                OnSetupChanged();
            }

            base.OnChildAttached(childBO);
        }

        public override void OnChildDetached(BO childBO)
        {
            base.OnChildDetached(childBO);
            // Skips the data list when the setup no longer has data.
            if (Data != null && childBO is SetupComponentObject)
            {
                RemoveComponentData(childBO as SetupComponentObject);
            }
        }

        // UPDATE

        public void UpdateSetup(float timePassed)
        {
            // Wear and water drain only advance while weed grows, but boosts are recalculated and
            // the data-changed event is raised on every call.
            if (IsGrowingWeed)
            {
                DegradeComponents(timePassed);
                WaterRemaining -= timePassed;
            }
            OnDataChanged();
        }

        private void OnSetupChanged()
        {
            // Debounce: each call cancels the pending one, so a burst of attachments within 0.5
            // seconds gives one recalculation and one OnSetupChanged event.
            if (scheduledSetupChange != null)
            {
                SchedulerBase.Cancel(scheduledSetupChange);
            }
            scheduledSetupChange = SchedulerBase.Schedule(0.5f, ()=>
            {
                RecalculateBoosts();
                EventHandler.ExecuteEvent<SetupObject>("OnSetupChanged", this);
            });
        }

        /// <summary>
        /// Runs at once, unlike OnSetupChanged; it fires on every UpdateSetup tick and after
        /// watering.
        /// </summary>
        private void OnDataChanged()
        {
            RecalculateBoosts();
            EventHandler.ExecuteEvent<SetupObject>("OnSetupDataChanged", this);
        }

        // If some new pot added or removed or any attached components break - we need to recalculate boost values for all the pots
        private void RecalculateBoosts()
        {
            for (var i = 0; i < attachedObjects.Count; i++)
            {
                var pot = attachedObjects[i] as PotObject;
                if (pot != null)
                {
                    pot.RecalculateBoosts();
                }
            }
        }

        public bool GotBrokenPots
        {
            get
            {
                // True if any pot recorded in setup data has quality 0 or less; false when there
                // are no pots.
                foreach (var potData in Data.pots)
                {
                    if (potData.Quality <= 0) { return true; }
                }
                return false;
            }
        }

        public override void OnAddPlacable<T1>(PlacableBaseObject<T1> placableBaseObject)
        {
            // Pots are also recorded in Data.pots for saving; other placables are handled only by
            // the base.
            base.OnAddPlacable(placableBaseObject);
            PotObject potObject = placableBaseObject as PotObject;
            if (potObject != null) { AddPotData(potObject); }
        }

        public override void OnRemovePlacable<T1>(PlacableBaseObject<T1> placableBaseObject)
        {
            base.OnRemovePlacable(placableBaseObject);
            PotObject potObject = placableBaseObject as PotObject;
            if (potObject != null) { RemovePotData(potObject); }
        }

        // DATA
        // Adding and removing data structures to setup data - to keep track of assets when saving and loading
        public void AddPotData(PotObject potObject)
        {
            // The Contains checks in these add and remove methods make repeated attach or detach
            // events harmless, with no duplicate entries.
            if (!Data.pots.Contains(potObject.Data))
            {
                Data.pots.Add(potObject.Data);
            }
        }

        public void RemovePotData(PotObject potObject)
        {
            if (Data.pots.Contains(potObject.Data))
            {
                Data.pots.Remove(potObject.Data);
            }
        }

        public void AddComponentData(SetupComponentObject compObject)
        {
            if (!Data.attachedComponents.Contains(compObject.Data))
            {
                Data.attachedComponents.Add(compObject.Data);
            }
        }
        public void RemoveComponentData(SetupComponentObject compObject)
        {
            // Returns quietly if the setup, the component or its data is missing.
            if (Data != null && compObject != null && compObject.Data != null && Data.attachedComponents.Contains(compObject.Data))
            {
                Data.attachedComponents.Remove(compObject.Data);
            }
        }

        // COMPONENTS
        // Manage components that change pots in the setup in some way
        protected void OnComponentAttached(SetupComponentObject setupComponent)
        {
            // Enforces one component per function: the first recorded component with the incoming
            // one's function is removed, refunded when its quality is above zero, and destroyed.
            var toRemove = Data.attachedComponents.FirstOrDefault(c => c.GetItem<ComponentItem>().function == setupComponent.itemData.GetItem<ComponentItem>().function);
            if (toRemove != null) { RemoveComponent(toRemove); }
        }

        private void ReconfigureComponents()
        {
            for (var i = attachedObjects.Count-1; i >= 0; i--)
            {
                var setupComponent = attachedObjects[i] as SetupComponentObject;
                if (setupComponent != null)
                {
                    setupComponent.Reconfigure();
                }
            }
        }

        public void DegradeComponents(float timePassed)
        {
            if (IsGrowingWeed)
            {
                // Broken components are skipped; each working one loses quality through its own
                // Degrade.
                for (var i = attachedObjects.Count -1; i >=  0; i--)
                {
                    var setupComponent = attachedObjects[i] as SetupComponentObject;
                    if (setupComponent != null && !setupComponent.IsBroken)
                    {
                        setupComponent.Degrade(timePassed);
                    }
                }
            }
        }

        //WATERING
        public ComponentData WaterComponent { get; set; }
        public int WaterCapacity { get; set; }
        public float WaterRemaining
        {
            get
            {
                // The water amount is stored on the water component's data, so it travels with
                // that component; it reads 0 when there is no water component.
                if (WaterComponent == null) { return 0; }
                return WaterComponent.componentValue;
            }
            set
            {
                if (WaterComponent != null)
                {
                    // Clamped at zero, so draining 5 from 3 leaves 0, not -2; writes are ignored
                    // without a water component.
                    if (value <= 0) { value = 0f; }
                    WaterComponent.componentValue = value;
                }
            }
        }

        //BOOST
        public int CalculateBoost(Value.Type boostType)
        {
            // Sums the values of this boost type over all components with quality above zero:
            // working components giving 10 and 5 yield 15, and broken ones add nothing.
            var boost = 0;
            for (var i = 0; i < Data.attachedComponents.Count; i++)
            {
                var comp = Data.attachedComponents[i];
                var compValue = (comp.Item as ComponentItem).GetValue(boostType);               
                if (compValue != null && comp.quality > 0)
                {
                    boost += compValue.value;
                }
            }
            return boost;
        }

        public int GetBoostValue(Value.Type boostType)
        {
            // Unlike CalculateBoost, returns only the first working component's value for the type
            // and ignores the rest; 0 if none has it.
            for (var i = 0; i < Data.attachedComponents.Count; i++)
            {
                var comp = Data.attachedComponents[i];
                var compValue = (comp.Item as ComponentItem).GetValue(boostType);
                if (compValue != null && comp.quality > 0)
                {
                    return compValue.value;
                }
            }
            return 0;
        }

        //Interaction - INSTALL COMP or POTS or SUPPLEMENTS or SEEDS
        public override void Interact(GameObject character)
        {
            // Every interaction starts in basic mode.
            OptionsMode = false;
            base.Interact(character);
        }

        // Add Pot, Weed, supplement or component into the setup
        private void UseInventoryItem(InventoryItem item)
        {
            // Any item that is not a pot, strain or supplement is treated as a component.
            if (item.Item is PotItem)
            {
                AddPots(item);
            }
            else if (item.Item is StrainItem)
            {
                PlantSeeds(item);                          
            }
            else if (item.Item is SupplementItem)
            {
                AddSupplements(item);
            }
            else
            {
                AddComponent(item);
            }
        }

        public void AddComponent(InventoryItem inventoryItem)
        {
            // A component fits only when its ItemLevel value equals the setup's.
            if ((Data.Item as ShopItem).GetValue(Value.Type.ItemLevel).value == (inventoryItem.Item as ShopItem).GetValue(Value.Type.ItemLevel).value)
            {
                // One unit is needed per spot, so a 4-spot setup uses 4 components; with fewer, an
                // error is shown and nothing is used.
                if (inventoryItem.Quantity >= spots.Length)
                {
                    ((SetupManager)Manager).AddComponent(this, inventoryItem);
                    inventoryItem.Quantity -= spots.Length;
                    OnSetupChanged();
                }
                else
                {
                    EventHandler.ExecuteEvent("ShowError", "You need " + spots.Length + " " + inventoryItem.Item.ItemName + " components for this setup");
                }
            }
            else
            {
                EventHandler.ExecuteEvent("ShowError", "Incompatible component selected!");
            }
        }

        private void RemoveComponent(ItemData data)
        {
            // Matches the attached object whose itemData is this exact data instance.
            var toRemove = attachedObjects.FirstOrDefault(c => c.itemData == data);
            if (toRemove != null)
            {
                if (data.Quality > 0)
                {
                    // A working component refunds spots.Length units, the same count AddComponent
                    // takes.
                    shop.shopInventory.Add(data.Item, data.Quality, spots.Length);
                }
                Destroy(toRemove.gameObject);
            }
        }

        public void AddPots(InventoryItem inventoryItem)
        {
            // Fills available placement spots in order, one pot each, and lowers the stack's
            // Quantity until it reaches zero.
            foreach (var spot in placementSpots)
            {
                if (spot.IsAvailable && inventoryItem.Quantity > 0)
                {
                    ((SetupManager)Manager).AddPot(this, inventoryItem, spot);
                    inventoryItem.Quantity--;
                }
            }
        }

        public void RemovePots()
        {
            // Iterates from the end, so the loop stays valid if despawning takes entries out of
            // attachedObjects.
            for (var i = attachedObjects.Count-1; i >= 0 ; i--)
            {
                var obj = attachedObjects[i];
                if (obj is PotObject)
                {
                    (obj as PotObject).PickupObject();
                    // Only pots with quality above zero go back to inventory, one unit each.
                    if (obj.itemData.Quality > 0)
                    {
                        shop.shopInventory.Add(obj.itemData.Item, obj.itemData.Quality, 1);
                    }
                    obj.Despawn();
                }
            }
        }

        /// <summary>
        /// Pots with quality 0 or below are removed with no refund.
        /// </summary>
        public void RemoveBustedPots()
        {
            for (var i = attachedObjects.Count-1; i >= 0 ; i--)
            {
                var obj = attachedObjects[i];
                if (obj is PotObject && obj.itemData.Quality <= 0)
                {
                    (obj as PotObject).PickupObject();
                    obj.Despawn();
                }
            }
        }

        public void PlantSeeds(InventoryItem inventoryItem)
        {
            // Staggers planting: each seeded pot waits 0.1 seconds longer than the one before (0,
            // 0.1, 0.2), counting only pots that actually get seeds.
            var timediff = 0;
            foreach (var spot in attachedObjects)
            {
                if (spot is PotObject)
                {
                    var potObject = spot as PotObject;
                    if (potObject.Weed == null && inventoryItem.Quantity > 0)
                    {
                        potObject.PlantWeed(inventoryItem, timediff * 0.1f);
                        timediff += 1;
                    }
                }
            }
        }

        public void AddSupplements(InventoryItem inventoryItem)
        {
            for (var i = 0; i < attachedObjects.Count; i++)
            {
                var spot = attachedObjects[i];
                if (spot is PotObject)
                {
                    var potObject = spot as PotObject;
                    if (inventoryItem.Quantity > 0)
                    {
                        // The delay comes from the index in attachedObjects, so non-pot entries
                        // leave gaps: pots at indexes 1 and 3 wait 0.1 and 0.3 seconds.
                        potObject.AddSupplement(inventoryItem, i * 0.1f);
                    }
                }
            }
        }

        public void AddWater()
        {
            // Refills to full capacity; without a water component the setter ignores this, but the
            // pots are still watered.
            WaterRemaining = WaterCapacity;
            for (var i = 0; i < attachedObjects.Count; i++)
            {
                var spot = attachedObjects[i];
                if (spot is PotObject)
                {
                    var potObject = spot as PotObject;
                    if (potObject.Weed != null)
                    {
                        // Same stagger rule by attachedObjects index; pots without weed are
                        // skipped.
                        potObject.Weed.AddWater(true, i * 0.1f);
                    }
                }
            }
            OnDataChanged();
        }

        public void Harvest(bool discard)
        {
            for (var i = 0; i < attachedObjects.Count; i++)
            {
                var spot = attachedObjects[i];
                if (spot is PotObject)
                {
                    var potObject = spot as PotObject;
                    if (potObject.Weed != null)
                    {
                        // The discard flag is passed on to every pot holding weed.
                        potObject.Weed.Harvest(discard);
                    }
                }
            }
        }

        public bool IsGrowingWeed
        {
            get
            {
                // True as soon as any attached pot holds weed; false for an empty setup.
                var isGrowing = false;
                foreach (var spot in attachedObjects)
                {
                    if (spot is PotObject)
                    {
                        if ((spot as PotObject).Weed != null) { isGrowing = true; }
                    }
                }
                return isGrowing;
            }
        }

        public float Progress
        {
            get
            {
                // Averages progress over pots that hold weed only: progress values 0.2 and 0.6
                // give 0.4; with no weed the result is 0.
                var progress = 0f;
                var count = 0;
                for (var i = 0; i < attachedObjects.Count; i++)
                {
                    var spot = attachedObjects[i];
                    if (spot is PotObject)
                    {
                        var potObject = spot as PotObject;
                        if (potObject.Weed != null)
                        {
                            progress += potObject.Weed.Data.Progress;
                            count += 1;
                        }
                    }
                }
                if (count > 0)
                {
                    return progress/count;
                }
                return 0f;
            }
        }

        protected override void OnRemove()
        {
            // Runs only with a shop and at least one attached object. Every attached object is
            // despawned; items with quality above zero are refunded, spots.Length units for
            // component data and one unit for anything else.
            if (shop != null && attachedObjects.Count > 0)
            {
                for (var i = attachedObjects.Count - 1; i >= 0; i--)
                {
                    var item = attachedObjects[i];
                    if (item != null && item.itemData != null && item.itemData.Quality > 0)
                    {
                        shop.shopInventory.Add(item.itemData.Item, item.itemData.Quality, item.itemData is ComponentData ? spots.Length : 1);
                    }

                    if (item != null)
                    {
                        item.Despawn();
                    }
                }
            }
        }
    }
}
