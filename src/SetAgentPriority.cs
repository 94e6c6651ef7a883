/*
 * Behavior tree action that copies the shared priority into the NavMeshAgent's avoidance priority,
 * where lower values are more important; it fails without an agent.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine.AI;


public class SetAgentPriority : Action
{
    public SharedInt priority;
    private NavMeshAgent navMeshAgent;



    public override void OnAwake()
    {
        base.OnAwake();
        navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
    }

    public override TaskStatus OnUpdate()
    {
        if (navMeshAgent != null)
        {
            navMeshAgent.avoidancePriority = priority.Value;
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
