/*
 * Finds the nearest navmesh point within maxDistance, limited to the assigned agent's type and the
 * given area mask.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavSampler : Singleton<NavSampler> {

    /// <summary>
    /// This must be assigned before SamplePosition is called, because its agentTypeID builds the
    /// filter.
    /// </summary>
    public NavMeshAgent agent;


    public bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) {
        var filter = new NavMeshQueryFilter();
        filter.agentTypeID = agent.agentTypeID;
        filter.areaMask = areaMask;
        return NavMesh.SamplePosition(sourcePosition, out hit, maxDistance, filter);
    }
}
