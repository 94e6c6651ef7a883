/*
 * Action that only checks the shared waypoint. It succeeds when one is set, and otherwise logs an
 * error naming this object and fails.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.AI;

public class GetWaypointPath : Action
{
    public SharedWaypoint targetWaypoint;
	public SharedPath path;

    public override TaskStatus OnUpdate()
    {
        if(targetWaypoint.Value != null)
        {
            return TaskStatus.Success;
        }
        else
        {
            Debug.LogError(gameObject.name + " doesn't have a waypoint assigned!");
            return TaskStatus.Failure;
        }
    }
}
