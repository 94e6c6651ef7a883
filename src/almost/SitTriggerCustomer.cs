/*
 * Lets an NPC customer entering the trigger sit on the linked Driveable. The seat must be free (no
 * driver, not Taken) and past its own sitCooldown, and the customer must be past its chill
 * cooldown and in an eligible state before one of two random rolls decides.
 */
using Opsive.Shared.Utility;
using UnityEngine;
using Opsive.Shared.Game;

namespace almost
{
    public class SitTriggerCustomer : MonoBehaviour
    {
        public Driveable drivable;
        public float emptyProbability;
        public float merchProbability;
        public float chillCooldown;
        public float sitCooldown;
        public bool needsBong;
        private float lastSit=0;
        private void Start()
        {
            if (drivable == null)
                drivable = GetComponent<Driveable>();
        }

        private void OnTriggerEnter(Collider other)
        {
            // Both cooldowns use the TM singleton's Time, so sitCooldown is shared by every
            // customer using this seat.
            if (drivable.Character != null || drivable.Taken || Singleton<TM>.Instance.Time - lastSit < sitCooldown)
                return;
            var customer = other.gameObject.GetCachedParentComponent<NPCCustomer>();
            if (customer != null && Singleton<TM>.Instance.Time - customer.LastChilled > chillCooldown)
            {
                if(customer.state == NPCCustomer.State.Finished|| customer.state==NPCCustomer.State.Roaming || customer.dealResult==NPCCustomer.DealResult.Success)
                {
                    // First roll, for finished customers with a purchase that did not fail and a
                    // bong; with merchProbability 0.3 about three in ten such entries sit.
                    if (Random.Range(0f, 1f) < merchProbability && customer.isFinished && customer.purchaseData != null
                        && !customer.purchaseData.failed && customer.IsGotBong)
                    {
                        lastSit = Singleton<TM>.Instance.Time;
                        // Marking the seat Taken before SitDown makes later triggers skip it until
                        // Driveable.ExitedVehicle clears the flag.
                        drivable.Taken = true;
                        customer.SitDown(drivable.gameObject);
                    }
                    else if (!needsBong && Random.Range(0f, 1f) < emptyProbability && !customer.isFinished)
                    {
                        // Second roll, reached only when the first fails, needsBong is off and the
                        // customer is not finished.
                        lastSit = Singleton<TM>.Instance.Time;
                        drivable.Taken = true;
                        customer.SitDown(drivable.gameObject);
                    }
                }
            }
        }
    }
}
