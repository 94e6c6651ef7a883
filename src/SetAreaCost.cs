/*
 * Behavior tree action that sets this NavMeshAgent's traversal cost for one navmesh area index to
 * the shared value. The cost applies only to this agent, and the task fails without one.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine.AI;


public class SetAreaCost : Action
{
    public int area;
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
            navMeshAgent.SetAreaCost(area, priority.Value);
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
