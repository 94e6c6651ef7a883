/*
 * A delivered package holding an order. Setup raises "OnDelivery" and shows a marker if the
 * matching setting equals 1. Interacting with it copies every order line into the character's
 * inventory and destroys the package.
 */
using UnityEngine;
using OPS.AntiCheat.Field;
using OPS.AntiCheat.Prefs;
using Opsive.UltimateCharacterController.Traits;
using OPS.AntiCheat;
using Opsive.UltimateCharacterController.Character.Abilities.Items;

namespace almost
{
    public class DeliveryObject : BaseObject<ItemData>
    {
        public GameObject deliveryIndicator;
        public Setting indicatorSetting;
        /// <summary>
        /// The order lives as a payload inside itemData, so it is stored with the item data instead
        /// of in a field of its own.
        /// </summary>
        public OrderData Order
        {
            get
            {
                return itemData.GetPayload<OrderData>();
            }
            set
            {
                itemData.SetPayload<OrderData>(value);
            }
        }

        protected override void OnSetup(ItemData data)
        {
            base.OnSetup(data);
            (m_Movable as MovableCarry).DropWithPhysics(false);
            Opsive.Shared.Events.EventHandler.ExecuteEvent("OnDelivery", this);
            if (indicatorSetting.Value == 1)
            {
                deliveryIndicator.SetActive(true);
            }
        }

        /// <summary>
        /// Interaction is refused until the package has item data with an item assigned.
        /// </summary>
        public override bool CanInteract(GameObject character)
        {
            if (itemData == null || itemData.Item == null)
            {
                return false;
            }
            return base.CanInteract(character);
        }

        public override string AbilityMessage()
        {
            return "PICKUP " + itemData.Item.ItemName.ToUpper();
        }

        public override void Interact(GameObject character)
        {
            PickupOrder(character);
        }

        /// <summary>
        /// Without a PlayerInventory on the character, no items are added, but the pickup event
        /// still fires and the package is still destroyed.
        /// </summary>
        public void PickupOrder(GameObject character)
        {
            Opsive.Shared.Events.EventHandler.ExecuteEvent("OnDeliveryPickup", this);
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("pickup", transform, 1, null, 0f, null, null);

            PlayerInventory characterInventory = character.GetComponent<PlayerInventory>();
            if (characterInventory != null)
            {
                foreach (InventoryItem inventoryItem in Order.inventory)
                {
                    // Each line keeps its item, quality and quantity.
                    characterInventory.ActiveInventory.Add(inventoryItem.Item, inventoryItem.SimpleQuality, inventoryItem.Quantity);
                }
            }

            Destroy(gameObject);
        }
    }
}
