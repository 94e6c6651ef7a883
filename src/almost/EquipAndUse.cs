/*
 * Equips a given item and, a quarter second later, starts the Use abilities for its slot, keeping
 * both active until the ability stops. StartAbility takes an Item, or looks one up by ItemType
 * through ItemTracker, and unequips any previous item first. Stopping is blocked while the item's
 * UsableItem refuses to stop, and the UnequipUsedItem event on this character stops the ability
 * with force. On stop, the Use abilities for the slot stop and every ForceEquip ability unequips
 * the item, which clears the stored item.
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
using Opsive.UltimateCharacterController.Utility;

namespace almost
{
    //need to set up item to keep using:
    //callid event UnequipUsedItem to stop using item
    public class EquipAndUse : ItemAbility
    {
        private ItemTracker itemTracker;

        /// <summary>
        /// Every ForceEquip ability on the character, cached at Awake; each one is asked to equip
        /// the item.
        /// </summary>
        private ForceEquip[] forceEquips;
        private Item item;
        /// <summary>
        /// Taken from the item in StartAbility; CanStopAbility defers to it, and it is cleared when
        /// use stops.
        /// </summary>
        private UsableItem usable;

        public override void Awake()
        {
            base.Awake();
            forceEquips = GetAbilities<ForceEquip>();
            itemTracker = m_GameObject.GetCachedComponent<ItemTracker>();

            EventHandler.RegisterEvent(m_GameObject, "UnequipUsedItem", UnequipItem);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EventHandler.UnregisterEvent(m_GameObject, "UnequipUsedItem", UnequipItem);
        }

        public void StartAbility(Item equipItem)
        {
            // A previous item is unequipped and cleared before the new one is taken.
            if (item != null) Equip(false);
            item = equipItem;
            usable = item.GetComponent<UsableItem>();
            StartAbility();
        }

        public void StartAbility(ItemType equipItemType)
        {
            Item equipItem = itemTracker.GetItem(equipItemType);
            StartAbility(equipItem);
        }

        protected override void AbilityStarted()
        {
            foreach (ForceEquip forceE in forceEquips)
            {
                forceE.ForceEquipItem(item);
            }
            // If the ability has stopped and cleared item before this runs, StartUse does nothing.
            SchedulerBase.Schedule(.25f, () =>
            {
                StartUse(true);
            });

            base.AbilityStarted();
        }

        public override bool CanStopAbility()
        {
            if (!base.CanStopAbility())
            {
                return false;
            }
            if (usable != null && !usable.CanStopItemUse())
            {
                return false;
            }
            return true;
        }

        protected override void AbilityStopped(bool force)
        {
            StartUse(false);
            Equip(false);
            base.AbilityStopped(force);
        }

        void StartUse(bool isStart)
        {
            // Only Use abilities whose SlotID equals the item's slot are started or stopped.
            Use[] uses = GetAbilities<Use>();
            if (item != null)
            {
                foreach (Use use in uses)
                {
                    if (use.SlotID == item.SlotID)
                    {
                        Debug.Log("Slot id " + item.SlotID);
                        if (isStart)
                        {
                            use.StartAbility();
                        }
                        else
                        {
                            use.StopAbility();
                        }
                    }
                }
                if (!isStart)
                {
                    usable = null;
                }
            }
        }


        void Equip(bool isEquip)
        {
            // Fetches the ForceEquip abilities again rather than reading the cached array.
            ForceEquip[] forceEquips = GetAbilities<ForceEquip>();

            if (item != null)
            {
                foreach (ForceEquip forceE in forceEquips)
                {
                    if (isEquip)
                        forceE.ForceEquipItem(item);
                    else
                        forceE.ForceUnequipItem(item);
                }
                // Unequipping clears item, which also makes a pending StartUse do nothing.
                if (!isEquip) item = null;
            }
        }

        /// <summary>
        /// Event call to unequip the item
        /// </summary>
        private void UnequipItem()
        {
            // Stops with force set, so the item is unequipped through AbilityStopped.
            StopAbility(true);
        }
    }
}
