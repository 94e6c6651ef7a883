/*
 * Action that builds a TargetPath from the current waypoint and this transform, then copies that
 * path's waypoint and position into the shared variables. It fails when there is no current
 * waypoint.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.AI;
using almost;

public class GetNextWaypoint : Action
{
    public SharedVector3 targetPosition;
    public SharedWaypoint curWaypoint;
    public SharedPath targetPath;
    public float safeDistance = 100f;

    public override TaskStatus OnUpdate()
    {
        if(curWaypoint.Value != null)
        {   
            targetPath.Value = new TargetPath(curWaypoint.Value, transform);
            // The waypoint stored back comes from the new TargetPath, so it may differ from the
            // one passed in.
            curWaypoint.Value = targetPath.Value.waypoint;
            targetPosition.Value = targetPath.Value.position;
            return TaskStatus.Success;
        }
        else
        {
            return TaskStatus.Failure;
        }
    }

    bool WithinSafeDistance()
    {
        var distance = transform.position - curWaypoint.Value.transform.position;
        if(distance.sqrMagnitude < safeDistance)
            return true;
        return false;
    }
}
