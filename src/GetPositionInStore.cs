/*
 * Action that picks random points inside the bounds of the shop's sales-room collider. A point is
 * accepted only if it is clear of collisionLayers within radius, sits on the navmesh, and has a
 * complete path from this agent; it is then written to outputPosition. Every rejected point
 * returns Running, so the task retries each tick and never fails by itself.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Opsive.Shared.Game;
using UnityEngine;

[TaskCategory("Weed")]
public class GetPositionInStore : Action
{
	public SharedShop shop;
	public LayerMask collisionLayers;
	public float radius;
	public SharedVector3 outputPosition;

    Collider collider;
    Vector3 position;
    UnityEngine.AI.NavMeshAgent navMeshAgent;
    Bounds bounds;

    int shopMask = 1 << UnityEngine.AI.NavMesh.GetAreaFromName("shop");


    public override void OnStart()
    {
        collider = shop.Value.salesRoomArea;
        // Bounds are captured once per start, so later movement of the collider is not followed.
        bounds = collider.bounds;
        if (navMeshAgent == null) 
            navMeshAgent = gameObject.GetCachedComponent<UnityEngine.AI.NavMeshAgent>();
        
    }

    public override TaskStatus OnUpdate()
    {   

        var extentX = bounds.extents.x;
        var extentZ = bounds.extents.z;

        // Each axis is inset 1 unit from the edges. For example, center x 0 with extent 5 gives x
        // between -4 and 4.
        var posX = Random.Range(bounds.center.x - extentX + 1f, bounds.center.x + extentX - 1f);
        var posY = transform.position.y;
        var posZ = Random.Range(bounds.center.z - extentZ + 1f, bounds.center.z + extentZ - 1f);

        position = new Vector3(posX, posY, posZ);
        
        Collider[] hitColliders = Physics.OverlapSphere(position, radius, collisionLayers);

        // An inactive or disabled agent cannot calculate paths, so the task just keeps running.
        if(navMeshAgent.isActiveAndEnabled)
        {
            if(hitColliders == null || hitColliders.Length == 0)
            {
                // get position on navmesh
                UnityEngine.AI.NavMeshHit hit;
                // The search distance is only 1 unit, so the random point must already lie close
                // to the navmesh.
                if(UnityEngine.AI.NavMesh.SamplePosition(position, out hit, 1f, UnityEngine.AI.NavMesh.AllAreas))
                {
                    var path = new UnityEngine.AI.NavMeshPath();
                    if(navMeshAgent.CalculatePath(hit.position, path) && path.status == UnityEngine.AI.NavMeshPathStatus.PathComplete)
                    {
                        outputPosition.Value = hit.position;
                        return TaskStatus.Success;
                    }
                }
                else
                {
                    Debug.Log("Couldn't get position in store");
                }
            }
        }

        return TaskStatus.Running;
    }
}
