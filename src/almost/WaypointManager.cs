/*
 * A singleton registry of Waypoint components, plus TargetPath, which picks an actor's next
 * waypoint, its target position there and the path to it. RegisterWaypoint and UnregisterWaypoint
 * add and remove entries and ignore duplicates and missing ones. ActiveWaypoints builds the
 * pedestrian list once, on first access, from the waypoints that are available and of Pedestrian
 * type at that moment.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System.Linq;
using Sirenix.OdinInspector;

namespace almost
{
	[System.Serializable]
    public class TargetPath
    {
        public Waypoint waypoint;
        public Vector3 position;
        public UnityEngine.AI.NavMeshPath path { get; set; }
        public bool gotPath;

        public TargetPath(Waypoint fromWaypoint, Transform actor)
        {
            // The path runs from fromWaypoint to the chosen waypoint. The constructor leaves
            // gotPath unset.
            waypoint = fromWaypoint.GetNextWaypoint(actor);
            position = waypoint.GetTargetPosition(actor);
            path = fromWaypoint.GetTargetPath(waypoint);
        }
    }

    public class WaypointManager : Singleton<WaypointManager>
    {
        public List<Waypoint> waypoints = new List<Waypoint>();
        public List<Waypoint> ActiveWaypoints {
        get { 
            // Built only once, so waypoints registered or changed later do not appear in it.
            if(!initialized)
            {
                GetPedestrianWaypoints();
                initialized = true;
            }
            return pedestrian;
        }
    }

        public List<Waypoint> pedestrian = new List<Waypoint>();

        private bool initialized;

        /// <summary>
        /// Appends without clearing, so calling it again directly adds duplicates.
        /// </summary>
        public void GetPedestrianWaypoints()
        {
            for(int i = 0; i < waypoints.Count; i++)
            {
                Waypoint waypoint = waypoints[i];
                if(waypoint.IsAvailable)
                {
                    if(waypoint.waypointType == Waypoint.WaypointType.Pedestrian)
                        pedestrian.Add(waypoint);
                }
            }
        }

        public void RegisterWaypoint(Waypoint waypoint)
        {
            if(!waypoints.Contains(waypoint))
            {
                waypoints.Add(waypoint);
            }
        }
        public void UnregisterWaypoint(Waypoint waypoint)
        {
            if(waypoints.Contains(waypoint))
            {
                waypoints.Remove(waypoint);
            }
        }
    }
}
