/*
 * Ends a character's carry or purchase by dropping, storing or handing over the object.
 * OnCarryStopped records the last object only when a MovableCarry carry was force-stopped, and
 * OnDeath stores the attacker and starts the ability when dropOnDeath is set. AbilityStarted
 * either moves the recorded object into the inventory or schedules a physics drop. Then, for an
 * NPC, it gives a customer's merch product or the carried object to a player attacker's inventory
 * or a staff attacker's shop. Finally it starts UnequipEverything, clears the purchase, forgets
 * the object and stops itself within the same call.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Items.Actions;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Camera;
using Opsive.UltimateCharacterController.Traits;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Input;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.Input;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Traits.Damage;

namespace almost
{
    public class DropAllObjects : ItemAbility
    {
        private CarryObject m_CarryObjectAbility;
        private EquipInventoryItem m_EquipIIAbility;
        private UnequipEverything m_UnequipEverything;

        private NPCCustomer m_Customer;
        private NPC m_NPC;
        public bool dropOnDeath = false; //drop all items when this character dies
        public bool addToInventory; //instead of dropping items, should they get put in the player's inventory?
        /// <summary>
        /// Set by OnCarryStopped only for a forced stop of a MovableCarry, otherwise cleared;
        /// AbilityStarted consumes and clears it.
        /// </summary>
        public IMovable lastMovable;

        private GameObject m_Attacker; //dropAllObjects is called after an NPC is killed and they will drop their items.
                                       //If player attacked them then the items will go into the palyer inventory if this is true

        public override bool IgnorePriority { get { return true; } }
        // Cache all of the required components.
        public override void Awake()
        {
            base.Awake();
            m_CarryObjectAbility = GetAbility<CarryObject>();
            m_EquipIIAbility = GetAbility<EquipInventoryItem>();
            m_UnequipEverything = GetAbility<UnequipEverything>();

            m_NPC = m_GameObject.GetCachedComponent<NPC>();
            m_Customer = m_NPC as NPCCustomer;

            // Disabled when no CarryObject is present, since OnCarryStopped is raised by that
            // ability.
            if (m_CarryObjectAbility == null)
            {
                Debug.LogError("Error: CarryObject ability must be added to use DropOnDeath");
                Enabled = false;
            }
            // The death listener exists only if dropOnDeath is set at Awake; OnDestroy checks the
            // same flag when unregistering.
            if (dropOnDeath)
            {
                EventHandler.RegisterEvent<Vector3, Vector3, GameObject>(m_GameObject, "OnDeath", OnDeath);
            }
            // Always listened for, so lastMovable tracks every carry that ends on this character.
            EventHandler.RegisterEvent<IMovable, bool>(m_GameObject, "OnCarryStopped", OnCarryStopped);
        }

        /// <summary>
        /// Can the DropObject ability be started?
        /// </summary>
        /// <returns>True if the ability can be started.</returns>
        public override bool CanStartAbility()
        {
            // Does not consult the base checks: it starts whenever an object is recorded or a
            // finished customer still holds a purchased product.
            if (lastMovable != null) { return true; }
            else if (m_Customer != null && m_Customer.isFinished && m_Customer.purchaseData != null && m_Customer.purchaseData.Product != null) { return true; }
            return false;
        }

        /// <summary>
        /// The ability has started.
        /// </summary>
        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            // Read by the delayed drop below; the lambda captures the variable itself, so setting
            // it later in this method cancels that drop.
            bool carriedRecovered = false;

            if (lastMovable != null && lastMovable.m_GameObject != null)
            {
                // With addToInventory the object goes into this character's own inventory when
                // eligible and is then despawned or destroyed; lastMovable is cleared so the NPC
                // branch below ignores it.
                if (addToInventory)
                {
                    BO bo = lastMovable.m_GameObject.GetCachedComponent<BO>();

                    if (bo != null && m_EquipIIAbility.m_PlayerInventory && bo.CanAddToInventory)
                    {
                        m_EquipIIAbility.m_PlayerInventory.ActiveInventory.Add(bo.itemData.Item, bo.itemData.Quality, 1);
                    }
                    if (bo != null) bo.Despawn();
                    else Destroy((lastMovable as MovableCarry).m_GameObject);
                    lastMovable = null;
                }
                else
                {
                    MovableCarry movable = lastMovable as MovableCarry;
                    // Dropped with physics after 0.1 s unless a player attacker's inventory
                    // recovered it further down in this method.
                    SchedulerBase.Schedule(0.1f, () =>
                    {
                        if (movable != null && !carriedRecovered) movable.DropWithPhysics(true);
                    });
                }
            }

            if (m_NPC != null)
            {
                // A player attacker is checked first; a staff attacker is only used when the
                // attacker has no PlayerInventory.
                PlayerInventory playerInv = m_Attacker != null ? m_Attacker.GetCachedComponent<PlayerInventory>() : null;
                NPCStaff worker = m_Attacker != null ? m_Attacker.GetCachedComponent<NPCStaff>() : null;

                InventoryItem toInv = null;
                BO bo = null;
                // Merch from a customer's purchase takes precedence over the carried object; the
                // carried object only counts when it can be added to an inventory, and then as
                // quantity 1.
                if (m_Customer != null && m_Customer.purchaseData != null && m_Customer.purchaseData.isMerch)
                {
                    toInv = m_Customer.purchaseData.Product;
                }
                else if (lastMovable != null)
                {
                    bo = lastMovable.m_GameObject.GetCachedComponent<BO>();
                    if (bo != null && bo.CanAddToInventory)
                    {
                        toInv = new InventoryItem() { Item = bo.itemData.Item, quality = bo.itemData.quality, quantity = 1 };
                    }
                }

                if (m_Attacker != null) //the attacker can be null, that's ok
                {

                    if (playerInv)
                    {
                        // A player only receives StrainItem products and gets a hint with the
                        // quantity and name; the carried object is removed, so the scheduled
                        // physics drop is skipped.
                        if (toInv != null && toInv.Item is StrainItem && playerInv != null)
                        {
                            playerInv.ActiveInventory.Add(toInv.Item, toInv.SimpleQuality, toInv.Quantity);
                            EventHandler.ExecuteEvent("ShowHint", new HintData()
                            {
                                instant = true,
                                message = "RECOVERED " + toInv.Quantity.ToString() + "G. OF " + toInv.Item.ItemName,
                                timeShown = 1.5f
                            });
                            if (lastMovable != null && lastMovable.m_GameObject != null)
                            {
                                carriedRecovered = true;
                                if (bo != null) bo.Despawn();
                                else Destroy((lastMovable as MovableCarry).m_GameObject);
                            }
                        }
                    }
                    else if (worker != null && worker.shop != null)
                    {
                        // The shop gets the item and the staff attacker earns XP equal to
                        // SalePrice divided by 50, rounded up; for example, a sale price of 120
                        // gives 2.4 and so 3 XP.
                        if (toInv != null && toInv.Item != null)
                        {
                            worker.shop.shopInventory.Add(toInv.Item, toInv.SimpleQuality, toInv.Quantity);

                            int xpEarned = Mathf.CeilToInt((toInv.Item as ShopItem).SalePrice / 50f);
                            EventHandler.ExecuteEvent(m_Attacker, "EarnXP", xpEarned);
                        }
                        // The carried object is removed from the scene here as well.
                        if (lastMovable != null && lastMovable.m_GameObject != null)
                        {
                            if (bo != null) bo.Despawn();
                            else Destroy((lastMovable as MovableCarry).m_GameObject);
                        }
                    }
                }

                // Unequips whatever the NPC still holds and clears its purchase so CanStartAbility
                // does not accept it again.
                if (m_UnequipEverything != null)
                {
                    m_UnequipEverything.StartAbility();
                }
                if (m_Customer != null)
                {
                    m_Customer.purchaseData = null;
                }
            }
            // The ability stops within its own start, so each start acts as a one-shot action.
            lastMovable = null;
            StopAbility();
        }


        /// <summary>
        /// Is the DropObject action considered to be active?
        /// </summary>
        /// <returns>True if the ability is considered active.</returns>
        public override bool IsConcurrent { get { return true; } }


        /// <summary>
        /// Unregister for any events.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            if (dropOnDeath)
            {
                EventHandler.UnregisterEvent<Vector3, Vector3, GameObject>(m_GameObject, "OnDeath", OnDeath);
            }
            EventHandler.UnregisterEvent<IMovable, bool>(m_GameObject, "OnCarryStopped", OnCarryStopped);

        }

        /// <summary>
        /// Only a forced stop of a MovableCarry is remembered; any other stop clears the record.
        /// </summary>
        private void OnCarryStopped(IMovable movable, bool force)
        {
            if (force && movable is MovableCarry)
            {
                lastMovable = movable;
            }
            else
            {
                lastMovable = null;
            }
        }

        private void OnDeath(Vector3 arg1, Vector3 arg2, GameObject arg3)
        {
            // The third argument is stored as the attacker, which decides who receives the items.
            m_Attacker = arg3;
            StartAbility();//if the player is the attacker, will drop either the npc's items or whatever the player is carrying into the player inventory
        }
    }
}
