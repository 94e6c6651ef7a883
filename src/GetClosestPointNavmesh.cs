/*
 * Action that finds a reachable navmesh point near a target object, or near originalPosition when
 * the target is null, and writes it to targetPosition. Each tick tries one candidate. With
 * checkLineOfSight on, candidates slide from the target toward this object and need an unblocked
 * line from the target. After eleven failed attempts the next tick fails.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.AI;
using Opsive.Shared.Game;

[TaskCategory("Weed")]
public class GetClosestPointNavmesh : Action
{
	public SharedGameObject target;
	public SharedVector3 originalPosition;
	public SharedVector3 targetPosition;
	public SharedFloat radius;

    public bool checkLineOfSight;
    public LayerMask layers;

    NavMeshAgent navMeshAgent;
    Vector3 position;

    int tries;

    NavMeshHit hit;


    public override void OnStart()
    {
        if (navMeshAgent == null) 
            navMeshAgent = gameObject.GetCachedComponent<NavMeshAgent>();

        // Starts at -1 so the first OnUpdate increments it to 0 and samples the target itself.
        tries = -1;
    }

    Vector3 Target { get => (target.Value != null)? target.Value.transform.position : originalPosition.Value; }

    public override TaskStatus OnUpdate()
    {
        if (tries >= 10) return TaskStatus.Failure;
        tries++;

        if (NavMesh.SamplePosition(GetPosition(), out hit, radius.Value, NavMesh.AllAreas))
        {
            position = hit.position;

            if (!HasLineOfSight()) return TaskStatus.Running;
            
            var path = new NavMeshPath();
            if (!navMeshAgent.CalculatePath(position, path) || path.status != NavMeshPathStatus.PathComplete)
                return TaskStatus.Running;
        }
        else
            return TaskStatus.Running;

        targetPosition.Value = position;

        
        return TaskStatus.Success;
    }

    Vector3 GetPosition()
    {
        // The lerp factor is tries * 0.1. For example, tries 3 samples 30% of the way from the
        // target to this object, and tries 10 samples this object's own position.
        return (checkLineOfSight)? Vector3.Lerp(Target, transform.position, tries * 0.1f) : Target;
    }

    bool HasLineOfSight()
    {
        // Both ends are raised one unit, so the linecast runs one unit above the two points.
        return (checkLineOfSight)? !Physics.Linecast(Target + Vector3.up, position + Vector3.up, layers) : true;
    }
}
