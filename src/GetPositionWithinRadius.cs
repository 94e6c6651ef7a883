/*
 * Action that samples a random point within radius of this object and snaps it to the navmesh
 * within 5 units. It accepts the point only if this agent has a complete path to it, and otherwise
 * keeps running and retries next tick.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;
using Opsive.Shared.Game;

[TaskCategory("Weed")]
public class GetPositionWithinRadius : Action
{
	public SharedFloat radius;
	public SharedVector3 outputPosition;

    UnityEngine.AI.NavMeshAgent navMeshAgent;

    public override void OnStart()
    {
        if (navMeshAgent == null) 
            navMeshAgent = gameObject.GetCachedComponent<UnityEngine.AI.NavMeshAgent>();
        
    }

    public override TaskStatus OnUpdate()
    {
        // insideUnitSphere also varies height, so the 5-unit sample distance has to absorb that
        // vertical offset.
        if(UnityEngine.AI.NavMesh.SamplePosition(Random.insideUnitSphere * radius.Value + transform.position, out UnityEngine.AI.NavMeshHit hit, 5f, UnityEngine.AI.NavMesh.AllAreas))
        {
            var path = new UnityEngine.AI.NavMeshPath();
            if(navMeshAgent.CalculatePath(hit.position, path) && path.status == UnityEngine.AI.NavMeshPathStatus.PathComplete)
            {
                outputPosition.Value = hit.position;
                return TaskStatus.Success;
            }
        }

        return TaskStatus.Running;
    }
}
