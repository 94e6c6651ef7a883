/*
 * Behavior Designer action that starts the PickupObject ability on a target carrying an IMovable
 * component and waits for the pickup to end. CharacterIK hand rotation is switched off during the
 * pickup and switched back on when it ends or fails to start.
 */
namespace almost
{
    using BehaviorDesigner.Runtime;
    using BehaviorDesigner.Runtime.Tasks;
    using Opsive.Shared.Game;
    using Opsive.Shared.Utility;
    using Opsive.UltimateCharacterController.Character;
    using Opsive.UltimateCharacterController.Character.Abilities;
    using UnityEngine;

    [TaskCategory("Custom UCC")]
    [TaskIcon("Assets/Behavior Designer/Integrations/UltimateCharacterController/Editor/Icon.png")]
    [TaskDescription("Equips/Pickup Object")]
    public class PickupObjectBD : Action
    {
        public SharedGameObject targetObject;
        private Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion locomotion;
        private PickupObject ability;

        bool pickupStarted;

        CharacterIK ik;
        public override void OnAwake()
        {
            base.OnAwake();
            // The IK component is cached once when the task awakens, and OnUpdate toggles its hand
            // rotation around the pickup.
            ik = gameObject.GetCachedComponent<CharacterIK>();
        }

        public override void OnStart()
        {
            base.OnStart();
            if (locomotion == null)
            {
                locomotion = gameObject.GetCachedComponent<Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion>();
                ability = locomotion.GetAbility<PickupObject>();
            }

            pickupStarted = false;

        }

        public override TaskStatus OnUpdate()
        {
            // Once a pickup is under way, the task stays Running while the ability is active. When
            // it ends, hand rotation is restored and the task succeeds.
            if (pickupStarted)
            {
                if (ability.IsActive)
                    return TaskStatus.Running;
                else
                {
                    ik.UpdateHandRotation = true;
                    return TaskStatus.Success;
                }
            }
            if (ability != null && targetObject.Value != null)
            {
                var movable = targetObject.Value.GetCachedComponent<IMovable>();
                if (movable != null)
                {
                    // An ability that is already active is not restarted. The task still marks the
                    // pickup as started and waits for the current run to end.
                    if (!ability.IsActive)
                    {
                        ik.UpdateHandRotation = false;
                        ability.StartAbility(targetObject.Value);
                        // Reading IsActive right after StartAbility shows whether the ability
                        // refused to start. In that case hand rotation is restored and the task
                        // fails.
                        if (!ability.IsActive)
                        {
                            ik.UpdateHandRotation = true;
                            return TaskStatus.Failure;
                        }
                    }
                    
                    pickupStarted = true;
                    return TaskStatus.Running;
                }

            }
            // Failure is reached when there is no ability, the target is null, or the target has
            // no IMovable.
            return TaskStatus.Failure;
        }

        public override void OnReset()
        {
        }
    }
}
