/*
 * While the carried object has an unconsumed JointObject, sends "OnPromote" to nearby characters.
 * On start it schedules its own stop after promoteDuration seconds. It then scans a sphere of
 * radius 5 on characterLayer, centred 2.5 units in front of the character. Each hit whose attached
 * rigidbody has characterTag receives this character and the joint as an IConsumable. The same hit
 * list is checked again half a second later without a new query. AbilityStopped cancels both
 * scheduled events.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.Shared.Game;
using Opsive.Shared.Events;

namespace almost
{
    public class PromoteJoints : Opsive.UltimateCharacterController.Character.Abilities.Items.ItemAbility
    {
        public LayerMask characterLayer;
        public string characterTag;
        public float promoteDuration;

        /// <summary>
        /// Fixed buffer of 100 for the non-allocating overlap, so hits beyond 100 are not seen.
        /// </summary>
        Collider[] sphereCastResults;
        private CarryObject carryAbility;
        private Opsive.Shared.Game.ScheduledEventBase stopActivityEvent;
        private Opsive.Shared.Game.ScheduledEventBase scanEvent;
        /// <summary>
        /// Set as a side effect of CanStartAbility and read by ValidateResults when it sends the
        /// event.
        /// </summary>
        JointObject joint;

        public override void Awake()
        {
            base.Awake();
            carryAbility = GetAbility<CarryObject>();
            sphereCastResults = new Collider[100];
        }

        public override bool CanStartAbility()
        {
            if (!base.CanStartAbility())
            {
                return false;
            }
            if (carryAbility.m_Movable != null)
            {
                // Also refuses while already active, so only one promotion runs at a time.
                if ((joint = carryAbility.m_Movable.m_GameObject.GetComponent<JointObject>()) != null && !IsActive && !joint.IsConsumed)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void AbilityStarted()
        {
            base.AbilityStarted();
            stopActivityEvent = Opsive.Shared.Game.SchedulerBase.Schedule(promoteDuration, () => { StopAbility(); });

            ScanForNPCs();
        }

        protected override void AbilityStopped(bool force)
        {
            base.AbilityStopped(force);
            if (stopActivityEvent != null)
            {
                SchedulerBase.Cancel(stopActivityEvent);
            }

            if (scanEvent != null)
            {
                SchedulerBase.Cancel(scanEvent);
            }

        }

        private void ScanForNPCs()
        {
            System.Array.Clear(sphereCastResults, 0, sphereCastResults.Length);
            // For example, a character at the origin facing +z gets a sphere centred at (0, 0,
            // 2.5) that spans z from -2.5 to 7.5.
            Physics.OverlapSphereNonAlloc(m_GameObject.transform.position + m_GameObject.transform.forward * 2.5f, 5f, sphereCastResults, characterLayer);
            ValidateResults();
            // The repeat pass reads the same buffer, so a character hit by the scan receives
            // "OnPromote" twice.
            scanEvent = SchedulerBase.Schedule(0.5f, () => { ValidateResults(); });


        }

        private void ValidateResults()
        {
            // Stops at the first null slot. The array is cleared before each scan, so slots past
            // the new hit count are null.
            for (int i = 0; i < sphereCastResults.Length; i++)
            {
                if (sphereCastResults[i] == null)
                {
                    break;
                }
                Collider cachedResult = sphereCastResults[i];

                if (cachedResult.attachedRigidbody.CompareTag(characterTag))
                {

                    EventHandler.ExecuteEvent(cachedResult.attachedRigidbody.gameObject, "OnPromote", m_GameObject, joint as IConsumable);

                }
            }
        }
    }
}
