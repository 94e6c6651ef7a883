/*
 * Conditional that succeeds while the NavMeshAgent has a path request being calculated and is not
 * stopped.
 */
using UnityEngine;
using UnityEngine.AI;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class IsPathPending : Conditional
    {

        // The NavMeshAgent component attached to the GameObject.
        private NavMeshAgent navMeshAgent;

        // Store all of the components.
        public override void OnAwake()
        {
            // The agent is assumed to be present; OnUpdate reads it without a null check.
            navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        }

        public override TaskStatus OnUpdate()
        {
            // Both must hold: an agent that is stopped fails even while its path is still being
            // computed.
            if (navMeshAgent.isStopped == false && navMeshAgent.pathPending == true)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }
    }
}
