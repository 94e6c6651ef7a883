/*
 * Action that finds the nearest collider on the waypoint layers around this object and stores its
 * Waypoint and position in shared variables. The search radius is set to 20 on every start and
 * doubles on each tick that finds nothing usable. The task keeps running with a widening sphere
 * until a Waypoint turns up.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;
using UnityEngine.AI;
using almost;

public class FindClosestWaypoint : Action
{
    public SharedWaypoint curWaypoint;
	public SharedVector3 targetPosition;
	public LayerMask waypointLayer;
    public float radius = 20f;


    Collider[] colliders;

    public override void OnAwake()
    {
        base.OnAwake();
        // Fixed buffer for the non-allocating overlap query, so at most 100 hits are considered.
        colliders = new Collider[100];
    }
    
    public override void OnStart()
    {
        base.OnStart();

        // Undoes doubling left from an earlier run and overrides the inspector value.
        radius = 20f;
    }

    public override TaskStatus OnUpdate()
    {
        int count = Physics.OverlapSphereNonAlloc(transform.position, radius, colliders, waypointLayer, QueryTriggerInteraction.Collide);
        if(count > 0)
        {
            GameObject target = null;
            float lastDistance = float.PositiveInfinity;
            
            for (int i = 0; i < count; i++)
            {
                float curDistance = (transform.position - colliders[i].transform.position).sqrMagnitude;
                if(curDistance < lastDistance)
                {
                    target = colliders[i].gameObject;
                    lastDistance = curDistance;
                }
            }

            curWaypoint.Value = target.GetComponent<Waypoint>();

            if(curWaypoint.Value != null)
            {
                targetPosition.Value = target.transform.position;
                return TaskStatus.Success;
            }
            else
            {
                // Only the single closest hit is checked. If it has no Waypoint, the radius
                // doubles (20, 40, 80, …) and the next tick searches again.
                radius += radius;
                return TaskStatus.Running;
            }
        }
        else
        {
            radius += radius;
            return TaskStatus.Running;
        }
    }
}
