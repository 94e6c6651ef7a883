/*
 * Computes NavMesh paths across all areas; each GetPath call allocates and returns a new
 * NavMeshPath.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
public class PathManager : Singleton<PathManager> {

    List<PD> paths = new List<PD>();

    public class PD
    {
        public NavMeshPath path;
        public Vector3 position;
        public Vector3 destination;
    }

    public NavMeshPath GetPath(Vector3 position, Vector3 destination)
    {
        NavMeshPath path = new NavMeshPath();
        // The bool result is not kept; the returned path's status shows whether a route was found.
        NavMesh.CalculatePath(position, destination, NavMesh.AllAreas, path);

        return path;
    }

}
