/*
 * Keeps a car's current target point and the point after it on a linked chain of waypoints, moving
 * along the chain through each waypoint's GetNextWaypoint. After any advance, the waypoint field
 * sits one step ahead of targetPosition.
 */
using UnityEngine;

public class CarPath : MonoBehaviour
{
    public almost.CarWaypoint waypoint;
    public Vector3 targetPosition;
    public float arriveDistance = 2;
    public Vector3 nextTargetPosition = Vector3.zero;

    void Start()
    {
        // Seeds the path only when a waypoint was assigned before play started.
        if(waypoint != null)
        {
            SetWaypoint(waypoint);
        }
    }

    /// <summary>
    /// The given waypoint becomes the target and its successor the next target, which leaves
    /// waypoint pointing at that successor.
    /// </summary>
    public void SetWaypoint(almost.CarWaypoint carWaypoint)
    {
        waypoint = carWaypoint;
        targetPosition = waypoint.transform.position;
        waypoint = waypoint.GetNextWaypoint();
        nextTargetPosition = waypoint.transform.position;
    }

    /// <summary>
    /// Shifts the lookahead: the old next point becomes the target. If the chain ends at this step,
    /// it returns false with targetPosition updated but nextTargetPosition unchanged.
    /// </summary>
    public bool GetNextWaypoint()
    {
        if(waypoint == null)
        {
            return false;
        }
        targetPosition = waypoint.transform.position;

        waypoint = waypoint.GetNextWaypoint();
        if(waypoint == null)
        {
            return false;
        }

        nextTargetPosition = waypoint.transform.position;

        return true;
    }

    /// <summary>
    /// Moves along the chain without touching the targetPosition or nextTargetPosition fields;
    /// -Vector3.one marks that no point was left.
    /// </summary>
    public bool GetNextWaypoint(out Vector3 targetPosition)
    {
      
        if(waypoint != null)
        {
            targetPosition = waypoint.transform.position;
            waypoint = waypoint.GetNextWaypoint();
            return true;
        }
        else
        {
            targetPosition = -Vector3.one;
            return false;
        }
    }

    public void LookAtPosition()
    {
        // Uses the car's own height so LookAt turns the car only about its vertical axis.
        Vector3 lookPosition = new Vector3(targetPosition.x, transform.position.y, targetPosition.z);
        transform.LookAt(lookPosition);
    }

}
