/*
 * Conditional that succeeds when a waypoint is set in the shared variable and this agent stands
 * within maxDistance of it.
 */
using UnityEngine;
using Opsive.Shared.Camera;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.StateSystem;
using Opsive.Shared.Utility;
using BehaviorDesigner.Runtime.Tasks;
using System;
using Object = System.Object;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskCategory("Weed")]
    public class IsGotWaypoint : Conditional
    {
        public SharedWaypoint waypoint;
        public float maxDistance;
        public override TaskStatus OnUpdate()
        {
            if (waypoint.Value == null) return TaskStatus.Failure;
            // The test is strictly greater than, so with maxDistance 2 a distance of exactly 2
            // succeeds and 2.5 fails.
            if (Vector3.Distance(gameObject.transform.position, waypoint.Value.transform.position) > maxDistance) return TaskStatus.Failure;
            return TaskStatus.Success;
        }

    }
}
