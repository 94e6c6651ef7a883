/*
 * Collectable dropped by an event. It holds either an inventory item or a cash and XP amount, and
 * hands itself to its event once when a tagged player body touches it. Each Setup overload fills
 * one kind of reward and clears the other, and resets the single-use flag so a pooled pickup can
 * be reused.
 */
using Opsive.Shared.Game;
using Opsive.Shared.Inventory;
using UnityEngine;

namespace almost
{
    public class TrippyPickup : MonoBehaviour
    {
        public string playerTag = "Player";
        TrippyEvent trippyEvent;
        public ParticleSystem particleSystem;
        public LivingParticleController particleController;

        public int cash { get; set; }
        public int xp { get; set; }
        public InventoryItem item { get; set; }

        private bool isDone;

        public void Setup(TrippyEvent trippyEvent, InventoryItem item)
        {
            this.trippyEvent = trippyEvent;
            this.item = item;
            // An item pickup carries no cash or XP, so anything left from an earlier use of this
            // pooled object is cleared.
            cash = 0;
            xp = 0;
            isDone = false;
            particleSystem?.Play();
        }

        public void Setup(TrippyEvent trippyEvent, int cash, int xp)
        {
            this.trippyEvent = trippyEvent;
            this.cash = cash;
            this.xp = xp;
            item = null;
            isDone = false;
            particleSystem?.Play();
        }

        private void OnTriggerEnter(Collider other)
        {
            if(isDone)
            {
                return;
            }
            // Only a collider with an attached rigidbody tagged as the player counts; colliders
            // without a rigidbody are ignored.
            if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(playerTag))
            {
                // Set before notifying the event, so overlapping trigger contacts cannot collect
                // the same pickup twice.
                isDone = true;
                trippyEvent.OnPickup(this);
                if(particleController != null)
                {
                    // Points the particle effect at the collector's rigidbody transform.
                    particleController.affector = other.attachedRigidbody.transform;
                }
                if (particleSystem != null)
                {
                    // With particles, the object stays active and the particles stop a second
                    // later; without them, the pickup is hidden at once.
                    SchedulerBase.Schedule(1, () =>
                    {
                        particleSystem.Stop();
                    });
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
