/*
 * A vehicle waypoint that registers with CarSpawner, links only forward to the waypoint its
 * raycast hits, and chooses a car's next waypoint. With one connection, or during preload,
 * GetNextWaypoint takes the first connection. With several, it takes the connection whose road
 * ahead has the most free space, as measured by CongestionDistance raycasting for cars.
 * StreetSettings writes isIntersection, maxSpeed and spawnerSpacing onto these waypoints.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost{
    public class CarWaypoint : Waypoint
    {
        public bool isIntersection;
        public bool forceStop;
        public float maxSpeed;
        public float spawnerSpacing;
        public bool isLink;

        public override void OnAwake()
        {
            // Set before base.OnAwake so that AutoLink takes the vehicle raycast branch,
            // overriding the Pedestrian value that Waypoint.Awake assigns.
            waypointType = WaypointType.Vehicle;

            base.OnAwake();
            
            // A waypoint with no connections only prints a warning.
            if (connectedWaypoints.Count < 1)
            {
                print("Waypoint " + name + " got not connected waypoints");
            }
        }

        public CarWaypoint GetNextWaypoint()
        {
            List<Waypoint> wps = connectedWaypoints;

            if (wps.Count > 0)
            {
                //return the next point in the list if only 1 point is available or during preload
                if (wps.Count == 1 || CarSpawner.preload)
                {
                    // The as-cast yields null if the connection is not a CarWaypoint.
                    return wps[0] as CarWaypoint;
                }

                return GetBestWaypoint();
            }

            return null;
        }

        private CarWaypoint GetBestWaypoint()
        {
            CarWaypoint bestPoint = null; 
            // The largest free distance wins and ties keep the earlier connection; for example,
            // distances 12 and 50 pick the second.
            float farthestDistance = float.NegativeInfinity;

            for (int i = 0; i < connectedWaypoints.Count; i++)
            {
                // The cast assumes every connection is a CarWaypoint.
                float distance = (connectedWaypoints[i] as CarWaypoint).CongestionDistance();

                if (distance > farthestDistance)
                {
                    farthestDistance = distance;
                    bestPoint = connectedWaypoints[i] as CarWaypoint;
                }
            }

            return bestPoint;
        }

        public float CongestionDistance()
        {
            CarWaypoint carWaypoint = this;
            // The visited set ends the walk if intersections form a loop.
            HashSet<CarWaypoint> visited = new HashSet<CarWaypoint>();

            //get next non intersection point, stopping at a dead end or a loop of intersections
            while (carWaypoint.isIntersection == true && visited.Add(carWaypoint))
            {
                // Only the first connection of each intersection is followed.
                CarWaypoint next = carWaypoint.connectedWaypoints.Count > 0 ? carWaypoint.connectedWaypoints[0] as CarWaypoint : null;
                if (next == null)
                    break;
                carWaypoint = next;
            }

            RaycastHit hit;

            // A ray 0.5 units up along the waypoint's forward axis checks up to 50 units for
            // anything on CarSpawner's overlapLayers, ignoring triggers; a hit at 12 units returns
            // 12.
            if (Physics.Raycast(carWaypoint.transform.position + Vector3.up * 0.5f, carWaypoint.transform.forward, out hit, 50, CarSpawner.Instance.overlapLayers, QueryTriggerInteraction.Ignore))
            {
                return hit.distance;
            }

            // A clear road scores the full 50.
            return 50.0f;
        }

        public override void OnEnable()
        {
            // The guard checks WaypointManager, but registration goes to CarSpawner.
            if (Application.isPlaying && WaypointManager.Instance != null)
            {
                CarSpawner.Instance.RegisterWaypoint(this);
            }
        }

        public override void OnDisable()
        {
            if (Application.isPlaying && WaypointManager.Instance != null)
            {
                CarSpawner.Instance.UnregisterWaypoint(this);
            }
        }

        /// <summary>
        /// Only the originating side adds a link. The base call adds the target and then calls
        /// target.LinkWaypoints(this, false), which a CarWaypoint ignores, so vehicle links stay
        /// one-way.
        /// </summary>
        public override void LinkWaypoints(Waypoint waypoint, bool orig)
        {
            if (orig)
                base.LinkWaypoints(waypoint, orig);
        }

        [ContextMenu("CarAutoLink")]
        public override void AutoLink()
        {
            // Link waypoints keep only their hand-made connections.
            if (isLink == false)
                base.AutoLink();
        }

        public override void OnDrawGizmos()
        {
            for (int i = 0; i < connectedWaypoints.Count; i++)
            {
                Waypoint connectedWaypoint = connectedWaypoints[i];

                if (connectedWaypoint == null)
                {
                    // A null entry is removed and drawing stops for this frame; the remaining
                    // links draw on the next call.
                    connectedWaypoints.RemoveAt(i);
                    return;
                }

                Gizmos.color = Color.red;

                Vector3 dirVec = (connectedWaypoint.transform.position - transform.position).normalized;
                // The line is shifted sideways by the target's offset, so opposite directions
                // between two points draw apart.
                Vector3 sideVec = Quaternion.Euler(0, 90, 0) * dirVec * connectedWaypoint.offset;

                Gizmos.DrawLine(transform.position + sideVec, connectedWaypoint.transform.position + sideVec);
            }
        }
    }
}
