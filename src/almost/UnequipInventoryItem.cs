/*
 * Puts away the carried object and can return it to the inventory. StartAbility(instant, destroy,
 * skipInventory, callback) sets the options. Unless skipInventory is set, AbilityStarted adds the
 * carried BO's item back to PlayerInventory, or raises EquipInventoryItem's entry, then stops
 * CarryObject and waits for "OnCarryStopped". That handler drops, despawns or destroys the object
 * according to the flags and how the carry ended. AbilityStopped resets the flags and fires the
 * callback once. An "OnThrowComplete" event starts the ability with the inventory step skipped.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Character.Inventory;
using Opsive.UltimateCharacterController.Items;
using UnityEngine;

namespace almost
{
    public class UnequipInventoryItem : Opsive.UltimateCharacterController.Character.Abilities.Items.ItemAbility
    {
        private CarryObject m_CarryObjectAbility;
        private EquipInventoryItem m_EquipIIAbility;
        private bool m_InstantUnequip;
        public bool skipInventory, destroy;
        private PlayerInventory m_PlayerInventory;
        /// <summary>
        /// Public and refreshed from the carried object on every start; null when that object has
        /// no BO.
        /// </summary>
        public BO bo;
        /// <summary>
        /// Invoked once from AbilityStopped, whether or not the carry-stop event arrived.
        /// </summary>
        private System.Action onStopped;
        private Opsive.Shared.Game.ScheduledEventBase onCarryStopped;

        public override void Awake()
        {
            base.Awake();
            m_CarryObjectAbility = GetAbility<CarryObject>();
            m_EquipIIAbility = GetAbility<EquipInventoryItem>();
            m_PlayerInventory = m_GameObject.GetCachedComponent<PlayerInventory>();

            EventHandler.RegisterEvent(m_GameObject, "OnThrowComplete", OnThrowComplete);
        }


        public bool StartAbility(bool instant, bool destroy, bool skipInventory = false, System.Action callback = null)
        {
            m_InstantUnequip = instant;
            this.skipInventory = skipInventory;
            this.destroy = destroy;
            onStopped = callback;
            if (StartAbility())
            {
                return true;
            }
            // On failure only the instant flag is reset. skipInventory, destroy and the callback
            // keep the values just written until the next AbilityStopped.
            m_InstantUnequip = false;

            return false;
        }

        private void OnThrowComplete()
        {
            // Sets only skipInventory, leaving instant and destroy as they were, so a thrown
            // object is not added back to the inventory.
            skipInventory = true;
            StartAbility();
        }

        public override bool CanStartAbility()
        {
            // Refuses while a pickup or place is in progress, and when CarryObject holds nothing
            // or can't stop.
            if (!base.CanStartAbility() || m_CarryObjectAbility.m_Movable == null || !m_CarryObjectAbility.CanStopAbility() || m_CarryObjectAbility.m_Movable.moveState == MovableBase.MoveState.PickupInProgress || m_CarryObjectAbility.m_Movable.moveState == MovableBase.MoveState.PlaceInProgress)
                return false;
            return true;
        }

        protected override void AbilityStarted()
        {
            base.AbilityStarted();

            if (m_CarryObjectAbility.m_Movable != null)
            {
                bo = m_CarryObjectAbility.m_Movable.m_GameObject.GetCachedComponent<BO>();
                // Every link is null-checked, and CanAddToInventory can refuse. OnAddToInventory
                // runs before the count changes.
                if (bo != null &&
                    bo.itemData != null &&
                    bo.itemData.Item != null &&
                    !skipInventory &&
                    bo.CanAddToInventory)
                {
                    bo.OnAddToInventory();

                    if (m_PlayerInventory != null)
                    {
                        m_PlayerInventory.ActiveInventory.Add(bo.itemData.Item, bo.itemData.Quality, 1);
                    }
                    else
                    {
                        // Without PlayerInventory, the unit goes to the entry EquipInventoryItem
                        // last equipped, if there is one.
                        if (m_EquipIIAbility.equippedII != null)
                            m_EquipIIAbility.equippedII.Quantity++;
                    }
                }
            }

            if (m_CarryObjectAbility.IsActive)
            {
                // Registered before stopping the carry, so the event is caught even if it fires
                // during that call.
                EventHandler.RegisterEvent<IMovable, bool>(m_GameObject, "OnCarryStopped", OnCarryStopped);
                m_CarryObjectAbility.StopAbility(m_InstantUnequip);
            }
            else
            {
                // With nothing carried the ability stops at once, which still runs the callback.
                StopAbility();
            }
        }


        private void OnCarryStopped(IMovable m_Movable, bool forceStopped)
        {
            if (onCarryStopped != null) { Opsive.Shared.Game.SchedulerBase.Cancel(onCarryStopped); onCarryStopped = null; }
            if (m_Movable != null && m_Movable.m_GameObject != null)
            {
                // A forced stop leaves the object in place unless destroy is set.
                // EquipInventoryItem passes destroy true and skipInventory false, so the old
                // object is despawned through BO, or destroyed, even on a forced stop.
                if (!forceStopped || destroy)
                {
                    if (skipInventory && !destroy)
                    {
                        (m_Movable as MovableCarry).DropWithPhysics(true);


                    }
                    else if (bo != null)
                    {
                        bo.Despawn();
                    }
                    else
                    {
                        GameObject.Destroy(m_Movable.m_GameObject);
                    }
                }
            }
            EventHandler.UnregisterEvent<IMovable, bool>(m_GameObject, "OnCarryStopped", OnCarryStopped);
            StopAbility();
        }


        protected override void AbilityStopped(bool force)
        {
            m_InstantUnequip = false;
            skipInventory = false;
            destroy = false;
            // Taken and cleared before the call, so it runs once, and a callback that sets a new
            // one is not overwritten.
            var callback = onStopped;
            onStopped = null;
            callback?.Invoke();
            base.AbilityStopped(force);
        }

        public override bool IsConcurrent
        {
            get
            {
                return true;
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Pairs with the registration in Awake.
            EventHandler.UnregisterEvent(m_GameObject, "OnThrowComplete", OnThrowComplete);

        }
    }
}
