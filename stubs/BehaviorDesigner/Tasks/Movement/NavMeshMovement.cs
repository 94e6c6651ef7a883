// Stand-in for the Movement Pack's NavMeshMovement: drives the object's NavMeshAgent toward a destination and reports arrival within arriveDistance.
using UnityEngine;
using UnityEngine.AI;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    public abstract class NavMeshMovement : Action
    {
        [Tooltip("The speed of the agent")]
        public SharedFloat speed = 10;
        [Tooltip("The angular speed of the agent")]
        public SharedFloat angularSpeed = 120;
        [Tooltip("The agent has arrived when the destination is less than the specified amount")]
        public SharedFloat arriveDistance = 0.2f;
        [Tooltip("Should the NavMeshAgent be stopped when the task ends?")]
        public SharedBool stopOnTaskEnd = true;
        [Tooltip("Should the NavMeshAgent rotation be updated when the task ends?")]
        public SharedBool updateRotation = true;

        protected NavMeshAgent navMeshAgent;

        public override void OnAwake() => navMeshAgent = GetComponent<NavMeshAgent>();

        public override void OnStart()
        {
            if (navMeshAgent == null) navMeshAgent = GetComponent<NavMeshAgent>();
            navMeshAgent.speed = speed.Value;
            navMeshAgent.angularSpeed = angularSpeed.Value;
            navMeshAgent.isStopped = false;
            UpdateRotation(updateRotation.Value);
        }

        protected virtual bool SetDestination(Vector3 destination)
        {
            navMeshAgent.isStopped = false;
            return navMeshAgent.SetDestination(destination);
        }

        protected virtual void UpdateRotation(bool update) => navMeshAgent.updateRotation = update;
        protected virtual bool HasPath() => navMeshAgent.hasPath && navMeshAgent.remainingDistance > arriveDistance.Value;
        protected virtual Vector3 Velocity() => navMeshAgent.velocity;

        protected virtual bool HasArrived()
        {
            float remaining = navMeshAgent.pathPending ? float.PositiveInfinity : navMeshAgent.remainingDistance;
            return remaining <= arriveDistance.Value;
        }

        protected virtual void Stop()
        {
            UpdateRotation(true);
            if (navMeshAgent.hasPath) navMeshAgent.isStopped = true;
        }

        public override void OnEnd() { if (stopOnTaskEnd.Value) Stop(); else UpdateRotation(true); }
        public override void OnBehaviorComplete() => Stop();

        public override void OnReset()
        {
            speed = 10;
            angularSpeed = 120;
            arriveDistance = 0.2f;
            stopOnTaskEnd = true;
            updateRotation = true;
        }
    }
}
