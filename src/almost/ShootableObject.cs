/*
 * Lets the player load an object with an item: while enabled, it listens for inventory items used
 * on this object. It forwards each non-null item, together with itself, to the character's
 * OnProjectileChosen event for the character side to handle.
 */
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Items.Actions;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class ShootableObject : BaseObject<ItemData>
    {
        public ShootableProjectileWeapon weapon;
        public bool isReloadable = true;

        protected override void OnEnable()
        {
            base.OnEnable();
            EventHandler.RegisterEvent<InventoryItem>(gameObject, "UseInventoryItem", AddItem);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventHandler.UnregisterEvent<InventoryItem>(gameObject, "UseInventoryItem", AddItem);
        }

        public void AddItem(InventoryItem consumableItem)
        {
            // Null items are ignored and raise no event.
            if (consumableItem != null)
            {
                Debug.LogError(character + " " + consumableItem);
                EventHandler.ExecuteEvent<InventoryItem, ShootableObject>(character, "OnProjectileChosen", consumableItem, this);
            }
        }
    }
}
