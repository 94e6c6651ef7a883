/*
 * Manages grow setups and what is attached to them. After a 0.5 s delay, Start ticks every setup
 * once per second. On instantiation, the saved components and pots are recreated as attachments.
 * AddPot and AddComponent build fresh data from an inventory item and attach it: pots go to a
 * placement spot, and components go under the setup's component parent at the origin.
 */
using Opsive.Shared.Events;
using UnityEngine;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.Shared.Game;

namespace almost
{
    public class SetupManager : BaseObjectManager<SetupData>
    {
        /// <summary>
        /// Used both as the repeat interval and as the elapsed time passed to UpdateSetup, so the
        /// two stay equal.
        /// </summary>
        private const float UpdateFrequency = 1f;

        public int SetupCount
        {
            get
            {
                return objectList.Count;
            }
        }

        private void Start()
        {
            // The method is invoked by name, so renaming UpdateSetups breaks the timer without a
            // compile error.
            InvokeRepeating("UpdateSetups", 0.5f, UpdateFrequency);
        }

        public override void OnInstantiated(BaseObject<SetupData> bo, SetupData dt)
        {
            base.OnInstantiated(bo, dt);

            InstantiateAttachmentList(bo, dt.attachedComponents);
            InstantiateAttachmentList(bo, dt.pots);
        }

        public void AddPot(SetupObject setup, InventoryItem inventoryItem, PlacementSpot spot)
        {
            var slot = new PotData()
            {
                Item = inventoryItem.Item,
                Quality = inventoryItem.SimpleQuality,
                position = setup.transform.InverseTransformPoint(spot.spotTransform.position),
                rotation = spot.spotTransform.localRotation,
                spot = spot.index,
            };

            var pot = InstantiateAttachment(setup, slot, transform) as PotObject;
            var movable = pot.GetComponent<MovableBase>();
            if (movable != null)
            {
                // Lifts the pot along its own up axis by the movable's snap offset above the spot
                // position.
                pot.transform.localPosition = slot.position + pot.transform.localRotation * Vector3.up * movable.snapOffset;
            }
            // Records the spot index on the pot before PlaceObject parents it to the setup.
            pot.foundSpotIndex = spot.index;
            pot.PlaceObject(setup.gameObject);
        }

        public void AddComponent(SetupObject setup, InventoryItem inventoryItem)
        {
            var slot = new ComponentData()
            {
                Item = inventoryItem.Item,
                Quality = inventoryItem.SimpleQuality,
            position = Vector3.zero,
            rotation = Quaternion.identity,
        };

            var comp = InstantiateAttachment<ComponentData>(setup, slot, setup.componentParent);
        }

        private void UpdateSetups()
        {
            // Every entry in objectList must be a SetupObject; any other type makes the cast
            // throw.
            foreach (var item in objectList)
            {
                ((SetupObject)item).UpdateSetup(UpdateFrequency);
            }
        }
    }
}
