/*
 * Steers a NavMesh agent toward a GameObject, or toward a fixed position when no object is set,
 * and reports Success on arrival. A target farther than maxDistance is reached in legs:
 * GetDestination stores a NavMesh point maxDistance along the way and sets partialDestination,
 * Target then returns that stored point, and OnUpdate computes the next leg each time one is
 * reached.
 */
using UnityEngine;
using UnityEngine.AI;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskDescription("Seek the target specified using the Unity NavMesh.")]
    [TaskCategory("Movement")]
    [HelpURL("https://www.opsive.com/support/documentation/behavior-designer-movement-pack/")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}SeekIcon.png")]
    public class Seek : NavMeshMovement
    {
        [Tooltip("The GameObject that the agent is seeking")]
        public SharedGameObject target;
        [Tooltip("If target is null then use the target position")]
        public SharedVector3 targetPosition;
        public SharedFloat maxDistance = 75;
        public bool dontSeek;

        private float distanceRemaining;
        private bool arrived;
        private bool partialDestination;
        private Vector3 destination;

        public override void OnStart()
        {
            base.OnStart();

            Target();

            GetDestination();
            // distanceRemaining is a squared length, so it is compared with arriveDistance
            // squared. A target that is already this close makes the first update return Success
            // without moving.
            if (distanceRemaining > arriveDistance.Value * arriveDistance.Value) {
                arrived = false;
                SetDestination(Target());
            } else {
                arrived = true;
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (arrived) {
                return TaskStatus.Success;
            }
            if (HasArrived())
            {
                if (!partialDestination) {
                    return TaskStatus.Success;
                }
                SetDestination(GetDestination());
            }
            // With dontSeek false the destination is refreshed every frame, so the agent follows a
            // moving target. With dontSeek true the path is only requested again when the agent is
            // stopped, has no path, or its path is invalid or partial.
            if (!dontSeek || navMeshAgent.isStopped || !navMeshAgent.hasPath || navMeshAgent.pathStatus == NavMeshPathStatus.PathInvalid || navMeshAgent.pathStatus == NavMeshPathStatus.PathPartial)
            {
                SetDestination(Target());
            }
            return TaskStatus.Running;
        }

        private Vector3 GetDestination()
        {
            destination = targetPosition.Value;
            if (target.Value != null) {
                destination = target.Value.transform.position;
            }
            distanceRemaining = (destination - transform.position).sqrMagnitude;
            if (distanceRemaining > maxDistance.Value * maxDistance.Value) {
                partialDestination = true;
                NavMeshHit hit;
                // Example: with maxDistance 75 and a target 200 units away, 40000 > 5625, so the
                // point 75 units toward the target is snapped to the NavMesh within a radius of
                // 37.5. If sampling fails, the full target position is kept but partialDestination
                // stays true.
                if (NavMesh.SamplePosition(transform.position + (destination - transform.position).normalized * maxDistance.Value, out hit, maxDistance.Value / 2, NavMesh.AllAreas)) {
                    destination = hit.position;
                }
            } else {
                partialDestination = false;
            }
            return destination;
        }

        private Vector3 Target()
        {
            if (partialDestination) {
                return destination;
            }
            if (target.Value != null) {
                return target.Value.transform.position;
            }
            return targetPosition.Value;
        }

        public override void OnReset()
        {
            base.OnReset();

            target = null;
            targetPosition = Vector3.zero;
            partialDestination = false;
        }
    }
}
