/*
 * A node in a navigation graph for pedestrians and vehicles. On Awake each waypoint hides its
 * mesh, auto-links to neighbours and computes NavMesh paths to its connections, caching them by
 * target. Pedestrian destination points link within a sphere, and vehicle points link by a forward
 * raycast. LinkWaypoints and UnLinkWaypoints mirror each change so both ends list each other
 * unless a subclass overrides them. GetNextWaypoint picks a random available connection ahead of
 * the actor and widens the search when none is ahead. SpawnZone sets IsAvailable and Hood.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

namespace almost {
[System.Serializable]
public class Waypoint : MonoBehaviour
{
    public enum WaypointType
    {
        Pedestrian,
        Vehicle
    }

    public List<Waypoint> connectedWaypoints = new List<Waypoint>();

    /// <summary>
    /// Defaults to false until it is set, as SpawnZone.Start does.
    /// </summary>
    public bool IsAvailable { get; set; }
    public PoolSettings Hood { get; set; }

    public WaypointType waypointType = WaypointType.Pedestrian;
    public bool destinationPoint;
    public bool spawnPointOnly;
    public bool waypointOnly;
    public float probability = 0.5f;
    public float offset = 0.5f;
    public float autoLinkDistance = 20;
    public float nextPointAngle = 110;
    private bool initialized;

    /// <summary>
    /// Each path is computed from this waypoint's position once per target and reused.
    /// </summary>
    private Dictionary<Waypoint, NavMeshPath> paths = new Dictionary<Waypoint, NavMeshPath>();
    private List<Waypoint> validPoints = new List<Waypoint>();

    void Awake()
    {
        // Any serialized type is replaced by Pedestrian before OnAwake; CarWaypoint's override
        // sets Vehicle again.
        waypointType = WaypointType.Pedestrian;
        OnAwake();

        foreach (Waypoint wp in connectedWaypoints)
        {
            // Fills the path cache for every connection at startup.
            GetTargetPath(wp);
        }
    }

    public void AssignHood(PoolSettings hoodSettings)
    {
        Hood = hoodSettings;
    }

    public Waypoint GetNextWaypoint(Transform actorTransform)
    {
        //get pathables in front of my actor
        validPoints.Clear();

        for (int i = 0; i < connectedWaypoints.Count; i++)
        {
            Waypoint wp = connectedWaypoints[i];

            if (!wp.IsAvailable || wp.spawnPointOnly)
                continue;

            // A connection counts as ahead when its angle from the actor's forward is under
            // nextPointAngle: with 110, 100 degrees passes and 120 does not.
            float angle = Mathf.Abs(Vector3.Angle(actorTransform.forward, wp.transform.position - actorTransform.position));

            if (angle < nextPointAngle)
                validPoints.Add(wp);
        }

        //if list > 0,
        if (validPoints.Count > 0)
        {
            //return a random waypoint 
            return validPoints[UnityEngine.Random.Range(0, validPoints.Count)];
        }
        else
        {
            // The second pass drops the angle and spawnPointOnly checks and keeps only
            // availability.
            for (int i = 0; i < connectedWaypoints.Count; i++)
            {
                //look further if no result
                Waypoint wp = connectedWaypoints[i];

                if (wp.IsAvailable == false)
                    continue;

                //skip distance check

                validPoints.Add(wp);

            }

            //return a random waypoint 
            if (validPoints.Count > 0)
                return validPoints[UnityEngine.Random.Range(0, validPoints.Count)];

            Debug.Log(actorTransform.name + " No WP fount in front " + connectedWaypoints.Count);

            // The last fallback ignores availability. With no connections, Random.Range(0, 0)
            // returns 0 and indexing the empty list throws.
            return connectedWaypoints[UnityEngine.Random.Range(0, connectedWaypoints.Count)];
        }
    }

    //calculates a path if it does not exist in the dictionary
    public NavMeshPath GetTargetPath(Waypoint targetWaypoint)
    {
        NavMeshPath path = null;

        if(paths.TryGetValue(targetWaypoint, out path) == false)
        {
            path = new NavMeshPath();
            // The target is the side-offset point of the other waypoint. The return value of
            // CalculatePath is not checked, so the path is cached whatever its status.
            NavMesh.CalculatePath(transform.position, targetWaypoint.GetTargetPosition(transform), NavMesh.AllAreas, path);
            paths.Add(targetWaypoint, path);
        }

        return path;
    }

    public virtual Vector3 GetTargetPosition(Transform fromTransform)
    {
        // Rotating the direction 90 degrees about Y gives a sideways shift of offset; an approach
        // along +Z with offset 0.5 moves the point 0.5 along +X.
        Vector3 dirVec = (transform.position - fromTransform.position).normalized;
        Vector3 sideVec = Quaternion.Euler(0, 90, 0) * dirVec * offset;

        return transform.position + sideVec;
    }

    public Waypoint GetNextWaypoint()
    {
        if (connectedWaypoints.Count > 0)
        {
            return connectedWaypoints[UnityEngine.Random.Range(0, connectedWaypoints.Count)];
        }

        return null;
    }

    public virtual void OnAwake()
    {
        // Requires a MeshRenderer on the same object.
        GetComponent<MeshRenderer>().enabled = false;

        AutoLink();
        initialized = true;
    }

    public virtual void OnEnable()
    {
        if(Application.isPlaying && Singleton<WaypointManager>.Instance != null)
        {
            Singleton<WaypointManager>.Instance.RegisterWaypoint(this);
        }
    }

    public virtual void OnDisable()
    {
        if (Application.isPlaying && Singleton<WaypointManager>.Instance != null)
        {
            Singleton<WaypointManager>.Instance.UnregisterWaypoint(this);
        }
    }

    public virtual void OnDestroy()
    {
        // Only outside play mode does destroying a waypoint unlink its neighbours. The list is
        // copied first because each mirrored unlink edits this list.
        if (!Application.isPlaying)
        {
            foreach (Waypoint wp in connectedWaypoints.ToList())
            {
                wp.UnLinkWaypoints(this);
            }
        }
    }

    [ContextMenu("AutoLink")]
    public virtual void AutoLink()
    {
        // Pedestrian points link only when both points are destination points.
        if (waypointType == WaypointType.Pedestrian && destinationPoint)
        {
            //get all neighbours
            Collider[] colliders = Physics.OverlapSphere(transform.position, autoLinkDistance, LayerMask.GetMask(new string[] { "Waypoint" }), QueryTriggerInteraction.Collide);

            foreach (Collider col in colliders)
            {
                Waypoint wp = col.GetComponent<Waypoint>();

                if (wp != null)
                {
                    if (waypointType == wp.waypointType && wp.destinationPoint && wp != this)
                    {
                        //add connection
                        LinkWaypoints(wp, true);
                    }
                }
            }
        }
        else if (waypointType == WaypointType.Vehicle)
        {
            //should check once
            RaycastHit hit;

            // A vehicle point makes one ray 0.1 units up along its forward axis and links to the
            // first waypoint it hits.
            if (Physics.Raycast(transform.position + Vector3.up * 0.1f, transform.forward, out hit, autoLinkDistance, LayerMask.GetMask(new string[] { "Waypoint" }), QueryTriggerInteraction.Collide))
            {
                Waypoint wp = hit.transform.gameObject.GetComponent<Waypoint>();

                if (wp != null)
                {
                    if (waypointType == wp.waypointType)
                    {
                        //add connection
                        LinkWaypoints(wp, true);
                    }
                }
            }
        }

        // Iterating backwards keeps RemoveAt from skipping entries; this catches a self-link from
        // the waypoint's own collider.
        for (int i = connectedWaypoints.Count - 1; i >= 0; i--)
        {
            if (connectedWaypoints[i] == this)
                connectedWaypoints.RemoveAt(i);
        }
    }

    public virtual void LinkWaypoints(Waypoint waypoint, bool orig)
    {
        if (!connectedWaypoints.Contains(waypoint))
        {
            connectedWaypoints.Add(waypoint);

            // The mirrored call stops on the Contains guard: once A adds B, B adds A and calls
            // back into A, which already holds B.
            waypoint.LinkWaypoints(this, false);
        }
    }

    public void UnLinkWaypoints(Waypoint waypoint)
    {
        if (connectedWaypoints.Contains(waypoint))
        {
            connectedWaypoints.Remove(waypoint);

            // The same guard ends the mirrored unlink.
            waypoint.UnLinkWaypoints(this);
        }
    }

    [ContextMenu("RemoveReferencesToSelf")]
    private void RemoveSelf()
    {
        // Removes self-references, as the end of AutoLink does.
        List<Waypoint> referenceList = connectedWaypoints.FindAll(w => w == this).ToList();
        foreach (Waypoint wp in referenceList)
        {
            connectedWaypoints.Remove(wp);
        }
    }

    public virtual void OnDrawGizmos()
    {
        for (int i = 0; i < connectedWaypoints.Count; i++)
        {
            //get connected waypoint
            Waypoint connectedWaypoint = connectedWaypoints[i];

            if(connectedWaypoint == null)
            {
                // Removes the null entry and ends this frame's drawing.
                connectedWaypoints.RemoveAt(i);
                break;
            }

            Gizmos.color = Color.green;

            // Colour shows the target's probability: above 0.75 is red, above 0.5 is yellow,
            // otherwise green, so 0.6 draws yellow.
            if (connectedWaypoint.probability > 0.5f)
            {
                Gizmos.color = Color.yellow;
            }
            if (connectedWaypoint.probability > 0.75f)
            {
                Gizmos.color = Color.red;
            }

            Vector3 dirVec = (connectedWaypoint.transform.position - transform.position).normalized;
            Vector3 sideVec = Quaternion.Euler(0, 90, 0) * dirVec * connectedWaypoint.offset;

            //draw a line from this point to connected point
            Gizmos.DrawLine(transform.position + sideVec + Vector3.up * 0.2f, connectedWaypoint.transform.position + sideVec + Vector3.up * 0.2f);
        }
    }
}
}
