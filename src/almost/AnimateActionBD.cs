/*
 * Behavior Designer action that starts the character's AnimateAction ability with an animation ID
 * and a timeout. It reports Running while that ability stays active. The locomotion and the
 * ability are cached on the first start, and the started flag is reset on every start.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character.Abilities;
using UnityEngine;

namespace almost
{
    [TaskCategory("Custom UCC")]
    [TaskIcon("Assets/Behavior Designer/Integrations/UltimateCharacterController/Editor/Icon.png")]
    [TaskDescription("Starts AanimateAction Ability")]
    public class AnimateActionBD : Action
    {
        public SharedInt animationID;
        /// <summary>
        /// Passed unchanged to StartAbility, and the ability decides what the value means.
        /// </summary>
        public float timeout = -1f;
        private Opsive.UltimateCharacterController.Character.Abilities.AnimateAction ability;

        private Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion locomotion;

        bool started;
        public override void OnStart()
        {
            base.OnStart();
            if (locomotion == null)
            {
                locomotion = gameObject.GetCachedComponent<Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion>();
                ability = locomotion.GetAbility<Opsive.UltimateCharacterController.Character.Abilities.AnimateAction>();
            }

            started = false;

        }

        public override TaskStatus OnUpdate()
        {

            if (ability != null)
            {
                // Trace: if the ability is already active when the task begins, started stays
                // false and neither branch matches, so the task returns Success at once. If
                // StartAbility does not activate it, the next tick sees started set but the
                // ability inactive, and the task also succeeds.
                if (!ability.IsActive && !started)
                {
                    started = true;
                    ability.StartAbility(animationID.Value, timeout);
                    return TaskStatus.Running;
                }

                if (started && ability.IsActive)
                    return TaskStatus.Running;
            }
            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            
        }

    }
}
