/*
 * Drives smoking a joint that the character carries through the CarryObject ability. Use is
 * allowed only when the carried object has a JointObject that can still be consumed. Starting use
 * marks the joint consumed and schedules inhaling one second later. Inhaling raises "OnInhale",
 * plays sounds and calls StartedConsuming on the joint. Each use update while inhaling consumes
 * from the joint, and once it can't, the SmokeSomething ability is stopped if it is active.
 * Stopping use always ends inhaling and, if use lasted over one second, schedules an exhale; an
 * unequip listener silences the inhale loop.
 */
using almost;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Inventory;
using UnityEngine;
using DarkTonic.MasterAudio;


namespace Opsive.UltimateCharacterController.Items.Actions
{
    public class Joint : UsableItem
    {
        public Item lighterItem;
        protected UltimateCharacterLocomotion m_Locomotion;
        protected ThrowObject m_ThrowAbility;
        protected SmokeSomething m_Smoke;
        private JointObject m_JointObject;
        private bool isSmoking;
        private ScheduledEventBase scheduledUseEvent;
        private float startedUse;
        private PlaySoundResult smokeSound;
        
        
        protected override void Start()
        {
            base.Start();
            m_Locomotion = m_Character.GetCachedComponent<UltimateCharacterLocomotion>();
            m_ThrowAbility = m_Locomotion.GetAbility<ThrowObject>();
            m_Smoke = m_Locomotion.GetAbility<SmokeSomething>();
            // Registered on this item's GameObject and removed in OnDestroy, so the handler
            // doesn't outlive the item.
            EventHandler.RegisterEvent<Item, int>(m_GameObject, "OnInventoryUnequipItem", OnUnequipItem);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventHandler.UnregisterEvent<Item, int>(m_GameObject, "OnInventoryUnequipItem", OnUnequipItem);
        }

        private void OnUnequipItem(Item arg1, int arg2)
        {
            // The event can carry any item, and only this joint's own unequip stops its sound.
            if (arg1 == this) {
                if (smokeSound != null && smokeSound.ActingVariation != null) {
                    smokeSound.ActingVariation.Stop(false, false);
                }
                smokeSound = null;
            }
        }

        private IMovable Movable => m_Character.GetCachedComponent<UltimateCharacterLocomotion>().GetAbility<CarryObject>().m_Movable;

        public override bool CanUseItem(ItemAbility itemAbility, UseAbilityState abilityState)
        {
            // The field is overwritten only when something is carried, so the check below tests
            // Movable again instead of trusting the field alone.
            if (Movable != null) {
                m_JointObject = Movable.m_GameObject.GetCachedComponent<JointObject>();
            }

            if (Movable == null || m_JointObject == null) {
                return false;
            }
            return base.CanUseItem(itemAbility, abilityState) && m_JointObject.CanConsume();
        }
        
        public override void StartItemUse(ItemAbility useAbility)
        {
            startedUse = Time.realtimeSinceStartup;
            // Re-read from the carried object, since it may have changed after CanUseItem.
            m_JointObject = Movable.m_GameObject.GetCachedComponent<JointObject>();
            isSmoking = false;
            m_JointObject.IsConsumed = true;
            // Inhaling begins one second after use starts.
            scheduledUseEvent = SchedulerBase.Schedule(1f, () => EnableSmoke(true));
            
            // The base call comes after the local setup, whereas StopItemUse calls the base first.
            base.StartItemUse(useAbility);
        }
        
        public override void StopItemUse()
        {
            base.StopItemUse();
            if (scheduledUseEvent != null) {
                SchedulerBase.Cancel(scheduledUseEvent);
                // The field is cleared so that a second stop doesn't cancel the same event again.
                scheduledUseEvent = null;
            }

            // Runs even if inhaling never started, so every stop raises "OnInhale" with false and
            // calls EndedConsuming.
            EnableSmoke(false);
            
            // Example: a start at 5.0 and a stop at 6.2 give 1.2 > 1, so an exhale follows half a
            // second later. A stop at 5.6 gives no exhale.
            if (Time.realtimeSinceStartup - startedUse > 1f) {
                scheduledUseEvent = SchedulerBase.Schedule(0.5f, Exhale);
            }
            
        }
        
        private void EnableSmoke(bool isEnable)
        {
            EventHandler.ExecuteEvent(m_Character, "OnInhale", isEnable);
            
            if (smokeSound != null && smokeSound.ActingVariation != null) {
                smokeSound.ActingVariation.Stop(false, false);
            }
            
            // Only the looping inhale sound is tracked; the "smokeJoint" one-shot is left to
            // finish on its own.
            smokeSound = null;
            
            if (isEnable) {
                MasterAudio.PlaySound3DFollowTransformAndForget("smokeJoint", transform);
                smokeSound = MasterAudio.PlaySound3DFollowTransform("inhale", transform);               
            }
                                    
            isSmoking = isEnable;


            // The joint's consumption state follows the inhale flag: started when enabled, ended
            // when disabled.
            if (isEnable) {
                m_JointObject.StartedConsuming();
            } else {
                m_JointObject.EndedConsuming();  
            }
        }

        private void Exhale()
        {
            // The exhale smoke appears 1.6 units above the character and 0.4 in front of it.
            Singleton<ParticleManager>.Instance.Spawn("exhaleSmoke",
                m_Character.transform.position + Vector3.up * 1.6f + m_Character.transform.forward * 0.4f, 10f);

            MasterAudio.PlaySound3DAtTransformAndForget("exhaleSmoke", transform);
        }
        
        
        public override void UseItemUpdate()
        {
            base.UseItemUpdate();
            if (isSmoking && m_JointObject != null) {
                if (m_JointObject.CanConsume()) {
                    m_JointObject.Consume(m_Character);
                } else {
                    StopAbility();
                } 
            }   
        }

        private void StopAbility()
        {
            // IsActive is checked so the ability is stopped only while it runs.
            if (m_Smoke != null && m_Smoke.IsActive) {
                m_Smoke.StopAbility();    
            }
        }
    }
}
