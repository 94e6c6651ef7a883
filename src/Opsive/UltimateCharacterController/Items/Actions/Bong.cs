/*
 * Drives using a bong that the character carries through the CarryObject ability. Use is allowed
 * only when the carried object has a BongObject that can still be consumed. Starting use marks the
 * bong as being consumed and schedules inhaling one second later. Inhaling shows smoke, raises
 * "OnInhale" and loops a sound, and each use update then consumes from the bong until it runs out,
 * which stops the SmokeSomething ability. Stopping use ends consumption and, if use lasted over
 * one second, schedules an exhale half a second later. One scheduled-event field is shared by
 * these calls and cancelled before it is replaced.
 */
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using UnityEngine;

namespace Opsive.UltimateCharacterController.Items.Actions
{
    using almost;
    using Opsive.Shared.Game;
    using Opsive.Shared.Events;
    using Opsive.UltimateCharacterController.Inventory;
    using DarkTonic.MasterAudio;

    public class Bong : UsableItem
    {
        public Item lighterItem;
        protected UltimateCharacterLocomotion m_Locomotion;
        protected DropObject m_DropAbility;
        
        protected SmokeSomething m_Smoke;
        private ScheduledEventBase scheduledUseEvent;
        private float startedUse;
        private BongObject m_BongObject;
        private bool isSmoking;
        private PlaySoundResult smokeSound;

        
        protected override void Start()
        {
            base.Start();
            m_Locomotion = m_Character.GetCachedComponent<UltimateCharacterLocomotion>();
            m_DropAbility = m_Locomotion.GetAbility<DropObject>();
            
            m_Smoke =  m_Locomotion.GetAbility<SmokeSomething>();
        }

        /// <summary>
        /// Reads the CarryObject ability on every access, so it reflects whatever the character
        /// carries at that moment.
        /// </summary>
        private IMovable Movable => m_Character.GetCachedComponent<UltimateCharacterLocomotion>().GetAbility<CarryObject>().m_Movable;

        public override bool CanUseItem(ItemAbility itemAbility, UseAbilityState abilityState)
        {
            // Reset first so that a bong from an earlier check isn't kept when nothing, or
            // something other than a bong, is carried.
            m_BongObject = null;
            if (Movable != null)
            {   
                m_BongObject = Movable.m_GameObject.GetCachedComponent<BongObject>();
            }
            
            return base.CanUseItem(itemAbility, abilityState) && m_BongObject != null && m_BongObject.CanConsume();
        }
        
        public override void StartItemUse(ItemAbility useAbility)
        {
            base.StartItemUse(useAbility);
            // Real time, unaffected by Time.timeScale; StopItemUse compares against it to decide
            // whether to exhale.
            startedUse = Time.realtimeSinceStartup;
            m_BongObject.StartedConsuming();
            // If an earlier inhale is still running, it is turned off first so the smoke, sound
            // and "OnInhale" state restart together.
            if (isSmoking) {
                EnableSmoke(false);
            }
            isSmoking = false;
            
            if (scheduledUseEvent != null) {
                SchedulerBase.Cancel(scheduledUseEvent);
            }
            // Inhaling starts one second after use begins; the cancel above keeps only one inhale
            // pending.
            scheduledUseEvent = SchedulerBase.Schedule(1f, () => EnableSmoke(true));
        }
        
        public override void StopItemUse()
        {

            base.StopItemUse();
            if (m_BongObject) {
                m_BongObject.EndedConsuming();    
            }
            

            if (scheduledUseEvent != null) {
                SchedulerBase.Cancel(scheduledUseEvent);
            }

            // Example: use starts at 10.0 and stops at 11.4, giving 1.4 > 1, so Exhale runs about
            // half a second later. Stopping at 10.8 instead cancels the pending inhale and
            // schedules nothing.
            if (Time.realtimeSinceStartup - startedUse > 1f) {
                scheduledUseEvent = SchedulerBase.Schedule(0.5f, Exhale);
            }
            
        }
        
        private void EnableSmoke(bool isEnable)
        {
            m_BongObject.ShowSmoke(isEnable);
            
            EventHandler.ExecuteEvent(m_Character, "OnInhale", isEnable);
            
            // Any running loop is stopped before a new one starts or the handle is cleared, so at
            // most one smoke loop plays.
            if (smokeSound != null && smokeSound.ActingVariation != null) {
                smokeSound.ActingVariation.Stop(false, false);
            }
            
            if (isEnable) {
                // The handle is kept so the loop can be stopped when inhaling ends.
                smokeSound = MasterAudio.PlaySound3DFollowTransform("smokeBong", this.transform);
            } else {
                
                if (smokeSound != null && smokeSound.ActingVariation != null) {
                    smokeSound.ActingVariation.Stop(false, false);
                }

                smokeSound = null;
            }

            isSmoking = isEnable;
        }

        private void Exhale()
        {
            EnableSmoke(false);
            // Smoke appears 1.3 units above the character and 0.3 in front of it.
            Singleton<ParticleManager>.Instance.Spawn("exhaleSmoke",
                m_Character.transform.position + Vector3.up * 1.3f + m_Character.transform.forward * 0.3f, 10f);
            
            // About 85% of exhales play the plain exhale sound. The rest play a cough, using the
            // female variant when the character has an NPC component marked female.
            if (Random.Range(0f, 1f) < 0.85f) {
                MasterAudio.PlaySound3DFollowTransformAndForget("exhaleSmoke", transform);
            } else {
                if (m_Character.GetCachedComponent<NPC>() != null && m_Character.GetCachedComponent<NPC>().gender == NPC.Gender.Female) {
                    MasterAudio.PlaySound3DFollowTransformAndForget("coughFemale", transform);            
                } else {
                    MasterAudio.PlaySound3DFollowTransformAndForget("cough", transform);
                }
            }
        }

        public override void UseItemUpdate()
        {
            base.UseItemUpdate();
            // Consumption runs on every use update while inhaling, not just once.
            if (isSmoking && m_BongObject != null) {
                if (m_BongObject.CanConsume()) {
                    m_BongObject.Consume(m_Character);
                } else {
                    // Once the bong can't be consumed, use ends by stopping the SmokeSomething
                    // ability.
                    StopAbility();
                } 
            }    
        }

        private void StopAbility()
        {
            if (m_Smoke != null) {
                m_Smoke.StopAbility();    
            }
        }
    }
}
