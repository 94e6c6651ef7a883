/*
 * Represents a queue spot held by at most one NPCCustomer. LeaveSpot clears it only for the
 * customer that holds it, and IsOnNavmesh reports whether the spot lies within 0.1 units of any
 * navmesh area.
 */
using UnityEngine;
using UnityEngine.AI;
namespace almost
{
    public class LineObject : DecoObject
    {
        public NPCCustomer currentCustomer;
        NavMeshHit _hit;
        public void ClaimSpot(NPCCustomer customer)
        {
             currentCustomer = customer;
        }
        public void LeaveSpot(NPCCustomer customer)
        {
             if(currentCustomer == customer) currentCustomer = null;
        }
        public bool IsOnNavmesh => NavMesh.SamplePosition(transform.position, out _hit, 0.1f, NavMesh.AllAreas);
    }
}
