/*
 * Behavior tree action that sets the DisableAgent flag of the character's NavMeshAgentMovementV2
 * ability to isDisable. It succeeds even when the ability is missing.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Game;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Opsive.UltimateCharacterController.Character.Abilities.AI;

public class DisableAgent : Action
{
    public bool isDisable;

    private NavMeshAgentMovementV2 navMeshAgentMovement;

    public override void OnStart()
    {
        base.OnStart();
        if(navMeshAgentMovement == null)
        {
            // The ability is looked up once and cached; if it is not found, the field stays null
            // and the lookup repeats on the next start.
            navMeshAgentMovement = gameObject.GetCachedComponent<UltimateCharacterLocomotion>().GetAbility<NavMeshAgentMovementV2>();
        }
    }

    public override TaskStatus OnUpdate()
    {
        if(navMeshAgentMovement != null)
        {
            navMeshAgentMovement.DisableAgent = isDisable;
        }
        return TaskStatus.Success;
    }


}
