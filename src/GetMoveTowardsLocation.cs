/*
 * Action that picks, on a target object, the MoveTowardsLocation nearest this character and hands
 * it to the character's MoveTowards ability as its independent start location. It also writes that
 * location's target position to the shared variable. The ability is fetched on each start through
 * UltimateCharacterLocomotion. A missing target, ability or location makes the task fail.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Traits;
using Opsive.UltimateCharacterController.Objects.CharacterAssist;
using Opsive.UltimateCharacterController.Objects;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Character.Effects;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Character.Abilities.Starts;
using Opsive.UltimateCharacterController.Character.Abilities.Stops;
using UnityEngine;

public class GetMoveTowardsLocation : Action
{
	public SharedGameObject targetObject;
	public SharedVector3 targetPosition;

    UltimateCharacterLocomotion character;
    MoveTowards moveTowards;

    public override void OnStart()
    {
        base.OnStart();
        character = gameObject.GetCachedComponent<UltimateCharacterLocomotion>();
        if(character != null)
        {
            // Without a locomotion component this assignment is skipped.
            moveTowards = character.GetAbility<MoveTowards>();
        }
    }

    public override TaskStatus OnUpdate()
    {
        if(targetObject.Value == null || moveTowards == null)
        {
            return TaskStatus.Failure;
        }

        var locs = targetObject.Value.GetCachedComponents<MoveTowardsLocation>();
        var loc = GetClosestStartLocation(locs);
        if (loc == null)
        {
            return TaskStatus.Failure;
        }
        targetPosition.Value = loc.TargetPosition;

        moveTowards.IndependentStartLocation = loc;
        
        return TaskStatus.Success;    
    }


    MoveTowardsLocation GetClosestStartLocation(MoveTowardsLocation[] startLocations)
    {
        // With exactly one location no distance is measured. An empty array skips the loop and
        // returns null, which OnUpdate turns into failure.
        if (startLocations.Length == 1) return startLocations[0];

        MoveTowardsLocation closestStartLocation = null;
        float sqrDistance;
        float shortestSqrDistance = float.MaxValue;
        for (int i = 0; i < startLocations.Length; ++i)
        {
            // Nearness is the squared length of the direction GetTargetDirection gives from this
            // transform's position and rotation, which avoids a square root. Ties keep the earlier
            // location because the test is strict.
            if((sqrDistance = startLocations[i].GetTargetDirection(transform.position, transform.rotation).sqrMagnitude) < shortestSqrDistance)
            {
                shortestSqrDistance = sqrDistance;
                closestStartLocation = startLocations[i];
            }
        }

        return closestStartLocation;
    }
}
