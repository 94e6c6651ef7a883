/*
 * Drives a lighter item. Starting use plays a close sound, and one second later the lighter is lit
 * with a flick sound, a looping burn sound and an "EnableFire" event on the item's visible object.
 * Stopping use cancels a pending light, stops the burn loop and sends "EnableFire" with false. An
 * unequip listener also stops the burn loop when this item is unequipped. Use is refused while the
 * Item component on this object isn't active.
 */
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Items.Actions
{
    using almost;
    using Opsive.Shared.Events;
    using Opsive.Shared.Game;
    using Opsive.UltimateCharacterController.Inventory;
    using DarkTonic.MasterAudio;

    public class Lighter : UsableItem
    {
        private ScheduledEventBase scheduledUseEvent;
        private PlaySoundResult smokeSound;
        private ScheduledEventBase fireEvent;

        protected override void Start()
        {
            base.Start();

            // Registered in Start and removed in OnDestroy, on the same GameObject.
            EventHandler.RegisterEvent<Item, int>(m_GameObject, "OnInventoryUnequipItem", OnUnequipItem);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            EventHandler.UnregisterEvent<Item, int>(m_GameObject, "OnInventoryUnequipItem", OnUnequipItem);
        }

        public override bool CanUseItem(ItemAbility itemAbility, UseAbilityState abilityState)
        {
            // The Item component must be active before the base checks are consulted.
            if (!base.gameObject.GetCachedComponent<Item>().IsActive()) {
                return false;
            }
            
            return base.CanUseItem(itemAbility, abilityState);
        }

        private void OnUnequipItem(Item arg1, int arg2)
        {
            Debug.Log("OnUnequip Item " + arg1);
            // Unequip events for other items are ignored.
            if (arg1 == this) {
                Debug.Log("Stopping smoking sound");
                if (smokeSound != null && smokeSound.ActingVariation != null) {
                    smokeSound.ActingVariation.Stop(false, false);
                }

                smokeSound = null;
            }
        }

        public override void StartItemUse(ItemAbility useAbility)
        {
            MasterAudio.PlaySound3DFollowTransformAndForget("lighterClose", transform);

            // Any pending light is cancelled before rescheduling, so repeated starts leave only
            // one pending.
            if (scheduledUseEvent != null) {
                SchedulerBase.Cancel(scheduledUseEvent);
            }
            
            scheduledUseEvent = SchedulerBase.Schedule(1f, () => EnableFire(true));
            base.StartItemUse(useAbility);
        }
        
        public override void StopItemUse()
        {
            if (scheduledUseEvent != null) {
                SchedulerBase.Cancel(scheduledUseEvent);
            }

            // Runs even if the fire never lit, so every stop sends "EnableFire" with false to the
            // visible object.
            EnableFire(false);
            base.StopItemUse();
        }
        
        private void EnableFire(bool isEnable)
        {
            if (fireEvent != null) {
                SchedulerBase.Cancel(fireEvent);
            }
            
            if (isEnable) {
                MasterAudio.PlaySound3DFollowTransformAndForget("lighterFlick", transform);
            }

            
            if (isEnable) {
                // The handle is kept so the loop can be stopped on disable or on unequip.
                smokeSound = MasterAudio.PlaySound3DFollowTransform("lighterBurn", transform);
            } else {
                if (smokeSound != null && smokeSound.ActingVariation != null) {
                    smokeSound.ActingVariation.Stop(false, false);
                }

                smokeSound = null;
            }
            


            var item = gameObject.GetCachedComponent<Item>();
            // The visible flame is handled by listeners on the visible object; without one, only
            // the sounds change.
            if (item != null && item.GetVisibleObject() != null) {
                EventHandler.ExecuteEvent(item.GetVisibleObject(), "EnableFire", isEnable);
            }
        }
    }
}
