/*
 * Sends a roaming customer who crosses this trigger into the beach, or sends a customer already at
 * the beach out through exitPoint. Awake fetches the BeachManager from a parent and the beach
 * Waypoint from this object.
 */
using UnityEngine;
using Opsive.Shared.Game;

namespace almost {
    public class BeachTrigger : MonoBehaviour
    {
        private BeachManager beachManager;
        public Waypoint exitPoint;
        private Waypoint beachPoint;

        private void Awake()
        {
            beachPoint = GetComponent<Waypoint>();
            beachManager = GetComponentInParent<BeachManager>();
        }

        private void OnTriggerEnter(Collider other)
        {
            NPCCustomer customer = other.gameObject.GetCachedParentComponent<NPCCustomer>();

            if (customer != null)
            {
                // The checks short-circuit left to right, so the random roll in ShouldGoToBeach
                // runs only after the state and IsOpen tests pass.
                if (customer.state == NPCCustomer.State.Roaming && customer.atTheBeach == false && beachManager.IsOpen && beachManager.ShouldGoToBeach(customer))
                {
                    customer.GoToWaypoint(beachPoint);
                }
                else if (customer.atTheBeach)
                {
                    customer.GoToWaypoint(exitPoint);
                }
            }
        }
    }
}
