/*
 * Behavior Designer action that starts the character's DriveV2 ability on the IDriveSource found
 * on a target object. It succeeds in the tick the start is issued and does not wait for the drive
 * to begin or end.
 */
namespace almost
{
    using BehaviorDesigner.Runtime;
    using BehaviorDesigner.Runtime.Tasks;
    using Opsive.Shared.Game;
    using Opsive.Shared.Utility;
    using Opsive.UltimateCharacterController.Character.Abilities;
    using Opsive.UltimateCharacterController.Objects.CharacterAssist;
    using UnityEngine;

    [TaskCategory("Custom UCC")]
    [TaskIcon("Assets/Behavior Designer/Integrations/UltimateCharacterController/Editor/Icon.png")]
    [TaskDescription("Starts DriveV2 Ability")]
    public class StartDrive : Action
    {
        public SharedGameObject driveTarget;
        public bool isTeleport;
        
        private Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion locomotion;
        private DriveV2 ability;
        private IDriveSource driveSource;

        public override void OnStart()
        {
            base.OnStart();
            if (locomotion == null)
            {
                locomotion = gameObject.GetCachedComponent<Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion>();
                ability = locomotion.GetAbility<DriveV2>();
            }

            // The drive source is read again on every start, so a changed target is picked up. A
            // target without IDriveSource makes OnUpdate fail.
            driveSource = driveTarget.Value.GetCachedComponent<IDriveSource>();
        }

        public override TaskStatus OnUpdate()
        {

            if (ability != null)
            {
                // Success reports only that the start call was made. Failure covers a missing
                // ability, an ability that is already active, and a missing source.
                if (!ability.IsActive && driveSource != null)
                {
                    ability.StartAbility(driveSource, isTeleport);
                    return TaskStatus.Success;
                }

            }
            return TaskStatus.Failure;
        }

        public override void OnReset()
        {
            
        }

    }
}
