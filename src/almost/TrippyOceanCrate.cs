/*
 * Marks a crate in the dolphin event. Setup stores the event and position, and the first collision
 * with a "Trippy"-tagged object reports the crate through OnCrateHit, which despawns it. isDone
 * blocks repeat reports until Setup runs again.
 */
using NWH.DWP2.WaterObjects;
using UnityEngine;

namespace almost
{
    public class TrippyOceanCrate : MonoBehaviour
    {
        TrippyEventDolphin trippyEvent;
        bool isDone;

        public void Setup(TrippyEventDolphin trippyEvent, Vector3 position)
        {
            this.trippyEvent = trippyEvent;
            transform.position = position;
            isDone = false;
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (isDone)
            {
                return;
            }

            if (collision.gameObject.CompareTag("Trippy"))
            {
                isDone = true;
                trippyEvent.OnCrateHit(this);
            }
        }
    }
}
