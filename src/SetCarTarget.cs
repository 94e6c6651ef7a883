/*
 * Behavior tree action that points the car AI at the shared waypoint and stores the waypoint's
 * game object in targetObject. Without a waypoint, it logs an error and fails.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Game;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

public class SetCarTarget : Action
{
    public SharedGameObject targetObject;
    public SharedWaypoint targetWaypoint;
    private UnityStandardAssets.Vehicles.Car.CarAIControl carAI;



    public override void OnAwake()
    {
        base.OnAwake();
        // The car AI controller is fetched once at awake and reused on every update.
        carAI = gameObject.GetComponent<UnityStandardAssets.Vehicles.Car.CarAIControl>();
    }

    public override TaskStatus OnUpdate()
    {
        if(targetWaypoint.Value != null)
        {
            targetObject.Value = targetWaypoint.Value.gameObject;
            carAI.SetTarget(targetWaypoint.Value.transform);
            return TaskStatus.Success;
        }
        Debug.LogError(gameObject.name + " doesn't have a waypoint assigned!");
        return TaskStatus.Failure;

    }
}
