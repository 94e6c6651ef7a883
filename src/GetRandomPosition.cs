/*
 * Action that writes a random point around a target object, or around targetPosition when no
 * target is set, to randomPosition, optionally snapped to the navmesh.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

[TaskCategory("Weed")]
public class GetRandomPosition : Action
{
	public SharedGameObject target;
	public SharedVector3 targetPosition;
	public SharedFloat radius;
    public SharedVector3 randomPosition;
    public bool checkNavmesh;

    public override void OnStart()
    {
        
    }

    public override TaskStatus OnUpdate()
    {
        Vector3 origin;
        if(target != null && target.Value != null)
        {
            origin = target.Value.transform.position;
        }
        else
        {
            origin = targetPosition.Value;
        }

        Vector3 randomDirection = Random.insideUnitSphere * radius.Value + origin;
        // Setting y to 0 puts the point at world height zero, not at the origin's height.
        randomDirection.y = 0;

        if(checkNavmesh)
        {
            // When no navmesh lies within 2 units, the task returns Running and draws a new point
            // next tick. Without the check it always succeeds at once.
            if(UnityEngine.AI.NavMesh.SamplePosition(randomDirection, out UnityEngine.AI.NavMeshHit hit, 2f, UnityEngine.AI.NavMesh.AllAreas))
            {
                randomPosition.Value = hit.position;
                return TaskStatus.Success;
            }
        }
        else
        {
            randomPosition.Value = randomDirection;
            return TaskStatus.Success;
        }
        
       

        return TaskStatus.Running;
    }

    public override void OnReset()
    {
        randomPosition = null;
    }
}
